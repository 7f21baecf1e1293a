/*
 * Exposes inventory operations as an ASP.NET SOAP web service. Each web method builds a new
 * business-layer object, passes its arguments through unchanged and returns that object's result.
 * Most methods use BLL.inventario_inva; Controle_Lote uses BLL.Product and ConsultaLotes uses
 * BLL.separacao. Because every call creates its own object, this class keeps no state between
 * requests.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.Services;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Data.OleDb;

namespace SOLRITRA.QuaraRel.wsInventario_inva
{
    /// <summary>
    /// The namespace given here is written into the generated WSDL and SOAP messages. Client
    /// proxies built against it depend on it, so changing it breaks existing clients.
    /// </summary>
    [System.Web.Services.WebService(Namespace = "http://localhost/wsInventario_inva/")]
    public class wsInventario_inva : System.Web.Services.WebService
    {
        /// <summary>
        /// The service runtime creates a new instance for each request, so nothing set up here
        /// outlives one call.
        /// </summary>
        public wsInventario_inva()
        {
            //CODEGEN: This call is required by the ASP.NET Web Services Designer
            InitializeComponent();
        }

        #region Component Designer generated code

        //Required by the Web Services Designer 
        private IContainer components = null;

        /// <summary>
        /// This method is empty, so components stays null.
        /// </summary>
        private void InitializeComponent()
        {
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Because components is never assigned, this guard always skips. The base call below
            // must still run so the WebService base class can release its own resources.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        /// <summary>
        /// The WebMethod attribute publishes the method over SOAP. Its Description text appears on
        /// the service help page and in the WSDL.
        /// </summary>
        [WebMethod(Description = "Valida o Número do Inventário.")]
        public String validaInventario(decimal NumInv)
        {
            // A fresh business object is created for every request, so nothing is cached or shared
            // across calls.
            SOLRITRA.QuaraRel.wsQuaraRel.BLL.inventario_inva objWsInventario_inva = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.inventario_inva();
            return objWsInventario_inva.validaInventario(NumInv);
        }

        /// <summary>
        /// The array is returned exactly as the business layer builds it; clients must know its
        /// element order and types.
        /// </summary>
        [WebMethod(Description = "Consulta o endereço a ser lido.")]
        public object[] ProxEndereco(decimal NumInv, decimal Store, decimal Rua, decimal lado, String SystemUser)
        {
            SOLRITRA.QuaraRel.wsQuaraRel.BLL.inventario_inva objWsInventario_inva = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.inventario_inva();
            return objWsInventario_inva.ProxEndereco(NumInv, Store, Rua, lado, SystemUser);

        }

        /// <summary>
        /// The method returns nothing, so an exception from the business layer reaches the caller
        /// only as a SOAP fault.
        /// </summary>
        [WebMethod(Description = "Grava o item lido do inventario selecionado.")]
        public void Grava_invent(decimal NumInv, decimal Store, decimal Rua, Decimal lado, String SystemUser, Decimal Seq, decimal Prod, Decimal Pallet, decimal qtdemb, decimal qtduni, decimal validade, string Lote, string Lote_Anterior)
        {
            SOLRITRA.QuaraRel.wsQuaraRel.BLL.inventario_inva wsObjInvent = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.inventario_inva();
            wsObjInvent.Grava_invent(NumInv, Store, Rua, lado, SystemUser, Seq, Prod, Pallet, qtdemb, qtduni, validade, Lote, Lote_Anterior);
        }

        [WebMethod(Description = "Finaliza o inventário.")]
        public void Finaliza_invent(decimal NumInv, decimal Store, decimal Rua, Decimal lado, String SystemUser)
        {

            SOLRITRA.QuaraRel.wsQuaraRel.BLL.inventario_inva wsObjInventLib = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.inventario_inva();
            wsObjInventLib.Finaliza_invent(NumInv, Store, Rua, lado, SystemUser);
        }


        /// <summary>
        /// The DataSet is serialised with its schema, so clients receive the table structure chosen
        /// by the business layer.
        /// </summary>
        [WebMethod(Description = "Seleciona as informações do produto.")]
        public DataSet Valida_Prod(decimal CodItem, decimal Store)
        {
            SOLRITRA.QuaraRel.wsQuaraRel.BLL.inventario_inva objWsInventario_inva = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.inventario_inva();
            return objWsInventario_inva.Valida_Prod(CodItem, Store);
        }


        /// <summary>
        /// The check returns no value, so a caller learns of a failure only if the business call
        /// throws.
        /// </summary>
        [WebMethod(Description = "Função valida a existencia do lote.")]
        public void valida_lote(decimal Store, decimal fabricante, decimal produto, string lote)
        {
            SOLRITRA.QuaraRel.wsQuaraRel.BLL.inventario_inva objWsInventario_inva = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.inventario_inva();
            objWsInventario_inva.valida_lote(Store, fabricante, produto, lote);
        }

        /// <summary>
        /// This check goes to BLL.Product, not to the inventory class.
        /// </summary>
        [WebMethod(Description = "Verifica se o Produto tem controle de Lote.")]
        public string Controle_Lote(decimal CodItem)
        {
            SOLRITRA.QuaraRel.wsQuaraRel.BLL.Product objProduto = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.Product();
            return objProduto.Controle_Lote(CodItem);
        }

        /// <summary>
        /// The lookup goes to BLL.separacao and returns its DataSet unchanged.
        /// </summary>
        [WebMethod(Description = "Recupera todos os lotes para o produto e endereço passados.")]
        public DataSet ConsultaLotes(decimal Store, decimal CodItem, string Endereco)
        {
            SOLRITRA.QuaraRel.wsQuaraRel.BLL.separacao objWsSeparacao = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.separacao();
            return objWsSeparacao.ConsultaLotes(Store, CodItem, Endereco);
        }


      
    }
}

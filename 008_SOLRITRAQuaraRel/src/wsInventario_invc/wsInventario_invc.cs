/*
 * Exposes inventory-count operations as ASP.NET SOAP web methods for a client that reads
 * addresses, products and lots. Each web method creates a new inventario_invc object, passes its
 * arguments through in the same order and returns that object's result unchanged. Controle_Lote is
 * the one exception: it creates a Product instead. No state is kept between requests. Nothing is
 * caught here, so any exception from the business object escapes the method and ASP.NET reports it
 * to the client as a SOAP fault.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;
using SOLRITRA.QuaraRel.wsQuaraRel.BLL;


namespace SOLRITRA.QuaraRel.wsInventario_invc
{
	/// <summary>
	/// The WebService namespace qualifies the XML element names in the WSDL and SOAP messages, so
	/// client proxies built against this service must use the same value.
	/// </summary>
	[WebService(Namespace="http://localhost/wsInventario_invc/")]
	public class wsInventario_invc : System.Web.Services.WebService
	{

		private System.ComponentModel.IContainer components = null;

		public wsInventario_invc()
		{
			//CODEGEN: This call is required by the ASP.NET Web Services Designer
			InitializeComponent();
		}
        
		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose(disposing);		
		}
		#endregion
		#region Web Service Functions


        [WebMethod(Description = "Verifica se o produto é picking.")]
        public DataSet validaPicking(string endereco, decimal Store, decimal produto)
        {
            // A fresh business object per call keeps requests independent; nothing is stored on
            // the service instance.
            inventario_invc obj = new inventario_invc();

            // The DataSet is returned exactly as the business layer built it, so its table and
            // column layout is defined there, not here.
            return obj.validaPicking(endereco, Store, produto);
		} //Fim do validaPicking

        [WebMethod(Description = "Valida o Número do Inventário.")]
        public string validaInventario(decimal NumInv)
        {
            inventario_invc obj = new inventario_invc();

            return obj.validaInventario(NumInv);
        } //Fim do validaInventario

        /// <summary>
        /// The Object[] is serialized element by element, and the client reads the values by their
        /// position in the array.
        /// </summary>
        [WebMethod(Description = "Consulta o endereço a ser lido.")]
        public Object[] ProxEndereco(decimal NumInv, decimal Store, string SystemUser)
        {
            inventario_invc obj = new inventario_invc();

            return obj.ProxEndereco(NumInv, Store, SystemUser);
        } //Fim do ProxEndereco

        /// <summary>
        /// Returns nothing, so a recording the business layer refuses reaches the client only as an
        /// exception. The thirteen arguments are forwarded in declaration order, so any change to
        /// this signature must be mirrored in the inner call.
        /// </summary>
        [WebMethod(Description = "Grava o item lido do inventario selecionado.")]
        public void Grava_invent(decimal NumInv, decimal Store, string SystemUser, 
            decimal Prod, string endereco, decimal Pallet, decimal qtdemb, decimal qtduni,
            decimal validade, string Lote, string Lote_Anterior, decimal NLote, decimal Secao)
        {
            inventario_invc obj = new inventario_invc();

            obj.Grava_invent(NumInv, Store, SystemUser, 
            Prod, endereco, Pallet, qtdemb, qtduni,
            validade, Lote, Lote_Anterior, NLote, Secao);
        } //Fim do Grava_invent

        /// <summary>
        /// Also void: a finalisation only counts as successful if the call completes without a SOAP
        /// fault.
        /// </summary>
        [WebMethod(Description = "Finaliza o inventário.")]
        public void Finaliza_invent(decimal NumInv, decimal Store, decimal Rua, decimal lado, string SystemUser)
        {
            inventario_invc obj = new inventario_invc();

            obj.Finaliza_invent(NumInv, Store, Rua, lado, SystemUser);
        } //Fim do Finaliza_invent

        [WebMethod(Description = "Seleciona as informações do produto.")]
        public DataSet Valida_Prod(decimal CodItem, decimal Store)
        {
            inventario_invc store = new inventario_invc();

            return store.Valida_Prod(CodItem, Store);
        }

        /// <summary>
        /// Void as well, so the lot check reports rejection only by throwing.
        /// </summary>
        [WebMethod(Description = "Função valida a existencia do lote.")]
        public void valida_lote(decimal Store, decimal fabricante, decimal produto, string lote)
        {
            inventario_invc obj = new inventario_invc();

            obj.valida_lote(Store, fabricante, produto, lote);
        }

        /// <summary>
        /// Unlike the other methods, this one asks Product rather than inventario_invc, and it
        /// returns the answer as a string, not a bool.
        /// </summary>
        [WebMethod(Description = "Verifica se o Produto tem controle de Lote.")]
        public string Controle_Lote(decimal CodItem)
        {
            Product obj = new Product();

            return obj.Controle_Lote(CodItem);
        }

        [WebMethod(Description = "Recupera todos os lotes para o produto e endereço passados.")]
        public DataSet ConsultaLotes(decimal CodInv, decimal Store, decimal CodProd, string Endereco)
        {
            inventario_invc lote = new inventario_invc();

            return lote.ConsultaLotes(CodInv, Store, CodProd, Endereco);
        }

        [WebMethod(Description = "Recupera todos os Itens referente ao Inventário.")]
        public DataSet ConsultaItens(decimal CodInv, decimal Store, string SystemUser)
        {
            inventario_invc obj = new inventario_invc();

            return obj.ConsultaItens(CodInv, Store, SystemUser);
        }

        /// <summary>
        /// The bool comes straight from inventario_invc and depends only on the store.
        /// </summary>
        [WebMethod(Description = "Identifica a obrigatoriedade da leitura da etiqueta de identificação do Lote.")]
        public bool Digitar_Lote(decimal Store)
        {
            inventario_invc obj = new inventario_invc();

            return obj.Digitar_Lote(Store);
        }

        [WebMethod(Description = "Recupera o Lote de acordo com o número de controle")]
        public Object[] valida_CodLote(decimal Store, decimal CodLote)
        {
            inventario_invc obj = new inventario_invc();

            return obj.valida_CodLote(Store, CodLote);
        }

        [WebMethod(Description = "Recupera o tipo de endereço")]
        public decimal valida_Endereco(decimal Store, string Endereco)
        {
            inventario_invc obj = new inventario_invc();

            return obj.valida_Endereco(Store, Endereco);
        }

        [WebMethod(Description = "Valida se o produto pertence ao inventário.")]
        public decimal valida_ProdInvent(decimal Store, decimal CodInv, decimal CodProd)
        {
            inventario_invc obj = new inventario_invc();

            return obj.valida_ProdInvent(Store, CodInv, CodProd);
        }

        [WebMethod(Description = "Recupera produto a partir do endereco")]
        public DataSet getProduto(decimal Store, string Endereco)
        {
            inventario_invc obj = new inventario_invc();

            return obj.getProduto(Store, Endereco);
        }

        /// <summary>
        /// The business layer builds the parameter array; the client reads its values by position.
        /// </summary>
        [WebMethod(Description = "Recupera os parametros do Módulo")]
        public Object[] Parametros(string SystemUser, decimal Store)
        {
            inventario_invc obj = new inventario_invc();
            
            return obj.Parametros(SystemUser,Store);
        }//Fim do Parametros


        #endregion
	}

}

/*
 * ASMX web service that exposes the return workflow as web methods. Each method creates a new
 * BLL.Devolucao, passes its arguments through in the same order and returns the BLL result
 * unchanged, so the service keeps no state between requests. No exception is caught here: an
 * exception from the BLL goes back to the client as a SOAP fault. The designer region leaves
 * components null, so Dispose only reaches the base class.
 */
using System;
using System.Data;

namespace SOLRITRA.QuaraRel.wsQuaraRel
{
    public class wsDevolucao : System.Web.Services.WebService
    {
        #region Métodos Gerados pelo Designer de Componentes

        public wsDevolucao()
        {
            InitializeComponent();
        }

        //Required by the Web Services Designer 
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
        }

        /// <summary>
        /// Limpar os recursos que estão sendo usados.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region metodos BLL

        [System.Web.Services.WebMethod(Description = "Consulta de Vendedores.")]
        public DataSet SelecionarRepresentante(Decimal Store, Decimal CodigoRE)
        {
            BLL.Devolucao objDev = new BLL.Devolucao();
            return objDev.SelecionarRepresentante(Store, CodigoRE);
        }

        /// <summary>
        /// CpfCnpj is a String here, in GravaItem and in SelecionarCupom, but a Decimal in
        /// Cadastra_Cliente, so callers convert it depending on the method.
        /// </summary>
        [System.Web.Services.WebMethod(Description = "Consulta de Clientes.")]
        public DataSet SelecionarCLIENTE_VAREJO(Decimal Store, String CpfCnpj)
        {
            BLL.Devolucao objDev = new BLL.Devolucao();
            return objDev.SelecionarCLIENTE_VAREJO(Store, CpfCnpj);
        }

        /// <summary>
        /// Takes no store or user, so the answer does not depend on anything the caller passes.
        /// </summary>
        [System.Web.Services.WebMethod(Description = "Consulta de Vendedores.")]
        public Boolean Obriga_Cpm_Caixa()
        {
            BLL.Devolucao objDev = new BLL.Devolucao();
            return objDev.Obriga_Cpm_Caixa();
        }

        [System.Web.Services.WebMethod(Description = "Consulta de Motivos.")]
        public DataSet SelecionarMotivos()
        {
            BLL.Devolucao objDev = new BLL.Devolucao();
            return objDev.SelecionarMotivos();
        }

        /// <summary>
        /// The argument order differs from most methods here: the return code CodDev comes first
        /// and the store, named CodLoja, comes second.
        /// </summary>
        [System.Web.Services.WebMethod(Description = "Verifica se Produto está no Lote de Devolução.")]
        public DataSet VerificaProdutoDevolucao(Decimal CodDev, Decimal CodLoja, Decimal Cupom, Decimal CodProd)
        {
            BLL.Devolucao objDev = new BLL.Devolucao();
            return objDev.VerificaProdutoDevolucao(CodDev, CodLoja, Cupom, CodProd);
        }

        /// <summary>
        /// Obriga_Cmp_Caixa is taken from the caller and passed through; this method does not call
        /// Obriga_Cpm_Caixa itself. Data is a Decimal rather than a DateTime, so its encoding is
        /// whatever BLL.Devolucao expects.
        /// </summary>
        [System.Web.Services.WebMethod(Description = "Valida Produto.")]
        public DataSet ValidaProduto(decimal Store, decimal CodDev, decimal CodPro, Boolean Obriga_Cmp_Caixa, Decimal Data, Decimal Caixa, Decimal Cupom)
        {
            BLL.Devolucao objDev = new BLL.Devolucao();
            return objDev.ValidaProduto(Store, CodDev, CodPro, Obriga_Cmp_Caixa, Data, Caixa, Cupom);
        }

        /// <summary>
        /// The reason code travels with the store and product to the BLL, which supplies the
        /// Decimal returned here.
        /// </summary>
        [System.Web.Services.WebMethod(Description = "Recupera o valor unitario do produto.")]
        public Decimal Preco_Unitario(decimal Store, Decimal CodPro, Decimal Motivo)
        {
            BLL.Devolucao objDev = new BLL.Devolucao();
            return objDev.Preco_Unitario(Store, CodPro, Motivo);
        }

        /// <summary>
        /// CpfCnpj, CEP, DDD and Telefone all travel as Decimal; the method returns nothing, so the
        /// client learns of a rejected record only through a fault.
        /// </summary>
        [System.Web.Services.WebMethod(Description = "Valida Cliente.")]
        public void Cadastra_Cliente(Decimal Store, String SystemUser, Decimal CpfCnpj, String Nome, Decimal CEP, Decimal DDD, Decimal Telefone)
        {
            BLL.Devolucao objDev = new BLL.Devolucao();
            objDev.Cadastra_Cliente(Store, SystemUser, CpfCnpj, Nome, CEP, DDD, Telefone);
           
        }

        /// <summary>
        /// All fifteen arguments are passed in the same order; dtVenda is a Decimal like Data in
        /// ValidaProduto, and the Decimal result comes straight from BLL.Devolucao.GravaItem.
        /// </summary>
        [System.Web.Services.WebMethod(Description = "Grava devolução.")]
        public Decimal GravaItem(Decimal Store, String SystemUser, String Operacao, Decimal CodDev, String CpfCnpj, Decimal caixa, Decimal cupom, Decimal dtVenda, Decimal prod, Decimal qtde, Decimal preco, Decimal preco_conc, Decimal natFiscal, Decimal motivo, String obs)
        {
            BLL.Devolucao objDev = new BLL.Devolucao();
            return objDev.GravaItem(Store, SystemUser, Operacao, CodDev, CpfCnpj, caixa, cupom, dtVenda, prod, qtde, preco, preco_conc, natFiscal, motivo, obs);
        }

        [System.Web.Services.WebMethod(Description = "Consulta de Registros.")]
        public DataSet SelecionarRegistros(decimal Store, decimal CodMov)
        {
            BLL.Devolucao objDev = new BLL.Devolucao();
            return objDev.SelecionarRegistros(Store, CodMov);
        }

        /// <summary>
        /// There are no arguments and no result, so whatever the BLL check decides reaches the
        /// client only if it throws.
        /// </summary>
        [System.Web.Services.WebMethod(Description = "Valida Parametros do sistemas.")]
        public void ValidaParametros()
        {
            BLL.Devolucao objDev = new BLL.Devolucao();
            objDev.ValidaParametros();
        }

        /// <summary>
        /// FinalizaDevolucao and CancelaDevolucao take the same store, user and return code, and
        /// they differ only in the BLL method they call.
        /// </summary>
        [System.Web.Services.WebMethod(Description = "Libera Devolução.")]
        public void FinalizaDevolucao(Decimal Store, String SystemUser, decimal CodDev)
        {
            BLL.Devolucao objDev = new BLL.Devolucao();
            objDev.FinalizaDevolucao(Store, SystemUser, CodDev);
        }

        [System.Web.Services.WebMethod(Description = "Cancelar a Devolução lançada.")]
        public void CancelaDevolucao(Decimal Store, String SystemUser, decimal CodDev)
        {
            BLL.Devolucao objDev = new BLL.Devolucao();
            objDev.CancelaDevolucao(Store, SystemUser, CodDev);
        }

        [System.Web.Services.WebMethod(Description = "Excluir Item da Devolução.")]
        public void ExcluirItem(decimal Store, String SystemUser, decimal CodDev, decimal CodProd)
        {
            BLL.Devolucao objDev = new BLL.Devolucao();
            objDev.ExcluirItem(Store, SystemUser, CodDev, CodProd);
        }

        [System.Web.Services.WebMethod(Description = "Consulta de clientes.")]
        public DataSet ConsultaCliente(Decimal Store, String Nome)
        {
            BLL.Devolucao objDev = new BLL.Devolucao();
            return objDev.ConsultaCliente(Store, Nome);
        }

        /// <summary>
        /// The four arguments go to the BLL in the order loja, PrintName, TipoEtiqueta, codigo, and
        /// nothing is returned.
        /// </summary>
        [System.Web.Services.WebMethod(Description = "Impressão de Etiqueta de Gondola.")]
        public void Impressao(Decimal loja, String PrintName, String TipoEtiqueta, Decimal codigo)
        {
            BLL.Devolucao objDev = new BLL.Devolucao();
            objDev.Impressao(loja, PrintName, TipoEtiqueta, codigo);
        }

        #endregion
        #region Metodos Novos

        /// <summary>
        /// Returns the Decimal produced by BLL.Devolucao.SelecionarCupom; Data, Caixa and Cupom are
        /// Decimals, as in ValidaProduto.
        /// </summary>
        [System.Web.Services.WebMethod(Description = "Carregar de venda cupom para Devolução")]
        public Decimal SelecionarCupom(Decimal Store, String SystemUser, Decimal Data, Decimal Caixa, Decimal Cupom, String CpfCnpj, Decimal Motivo)
        {
            BLL.Devolucao objDev = new BLL.Devolucao();
            return objDev.SelecionarCupom(Store, SystemUser, Data, Caixa, Cupom, CpfCnpj, Motivo);
        }

        /// <summary>
        /// Takes only the store and returns the BLL's String unchanged.
        /// </summary>
        [System.Web.Services.WebMethod(Description = "Recupera etiquetas para immpressão")]
        public String Impressao_Etiquetas(Decimal loja)
        {
            BLL.Devolucao objDev = new BLL.Devolucao();
            return objDev.Impressao_Etiquetas(loja);
        }
        #endregion

    }
}

namespace SOLRITRA.QuaraRel.wsQuaraRel {
    using System.ComponentModel;
    using System.Data;
    using System.Web;
    using System.Web.Services;
    using SOLRITRA.QuaraRel.wsQuaraRel.BLL;

    /// <summary>
    /// Classe WEBMETHODS
    /// </summary>
    public class wsReabastecimento : System.Web.Services.WebService {

        /// <summary>
        /// Stays null unless the designer adds components, because InitializeComponent is empty.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        
        /// <summary>
        /// ASP.NET creates a new instance of this service for every request, so instance fields
        /// never carry state from one call to the next.
        /// </summary>
        public wsReabastecimento()
        {
            //CODEGEN: Chamada exigida pelo designer ASP.NET
            InitializeComponent();
        }
        
        #region Component Designer generated code
        
        //Exigido pelo designer de componentes
        //Modificar com o designer de componentes. 
        //Não modificar com o editor de código.
        private void InitializeComponent()
        {
        }
        
        /// <summary>
        /// Limpar os recursos que estão sendo usados.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // The null check is needed because components is normally null here, and calling
            // Dispose on it would throw.
            if(disposing && components != null)
            {
                components.Dispose();
            }
            // Always call the base, even when components is null, so WebService releases its own
            // resources.
            base.Dispose(disposing);		
        }
        
        #endregion
        
        /// <summary>
        /// Consulta o detalhe do Produto
        /// </summary>
        /// <param name="Store"></param>
        /// <param name="Prod"></param>
        /// <returns></returns>
        [WebMethod(Description = "Consulta o detalhe do Produto.")]
        public DataSet Det_Produto(decimal Store, decimal Prod) {
            Product o = new Product();
            // detProdutos takes the product before the store, so the arguments go in the reverse
            // of this method's own order. Keep it that way when editing either signature.
            return o.detProdutos(Prod, Store);
        }

        /// <summary>
        /// Seleciona o próximo registro para separação
        /// </summary>
        /// <param name="Store"></param>
        /// <param name="SystemUser"></param>
        /// <returns></returns>
        [WebMethod(Description = "Seleciona o próximo registro para separação.")]
        public DataSet Select_Separacao(decimal Store, string SystemUser) {
            // A new Reabastecimento is built on every call, so nothing is shared between requests.
            // SystemUser reaches it exactly as the client sent it, including null.
            Reabastecimento o = new Reabastecimento();
            return o.Select_Separacao(Store, SystemUser);
        }

        /// <summary>
        /// Chama a rotina de separação
        /// </summary>
        /// <param name="Store"></param>
        /// <param name="SystemUser"></param>
        /// <returns></returns>
        [WebMethod(Description = "Chama a rotina de separação.")]
        public decimal Separa_Produtos(decimal Store, string SystemUser) {

            // The decimal result from Reabastecimento is returned to the client unchanged.
            Reabastecimento o = new Reabastecimento();
            return o.Separa_Produtos(Store, SystemUser);
        }   

        /// <summary>
        /// Grava Separação efetuada
        /// </summary>
        /// <param name="Store"></param>
        /// <param name="SystemUser"></param>
        /// <param name="Operacao"></param>
        /// <param name="EAN"></param>
        /// <param name="qtde"></param>
        [WebMethod(Description = "Grava Separação efetuada.")]
        public void Grava_Separacao(decimal Store, string SystemUser, string Operacao, decimal EAN, decimal qtde) {

            // This method returns nothing, so the client learns about failure only when an
            // exception escapes. ASMX sends that exception back as a SOAP fault.
            Reabastecimento o = new Reabastecimento();
            o.Grava_Separacao(Store, SystemUser, Operacao, EAN, qtde);
        }

        /// <summary>
        /// Finaliza a coleta
        /// </summary>
        /// <param name="Store"></param>
        /// <param name="SystemUser"></param>
        [WebMethod(Description = "Finaliza a coleta.")]
        public void Finaliza_Coleta(decimal Store, string SystemUser) {

            Reabastecimento o = new Reabastecimento();
            o.Finaliza_Coleta(Store, SystemUser);
        }

        /// <summary>
        /// Conclui a finalização da coleta
        /// </summary>
        /// <param name="Store"></param>
        /// <param name="SystemUser"></param>
        [WebMethod(Description = "Conclui a finalização da Coleta.")]
        public void Finaliza_Coleta_Retorno(decimal Store, string SystemUser) {

            Reabastecimento o = new Reabastecimento();
            o.Finaliza_Coleta_Retorno(Store, SystemUser);
        }

        /// <summary>
        /// Retorna detalhe dos produtos existentes nos módulos Retorno da Area de Venda e Ordem de Reabastecimento
        /// </summary>
        /// <param name="Store"></param>
        /// <param name="EAN"></param>
        /// <returns></returns>
        [WebMethod(Description = "Retorna detalhes do ean scaneado nos módulos Retorno da Area de Venda e Ordem de Reabastecimento")]
        public DataSet Select_RetornoAreaVenda(decimal Store, decimal EAN) {

            // EAN is a decimal, which holds a 13-digit code such as 7891234567895 exactly, with no
            // rounding.
            Reabastecimento o = new Reabastecimento();
            return o.Select_RetornoAreaVenda(Store, EAN);
        }

        /// <summary>
        /// Grava Retorno do produto da Area de venda
        /// </summary>
        /// <param name="Store"></param>
        /// <param name="SystemUser"></param>
        /// <param name="EAN"></param>
        /// <param name="Qtde"></param>
        [WebMethod(Description = "Grava Retorno do produto da Area de venda")]
        public void Grava_Coleta_Retorno(decimal Store, string SystemUser, decimal EAN, decimal Qtde) {
            Reabastecimento o = new Reabastecimento();
            o.Grava_Coleta_Retorno(Store, SystemUser, EAN, Qtde);
        }

        /// <summary>
        /// Grava Envio do produto para Area de venda
        /// </summary>
        /// <param name="Store"></param>
        /// <param name="SystemUser"></param>
        /// <param name="EAN"></param>
        /// <param name="Qtde"></param>
        [WebMethod(Description = "Grava Envio do produto para Area de venda")]
        public void Grava_Coleta_Envio(decimal Store, string SystemUser, decimal EAN, decimal Qtde) {
            Reabastecimento o = new Reabastecimento();
            o.Grava_Coleta_Envio(Store, SystemUser, EAN, Qtde);
        }

        /// <summary>
        /// Grava uma Ordem de reabastecimento
        /// </summary>
        /// <param name="Store"></param>
        /// <param name="SystemUser"></param>
        /// <param name="TipoReab"></param>
        /// <param name="EAN"></param>
        /// <param name="Qtde"></param>
        [WebMethod(Description = "Grava uma Ordem de reabastecimento")]
        public void Grava_Ordem_Reabastecimento(decimal Store, string SystemUser, decimal TipoReab, decimal EAN, decimal Qtde) {
            Reabastecimento o = new Reabastecimento();
            o.Grava_Ordem_Reabastecimento(Store, SystemUser, TipoReab, EAN, Qtde);
        }

        /// <summary>
        /// Grava um Cadastro de Gondola
        /// </summary>
        /// <param name="Store"></param>
        /// <param name="SystemUser"></param>
        /// <param name="Area"></param>
        /// <param name="Gondola"></param>
        /// <param name="Lado"></param>
        /// <param name="Sequencia"></param>
        /// <param name="EAN"></param>
        /// <param name="CodItem"></param>
        /// <param name="Cap_Min"></param>
        /// <param name="Cap_Max"></param>
        [WebMethod(Description = "Grava um Cadastro de Gondola")]
        public void Grava_Cad_Gondola(decimal Store, string SystemUser, decimal Area, decimal Gondola,
            decimal Lado, decimal Sequencia, decimal EAN, decimal CodItem, decimal Cap_Min, decimal Cap_Max)
        {

            // Parameters are passed in declaration order, and Cap_Min comes before Cap_Max. No
            // range check happens here, so every value reaches Reabastecimento as received.
            Reabastecimento o = new Reabastecimento();
            o.Grava_Cad_Gondola(Store, SystemUser, Area, Gondola, Lado, Sequencia, EAN, CodItem, Cap_Min, Cap_Max);
        }

        /// <summary>
        /// Excluir um Cadastro de Gondola
        /// </summary>
        /// <param name="Store"></param>
        /// <param name="SystemUser"></param>
        /// <param name="Area"></param>
        /// <param name="Gondola"></param>
        /// <param name="Lado"></param>
        /// <param name="Sequencia"></param>
        [WebMethod(Description = "Exclui um Cadastro de Gondola")]
        public void Exclui_Gondola(decimal Store, string SystemUser, decimal Area, decimal Gondola,
            decimal Lado, decimal Sequencia) {

            // The slot to delete is identified by Store, Area, Gondola, Lado and Sequencia. These
            // are the same keys Grava_Cad_Gondola writes and Select_Gondola reads.
            Reabastecimento o = new Reabastecimento();
            o.Exclui_Gondola(Store, SystemUser, Area, Gondola, Lado, Sequencia);
        }

        /// <summary>
        /// Seleciona endereços de Gondola
        /// </summary>
        /// <param name="Store"></param>
        /// <param name="Area"></param>
        /// <param name="Gondola"></param>
        /// <param name="Lado"></param>
        /// <param name="Sequencia"></param>
        /// <returns></returns>
        [WebMethod(Description = "Seleciona endereços de Gondola")]
        public DataSet Select_Gondola(decimal Store, decimal Area, decimal Gondola, decimal Lado, decimal Sequencia) {
            // The key order must match Exclui_Gondola and Grava_Cad_Gondola: Area, Gondola, Lado,
            // then Sequencia.
            Reabastecimento o = new Reabastecimento();
            return o.Select_Gondola(Store, Area, Gondola, Lado, Sequencia);
        }

    }
}

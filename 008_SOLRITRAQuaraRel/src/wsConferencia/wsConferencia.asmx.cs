/*
 * Publishes the conference (checking) operations as SOAP web methods. Each method builds a fresh
 * BLL Conferencia, or a Product for the lot-control check, passes its arguments through unchanged
 * and returns that object's result. No state is kept between calls. No order among the start,
 * register, release and finish methods is enforced here, so any sequencing rule lives behind the
 * BLL call.
 */
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.Services;
using System.Web.Services.Protocols;
using SOLRITRA.QuaraRel.wsQuaraRel.BLL;

namespace SOLRITRA.QuaraRel.wsConferencia
{
	/// <summary>
	/// The attribute's namespace only names the XML namespace of the SOAP messages and WSDL;
	/// clients must use the same value when building requests.
	/// </summary>
	[WebService(Namespace="http://localhost/wsConferencia/")]
	public class wsConferencia : System.Web.Services.WebService
	{
        #region WEB SERVICE
		/// <summary>
		/// Stays null because InitializeComponent adds nothing, so the guarded Dispose below never
		/// touches it.
		/// </summary>
		private IContainer components = null;

		public wsConferencia()
		{
			// Designer hook with an empty body; construction does no work beyond the base
			// WebService.
			InitializeComponent();
		}

		private void InitializeComponent()
		{
		}

		protected override void Dispose(bool disposing)
		{
			// Both checks are needed: disposing is false on the finalizer path, and components is
			// null in this class.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

        /// <summary>
        /// Returns whatever DataSet the BLL builds for the given client and dock; an empty result
        /// reaches the client as an empty DataSet.
        /// </summary>
        [WebMethod(Description="Retorna a lista de cargas disponiveis para conferência.")]
        public System.Data.DataSet SelectCargas(decimal Cliente, decimal doca)
        {
            SOLRITRA.QuaraRel.wsQuaraRel.BLL.Conferencia objConf = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.Conferencia();           
            return objConf.SelectCargas(Cliente,doca);
        }
        [WebMethod(Description="Inicia a conferência.")]
        public void Inicia_Conferencia(decimal Store, string SystemUser, decimal ordem)
        {
            SOLRITRA.QuaraRel.wsQuaraRel.BLL.Conferencia objConf = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.Conferencia();           
            objConf.Inicia_Conferencia(Store,SystemUser,ordem);
        }
        [WebMethod(Description="Lista itens divergentes da conferência.")]
        public System.Data.DataSet Lista_Divergencias(decimal Store, string SystemUser, decimal ordem)
        {
            SOLRITRA.QuaraRel.wsQuaraRel.BLL.Conferencia objConf = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.Conferencia();
            return objConf.Lista_Divergencias(Store, SystemUser, ordem);
        }
        [WebMethod(Description="Finaliza a conferência.")]
        public System.Data.DataSet Finaliza_Conferencia(decimal Store, string SystemUser, decimal ordem)
        {
            SOLRITRA.QuaraRel.wsQuaraRel.BLL.Conferencia objConf = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.Conferencia();
            return objConf.Finaliza_Conferencia(Store,SystemUser,ordem);
        }
        /// <summary>
        /// Forwards both Lote and Lote_Anterior so the BLL can tell a lot change from a first
        /// entry; Validade arrives as int here, unlike the decimal used by other services.
        /// </summary>
        [WebMethod(Description="Registra quantidade durante a conferência.")]
        public void Confirma_Conferencia(decimal Store, string SystemUser, decimal ordem, decimal produto, decimal qtdecx, decimal qtdeun, string Lote, string Lote_Anterior, int Validade)
        {
            // Conferencia resolves through the using directive to the same BLL class written out
            // in full in the methods above.
            Conferencia objConf = new Conferencia();
            objConf.Confirma_Conferencia(Store,SystemUser,ordem,produto,qtdecx,qtdeun,Lote,Lote_Anterior,Validade); 
        }
        [WebMethod(Description="Libera quantidade divergente na conferência.")]
        public void Libera_Conferencia(decimal Store, string SystemUser, decimal ordem, decimal produto)
        {
            Conferencia objConf = new Conferencia();
            objConf.Libera_Conferencia(Store,SystemUser, ordem,produto);
        }
        [WebMethod(Description="Valida e recupera as informações do EAN")]
        public System.Data.DataSet ValidaEAN(decimal EAN, decimal CodAtiv, decimal Store)
        {
            Conferencia objConf = new Conferencia();
            return objConf.ValidaEAN(EAN,CodAtiv,Store);
        }
        [WebMethod(Description="Função valida a existencia do lote.")]
        public void valida_lote(decimal Store,decimal fabricante,decimal produto,string lote)
        {
            Conferencia objConf = new Conferencia();
            objConf.valida_lote(Store,fabricante,produto,lote);
        }
        /// <summary>
        /// Unlike the other methods, this one goes through the BLL Product class and returns its
        /// string answer unchanged.
        /// </summary>
        [WebMethod(Description="Verifica se o Produto tem controle de Lote.")]
        public string Controle_Lote(decimal CodItem)
        {
            SOLRITRA.QuaraRel.wsQuaraRel.BLL.Product objProd = new Product();
            return objProd.Controle_Lote(CodItem);
        }
        [WebMethod(Description="Recupera os itens da Atividade.")]
        public System.Data.DataSet SelectProdutos(decimal Store, decimal CodAtiv)
        {
            Conferencia objConf = new Conferencia();
            return objConf.SelectProdutos(Store,CodAtiv);
        }
        [WebMethod(Description="Recupera a quantidade que foi conferida.")]
        public System.Data.DataSet Qtd_Conferida(decimal Store, decimal CodAtiv)
        {
            Conferencia objConf = new Conferencia();
            return objConf.Qtd_Conferida(Store,CodAtiv);
        }
        /// <summary>
        /// Void method, so a failure to create the activity reaches the client only as a SOAP fault
        /// from an exception.
        /// </summary>
        [WebMethod(Description="Gera atividade de conferencia.")]
        public void Gera_Conferencia(decimal Store, string SystemUser, decimal carga, decimal pedido, decimal destino, decimal palete)
        {
            Conferencia objConf = new Conferencia();
            objConf.Gera_Conferencia(Store,SystemUser,carga,pedido,destino,palete);
        }
        #endregion



    }
}

/*
 * Exposes the separacao operations as ASP.NET SOAP web methods: recording movements, listing
 * cargas, pedidos and client destinations, opening and closing manually built pallets, and
 * checking products, lots, addresses and docks. Each method creates a new separacao object,
 * forwards its arguments unchanged and returns that object's result. valida_lote and Cliente are
 * the exceptions: they create a Funcoes object instead. No state survives between requests.
 * Exceptions are not caught here and reach the client as SOAP faults.
 */
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;
using SOLRITRA.QuaraRel.wsQuaraRel.BLL;


namespace SOLRITRA.QuaraRel.wsSeparacao
{
	/// <summary>
	/// The namespace qualifies the XML names in this service's WSDL and SOAP messages, so clients
	/// must be generated against the same value.
	/// </summary>
	[WebService(Namespace="http://localhost/wsSeparacao/")]
	public class wsSeparacao : System.Web.Services.WebService
	{

		private System.ComponentModel.IContainer components = null;

		public wsSeparacao()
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

		/// <summary>
		/// Returns nothing, so a movement the business layer rejects reaches the client only as an
		/// exception. The thirteen arguments are forwarded in declaration order, so changing this
		/// signature means changing the inner call to match.
		/// </summary>
		[WebMethod(Description = "Grava a movimentação efetuada.")]
        public void GravaMov(decimal Store, string SystemUser, decimal CodMov,
            decimal Pallet_Prod, string Origem, decimal DocaOrigem, string Destino, decimal DocaDestino,
            decimal QtdeEmb, decimal QtdeUnid, decimal produto, string Lote, decimal Validade)
		{
            separacao obj = new separacao();
            
            obj.GravaMov(Store, SystemUser, CodMov,
             Pallet_Prod, Origem, DocaOrigem, Destino, DocaDestino,
             QtdeEmb, QtdeUnid, produto, Lote, Validade);
        }

        /// <summary>
        /// The DataSet comes back exactly as separacao built it; its tables and columns are defined
        /// there.
        /// </summary>
        [WebMethod(Description = "Busca a movimentação pendente de acordo com o Código passado.")]
        public DataSet SelectMovimentos(string SystemUser, decimal Store, decimal Atividade_Escolhida)
        {
            separacao obj = new separacao();

            return obj.SelectMovimentos(SystemUser, Store, Atividade_Escolhida);
        }

        /// <summary>
        /// The bool depends only on the store passed in.
        /// </summary>
        [WebMethod(Description = "Verifica se a Separação traz pallets pré definidos(S) ou se é o Operador que define os pallets(N).")]
        public bool Parametro_PalletpreDefinido(decimal Store)
        {
            separacao obj = new separacao();

            return obj.Parametro_PalletpreDefinido(Store);
        }

        /// <summary>
        /// Takes no arguments, so at this layer the new number does not depend on store or user.
        /// </summary>
        [WebMethod(Description = "Busca um novo número de pallet.")]
        public decimal Novo_Pallet()
        {
            separacao obj = new separacao();

            return obj.Novo_Pallet();
        }

        /// <summary>
        /// Forwards all ten arguments in the same order, crossdocking as a string, and returns the
        /// decimal produced by separacao unchanged.
        /// </summary>
        [WebMethod(Description = "Inicia a seperação de um novo pallet (a ser montado pelo operador).")]
        public decimal Inicia_Coleta_Manual(decimal Store, string SystemUser, decimal carga, decimal pedido, decimal cliente_destino,
                                            decimal nro_pallet, decimal galpao, decimal rua_ini, decimal rua_fim, string crossdocking)
        {
            separacao obj = new separacao();

            return obj.Inicia_Coleta_Manual(Store, SystemUser, carga, pedido, cliente_destino,
                                            nro_pallet, galpao, rua_ini, rua_fim, crossdocking);
        }

        /// <summary>
        /// Void: closing the pallet succeeds only if no exception is raised.
        /// </summary>
        [WebMethod(Description = "Termina a seperação de um pallet (montado pelo operador).")]
        public void Fecha_Coleta(decimal Store, decimal CodMov)
        {
            separacao obj = new separacao();

            obj.Fecha_Coleta(Store, CodMov);
        }

        [WebMethod(Description = "Retorna a lista de cargas disponiveis para separação.")]
        public DataSet SelectCargas(decimal Store)
        {
            separacao obj = new separacao();

            return obj.SelectCargas(Store);
        }

        [WebMethod(Description = "Retorna a lista de pedidos disponiveis para separação.")]
        public DataSet SelectPedidos(decimal Store, decimal carga)
        {
            separacao obj = new separacao();

            return obj.SelectPedidos(Store, carga);
        }

        [WebMethod(Description = "Retorna a lista de clientes disponiveis para separação.")]
        public DataSet SelectDestinos(decimal Store, decimal carga)
        {
            separacao obj = new separacao();

            return obj.SelectDestinos(Store, carga);
        }

        /// <summary>
        /// The lot-control answer is returned as a string, not a bool.
        /// </summary>
        [WebMethod(Description = "Verifica se o Produto tem controle de Lote.")]
        public string Controle_Lote(decimal CodItem)
        {
            separacao obj = new separacao();

            return obj.Controle_Lote(CodItem);
        }

        [WebMethod(Description = "Recupera todos os lotes para o produto e endereço passados.")]
        public DataSet ConsultaLotes(decimal Store, decimal CodItem, string Endereco)
        {
            separacao lote = new separacao();

            return lote.ConsultaLotes(Store, CodItem, Endereco);
        }

        /// <summary>
        /// This check goes to Funcoes, not separacao as the neighbouring lot methods do. It is
        /// void, so a refusal reaches the client only as an exception.
        /// </summary>
        [WebMethod(Description = "Recupera todos os lotes para o produto e endereço passados.")]
        public void valida_lote(decimal Store, decimal fabricante, decimal produto, string lote)
        {
            Funcoes obj = new Funcoes();

            obj.valida_lote(Store, fabricante, produto, lote);
        }

        /// <summary>
        /// The address type comes back as an int computed by separacao from the store, user and
        /// typed address.
        /// </summary>
        [WebMethod(Description = "Recupera o tipo de endereço que o usuario digitou.")]
        public int Seleciona_TipoEnd(decimal Store, string SystemUser, string endereco)
        {
            separacao obj = new separacao();

            return obj.Seleciona_TipoEnd(Store, SystemUser, endereco);
        }

        /// <summary>
        /// The check's result is a DataSet rather than a flag, so the client judges validity from
        /// its rows.
        /// </summary>
        [WebMethod(Description = "Valida se o produto pertence à carga.")]
        public DataSet ValidaProd_SepCross(string SystemUser, decimal Store, decimal Atividade_Escolhida, decimal CodProd, string EndOrigem)
        {
            separacao obj = new separacao();

            return obj.ValidaProd_SepCross(SystemUser, Store, Atividade_Escolhida, CodProd, EndOrigem);
        }

        [WebMethod(Description = "Recupera a Doca de destino.")]
        public int Seleciona_DocaDestino(decimal Store, decimal CodAtiv)
        {
            separacao obj = new separacao();

            return obj.Seleciona_DocaDestino(Store, CodAtiv);
        }

        /// <summary>
        /// Void as well; a pallet that cannot be opened shows up only as a SOAP fault.
        /// </summary>
        [WebMethod(Description = "Novo Palete.")]
        public void Abre_Novo_Pallet(decimal Store, string SystemUser, decimal Pallet, decimal Atividade, decimal destino)
        {
            separacao obj = new separacao();

            obj.Abre_Novo_Pallet(Store, SystemUser, Pallet, Atividade, destino);
        }

        /// <summary>
        /// Takes no arguments and returns whatever string Funcoes.Cliente produces.
        /// </summary>
        [WebMethod(Description = "Retorna Cliente.")]
        public string Cliente()
        {
            Funcoes obj = new Funcoes();

            return obj.Cliente();
        }



        #endregion
	}

}

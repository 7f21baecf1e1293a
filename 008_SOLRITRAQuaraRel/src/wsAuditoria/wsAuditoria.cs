/*
 * Publishes the store application's audit, label-printing and stock-location operations as ASP.NET
 * (ASMX) SOAP web methods. Each web method builds a fresh BLL.Auditoria, or BLL.Product for
 * Controle_Lote, passes its arguments on in the same order and returns whatever that call returns,
 * so no state is kept between requests. GetEtqGonConfig is the only method that adds data of its
 * own: it turns the relative folder "etqs" into a server path for the current request. None of
 * these methods checks that another was called first, and exceptions from the lower layers reach
 * the SOAP caller as faults.
 */
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.Services;
using BLL = SOLRITRA.QuaraRel.wsQuaraRel.BLL;

namespace SOLRITRA.QuaraRel.wsAuditoria
{
	/// <summary>
	/// The namespace URI qualifies the service's SOAP messages and WSDL, so clients generated
	/// against it depend on it staying the same.
	/// </summary>
	[WebService(Namespace="http://localhost/wsAuditoria/")]
	public class wsAuditoria : System.Web.Services.WebService
	{
		private System.ComponentModel.IContainer components = null;
		
		/// <summary>
		/// The designer hook is empty, so construction does nothing beyond the base WebService
		/// setup.
		/// </summary>
		public wsAuditoria()
		{
			//CODEGEN: This call is required by the ASP.NET Web Services Designer
			InitializeComponent();
		}
		
		#region Component Designer generated code
		
		private void InitializeComponent()
		{
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The designer container is disposed only on an explicit dispose and only when one
			// exists; the base WebService always gets the call afterwards to release its own
			// resources.
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);		
		}
		
		#endregion

		/// <summary>
		/// The service performs no validation itself and returns the BLL string unchanged.
		/// </summary>
		[WebMethod (Description="Valida o Número da Auditoria.")]   
		public string validaAuditoria(decimal Store,decimal NumAuditoria)
		{
			BLL.Auditoria Auditoria = new BLL.Auditoria();
			return Auditoria.validaAuditoria(Store,NumAuditoria);
		}
		
		/// <summary>
		/// ASMX serializes the returned object[] as an array of untyped values, so callers must
		/// know the position and type of each element from the layer below.
		/// </summary>
		[WebMethod (Description="Consulta o endereço a ser lido.")]         
		public object[] ProxEndereco(decimal NumAuditoria,decimal Store,decimal Lote,string SystemUser)
		{
			BLL.Auditoria Auditoria = new BLL.Auditoria();
			return Auditoria.ProxEndereco(NumAuditoria,Store,Lote,SystemUser);
		}
		
		/// <summary>
		/// ASMX sends a DataSet as XML together with its schema, so any column change in the lower
		/// layers reaches the client directly.
		/// </summary>
		[WebMethod (Description="Valida Endereço Aleatório.")]      
		public DataSet validaEndAleatorio(decimal NumAuditoria,decimal Store,decimal Lote,string SystemUser,decimal CodItem)
		{
			BLL.Auditoria Auditoria = new BLL.Auditoria();
            return Auditoria.validaEndAleatorio(NumAuditoria, Store, Lote, SystemUser, CodItem);
		}
		
		/// <summary>
		/// The thirteen arguments are forwarded by position. Seq, Prod, qtdemb and validade are all
		/// int, so swapping any of them here would still compile and would silently pass the wrong
		/// values on.
		/// </summary>
		[WebMethod (Description="Grava o item lido da Auditoria selecionado.")]    
		public void Grava_Auditoria(decimal NumAuditoria,decimal Store,decimal Lote,string SystemUser,int Seq,int Prod,decimal Pallet,int qtdemb,decimal qtduni,int validade,string endereco,string tipo,string Lote_Frabricacao)
		{
			BLL.Auditoria Auditoria = new BLL.Auditoria();
			Auditoria.Grava_Auditoria(NumAuditoria,Store,Lote,SystemUser,Seq,Prod,Pallet,qtdemb,qtduni,validade,endereco,tipo, Lote_Frabricacao);
		}
		
		[WebMethod (Description="Finaliza a Auditoria.")]     
		public void Finaliza_Auditoria(decimal NumAuditoria,decimal Store,decimal Lote,string SystemUser)
		{
			BLL.Auditoria Auditoria = new BLL.Auditoria();
			Auditoria.Finaliza_Auditoria(NumAuditoria,Store,Lote,SystemUser);
		}
		
		[WebMethod (Description="Seleciona as informações do produto.")]     
		public object[] detProduto(decimal CodItem)
		{
			BLL.Auditoria Auditoria = new BLL.Auditoria();
			return Auditoria.detProduto(CodItem);
		}

		[WebMethod (Description="Função valida a existencia do lote.")]     
		public void valida_lote(decimal Store,decimal fabricante,decimal produto,string lote)
		{
			BLL.Auditoria Auditoria = new BLL.Auditoria();
			Auditoria.valida_lote(Store,fabricante,produto,lote);
		}

		[WebMethod (Description="Verifica se o Produto tem controle de Lote.")]
		public string Controle_Lote(decimal CodItem)
		{
			BLL.Product Product = new BLL.Product();
			return Product.Controle_Lote(CodItem);
		}

		/// <summary>
		/// pZebra is passed on so the BLL can choose between its Zebra printing call and its
		/// template call. Only the template call uses pCodigoEtiqueta.
		/// </summary>
		[WebMethod (Description="Impressão de Etiqueta de Gondola.")]
		public void ImpressaoDinamico(decimal pStore, string pPrintName, string pCodigoEtiqueta, decimal pEAN, bool pZebra)
		{
			BLL.Auditoria Auditoria = new BLL.Auditoria();
			Auditoria.ImpressaoDinamico(pStore,pPrintName,pCodigoEtiqueta,pEAN,pZebra);
		}

		/// <summary>
		/// Descricao1 to Descricao9 and Valor are forwarded by position. Reordering them here
		/// changes which value the lower layer receives for each slot, and the compiler will not
		/// catch it.
		/// </summary>
		[WebMethod (Description="Impressão de Etiqueta de Gondola.")]
		public void Impressao(decimal loja, string PrintName, decimal codigo, decimal EAN, string Descricao1, string Descricao2, string Descricao3, string Descricao4, string Descricao5, string Descricao6, string Descricao7, string Descricao8, string Descricao9,decimal Valor)
		{
			BLL.Auditoria Auditoria = new BLL.Auditoria();
			Auditoria.Impressao(loja, PrintName, codigo, EAN, Descricao1, Descricao2, Descricao3, Descricao4, Descricao5, Descricao6, Descricao7, Descricao8, Descricao9,Valor);
		}

        /// <summary>
        /// The product array reference is passed through as received, with no check at this layer
        /// for null or an empty array.
        /// </summary>
        [WebMethod(Description = "Impressão de Etiqueta de Gondola em arquivo para impressão no SOLRITRA")]
        public void ImpressaoArquivo(decimal loja, decimal[] Produtos)
        {
            BLL.Auditoria Auditoria = new BLL.Auditoria();
            Auditoria.ImpressaoArquivo(loja, Produtos);
        }

		[WebMethod (Description="Recupera as Etiquetas de Gondola.")]
		public string Etiquetas(decimal Store)
		{
			BLL.Auditoria Auditoria = new BLL.Auditoria();
			return Auditoria.Etiquetas(Store);
		}

		[WebMethod (Description="Recupera o preço do produto para a impressão na Auditoria de Gôndula.")]
		public decimal GetPrecoImpressao(string EAN, decimal loja)
		{
			BLL.Auditoria Auditoria = new BLL.Auditoria();
			return Auditoria.GetPrecoImpressao(EAN, loja);
		}
		
		/// <summary>
		/// MapPath resolves "etqs" relative to the current request. It relies on
		/// HttpContext.Current, so it works only while a request is being served.
		/// </summary>
		[WebMethod (Description="Carrega o arquivo de configuracao da etiqueta de gondola.")]
		public string[] GetEtqGonConfig()
		{
			BLL.Auditoria Auditoria = new BLL.Auditoria();
			return Auditoria.GetEtqGonConfig(HttpContext.Current.Request.MapPath("etqs"));
		}

		[WebMethod (Description="Recupera os parametros do Módulo")]
		public object[] Parametros(string SystemUser, decimal Store)
		{
			BLL.Auditoria Auditoria = new BLL.Auditoria();
			return Auditoria.Parametros(SystemUser,Store);

		}

        [WebMethod(Description = "Lista prudutos de estoque")]
        public DataSet ListaProdutosEstoque(decimal pLoja, int pCodigoSecao, bool pCheckNaoLocalizado)
		{
			BLL.Auditoria Auditoria = new BLL.Auditoria();
			return Auditoria.ListaProdutosEstoque(pLoja, pCodigoSecao, pCheckNaoLocalizado);

		}

        [WebMethod(Description = "Carrega prudutos de estoque")]
        public DataSet CarregaProdutosEstoque(long pCodigoItem, decimal pLoja)
        {
            BLL.Auditoria Auditoria = new BLL.Auditoria();
            return Auditoria.CarregarProdutosEstoque(pCodigoItem, pLoja);

        }

        [WebMethod(Description = "Valida o código de barra/EAN")]
        public DataSet ValidaCodigoBarra(long pCodigoItem)
        {
            BLL.Auditoria Auditoria = new BLL.Auditoria();
            return Auditoria.ValidaCodigoBarra(pCodigoItem);
        }

        [WebMethod(Description = "Atualiza o tipo de localização do item")]
        public bool AtualizaLocalizacao(long pCodigoItem, string pLocaliacao, decimal pLoja)
        {
            BLL.Auditoria Auditoria = new BLL.Auditoria();
            return Auditoria.AtualizaLocalizacao(pCodigoItem, pLocaliacao, pLoja);
        }

        /// <summary>
        /// The int received as pCodigoItem is the value the BLL takes as its section code.
        /// </summary>
        [WebMethod(Description = "Busca nome da seção")]
        public string BuscaNomeSecao(int pCodigoItem)
        {
            BLL.Auditoria Auditoria = new BLL.Auditoria();
            return Auditoria.BuscaNomeSecao(pCodigoItem);
        }
	}
}

/*
 * Publishes exchange-handling operations as ASMX web methods. Each method creates a fresh business
 * object (troca, Supplier or separacao), forwards its arguments and returns the result unchanged,
 * so no state is kept between requests. Exceptions from the business layer are not caught here and
 * reach the client as SOAP faults.
 */
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.Services;
using SOLRITRA.QuaraRel.wsQuaraRel.BLL;
using BLL = SOLRITRA.QuaraRel.wsQuaraRel.BLL;
using System.Web.Services.Protocols;


namespace SOLRITRA.QuaraRel.wsTroca
{
	/// <summary> 
	///    wsTroca
	/// </summary>
	/// 
	[WebService(Namespace="http://localhost/wsTroca/")]
	public class wsTroca : System.Web.Services.WebService
	{
		/// <summary>
		/// The designer hook runs, but InitializeComponent is empty, so construction sets nothing
		/// up.
		/// </summary>
		public wsTroca()
		{
			//CODEGEN: This call is required by the ASP.NET Web Services Designer
			InitializeComponent();
		}
		#region Component Designer generated code
		
		//Required by the Web Services Designer 
		private IContainer components = null;
		
		private void InitializeComponent()
		{
		}
		
		/// <summary> 
		///		Clean up any resources being used.
		/// </summary>
        protected override void Dispose( bool disposing )
		{
			// components is never assigned in this class and stays null, so in practice only
			// base.Dispose does any work.
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);		
		}
		
		#endregion

		/// <summary>
		/// Forwards the user, store and EAN to troca.ListaItens and returns its DataSet as is.
		/// </summary>
		[WebMethod(Description = "Retorna a descricao e o codigo do produto, ou a lista de produtos com status -1.")]
		public DataSet ListaItens(string SystemUser, decimal Store, decimal CodEan)
		{
			BLL.troca oTroca = new BLL.troca();
			return oTroca.ListaItens(SystemUser, Store, CodEan);
		}
		[WebMethod(Description = "Registra o recebimento da troca.")]
		public void registraTroca(string pSystemUser, 
								decimal pStore, 
								decimal pCodigoProduto,
								decimal pQuantidade,
								decimal pMotivo,
                                string pObservacao,
                                int pOperacao,
								decimal pFornecedor,
								string pLote,
								string pDataValidade)
		{
			// Returns nothing, so success is shown only by the absence of a fault. Lot and expiry
			// date are passed through as strings without parsing here.
			BLL.troca oTroca = new BLL.troca();
            oTroca.registraTroca(pSystemUser, pStore, pCodigoProduto, pQuantidade, pMotivo, pObservacao, pOperacao, pFornecedor, pLote, pDataValidade);
		}
		/// <summary>
		/// Returns the DataSet from troca.listaMotivos unchanged, with no filtering in this method.
		/// </summary>
		[WebMethod(Description = "Lista os possiveis motivos de troca (para coletor, somente entre 8000 e 8999).")]
		public DataSet listaMotivos()
		{
			troca oTroca = new troca();
			return oTroca.listaMotivos();
		}

		[WebMethod(Description = "Consulta a Razão Social do fornecedor pelo código.")]
		public DataSet detForn(decimal CodForn, decimal Store)
		{
			// Goes through BLL.Supplier, which creates a DAL.Supplier for the query.
			Supplier oFornecedor = new Supplier();
			return oFornecedor.detForn(CodForn, Store);
		}

		[WebMethod(Description = "Consulta a Razão Social do fornecedor pelo nome.")]
		public DataSet ListaForn_Dist(string nome, decimal CodProd)
		{
			// Fixes tipo to true and cnpj to an empty string, so clients supply only the name and
			// product code.
			return (new Supplier()).ListaForn_DistTroca(true, nome, "", CodProd);
		}

		[WebMethod(Description = "Verifica se o Produto tem controle de Lote.")]
		public string Controle_Lote(decimal CodItem)
		{
			// Delegates to a separacao business object rather than troca.
			BLL.separacao sDLL = new BLL.separacao();
			return sDLL.Controle_Lote(CodItem);
		}

		[WebMethod(Description = "Valida Fornecedor.")]
		public bool validaForn(decimal CodForn, decimal CodProd)
		{
			// The bool comes straight from troca.validaForn. No supplier-code check from
			// Supplier.GetSupplier is applied here.
			BLL.troca oTroca = new BLL.troca();
			return oTroca.validaForn(CodForn, CodProd);
		}

        [WebMethod(Description = "Retorna o tipo do produto.")]
        public int ConsultaTipoProduto(decimal cod_produto, decimal Store)
        {
            BLL.troca oTroca = new BLL.troca();
            return oTroca.ConsultaTipoProduto(cod_produto, Store);
        }

        [WebMethod(Description = "Retorna com as informações dos compenentes do produto tipo receita.")]
        public DataSet EstoqueReceita(decimal pCodigoInternoItem, decimal pCodigoLoja)
        {
            BLL.troca oTroca = new BLL.troca();
            return oTroca.EstoqueReceita(pCodigoInternoItem, pCodigoLoja);
        }

        [WebMethod(Description = "Retorna parâmetros")]
        public object[] Parametros()
        {
            BLL.troca oTroca = new BLL.troca();
            // Returns the object array from troca.Parametros without inspecting its contents.
            return oTroca.Parametros();
        }
	}
}

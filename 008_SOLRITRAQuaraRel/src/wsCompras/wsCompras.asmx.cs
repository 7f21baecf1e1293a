/*
 * Exposes purchasing operations as ASMX web methods, each of which either creates a new object
 * from the wsQuaraRel.BLL namespace or calls one of its static methods, and passes the client's
 * arguments straight through. The class keeps no state apart from the designer container, so each
 * request stands alone, and any required order of calls is up to the business layer. Query methods
 * return DataSets, strings or arrays. The void methods can report trouble only by throwing, which
 * ASMX returns to the client as a SOAP fault.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.Services;

namespace SOLRITRA.QuaraRel.wsCompras
{
	/// <summary>
	/// Summary description for Compras
	/// </summary>
	[WebService(Namespace="http://localhost/wsCompras/")]
	public class wsCompras : System.Web.Services.WebService
	{
		#region Variaveis Privadas
		// Required by designer
		private System.ComponentModel.IContainer components = null;
		#endregion

		// ---------- Compras ---------- //
		#region Construtores / Destrutores
		public wsCompras()
		{
			//CODEGEN: This call is required by the ASP.NET Web Services Designer
			InitializeComponent();
		}

		// Required by designer
		private void InitializeComponent()
		{
		}

		#endregion

		#region Metodos Protegidos
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// components stays null because InitializeComponent adds nothing, so this check is
			// what lets Dispose run without a null dereference; base.Dispose runs in every case.
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);	
		}
		#endregion

		#region Metodos WebService
		[WebMethod(Description="Lista as encomendas em aberto.")]
		public DataSet ListaEncomendas(string SystemUser, decimal Store)
		{
			SOLRITRA.QuaraRel.wsQuaraRel.BLL.Suggest oSuggest = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.Suggest();
			return oSuggest.GetSuggest(SystemUser, Store);
		}

		[WebMethod(Description="Lista os produtos de uma encomenda.")]
		public DataSet ListaProdutos(decimal Lot, decimal Store, decimal Supplier, DateTime Date, int Purchaser)
		{
			SOLRITRA.QuaraRel.wsQuaraRel.BLL.Product oProduto = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.Product();
			return oProduto.GetProductList(Lot, Store, Supplier, Date, Purchaser);
		}

		[WebMethod(Description="Lista os detalhes do produto de uma encomenda.")]
		public DataSet ListaDetalhesProduto(decimal Lot, decimal Supplier, DateTime Date, int Purchaser, decimal CodItem, string SystemUser, decimal Store)
		{
			SOLRITRA.QuaraRel.wsQuaraRel.BLL.Product oProduto = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.Product();
			return oProduto.GetSavedProduct(Lot, Supplier, Date, Purchaser, CodItem, SystemUser, Store);
		}

		[WebMethod(Description="Lista os compradores.")]
		public DataSet ListaCompradores(string texto, string user)
		{
			SOLRITRA.QuaraRel.wsQuaraRel.BLL.Purchaser oPurchaser = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.Purchaser();
			return oPurchaser.ListaCompradores(texto, user);
		}

		[WebMethod(Description="Lista os Fornecedores - Distribuidores.")]
		public DataSet ListaForn_Dist(bool tipo, string nome, string cnpj)
		{
			SOLRITRA.QuaraRel.wsQuaraRel.BLL.Supplier BLL = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.Supplier();
			// The fourth argument is fixed at 0, so clients of this method cannot vary it; tipo,
			// nome and cnpj pass through unchanged.
			return BLL.ListaForn_DistCompras(tipo,nome,cnpj,0);
		}

		[WebMethod(Description="Valida e retorna o comprador do usuário.")]
		public string GetPurchaser(decimal purchaser, string user)
		{
			// Uses the two-argument static overload, which also receives the user, whereas
			// ValidaComprador below passes the purchaser code alone.
			return SOLRITRA.QuaraRel.wsQuaraRel.BLL.Purchaser.GetPurchaser(purchaser, user);
		}

		[WebMethod(Description="Valida o comprador.")]
		public string ValidaComprador(decimal purchaser)
		{
			return SOLRITRA.QuaraRel.wsQuaraRel.BLL.Purchaser.GetPurchaser(purchaser);
		}

		[WebMethod(Description="Retorna informações do fornecedor solicitado.")]
		public string GetSupplier(decimal supplier)
		{
			return SOLRITRA.QuaraRel.wsQuaraRel.BLL.Supplier.GetSupplier(supplier);
		}

		[WebMethod(Description="Efetua a sugestão manual do produto solicitado.")]
		public void CallProcGravaSugManual(string user, decimal purchaser, decimal store, decimal supplier, decimal product, decimal quantity, decimal discount, decimal cost, decimal bonus, int condicao_pgto, int alteracao, int lote)
		{
			SOLRITRA.QuaraRel.wsQuaraRel.BLL.Suggest oSuggest = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.Suggest();
			// All twelve values reach the business layer unchanged and in the same order; nothing
			// is returned, so the client learns of a failed save only through a fault.
			oSuggest.CallProcGravaSugManual(user, purchaser, store, supplier, product, quantity, discount, cost, bonus, condicao_pgto, alteracao, lote);
		}

		[WebMethod(Description="Traz parametros do usuário.")]
		public bool[] ParametrosCompras(string SystemUser)
		{
			SOLRITRA.QuaraRel.wsQuaraRel.BLL.Suggest oSuggest = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.Suggest();
			// The bool array is built by the business layer and is passed on without checking or
			// reordering, so clients depend on the index layout it produces.
			return oSuggest.ParametrosCompras(SystemUser);
		}

		[WebMethod(Description="Valida prazo.")]
		public void ValidaPrazoPagamento(int condicao_original, int nova_condicao, bool PMEDIO_PGTO, bool DESC_PGTO, bool ACRES_PGTO, bool DESC_PGTO_COM, bool ACRES_PGTO_COM)
		{
			SOLRITRA.QuaraRel.wsQuaraRel.BLL.Suggest oSuggest = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.Suggest();
			// Nothing is returned, so any outcome of the term check can reach the client only as
			// an exception raised in ValidaPrazoPagamento.
			oSuggest.ValidaPrazoPagamento(condicao_original, nova_condicao, PMEDIO_PGTO, DESC_PGTO, ACRES_PGTO, DESC_PGTO_COM, ACRES_PGTO_COM);
		}

		[WebMethod(Description="Verifica se não existe pedido de outro usuário.")]
		public void validaExistePedidoAberto(string SystemUser, decimal Store, decimal Purchaser, decimal Supplier)
		{
			SOLRITRA.QuaraRel.wsQuaraRel.BLL.Suggest oSuggest = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.Suggest();
			// As with the term check above, the result of this check can reach the client only as
			// an exception, because nothing is returned.
			oSuggest.validaExistePedidoAberto(SystemUser, Store, Purchaser, Supplier);
		}


		[WebMethod(Description="Retorna a sigla do pais (configuração regional)")]
		public string country(decimal Store)
		{
			SOLRITRA.QuaraRel.wsQuaraRel.BLL.Funcoes oFuncoes = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.Funcoes();
			// The returned string comes from Funcoes.Pais for the given Store.
			return oFuncoes.Pais(Store);
		}



		#endregion
	}
}

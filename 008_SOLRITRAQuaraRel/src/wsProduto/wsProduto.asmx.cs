using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.Services;
using SOLRITRA.QuaraRel.wsQuaraRel.BLL;
using QuaraRel.Controller.Core;
using SOLRITRA.UTIL;

namespace SOLRITRA.QuaraRel.wsProduto
{
	/// <summary>
	/// Product lookup endpoint for the handhelds. Each web method builds a new business object per
	/// call and returns its result as is.
	/// </summary>
	[WebService(Namespace="http://localhost/wsProduto/")]
	public class wsProduto : System.Web.Services.WebService
	{
		public wsProduto()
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
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);		
		}
		#endregion

		[WebMethod(Description="Recupera informações do produto.")]
		public DataSet detProdutos(decimal codigo, decimal filial)
		{
			wsQuaraRel.BLL.Product B_Product = new wsQuaraRel.BLL.Product();
			return(B_Product.detProdutos(codigo, filial));
		}

		[WebMethod(Description="Retorna Estoque do CD e data de última entrada na loja")]
		public DataSet RetornaUltEntEstqCD(decimal pItem, decimal pStore)
		{
			wsQuaraRel.BLL.Product B_Product = new wsQuaraRel.BLL.Product();
			return(B_Product.RetornaUltEntEstqCD(pItem, pStore));
		}


		[WebMethod(Description="Recupera código do produto.")]
		public decimal GetProduct(decimal CodItem)
		{
			wsQuaraRel.BLL.Product B_Product = new wsQuaraRel.BLL.Product();
			return(B_Product.GetProduct(CodItem));
		}

		[WebMethod(Description="Recupera código do produto.")]
		public void Impressao(decimal filial, decimal CodItem)
		{
			wsQuaraRel.BLL.Product B_Product = new wsQuaraRel.BLL.Product();
			B_Product.Impressao(filial, CodItem);
		}

		[WebMethod(Description="Recupera a zona de armazenagem.")]
		public DataSet ZonaArmazenagem(decimal Store, decimal CodItem)
		{
			wsQuaraRel.BLL.Product B_Product = new wsQuaraRel.BLL.Product();
			return(B_Product.ZonaArmazenagem(Store, CodItem));
		}

		/// <summary>
		/// Unlike the other methods, this one uses Produto from QuaraRel.Controller.Core. It
		/// takes the item as an EAN string rather than a numeric code.
		/// </summary>
		[WebMethod]
		public decimal RetornaPrecoVigente(string Ean, decimal Loja)
		{
			global::QuaraRel.Controller.Core.Produto B_Produto = new global::QuaraRel.Controller.Core.Produto();
			return(B_Produto.RetornaPrecoVigente(Ean, Loja));
		}

	}
}

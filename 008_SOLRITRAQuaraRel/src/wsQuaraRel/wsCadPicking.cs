using System.ComponentModel;
using System.Data;
using System.Web.Services;
using SOLRITRA.QuaraRel.wsQuaraRel.BLL;

namespace SOLRITRA.QuaraRel.wsQuaraRel
{
	/// <summary>
	/// Descrição resumida de wsCadPicking.
	/// </summary>
	public class wsCadPicking : System.Web.Services.WebService
	{
		/// <summary>
		/// No WebService attribute is set on this class, so ASMX uses its default XML namespace.
		/// Adding one later changes the contract that existing clients were built against.
		/// </summary>
		public wsCadPicking()
		{
			//CODEGEN: esta chamada é necessária pelo Designer ASP.NET Web Services
			InitializeComponent();
		}

		#region Código gerado pelo Component Designer 
		
		//O Designer de Componentes requer esta declaração
		private System.ComponentModel.IContainer components = null;
				
		/// <summary>
		///		Método necessário para suporte ao Designer - não modifique 
		///		o conteúdo deste método com o editor de código.
		/// </summary>
		private void InitializeComponent()
		{
		}

		/// <summary>
		///		Limpar os recursos que estão sendo usados.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// components stays null because InitializeComponent is empty, so this guard keeps
			// Dispose from throwing.
			if( disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);		
		}
		#endregion
		#region "Cadastro de Picking"

		/// <summary>
		/// Nothing is checked in this layer, and all nine values go straight to CadPicking in the
		/// same order. Reposicao, CapMax and CapPdr are all decimal, so swapping them still
		/// compiles but stores wrong values.
		/// </summary>
		[WebMethod(Description="Aloca um produto para um endereço de Picking.")]
		public void GravaEndPicking(decimal Store, string SystemUser, decimal Prod, string EnderecoAnt, string EnderecoAtual, decimal Reposicao, decimal CapMax, decimal CapPdr, string Aleatorio)
		{
			CadPicking cad = new CadPicking();
			cad.GravaEndPicking(Store, SystemUser, Prod, EnderecoAnt, EnderecoAtual, Reposicao, CapMax, CapPdr, Aleatorio);
		} // end GravaEndPicking
		
		[WebMethod(Description="Valida as informações iniciais para o cadastro de Endereço x Produto.")]
		public DataSet Valida_Cadastro(decimal Store, string endereco, decimal prod)
		{
			CadPicking cad = new CadPicking();
			return(cad.Valida_Cadastro(Store, endereco, prod));
		} // end Valida_Cadastro
		
		[WebMethod(Description="Recupera as informações do Endereço Anterior do Produto.")]
		public string Info_EnderecoAnterior(decimal Store, decimal Prod)
		{
			CadPicking cad = new CadPicking();
			return(cad.Info_EnderecoAnterior(Store, Prod));
		} // end Info_EnderecoAnterior
		
		[WebMethod(Description="Recupera as informações do Endereço Informado.")]
		public DataSet Info_Endereco(decimal Store, string EnderecoAtual)
		{
			CadPicking cad = new CadPicking();
			return(cad.Info_Endereco(Store, EnderecoAtual));
		} // end Info_Endereco
		
		/// <summary>
		/// The product comes first and the store second here, the reverse of the other methods in
		/// this service.
		/// </summary>
		[WebMethod(Description="Recupera as informações do Produto.")]
		public DataSet Info_Prod(decimal codigo, decimal store)
		{
			Product prod = new Product();
			return(prod.detProdutos(codigo, store));
		} // end FimInfo_Prod
		
		[WebMethod(Description="Recupera as informações do Produto.")]
		public int Calcula_Ocupacao(decimal Store, string SystemUser, string endereco, decimal prod)
		{
			CadPicking cad = new CadPicking();
			return(cad.Calcula_Ocupacao(Store,SystemUser,endereco,prod));
		} // end Calcula_Ocupacao
		
		[WebMethod(Description="Recupera a zona de Armazenagem do produto.")]
		public DataSet ZonaArmazenagem (decimal Store, decimal CodItem)
		{
			Product prod = new Product();
			return (prod.ZonaArmazenagem (Store, CodItem));
		} // end ZonaArmazenagem
		#endregion
		// FimCadastro_Picking.aspx.cs
	}
}

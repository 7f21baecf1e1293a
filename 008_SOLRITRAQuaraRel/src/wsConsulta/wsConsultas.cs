using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.Services;
using SOLRITRA.QuaraRel.wsQuaraRel.BLL;

namespace SOLRITRA.QuaraRel.wsConsulta
{
	/// <summary>
	/// Descrição resumida de wsConsultas.
	/// </summary>
	[WebService(Namespace="http://localhost/wsConsultas/")]
	public class wsConsultas : System.Web.Services.WebService
	{
		/// <summary>
		/// Every web method below builds a new Consultas for that one call and the service keeps no
		/// state, so calls can arrive in any order. Method and parameter names form the SOAP
		/// contract, and renaming one breaks clients built against it.
		/// </summary>
		public wsConsultas()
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
			// components stays null because InitializeComponent is empty, so this guard is what
			// keeps Dispose from throwing. base.Dispose must run either way.
			if( disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);		
		}
		#endregion

		#region "Consulta"
		[WebMethod(Description="Efetua consulta por endereço.")]
		public DataSet Select_Endereco(decimal Store, string Endereco, 
		decimal CodProd, string SystemUser)
		{
			Consultas con = new Consultas();
			return(con.Select_Endereco(Store, Endereco, CodProd, SystemUser));
		}
		[WebMethod(Description="Efetua consulta por Pallet.")]
		public DataSet Select_Pallet(decimal Store, decimal Pallet, string SystemUser)
		{
			Consultas con = new Consultas();
			return(con.Select_Pallet(Store, Pallet, SystemUser));
		}
		[WebMethod(Description="Efetua consulta dos endereços onde se encontra o Produto passado.")]
		public DataSet Select_EndProd(decimal Store, decimal CodProd)
		{
			Consultas con = new Consultas();
			return(con.Select_EndProd(Store, CodProd));
		}
		/// <summary>
		/// Returns a string rather than a bool, and callers compare against whatever
		/// Consultas.Controle_Lote produces.
		/// </summary>
		[WebMethod(Description="Verifica se o Produto tem controle de Lote.")]
		public string Controle_Lote (decimal CodItem)
		{
			Consultas prod = new Consultas();
			return(prod.Controle_Lote(CodItem));
		} // end Controle_Lote
		[WebMethod(Description="Recupera todos os lotes para o produto e endereço passados.")]
		public DataSet ConsultaLotes(decimal Store, decimal CodItem, string Endereco)
		{
			Consultas con = new Consultas();
			return (con.ConsultaLotes(Store, CodItem, Endereco)); 
		} // end ConsultaLotes
		
		[WebMethod(Description="Recupera detalhes do produto que está sendo consultado.")]
		public DataSet Select_DetProd(decimal Store, decimal CodProd, string Endereco)
		{
			Consultas con = new Consultas();
			return(con.Select_DetProd(Store, CodProd, Endereco));
		}

		[WebMethod(Description="Recupera movimentaçoes do endereço.")]
		public DataSet Movimentacoes(decimal Store, string Endereco)
		{
			Consultas con = new Consultas();
			return(con.Movimentacoes(Store, Endereco));
		}
		//FimConsulta
		#endregion
	}
}

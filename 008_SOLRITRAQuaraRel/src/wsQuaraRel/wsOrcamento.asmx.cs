using System.Web;
using System.Web.Services;
using System.Web.Services.Description;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using SOLRITRA.QuaraRel.wsQuaraRel.BLL;


namespace SOLRITRA.QuaraRel.wsQuaraRel
{
	/// <summary>
	/// Summary description for wsOrcamento.
	/// </summary>
	public class wsOrcamento : System.Web.Services.WebService
	{
		#region [ Variaveis Gerais ]
		/// <summary>
		/// InitializeComponent is empty, so this stays null and Dispose only calls the base.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		#endregion 

		#region [ Construtor ]
		public wsOrcamento()
		{
			//CODEGEN: This call is required by the ASP.NET Web Services Designer
			InitializeComponent();
		}
		#endregion 

		#region [ Componentes geurados pelo Designer ]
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


		#region [ WEB METHODS ]
		///<summary>Aloca um produto para um endereço de Picking.</summary>
		[WebMethod(Description="Aloca um produto para um endereço de Picking.")]
		public void ConsultaCliente (decimal Store,
			string SystemUser, 
			decimal Prod,
			string EnderecoAnt, 
			string EnderecoAtual, 
			decimal Reposicao,
			decimal CapMax, 
			decimal CapPdr, 
			string Aleatorio)
		{
			// Passes every argument unchanged to GravaEndPicking and returns nothing; any
			// exception reaches the web service caller.
			CadPicking xCad = new CadPicking();
			xCad.GravaEndPicking(Store, SystemUser, Prod, EnderecoAnt, EnderecoAtual, Reposicao, CapMax, CapPdr, Aleatorio);
		}
		#endregion
	}
}

/*
 * Exposes label operations as ASMX web methods, each of which builds a new BLL etiquetagem object,
 * forwards its arguments unchanged and returns whatever that call yields. No state is kept between
 * calls, and the designer plumbing only disposes a container that stays null.
 */
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.Services;
using SOLRITRA.QuaraRel.wsQuaraRel.BLL;

namespace SOLRITRA.QuaraRel.wsEtiquetagem
{
	[WebService(Namespace="http://localhost/wsEtiquetagem/")]
	public class wsEtiquetagem : System.Web.Services.WebService
	{
		public wsEtiquetagem()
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
			// components is never assigned, since InitializeComponent is empty, so only
			// base.Dispose does any work here.
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);		
		}
		#endregion

		[WebMethod(Description="Seleciona as cargas.")]
		public DataSet SelCarga()
		{
			wsQuaraRel.BLL.etiquetagem etiq = new wsQuaraRel.BLL.etiquetagem();
			
			return(etiq.SelCarga());
		}

		[WebMethod(Description="Seleciona as cargas.")]
		public DataSet Valida_Etiqueta(decimal Store, decimal carga, decimal etiqueta, string SystemUser)
		{
			wsQuaraRel.BLL.etiquetagem etiq = new wsQuaraRel.BLL.etiquetagem();
			
			// Store, carga, etiqueta and SystemUser pass through untouched, so any validation and
			// any error reporting come from the BLL call.
			return(etiq.Valida_Etiqueta(Store, carga, etiqueta, SystemUser));
		}

		[WebMethod(Description="Seleciona as cargas.")]
		public void ConfirmaEtiq(decimal Store, decimal carga, decimal etiqueta, string SystemUser)
		{
			wsQuaraRel.BLL.etiquetagem etiq = new wsQuaraRel.BLL.etiquetagem();
			
			etiq.ConfirmaEtiq(Store, carga, etiqueta, SystemUser);
		}



	}
}

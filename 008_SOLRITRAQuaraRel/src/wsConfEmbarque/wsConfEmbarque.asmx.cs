/*
 * Exposes web methods that each create a new BLL ConfEmbarque, pass their arguments through
 * unchanged and in the same order, and return its result as is. That BLL object in turn forwards
 * to a DAL ConfEmbarque, so the service keeps no state between calls. Any order the calls must
 * follow is left to the client and the layers below.
 */
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.Services;
using SOLRITRA.QuaraRel.wsQuaraRel.BLL;

namespace SOLRITRA.QuaraRel.wsConfEmbarque
{
    /// <summary>
    /// Summary description for wsConfEmbarque.
    /// </summary>
    [WebService(Namespace = "http://localhost/wsConfEmbarque/")]
    public class wsConfEmbarque : System.Web.Services.WebService
    {

        /// <summary>
        /// InitializeComponent has an empty body, so construction does nothing beyond the base
        /// WebService setup.
        /// </summary>
        public wsConfEmbarque()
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
			// Nothing in this class assigns components, so it stays null and only the base Dispose
			// does any work.
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);		
		}
		
		#endregion

        [WebMethod(Description = "Seleciona todos os embarques.")]
        public DataSet Embarque(decimal carga, decimal Pallet)
        {
            // A fresh BLL instance is made for each request, and BLL ConfEmbarque has no fields,
            // so nothing is shared between calls.
            QuaraRel.wsQuaraRel.BLL.ConfEmbarque objConfEmbarque = new QuaraRel.wsQuaraRel.BLL.ConfEmbarque();
            return objConfEmbarque.Embarque(carga, Pallet);
        }

        /// <summary>
        /// Takes no parameters, so which rows come back is decided entirely by the BLL and DAL
        /// SelCarga.
        /// </summary>
        [WebMethod(Description = "Seleciona os pallets da carga indicada.")]
        public DataSet SelCarga()
        {
            SOLRITRA.QuaraRel.wsQuaraRel.BLL.ConfEmbarque objConfEmbarque = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.ConfEmbarque();
            return objConfEmbarque.SelCarga();
        }

        /// <summary>
        /// Returns nothing. An exception thrown in the BLL or DAL reaches the SOAP client as a
        /// fault, which is the only failure signal this method gives.
        /// </summary>
        [WebMethod(Description = "Valida o pallet indicado.")]
		public void ValidaPallet(decimal Store, decimal carga, decimal Pallet, string SystemUser)
		{
			SOLRITRA.QuaraRel.wsQuaraRel.BLL.ConfEmbarque objConfEmbarque = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.ConfEmbarque();
			objConfEmbarque.ValidaPallet(Store, carga, Pallet, SystemUser);
		}

		[WebMethod(Description="Confirma o Pallet conferido.")]
		public void ConfirmaPallet(decimal Store, decimal carga, decimal Pallet, string SystemUser)
		{
			SOLRITRA.QuaraRel.wsQuaraRel.BLL.ConfEmbarque objConfEmbarque = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.ConfEmbarque();
			objConfEmbarque.ConfirmaPallet(Store, carga, Pallet, SystemUser);
		}

		/// <summary>
		/// Parameters here run Store, Pallet, Carga, unlike the Store, carga, Pallet order of
		/// ValidaPallet and ConfirmaPallet. The BLL call uses the same order, so keep the two
		/// aligned when editing.
		/// </summary>
		[WebMethod(Description="Traz o detalhe do pallet que está sendo conferido")]
        public DataSet DetalhePallet(decimal Store, decimal Pallet, decimal Carga)
		{
			SOLRITRA.QuaraRel.wsQuaraRel.BLL.ConfEmbarque objConfEmbarque = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.ConfEmbarque();
            return objConfEmbarque.DetalhePallet(Store, Pallet, Carga);
		}

		/// <summary>
		/// The object[] from the BLL is returned untouched; its element layout is defined below
		/// this layer.
		/// </summary>
		[WebMethod(Description="Valida e traz os dados do produto")]
		public object[] ValidaProd(decimal Store, string SystemUser, decimal EAN, decimal Carga)
		{
			SOLRITRA.QuaraRel.wsQuaraRel.BLL.ConfEmbarque objConfEmbarque = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.ConfEmbarque();
			return objConfEmbarque.ValidaProd(Store, SystemUser, EAN, Carga);
		}

		/// <summary>
		/// All eight arguments are decimals or strings, so swapping two of the same type in the
		/// forwarding call would still compile. Keep the order identical to the BLL signature.
		/// </summary>
		[WebMethod(Description="Grava a conferência do produto na Carga")]
		public void ConfirmaProduto(decimal Store, decimal carga, decimal produto, string SystemUser, decimal qtde_cx, decimal qtde_unid, string tipo, string embalagem)
		{
			SOLRITRA.QuaraRel.wsQuaraRel.BLL.ConfEmbarque objConfEmbarque = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.ConfEmbarque();
			objConfEmbarque.ConfirmaProduto(Store, carga, produto, SystemUser, qtde_cx, qtde_unid, tipo, embalagem);
		}
    }
}

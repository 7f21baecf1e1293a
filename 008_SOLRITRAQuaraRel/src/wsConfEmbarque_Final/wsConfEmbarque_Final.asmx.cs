/*
 * Exposes web methods that each build a new BLL ConfEmbarque_Final, forward their arguments
 * unchanged and in the same order, and return its result directly. The service holds no state
 * between calls, so any order of steps, such as ValidaMotorista, RecuperaItem, Cancelar and
 * Finalizar, rests with the client and the lower layers. Several methods are void, and for those
 * an exception turned into a SOAP fault is the only outcome a caller sees.
 */
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.Services;
using SOLRITRA.QuaraRel.wsQuaraRel.BLL;

namespace SOLRITRA.QuaraRel.wsConfEmbarque_Final
{
    /// <summary>
    /// Summary description for wsConfEmbarque_Final.
    /// </summary>
    [WebService(Namespace = "http://localhost/wsConfEmbarque_Final/")]
    public class wsConfEmbarque_Final : System.Web.Services.WebService
    {

        /// <summary>
        /// InitializeComponent has an empty body, so the constructor does no work of its own.
        /// </summary>
        public wsConfEmbarque_Final()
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
			// components is never assigned in this class, so it stays null and only base.Dispose
			// runs.
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);		
		}
		
		#endregion

		/// <summary>
		/// Returns nothing to the client, whatever the description says. The only observable result
		/// is an exception raised by the BLL when it rejects CodMotorista.
		/// </summary>
		[WebMethod(Description="Retorna a lista de cargas disponiveis para conferência.")]
		public void ValidaMotorista(decimal CodMotorista)
		{
			SOLRITRA.QuaraRel.wsQuaraRel.BLL.ConfEmbarque_Final objConfEmbarque = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.ConfEmbarque_Final();
			objConfEmbarque.ValidaMotorista(CodMotorista);
		}

        [WebMethod(Description = "Seleciona todos os motoristas.")]
        public DataSet SelMotoristas(string Nome)
        {
            SOLRITRA.QuaraRel.wsQuaraRel.BLL.ConfEmbarque_Final objConfEmbarque = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.ConfEmbarque_Final();
            return objConfEmbarque.SelMotoristas(Nome);
        }

        [WebMethod(Description = "Seleciona todos os veiculos.")]
        public DataSet SelVeiculos()
        {
            SOLRITRA.QuaraRel.wsQuaraRel.BLL.ConfEmbarque_Final objConfEmbarque = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.ConfEmbarque_Final();
            return objConfEmbarque.SelVeiculos();
        }

		/// <summary>
		/// The object[] from the BLL is returned as is; its element layout is defined below this
		/// layer.
		/// </summary>
		[WebMethod(Description="Recupera os itens divergentes.")]
		public object[] RecuperaItem(decimal Store, decimal carga, string SystemUser)
		{
			SOLRITRA.QuaraRel.wsQuaraRel.BLL.ConfEmbarque_Final objConfEmbarque = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.ConfEmbarque_Final();
			return objConfEmbarque.RecuperaItem(Store, carga, SystemUser);
		}

		[WebMethod(Description="Recupera as informações do item")]
		public DataSet DetItem(decimal Codigo)
		{
			SOLRITRA.QuaraRel.wsQuaraRel.BLL.ConfEmbarque_Final objConfEmbarque = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.ConfEmbarque_Final();
			return objConfEmbarque.DetItem(Codigo);
		}

		/// <summary>
		/// Void, so a failed cancel surfaces only as an exception from the BLL.
		/// </summary>
		[WebMethod(Description="Cancela o embarque do item divergente.")]
		public void Cancelar(decimal Store, decimal carga, decimal produto, string SystemUser)
		{
			SOLRITRA.QuaraRel.wsQuaraRel.BLL.ConfEmbarque_Final objConfEmbarque = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.ConfEmbarque_Final();
			objConfEmbarque.Cancelar(Store, carga, produto, SystemUser);
		}

		/// <summary>
		/// Veiculo is the only identifier passed as a string. The six arguments go to the BLL in
		/// this exact order, and swapping two of the same-typed decimals (Doca, Carga, Motorista)
		/// would still compile.
		/// </summary>
		[WebMethod(Description="Finaliza o embarque da carga.")]
        public void Finalizar(decimal Store, string SystemUser, decimal Doca, decimal Carga, decimal Motorista, string Veiculo)
		{
			SOLRITRA.QuaraRel.wsQuaraRel.BLL.ConfEmbarque_Final objConfEmbarque = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.ConfEmbarque_Final();
			objConfEmbarque.Finalizar(Store, SystemUser, Doca, Carga, Motorista, Veiculo);
		}

        /// <summary>
        /// Same web method name as in wsConfEmbarque, but this one reaches
        /// ConfEmbarque_Final.SelCarga instead of ConfEmbarque.SelCarga.
        /// </summary>
        [WebMethod(Description = "Seleciona as cargas.")]
        public DataSet SelCarga()
        {
            SOLRITRA.QuaraRel.wsQuaraRel.BLL.ConfEmbarque_Final objConfEmbarque = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.ConfEmbarque_Final();
            return objConfEmbarque.SelCarga();
        }
    }
}

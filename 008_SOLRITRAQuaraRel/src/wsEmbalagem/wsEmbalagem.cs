/*
 * ASP.NET SOAP web service for packaging data. It exposes five web methods that each build a new
 * embalagem business object and pass their arguments straight through. Only valida_ean returns
 * data, a DataSet. The other four return nothing to the caller, so any failure reaches the client
 * only as an exception, which ASP.NET turns into a SOAP fault. The class keeps no state between
 * calls.
 */
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.Services;

using SOLRITRA.QuaraRel.wsQuaraRel.BLL;

namespace SOLRITRA.QuaraRel.wsEmbalagem
{
	/// <summary>
	/// Summary description for wsEmbalagem.
	/// </summary>
	[WebService(Namespace="http://localhost/wsEmbalagem/")]
	public class wsEmbalagem : System.Web.Services.WebService
	{

		/// <summary>
		/// InitializeComponent is empty, so components stays null after construction.
		/// </summary>
		public wsEmbalagem()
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
			// components is only ever null in this class, so in practice only base.Dispose runs.
			if(disposing && components != null)
			{
				components.Dispose();
			}
			// This runs whether or not components exists, so the base WebService is always
			// disposed.
			base.Dispose(disposing);		
		}
		
		#endregion

		#region Web Service method

		/// <summary>
		/// The DataSet from the BLL is returned unchanged, and its shape depends entirely on
		/// embalagem.valida_ean.
		/// </summary>
		[WebMethod(Description="Verifica se o lote existe e se está fechado.")]
		public DataSet valida_ean(decimal lote)
		{
			embalagem bll = new embalagem();
			return bll.valida_ean(lote);
		}

		/// <summary>
		/// All thirteen values are passed by position in the same order. Because most are decimals
		/// or strings, swapping two of them would still compile but store the wrong values.
		/// </summary>
		[WebMethod(Description="Grava a embalagem do fornecedor.")]
		public void grava_Fornec_emb(string SystemUser, decimal codProd,
			decimal Dun14, string tipo_emb_for, string tipo_emb_tra,
			string tipo_emb_vnd, decimal qtd_emb_for, decimal qtd_emb_tra,
			decimal qtd_emb_vnd, decimal peso_for, decimal altura_for,
			decimal largura_for, decimal comprimento_for)
		{
			embalagem bll = new embalagem();
			bll.grava_Fornec_emb(SystemUser, codProd,
				Dun14, tipo_emb_for, tipo_emb_tra,
				tipo_emb_vnd, qtd_emb_for, qtd_emb_tra,
				qtd_emb_vnd, peso_for, altura_for,
				largura_for, comprimento_for);
		}

		/// <summary>
		/// Same argument list as the supplier variant, except the last four measurements are the
		/// _tra values.
		/// </summary>
		[WebMethod(Description="Grava a embalagem de transferência.")]
		public void grava_Transf_emb(string SystemUser, decimal codProd,
			decimal Dun14, string tipo_emb_for, string tipo_emb_tra,
			string tipo_emb_vnd, decimal qtd_emb_for, decimal qtd_emb_tra,
			decimal qtd_emb_vnd, decimal peso_tra, decimal altura_tra,
			decimal largura_tra, decimal comprimento_tra)
		{
			embalagem bll = new embalagem();
			bll.grava_Transf_emb(SystemUser, codProd,
				Dun14, tipo_emb_for, tipo_emb_tra,
				tipo_emb_vnd, qtd_emb_for, qtd_emb_tra,
				qtd_emb_vnd, peso_tra, altura_tra,
				largura_tra, comprimento_tra);
		}

		/// <summary>
		/// Unlike the supplier and transfer variants, this one takes no Dun14, so twelve arguments
		/// are forwarded.
		/// </summary>
		[WebMethod(Description="exemplo.")]
		public void grava_venda_emb(string SystemUser, 
			decimal codProd, string tipo_emb_for, string tipo_emb_tra,
			string tipo_emb_vnd, decimal qtd_emb_for, decimal qtd_emb_tra,
			decimal qtd_emb_vnd, decimal peso_vnd, decimal altura_vnd,
			decimal largura_vnd, decimal comprimento_vnd)
		{
			embalagem bll = new embalagem();
			bll.grava_venda_emb(SystemUser, 
				codProd, tipo_emb_for, tipo_emb_tra,
				tipo_emb_vnd, qtd_emb_for, qtd_emb_tra,
				qtd_emb_vnd, peso_vnd, altura_vnd,
				largura_vnd, comprimento_vnd);
		}


		/// <summary>
		/// The eight pallet values are forwarded as given, with no range or null checks at this
		/// layer.
		/// </summary>
		[WebMethod(Description="Registra uma avaria no recebimento.")]
		public void grava_Pallet(string SystemUser, decimal Cod_prod,
			decimal qtd_base, decimal qtd_altura, decimal empil_max,
			decimal tipo_Pallet, decimal tipo_End, string normatizacao)
		{
			embalagem bll = new embalagem();
			bll.grava_Pallet(SystemUser, Cod_prod,
				qtd_base, qtd_altura, empil_max,
				tipo_Pallet, tipo_End, normatizacao);
		}

		/// <summary>
		/// The caller gets no result back. A rejected type can only surface as an exception thrown
		/// by the BLL.
		/// </summary>
		[WebMethod(Description="Valida tipo de Embalagem.")]
		public void valida_tipo_emb(string tipo, decimal dun14)
		{
			embalagem bll = new embalagem();
			bll.valida_tipo_emb(tipo, dun14);
		}
		#endregion
	}
}

/*
 * Exposes inventory-count operations as ASMX web methods and passes each call straight to the
 * business layer. Every method builds a new inventario_invb, or a Product for Controle_Lote,
 * forwards its arguments unchanged and returns whatever that object gives back. No state is kept
 * between calls, and nothing here makes callers follow any order of operations. Validation,
 * sequencing and errors all come from the business objects; an exception they raise reaches the
 * client as a SOAP fault.
 */
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.Services;
using SOLRITRA.QuaraRel.wsQuaraRel.BLL;


namespace SOLRITRA.QuaraRel.wsInventario_invb
{
	/// <summary>
	/// Descrição resumida de wsInventario_invb.
	/// </summary>
	[WebService(Namespace="http://localhost/wsInventario_invb/")]
	public class wsInventario_invb : System.Web.Services.WebService
	{
		/// <summary>
		/// InitializeComponent is empty, so building the service sets up nothing; ASP.NET creates
		/// one instance per request.
		/// </summary>
		public wsInventario_invb()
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
			// components is never assigned, so it stays null and in practice only base.Dispose
			// runs.
			if( disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);		
		}
		#endregion

		# region "INVB-Inventário"
		/// <summary>
		/// The validation result comes back as a string built by the business layer; this method
		/// does not interpret it.
		/// </summary>
		[WebMethod(Description="Valida o Número do Inventário.")]
		public string validaInventario (decimal NumInv)
		{
			inventario_invb prod = new inventario_invb();
			return (prod.validaInventario(NumInv));
		} // end validaInventario
		
		/// <summary>
		/// The returned object[] is built by the business layer, so clients must read its elements
		/// by position as that layer orders them.
		/// </summary>
		[WebMethod(Description="Consulta o endereço a ser lido.")]
		public object[] ProxItem (decimal NumInv, decimal Store, string SystemUser)
		{
			inventario_invb prod = new inventario_invb();
			return (prod.ProxItem (NumInv, Store, SystemUser));
		} // end ProxItem

		/// <summary>
		/// Returns nothing, so the client learns of a failed write only through a SOAP fault; all
		/// eleven arguments, including the previous lot, are passed on in the same order.
		/// </summary>
		[WebMethod(Description="Grava o item lido do inventario selecionado.")]
		public void Grava_invent (decimal NumInv, decimal Store, string SystemUser, decimal Prod, string endereco, decimal Pallet, 
								decimal qtdemb, decimal qtduni, decimal validade, string Lote, string Lote_Anterior)
		{
			inventario_invb prod = new inventario_invb();
			prod.Grava_invent (NumInv, Store, SystemUser, Prod, endereco, Pallet, qtdemb, qtduni, validade, Lote, Lote_Anterior);
		} // end Grava_invent
		
		[WebMethod(Description="Finaliza o inventário.")]
		public void Finaliza_invent (decimal NumInv, decimal Store, decimal Rua, decimal lado, string SystemUser)
		{
			inventario_invb prod = new inventario_invb();
			prod.Finaliza_invent (NumInv, Store, Rua, lado, SystemUser);
		} // end Finaliza_invent
		
		[WebMethod(Description="Seleciona as informações do produto.")]
		public DataSet Valida_Prod (decimal CodItem, decimal Store)
		{
			inventario_invb prod = new inventario_invb();
			return (prod.Valida_Prod (CodItem, Store));
		} // end Valida_Prod

		/// <summary>
		/// The int result is the business layer's code for the address check and is passed back
		/// untouched.
		/// </summary>
		[WebMethod(Description="Verifica se o endereço digitado é válido.")]
		public int Valida_endereco (decimal NumInv, decimal Store, string SystemUser, string endereco)
		{
			inventario_invb prod = new inventario_invb();
			return (prod.Valida_endereco (NumInv, Store, SystemUser, endereco));
		} // end Valida_endereco
		
		/// <summary>
		/// Prod is an int here and in the next two methods, but a decimal elsewhere, so clients
		/// must send a whole number.
		/// </summary>
		[WebMethod(Description="Verifica o próximo endereço a ser lido.")]
		public object[] ProxEndereco (decimal NumInv, decimal Store, string SystemUser, int Prod)
		{
			inventario_invb prod = new inventario_invb();
			return (prod.ProxEndereco (NumInv, Store, SystemUser, Prod));
		} // end ProxEndereco
		
		[WebMethod(Description="Limpa os endereços do produto selecionado.")]
		public void LimparEnderecos (decimal NumInv, decimal Store, string SystemUser, int Prod)
		{
			inventario_invb prod = new inventario_invb();
			prod.LimparEnderecos (NumInv, Store, SystemUser, Prod);
		} // end LimparEnderecos
		
		[WebMethod(Description="Exclui os endereços do produto selecionado.")]
		public void ExcluiEndereco (decimal NumInv, decimal Store, string SystemUser, int Prod, string endereco)
		{
			inventario_invb prod = new inventario_invb();
			prod.ExcluiEndereco (NumInv, Store, SystemUser, Prod, endereco);
		} // end ExcluiEndereco
		
		/// <summary>
		/// With no return value, a failed lot check reaches the caller only if the business call
		/// throws.
		/// </summary>
		[WebMethod(Description="Função valida a existencia do lote.")]
		public void valida_lote (decimal Store, decimal fabricante, decimal produto, string lote)
		{
			inventario_invb prod = new inventario_invb();
			prod.valida_lote (Store, fabricante, produto, lote);
		} // end valida_lote

		/// <summary>
		/// Unlike the other methods in this class, this one goes through Product rather than
		/// inventario_invb.
		/// </summary>
		[WebMethod(Description="Verifica se o Produto tem controle de Lote.")]
		public string Controle_Lote (decimal CodItem)
		{
			Product prod = new Product();
			return(prod.Controle_Lote(CodItem));
		} // end Controle_Lote

		//FimInvb
		#endregion
	}
}

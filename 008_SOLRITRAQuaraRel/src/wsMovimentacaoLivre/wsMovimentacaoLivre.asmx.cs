using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.Services;
using System.Web.Services.Protocols;

using MovLivreBLL = SOLRITRA.QuaraRel.wsQuaraRel.BLL;

namespace SOLRITRA.QuaraRel.wsMovimentacaoLivre
{
	[WebService(Namespace="http://localhost/wsMovimentacaoLivre/")]
	public class wsMovimentacaoLivre : System.Web.Services.WebService
	{
		#region Component Designer generated code
		
		//Required by the Web Services Designer 
		private IContainer components = null;
				
		public wsMovimentacaoLivre()
		{
			InitializeComponent();
		}
		#endregion

		private void InitializeComponent()
		{
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose(disposing);		
		}

		#region MOVIMENTACAO LIVRE e RECEBIMENTO

		[WebMethod(Description="Valida as informações passadas para efetuar a movimentação.")]
		public object[] Valida_Movimentacao(string SystemUser, decimal Store, decimal Prod, string endereco, int Pallet, string Tipo)
		{
			MovLivreBLL.MovimentacaoLivre objMovLivre = new MovLivreBLL.MovimentacaoLivre();
			return(objMovLivre.Valida_Movimentacao(SystemUser, Store, Prod, endereco, Pallet, Tipo));
		}

		[WebMethod(Description="Grava a movimentação efetuada.")]
		public decimal GravaMov(decimal Store, string SystemUser, decimal Prod, decimal Pallet, string EndOrigem, string EndDestino, string Lote, decimal Validade, decimal QtdeMov)
		{
			MovLivreBLL.MovimentacaoLivre objMovLivre = new MovLivreBLL.MovimentacaoLivre();
			return(objMovLivre.GravaMov(Store, SystemUser, Prod, Pallet, EndOrigem, EndDestino, Lote, Validade, QtdeMov));
		}

		[WebMethod(Description="Busca as informações sobre a movimentação que se deseja efetuar.")]
		public DataSet SelectInfo(string SystemUser, decimal Store, decimal Prod, string endereco, int Pallet)
		{
			MovLivreBLL.MovimentacaoLivre objMovLivre = new MovLivreBLL.MovimentacaoLivre();
			return(objMovLivre.SelectInfo(SystemUser, Store, Prod, endereco, Pallet));
		}

		[WebMethod(Description="Altera o status do endereço para continuar a movimentação.")]
		public void Continua_mov(decimal Store, string SystemUser, decimal Prod, decimal Pallet, string EndOrigem, string Tipo)
		{
			MovLivreBLL.MovimentacaoLivre objMovLivre = new MovLivreBLL.MovimentacaoLivre();
			objMovLivre.Continua_mov(Store, SystemUser, Prod, Pallet, EndOrigem, Tipo);
		}

		[WebMethod(Description="Verifica se o Produto tem controle de Lote.")]
		public string Controle_Lote(decimal CodItem)
		{
			MovLivreBLL.MovimentacaoLivre objMovLivre = new MovLivreBLL.MovimentacaoLivre();
			return(objMovLivre.Controle_Lote(CodItem));
		}

		[WebMethod(Description="Recupera todos os lotes para o produto e endereço passados.")]
		public DataSet ConsultaLotes(decimal Store, decimal CodItem, string Endereco)
		{
			MovLivreBLL.MovimentacaoLivre objMovLivre = new MovLivreBLL.MovimentacaoLivre();
			return(objMovLivre.ConsultaLotes(Store, CodItem, Endereco));
		}

		[WebMethod(Description="Recupera produtos na zona vermelha.")]
		public DataSet SelectNEnderecos(string SystemUser, decimal Store, decimal Prod)
		{
			MovLivreBLL.MovimentacaoLivre objMovLivre = new MovLivreBLL.MovimentacaoLivre();
			return(objMovLivre.SelectNEnderecos(SystemUser, Store, Prod));
		}
		
		#endregion
	}
}

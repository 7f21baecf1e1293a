/*
 * Exposes production-order separation, delivery and production-posting operations as ASMX web
 * methods. Each method creates a fresh business object, OrdemProducao or Product, passes its
 * arguments through in the same order and returns the result or nothing. Product lookups use
 * detProdutos with the product code first and the store second, the reverse of the store-first
 * order most other methods take. The service keeps no state, and it enforces no order between
 * related calls, such as checking a collection before closing it, so clients must keep that
 * sequence themselves.
 */
using System.ComponentModel;
using System.Data;
using System.Web.Services;
using SOLRITRA.QuaraRel.wsQuaraRel.BLL;

namespace SOLRITRA.QuaraRel.wsQuaraRel
{
	/// <summary>
	/// Descrição resumida de wsOrdemProducao.
	/// </summary>
	public class wsOrdemProducao : System.Web.Services.WebService
	{
		/// <summary>
		/// Constructing the service does no work because InitializeComponent is empty.
		/// </summary>
		public wsOrdemProducao()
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
			// components is always null here, so only the base class dispose has any effect.
			if( disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);		
		}
		#endregion

		#region "Ordem de Produção"
		/// <summary>
		/// Same call as detProduto below; note the code-then-store argument order.
		/// </summary>
		[WebMethod(Description="Recupera as informações do Produto.")]
		public DataSet Info_Prod(decimal codigo, decimal store)
		{
			Product prod = new Product();
			return(prod.detProdutos(codigo, store));
		}
		[WebMethod(Description="Recupera as informações de Secao.")]
		public DataSet Secao(decimal store, decimal NumSecao, string descricao)
		{
			OrdemProducao op = new OrdemProducao();
			return(op.Secao(store, NumSecao, descricao));
		}
		// Forms_Producao
		[WebMethod(Description="Recupera o número da Requisição.")]
		public decimal Rec_Requisicao(decimal store, string SystemUser)
		{
			// Returns the requisition number as a decimal; Grava_Requisicao takes its num_req as
			// the same type.
			OrdemProducao op = new OrdemProducao();
			return(op.Rec_Requisicao(store, SystemUser));
		} // end Rec_Requisicao

		/// <summary>
		/// acao is passed through as free text, so its accepted values are whatever the business
		/// layer checks.
		/// </summary>
		[WebMethod(Description="Grava Reguisição.")]
		public void Grava_Requisicao(decimal store, string SystemUser, decimal num_req, string acao, decimal codprod, decimal qtde)
		{
			OrdemProducao op = new OrdemProducao();
			 op.Grava_Requisicao(store, SystemUser, num_req, acao, codprod, qtde);
		}
		/// <summary>
		/// Separados and N_Separados are string filters forwarded as given; Secao narrows the list
		/// by section.
		/// </summary>
		[WebMethod(Description="Consulta de Produtos e Similares.")]
		public DataSet ConsultaProdutos(decimal store, decimal Prod, decimal CodOP, 
			 string Separados, string N_Separados, decimal Secao)
		{
			OrdemProducao op = new OrdemProducao();
			return(op.ConsultaProdutos(store, Prod, CodOP, Separados, N_Separados, Secao));
		}
		[WebMethod(Description="Consulta dos Documentos de separação em aberto")]
		public DataSet ConsultaDocumentos(decimal store)
		{
			OrdemProducao op = new OrdemProducao();
			return(op.ConsultaDocumentos(store));
		} 

		/// <summary>
		/// The int result is only reported back; Fechar_Requisicao below does not call this check,
		/// so closing can go ahead without it.
		/// </summary>
		[WebMethod(Description="Valida se há algum produto não capturado.")]
		public int Valida_FechaColeta(decimal store, decimal CodOP)
		{
			OrdemProducao op = new OrdemProducao();
			return(op.Valida_FechaColeta(store, CodOP));
		}
		[WebMethod(Description="Fecha a separação da ordem de produção.")]
		public void Fechar_Requisicao(decimal store, string SystemUser, decimal CodOP)
		{
			OrdemProducao op = new OrdemProducao();
			op.Fechar_Requisicao(store, SystemUser, CodOP);
		}
		[WebMethod(Description="Consulta as secoes referente a coleta.")]
		public DataSet ConsultaSecao(decimal store, decimal CodOP)
		{
			OrdemProducao op = new OrdemProducao();
			return(op.ConsultaSecao(store, CodOP));
		}
		//Entrega OP
		[WebMethod(Description="Consulta dos documentos para entrega.")]
		public DataSet ConsultaDocumentos_Entrega(decimal store)
		{
			// Delivery queries mirror the separation ones above but call the _Entrega variants of
			// the business methods.
			OrdemProducao op = new OrdemProducao();
			return(op.ConsultaDocumentos_Entrega(store));
		}
		[WebMethod(Description="Consulta as secoes referente a Entrega.")]
		public DataSet ConsultaSecao_Entrega(decimal store, decimal CodOP)
		{
			OrdemProducao op = new OrdemProducao();
			return(op.ConsultaSecao_Entrega(store, CodOP));
		}
		[WebMethod(Description="Consulta Lista de produtos para Entrega.")]
		public DataSet ConsultaProdutos_Entrega(decimal store, decimal CodOP, 
			 decimal Secao, string Entregue, string Pendentes)
		{
			OrdemProducao op = new OrdemProducao();
			return(op.ConsultaProdutos_Entrega(store, CodOP, Secao, Entregue, Pendentes));
		}
		
		

		/// <summary>
		/// Returns nothing, so a failed delivery update surfaces only as a SOAP fault.
		/// </summary>
		[WebMethod(Description="Atualiza produtos entregue.")]
		public void Grava_Entrega(decimal store, string SystemUser, decimal num_req, 
			 decimal secao, decimal codprod)
		{
			OrdemProducao op = new OrdemProducao();
			 op.Grava_Entrega(store, SystemUser, num_req, secao, codprod);
		}
		#endregion

		#region "Lancamento de Produção"
		///Lançamento de Produção

		[WebMethod(Description="Lançamento de Produção - Consulta seções de produção conforme a data.")]
		public DataSet ConsultaSecao_lpro(decimal Store, decimal DataProducao)
		{
			// The production date is passed as a decimal, not a DateTime, and is forwarded as is.
			OrdemProducao op = new OrdemProducao();
			 return(op.ConsultaSecao_lpro(Store, DataProducao));
		}

		[WebMethod(Description="Lançamento de Produção - Consulta produtos conforme data e seção da produção.")]
		public DataSet ConsultaProdutos_lprod(decimal Store, decimal DataProducao, 
			 decimal Secao, string Coletados, string NColetados)
		{
			OrdemProducao op = new OrdemProducao();
			return(op.ConsultaProdutos_lprod(Store, DataProducao, Secao, Coletados, NColetados));
		}

		/// <summary>
		/// Clears a recorded count for one slip, section, date and product; nothing is returned to
		/// confirm the reset.
		/// </summary>
		[WebMethod(Description="Lançamento de Produção - Zerar contagem efetuada.")]
		public void Zerar_Contagem_lpro(decimal store, decimal num_Romaneio, decimal
			 secao, decimal data, decimal codprod)
		{
			OrdemProducao op = new OrdemProducao();
			 op.Zerar_Contagem_lpro(store, num_Romaneio, secao, data, codprod);
		}

		/// <summary>
		/// Returns a decimal produced by the business layer after posting qtde; this method does
		/// not change it.
		/// </summary>
		[WebMethod(Description="Lançamento de Produção - Lançar contagem da produção.")]
		public decimal Lancar_Contagem_lpro(decimal store, decimal num_Romaneio, 
			 decimal secao, decimal data, decimal codprod, decimal qtde)
		{
			OrdemProducao op = new OrdemProducao();
			return(op.Lancar_Contagem_lpro(store, num_Romaneio, secao, data, codprod, qtde));
		}
        /// <summary>
        /// Same lookup as Info_Prod, published under another name for production posting.
        /// </summary>
        [WebMethod(Description="Lançamento de Produção - Valida Produto")]
		public DataSet detProduto(decimal codprod, decimal store)
		{
			Product prod = new Product();
			return(prod.detProdutos(codprod, store));
		}
		#endregion
	}
}

/*
 * Exposes receiving-lot operations as ASMX web methods, each of which creates a new BLL.lote or
 * BLL.Product object and forwards the client's arguments unchanged. geraLote returns a new lot as
 * a string, while the other methods take the lot number as a decimal. Because no lot state is kept
 * here between requests, every call must carry its own lot number. Reads return DataSets or
 * arrays. The void methods that save lot headers, items and damage records, or that close a lot,
 * signal failure only by throwing.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.Services;

namespace SOLRITRA.QuaraRel.wsLote
{
	/// <summary>
	/// Summary description for Recebimento
	/// </summary>
	[WebService(Namespace="http://localhost/wsLote/")]
	public class wsLote : System.Web.Services.WebService
	{
		#region Variaveis Privadas
		// Required by designer
		private System.ComponentModel.IContainer components = null;
		#endregion

		#region Construtores / Destrutores
		public wsLote()
		{
			//CODEGEN: This call is required by the ASP.NET Web Services Designer
			InitializeComponent();
		}

		// Required by designer
		private void InitializeComponent()
		{
		}

		#endregion

		#region Metodos Protegidos
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// This follows the same designer pattern as the purchasing service: components is
			// never assigned, so only base.Dispose does any work.
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);	
		}
		#endregion

		#region Metodos WebService
		
		[WebMethod(Description="Lista os produtos daquele lote.")]
		public DataSet ListaProdutos(decimal lote)
		{
			SOLRITRA.QuaraRel.wsQuaraRel.BLL.Product oProduto = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.Product();
			return oProduto.GetProductLote(lote);
		}
		
		[WebMethod(Description="Verifica se o produto esta no lote para registrar avaria.")]
		public DataSet VerificaProdutosAvaria(decimal lote, decimal ean, decimal Store)
		{
			SOLRITRA.QuaraRel.wsQuaraRel.BLL.Product oProduto = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.Product();
			return oProduto.VerificaProdutosAvaria(lote,ean,Store);
		}

		[WebMethod(Description="Gera um novo lote de recebimento.")]
		public string geraLote()
		{
			SOLRITRA.QuaraRel.wsQuaraRel.BLL.lote oLote = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.lote();
			return oLote.geraLote();
		}

		[WebMethod(Description="Fecha o lote")]
		public void fechaLote(decimal lote)
		{
			SOLRITRA.QuaraRel.wsQuaraRel.BLL.lote oLote = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.lote();
			oLote.fechaLote(lote);
		}


	[WebMethod(Description="Verifica se o lote existe e se está fechado.")]
		public string[] lote_Fechado(decimal lote)
		{
			SOLRITRA.QuaraRel.wsQuaraRel.BLL.lote oLote = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.lote();
			// The string array is returned exactly as the business layer builds it; this service
			// does not decide which entries report existence or closure.
			return oLote.lote_Fechado(lote);
		}

	[WebMethod(Description="Grava a capa do lote.")]
		public void grava_Lote(decimal lote,decimal cod_for,decimal fatura,string SystemUser)
		{
			SOLRITRA.QuaraRel.wsQuaraRel.BLL.lote oLote = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.lote();
			oLote.grava_Lote(lote,cod_for,fatura,SystemUser);
		}

	[WebMethod(Description="Valida o produto digitado.")]
		public object[] valida_Produto(decimal Cod_ean,decimal lote,decimal forn,decimal Store)
		{
			SOLRITRA.QuaraRel.wsQuaraRel.BLL.lote oLote = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.lote();
			// The result is object[] rather than a typed value, so clients must know from the
			// business layer which element holds which value.
			return oLote.valida_Produto(Cod_ean,lote,forn,Store);
		}

	[WebMethod(Description="exemplo.")]
		public void grava_item(string usuario,decimal lote,decimal fornecedor,decimal cod_produto,decimal ean,decimal custo,decimal desconto,decimal tip_produto,decimal quantidade,DateTime validade,string descricao,int qtde_embalagem)
		{
			SOLRITRA.QuaraRel.wsQuaraRel.BLL.lote oLote = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.lote();
			// Twelve arguments are forwarded in order: validade is a DateTime and qtde_embalagem
			// an int, while every other number travels as decimal.
			oLote.grava_item(usuario,lote,fornecedor,cod_produto,ean,custo,desconto,tip_produto,quantidade,validade,descricao,qtde_embalagem);
		}

	[WebMethod(Description="Registra uma avaria no recebimento.")]
		public void registraAvaria(decimal data_lote, decimal lote, decimal fornecedor, decimal cod_produto, decimal ean, decimal quantidade, decimal flag, string Descr)
		{
			SOLRITRA.QuaraRel.wsQuaraRel.BLL.lote oLote = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.lote();
			// data_lote arrives as a decimal, not a DateTime, and is passed on in that form.
			oLote.registraAvaria(data_lote,lote,fornecedor,cod_produto,ean,quantidade,flag,Descr);
		}
		#endregion
	}
}

/*
 * Acts as the business layer behind the audit web service. Each method creates a new
 * DAL.Auditoria, or DAL.Funcoes for valida_lote, forwards its arguments and returns the DAL
 * result. Only two methods do more than forward: ImpressaoDinamico uses the pZebra flag to choose
 * between two DAL printing calls, and BuscaNomeSecao supplies fixed zeros for two of the three
 * NomeSecao arguments. Some DAL members are called by names that differ from the BLL ones
 * (ListaProdutoEstoque, CarregaProdutoEstoque, NomeSecao), so search the DAL by those names.
 */
using System.Data;
using System.Web.Services;

namespace SOLRITRA.QuaraRel.wsQuaraRel.BLL
{
	/// <summary>
	/// The class has no fields, so every instance is interchangeable and a caller can create one
	/// per call, as the web service does.
	/// </summary>
	public class Auditoria
	{
		public Auditoria()
		{
		}

		public string validaAuditoria(decimal Store,decimal NumAuditoria)
		{
			DAL.Auditoria Auditoria = new DAL.Auditoria();
			return Auditoria.validaAuditoria(Store,NumAuditoria);
		}
		
		public object[] ProxEndereco(decimal NumAuditoria,decimal Store,decimal Lote,string SystemUser)
		{
			DAL.Auditoria Auditoria = new DAL.Auditoria();
			return Auditoria.ProxEndereco(NumAuditoria,Store,Lote,SystemUser);
		}
		
		public DataSet validaEndAleatorio(decimal NumAuditoria,decimal Store,decimal Lote,string SystemUser,decimal CodItem)
		{
			DAL.Auditoria Auditoria = new DAL.Auditoria();
			return Auditoria.validaEndAleatorio(NumAuditoria,Store,Lote,SystemUser,CodItem);
		}

		public void Grava_Auditoria(decimal NumAuditoria,decimal Store,decimal Lote,string SystemUser,int Seq,int Prod,decimal Pallet,int qtdemb,decimal qtduni,int validade,string endereco,string tipo, string Lote_Frabricacao)
		{
			DAL.Auditoria Auditoria = new DAL.Auditoria();
			Auditoria.Grava_Auditoria(NumAuditoria,Store,Lote,SystemUser,Seq,Prod,Pallet,qtdemb,qtduni,validade,endereco,tipo, Lote_Frabricacao);
		}
		
		public void Finaliza_Auditoria(decimal NumAuditoria,decimal Store,decimal Lote,string SystemUser)
		{
			DAL.Auditoria Auditoria = new DAL.Auditoria();
			Auditoria.Finaliza_Auditoria(NumAuditoria,Store,Lote,SystemUser);
		}

		public object[] detProduto(decimal CodItem)
		{
			DAL.Auditoria Auditoria = new DAL.Auditoria();
			return Auditoria.detProduto(CodItem);
		}

		/// <summary>
		/// This is the one audit method that goes to DAL.Funcoes instead of DAL.Auditoria. Because
		/// the method is void, its caller can learn of a failure only through an exception.
		/// </summary>
		public void valida_lote(decimal Store,decimal fabricante,decimal produto,string lote)
		{
			DAL.Funcoes Funcoes = new DAL.Funcoes();
			Funcoes.valida_lote(Store,fabricante,produto,lote);
		}

		public void Impressao(decimal loja, string PrintName, decimal codigo, decimal EAN, string Descricao1, string Descricao2, string Descricao3, string Descricao4, string Descricao5, string Descricao6, string Descricao7, string Descricao8, string Descricao9, decimal Valor)
		{
			DAL.Auditoria Auditoria = new DAL.Auditoria();
			Auditoria.Impressao(loja, PrintName, codigo, EAN, Descricao1, Descricao2, Descricao3, Descricao4, Descricao5, Descricao6, Descricao7, Descricao8, Descricao9, Valor);
		}

		/// <summary>
		/// When pZebra is true, pCodigoEtiqueta is ignored and ImprimirZebra receives only the
		/// store, printer and EAN. When it is false, the template code goes along too. For example,
		/// pZebra = false with pCodigoEtiqueta "X" calls ImpressaoDinamico(pStore, pPrintName, "X",
		/// pEAN).
		/// </summary>
		public void ImpressaoDinamico(decimal pStore, string pPrintName, string pCodigoEtiqueta, decimal pEAN, bool pZebra)
		{
			DAL.Auditoria Auditoria = new DAL.Auditoria();
			if (pZebra)
				Auditoria.ImprimirZebra(pStore,pPrintName,pEAN);
			else
				Auditoria.ImpressaoDinamico(pStore,pPrintName,pCodigoEtiqueta,pEAN);
		}

		public string Etiquetas(decimal Store)
		{
			DAL.Auditoria Auditoria = new DAL.Auditoria();
			return Auditoria.Etiquetas(Store);
		}

		public decimal GetPrecoImpressao(string EAN, decimal loja)
		{
			DAL.Auditoria Auditoria = new DAL.Auditoria();
			return Auditoria.GetPrecoImpressao(EAN,loja);
		}
		
		/// <summary>
		/// Carrega o arquivo texto com as inormacoes da etiqueta de gondola
		/// </summary>
		public string[] GetEtqGonConfig(string path)
		{
			// path should already be a resolved server folder; the web service builds it with
			// MapPath before calling this method.
			DAL.Auditoria Auditoria = new DAL.Auditoria();
			return Auditoria.GetEtqGonConfig(path);
		}

		public void ImpressaoArquivo(decimal loja, decimal[] Produtos)
		{
			DAL.Auditoria Auditoria = new DAL.Auditoria();
			Auditoria.ImpressaoArquivo(loja, Produtos);
		}

		public object[] Parametros(string SystemUser,decimal Store)
		{
			DAL.Auditoria Auditoria = new DAL.Auditoria();
			return Auditoria.Parametros(SystemUser,Store);
		}

        public DataSet ListaProdutosEstoque(decimal pLoja, int pCodigoSecao, bool pCheckNaoLocalizado)
        {
            DAL.Auditoria Auditoria = new DAL.Auditoria();
            return Auditoria.ListaProdutoEstoque(pLoja, pCodigoSecao, pCheckNaoLocalizado);
        }

        public DataSet CarregarProdutosEstoque(long pCodigoItem, decimal pLoja)
        {
			DAL.Auditoria Auditoria = new DAL.Auditoria();
            return Auditoria.CarregaProdutoEstoque(pCodigoItem, pLoja);
        }

        /// <summary>
        /// The web service passes its pCodigoItem here, and the same long value arrives as pEan and
        /// goes on to the DAL unchanged.
        /// </summary>
        public DataSet ValidaCodigoBarra(long pEan)
        {
			DAL.Auditoria Auditoria = new DAL.Auditoria();
            return Auditoria.ValidaCodigoBarra(pEan);
        }

        public bool AtualizaLocalizacao(long pCodigoItem, string pLocaliacao, decimal pLoja)
        {
			DAL.Auditoria Auditoria = new DAL.Auditoria();
            return Auditoria.AtualizaLocalizacao(pCodigoItem, pLocaliacao, pLoja);
        }

        public string BuscaNomeSecao(int pCodigoSecao)
        {
            DAL.Auditoria Auditoria = new DAL.Auditoria();
            // The section code goes in as the first NomeSecao argument, and the other two are
            // fixed at 0. What those zeros select is decided inside the DAL, so changing them
            // changes which name is returned.
            return Auditoria.NomeSecao(pCodigoSecao, 0, 0);
        }
    }
}

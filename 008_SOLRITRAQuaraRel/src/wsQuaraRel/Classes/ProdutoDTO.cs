/*
 * Plain data holder for one product line: each public property reads and writes its own private
 * backing field, with no checks or conversion. Most members are strings, including the quantity,
 * the total and the per-unit value texts; only LISTA_ITEM_VALORUNIT and Gramatura are decimals.
 * Unset strings stay null and unset decimals stay 0.
 */
namespace SOLRITRA.QuaraRel.wsQuaraRel.Classes
{
	public class ProdutoDTO
	{
		/// <summary>
		/// Each backing field differs from its property name only in the case of the first letter;
		/// writing the property name inside its own accessor would call the property again and
		/// recurse until the stack overflows.
		/// </summary>
		private string lISTA_ITEM_EAN13;
		private string lISTA_ITEM_CBARRAS;
		private string lISTA_ITEM_CODIGO;
		private string lISTA_ITEM_D_MINUSCULA;
		private string lISTA_ITEM_D_REDUZIDA;
		private string lISTA_ITEM_D_COMERCIAL;
		private string lISTA_ITEM_M_COMERCIAL;
		private string lISTA_ITEM_SECAO;
		private string lISTA_ITEM_GRUPO;
		private string lISTA_ITEM_SUBGRUPO;
		private string lISTA_ITEM_COD_FORNECEDOR;
		private string lISTA_ITEM_RAZAO_FORNECEDOR;
		private string lISTA_ITEM_FANT_FORNECEDOR;
		private string lISTA_ITEM_REFERENCIA;
		private string lISTA_ITEM_PROMO_OFERTA;
		/// <summary>
		/// The quantity and the two values after it are kept as text, so any number format or
		/// parsing belongs to the code that fills or reads them.
		/// </summary>
		private string lISTA_ITEM_QUANTIDADE;
		private string lISTA_ITEM_VALORTOT;
		/// <summary>
		/// Because this is a decimal rather than text, it defaults to 0, and a value that was never
		/// set cannot be told apart from a real zero.
		/// </summary>
		private decimal lISTA_ITEM_VALORUNIT;
		private string lISTA_ITEM_VALOR_POR_UNIDADE;
		private string lISTA_ITEM_VALOREXTENSO;
		/// <summary>
		/// TipoGramatura and Gramatura are set independently; nothing here keeps the text type and
		/// the decimal amount consistent.
		/// </summary>
		private string tipoGramatura;
		private decimal gramatura;

		public string LISTA_ITEM_EAN13
		{
			get { return lISTA_ITEM_EAN13; }
			// Setters accept any value, including null and empty strings, and simply overwrite the
			// field.
			set { lISTA_ITEM_EAN13 = value; }
		}

		public string LISTA_ITEM_CBARRAS
		{
			get { return lISTA_ITEM_CBARRAS; }
			set { lISTA_ITEM_CBARRAS = value; }
		}
		
		public string LISTA_ITEM_CODIGO
		{
			get { return lISTA_ITEM_CODIGO; }
			set { lISTA_ITEM_CODIGO = value; }
		}

		public string LISTA_ITEM_D_MINUSCULA
		{
			get { return lISTA_ITEM_D_MINUSCULA; }
			set { lISTA_ITEM_D_MINUSCULA = value; }
		}

		public string LISTA_ITEM_D_REDUZIDA
		{
			get { return lISTA_ITEM_D_REDUZIDA; }
			set { lISTA_ITEM_D_REDUZIDA = value; }
		}

		public string LISTA_ITEM_D_COMERCIAL
		{
			get { return lISTA_ITEM_D_COMERCIAL; }
			set { lISTA_ITEM_D_COMERCIAL = value; }
		}

		public string LISTA_ITEM_M_COMERCIAL
		{
			get { return lISTA_ITEM_M_COMERCIAL; }
			set { lISTA_ITEM_M_COMERCIAL = value; }
		}

		public string LISTA_ITEM_SECAO
		{
			get { return lISTA_ITEM_SECAO; }
			set { lISTA_ITEM_SECAO = value; }
		}

		public string LISTA_ITEM_GRUPO
		{
			get { return lISTA_ITEM_GRUPO; }
			set { lISTA_ITEM_GRUPO = value; }
		}

		public string LISTA_ITEM_SUBGRUPO
		{
			get { return lISTA_ITEM_SUBGRUPO; }
			set { lISTA_ITEM_SUBGRUPO = value; }
		}

		public string LISTA_ITEM_COD_FORNECEDOR
		{
			get { return lISTA_ITEM_COD_FORNECEDOR; }
			set { lISTA_ITEM_COD_FORNECEDOR = value; }
		}

		public string LISTA_ITEM_RAZAO_FORNECEDOR
		{
			get { return lISTA_ITEM_RAZAO_FORNECEDOR; }
			set { lISTA_ITEM_RAZAO_FORNECEDOR = value; }
		}

		public string LISTA_ITEM_FANT_FORNECEDOR
		{
			get { return lISTA_ITEM_FANT_FORNECEDOR; }
			set { lISTA_ITEM_FANT_FORNECEDOR = value; }
		}	

		public string LISTA_ITEM_REFERENCIA
		{
			get { return lISTA_ITEM_REFERENCIA; }
			set { lISTA_ITEM_REFERENCIA = value; }
		}

		public string LISTA_ITEM_PROMO_OFERTA
		{
			get { return lISTA_ITEM_PROMO_OFERTA; }
			set { lISTA_ITEM_PROMO_OFERTA = value; }
		}

		public string LISTA_ITEM_QUANTIDADE
		{
			get { return lISTA_ITEM_QUANTIDADE; }
			set { lISTA_ITEM_QUANTIDADE = value; }
		}

		public string LISTA_ITEM_VALORTOT
		{
			get { return lISTA_ITEM_VALORTOT; }
			set { lISTA_ITEM_VALORTOT = value; }
		}

		public decimal LISTA_ITEM_VALORUNIT
		{
			get { return lISTA_ITEM_VALORUNIT; }
			set { lISTA_ITEM_VALORUNIT = value; }
		}

		public string LISTA_ITEM_VALOR_POR_UNIDADE
		{
			get { return lISTA_ITEM_VALOR_POR_UNIDADE; }
			set { lISTA_ITEM_VALOR_POR_UNIDADE = value; }
		}

		public string LISTA_ITEM_VALOREXTENSO
		{
			get { return lISTA_ITEM_VALOREXTENSO; }
			set { lISTA_ITEM_VALOREXTENSO = value; }
		}

		public string TipoGramatura
		{
			get { return tipoGramatura; }
			set { tipoGramatura = value; }
		}

		public decimal Gramatura
		{
			get { return gramatura; }
			set { gramatura = value; }
		}
	}
}

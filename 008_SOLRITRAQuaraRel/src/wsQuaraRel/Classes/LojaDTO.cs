/*
 * Holds one set of header values as plain strings: store identity and address, current date and
 * time parts, exchange or return customer and receipt details, and nine free description lines. It
 * has no logic beyond get/set, so whatever fills it must also format every value, including dates,
 * counts and totals.
 */
namespace SOLRITRA.QuaraRel.wsQuaraRel.Classes
{
	public class LojaDTO
	{
		/// <summary>
		/// Each private field backs exactly one public property of the same name with a lower-case
		/// first letter.
		/// </summary>
		private string hEADER_LOJA_RAZAO_SOCIAL;
		private string hEADER_LOJA_NOME_FANTASIA;
		private string hEADER_LOJA_CNPJ;
		private string hEADER_LOJA_CODIGO;
		private string hEADER_LOJA_ENDERECO;
		private string hEADER_LOJA_BAIRRO;
		private string hEADER_LOJA_CIDADE;
		private string hEADER_LOJA_ESTADO;
		private string hEADER_LOJA_CEP;
		/// <summary>
		/// The date and time parts below are stored separately. Nothing here derives them from one
		/// another, so keeping HEADER_DATA_ATUAL, HEADER_DD, HEADER_MM, HEADER_AA, HEADER_AAAA and
		/// HEADER_MMDD consistent is up to the caller.
		/// </summary>
		private string hEADER_DATA_ATUAL;
		private string hEADER_HORA_ATUAL;
		private string hEADER_MMDD;
		private string hEADER_DD;
		private string hEADER_MM;
		private string hEADER_AA;
		private string hEADER_AAAA;
		/// <summary>
		/// The returned-sale fields are just strings too. The item count and total value are not
		/// computed from any item data held here.
		/// </summary>
		private string hEADER_COD_CLIENTE_DEVOLUCAO;
		private string hEADER_CPF_CLIENTE_DEVOLUCAO;
		private string hEADER_NOME_CLIENTE_DEVOLUCAO;
		private string hEADER_DATA_DEVOLUCAO;
		private string hEADER_DATA_VENDA_DEVOLUCAO;
		private string hEADER_NUM_VALE_DEVOLUCAO;
		private string hEADER_NUM_CUPOM_DEVOLUCAO;
		private string hEADER_NUM_CUPOM_COMPRA;
		private string hEADER_OBSERV_DEVOLUCAO;
		private string hEADER_QTDE_ITENS_DEVOLUCAO;
		private string hEADER_VALOR_TOTAL_DEVOLUCAO;
		/// <summary>
		/// Nine numbered description slots with no bound or list behind them. Adding a tenth means
		/// adding a field, a property and a constructor line.
		/// </summary>
		private string hEADER_DESCRICAO1;
		private string hEADER_DESCRICAO2;
		private string hEADER_DESCRICAO3;
		private string hEADER_DESCRICAO4;
		private string hEADER_DESCRICAO5;
		private string hEADER_DESCRICAO6;
		private string hEADER_DESCRICAO7;
		private string hEADER_DESCRICAO8;
		private string hEADER_DESCRICAO9;

		/// <summary>
		/// Sets every property to string.Empty, so a freshly built object never returns null for a
		/// value that was not assigned.
		/// </summary>
		public LojaDTO()
		{
			HEADER_LOJA_RAZAO_SOCIAL = string.Empty;
			HEADER_LOJA_NOME_FANTASIA = string.Empty;
			HEADER_LOJA_NOME_FANTASIA = string.Empty;
			HEADER_LOJA_CNPJ = string.Empty;
			HEADER_LOJA_CODIGO = string.Empty;
			HEADER_LOJA_ENDERECO = string.Empty;
			HEADER_LOJA_BAIRRO = string.Empty;
			HEADER_LOJA_CIDADE = string.Empty;
			HEADER_LOJA_ESTADO = string.Empty;
			HEADER_LOJA_CEP = string.Empty;
			HEADER_DATA_ATUAL = string.Empty;
			HEADER_HORA_ATUAL = string.Empty;
			HEADER_MMDD = string.Empty;
			HEADER_DD = string.Empty;
			HEADER_MM = string.Empty;
			HEADER_AA = string.Empty;
			HEADER_AAAA = string.Empty;
			HEADER_COD_CLIENTE_DEVOLUCAO = string.Empty;
			HEADER_CPF_CLIENTE_DEVOLUCAO = string.Empty;
			HEADER_NOME_CLIENTE_DEVOLUCAO = string.Empty;
			HEADER_DATA_DEVOLUCAO = string.Empty;
			HEADER_DATA_VENDA_DEVOLUCAO = string.Empty;
			HEADER_NUM_VALE_DEVOLUCAO = string.Empty;
			HEADER_NUM_CUPOM_DEVOLUCAO = string.Empty;
			HEADER_NUM_CUPOM_COMPRA = string.Empty;
			HEADER_OBSERV_DEVOLUCAO = string.Empty;
			HEADER_QTDE_ITENS_DEVOLUCAO = string.Empty;
			HEADER_VALOR_TOTAL_DEVOLUCAO = string.Empty;
			HEADER_DESCRICAO1 = string.Empty;
			HEADER_DESCRICAO2 = string.Empty;
			HEADER_DESCRICAO3 = string.Empty;
			HEADER_DESCRICAO4 = string.Empty;
			HEADER_DESCRICAO5 = string.Empty;
			HEADER_DESCRICAO6 = string.Empty;
			HEADER_DESCRICAO7 = string.Empty;
			HEADER_DESCRICAO8 = string.Empty;
			HEADER_DESCRICAO9 = string.Empty;
		}
		/// <summary>
		/// The setters accept any string, null included, with no trimming or validation. Once a
		/// caller assigns null, the property returns null from then on.
		/// </summary>
		public string HEADER_LOJA_RAZAO_SOCIAL
		{
			get { return hEADER_LOJA_RAZAO_SOCIAL; }
			set { hEADER_LOJA_RAZAO_SOCIAL = value; }
		}
		public string HEADER_LOJA_NOME_FANTASIA
		{
			get { return hEADER_LOJA_NOME_FANTASIA; }
			set { hEADER_LOJA_NOME_FANTASIA = value; }
		}
		public string HEADER_LOJA_CNPJ
		{
			get { return hEADER_LOJA_CNPJ; }
			set { hEADER_LOJA_CNPJ = value; }
		}
		public string HEADER_LOJA_CODIGO
		{
			get { return hEADER_LOJA_CODIGO; }
			set { hEADER_LOJA_CODIGO = value; }
		}
		public string HEADER_LOJA_ENDERECO
		{
			get { return hEADER_LOJA_ENDERECO; }
			set { hEADER_LOJA_ENDERECO = value; }
		}
		public string HEADER_LOJA_BAIRRO
		{
			get { return hEADER_LOJA_BAIRRO; }
			set { hEADER_LOJA_BAIRRO = value; }
		}
		public string HEADER_LOJA_CIDADE
		{
			get { return hEADER_LOJA_CIDADE; }
			set { hEADER_LOJA_CIDADE = value; }
		}
		public string HEADER_LOJA_ESTADO
		{
			get { return hEADER_LOJA_ESTADO; }
			set { hEADER_LOJA_ESTADO = value; }
		}
		public string HEADER_LOJA_CEP
		{
			get { return hEADER_LOJA_CEP; }
			set { hEADER_LOJA_CEP = value; }
		}
		public string HEADER_DATA_ATUAL
		{
			get { return hEADER_DATA_ATUAL; }
			set { hEADER_DATA_ATUAL = value; }
		}
		public string HEADER_HORA_ATUAL
		{
			get { return hEADER_HORA_ATUAL; }
			set { hEADER_HORA_ATUAL = value; }
		}
		/// <summary>
		/// Only stored, not built from HEADER_MM and HEADER_DD.
		/// </summary>
		public string HEADER_MMDD
		{
			get { return hEADER_MMDD; }
			set { hEADER_MMDD = value; }
		}
		public string HEADER_DD
		{
			get { return hEADER_DD; }
			set { hEADER_DD = value; }
		}
		public string HEADER_MM
		{
			get { return hEADER_MM; }
			set { hEADER_MM = value; }
		}
		public string HEADER_AA
		{
			get { return hEADER_AA; }
			set { hEADER_AA = value; }
		}
		/// <summary>
		/// Independent of HEADER_AA. Setting one does not update the other.
		/// </summary>
		public string HEADER_AAAA
		{
			get { return hEADER_AAAA; }
			set { hEADER_AAAA = value; }
		}
		public string HEADER_COD_CLIENTE_DEVOLUCAO
		{
			get { return hEADER_COD_CLIENTE_DEVOLUCAO; }
			set { hEADER_COD_CLIENTE_DEVOLUCAO = value; }
		}
		public string HEADER_CPF_CLIENTE_DEVOLUCAO
		{
			get { return hEADER_CPF_CLIENTE_DEVOLUCAO; }
			set { hEADER_CPF_CLIENTE_DEVOLUCAO = value; }
		}
		public string HEADER_NOME_CLIENTE_DEVOLUCAO
		{
			get { return hEADER_NOME_CLIENTE_DEVOLUCAO; }
			set { hEADER_NOME_CLIENTE_DEVOLUCAO = value; }
		}
		public string HEADER_DATA_DEVOLUCAO
		{
			get { return hEADER_DATA_DEVOLUCAO; }
			set { hEADER_DATA_DEVOLUCAO = value; }
		}
		public string HEADER_DATA_VENDA_DEVOLUCAO
		{
			get { return hEADER_DATA_VENDA_DEVOLUCAO; }
			set { hEADER_DATA_VENDA_DEVOLUCAO = value; }
		}
		public string HEADER_NUM_VALE_DEVOLUCAO
		{
			get { return hEADER_NUM_VALE_DEVOLUCAO; }
			set { hEADER_NUM_VALE_DEVOLUCAO = value; }
		}
		public string HEADER_NUM_CUPOM_DEVOLUCAO
		{
			get { return hEADER_NUM_CUPOM_DEVOLUCAO; }
			set { hEADER_NUM_CUPOM_DEVOLUCAO = value; }
		}
		public string HEADER_NUM_CUPOM_COMPRA
		{
			get { return hEADER_NUM_CUPOM_COMPRA; }
			set { hEADER_NUM_CUPOM_COMPRA = value; }
		}
		public string HEADER_OBSERV_DEVOLUCAO
		{
			get { return hEADER_OBSERV_DEVOLUCAO; }
			set { hEADER_OBSERV_DEVOLUCAO = value; }
		}
		/// <summary>
		/// Kept as text even though it holds a count, so any arithmetic must parse it first.
		/// </summary>
		public string HEADER_QTDE_ITENS_DEVOLUCAO
		{
			get { return hEADER_QTDE_ITENS_DEVOLUCAO; }
			set { hEADER_QTDE_ITENS_DEVOLUCAO = value; }
		}
		/// <summary>
		/// Stored as text, so the caller's number formatting is kept as given.
		/// </summary>
		public string HEADER_VALOR_TOTAL_DEVOLUCAO
		{
			get { return hEADER_VALOR_TOTAL_DEVOLUCAO; }
			set { hEADER_VALOR_TOTAL_DEVOLUCAO = value; }
		}
		/// <summary>
		/// HEADER_DESCRICAO1 through HEADER_DESCRICAO9 behave the same way. Unused slots stay empty
		/// strings.
		/// </summary>
		public string HEADER_DESCRICAO1
		{
			get { return hEADER_DESCRICAO1; }
			set { hEADER_DESCRICAO1 = value; }
		}
		public string HEADER_DESCRICAO2
		{
			get { return hEADER_DESCRICAO2; }
			set { hEADER_DESCRICAO2 = value; }
		}
		public string HEADER_DESCRICAO3
		{
			get { return hEADER_DESCRICAO3; }
			set { hEADER_DESCRICAO3 = value; }
		}
		public string HEADER_DESCRICAO4
		{
			get { return hEADER_DESCRICAO4; }
			set { hEADER_DESCRICAO4 = value; }
		}
		public string HEADER_DESCRICAO5
		{
			get { return hEADER_DESCRICAO5; }
			set { hEADER_DESCRICAO5 = value; }
		}
		public string HEADER_DESCRICAO6
		{
			get { return hEADER_DESCRICAO6; }
			set { hEADER_DESCRICAO6 = value; }
		}
		public string HEADER_DESCRICAO7
		{
			get { return hEADER_DESCRICAO7; }
			set { hEADER_DESCRICAO7 = value; }
		}
		public string HEADER_DESCRICAO8
		{
			get { return hEADER_DESCRICAO8; }
			set { hEADER_DESCRICAO8 = value; }
		}
		public string HEADER_DESCRICAO9
		{
			get { return hEADER_DESCRICAO9; }
			set { hEADER_DESCRICAO9 = value; }
		}
	}
}

/*
 * Builds a fixed table of brace-wrapped header and footer tags and returns it as a two-column
 * string array, with the tag in column 0 and a default value in column 1. The DESCRICAO tags get a
 * single space as their default, and every other tag's default stays null.
 */
using System.Collections;

namespace SOLRITRA.QuaraRel.wsQuaraRel.Classes
{
	/// <summary>
	/// Holds only a static method, and being abstract it is never instantiated.
	/// </summary>
	public abstract class Campos
	{
		//----------------------------------------------------------------
		public static System.Array c_Campos()
		{
			/*Configura Campos*/
			System.Collections.ArrayList aux = new System.Collections.ArrayList();

			// The order of these Add calls sets the row order of the result: 36 header tags first,
			// then 36 footer tags.
			aux.Add("{HEADER_LOJA_RAZAO_SOCIAL}");
			aux.Add("{HEADER_LOJA_NOME_FANTAZIA}");
			aux.Add("{HEADER_LOJA_CNPJ}");
			aux.Add("{HEADER_LOJA_CODIGO}");
			aux.Add("{HEADER_LOJA_ENDERECO}");
			aux.Add("{HEADER_LOJA_BAIRRO}");
			aux.Add("{HEADER_LOJA_CIDADE}");
			aux.Add("{HEADER_LOJA_ESTADO}");
			aux.Add("{HEADER_LOJA_CEP}");
			aux.Add("{HEADER_DATA_ATUAL}");
			aux.Add("{HEADER_HORA_ATUAL}");
			aux.Add("{HEADER_MMDD}");
			aux.Add("{HEADER_DD}");
			aux.Add("{HEADER_MM}");
			aux.Add("{HEADER_AA}");
			aux.Add("{HEADER_AAAA}");
			aux.Add("{HEADER_COD_CLIENTE_DEVOLUCAO}");
			aux.Add("{HEADER_CPF_CLIENTE_DEVOLUCAO}");
			aux.Add("{HEADER_NOME_CLIENTE_DEVOLUCAO}");
			aux.Add("{HEADER_DATA_DEVOLUCAO}");
			aux.Add("{HEADER_DATA_VENDA_DEVOLUCAO}");
			aux.Add("{HEADER_NUM_VALE_DEVOLUCAO}");
			aux.Add("{HEADER_NUM_CUPOM_DEVOLUCAO}");
			aux.Add("{HEADER_NUM_CUPOM_COMPRA}");
			aux.Add("{HEADER_OBSERV_DEVOLUCAO}");
			aux.Add("{HEADER_QTDE_ITENS_DEVOLUCAO}");
			aux.Add("{HEADER_VALOR_TOTAL_DEVOLUCAO}");
			aux.Add("{HEADER_DESCRICAO1}");
			aux.Add("{HEADER_DESCRICAO2}");
			aux.Add("{HEADER_DESCRICAO3}");
			aux.Add("{HEADER_DESCRICAO4}");
			aux.Add("{HEADER_DESCRICAO5}");
			aux.Add("{HEADER_DESCRICAO6}");
			aux.Add("{HEADER_DESCRICAO7}");
			aux.Add("{HEADER_DESCRICAO8}");
			aux.Add("{HEADER_DESCRICAO9}");
			aux.Add("{FOOTER_LOJA_RAZAO_SOCIAL}");
			aux.Add("{FOOTER_LOJA_NOME_FANTAZIA}");
			aux.Add("{FOOTER_LOJA_CODIGO}");
			aux.Add("{FOOTER_LOJA_ENDERECO}");
			aux.Add("{FOOTER_LOJA_BAIRRO}");
			aux.Add("{FOOTER_LOJA_CIDADE}");
			aux.Add("{FOOTER_LOJA_ESTADO}");
			aux.Add("{FOOTER_LOJA_CEP}");
			aux.Add("{FOOTER_DATA_ATUAL}");
			aux.Add("{FOOTER_HORA_ATUAL}");
			aux.Add("{FOOTER_MMDD}");
			aux.Add("{FOOTER_DD}");
			aux.Add("{FOOTER_MM}");
			aux.Add("{FOOTER_AA}");
			aux.Add("{FOOTER_AAAA}");
			aux.Add("{FOOTER_COD_CLIENTE_DEVOLUCAO}");
			aux.Add("{FOOTER_CPF_CLIENTE_DEVOLUCAO}");
			aux.Add("{FOOTER_NOME_CLIENTE_DEVOLUCAO}");
			aux.Add("{FOOTER_DATA_DEVOLUCAO}");
			aux.Add("{FOOTER_DATA_VENDA_DEVOLUCAO}");
			aux.Add("{FOOTER_NUM_VALE_DEVOLUCAO}");
			aux.Add("{FOOTER_NUM_CUPOM_DEVOLUCAO}");
			aux.Add("{FOOTER_NUM_CUPOM_COMPRA}");
			aux.Add("{FOOTER_OBSERV_DEVOLUCAO}");
			aux.Add("{FOOTER_QTDE_ITENS_DEVOLUCAO}");
			aux.Add("{FOOTER_VALOR_TOTAL_DEVOLUCAO}");
			aux.Add("{FOOTER_VALOR_TOTAL_EXTENSO}");
			aux.Add("{FOOTER_DESCRICAO1}");
			aux.Add("{FOOTER_DESCRICAO2}");
			aux.Add("{FOOTER_DESCRICAO3}");
			aux.Add("{FOOTER_DESCRICAO4}");
			aux.Add("{FOOTER_DESCRICAO5}");
			aux.Add("{FOOTER_DESCRICAO6}");
			aux.Add("{FOOTER_DESCRICAO7}");
			aux.Add("{FOOTER_DESCRICAO8}");
			aux.Add("{FOOTER_DESCRICAO9}");

			// One row per tag, so 72 rows, with column 1 starting as null in each row.
			string[,] campos = new string[aux.Count, 2];
			for (int i = 0; i < aux.Count; i++)
			{
				campos[i, 0] = aux[i].ToString();
				// Substring drops the leading brace and the last two characters. So
				// "{HEADER_DESCRICAO1}" (19 chars) gives Substring(1, 16) = "HEADER_DESCRICAO" and
				// matches, while "{HEADER_DD}" gives "HEADER_D" and does not.
				if (aux[i].ToString().Substring(1, aux[i].ToString().Length - 3) == "HEADER_DESCRICAO")
					campos[i, 1] = " ";
				// The same single-digit-suffix match applied to the nine footer DESCRICAO tags.
				if (aux[i].ToString().Substring(1, aux[i].ToString().Length - 3) == "FOOTER_DESCRICAO")
					campos[i, 1] = " ";
			}
			// The static return type is System.Array, so callers cast to string[,] or use
			// GetValue(i, j) to read a row.
			return campos;
		}
		//----------------------------------------------------------------
	}
}

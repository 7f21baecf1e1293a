/*
 * Builds the table of item placeholder tokens. Each row pairs a token with a second, empty slot,
 * and the row order follows the column numbers in the comments.
 */
using System;

namespace SOLRITRA.QuaraRel.wsQuaraRel.Classes
{
	public class ListaItens
	{
		public ListaItens() { }

		public static System.Array c_ListaItens()
		{
			System.Collections.ArrayList alLista = new System.Collections.ArrayList();
			//Número das coluna
			alLista.Add("{LISTA_ITEM_EAN13}"); //1
			alLista.Add("{LISTA_ITEM_CBARRAS}"); //2
			alLista.Add("{LISTA_ITEM_CODIGO}"); //3
			alLista.Add("{LISTA_ITEM_D_MINUSCULA}"); //4
			alLista.Add("{LISTA_ITEM_D_REDUZIDA}"); //5
			alLista.Add("{LISTA_ITEM_D_COMERCIAL}"); //6
			alLista.Add("{LISTA_ITEM_M_COMERCIAL}"); //7
			alLista.Add("{LISTA_ITEM_SECAO}"); //8
			alLista.Add("{LISTA_ITEM_GRUPO}"); //9
			alLista.Add("{LISTA_ITEM_SUBGRUPO}"); //10
			alLista.Add("{LISTA_ITEM_N_SECAO}"); //11
			alLista.Add("{LISTA_ITEM_N_GRUPO}"); //12
			alLista.Add("{LISTA_ITEM_N_SUBGRUPO}"); //13
			alLista.Add("{LISTA_ITEM_COD_FORNECEDOR}"); //14
			alLista.Add("{LISTA_ITEM_RAZAO_FORNECEDOR}"); //15
			alLista.Add("{LISTA_ITEM_FANT_FORNECEDOR}"); //16
			alLista.Add("{LISTA_ITEM_REFERENCIA}"); //17
			alLista.Add("{LISTA_ITEM_PROMO_OFERTA}"); //18
			alLista.Add("{LISTA_ITEM_QUANTIDADE}"); //19
			alLista.Add("{LISTA_ITEM_VALORTOT}"); //20
			alLista.Add("{LISTA_ITEM_VALORUNIT}"); //21
			alLista.Add("{LISTA_ITEM_VALORUNITPROMO}"); //22
			alLista.Add("{LISTA_ITEM_VALOREXTENSO}"); //23

			// There is one row per token and two columns. Column 0 holds the token. Column 1 is
			// left null here for callers to fill.
			string[,] aListaItens = new string[alLista.Count, 2];

			// Row index is the commented number minus one, so {LISTA_ITEM_CODIGO} (3) lands in row
			// 2.
			for (int i = 0; i < alLista.Count; ++i)
				aListaItens[i, 0] = alLista[i].ToString();

			// Declared as System.Array, so callers must cast to string[,] to index both columns.
			return aListaItens;
		}
	}
}

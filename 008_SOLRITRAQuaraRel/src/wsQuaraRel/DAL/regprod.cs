using System;
using System.Data;
using System.Data.OleDb;

namespace SOLRITRA.QuaraRel.wsQuaraRel.DAL
{
	/// <summary>
	/// Validações do registro de produto: código do item pelo EAN e referência do item.
	/// </summary>
	public class regprod
	{
		public regprod()
		{
		}

		// Primeiro valor da consulta de um produto; lança erro se ela não trouxer linhas.
		private static object ValorDoProduto(string pSql, OleDbParameter pParametro)
		{
			object lValor = Funcoes.PrimeiroValor(pSql, pParametro);
			if (lValor == null)
				throw new Exception("Produto não cadastrado.");
			return lValor;
		}

		/// <summary>
		/// Código do item (com dígito) do EAN informado (AA3CCEAN); lança erro se o EAN não existir.
		/// </summary>
		public decimal ValidaProduto(decimal pEAN, decimal Store)
		{
			common.WriteSystemLog("regprod", "ValidaProduto", "ValidaProduto", "INICIO: " + pEAN + "; " + Store + ";");
			decimal lCodigo;
			try
			{
				lCodigo = Convert.ToDecimal(ValorDoProduto("SELECT EAN_COD_PRO_ALT FROM AA3CCEAN WHERE EAN_COD_EAN = ?", Funcoes.Parametro("EAN_COD_EAN", OleDbType.Numeric, pEAN)));
			}
			catch (Exception ex)
			{
				common.WriteSystemLog("regprod", "ValidaProduto", "ERRO ***", ex.Message + ";");
				throw;
			}
			common.WriteSystemLog("regprod", "ValidaProduto", "ValidaProduto", "FIM: " + lCodigo + ";");
			return lCodigo;
		}

		/// <summary>
		/// Referência (GIT_REFERENCIA) do item; o código chega com dígito. Lança erro se o item não existir.
		/// </summary>
		public string ValidaReferencia(decimal pProduto, decimal Store)
		{
			common.WriteSystemLog("regprod", "ValidaReferencia", "ValidaReferencia", "INICIO: " + pProduto + "; " + Store + ";");
			string lReferencia;
			try
			{
				lReferencia = ValorDoProduto("SELECT GIT_REFERENCIA FROM AA3CITEM WHERE GIT_COD_ITEM = ?", Funcoes.Parametro("GIT_COD_ITEM", OleDbType.Numeric, common.GetCode(pProduto))).ToString().Trim();
			}
			catch (Exception ex)
			{
				common.WriteSystemLog("regprod", "ValidaReferencia", "ERRO ***", ex.Message + ";");
				throw;
			}
			common.WriteSystemLog("regprod", "ValidaReferencia", "ValidaReferencia", "FIM: " + lReferencia + ";");
			return lReferencia;
		}
	}
}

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

		/// <summary>
		/// Código do item (com dígito) do EAN informado (AA3CCEAN); lança erro se o EAN não existir.
		/// </summary>
		public decimal ValidaProduto(decimal pEAN, decimal Store)
		{
			common.WriteSystemLog("regprod", "ValidaProduto", "ValidaProduto", "INICIO: " + pEAN + "; " + Store + ";");
			decimal lCodigo;
			try
			{
				DataSet lDataSet = common.ExecuteDataSet("SELECT EAN_COD_PRO_ALT FROM AA3CCEAN WHERE EAN_COD_EAN = ?", Funcoes.Parametro("EAN_COD_EAN", OleDbType.Numeric, pEAN));
				if (lDataSet.Tables[0].Rows.Count == 0)
					throw new Exception("Produto não cadastrado.");
				lCodigo = Convert.ToDecimal(lDataSet.Tables[0].Rows[0][0]);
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
				DataSet lDataSet = common.ExecuteDataSet("SELECT GIT_REFERENCIA FROM AA3CITEM WHERE GIT_COD_ITEM = ?", Funcoes.Parametro("GIT_COD_ITEM", OleDbType.Numeric, common.GetCode(pProduto)));
				if (lDataSet.Tables[0].Rows.Count == 0)
					throw new Exception("Produto não cadastrado.");
				lReferencia = lDataSet.Tables[0].Rows[0][0].ToString().Trim();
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

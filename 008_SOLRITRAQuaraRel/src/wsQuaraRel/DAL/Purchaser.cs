/*
 * Holds data-access queries for purchaser and retail-client lookups. Each method builds SQL text,
 * logs it, runs it through common.ExecuteDataSet and then logs the row count. ListaCompradores
 * afterwards filters its rows in memory against the user's purchaser codes, while
 * SelecionarCLIENTE_VAREJO rejects non-digit input and results that are too large.
 */
using System;
using System.Data;

namespace SOLRITRA.QuaraRel.wsQuaraRel.DAL
{
	/// <summary>
	/// Summary description for Purchaser.
	/// </summary>
	public class Purchaser
	{
		#region Construtores / Destrutores
		public Purchaser()
		{
		}
		#endregion

		/// <summary>
		/// Lista os comprador.
		/// </summary>
		public DataSet ListaCompradores(string texto, string user)
		{
			string strLog = "";
			string	sSql;
			sSql = " SELECT TAB_ACESSO AS CODIGO, TAB_CONTEUDO AS NOME ";
			sSql += " FROM AA2CTABE";
			sSql += " WHERE TAB_CODIGO		   = 1";
			// Single quotes in texto are doubled so the value stays inside the LIKE literal; a
			// null texto becomes an empty prefix, which matches every row with TAB_CODIGO 1.
			sSql += " AND   TAB_CONTEUDO     like '" + (texto == null ? "" : texto.Replace("'", "''")) + "%'";
			
			strLog = DateTime.Now.TimeOfDay.ToString();
			strLog += " - Purchaser/ListaCompradores: ";
			strLog += sSql.ToString() ;
			common.Log(strLog,true);   

			DataSet  dsLocal = (DataSet)common.ExecuteDataSet(sSql);

			strLog = DateTime.Now.TimeOfDay.ToString();
			strLog += " - Purchaser/ListaCompradores retorno: ";
			strLog += dsLocal.Tables[0].Rows.Count.ToString();

			common.Log(strLog);

			string retorno;
			retorno = common.GetTable(1,user); //Busca os compradores válidos do usuario em AA3CUSUMOB

			if (retorno == "") 
				throw new System.Exception("Nenhum comprador cadastrado para este usuário.");

			foreach (DataRow drLocal in dsLocal.Tables[0].Rows)
			{
				bool bDel;
				string cLista;
				int iLoop;

				bDel = false;
				cLista = "";

				// retorno is read as fixed three-character codes. For "001005", iLoop takes 0 and
				// then 3, giving "001" and "005", so a row with CODIGO 005 is kept and one with
				// 007 is deleted. Trailing characters that make up fewer than three are skipped.
				for (iLoop=0;iLoop<=retorno.Length-3;iLoop=iLoop + 3)
				{	
					cLista = retorno.Substring(iLoop,3);

					if (cLista == drLocal["CODIGO"].ToString().Trim())
					{
						bDel = true;
					}
				}
				
				if (bDel == false)
				{
					// Delete only marks the row, so the foreach over Rows can continue;
					// AcceptChanges below then removes the marked rows from the returned table.
					drLocal.Delete();
				}
			}

			dsLocal.AcceptChanges();

			return dsLocal;
		}

		/// <summary>
		/// Executa a query de busca de cliente varejo pelo CPF/CNPJ informado.
		/// </summary>
		public DataSet SelecionarCLIENTE_VAREJO(decimal Store, string CpfCnpj)
		{
			string strLog = "";

			try
			{
				// Only a string of digits passes, since CpfCnpj is appended to the WHERE clause
				// without quotes; null or empty input fails here and is logged by the catch.
				if (!System.Text.RegularExpressions.Regex.IsMatch(CpfCnpj == null ? "" : CpfCnpj, "^[0-9]+$"))
					throw new System.Exception("CPF/CNPJ inválido.");

				string	sSql="";
				sSql = " SELECT clv_cgc_cpf, clv_razao_social ";
				sSql += " FROM AA1CCVAR ";
                sSql += " WHERE clv_cgc_cpf = " + CpfCnpj;
								
				strLog = DateTime.Now.TimeOfDay.ToString();
				strLog += " - DEV_MCLI/ConsultaCliente: ";
				strLog += sSql.ToString() ;
				common.Log(strLog,true);   

				DataSet  ds = (DataSet)common.ExecuteDataSet(sSql);

				strLog = DateTime.Now.TimeOfDay.ToString();
				strLog += " - DEV_MCLI/ConsultaCliente retorno: ";
				strLog += ds.Tables[0].Rows.Count.ToString();

				common.Log(strLog);   

				// The limit is checked only after the whole result has been fetched, so a search
				// returning 101 or more rows still runs in full before failing.
				if (ds.Tables[0].Rows.Count > 100)
					throw new System.Exception("Consulta retornou excesso de registros. Especifique mais o Nome do cliente.");

				return ds;

			}
			catch (Exception exc)
			{
				strLog = DateTime.Now.TimeOfDay.ToString();
				strLog += " - DEV_MCLI/ConsultaCliente erro: ";
				strLog += exc.Message.ToString();
				common.Log(strLog);   
				throw exc;
			}
		}
	}
}

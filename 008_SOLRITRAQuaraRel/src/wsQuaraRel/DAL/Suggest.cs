/*
 * Provides database access for purchase suggestions and the checks made before an order is
 * generated. Queries are built as SQL text with the inputs concatenated in, logged through
 * common.Log, and then run through common.ExecuteDataSet. The save path instead opens its own
 * OleDb connection and calls a stored procedure. The methods share no state and can be called in
 * any order. The validation methods signal a rejection by logging and throwing an Exception whose
 * message is meant for the user, and return normally when everything passes.
 */
namespace SOLRITRA.QuaraRel.wsQuaraRel.DAL
{
	using System;
	using System.Data;
	using System.Data.SqlClient;
	using System.Data.OleDb;
	using System.Data.SqlTypes;
	
	

	/// <summary>
	/// This is a database uility object for data access. All direct database access 
	/// methods are located in this class.
	/// </summary>

	/// <summary>
	/// Summary description for Suggest.
	/// </summary>
	public class Suggest
	{
		
		
		public Suggest()
		{
		}

		/// <summary>
		/// Returns one row per distinct group of supplier, distributor, date, lote, MOV_CNT, buyer
		/// and trade name. The supplier name comes from an outer join, so a missing name shows as
		/// 'NAO CADASTRADO'. valor sums quantity / base (1 when the base is null) times the cost
		/// net of the bonus percent plus IPI. IPI is MOV_VALOR_IPI when the percent is 0, otherwise
		/// cost × percent / 100. Example: quantity 12, base 6, cost 10, bonus 10, IPI 5% gives 2 ×
		/// (9 + 0.5) = 19, rounded to 2 decimals.
		/// </summary>
		public System.Data.DataSet GetSuggest(string user, decimal Store)
		{
			// This variable holds the log line, not the query; the query itself is kept in Nsql.
			string sql = "";
			string Nsql;
			System.Data.DataSet ds;
			
			//Monta o select
			Nsql =			   "SELECT DISTINCT TO_CHAR(SOLRITRA7TO_DATE(MOV_DATA),'DD/MM/YY') AS data, MOV_LOTE AS " +
							   "lote, MOV_COD_FOR||DAC(MOV_COD_FOR) AS fornec, SUBSTR(NVL(TIP_NOME_FANTASIA,'NAO CADASTRADO'),1,15) AS " +
							   "razao_social, " +
							   "MOV_COMPRADOR AS comp, " +
							   "round(SUM((MOV_QUANTIDADE / nvl(MOV_BASE_FOR,1)) * ((MOV_CUSFOR * (1 - MOV_BONIF / 100)) + decode(MOV_PERC_IPI,0,MOV_VALOR_IPI,(MOV_CUSFOR * (nvl(MOV_PERC_IPI,0) / 100))))),2) AS " +
							   "valor " +
							   "FROM AG4SPEDL, AA2CTIPO, AA3CITEM " +
							   " WHERE MOV_FILIAL_P =" + common.GetCode(Store) + 
							   " AND   MOV_USUARIO_P ='" + user.Replace("'", "''").PadRight(10,char.Parse(" "))+ "'" +
							   " AND   MOV_ALTFOR_LOTE < 0 " +
							   " AND   TIP_CODIGO (+)= DECODE(MOV_DIST,0,MOV_COD_FOR,MOV_DIST) " +
							   " AND   TIP_DIGITO (+)= DAC(DECODE(MOV_DIST,0,MOV_COD_FOR,MOV_DIST)) " +
							   " AND   GIT_COD_ITEM = MOV_COD_ITEM " +
							   " AND   GIT_DIGITO = MOV_DIGITO " +
							   " AND   GIT_TIPO_PRO <> 5 " +
							   "Group By MOV_COD_FOR, MOV_DIST, MOV_DATA, MOV_LOTE, MOV_CNT, MOV_COMPRADOR, TIP_NOME_FANTASIA ";
			
			sql = sql + DateTime.Now.TimeOfDay.ToString();
			sql = sql + " - suggest/GetSuggest: ";
			sql = sql + Nsql.ToString();
			// Logged before execution, so the query text is recorded even when ExecuteDataSet
			// throws.
			common.Log(sql,true);

			//Executa a query
			ds =common.ExecuteDataSet(Nsql);
			return ds;
		}

		/// <summary>
		/// Saves one manual suggestion line through the procedure proc_grava_sug_manual and throws
		/// when the procedure reports an error.
		/// </summary>
		public  void CallProcGravaSugManual(string user,
			decimal purchaser,
			decimal store,
			decimal supplier,
			decimal product,
			decimal quantity,
			string version,
			string country,
			decimal sequence,
			decimal discount,
			decimal coust,
			decimal bonus,
			int condicao_pgto,
			int CommandFlag,
			int lote,
			string error)
		{
			OleDbConnection oConexao = null;
			try
			{		
				string sLog = "";
				// Cria a conexão para executar a PROC
				oConexao = new OleDbConnection(common.ConnectionString());
				OleDbCommand oCommand = new OleDbCommand();
				oConexao.Open();
				oCommand.Connection = oConexao;
				// With CommandType.StoredProcedure, OleDb passes parameters by position and not by
				// name. The Add order below, followed by v_erro last, must therefore match the
				// procedure's argument order. The later assignments use names only to look the
				// parameters up.
				oCommand.CommandType = CommandType.StoredProcedure;
							
				oCommand.Parameters.Add("p_usuario",OleDbType.VarChar);
				oCommand.Parameters.Add("p_comprador",OleDbType.Decimal);
				oCommand.Parameters.Add("p_filial",OleDbType.Decimal);
				oCommand.Parameters.Add("p_fornec",OleDbType.Decimal);
				oCommand.Parameters.Add("p_item",OleDbType.Decimal);	
				oCommand.Parameters.Add("p_qtde",OleDbType.Decimal);
				oCommand.Parameters.Add("p_versao",OleDbType.VarChar);
				oCommand.Parameters.Add("p_pais",OleDbType.VarChar);	
				oCommand.Parameters.Add("p_seq_sug",OleDbType.Decimal);
				oCommand.Parameters.Add("p_desconto",OleDbType.Decimal);
				oCommand.Parameters.Add("p_custo",OleDbType.Decimal);
				oCommand.Parameters.Add("p_bonificacao",OleDbType.Decimal);
				oCommand.Parameters.Add("p_cond_pgto",OleDbType.Decimal);
				oCommand.Parameters.Add("p_alteracao",OleDbType.Decimal);
				oCommand.Parameters.Add("p_lote",OleDbType.Integer);
				
				// p_custo is declared Decimal but receives this text. The provider converts the
				// text back to a number, which is why the separator in the text must follow the
				// current culture.
				string sCusto = coust.ToString();
				sCusto = sCusto.Replace(".", System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);


				oCommand.Parameters["p_usuario"].Value = user;
				oCommand.Parameters["p_comprador"].Value = purchaser;
				oCommand.Parameters["p_filial"].Value = store;
				oCommand.Parameters["p_fornec"].Value = supplier;
				oCommand.Parameters["p_item"].Value = product;
				oCommand.Parameters["p_qtde"].Value = quantity;
				oCommand.Parameters["p_versao"].Value = version;
				oCommand.Parameters["p_pais"].Value = country;
				oCommand.Parameters["p_seq_sug"].Value = sequence;
				oCommand.Parameters["p_desconto"].Value = discount;
				oCommand.Parameters["p_custo"].Value = sCusto;
				oCommand.Parameters["p_bonificacao"].Value = bonus;
				oCommand.Parameters["p_cond_pgto"].Value = condicao_pgto;
				oCommand.Parameters["p_lote"].Value = lote;
				oCommand.Parameters["p_alteracao"].Value = CommandFlag;

				sLog = sLog + DateTime.Now.TimeOfDay.ToString();
				sLog = sLog + " - suggest/CallProcGravaSugManual: ";
				sLog = sLog + "\n\tp_usuario = " + user;
				sLog = sLog + "\n\tp_comprador = " + purchaser;
				sLog = sLog + "\n\tp_filial = " + store;
				sLog = sLog + "\n\tp_fornec = " + supplier;
				sLog = sLog + "\n\tp_item = " + product;
				sLog = sLog + "\n\tp_qtde = " + quantity;
				sLog = sLog + "\n\tp_versao = " + version;
				sLog = sLog + "\n\tp_pais = " + country;
				sLog = sLog + "\n\tp_seq_sug = " + sequence;
				sLog = sLog + "\n\tp_desconto = " + discount;
				sLog = sLog + "\n\tp_custo = " + coust;
				sLog = sLog + "\n\tp_bonificacao = " + bonus;
				sLog = sLog + "\n\tp_condicaoPagamento = " + condicao_pgto;
				sLog = sLog + "\n\tp_alteracao = " + CommandFlag;
				sLog = sLog + "\n\tp_lote = " + lote.ToString();

				common.Log(sLog);

				//VALOR DE RETORNO DA PROCEDURE

				OleDbParameter oRetorno = new OleDbParameter("v_erro", OleDbType.VarChar, 260,ParameterDirection.Output,false,0,0,"v_erro",DataRowVersion.Current,0);
				oCommand.Parameters.Add(oRetorno);

				oCommand.CommandText = "proc_grava_sug_manual";
				oCommand.ExecuteNonQuery();
				
				// The connection is closed here and again in finally; calling Close on an already
				// closed OleDbConnection does nothing.
				oCommand.Dispose();
				oConexao.Close();

				// An empty result or "N" counts as success. Any other text is logged and raised as
				// the error message.
				if (!oRetorno.Value.ToString().Trim().Equals("") && !oRetorno.Value.ToString().Trim().Equals("N") )
				{
					sLog = DateTime.Now.TimeOfDay.ToString();
					sLog = sLog + " - suggest/CallProcGravaSugManual retorno erro: ";
					sLog = sLog + oRetorno.Value.ToString();
					common.Log(sLog);
					throw new Exception(oRetorno.Value.ToString());
				}		
			}
			catch(Exception exc)
			{
				// Every failure, including the procedure's own message raised just above, is
				// rethrown as a new Exception with this prefix. Only the message text is carried
				// over.
				throw new Exception("Não foi possível gerar sugestão. " +exc.Message);
			}
			finally
			{
				if (oConexao != null) oConexao.Close();
			}
	
		}

		/// <summary>
		/// Reads the buyer's permission flags for program PGCMSITM from the first matching aa1atran
		/// row. The user name is padded to 10 characters, in the same way GetSuggest pads it.
		/// </summary>
		public bool[] ParametrosCompras(string SystemUser)
		{
			string sLog = "";

			try{

				string sql = "";
				sql += " select * from aa1atran ";
				sql += " where  ";
				sql+=  " tran_usuario = '"+ SystemUser.Replace("'", "''").PadRight(10,' ') +"' ";
				sql+=  " and tran_programa = 'PGCMSITM' ";
				bool[] transacoes = new bool[15];
			
				sLog = DateTime.Now.TimeOfDay.ToString();
				sLog = sLog + " - suggest/ParametrosCompras: ";
				sLog = sLog + sql.ToString();
				common.Log(sLog,true);
			

				// Executa query
				DataSet ds = common.ExecuteDataSet(sql);
			
				// Having no row for the user means no permission at all, so this throws rather
				// than returning all-false flags.
				if(ds.Tables[0].Rows.Count == 0)
				{
					sLog = DateTime.Now.TimeOfDay.ToString();
					sLog = sLog + " - suggest/ParametrosCompras retorno erro: ";
					sLog = sLog + "Usuário sem permissão - nao encontrou registros para " + SystemUser;
					common.Log(sLog);
					throw new Exception("Usuário sem permissão");
				}

				DataRow dr = ds.Tables[0].Rows[0];

				// nao leio a 15 porque ela nao existe
				for(int f = 0; f<=13; f++)
				{
					// Column TRAN_TRANSACAO_n fills index n-1, and only "S" in either case counts
					// as allowed. Example: TRAN_TRANSACAO_3 = 's' sets transacoes[2] to true,
					// while an empty or null column gives false.
					transacoes[f] = dr["TRAN_TRANSACAO_" + (f+1)].ToString().ToUpper().Equals("S");				
				}
				// The 15th flag has no column and is always granted.
				transacoes[14] = true;
				return transacoes;

			}
			catch(Exception exc)
			{
				sLog = DateTime.Now.TimeOfDay.ToString();
				sLog = sLog + " - suggest/ParametrosCompras erro: ";
				sLog = sLog + exc.Message.ToString();
				common.Log(sLog);
				// The same exception object is rethrown after logging, so callers receive the
				// original message.
				throw exc;
			}	
		}

		/// <summary>
		/// Compares a new payment condition with the original one in aa2ccpgt. Each bool parameter,
		/// when true, allows its matching value to get worse. When a flag is false, a shorter
		/// average term, a lower discount or a higher surcharge is rejected.
		/// </summary>
		public void ValidaPrazoPagamento(int condicao_original, int nova_condicao, 
			bool PMEDIO_PGTO, bool DESC_PGTO, bool ACRES_PGTO,
			bool DESC_PGTO_COM, bool ACRES_PGTO_COM) 
		{
			string sLog = "";
			try
			{
				int pz_medio = 0;
				int pz_medio2 = 0;

				decimal desconto = 0;
				decimal desconto2 = 0;
				
				decimal despesa = 0;
				decimal despesa2 = 0;

				decimal desconto_com = 0;
				decimal desconto_com2 = 0;
				
				decimal despesa_com = 0;
				decimal despesa_com2 = 0;

				string sql = "";
				sql += " select PMEDIO_PGTO, DESC_PGTO, ACRES_PGTO, DESC_PGTO_COM, ACRES_PGTO_COM ";
				sql += " from aa2ccpgt ";
				sql += " where cod_pgto = " + condicao_original;

				sLog = DateTime.Now.TimeOfDay.ToString();
				sLog = sLog + " - suggest/ValidaPrazoPagamento Select1: ";
				sLog = sLog + sql.ToString();
				common.Log(sLog,true);


				// Executa query
				DataSet ds = common.ExecuteDataSet(sql);

				sLog = DateTime.Now.TimeOfDay.ToString();
				sLog = sLog + " - suggest/ValidaPrazoPagamento retorno1: ";
				sLog = sLog + ds.Tables[0].Rows.Count.ToString();
				common.Log(sLog);


				// Only the second lookup checks its row count first. An unknown original code
				// therefore fails here with an indexing exception, which the catch logs and
				// rethrows. A null in any of the five columns makes Convert throw in the same way.
				DataRow dr = ds.Tables[0].Rows[0];

				pz_medio = Convert.ToInt32(dr["PMEDIO_PGTO"]);
				desconto = Convert.ToDecimal(dr["DESC_PGTO"]);
				despesa = Convert.ToDecimal(dr["ACRES_PGTO"]);
				desconto_com = Convert.ToDecimal(dr["DESC_PGTO_COM"]);
				despesa_com = Convert.ToDecimal(dr["ACRES_PGTO_COM"]);

				sql = "";
				sql += " select PMEDIO_PGTO, DESC_PGTO, ACRES_PGTO, DESC_PGTO_COM, ACRES_PGTO_COM ";
				sql += " from aa2ccpgt ";
				sql += " where cod_pgto = " + nova_condicao;

				sLog = DateTime.Now.TimeOfDay.ToString();
				sLog = sLog + " - suggest/ValidaPrazoPagamento Select2: ";
				sLog = sLog + sql.ToString();
				common.Log(sLog,true);


				// Executa query
				ds = common.ExecuteDataSet(sql);

				sLog = DateTime.Now.TimeOfDay.ToString();
				sLog = sLog + " - suggest/ValidaPrazoPagamento retorno2: ";
				sLog = sLog + ds.Tables[0].Rows.Count.ToString();
				common.Log(sLog);

				if(ds.Tables[0].Rows.Count == 0)
				{
					sLog = DateTime.Now.TimeOfDay.ToString();
					sLog = sLog + " - suggest/ValidaPrazoPagamento retorno erro: ";
					sLog = sLog + "Condição de pagamento inválida - nao retornou nenhum registro para ";
					sLog = sLog + nova_condicao;
					common.Log(sLog);
					throw new Exception("Condição de pagamento inválida");
				}

				dr = ds.Tables[0].Rows[0];

				pz_medio2 = Convert.ToInt32(dr["PMEDIO_PGTO"]);
				desconto2 = Convert.ToDecimal(dr["DESC_PGTO"]);
				despesa2 = Convert.ToDecimal(dr["ACRES_PGTO"]);
				desconto_com2 = Convert.ToDecimal(dr["DESC_PGTO_COM"]);
				despesa_com2 = Convert.ToDecimal(dr["ACRES_PGTO_COM"]);


				// The checks run in this order and the first one that fails throws, so at most one
				// violation is reported. Example: original term 30, new term 28 and PMEDIO_PGTO
				// false throws "Novo prazo (28) menor do que o prazo original (30)". Equal values
				// always pass.
				if(!PMEDIO_PGTO && pz_medio2 < pz_medio)
				{
					throw new Exception("Novo prazo (" + pz_medio2.ToString() + ") menor do que o prazo original (" + pz_medio.ToString() + ")");
				}
				if(!DESC_PGTO && desconto2 < desconto)
				{
					throw new Exception("Novo desconto (" + desconto2 .ToString() + ") menor do que o desconto original (" + desconto.ToString() + ")");
				}
				if(!ACRES_PGTO && despesa2 > despesa)
				{
					throw new Exception("Novo % despesa (" + despesa2 .ToString() + ") maior do que o % despesa original (" + despesa.ToString() + ")");
				}
				if(!DESC_PGTO_COM && desconto_com2 < desconto_com)
				{
					throw new Exception("Novo desconto comercial (" + desconto_com2 .ToString() + ") menor do que o desconto original (" + desconto_com.ToString() + ")");
				}
				if(!ACRES_PGTO_COM && despesa_com2 > despesa_com)
				{
					throw new Exception("Novo % despesa comercial (" + despesa_com2 .ToString() + ") maior do que o % despesa original (" + despesa_com.ToString() + ")");
				}
		
			}
			catch(Exception exc)
			{
				sLog = DateTime.Now.TimeOfDay.ToString();
				sLog = sLog + " - suggest/ValidaPrazoPagamento erro: ";
				sLog = sLog + exc.Message.ToString();
				common.Log(sLog);
				throw exc;
			}	
		}

		/// <summary>
		/// Rejects creating an order when ag4spedl already has rows for this store, buyer and
		/// supplier.
		/// </summary>
		public void validaExistePedidoAberto(string SystemUser, decimal Store, decimal Purchaser, decimal Supplier)
		{
			string sLog = "";
			try
			{
				string sql = "";
				sql += " select nvl(count(*),0) ";
				sql += " from ag4spedl ";
				sql += " where mov_filial_2    = " + common.GetCode(Store) ;
				sql += " and mov_comprador   = " + Purchaser.ToString();
				// The supplier code is divided by 10 and truncated in SQL, which drops its last
				// digit before the comparison, for example 12345 becomes 1234.
				sql += " and mov_cod_for     = trunc(" + Supplier.ToString() + "/10)";

				sLog = DateTime.Now.TimeOfDay.ToString();
				sLog = sLog + " - suggest/validaExistePedidoAberto: ";
				sLog = sLog + sql.ToString();
				common.Log(sLog,true);

				// Executa query
				DataSet ds = common.ExecuteDataSet(sql);
				// count(*) without GROUP BY always yields exactly one row, so reading Rows[0][0]
				// is defined even when nothing matches.
				Int32 lRetorno = Convert.ToInt32(ds.Tables[0].Rows[0][0]);



				sLog = DateTime.Now.TimeOfDay.ToString();
				sLog = sLog + " - suggest/validaExistePedidoAberto retorno: ";
				sLog = sLog + ds.Tables[0].Rows.Count.ToString() + " registros e conteudo de " + lRetorno;

				common.Log(sLog);

				// Any count above zero blocks the new order, and the exception goes through the
				// catch below, where it is logged a second time before being rethrown.
				if(lRetorno > 0)
					throw new Exception("Existe outra ordem de compra gerada para este Fornecedor/Comprador.");
			}
			catch(Exception exc)
			{
				sLog = DateTime.Now.TimeOfDay.ToString();
				sLog = sLog + " - suggest/validaExistePedidoAberto erro: ";
				sLog = sLog + exc.Message.ToString();
				common.Log(sLog);
				throw exc;
			}	
		}
	}
}

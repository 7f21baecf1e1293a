using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Data.SqlTypes;



namespace SOLRITRA.QuaraRel.wsQuaraRel.DAL
{
	/// <summary>
	/// This is a database uility object for data access. All direct database access 
	/// methods are located in this class.
	/// </summary>

	/// <summary>
	/// Summary description for etiquetagem.
	/// </summary>
	public class etiquetagem
	{
		public etiquetagem()
		{
		}


		/// <summary>
		/// Seleciona todas as cargas a serem carregadas
		/// </summary>
		/// <returns></returns>
		public DataSet SelCarga()
		{
			string sLog = "";

			try
			{
				string Nsql;

				//Monta o select
				Nsql =			 " SELECT pale_carga, pale_rota, pale_subRota, pale_localidade, pale_tipo, count(*) as qtd_paletes, nvl(max(rot_descricao), 'NÃO CADASTRADA') as Descr_rota, pale_status ";
				Nsql +=			 " from AG5CPALL, AA3CROTA ";
				// Only loads with status 2 and positive load and pallet numbers are listed, one
				// row per load, route, subroute, locality, type and status with its pallet count.
				// Outer joins keep loads whose route is not registered, shown as 'NÃO CADASTRADA'.
				Nsql +=			 " where pale_carga > 0 ";
				Nsql += 		 " and pale_palete > 0 ";
				Nsql +=			 " and pale_status IN (2) ";
				Nsql           +=  " and rot_rota (+)= pale_rota " +
					               " and rot_subrota (+)= pale_subrota "+
					               " and rot_localidade (+)= pale_localidade ";
				Nsql += 	     " GROUP BY pale_carga, pale_rota, pale_subRota, pale_localidade, pale_tipo, pale_status ";
			
				sLog = DateTime.Now.TimeOfDay.ToString();
				sLog = sLog + " - LOG_ETIQ/SelCarga: ";
				sLog = sLog + Nsql.ToString();
				common.Log(sLog,true);

				// Executa query
				DataSet ds =common.ExecuteDataSet(Nsql);

				return ds;

			}
			catch(Exception exc)
			{
				sLog = DateTime.Now.TimeOfDay.ToString();
				sLog = sLog + " - LOG_ETIQ/SelCarga erro: ";
				sLog = sLog + exc.Message.ToString();
				common.Log(sLog);
				throw exc;
			}	

		}

		/// <summary>
		/// Processar uma etiqueta
		/// Executa a validacao do pl_sql e, caso validado, seleciona os dados da etiqueta 
		/// </summary>
		/// <param name="Store"></param>
		/// <param name="carga"></param>
		/// <param name="etiqueta"></param>
		/// <param name="SystemUser"></param>
		/// <returns></returns>
		public DataSet Valida_Etiqueta(decimal Store, decimal carga, decimal etiqueta, string SystemUser)
		{
			// Runs pc_solritra_rf_exp.proc_valida_etiqueta and then, if it reports no error,
			// selects the label's items. Here any non-empty v_erro, "N" included, is thrown.
			string sLog = "";
			OleDbConnection oConexao = null;

			try
			{
				// Cria a conexão para executar a PROC
				oConexao = new OleDbConnection(common.ConnectionString());
				OleDbCommand oCommand = new OleDbCommand();
				oConexao.Open();
				oCommand.Connection = oConexao;
				oCommand.CommandType = CommandType.StoredProcedure;
							
				// Parameters bind by position, so this order and v_erro last must follow the
				// procedure.
				oCommand.Parameters.Add("p_filial",OleDbType.Numeric);
				oCommand.Parameters.Add("p_usuario",OleDbType.VarChar);	
				oCommand.Parameters.Add("p_carga",OleDbType.Numeric);
				oCommand.Parameters.Add("p_etiqueta",OleDbType.Numeric);

				sLog = DateTime.Now.TimeOfDay.ToString();
				sLog = sLog + " - LOG_ETIQ/Valida_Etiqueta retorno erro: ";
				sLog = sLog + Store.ToString() + ", ";
				sLog = sLog + SystemUser.ToString() + ", ";
				sLog = sLog + carga.ToString() + ", ";
				sLog = sLog + etiqueta.ToString();
				common.Log(sLog);
			
			
				oCommand.Parameters["p_filial"].Value = Store;
				oCommand.Parameters["p_usuario"].Value = SystemUser;
				oCommand.Parameters["p_carga"].Value = carga;
				oCommand.Parameters["p_etiqueta"].Value = etiqueta;

				oCommand.CommandType = CommandType.StoredProcedure;

				//Valor de retorno da PROCEDURE
				OleDbParameter oRetorno = new OleDbParameter("v_erro", OleDbType.VarChar, 260,ParameterDirection.Output,false,0,0,"v_erro",DataRowVersion.Current,0);
				oCommand.Parameters.Add(oRetorno);

				oCommand.CommandText = "pc_solritra_rf_exp.proc_valida_etiqueta";
				oCommand.ExecuteNonQuery();
				
				oCommand.Dispose();
				oConexao.Close();

				// Verifica se não houve erro ao executar a PROC
				if (!oRetorno.Value.ToString().Trim().Equals(""))
				{
					sLog = DateTime.Now.TimeOfDay.ToString();
					sLog = sLog + " - LOG_ETIQ/Valida_Etiqueta retorno erro: ";
					sLog = sLog + oRetorno.Value.ToString();
					common.Log(sLog);
					throw new Exception(oRetorno.Value.ToString());
				}	

				// Caso houve o sucesso na execução da PROC
				// Faz a consulta para retornar os dados da etiqueta
				string Nsql;
				//Monta o select
				Nsql =			 " select pali_carga, pali_destino, tip_nome_fantasia as destino, GIT_COD_ITEM,  GIT_DIGITO, git_codigo_ean13, git_descricao, pali_qtd_emb, pali_tpo_emb, pali_qtd_sep ";
				Nsql +=			 " from AG5CPALI, AA3CITEM, AA2CTIPO dest ";
				// The store value is matched against the depot column.
				Nsql +=			 " WHERE pali_deposito   = " + Store.ToString() ;
				Nsql +=			 " and   pali_carga      = " + carga.ToString();
				Nsql +=			 " and   pali_etiqueta   = " + etiqueta.ToString();
				// pali_destino carries a trailing check digit: 12345 is looked up as code 1234,
				// and its digit is computed with dac. The product is stored without one, so its
				// digit comes from dac of the product itself.
				Nsql +=			 " and   dest.tip_codigo = trunc(pali_destino/10) ";
				Nsql +=			 " and   dest.tip_digito = dac(trunc(pali_destino/10)) ";
				Nsql +=			 " and   git_cod_item    = pali_produto ";
				Nsql +=			 " and   git_digito      = dac(pali_produto) ";
			
				sLog = DateTime.Now.TimeOfDay.ToString();
				sLog = sLog + " - LOG_ETIQ/Valida_Etiqueta: ";
				sLog = sLog + Nsql.ToString();
				common.Log(sLog,true);

				// Executa query com os dados da etiqueta
				DataSet ds =common.ExecuteDataSet(Nsql);

				return ds;

			}
			catch(Exception exc)
			{
				sLog = DateTime.Now.TimeOfDay.ToString();
				sLog = sLog + " - LOG_ETIQ/Valida_Etiqueta erro: ";
				sLog = sLog + exc.Message.ToString();
				common.Log(sLog);
				throw exc;
			}
			finally
			{
				if (oConexao != null) oConexao.Close();
			}
		}

		/// <summary>
		/// Confirmar a etiqueta lida
		/// </summary>
		/// <param name="Store"></param>
		/// <param name="carga"></param>
		/// <param name="etiqueta"></param>
		/// <param name="SystemUser"></param>
		public void ConfirmaEtiq(decimal Store,decimal carga,decimal etiqueta,string SystemUser)
		{
			// Runs pc_solritra_rf_exp.proc_confirma_etiqueta with the same four parameters in the
			// same positional order. Any non-empty v_erro is thrown and nothing is returned.
			string sLog = "";
			OleDbConnection oConexao = null;

			try
			{
				// Cria a conexão para executar a PROC
				oConexao = new OleDbConnection(common.ConnectionString());
				OleDbCommand oCommand = new OleDbCommand();
				oConexao.Open();
				oCommand.Connection = oConexao;
				oCommand.CommandType = CommandType.StoredProcedure;
							
				oCommand.Parameters.Add("p_filial",OleDbType.Numeric);
				oCommand.Parameters.Add("p_usuario",OleDbType.VarChar);	
				oCommand.Parameters.Add("p_carga",OleDbType.Numeric);
				oCommand.Parameters.Add("p_etiqueta",OleDbType.Numeric);

				sLog = DateTime.Now.TimeOfDay.ToString();
				sLog = sLog + " - LOG_ETIQ/ConfirmaEtiq: ";
				sLog = sLog + Store.ToString() + ", ";
				sLog = sLog + SystemUser.ToString() + ", ";
				sLog = sLog + carga.ToString() + ", ";
				sLog = sLog + etiqueta.ToString();
				common.Log(sLog);
			
			
				oCommand.Parameters["p_filial"].Value = Store;
				oCommand.Parameters["p_usuario"].Value = SystemUser;
				oCommand.Parameters["p_carga"].Value = carga;
				oCommand.Parameters["p_etiqueta"].Value = etiqueta;

				oCommand.CommandType = CommandType.StoredProcedure;
			
				//Valor de retorno da PROCEDURE
				OleDbParameter oRetorno = new OleDbParameter("v_erro", OleDbType.VarChar, 260,ParameterDirection.Output,false,0,0,"v_erro",DataRowVersion.Current,0);
				oCommand.Parameters.Add(oRetorno);

				oCommand.CommandText = "pc_solritra_rf_exp.proc_confirma_etiqueta";
				oCommand.ExecuteNonQuery();
				
				oCommand.Dispose();
				oConexao.Close();

				// Verifica se não houve erro ao executar a PROC
				if (!oRetorno.Value.ToString().Trim().Equals(""))
				{
					sLog = DateTime.Now.TimeOfDay.ToString();
					sLog = sLog + " - LOG_ETIQ/ConfirmaEtiq: ";
					sLog = sLog + oRetorno.Value.ToString();
					common.Log(sLog);
					throw new Exception(oRetorno.Value.ToString());
				}	
			}
			catch(Exception exc)
			{
				sLog = DateTime.Now.TimeOfDay.ToString();
				sLog = sLog + " - LOG_ETIQ/ConfirmaEtiq: ";
				sLog = sLog + exc.Message.ToString();
				common.Log(sLog);
				throw exc;
			}
			finally
			{
				if (oConexao != null) oConexao.Close();
			}
		}

	}
}

/*
 * Data-access code for requisitions. Two methods build SQL text, run it through
 * common.ExecuteDataSet and turn empty or oversized results into exceptions. The other two call
 * stored procedures over OleDb, reading output parameters for a number and an error text. Each
 * method logs its input and outcome through common.Log with a time-of-day prefix, and on failure
 * logs the message and rethrows the same exception.
 */
using System;
using System.Data.OleDb;
using System.Data;
using System.Globalization;

namespace SOLRITRA.QuaraRel.wsQuaraRel.DAL
{
	public class Requisicao
	{
		public Requisicao()
		{
		}

		/// <summary>
		/// Returns section rows from AA3CNVCC: all of them when NumSecao is zero or negative, or
		/// only that section when it is positive. An empty result becomes an exception whose text
		/// depends on which case applied.
		/// </summary>
		public DataSet Secao(decimal store, decimal NumSecao, string descricao)
		{
			string sTexto = "";
			try
			{
			    string sSQL = "";
	
	            sSQL += " SELECT ncc_departamento, ncc_secao, ncc_descricao ";
	            sSQL += " FROM AA3CNVCC  ";
	            sSQL += " WHERE NCC_GRUPO    = 0 ";
	            sSQL += " AND   NCC_CATEGORIA= 0 ";
	            sSQL += " AND   NCC_SUBGRUPO = 0 ";
	
				if(NumSecao > 0)
				{
				    sSQL += " AND   ncc_secao = " + NumSecao;
				}
				
				sTexto = DateTime.Now.TimeOfDay + " - CAD_REQU/Secao: ";
				sTexto += sSQL;
				common.Log(sTexto,true);
				
				DataSet ds = common.ExecuteDataSet(sSQL);
				sTexto = DateTime.Now.TimeOfDay + " - CAD_REQU/Secao retorno: ";
				sTexto += ds.Tables[0].Rows.Count;
				common.Log(sTexto);
				
				// Example: NumSecao 7 with no matching row throws "Número inválido de Seção",
				// while NumSecao 0 with an empty table throws "Registros de seções não
				// encontrado".
				if(ds.Tables[0].Rows.Count == 0 && NumSecao > 0)
					throw new Exception("Número inválido de Seção");
				
				if(ds.Tables[0].Rows.Count == 0 && NumSecao <= 0)						
					throw new Exception("Registros de seções não encontrado");
						
				return(ds);
			}			
			catch (Exception e) 
			{
				// The message is logged with an "erro" tag and the same exception object is
				// rethrown, so callers see the original message text.
				sTexto = DateTime.Now.TimeOfDay + " - CAD_REQU/Secao erro: ";
				sTexto += e.Message;
				common.Log(sTexto);
				throw(e);
			}		
		}

		/// <summary>
		/// Searches items by description prefix and returns the code with its check digit, the
		/// description, the stock at this store and a current price from F_CALCSTPR. A result is
		/// accepted only if it has between 1 and 50 rows.
		/// </summary>
		public DataSet ConsultaProdutos(decimal store, string descricao)
		{
			string sTexto = "";
			try
			{
			    string sSQL = "";
			    
			    // The item code and digit are concatenated the same way as in the join below, so
			    // item 1234 with digit 5 becomes 12345.
			    sSQL += " SELECT (GIT_COD_ITEM || GIT_DIGITO) COD_ITEM, GIT_DESCRICAO, NVL(GET_ESTOQUE,0) GET_ESTOQUE, ";
			    // trunc(store/10) drops the last digit of the store code, so store 123 passes 12
			    // to F_CALCSTPR.
			    sSQL += " F_CALCSTPR(1, GIT_COD_ITEM, DATETO_SOLRITRA7(SYSDATE),trunc(" + store + "/10)) AS PRECO_VIG ";
			    sSQL += " FROM AA3CITEM, AA2CESTQ";
			    sSQL += " WHERE   GET_COD_PRODUTO (+) = GIT_COD_ITEM || GIT_DIGITO";
			    // NVL turns a missing stock into 0, so the > 0 test keeps only items with positive
			    // stock at this store.
			    sSQL += " AND     NVL(GET_ESTOQUE,0) > 0 ";
			    sSQL += " AND     GET_COD_LOCAL   (+) = " + store;
				// The description is trimmed and upper-cased, and each single quote is doubled so
				// it stays one SQL literal. For example, "d'agua " becomes LIKE 'D''AGUA%'. A null
				// descricao throws here and goes through the catch.
				sSQL += " AND GIT_DESCRICAO LIKE '" + descricao.Trim().ToUpper().Replace("'", "''") + "%' ";
	
				sTexto = DateTime.Now.TimeOfDay + " - CAD_REQU/ConsultaProdutos: ";
				sTexto += sSQL;
				common.Log(sTexto,true);
				
				DataSet ds = common.ExecuteDataSet(sSQL);
				sTexto = DateTime.Now.TimeOfDay + " - CAD_REQU/ConsultaProdutos retorno: ";
				sTexto += ds.Tables[0].Rows.Count;
				common.Log(sTexto);
				
				if(ds.Tables[0].Rows.Count == 0)
					throw new Exception("Nenhum produto encontrado");

				// More than 50 matches are rejected rather than truncated, so the caller must
				// narrow the description: 50 rows pass, 51 throw.
				if(ds.Tables[0].Rows.Count > 50)
					throw new Exception("Consulta retornou muitos registros. Favor tentar novamente");
						
				return(ds);
			}			
			catch (Exception e) 
			{
				sTexto = DateTime.Now.TimeOfDay + " - CAD_REQU/ConsultaProdutos erro: ";
				sTexto += e.Message;
				common.Log(sTexto);
				throw(e);
			}		
		}

		/// <summary>
		/// Asks PROC_RECUPERA_NUMREQU for a requisition number for the store, and turns any text
		/// the procedure puts in v_erro into an exception. SystemUser is only logged.
		/// </summary>
		public decimal Rec_Requisicao(decimal store, string SystemUser)
		{
			string sTexto = "";
	    	try
	    	{
		        OleDbCommand vCommand = new OleDbCommand();
		        OleDbConnection vConnection = new OleDbConnection(common.ConnectionString());
		        vCommand.Connection = vConnection;
		        vCommand.CommandType = CommandType.StoredProcedure;
		        // OleDb binds parameters by position, so p_filial, v_nrequ and v_erro must be
		        // added in the order the procedure declares them.
		        vCommand.Parameters.Add("p_filial", OleDbType.Numeric);
		                        
		        vCommand.Parameters["p_filial"].Value = common.GetCode(store);       
				
				sTexto = DateTime.Now.TimeOfDay + " - CAD_REQU/Rec_Requisicao: ";
				sTexto += common.GetCode(store) + ", ";
				sTexto += SystemUser;
				common.Log(sTexto);
				
		        OleDbParameter output = new OleDbParameter("v_nrequ",
		                                                    OleDbType.Numeric,
		                                                    10,
		                                                    ParameterDirection.Output,
		                                                    false,
		                                                    10,
		                                                    0,
		                                                    "v_nrequ",
		                                                    DataRowVersion.Current,
		                                                    0);
		        vCommand.Parameters.Add(output);

		        OleDbParameter erro = new OleDbParameter("v_erro",
		                                                    OleDbType.VarChar,
		                                                    256,
		                                                    ParameterDirection.Output,
		                                                    false,
		                                                    0,
		                                                    0,
		                                                    "v_erro",
		                                                    DataRowVersion.Current,
		                                                    0);
		        vCommand.Parameters.Add(erro);
		        
		        vCommand.CommandText = "pc_solritra_rf_requ.PROC_RECUPERA_NUMREQU";
		        vConnection.Open();
		        // The finally block disposes the command and closes the connection even if
		        // execution throws. Output values stay on the parameter objects, so they are read
		        // after it.
		        try
		        {
		        vCommand.ExecuteNonQuery();
		        }
		        finally
		        {
		        vCommand.Dispose();
		        vConnection.Close();
		        }
		
		        // DBNull's ToString is empty, so a null v_erro counts as success. A non-empty one
		        // is logged here and again by the catch below, then rethrown.
		        if (!erro.Value.ToString().Trim().Equals(""))
		        {
					sTexto = DateTime.Now.TimeOfDay + " - CAD_REQU/Rec_Requisicao erro: ";
					sTexto += erro.Value;
					common.Log(sTexto);
		            throw new Exception(erro.Value.ToString());
		        }
		
		        // Convert.ToDecimal throws if v_nrequ comes back as DBNull; the catch logs and
		        // rethrows that too.
		        return Convert.ToDecimal(output.Value);
	    	}			
			catch (Exception e) 
			{
				sTexto = DateTime.Now.TimeOfDay + " - CAD_REQU/Rec_Requisicao erro: ";
				sTexto += e.Message;
				common.Log(sTexto);
				throw(e);
			}		
		}

		/// <summary>
		/// Sends one requisition line to PROC_GRAVA_REQUISICAO, with acao passed as text for the
		/// procedure to interpret. As in Rec_Requisicao, a non-empty v_erro after the call becomes
		/// an exception.
		/// </summary>
		public void Grava_Requisicao(decimal store, string SystemUser, decimal num_req, string acao, decimal secao, 
		    decimal codprod, decimal qtde, decimal valor)
		{
			string sTexto = "";
	    	try
	    	{
		        OleDbCommand vCommand = new OleDbCommand();
		        OleDbConnection vConnection = new OleDbConnection(common.ConnectionString());
		        vCommand.Connection = vConnection;
		        vCommand.CommandType = CommandType.StoredProcedure;
		        vCommand.Parameters.Add("p_acao", OleDbType.VarChar);
		        vCommand.Parameters.Add("p_filial", OleDbType.Numeric);
		        vCommand.Parameters.Add("p_usuario", OleDbType.VarChar);
		        vCommand.Parameters.Add("p_numreq", OleDbType.Numeric);
		        vCommand.Parameters.Add("p_secao", OleDbType.Numeric);
		        vCommand.Parameters.Add("p_cod_prod", OleDbType.Numeric);
		        vCommand.Parameters.Add("p_qtde", OleDbType.Numeric);
		        vCommand.Parameters.Add("p_valor", OleDbType.Numeric);
		                        
		        vCommand.Parameters["p_acao"].Value = acao;       
		        // store and codprod go through common.GetCode, while num_req and secao are bound
		        // as given.
		        vCommand.Parameters["p_filial"].Value = common.GetCode(store);       
		        vCommand.Parameters["p_usuario"].Value = SystemUser;       
		        vCommand.Parameters["p_numreq"].Value = num_req;       
		        vCommand.Parameters["p_secao"].Value = secao;       
		        vCommand.Parameters["p_cod_prod"].Value = common.GetCode(codprod);       
				// Quantity and value are bound as strings formatted by the current culture, not as
				// decimals, and the same strings are logged. For example, 1.5 under a
				// comma-decimal culture is "1,5".
				string sQtde = qtde.ToString().Replace(".",NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
		        vCommand.Parameters["p_qtde"].Value = sQtde;       
				string sValor = valor.ToString().Replace(".",NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
		        vCommand.Parameters["p_valor"].Value = sValor;     
				
				sTexto = DateTime.Now.TimeOfDay + " - CAD_REQU/Grava_Requisicao: ";
				sTexto += common.GetCode(store) + ", ";
				sTexto += SystemUser + ", ";
				sTexto += num_req + ", ";
				sTexto += secao + ", ";
				sTexto += common.GetCode(codprod) + ", ";
				sTexto += sQtde + ", ";
				sTexto += sValor;
				common.Log(sTexto);
				
		        OleDbParameter erro = new OleDbParameter("v_erro",
		                                                    OleDbType.VarChar,
		                                                    256,
		                                                    ParameterDirection.Output,
		                                                    false,
		                                                    0,
		                                                    0,
		                                                    "v_erro",
		                                                    DataRowVersion.Current,
		                                                    0);
		        // The error output is added after the eight inputs, matching the positional
		        // binding.
		        vCommand.Parameters.Add(erro);
		        
		        vCommand.CommandText = "pc_solritra_rf_requ.PROC_GRAVA_REQUISICAO";
		        vConnection.Open();
		        try
		        {
		        vCommand.ExecuteNonQuery();
		        }
		        finally
		        {
		        vCommand.Dispose();
		        vConnection.Close();
		        }
		
		        if (!erro.Value.ToString().Trim().Equals(""))
		        {
					sTexto = DateTime.Now.TimeOfDay + " - CAD_REQU/Grava_Requisicao erro: ";
					sTexto += erro.Value;
					common.Log(sTexto);
		            throw new Exception(erro.Value.ToString());
		        }
		    }			
			catch (Exception e) 
			{
				sTexto = DateTime.Now.TimeOfDay + " - CAD_REQU/Grava_Requisicao erro: ";
				sTexto += e.Message;
				common.Log(sTexto);
				throw(e);
			}		
		}
	}
}

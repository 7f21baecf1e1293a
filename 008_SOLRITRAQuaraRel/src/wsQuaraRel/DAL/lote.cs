/*
 * Manages a lote in the database: it creates a new lote number, checks whether an existing one is
 * closed, and writes its header and items. It also validates products against the lote, records
 * damaged quantities and closes the lote. Every method except lote_Fechado opens its own OleDb
 * connection from common.ConnectionString, runs one procedure of the PC_RCP_RF_LOTE package and
 * closes the connection in a finally block. No connection, command or field is shared between
 * calls. lote_Fechado and the flag 2 path of registraAvaria also run plain SQL through
 * common.ExecuteDataSet. The order in which callers use these methods is not enforced here.
 */
using System;
using System.Data;
using System.Globalization;
using System.Data.OleDb;

namespace SOLRITRA.QuaraRel.wsQuaraRel.DAL
{

	/// <summary>
	/// Holds no state, so an instance can be created per call and methods can be called on it in
	/// any order.
	/// </summary>
	public class lote 
	{
		public lote()
		{		}
		/// <summary>
		/// Runs GERA_LOTE with a single output parameter and returns its value as a string. Any
		/// failure in opening, executing or reading is only logged, so the caller gets null and
		/// must check for it.
		/// </summary>
		public string geraLote() 
		{
			string log="";
			string new_lote = null;
			try
			{//CRIA OS COMANDOS QUE IRAO SE CONECTAR AO BANCO 
				OleDbCommand command = new OleDbCommand();
				OleDbConnection connection = new OleDbConnection(common.ConnectionString());
				command.Connection = connection;
				command.CommandType = CommandType.StoredProcedure;
				//CRIA O PARAMETRO DE RETORNO DA FUNCAO 
				OleDbParameter oNovoLote = new OleDbParameter("novo_lote", OleDbType.VarChar, 10, ParameterDirection.Output, false, (byte)0, (byte)0, "", DataRowVersion.Current, 0);
				command.Parameters.Add(oNovoLote);
                command.CommandText = "PC_RCP_RF_LOTE.GERA_LOTE";
				connection.Open();
				try
				{
				command.ExecuteNonQuery();
				//ATRIBUI O RETORNO DA FUNCAO A VARIAVEL
				new_lote = oNovoLote.Value.ToString();
				}
				finally
				{
				// Runs whether the procedure succeeded or threw, so the connection is released
				// before the outer catch logs the error.
				command.Dispose();
				connection.Close();
				}
			}
			catch (Exception ex)
			{
                log = System.DateTime.Now.TimeOfDay.ToString();
                log += " - RCP_LOTE/geraLote: ";
                log += ex.Message.ToString();
                common.Log(log);
            }
			return new_lote;
		}
//CHECA SE O LOTE FOI BEM GERADO		    
		public string[] lote_Fechado(decimal lote) 
		{	string log="";
			string sfchado="";
			// [0] is "1" if the status starts with A and "0" otherwise; [1] is the supplier code
			// with its digit appended by the query. Both stay empty when the lote is missing,
			// already closed or the query fails, because every exception is caught below.
			string[] Schegaatividade = new string[2];	
			try
			{
				Schegaatividade[0]="";
				Schegaatividade[1]="";
				// The SQL || operator joins code and digit into one FORNECEDOR string, and only
				// the first row returned is read.
				sfchado = "SELECT RCP_STA_RECEPCAO, (RCP_COD_FORN || RCP_DIG_FORN) FORNECEDOR FROM AG2RECCP ";
				sfchado = sfchado + " WHERE RCP_COD_ATIV = " + lote.ToString();
                log = System.DateTime.Now.TimeOfDay.ToString();
                log += " - RCP_LOTE/lote_Fechado: ";
                log += sfchado.ToString();
                common.Log(log, true);
                DataSet dschegaatividade = common.ExecuteDataSet(sfchado);
				if (dschegaatividade.Tables[0].Rows.Count == 0)
				{
                    log = System.DateTime.Now.TimeOfDay.ToString();
                    log += " - RCP_LOTE/lote_Fechado retorno: ";
                    log += "Lote invalido - nao retornou registros";
                    common.Log(log);
                    throw new Exception("Lote invalido");
				}
				else
				{
					string situacao = dschegaatividade.Tables[0].Rows[0]["RCP_STA_RECEPCAO"].ToString();	
					// FF and FC both count as closed. For example, status "FC" logs and throws,
					// the catch below logs again, and the caller receives two empty strings.
					if (situacao.Equals("FF") || situacao.Equals("FC")) 
					{
                        log = System.DateTime.Now.TimeOfDay.ToString();
                        log += " - RCP_LOTE/lote_Fechado retorno: ";
                        log = log + "Lote ja fechado - " + situacao;
                        common.Log(log);
                        throw new Exception("Lote ja fechado");
					}
					// Any status beginning with A gives "1"; every other status that is not FF or
					// FC gives "0".
					if (situacao.StartsWith("A"))
					{
						Schegaatividade[0]="1";
					}
					else
					{
						Schegaatividade[0]="0";
					}
					Schegaatividade[1]= dschegaatividade.Tables[0].Rows[0]["FORNECEDOR"].ToString();
                    log = System.DateTime.Now.TimeOfDay.ToString();
                    log += " - RCP_LOTE/lote_Fechado retorno: ";
                    log = log + Schegaatividade[0].ToString() + ", ";
                    log += Schegaatividade[1].ToString();
                    common.Log(log);
                }
			}
			catch(Exception err)
            {
                // Swallows the exception, so a caller can tell failure apart only by the empty
                // first element.
                log = System.DateTime.Now.TimeOfDay.ToString();
                log += " - RCP_LOTE/lote_Fechado erro: ";
                log += err.Message.ToString();
                common.Log(log);
            }
			return Schegaatividade;
		}
		/// <summary>
		/// A failure here is logged and rethrown, so the caller knows the header was not written.
		/// </summary>
		public void grava_Lote(decimal lote, decimal cod_for, decimal fatura, string SystemUser)
		{
			string log="";
			try
			{//CONECTA AO BANCO 
				OleDbConnection	OC_OLEDBConnection = new OleDbConnection(common.ConnectionString());
				OleDbCommand oCommand = new OleDbCommand();
				OC_OLEDBConnection.Open();
				try
				{
				oCommand.Connection = OC_OLEDBConnection;
				oCommand.CommandType = CommandType.StoredProcedure;
				//CRIA OS PARAMETROS NECESSARIOS
				oCommand.Parameters.Add("pUsuario", OleDbType.VarChar);
				// OleDb binds stored-procedure parameters by position, not by name, so this Add
				// order must match the argument order of GRAVA_CAPA_LOTE.
				oCommand.Parameters.Add("pAtividade", OleDbType.Numeric);
				oCommand.Parameters.Add("pVeic", OleDbType.VarChar);
				oCommand.Parameters.Add("pRecepcao", OleDbType.VarChar);
				oCommand.Parameters.Add("pFornec", OleDbType.Numeric);
				oCommand.Parameters.Add("pDigito", OleDbType.Numeric);
				oCommand.Parameters.Add("pPortaria", OleDbType.VarChar);
				oCommand.Parameters.Add("pFatura", OleDbType.Numeric);
				// The log line follows the parameter values in order but leaves out the lote
				// number; the blank entry stands for pVeic.
				log = System.DateTime.Now.TimeOfDay.ToString();
                log += " - RCP_LOTE/grava_Lote: ";
                log = log + SystemUser.ToString() + ", ";
                log += "       , ";
                log += "AA, ";
                log = log + common.GetCode(cod_for) + ", ";
                log = log + common.GetDigit(cod_for) + ", ";
                log += "D, ";
                log += fatura;
                common.Log(log);
				oCommand.Parameters["pUsuario"].Value = SystemUser;
				oCommand.Parameters["pAtividade"].Value = lote;
				// pVeic, pRecepcao and pPortaria always get fixed values (seven spaces, AA, D);
				// only user, lote, supplier and fatura vary per call.
				oCommand.Parameters["pVeic"].Value = "       ";
				oCommand.Parameters["pRecepcao"].Value = "AA";
				// cod_for is passed through common.GetCode and common.GetDigit to fill the two
				// separate numeric arguments pFornec and pDigito.
				oCommand.Parameters["pFornec"].Value = common.GetCode(cod_for);
				oCommand.Parameters["pDigito"].Value = common.GetDigit(cod_for);
				oCommand.Parameters["pPortaria"].Value = "D";
				oCommand.Parameters["pFatura"].Value = fatura;
				//EXECUTA A PROCEDURE
                oCommand.CommandText = "PC_RCP_RF_LOTE.GRAVA_CAPA_LOTE";
				oCommand.ExecuteNonQuery();
				}
				finally
				{
				oCommand.Dispose();
				OC_OLEDBConnection.Close();
				}
			}
			catch (Exception ex)
            {
                log = System.DateTime.Now.TimeOfDay.ToString();
                log += " - RCP_LOTE/grava_Lote erro: ";
                log += ex.Message.ToString();
                common.Log(log);
                // A bare throw keeps the original stack trace, so the caller sees where the
                // procedure call failed.
                throw;
            }
		}
		/// <summary>
		/// Validates one product against a lote and supplier through VALIDA_PROD and returns a
		/// 12-element array. Errors are logged and rethrown, and the finally block closes the
		/// connection even when the procedure fails.
		/// </summary>
		public object[] valida_Produto(decimal Cod_prod, decimal lote, decimal forn,decimal Store)
		{
			string log="";
			OleDbConnection oConnection = null;
			try
			{
				DataSet ds;
				try
				{
					Product pr = new Product();

					// Replaces the given code with the EAN from the first row returned by
					// Product.detProdutos for this store. If the lookup throws or finds no row,
					// the empty catch keeps the code as passed in.
					ds = pr.detProdutos(Cod_prod,Store);
					Cod_prod = Convert.ToDecimal(ds.Tables[0].Rows[0]["EAN"].ToString());
				}
				catch
				{
				}

				//CRIA OS COMANDOS QUE IRAO SE CONECTAR AO BANCO 
				OleDbCommand oCommand = new OleDbCommand();
				oConnection = new OleDbConnection(common.ConnectionString());
				oCommand.Connection = oConnection;
				// Inputs are added first and outputs after, because OleDb binds them by position
				// to VALIDA_PROD's arguments.
				oCommand.Parameters.Add("produto", OleDbType.Numeric);
				oCommand.Parameters.Add("lote", OleDbType.Numeric);
				oCommand.Parameters.Add("forn", OleDbType.Numeric);
				log = System.DateTime.Now.TimeOfDay.ToString();
				log += " - RCP_LOTE/valida_Produto: ";
				log = log + Cod_prod.ToString() + ", ";
				log = log + lote.ToString() + ", ";
				log += forn.ToString();
				common.Log(log);
				oCommand.Parameters["produto"].Value = Cod_prod;
				oCommand.Parameters["lote"].Value = lote;
				oCommand.Parameters["forn"].Value = forn;
				oCommand.CommandType = CommandType.StoredProcedure;
				//CRIA OS PARAMETROS OUTPUT, OS QUE VAO RETORNAR VALORES
				OleDbParameter pStatus = new OleDbParameter("status", OleDbType.VarChar, 260, ParameterDirection.Output, false, (byte)0, (byte)0, "status", DataRowVersion.Current, 0);
				oCommand.Parameters.Add(pStatus);
				OleDbParameter pDesc = new OleDbParameter("descricao", OleDbType.VarChar, 260, ParameterDirection.Output, false, (byte)0, (byte)0, "descricao", DataRowVersion.Current, 0);
				oCommand.Parameters.Add(pDesc);
				// Quantity, cost and discount outputs use precision 10 and scale 4; cod_produto,
				// tip_produto and qtd_embalagem use scale 0.
				OleDbParameter pQtd = new OleDbParameter("qtd_prod", OleDbType.Numeric, 10, ParameterDirection.Output, false, (byte)10, (byte)4, "qtd_prod", DataRowVersion.Current, 0);
				oCommand.Parameters.Add(pQtd);
				OleDbParameter pCus = new OleDbParameter("cus_prod", OleDbType.Numeric, 10, ParameterDirection.Output, false, (byte)10, (byte)4, "cus_prod", DataRowVersion.Current, 0);
				oCommand.Parameters.Add(pCus);
				OleDbParameter pDesc_prod = new OleDbParameter("desconto_prod", OleDbType.Numeric, 10, ParameterDirection.Output, false, (byte)10, (byte)4, "desconto_prod", DataRowVersion.Current, 0);
				oCommand.Parameters.Add(pDesc_prod);
				OleDbParameter pPer = new OleDbParameter("perecivel", OleDbType.VarChar, 260, ParameterDirection.Output, false, (byte)0, (byte)0, "perecivel", DataRowVersion.Current, 0);
				oCommand.Parameters.Add(pPer);
				OleDbParameter pVal = new OleDbParameter("validade", OleDbType.VarChar, 10, ParameterDirection.Output, false, (byte)0, (byte)0, "validade", DataRowVersion.Current, 0);
				oCommand.Parameters.Add(pVal);
				OleDbParameter pProd = new OleDbParameter("cod_produto", OleDbType.Numeric, 8, ParameterDirection.Output, false, (byte)8, (byte)0, "cod_produto", DataRowVersion.Current, 0);
				oCommand.Parameters.Add(pProd);
				OleDbParameter pTip = new OleDbParameter("tip_produto", OleDbType.Numeric, 10, ParameterDirection.Output, false, (byte)10, (byte)0, "tip_produto", DataRowVersion.Current, 0);
				oCommand.Parameters.Add(pTip);
				OleDbParameter pTip_emb = new OleDbParameter("tip_embalagem", OleDbType.VarChar, 10, ParameterDirection.Output, false, (byte)0, (byte)0, "tip_embalagem", DataRowVersion.Current, 0);
				oCommand.Parameters.Add(pTip_emb);
				OleDbParameter pqtd_emb = new OleDbParameter("qtd_embalagem", OleDbType.Numeric, 8, ParameterDirection.Output, false, (byte)8, (byte)0, "qtd_embalagem", DataRowVersion.Current, 0);
				oCommand.Parameters.Add(pqtd_emb);
				oCommand.CommandText = "PC_RCP_RF_LOTE.VALIDA_PROD";
				oConnection.Open();
				oCommand.ExecuteNonQuery();
				// Slots 0 to 8, 10 and 11 come from the procedure outputs. Slot 9 is the code
				// actually sent, as a string, so the caller can see whether the EAN replacement
				// took place.
				object[] ret = new object[12];
				ret[0] = pStatus.Value;
				ret[1] = pDesc.Value;
				ret[2] = pQtd.Value;
				ret[3] = pCus.Value;
				ret[4] = pDesc_prod.Value;
				ret[5] = pPer.Value;
				ret[6] = pVal.Value;
				ret[7] = pProd.Value;
				ret[8] = pTip.Value;
				ret[9] = Cod_prod.ToString();
				ret[10] = pTip_emb.Value;
				ret[11] = pqtd_emb.Value;
				// DBNull outputs become "" in the text slots 0, 1, 5 and 10, and the int 0 in
				// slots 2, 3, 4, 6, 7, 8 and 11. For example, a null cus_prod makes ret[3] equal
				// 0, and a null validade also becomes 0 even though it is declared as text.
				for(int i = 0 ; i < ret.Length ; i++)
					{
						if (ret[i].Equals(System.DBNull.Value))
						{
							if ((i == 0) || (i == 1) || (i == 5) || (i == 10)) ret[i] = "";
							if ((i == 2) || (i == 3) || (i == 4) || (i == 6) || 
								(i == 7) || (i == 8) || (i == 11)) ret[i] = 0;
						}
					}
                log = System.DateTime.Now.TimeOfDay.ToString();
                log += " - RCP_LOTE/valida_Produto retorno: ";
                string sAux = log;
				sAux = log + ret[0].ToString() +  ", ";
				sAux = sAux + ret[1].ToString() +  ", ";
				sAux = sAux + ret[2].ToString() +  ", ";
				sAux = sAux + ret[3].ToString() +  ", ";
				sAux = sAux + ret[4].ToString() +  ", ";
				sAux = sAux + ret[5].ToString() +  ", ";
				sAux = sAux + ret[6].ToString() +  ", ";
				sAux = sAux + ret[7].ToString() +  ", ";
				sAux = sAux + ret[7].ToString() +  ", ";
				sAux = sAux + ret[8].ToString() +  ", ";
				sAux = sAux + ret[9].ToString() +  ", ";
				log = sAux + ret[10].ToString() +  ", ";
				log += ret[11].ToString();
				common.Log(log);
				// The finally block closes the connection again; Close on an already closed
				// OleDbConnection does nothing.
				oCommand.Dispose();
				oConnection.Close();
				return ret;
			}
			catch (Exception ex)
            {
                log = System.DateTime.Now.TimeOfDay.ToString();
                log += " - RCP_LOTE/valida_Produto erro: ";
                log += ex.Message.ToString();
                common.Log(log);
                // throw ex rethrows the same exception object but restarts its stack trace at this
                // line.
                throw ex;
			}
			finally
			{
				if (oConnection != null) oConnection.Close();
			}
		}
		/// <summary>
		/// Writes one item of the lote through GRAVA_ITEM_LOTE with fourteen positional arguments.
		/// Supplier and product codes are each passed through common.GetCode and common.GetDigit to
		/// fill code and digit separately, and any failure is logged and rethrown.
		/// </summary>
		public void grava_item(string usuario, decimal lote, decimal fornecedor, decimal cod_produto, 
            decimal ean, decimal custo, decimal desconto, decimal tip_produto, decimal quantidade, 
            DateTime validade, string descricao, int qtde_embalagem)
		{
			string log="";
            
            try
			{
				//CONECTA AO BANCO 
				OleDbConnection	OC_OLEDBConnection = new OleDbConnection(common.ConnectionString());
				OleDbCommand oCommand = new OleDbCommand();
				OC_OLEDBConnection.Open();
				try
				{
				oCommand.Connection = OC_OLEDBConnection;
				oCommand.CommandType = CommandType.StoredProcedure;
				//CRIA OS PARAMETROS NECESSARIOS
				oCommand.Parameters.Add("pUsuario", OleDbType.VarChar);
				// These Adds must stay in the order of GRAVA_ITEM_LOTE's arguments, since OleDb
				// ignores the names when binding.
				oCommand.Parameters.Add("pAtividade", OleDbType.Decimal);
				oCommand.Parameters.Add("pCodForn", OleDbType.Decimal);
				oCommand.Parameters.Add("pDigForn", OleDbType.Decimal);
				oCommand.Parameters.Add("pCodProd", OleDbType.Decimal);
				oCommand.Parameters.Add("pDigProd", OleDbType.Decimal);
				oCommand.Parameters.Add("pEan", OleDbType.Decimal);
				oCommand.Parameters.Add("pDescricao", OleDbType.VarChar);
				oCommand.Parameters.Add("pCusto", OleDbType.Decimal);
				oCommand.Parameters.Add("pDesconto", OleDbType.Decimal);
				oCommand.Parameters.Add("pTipProduto", OleDbType.Decimal);
				oCommand.Parameters.Add("pQuantidade", OleDbType.Decimal);
                // Expiry goes as a number, not a date, in the form produced by
                // common.GetSOLRITRADate.
                oCommand.Parameters.Add("pValidade", OleDbType.Decimal);
                oCommand.Parameters.Add("pQtdEmbalagem", OleDbType.Decimal);
                
				log = System.DateTime.Now.TimeOfDay.ToString();
				log += " - RCP_LOTE/grava_item: ";
                log = log + "pUsuario - " + usuario.ToString() + ", ";
				log = log + "pAtividade - " + lote.ToString() + ", ";
				log = log + "pCodForn - " +  common.GetCode(fornecedor).ToString() + ", ";
				log = log + "pDigForn - " + common.GetDigit(fornecedor).ToString() + ", ";
				log = log + "pCodProd - " + common.GetCode(cod_produto).ToString() + ", ";
				log = log + "pDigProd - " + common.GetDigit(cod_produto).ToString() + ", ";
				log = log + "pEan - " + ean.ToString() + ", ";
				log = log + "pDescricao - " + descricao.ToString() + ", ";
				log = log + "pCusto - " + custo.ToString() + ", ";
				log = log + "pDesconto - " + desconto.ToString() + ", ";
				log = log + "pTipProduto - " + tip_produto.ToString() + ", ";
				log = log + "pQuantidade - " + quantidade.ToString() + ", ";
				// The same zero-or-converted expiry is computed twice, once for the log and once
				// for the parameter, so both must be changed together.
				log = log + "pValidade - " + Convert.ToString(validade.Equals(new DateTime(1, 1, 1)) ? 0 : common.GetSOLRITRADate(validade)) + ", ";
                log = log + "pQtdEmbalagem - " + qtde_embalagem.ToString();
                common.Log(log);
                oCommand.Parameters["pUsuario"].Value = usuario;
                oCommand.Parameters["pAtividade"].Value = lote;
				oCommand.Parameters["pCodForn"].Value = common.GetCode(fornecedor);
				oCommand.Parameters["pDigForn"].Value = common.GetDigit(fornecedor);
				oCommand.Parameters["pCodProd"].Value = common.GetCode(cod_produto);
				oCommand.Parameters["pDigProd"].Value = common.GetDigit(cod_produto);
				oCommand.Parameters["pEan"].Value = ean;
				oCommand.Parameters["pDescricao"].Value = descricao;
				// Cost and discount are passed as strings written with the current culture's
				// decimal separator, not as decimals. For example, 12.5 under a culture using a
				// comma becomes "12,5" before being assigned to the Decimal parameter.
				string custoS = custo.ToString().Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
				oCommand.Parameters["pCusto"].Value = custoS;
                string descontoS = desconto.ToString().Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
				oCommand.Parameters["pDesconto"].Value = descontoS;
				oCommand.Parameters["pTipProduto"].Value = tip_produto;
				oCommand.Parameters["pQuantidade"].Value = quantidade;
				// new DateTime(1, 1, 1) equals default(DateTime), so an unset expiry is sent as 0
				// instead of going through common.GetSOLRITRADate.
				oCommand.Parameters["pValidade"].Value = validade.Equals(new DateTime(1, 1, 1)) ? 0 : common.GetSOLRITRADate(validade);
                // qtde_embalagem is an int assigned to a Decimal parameter.
                oCommand.Parameters["pQtdEmbalagem"].Value = qtde_embalagem;
				//EXECUTA A PROCEDURE
                oCommand.CommandText = "PC_RCP_RF_LOTE.GRAVA_ITEM_LOTE";
				oCommand.ExecuteNonQuery();
				}
				finally
				{
				oCommand.Dispose();
				OC_OLEDBConnection.Close();
				}

			}
			catch (Exception ex)
            {
                log = System.DateTime.Now.TimeOfDay.ToString();
                log += " - RCP_LOTE/grava_item erro: ";
                log += ex.Message.ToString();
                common.Log(log);
                throw ex;
            }

      
            

        }
		/// <summary>
		/// Closes the lote through FECHA_LOTE with a single numeric argument. It does no status
		/// check of its own; lote_Fechado is the method here that detects FF and FC.
		/// </summary>
		public void fechaLote(decimal lote)
		{
			string log="";
			try
			{
				//CONECTA AO BANCO 
				OleDbConnection	OC_OLEDBConnection = new OleDbConnection(common.ConnectionString());
				OleDbCommand oCommand = new OleDbCommand();
				OC_OLEDBConnection.Open();
				try
				{
				oCommand.Connection = OC_OLEDBConnection;
				oCommand.CommandType = CommandType.StoredProcedure;
				oCommand.Parameters.Add("pLote", OleDbType.Numeric);
				oCommand.Parameters["pLote"].Value = lote;
				log = System.DateTime.Now.TimeOfDay.ToString();
                log += " - RCP_LOTE/fechaLote: ";
                log += lote.ToString();
                common.Log(log);
                oCommand.CommandText = "PC_RCP_RF_LOTE.FECHA_LOTE";
				oCommand.ExecuteNonQuery();
				}
				finally
				{
				oCommand.Dispose();
				OC_OLEDBConnection.Close();
				}

			}
			catch (Exception ex)
            {
                log = System.DateTime.Now.TimeOfDay.ToString();
                log += " - RCP_LOTE/fechaLote erro: ";
                log += ex.Message.ToString();
                common.Log(log);
                // Errors here are logged and rethrown, unlike in geraLote and
                // lote_Fechado, so the caller must handle them.
                throw ex;
            }
        }
        /// <summary>
        /// Records a damaged quantity through REGISTRA_AVARIA. When flag is 2, it first checks that
        /// damage already recorded plus this quantity does not exceed what was received for the
        /// product in this lote; other flag values skip the check.
        /// </summary>
        public void registraAvaria(decimal data_lote, decimal lote, decimal fornecedor, decimal cod_produto, decimal ean, decimal quantidade,decimal flag, string Descr)
        {
            string log = "";
            try
            {
                string sql = "";
                DataSet ds;
                DataSet oskdshk;
                decimal totqdt;
                if (flag==2)
                {
                    // With nvl and an aggregate that has no GROUP BY, the query returns one row,
                    // holding 0 when nothing matches. Each matching row contributes rit_qtd_rec
                    // multiplied by rit_emb_rec.
                    sql = " select nvl(sum(rit_qtd_rec*rit_emb_rec),0) ";
                    sql = sql + " FROM ag2recdt ";
                    sql = sql + " WHERE rit_cod_ativ = " + lote.ToString();
                    sql = sql + " and rit_cod_prod = " + cod_produto.ToString();
                    ds = common.ExecuteDataSet(sql);
                    if (ds.Tables[0].Rows.Count == 0)
                        throw (new Exception("Produto não recebido"));
                    sql = " select nvl(sum(vav_qtd_ava),0)  from ag2veiav ";
                    sql = sql + " where vav_item = " + cod_produto.ToString();
                    // The lote is compared as text padded with zeros to seven characters. For
                    // example, lote 1234 matches vav_veiculo '0001234'.
                    sql = sql + " and vav_veiculo = '" + lote.ToString().PadLeft(7, '0') + "'";
                    oskdshk = common.ExecuteDataSet(sql);
                    // For example, received rows summing to 10, 6 already recorded and quantity 5
                    // give 11, which exceeds 10 and throws. Quantity 4 gives exactly 10 and is
                    // accepted.
                    totqdt = Convert.ToDecimal(oskdshk.Tables[0].Rows[0][0].ToString()) + quantidade;
                    if (totqdt > Convert.ToDecimal(ds.Tables[0].Rows[0][0].ToString()))
                        throw (new Exception("Total Avaria maior que a quantidade recebida"));
                }
                // The check throws before this connection is opened, so a rejected quantity never
                // reaches the procedure.
                OleDbConnection OC_OLEDBConnection = new OleDbConnection(common.ConnectionString());
                OleDbCommand oCommand = new OleDbCommand();
                OC_OLEDBConnection.Open();
                try
                {
                oCommand.Connection = OC_OLEDBConnection;
                oCommand.CommandType = CommandType.StoredProcedure;
                // Positional binding again: pData through pDescr must match REGISTRA_AVARIA's
                // argument list in this order.
                oCommand.Parameters.Add("pData", OleDbType.Numeric);
                oCommand.Parameters.Add("pLote", OleDbType.Numeric);
                oCommand.Parameters.Add("pForn", OleDbType.Numeric);
                oCommand.Parameters.Add("pProd", OleDbType.Numeric);
                oCommand.Parameters.Add("pEan", OleDbType.Numeric);
                oCommand.Parameters.Add("pQtd", OleDbType.Numeric);
                oCommand.Parameters.Add("pFlag", OleDbType.Numeric);
                oCommand.Parameters.Add("pDescr", OleDbType.VarChar);
                log = System.DateTime.Now.TimeOfDay.ToString();
                log += " - RCP_LOTE/registraAvaria: ";
                log = log + data_lote.ToString() + ", ";
                log = log + lote.ToString() + ", ";
                log = log + fornecedor.ToString() + ", ";
                log = log + cod_produto.ToString() + ", ";
                log = log + ean.ToString() + ", ";
                log = log + quantidade.ToString() + ", ";
                log = log + flag.ToString() + ", ";
                log += Descr.ToString();
                common.Log(log);
                oCommand.Parameters["pData"].Value = data_lote;
                oCommand.Parameters["pLote"].Value = lote;
                oCommand.Parameters["pForn"].Value = fornecedor;
                oCommand.Parameters["pProd"].Value = cod_produto;
                oCommand.Parameters["pEan"].Value = ean;
                oCommand.Parameters["pQtd"].Value = quantidade;
                oCommand.Parameters["pFlag"].Value = flag;
                oCommand.Parameters["pDescr"].Value = Descr;
                oCommand.CommandText = "PC_RCP_RF_LOTE.REGISTRA_AVARIA";
                oCommand.ExecuteNonQuery();
                }
                finally
                {
                oCommand.Dispose();
                OC_OLEDBConnection.Close();
                }
            }
            catch (Exception ex)
            {
                log = System.DateTime.Now.TimeOfDay.ToString();
                log += " - RCP_LOTE/registraAvaria erro: ";
                log += ex.Message.ToString();
                common.Log(log);
                // Check failures and procedure errors both end here, so the check's own text, such
                // as the total-too-large message, reaches the caller as the exception message.
                throw ex;
            }
        }
	}
}

/*
 * Supports the checking of load items for one store and activity code: SelectCargas,
 * Lista_Divergencias, ValidaEAN, SelectProdutos and Qtd_Conferida build SQL text and run it
 * through common.ExecuteDataSet, while Gera_, Inicia_, Confirma_, Libera_ and Finaliza_Conferencia
 * call procedures of the pc_solritra_rf_exp package. Every procedure wrapper opens its own OleDb
 * connection, binds named inputs plus a 260-character output v_erro, and turns a non-blank v_erro
 * into an exception carrying that text. Finaliza_Conferencia chains into Lista_Divergencias, so
 * finishing a check and listing its 'DV' items happen in one call. The class keeps no state
 * between calls, and every failure is logged before it is rethrown.
 */
using System;
using System.Web;

using System.Data.OleDb;
using System.Data.SqlClient;
using System.Data;
using System.Text;

namespace SOLRITRA.QuaraRel.wsQuaraRel.DAL
{
    /// <summary>
    /// Processa a conferência dos itens da carga.
    /// </summary>
	public class Conferencia
	{
		/// <summary>
		/// Holds no state; each method builds its own command or connection, so one instance can
		/// serve any number of calls.
		/// </summary>
		public Conferencia()
		{
		}

        /// <summary>
        /// Lists the loads at one dock that are not in status 'FC', with each load's summed
        /// CIT_CONFIRMA. On any failure it logs the error and rethrows it.
        /// </summary>
        public DataSet SelectCargas(decimal pCliente, decimal pDoca)
        {
            // INICIO is logged on entry and FIM only on success, because the catch below rethrows
            // before reaching the FIM line.
            common.WriteSystemLog("Conferencia", "SelectCargas", "SelectCargas", "INICIO");

            StringBuilder Command = new StringBuilder();
            DataSet ds = new DataSet();

            try
            {
                Command.Append("SELECT CEX_COD_ATIV, ");
                Command.Append("CEX_QTD_ITENS, ");
                Command.Append("CEX_COD_OPER, ");
                Command.Append("CEX_STA_CONFER, ");
                Command.Append("CEX_NUM_DOCA, "); 
                Command.Append("CEX_CARGA, ");
                // The client column comes back with the text from DAC appended under the same
                // alias, while the GROUP BY below groups on the plain column.
                Command.Append("CEX_CLIENTE || DAC(CEX_CLIENTE) CEX_CLIENTE, ");  
                Command.Append("SUM(CIT_CONFIRMA) CIT_CONFIRMA ");
                // The two tables are joined through the store and activity-code conditions in the
                // WHERE clause, so one header row meets many detail rows, which the SUM folds back
                // into one row per load.
                Command.Append("FROM AG5CEXCP, AG5CEXDT ");    
                // Loads in status 'FC' are left out of the list.
                Command.Append("WHERE CEX_STA_CONFER <> 'FC' ");
                Command.Append("AND CEX_LOJA = CIT_LOJA ");
                Command.Append("AND CEX_COD_ATIV = CIT_COD_ATIV ");

                // A client of 0 drops this filter: pCliente 0 with pDoca 3 lists every load at
                // dock 3 that is not 'FC', whatever its client.
                if (pCliente != 0) Command.Append("AND CEX_CLIENTE = " + common.GetCode(pCliente).ToString() + " ");   

                Command.Append("AND CEX_NUM_DOCA = " + pDoca.ToString() + " ");
                // Every selected column except the SUM is grouped, which is what lets
                // SUM(CIT_CONFIRMA) yield one total per load.
                Command.Append("GROUP BY CEX_COD_ATIV, CEX_QTD_ITENS, "); 
                Command.Append("CEX_COD_OPER, CEX_STA_CONFER, CEX_NUM_DOCA, ");    
                Command.Append("CEX_CARGA, CEX_CLIENTE");                    

                ds = common.ExecuteDataSet(Command.ToString());
            }
            catch (Exception oExcep)
            {
                common.WriteSystemLog("Conferencia", "SelectCargas", "ERRO ***", oExcep.Message);
                throw (oExcep);
            }

            common.WriteSystemLog("Conferencia", "SelectCargas", "SelectCargas", "FIM");

            return ds;
        }

        /// <summary>
        /// Starts the check of activity pOrdem by calling proc_inicia_conferencia; nothing is
        /// returned, and success means only that the procedure left v_erro blank.
        /// </summary>
        public void Inicia_Conferencia(decimal pStore, string pSystemUser, decimal pOrdem)
        {
            common.WriteSystemLog("Conferencia", "Inicia_Conferencia", "Inicia_Conferencia", "INICIO: " + pStore + "; " + pSystemUser + "; " + pOrdem + ";");

            try
            {
                // The inner try/finally closes this connection and disposes the command even when
                // ExecuteNonQuery or the v_erro check throws.
                OleDbConnection nConn = new OleDbConnection(common.ConnectionString());
                OleDbCommand nCmd = new OleDbCommand();

                nConn.Open();
                try
                {

                nCmd.Connection = nConn;
                nCmd.CommandType = CommandType.StoredProcedure;
                // OleDbCommand binds parameters by position, so the order they are added in must
                // match the procedure's parameter list; the names serve only for the lookups that
                // set values.
                nCmd.Parameters.Add("p_filial", OleDbType.Numeric);
                nCmd.Parameters.Add("p_usuario", OleDbType.VarChar);
                nCmd.Parameters.Add("p_ordem", OleDbType.Numeric);
                // The store number goes through common.GetCode before binding, the same as in the
                // SQL built by the query methods.
                nCmd.Parameters["p_filial"].Value = common.GetCode(pStore);
                nCmd.Parameters["p_usuario"].Value = pSystemUser;
                nCmd.Parameters["p_ordem"].Value = pOrdem;
                nCmd.CommandType = CommandType.StoredProcedure;

                // Output strings need a declared size; up to 260 characters of p_status and v_erro
                // can come back.
                OleDbParameter par_status = new OleDbParameter("p_status", OleDbType.VarChar, 260, ParameterDirection.Output, false, 0, 0, "p_status", DataRowVersion.Current, 0);
                nCmd.Parameters.Add(par_status);

                OleDbParameter par_erro = new OleDbParameter("v_erro", OleDbType.VarChar, 260, ParameterDirection.Output, false, 0, 0, "v_erro", DataRowVersion.Current, 0);
                nCmd.Parameters.Add(par_erro);

                nCmd.CommandText = "pc_solritra_rf_exp.proc_inicia_conferencia";
                // num is the count ExecuteNonQuery reports and is used only in the log line below.
                int num = nCmd.ExecuteNonQuery();

                // ExecuteNonQuery has already filled the output parameters, so their values stay
                // readable after the connection closes here.
                nCmd.Dispose();
                nConn.Close();

                common.WriteSystemLog("Conferencia", "Inicia_Conferencia", "WARNING ***", "PC_SOLRITRA_RF_EXP.PROC_INICIA_CONFERENCIA:" + num + ";"); 

                // A blank or whitespace-only v_erro means success, and a DBNull output also reads
                // as empty text; any other text is logged and thrown as the message of a plain
                // Exception.
                if (!par_erro.Value.ToString().Trim().Equals(""))
                {
                    common.WriteSystemLog("Conferencia", "Inicia_Conferencia", "WARNING ***", par_erro.Value.ToString() + ";"); 
                    throw new Exception(par_erro.Value.ToString());
                }
                }
                finally
                {
                    nCmd.Dispose();
                    nConn.Close();
                }
            }
            catch (Exception oExcep)
            {
                // A procedure error reaches this catch too, so it is logged once as WARNING above
                // and again here before being rethrown.
                common.WriteSystemLog("Conferencia", "Inicia_Conferencia", "ERRO ***", oExcep.Message + ";"); 
                throw (oExcep);
            }

            common.WriteSystemLog("Conferencia", "Inicia_Conferencia", "Inicia_Conferencia", "FIM"); 
        }

        /// <summary>
        /// Lists the items of activity pOrdem in the given store whose CIT_STA_CONFER is 'DV', with
        /// product description, EAN, lot, validity and quantities; no matches give a table with
        /// zero rows, not an error.
        /// </summary>
        public DataSet Lista_Divergencias(decimal pStore, string pSystemUser, decimal pOrdem)
        {
            common.WriteSystemLog("Conferencia", "Lista_Divergencias", "Lista_Divergencias", "INICIO"); 

            StringBuilder Command = new StringBuilder();
            DataSet ds = new DataSet();

            try
            {
                Command.Append("SELECT CIT_QTD_FAT, ");
                Command.Append("CIT_QTD_CNF1, ");
                Command.Append("CIT_QTD_CNF2, ");
                Command.Append("CIT_COD_ATIV, ");
                // The product code is returned as the item code with GIT_DIGITO appended as text.
                Command.Append("(GIT_COD_ITEM || GIT_DIGITO) COD_PROD, ");
                Command.Append("GIT_DESCRICAO, ");
                Command.Append("CIT_LOTE, ");
                Command.Append("CIT_VALIDADE, ");
                Command.Append("GIT_CODIGO_EAN13 EAN, ");
                Command.Append("GIT_COD_FOR, CIT_EMB_FAT, ");
                Command.Append("GIT_TPO_EMB_TRANSF ");
                Command.Append("FROM AG5CEXDT, AA3CITEM ");
                Command.Append("WHERE CIT_LOJA = " + common.GetCode(pStore) + " ");
                // Joins each detail row to its product row by item code, which is where the GIT_
                // columns come from.
                Command.Append("AND CIT_COD_PROD = GIT_COD_ITEM ");
                Command.Append("AND CIT_COD_ATIV = " + pOrdem + " ");
                Command.Append("AND CIT_STA_CONFER = 'DV'");

                ds = common.ExecuteDataSet(Command.ToString());
            }
            catch (Exception oExcep)
            {
                common.WriteSystemLog("Conferencia", "Lista_Divergencias", "ERRO ***", oExcep.Message + ";"); 
                throw (oExcep);
            }

            common.WriteSystemLog("Conferencia", "Lista_Divergencias", "Lista_Divergencias", "FIM"); 

            return ds;
        }

        /// <summary>
        /// Finishes the check of activity pOrdem through proc_finaliza_conferencia and then returns
        /// the items still in 'DV' status, so the caller learns in one call what remains divergent.
        /// </summary>
        public DataSet Finaliza_Conferencia(decimal pStore, string pSystemUser, decimal pOrdem)
        {
            common.WriteSystemLog("Conferencia", "Finaliza_Conferencia", "Finaliza_Conferencia", "INICIO: " + pStore + "; " + pSystemUser + "; " + pOrdem + ";");

            try
            {
                OleDbConnection nConn = new OleDbConnection(common.ConnectionString());
                OleDbCommand nCmd = new OleDbCommand();

                nConn.Open();
                try
                {

                nCmd.Connection = nConn;
                nCmd.CommandType = CommandType.StoredProcedure;
                nCmd.Parameters.Add("p_filial", OleDbType.Numeric);
                nCmd.Parameters.Add("p_usuario", OleDbType.VarChar);
                nCmd.Parameters.Add("p_ordem", OleDbType.Numeric);
                nCmd.Parameters["p_filial"].Value = common.GetCode(pStore);
                nCmd.Parameters["p_usuario"].Value = pSystemUser;
                nCmd.Parameters["p_ordem"].Value = pOrdem;
                nCmd.CommandType = CommandType.StoredProcedure;

                OleDbParameter par_erro = new OleDbParameter("v_erro", OleDbType.VarChar, 260, ParameterDirection.Output, false, 0, 0, "v_erro", DataRowVersion.Current, 0);
                nCmd.Parameters.Add(par_erro);

                nCmd.CommandText = "pc_solritra_rf_exp.proc_finaliza_conferencia";
                int num = nCmd.ExecuteNonQuery();

                nCmd.Dispose();
                nConn.Close();

                common.WriteSystemLog("Conferencia", "Finaliza_Conferencia", "WARNING ***", "PC_SOLRITRA_RF_EXP.PROC_FINALIZA_CONFERENCIA:" + num + ";");

                // The procedure's error text is trimmed for the log but thrown untrimmed.
                if (!par_erro.Value.ToString().Trim().Equals(""))
                {
                    common.WriteSystemLog("Conferencia", "Finaliza_Conferencia", "WARNING ***", par_erro.Value.ToString().Trim() + ";");
                    throw new Exception(par_erro.Value.ToString());
                }
                }
                finally
                {
                    nCmd.Dispose();
                    nConn.Close();
                }
            }
            catch (Exception oExcep)
            {
                common.WriteSystemLog("Conferencia", "Finaliza_Conferencia", "ERRO ***", oExcep.Message + ";");
                throw (oExcep);
            }

            common.WriteSystemLog("Conferencia", "Finaliza_Conferencia", "Finaliza_Conferencia", "FIM");

            // Reached only when the procedure left v_erro blank; the listing opens its own query
            // after this connection is closed, and a failure there is logged and rethrown by
            // Lista_Divergencias, not by this method.
            return (this.Lista_Divergencias(pStore, pSystemUser, pOrdem));
        }

        /// <summary>
        /// Records a counted product for activity pOrdem through proc_confirma_conferencia: box and
        /// unit quantities, lot, previous lot and validity.
        /// </summary>
        public void Confirma_Conferencia(decimal pStore, string pSystemUser, decimal pOrdem, decimal pProduto,
                                    decimal pQuantidadeCaixa, decimal pQuantidadeUnidade, string pLote, string pLoteAnterior, int pValidade)
        {
            common.WriteSystemLog("Conferencia", "Confirma_Conferencia", "Confirma_Conferencia", "INICIO: " + pStore + "; " + pSystemUser + "; " + pOrdem + "; " + pProduto + "; " + pQuantidadeCaixa + "; " + pQuantidadeUnidade + "; " + pLote + "; " + pLoteAnterior + "; " + pValidade + ";"); 
            
            try
            {
                OleDbConnection nConn = new OleDbConnection(common.ConnectionString());
                OleDbCommand nCmd = new OleDbCommand();

                nConn.Open();
                try
                {

                nCmd.Connection = nConn;
                nCmd.CommandType = CommandType.StoredProcedure;
                nCmd.Parameters.Add("p_filial", OleDbType.Numeric);
                nCmd.Parameters.Add("p_usuario", OleDbType.VarChar);
                nCmd.Parameters.Add("p_ordem", OleDbType.Numeric);
                nCmd.Parameters.Add("p_produto", OleDbType.Numeric);
                nCmd.Parameters.Add("p_codlote", OleDbType.VarChar);
                nCmd.Parameters.Add("p_codloteant", OleDbType.VarChar);
                nCmd.Parameters.Add("p_validade", OleDbType.Numeric);
                nCmd.Parameters.Add("p_qtdecx", OleDbType.Numeric);
                nCmd.Parameters.Add("p_qtdeun", OleDbType.Numeric);
                nCmd.Parameters["p_filial"].Value = common.GetCode(pStore);
                nCmd.Parameters["p_usuario"].Value = pSystemUser;
                nCmd.Parameters["p_ordem"].Value = pOrdem;
                // The product number goes through common.GetCode like the store number, while the
                // order and quantities are bound unchanged.
                nCmd.Parameters["p_produto"].Value = common.GetCode(pProduto);
                // Both lot codes are right-padded with spaces to 15 characters: "L123" is sent as
                // "L123" followed by 11 spaces, while a code longer than 15 passes unchanged,
                // since PadRight never truncates. A null lot throws here, and the outer catch logs
                // and rethrows it.
                nCmd.Parameters["p_codlote"].Value = pLote.PadRight(15, ' ');
                nCmd.Parameters["p_codloteant"].Value = pLoteAnterior.PadRight(15, ' ');
                nCmd.Parameters["p_validade"].Value = pValidade;
                nCmd.Parameters["p_qtdecx"].Value = pQuantidadeCaixa;
                nCmd.Parameters["p_qtdeun"].Value = pQuantidadeUnidade;

                nCmd.CommandType = CommandType.StoredProcedure;

                OleDbParameter par_erro = new OleDbParameter("v_erro", OleDbType.VarChar, 260, ParameterDirection.Output, false, 0, 0, "v_erro", DataRowVersion.Current, 0);
                nCmd.Parameters.Add(par_erro);

                nCmd.CommandText = "pc_solritra_rf_exp.proc_confirma_conferencia";
                int num = nCmd.ExecuteNonQuery();

                nCmd.Dispose();
                nConn.Close();

                common.WriteSystemLog("Conferencia", "Confirma_Conferencia", "WARNING ***", "PC_SOLRITRA_RF_EXP.PROC_CONFIRMA_CONFERENCIA:" + num + ";");

                if (!par_erro.Value.ToString().Trim().Equals(""))
                {
                    common.WriteSystemLog("Conferencia", "Confirma_Conferencia", "WARNING ***", par_erro.Value.ToString().Trim() + ";");
                    throw new Exception(par_erro.Value.ToString());
                }
                }
                finally
                {
                    nCmd.Dispose();
                    nConn.Close();
                }

            }
            catch (Exception oExcep)
            {
                common.WriteSystemLog("Conferencia", "Confirma_Conferencia", "ERRO ***", oExcep.Message + ";");
                throw (oExcep);
            }

            common.WriteSystemLog("Conferencia", "Confirma_Conferencia", "Confirma_Conferencia", "FIM");
        }

        /// <summary>
        /// Calls proc_libera_conferencia for one product of activity pOrdem, with the store and
        /// product passed through common.GetCode; any text in v_erro becomes an exception.
        /// </summary>
        public void Libera_Conferencia(decimal pStore, string pSystemUser, decimal pOrdem, decimal pProduto)
        {
            common.WriteSystemLog("Conferencia", "Libera_Conferencia", "Libera_Conferencia", "INICIO: " + pStore + "; " + pSystemUser + "; " + pOrdem + "; " + pProduto + ";"); 
            
            try
            {
                OleDbConnection nConn = new OleDbConnection(common.ConnectionString());
                OleDbCommand nCmd = new OleDbCommand();

                nConn.Open();
                try
                {

                nCmd.Connection = nConn;
                nCmd.CommandType = CommandType.StoredProcedure;
                nCmd.Parameters.Add("p_filial", OleDbType.Numeric);
                nCmd.Parameters.Add("p_usuario", OleDbType.VarChar);
                nCmd.Parameters.Add("p_ordem", OleDbType.Numeric);
                nCmd.Parameters.Add("p_produto", OleDbType.Numeric);
                nCmd.Parameters["p_filial"].Value = common.GetCode(pStore);
                nCmd.Parameters["p_usuario"].Value = pSystemUser;
                nCmd.Parameters["p_ordem"].Value = pOrdem;
                nCmd.Parameters["p_produto"].Value = common.GetCode(pProduto);
                nCmd.CommandType = CommandType.StoredProcedure;

                OleDbParameter par_erro = new OleDbParameter("v_erro", OleDbType.VarChar, 260, ParameterDirection.Output, false, 0, 0, "v_erro", DataRowVersion.Current, 0);
                nCmd.Parameters.Add(par_erro);

                nCmd.CommandText = "pc_solritra_rf_exp.proc_libera_conferencia";
                int num = nCmd.ExecuteNonQuery();

                nCmd.Dispose();
                nConn.Close();

                common.WriteSystemLog("Conferencia", "Libera_Conferencia", "WARNING ***", "PC_SOLRITRA_RF_EXP.PROC_LIBERA_CONFERENCIA:" + num + ";");

                if (!par_erro.Value.ToString().Trim().Equals(""))
                {
                    common.WriteSystemLog("Conferencia", "Libera_Conferencia", "WARNING ***", par_erro.Value.ToString().Trim() + ";");
                    throw new Exception(par_erro.Value.ToString());
                }
                }
                finally
                {
                    nCmd.Dispose();
                    nConn.Close();
                }
            }
            catch (Exception oExcep)
            {
                common.WriteSystemLog("Conferencia", "Libera_Conferencia", "ERRO ***", oExcep.Message + ";");                    
                throw (oExcep);
            }

            common.WriteSystemLog("Conferencia", "Libera_Conferencia", "Libera_Conferencia", "FIM");
        }


        /// <summary>
        /// Checks that a scanned EAN belongs to activity CodAtiv in the store. Product.detProdutos
        /// first resolves the EAN to a COD_ITEM, and that code is then looked up among the
        /// activity's detail rows. It returns the matching rows, or throws when none match.
        /// </summary>
        public DataSet ValidaEAN(decimal EAN, decimal CodAtiv, decimal Store)
        {
            string log;
            try
            {
                string Command = "";

                Product oProduto = new Product();
                DataSet dsProduto = new DataSet();

                // If detProdutos yields no rows, reading Rows[0] below throws, and the catch logs
                // and rethrows that exception instead of the "Item inválido" message.
                dsProduto = oProduto.detProdutos(EAN, Store);

                Command = "";
                Command += " SELECT EAN_COD_EAN EAN, EAN_COD_PRO_ALT as COD_PROD, GIT_DESCRICAO, cit_qtd_cnf1, cit_qtd_cnf2, CIT_LOTE, CIT_VALIDADE, GIT_COD_FOR, CIT_QTD_FAT, CIT_EMB_FAT, GIT_TPO_EMB_TRANSF ";
                Command += " FROM AA3CCEAN, AA3CITEM, ag5cexdt  ";
                Command += " WHERE  EAN_COD_PRO_ALT  = " + dsProduto.Tables[0].Rows[0]["COD_ITEM"].ToString();
                // The detail item code is the alternate product code with its last digit cut off:
                // an EAN_COD_PRO_ALT of 123456 matches CIT_COD_PROD 12345, the reverse of the
                // code-plus-digit form built in Lista_Divergencias.
                Command += " AND    CIT_COD_PROD     =   TRUNC(EAN_COD_PRO_ALT/10)  ";
                Command += " AND    CIT_COD_ATIV     = " + CodAtiv.ToString();
                Command += " AND    CIT_LOJA         = " + common.GetCode(Store);
                Command += " AND    CIT_COD_PROD     =   GIT_COD_ITEM ";

                log = "";
                log = System.DateTime.Now.TimeOfDay.ToString();
                log += " - LOG_EXPE/ValidaEAN: ";
                log += Command.ToString();
                // The full SQL text is logged before execution and the row count after it, so a
                // failing lookup can be traced from the log.
                common.Log(log, true);
                DataSet ds = common.ExecuteDataSet(Command);
                log = "";
                log = System.DateTime.Now.TimeOfDay.ToString();
                log += " - LOG_EXPE/ValidaEAN retorno: ";
                log += ds.Tables[0].Rows.Count.ToString();
                common.Log(log);

                // Zero rows means the product exists but has no detail row in this activity and
                // store; the exception text passes through the catch below unchanged to the
                // caller.
                if (ds.Tables[0].Rows.Count == 0)
                {
                    throw new Exception("Item inválido ou não pertence a Carga");
                }
                else
                {
                    return ds;
                }
            }
            catch (Exception oExcep)
            {
                log = "";
                log = System.DateTime.Now.TimeOfDay.ToString();
                log += " - LOG_EXPE/ValidaEAN erro: ";
                log += oExcep.Message.ToString();
                common.Log(log);
                throw (oExcep);
            }
        }

        /// <summary>
        /// Lists every item of activity CodAtiv in the store, whatever its check status, with
        /// billed and first-count quantities; unlike ValidaEAN, an empty result is returned rather
        /// than thrown.
        /// </summary>
        public DataSet SelectProdutos(decimal Store, decimal CodAtiv)
        {
            string log;
            try
            {
                string Command = "";

                Command += " SELECT cit_cod_prod || git_digito as CodProd, git_descricao, cit_sta_confer, git_codigo_ean13, git_referencia, CIT_QTD_CNF1, CIT_QTD_FAT ";
                Command += " FROM AG5CEXdt, aa3citem ";
                Command += " where  cit_loja     = " + common.GetCode(Store).ToString();
                Command += " and    cit_cod_ativ = " + CodAtiv.ToString();
                // Joins each detail row to its product row to get the digit, description, EAN and
                // reference.
                Command += " and   git_cod_item = cit_cod_prod ";

                log = "";
                log = System.DateTime.Now.TimeOfDay.ToString();
                log += " - LOG_EXPE/SelectProdutos: ";
                log += Command.ToString();
                common.Log(log, true);
                DataSet ds = common.ExecuteDataSet(Command);
                log = "";
                log = System.DateTime.Now.TimeOfDay.ToString();
                log += " - LOG_EXPE/SelectProdutos retorno: ";
                log += ds.Tables[0].Rows.Count.ToString();
                common.Log(log);

                return ds;
            }
            catch (Exception oExcep)
            {
                log = "";
                log = System.DateTime.Now.TimeOfDay.ToString();
                log += " - LOG_EXPE/SelectCargas erro: ";
                log += oExcep.Message.ToString();
                common.Log(log);
                throw (oExcep);
            }
        }


        /// <summary>
        /// Returns the total of cit_confirma for activity CodAtiv in the store. An aggregate
        /// without GROUP BY always yields exactly one row, whose value is NULL when no detail row
        /// matches, so the logged count is 1 in both cases.
        /// </summary>
        public DataSet Qtd_Conferida(decimal Store, decimal CodAtiv)
        {
            string log;
            try
            {
                string Command = "";

                Command += " SELECT sum(cit_confirma) cit_confirma";
                Command += " FROM AG5CEXdt ";
                Command += " where  cit_loja     = " + common.GetCode(Store).ToString();
                Command += " and    cit_cod_ativ = " + CodAtiv.ToString();

                log = "";
                log = System.DateTime.Now.TimeOfDay.ToString();
                log += " - LOG_EXPE/Qtd_Conferida: ";
                log += Command.ToString();
                common.Log(log, true);
                DataSet ds = common.ExecuteDataSet(Command);
                log = "";
                log = System.DateTime.Now.TimeOfDay.ToString();
                log += " - LOG_EXPE/Qtd_Conferida retorno: ";
                log += ds.Tables[0].Rows.Count.ToString();
                common.Log(log);

                return ds;
            }
            catch (Exception oExcep)
            {
                log = "";
                log = System.DateTime.Now.TimeOfDay.ToString();
                log += " - LOG_EXPE/Qtd_Conferida erro: ";
                log += oExcep.Message.ToString();
                common.Log(log);
                throw (oExcep);
            }
        }
        
        /// <summary>
        /// Creates a check through proc_gera_conferencia for a load, order, destination and pallet.
        /// Store and destination go through common.GetCode, while carga, pedido and palete are
        /// bound as given; any text in v_erro becomes an exception.
        /// </summary>
        public void Gera_Conferencia(decimal Store, string SystemUser, decimal carga, decimal pedido, decimal destino, decimal palete)
        {
            string log;
            try
            {
                OleDbConnection nConn = new OleDbConnection(common.ConnectionString());
                OleDbCommand nCmd = new OleDbCommand();

                nConn.Open();
                try
                {

                nCmd.Connection = nConn;
                nCmd.CommandType = CommandType.StoredProcedure;
                nCmd.Parameters.Add("p_filial",OleDbType.Numeric);
                nCmd.Parameters.Add("p_usuario",OleDbType.VarChar);
                nCmd.Parameters.Add("p_carga", OleDbType.Numeric);
                nCmd.Parameters.Add("p_pedido", OleDbType.Numeric);
                nCmd.Parameters.Add("p_destino", OleDbType.Numeric);
                nCmd.Parameters.Add("p_palete", OleDbType.Numeric);

                // Only the store code and user are logged before the call; a null SystemUser
                // throws here, and the outer catch logs and rethrows it before any procedure runs.
                log = "";
                log = System.DateTime.Now.TimeOfDay.ToString();
                log += " - LOG_EXPE/Gera_Conferencia: ";
                log += common.GetCode(Store).ToString() + ", ";
                log += SystemUser.ToString() + ", ";
                common.Log(log);

                nCmd.Parameters["p_filial"].Value = common.GetCode(Store);
                nCmd.Parameters["p_usuario"].Value = SystemUser;
                nCmd.Parameters["p_carga"].Value = carga;
                nCmd.Parameters["p_pedido"].Value = pedido;
                nCmd.Parameters["p_destino"].Value = common.GetCode(destino);
                nCmd.Parameters["p_palete"].Value = palete;
                nCmd.CommandType = CommandType.StoredProcedure;

                OleDbParameter par_erro = new OleDbParameter("v_erro", OleDbType.VarChar, 260, ParameterDirection.Output, false, 0, 0, "v_erro", DataRowVersion.Current, 0);
                nCmd.Parameters.Add(par_erro);
                nCmd.CommandText = "pc_solritra_rf_exp.proc_gera_conferencia";
                nCmd.ExecuteNonQuery();
                nCmd.Dispose();
                nConn.Close();

                // Unlike the other wrappers, no rows-affected count is logged here; only a
                // non-blank v_erro produces a log entry before it is thrown.
                if (!par_erro.Value.ToString().Trim().Equals(""))
                {
                    log = "";
                    log = System.DateTime.Now.TimeOfDay.ToString();
                    log += " - LOG_EXPE/Gera_Conferencia retorno erro: ";
                    log += par_erro.Value.ToString();
                    common.Log(log);
                    throw new Exception(par_erro.Value.ToString());
                }
                }
                finally
                {
                    nCmd.Dispose();
                    nConn.Close();
                }
            }
            catch (Exception oExcep)
            {
                log = "";
                log = System.DateTime.Now.TimeOfDay.ToString();
                log += " - LOG_EXPE/Gera_Conferencia erro: ";
                log += oExcep.Message.ToString();
                common.Log(log);
                throw (oExcep);
            }
		}
	}
}

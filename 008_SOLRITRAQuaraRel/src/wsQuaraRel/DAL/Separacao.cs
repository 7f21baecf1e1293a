/*
 * Drives the warehouse picking workflow against an Oracle database through OLE DB. Each method
 * either builds a SELECT and runs it through common.ExecuteDataSet, opens its own connection to
 * call a procedure in the pc_solritra_rf_mov package, or, in one case, reads a setting through
 * common.GetParameter. Most procedure calls follow one pattern: input parameters in order, output
 * parameters last, execute, close, then log and throw when the error output is not blank. Address
 * strings are split into five numeric parts by the common.getGalpao, getRua, getPredio, getNivel
 * and getApto helpers. The class keeps no state; the second SelectMovimentos overload is the one
 * place where a query chains into a procedure and then repeats the query.
 */
using System;
using System.Text;
using System.Data;
using System.Data.OleDb;

namespace SOLRITRA.QuaraRel.wsQuaraRel.DAL
{
    /// <summary>
    /// Has no fields. Every method creates and closes its own command and connection, so calls do
    /// not depend on one another.
    /// </summary>
    public class separacao
    {
        public separacao()
        {

        }

        /// <summary>
        /// Confirms one movement through proc_confirma_movimentacao. Both address strings are
        /// broken into their five parts, store and product go through common.GetCode, and every
        /// other argument is passed as given. The method returns normally only when the procedure
        /// leaves v_erro blank; any text in it becomes the message of the thrown exception.
        /// </summary>
        public void GravaMov(decimal pStore
            , string pSystemUser
            , decimal pCodigoMovimentacao
            , decimal pPalete
            , string pOrigem
            , decimal pDocaOrigem
            , string pEndDestino
            , decimal pDocaDestino
            , decimal pQtdeEmbalagem
            , decimal pQtdeUnidade
            , decimal pProduto
            , string pLote
            , decimal pValidade)
        {
            // Every argument is logged before any database work, so a failed call can be traced
            // back to its inputs.
            common.WriteSystemLog("Separacao", "GravaMov", "GravaMov", "INICIO: " + pStore + "; " + pSystemUser + "; " + pCodigoMovimentacao + "; " + pPalete + "; " + pOrigem + "; " + pDocaOrigem + "; " + pEndDestino + "; " + pDocaDestino + "; " + pQtdeEmbalagem + "; " + pQtdeUnidade + "; " + pProduto + "; " + pLote + "; " + pValidade + ";");

            // Declared outside the try so the finally block can close it even when Open or
            // ExecuteNonQuery throws. Calling Close on a connection that is already closed does
            // not raise an error, so the close after execution and the one in finally can both
            // run.
            OleDbConnection conn = null;
            try
            {
                OleDbCommand cmd = new OleDbCommand();
                conn = new OleDbConnection(common.ConnectionString());

                cmd.Connection = conn;
                cmd.CommandType = CommandType.StoredProcedure;

                // OLE DB binds parameters by position, not by name, so the order of these Add
                // calls must match the procedure's signature. The names only serve the indexer
                // lookups below. p_nivel_dstt is spelled the same way in both places, which is
                // what the lookup needs.
                cmd.Parameters.Add("p_filial", OleDbType.Numeric);
                cmd.Parameters.Add("p_usuario", OleDbType.VarChar);
                cmd.Parameters.Add("p_atividade", OleDbType.Numeric);
                cmd.Parameters.Add("p_paleteProd", OleDbType.Numeric);
                cmd.Parameters.Add("p_galpao_org", OleDbType.Numeric);
                cmd.Parameters.Add("p_rua_org", OleDbType.Numeric);
                cmd.Parameters.Add("p_predio_org", OleDbType.Numeric);
                cmd.Parameters.Add("p_nivel_org", OleDbType.Numeric);
                cmd.Parameters.Add("p_apto_org", OleDbType.Numeric);
                cmd.Parameters.Add("p_doca_org", OleDbType.Numeric);
                cmd.Parameters.Add("p_galpao_dst", OleDbType.Numeric);
                cmd.Parameters.Add("p_rua_dst", OleDbType.Numeric);
                cmd.Parameters.Add("p_predio_dst", OleDbType.Numeric);
                cmd.Parameters.Add("p_nivel_dstt", OleDbType.Numeric);
                cmd.Parameters.Add("p_apto_dst", OleDbType.Numeric);
                cmd.Parameters.Add("p_doca_dst", OleDbType.Numeric);
                cmd.Parameters.Add("p_codlote", OleDbType.VarChar);
                cmd.Parameters.Add("p_quantidade", OleDbType.Numeric);
                cmd.Parameters.Add("p_quantidadeun", OleDbType.Numeric);
                cmd.Parameters.Add("p_produto", OleDbType.Numeric);
                cmd.Parameters.Add("p_valid", OleDbType.Numeric);

                // Only store and product pass through common.GetCode. The activity, pallet, docks,
                // quantities, lot and validity are sent exactly as received.
                cmd.Parameters["p_filial"].Value = common.GetCode(pStore);
                cmd.Parameters["p_usuario"].Value = pSystemUser;
                cmd.Parameters["p_atividade"].Value = pCodigoMovimentacao;
                cmd.Parameters["p_paleteProd"].Value = pPalete;
                // The same pOrigem string is parsed five times, once for each address part. The
                // destination lines below repeat this with pEndDestino.
                cmd.Parameters["p_galpao_org"].Value = common.getGalpao(pOrigem);
                cmd.Parameters["p_rua_org"].Value = common.getRua(pOrigem);
                cmd.Parameters["p_predio_org"].Value = common.getPredio(pOrigem);
                cmd.Parameters["p_nivel_org"].Value = common.getNivel(pOrigem);
                cmd.Parameters["p_apto_org"].Value = common.getApto(pOrigem);
                cmd.Parameters["p_doca_org"].Value = pDocaOrigem;
                cmd.Parameters["p_galpao_dst"].Value = common.getGalpao(pEndDestino);
                cmd.Parameters["p_rua_dst"].Value = common.getRua(pEndDestino);
                cmd.Parameters["p_predio_dst"].Value = common.getPredio(pEndDestino);
                cmd.Parameters["p_nivel_dstt"].Value = common.getNivel(pEndDestino);
                cmd.Parameters["p_apto_dst"].Value = common.getApto(pEndDestino);
                cmd.Parameters["p_doca_dst"].Value = pDocaDestino;
                cmd.Parameters["p_codlote"].Value = pLote;
                cmd.Parameters["p_quantidade"].Value = pQtdeEmbalagem;
                cmd.Parameters["p_quantidadeun"].Value = pQtdeUnidade;
                cmd.Parameters["p_produto"].Value = common.GetCode(pProduto);
                cmd.Parameters["p_valid"].Value = pValidade;

                cmd.CommandType = CommandType.StoredProcedure;

                // Added after all inputs so it takes the last position. It holds up to 260
                // characters of error text written by the procedure.
                OleDbParameter output = new OleDbParameter("v_erro", OleDbType.VarChar, 260, ParameterDirection.Output, false, 0, 0, "v_erro", DataRowVersion.Current, 0);
                cmd.Parameters.Add(output);

                cmd.CommandText = "pc_solritra_rf_mov.proc_confirma_movimentacao";
                conn.Open();
                // The row count from ExecuteNonQuery is only written to the log and plays no part
                // in the outcome.
                int returnValue = cmd.ExecuteNonQuery();

                // Output parameter values are filled during execution, so output.Value can still
                // be read after the command is disposed and the connection is closed.
                cmd.Dispose();
                conn.Close();

                common.WriteSystemLog("Separacao", "GravaMov", "WARNING ***", "PC_SOLRITRA_RF_MOV.PROC_CONFIRMA_MOVIMENTACAO:" + returnValue.ToString() + ";");

                // Blank error text after Trim means success. Any other text, for example a
                // validation message from the procedure, is logged and thrown as the exception
                // message.
                if (!output.Value.ToString().Trim().Equals(""))
                {
                    common.WriteSystemLog("Separacao", "GravaMov", "ERRO ***", output.Value.ToString() + ";");
                    throw new Exception(output.Value.ToString());
                }
            }
            catch (Exception ex)
            {
                // Callers receive a plain Exception that carries only the message. The exception
                // thrown just above also passes through here, so the procedure's error text
                // appears twice in the log.
                common.WriteSystemLog("Separacao", "GravaMov", "ERRO ***", ex.Message + ";");
                throw new Exception(ex.Message);
            }
            finally
            {
                if (conn != null) conn.Close();
            }

            // Reached only when no exception was thrown.
            common.WriteSystemLog("Separacao", "GravaMov", "GravaMov", "FIM");
        }

        /// <summary>
        /// Returns the movements of one activity at one store together with item data, excluding
        /// rows whose status is 'FC'. DISTINCT removes repeated rows that the joins can produce.
        /// The sort order is origin street, building, level and apartment, followed by destination
        /// warehouse, street, building, level and apartment.
        /// </summary>
        public DataSet SelectMovimentos(decimal pStore, decimal pAtividade)
        {
            common.WriteSystemLog("Separacao", "SelectMovimentos", "SelectMovimentos", "INICIO");

            StringBuilder sqlComand = new StringBuilder();
            DataSet ds = new DataSet();

            try
            {
                // The comment-style hint asks the optimizer to read AG5MOVDT through index
                // IG5MOVDT1. It changes only the access path, not the rows returned.
                sqlComand.Append("SELECT DISTINCT /*+ INDEX(AG5MOVDT,IG5MOVDT1) */ MIT_TIP_MOVIM, ");
                sqlComand.Append("MIT_COD_ATIV, ");
                sqlComand.Append("MIT_PALLET_EAN, ");
                // Concatenates the item code and GIT_DIGITO as text. For example, item 1234 with
                // GIT_DIGITO 5 yields CODPRO '12345'.
                sqlComand.Append(" GIT_COD_ITEM || GIT_DIGITO AS CODPRO, ");
                sqlComand.Append("GIT_CODIGO_EAN13, ");
                sqlComand.Append("GIT_DESCRICAO, ");
                sqlComand.Append("MIT_QUANT_SOL, ");
                sqlComand.Append("MIT_UNID_SOL, ");
                sqlComand.Append("MIT_STA_MOVIM, ");
                sqlComand.Append("MIT_GALPAO_ORIG, ");
                sqlComand.Append("MIT_RUA_ORIG, ");
                sqlComand.Append("MIT_PREDIO_ORIG, ");
                sqlComand.Append("MIT_NIVEL_ORIG, ");
                sqlComand.Append("MIT_APTO_ORIG, ");
                sqlComand.Append("MIT_DOCA_ORIG, ");
                sqlComand.Append("MIT_GALPAO_DEST, ");
                sqlComand.Append("MIT_RUA_DEST, ");
                sqlComand.Append("MIT_PREDIO_DEST, ");
                sqlComand.Append("MIT_NIVEL_DEST, ");
                sqlComand.Append("MIT_APTO_DEST, ");
                sqlComand.Append("MIT_DOCA_DEST, ");
                sqlComand.Append("GIT_COD_FOR, ");
                // Prefers the value from the outer-joined DIX row and falls back to the item's own
                // transfer packaging. The alias keeps the original column name, so consumers read
                // the same column either way.
                sqlComand.Append("NVL(DIX_QTD_EMB, GIT_EMB_TRANSF) AS GIT_EMB_TRANSF, ");
                sqlComand.Append("NVL(DIX_TPO_EMB, GIT_TPO_EMB_TRANSF) AS GIT_TPO_EMB_TRANSF, ");
                sqlComand.Append("GIT_REFERENCIA, ");
                // The alias reuses the column name MIT_CLIENTE for the customer code extended with
                // the result of the database function DAC.
                sqlComand.Append("MIT_CLIENTE || DAC(MIT_CLIENTE) AS MIT_CLIENTE, ");
                // A null validity becomes 0, so consumers can convert the column without checking
                // for DBNull.
                sqlComand.Append("NVL(MIT_DT_VALID, 0) AS MIT_DT_VALID ");
                sqlComand.Append("FROM AG5MOVDT, AA3CITEM, AG5MOVCP, AG4CDFAT ");
                sqlComand.Append("WHERE GIT_COD_ITEM = MIT_COD_PROD ");
                // The (+) markers are Oracle outer joins that make AG4CDFAT optional against the
                // item/movement side.
                sqlComand.Append("AND MOV_MAPA = DIX_ROMANEIO(+) ");
                sqlComand.Append("AND MIT_COD_PROD = DIX_COD_ITEM(+) ");
                // Both values are written straight into the SQL text. The store goes through
                // GetCode, but the activity is used exactly as passed.
                sqlComand.Append("AND MOV_FILIAL = " + common.GetCode(pStore) + " ");
                sqlComand.Append("AND MOV_COD_ATIV = " + pAtividade.ToString() + " ");
                sqlComand.Append("AND MIT_FILIAL = MOV_FILIAL ");
                sqlComand.Append("AND MIT_COD_ATIV = MOV_COD_ATIV ");
                sqlComand.Append("AND MIT_STA_MOVIM NOT IN ('FC') ");
                sqlComand.Append("ORDER BY MIT_RUA_ORIG, ");
                sqlComand.Append("MIT_PREDIO_ORIG, ");
                sqlComand.Append("MIT_NIVEL_ORIG, ");
                sqlComand.Append("MIT_APTO_ORIG, ");
                sqlComand.Append("MIT_GALPAO_DEST, ");
                sqlComand.Append("MIT_RUA_DEST, ");
                sqlComand.Append("MIT_PREDIO_DEST, ");
                sqlComand.Append("MIT_NIVEL_DEST, ");
                sqlComand.Append("MIT_APTO_DEST");

                // Table 0 of the returned DataSet holds the result rows. An activity with no open
                // movements gives an empty table, not an exception.
                ds = common.ExecuteDataSet(sqlComand.ToString());
            }
            catch (Exception ex)
            {
                common.WriteSystemLog("Separacao", "SelectMovimentos", "ERRO ***", ex.Message);
                throw new Exception(ex.Message);
            }

            common.WriteSystemLog("Separacao", "SelectMovimentos", "SelectMovimentos", "FIM");

            return ds;
        }

        /// <summary>
        /// Returns the movements of the chosen activity. When none are found and the chosen
        /// activity is 0, it asks proc_inicia_movimentacao to start one for the user and queries
        /// again with the activity returned. For example, chosen 0, empty result, p_atividadeOut
        /// 4711 and blank v_erro lead to a second query for activity 4711. Unlike the other
        /// methods, failures here are logged and not rethrown.
        /// </summary>
        public DataSet SelectMovimentos(string pSystemUser, decimal pStore, decimal pAtividadeEscolhida)
        {
            common.WriteSystemLog("Separacao", "SelectMovimentos", "SelectMovimentos", "INICIO: " + pSystemUser + "; " + pStore + "; " + pAtividadeEscolhida + ";");

            DataSet ds = new DataSet();

            OleDbConnection conn = null;
            try
            {

                // A working copy, so the zero test below still sees the caller's choice while this
                // value may be replaced by the activity the procedure returns.
                decimal pAtividade = pAtividadeEscolhida;

                ds = SelectMovimentos(pStore, pAtividade);

                // The early return still runs the finally block, where conn is still null, but it
                // skips the closing "FIM" log line.
                if (ds.Tables[0].Rows.Count > 0)
                    return ds;
                else
                {
                    // Only activity 0 triggers the procedure. A nonzero activity with no rows
                    // falls through and is simply queried a second time with the same value.
                    if (pAtividadeEscolhida == 0)
                    {
                        OleDbCommand cmd = new OleDbCommand();
                        conn = new OleDbConnection(common.ConnectionString());

                        cmd.Connection = conn;
                        cmd.Parameters.Add("p_filial", OleDbType.Numeric);
                        cmd.Parameters.Add("p_usuario", OleDbType.VarChar);
                        cmd.Parameters.Add("p_paleteProd", OleDbType.Numeric);
                        cmd.Parameters.Add("p_atividadeIn", OleDbType.Numeric);
                        cmd.Parameters.Add("p_Modulo", OleDbType.VarChar);
                        cmd.Parameters.Add("p_tipoMovim", OleDbType.VarChar);

                        cmd.Parameters["p_filial"].Value = common.GetCode(pStore);
                        cmd.Parameters["p_usuario"].Value = pSystemUser;
                        // Pallet 0, module 'S' and movement type "CF" are fixed values. Only the
                        // store, user and chosen activity come from the caller.
                        cmd.Parameters["p_paleteProd"].Value = 0;
                        cmd.Parameters["p_atividadeIn"].Value = pAtividadeEscolhida;
                        cmd.Parameters["p_Modulo"].Value = 'S';
                        cmd.Parameters["p_tipoMovim"].Value = "CF";

                        cmd.CommandType = CommandType.StoredProcedure;

                        // Placed after the six inputs and before v_erro, because the procedure's
                        // outputs are bound by position like its inputs.
                        OleDbParameter atividadeOut = new OleDbParameter("p_atividadeOut", OleDbType.Numeric, 10, ParameterDirection.Output, false, 10, 0, "p_atividadeOut", DataRowVersion.Current, 0);
                        cmd.Parameters.Add(atividadeOut);

                        OleDbParameter output = new OleDbParameter("v_erro", OleDbType.VarChar, 260, ParameterDirection.Output, false, 0, 0, "v_erro", DataRowVersion.Current, 0);
                        cmd.Parameters.Add(output);

                        cmd.CommandText = "pc_solritra_rf_mov.proc_inicia_movimentacao";
                        conn.Open();
                        int returnValue = cmd.ExecuteNonQuery();

                        cmd.Dispose();
                        conn.Close();

                        common.WriteSystemLog("Separacao", "GravaMov", "WARNING ***", "PC_SOLRITRA_RF_MOV.PROC_CONFIRMA_MOVIMENTACAO:" + returnValue.ToString() + ";");

                        // The message "Atividade não encontrada 0" is accepted as a non-error
                        // meaning that no activity was started, so the query is repeated with 0.
                        // Only blank error text leads to reading p_atividadeOut.
                        if (output.Value.ToString().Trim().Equals("") || output.Value.ToString().Trim().Equals("Atividade não encontrada 0"))
                        {
                            if (output.Value.ToString().Trim().Equals("Atividade não encontrada 0"))
                                pAtividade = 0;
                            else
                                pAtividade = Convert.ToDecimal(atividadeOut.Value);
                        }
                        else
                        {
                            // Other error text is logged only. pAtividade keeps the chosen value
                            // 0, so the query below runs again with 0.
                            common.WriteSystemLog("Separacao", "SelectMovimentos", "ERRO ***", output.Value.ToString().Trim() + ";");
                        }
                    }
                    // Empties the first result before the variable is replaced by the new query's
                    // DataSet.
                    ds.Clear();
                    ds = SelectMovimentos(pStore, pAtividade);
                }

            }
            catch (Exception ex)
            {
                // The exception is swallowed, and ds holds whatever was last assigned. If the
                // first query failed, ds is the empty DataSet created above and has no tables.
                common.WriteSystemLog("Separacao", "GravaMov", "ERRO ***", ex.Message);
            }
            finally
            {
                if (conn != null) conn.Close();
            }

            common.WriteSystemLog("Separacao", "SelectMovimentos", "SelectMovimentos", "FIM");

            return ds;
        }

        /// <summary>
        /// Reads the store's setting from parameter group 3 under the key "AUTOPL" followed by the
        /// store code padded to four digits. For example, a GetCode result of 12 gives
        /// "AUTOPL0012". The method returns false only when the setting trims to exactly "N"; any
        /// other text, including "n" or an empty string, returns true.
        /// </summary>
        public bool Parametro_PalletpreDefinido(decimal pStore)
        {
            common.WriteSystemLog("Separacao", "Parametro_PalletpreDefinido", "Parametro_PalletpreDefinido", "INICIO");

            string strAutopl;
            string loja = common.GetCode(pStore).ToString();
            bool retorno = false;

            try
            {
                // Any failure inside GetParameter is turned into one fixed "not defined" message,
                // and the original error is discarded.
                strAutopl = common.GetParameter(3, "AUTOPL" + loja.PadLeft(4, '0'));
            }
            catch
            {
                common.WriteSystemLog("Separacao", "Parametro_PalletpreDefinido", "ERRO ***", "Parametro AUTOPLXXXX não definido;");
                throw new Exception("Parametro AUTOPLXXXX não definido");
            }

            if (strAutopl.Trim() == "N")
                retorno = false;
            else
                retorno = true;

            common.WriteSystemLog("Separacao", "Parametro_PalletpreDefinido", "Parametro_PalletpreDefinido", "FIM: " + retorno + ";");

            return retorno;
        }

        /// <summary>
        /// Obtains a new pallet number from proc_gera_pallet. The procedure takes no inputs and has
        /// no error-text output; its single output, nropalete, is the return value.
        /// </summary>
        public decimal Novo_Pallet()
        {
            common.WriteSystemLog("Separacao", "Novo_Pallet", "Novo_Pallet", "INICIO");

            decimal nroPallet;

            OleDbConnection conn = null;
            try
            {
                OleDbCommand cmd = new OleDbCommand();
                conn = new OleDbConnection(common.ConnectionString());
                cmd.Connection = conn;

                cmd.CommandType = CommandType.StoredProcedure;

                // The only parameter on this command, so it is bound to the procedure's first
                // argument.
                OleDbParameter output = new OleDbParameter("nropalete", OleDbType.Numeric, 10, ParameterDirection.Output, false, 0, 0, "nropalete", DataRowVersion.Current, 0);
                cmd.Parameters.Add(output);

                cmd.CommandText = "pc_solritra_rf_mov.proc_gera_pallet";
                conn.Open();
                int returnValue =cmd.ExecuteNonQuery();

                cmd.Dispose();
                conn.Close();

                common.WriteSystemLog("Separacao", "Novo_Pallet", "WARNING ***", "PC_SOLRITRA_RF_MOV.PROC_GERA_PALLET: " + returnValue + ";");

                // If the procedure leaves the output null, converting DBNull.Value to decimal
                // throws InvalidCastException, which the catch below rethrows as a plain
                // Exception.
                nroPallet = Convert.ToDecimal(output.Value);
            }
            catch (Exception ex)
            {
                common.WriteSystemLog("Separacao", "Novo_Pallet", "ERRO ***", "INICIO");
                throw new Exception(ex.Message);
            }
            finally
            {
                if (conn != null) conn.Close();
            }

            // nroPallet is always assigned here, because every path through the catch throws.
            common.WriteSystemLog("Separacao", "Novo_Pallet", "Novo_Pallet", "FIM: " + nroPallet + ";");

            return nroPallet;
        }

        /// <summary>
        /// Starts a manual collection through proc_gera_coleta_manual and returns the activity
        /// number it produces. Here the warehouse and street range arrive as plain numbers rather
        /// than as address strings. The destination client and pallet are passed unchanged, and
        /// pCrossdocking supplies p_tipo.
        /// </summary>
        public decimal Inicia_Coleta_Manual(decimal pStore
            , string pSystemUser
            , decimal pCarga
            , decimal pPedido
            , decimal pClienteDestino
            , decimal pNumeroPalete
            , decimal pGalpao
            , decimal pRuaInicio
            , decimal pRuaFim
            , string pCrossdocking)
        {
            common.WriteSystemLog("Separacao", "Inicia_Coleta_Manual", "Inicia_Coleta_Manual", "INICIO: "
                + pStore + "; "
                + pSystemUser + "; "
                + pCarga + "; "
                + pPedido + "; "
                + pClienteDestino + "; "
                + pNumeroPalete + "; "
                + pGalpao + "; "
                + pRuaInicio + "; "
                + pRuaFim + "; "
                + pCrossdocking + ";");

            decimal atividade;

            OleDbConnection conn = null;
            try
            {
                OleDbCommand cmd = new OleDbCommand();
                conn = new OleDbConnection(common.ConnectionString());

                cmd.Connection = conn;

                cmd.Parameters.Add("p_filial", OleDbType.Numeric);
                cmd.Parameters.Add("p_usuario", OleDbType.VarChar);
                cmd.Parameters.Add("p_carga", OleDbType.Numeric);
                cmd.Parameters.Add("p_pedido", OleDbType.Numeric);
                cmd.Parameters.Add("p_destino", OleDbType.Numeric);
                cmd.Parameters.Add("p_palete", OleDbType.Numeric);
                cmd.Parameters.Add("p_galpao", OleDbType.Numeric);
                cmd.Parameters.Add("p_ruai", OleDbType.Numeric);
                cmd.Parameters.Add("p_ruaf", OleDbType.Numeric);
                cmd.Parameters.Add("p_tipo", OleDbType.VarChar);

                // GetCode's result goes through a string to a decimal, so the parameter always
                // holds a decimal whatever type GetCode returns.
                cmd.Parameters["p_filial"].Value = Convert.ToDecimal(common.GetCode(pStore).ToString());
                // Each parameter value is also traced through common.Log, separate from the system
                // log entries.
                common.Log("Valor na p_filial = " + common.GetCode(pStore).ToString());
                // A null pSystemUser, or a null pCrossdocking below, throws NullReferenceException
                // at its ToString call before the connection opens. The catch then reports it like
                // any other failure.
                cmd.Parameters["p_usuario"].Value = pSystemUser.ToString();
                common.Log("Valor na p_usuario = " + pSystemUser.ToString());
                cmd.Parameters["p_carga"].Value = pCarga;
                common.Log("Valor na p_carga = " + pCarga.ToString());
                cmd.Parameters["p_pedido"].Value = pPedido;
                common.Log("Valor na p_pedido = " + pPedido.ToString());
                cmd.Parameters["p_destino"].Value = pClienteDestino;
                common.Log("Valor na p_destino = " + pClienteDestino.ToString());
                cmd.Parameters["p_palete"].Value = pNumeroPalete;
                common.Log("Valor na p_palete = " + pNumeroPalete.ToString());
                cmd.Parameters["p_galpao"].Value = pGalpao;
                common.Log("Valor na p_galpao = " + pGalpao.ToString());
                cmd.Parameters["p_ruai"].Value = pRuaInicio;
                common.Log("Valor na p_ruai = " + pRuaInicio.ToString());
                cmd.Parameters["p_ruaf"].Value = pRuaFim;
                common.Log("Valor na p_ruaf = " + pRuaFim.ToString());
                cmd.Parameters["p_tipo"].Value = pCrossdocking;
                common.Log("Valor na p_tipo = " + pCrossdocking.ToString());

                cmd.CommandType = CommandType.StoredProcedure;

                // Allows up to 20 digits with precision 10. It is bound after the ten inputs and
                // before p_erro.
                OleDbParameter atividadeOut = new OleDbParameter("p_atividade", OleDbType.Numeric, 20, ParameterDirection.Output, false, 10, 0, "p_atividade", DataRowVersion.Current, 0);
                cmd.Parameters.Add(atividadeOut);

                OleDbParameter output = new OleDbParameter("p_erro", OleDbType.VarChar, 256, ParameterDirection.Output, false, 0, 0, "p_erro", DataRowVersion.Current, 0);
                cmd.Parameters.Add(output);

                cmd.CommandText = "pc_solritra_rf_mov.proc_gera_coleta_manual";
                conn.Open();
                int returnValue = cmd.ExecuteNonQuery();

                cmd.Dispose();
                conn.Close();

                common.WriteSystemLog("Separacao", "Inicia_Coleta_Manual", "WARNING ***", "PC_SOLRITRA_RF_MOV.PROC_GERA_COLETA_MANUAL: " + returnValue + ";");

                if (!output.Value.ToString().Trim().Equals(""))
                {
                    common.WriteSystemLog("Separacao", "Inicia_Coleta_Manual", "WARNING ***", output.Value.ToString() + ";");
                    throw new Exception(output.Value.ToString());
                }

                // Read only after p_erro proved blank. The text is trimmed and parsed, and empty
                // text makes Convert.ToDecimal throw FormatException, which the catch rethrows.
                atividade = Convert.ToDecimal(atividadeOut.Value.ToString().Trim());
            }
            catch (Exception ex)
            {
                common.WriteSystemLog("Separacao", "Inicia_Coleta_Manual", "ERRO ***", ex.Message + ";");
                throw new Exception(ex.Message);
            }
            finally
            {
                if (conn != null) conn.Close();
            }

            common.WriteSystemLog("Separacao", "Inicia_Coleta_Manual", "Inicia_Coleta_Manual", "FIM: " + atividade.ToString() + ";");

            return atividade;
        }

        /// <summary>
        /// Closes a collection through proc_finaliza_coleta using the store code and activity. Any
        /// non-blank p_erro is logged and thrown, and the catch rethrows every failure as a plain
        /// Exception.
        /// </summary>
        public void Fecha_Coleta(decimal pStore, decimal pCodigoMovimentacao)
        {
            common.WriteSystemLog("Separacao", "Fecha_Coleta", "Fecha_Coleta", "INICIO: " + pStore + "; " + pCodigoMovimentacao + ";");

            OleDbConnection conn = null;
            try
            {
                OleDbCommand cmd = new OleDbCommand();
                conn = new OleDbConnection(common.ConnectionString());
                cmd.Connection = conn;

                // The fully qualified System.Data name refers to the same enum used elsewhere
                // through the using directive.
                cmd.CommandType = System.Data.CommandType.StoredProcedure;

                cmd.Parameters.Add("p_filial", OleDbType.Numeric);
                cmd.Parameters.Add("p_atividade", OleDbType.Numeric);

                cmd.Parameters["p_filial"].Value = common.GetCode(pStore);
                cmd.Parameters["p_atividade"].Value = pCodigoMovimentacao;
                
                OleDbParameter output = new OleDbParameter("p_erro", OleDbType.VarChar, 256, ParameterDirection.Output, false, 0, 0, "p_erro", DataRowVersion.Current, 0);
                cmd.Parameters.Add(output);

                cmd.CommandText = "pc_solritra_rf_mov.proc_finaliza_coleta";
                conn.Open();
                int returnValue = cmd.ExecuteNonQuery();

                cmd.Dispose();
                conn.Close();

                common.WriteSystemLog("Separacao", "Fecha_Coleta", "WARNING ***", "PC_SOLRITRA_RF_MOV.PROC_FINALIZA_COLETA: " + returnValue + ";");

                if (!output.Value.ToString().Trim().Equals(""))
                {
                    common.WriteSystemLog("Separacao", "Fecha_Coleta", "WARNING ***", output.Value.ToString().Trim() + ";");
                    throw new Exception(output.Value.ToString());
                }
            }
            catch (Exception ex)
            {
                common.WriteSystemLog("Separacao", "Fecha_Coleta", "ERRO ***", ex.Message + ";");
                throw new Exception(ex.Message);
            }
            finally
            {
                if (conn != null) conn.Close();
            }

            common.WriteSystemLog("Separacao", "Fecha_Coleta", "Fecha_Coleta", "FIM");
        }

        /// <summary>
        /// Lists PLN_NUMERO_1 for the store's AG1PICKL rows. The Store value is written into the
        /// SQL without GetCode, unlike the procedure calls in this class.
        /// </summary>
        public DataSet SelectCargas(decimal Store)
        {
            common.WriteSystemLog("Separacao", "SelectCargas", "SelectCargas", "INICIO");

            StringBuilder sqlComand = new StringBuilder();
            DataSet ds = new DataSet();

            try
            {
                sqlComand.Append("SELECT PLN_NUMERO_1 ");
                sqlComand.Append("FROM AG1PICKL ");
                sqlComand.Append("WHERE PLN_LOJA = " + Store.ToString() + " ");
                // Under SQL comparison rules a null PLN_FLAGS_5 does not satisfy <> 2, so such
                // rows are left out as well.
                sqlComand.Append("AND PLN_FLAGS_5 <> 2 ");

                ds = common.ExecuteDataSet(sqlComand.ToString());

            }
            catch (Exception ex)
            {
                common.WriteSystemLog("Separacao", "SelectCargas", "ERRO ***", ex.Message + ";");
                throw new Exception(ex.Message);
            }

            common.WriteSystemLog("Separacao", "SelectCargas", "SelectCargas", "FIM");

            return ds;
        }

        /// <summary>
        /// Lists the distinct clients, with their TIP_NOME_FANTASIA, on the store's AG1PICKL loads
        /// whose PLN_FLAGS_5 is not 2. A pCarga of 0 or less adds no load filter, so every
        /// qualifying load of the store is included.
        /// </summary>
        public DataSet SelectDestinos(decimal pStore, decimal pCarga)
        {
            common.WriteSystemLog("Separacao", "SelectDestinos", "SelectDestinos", "INICIO");

            StringBuilder sqlComand = new StringBuilder();
            DataSet ds = new DataSet();

            try
            {
                sqlComand.Append("SELECT DISTINCT GFX_CLIENTE, TIP_NOME_FANTASIA ");
                sqlComand.Append("FROM AG1PICKL, AG4CGFAT, AA2CTIPO ");
                sqlComand.Append("WHERE PLN_LOJA = " + pStore.ToString() + " ");
                sqlComand.Append("AND PLN_FLAGS_5 <> 2 ");
                if (pCarga > 0)
                    sqlComand.Append("AND PLN_NUMERO_1 = " + pCarga.ToString() + " ");
                sqlComand.Append("AND GFX_ROMANEIO = PLN_NUMERO_1 ");
                // TRUNC of the client divided by 10 drops its last digit; for example, 12345 gives
                // 1234. The AA2CTIPO row must match that code and a TIP_DIGITO equal to DAC of the
                // same code.
                sqlComand.Append("AND TIP_CODIGO = TRUNC(GFX_CLIENTE/10) ");
                sqlComand.Append("AND TIP_DIGITO = DAC(TRUNC(GFX_CLIENTE/10))");

                ds = common.ExecuteDataSet(sqlComand.ToString());
            }
            catch (Exception ex)
            {
                common.WriteSystemLog("Separacao", "SelectDestinos", "ERRO ***", ex.Message);
                throw new Exception(ex.Message);
            }

            common.WriteSystemLog("Separacao", "SelectDestinos", "SelectDestinos", "FIM");

            return ds;
        }

        /// <summary>
        /// Uses the same tables, joins and filters as SelectDestinos but returns GFX_PEDIDO with
        /// the name. Without DISTINCT, each matching AG4CGFAT row yields its own result row.
        /// </summary>
        public DataSet SelectPedidos(decimal pStore, decimal pCarga)
        {
            common.WriteSystemLog("Separacao", "SelectPedidos", "SelectPedidos", "INICIO");

            StringBuilder sqlComand = new StringBuilder();
            DataSet ds = new DataSet();

            try
            {
                sqlComand.Append("SELECT GFX_PEDIDO, TIP_NOME_FANTASIA ");
                sqlComand.Append("FROM AG1PICKL, AG4CGFAT, AA2CTIPO ");
                sqlComand.Append("WHERE PLN_LOJA = " + pStore.ToString() + " ");
                sqlComand.Append("AND PLN_FLAGS_5 <> 2 ");
                if (pCarga > 0)
                    sqlComand.Append("AND PLN_NUMERO_1 = " + pCarga.ToString() + " ");
                sqlComand.Append("AND GFX_ROMANEIO = PLN_NUMERO_1 ");
                sqlComand.Append("AND TIP_CODIGO = TRUNC(GFX_CLIENTE/10) ");
                sqlComand.Append("AND TIP_DIGITO = DAC(TRUNC(GFX_CLIENTE/10))");

                ds = common.ExecuteDataSet(sqlComand.ToString());
            }
            catch (Exception ex)
            {
                common.WriteSystemLog("Separacao", "SelectPedidos", "ERRO ***", ex.Message + ";");
                throw new Exception(ex.Message);
            }

            common.WriteSystemLog("Separacao", "SelectPedidos", "SelectPedidos", "FIM");

            return ds;
        }

        /// <summary>
        /// Checks an address first through proc_valida_endloja, then reads its AG3CEEST entry. The
        /// method accepts only type "7" and returns EES_COD_ENTIDADE as an int. An empty result or
        /// any other type throws, with its message logged.
        /// </summary>
        public int Seleciona_TipoEnd(decimal pStore, string pSystemUser, string pEndereco)
        {
            common.WriteSystemLog("Separacao", "Seleciona_TipoEnd", "Seleciona_TipoEnd", "INICIO: " + pStore + "; " + pSystemUser + "; " + pEndereco + ";");

            // Declared outside the try because ds is read again after the finally block to build
            // the return value.
            StringBuilder sqlComand = new StringBuilder();
            DataSet ds = new DataSet();

            OleDbConnection conn = null;
            try
            {
                OleDbCommand cmd = new OleDbCommand();
                conn = new OleDbConnection(common.ConnectionString());

                cmd.Connection = conn;
                cmd.CommandType = CommandType.StoredProcedure;

                cmd.Parameters.Add("p_filial", OleDbType.Numeric);
                cmd.Parameters.Add("p_usuario", OleDbType.VarChar);
                cmd.Parameters.Add("p_carga", OleDbType.Numeric);
                cmd.Parameters.Add("p_galpao", OleDbType.Numeric);
                cmd.Parameters.Add("p_rua", OleDbType.Numeric);
                cmd.Parameters.Add("p_predio", OleDbType.Numeric);
                cmd.Parameters.Add("p_nivel", OleDbType.Numeric);
                cmd.Parameters.Add("p_apt", OleDbType.Numeric);

                cmd.Parameters["p_filial"].Value = common.GetCode(pStore);
                cmd.Parameters["p_usuario"].Value = pSystemUser;
                // The load is always sent as 0. Only the store, user and the five address parts
                // vary.
                cmd.Parameters["p_carga"].Value = 0;
                cmd.Parameters["p_galpao"].Value = common.getGalpao(pEndereco);
                cmd.Parameters["p_rua"].Value = common.getRua(pEndereco);
                cmd.Parameters["p_predio"].Value = common.getPredio(pEndereco);
                cmd.Parameters["p_nivel"].Value = common.getNivel(pEndereco);
                cmd.Parameters["p_apt"].Value = common.getApto(pEndereco);

                OleDbParameter output = new OleDbParameter("v_Erro", OleDbType.VarChar, 256, ParameterDirection.Output, false, 0, 0, "v_Erro", DataRowVersion.Current, 0);
                cmd.Parameters.Add(output);

                cmd.CommandText = "pc_solritra_rf_mov.proc_valida_endloja";
                conn.Open();
                int returnValue = cmd.ExecuteNonQuery();

                cmd.Dispose();
                conn.Close();

                common.WriteSystemLog("Separacao", "Seleciona_TipoEnd", "WARNING ***", "PC_SOLRITRA_RF_MOV.PROC_VALIDA_ENDLOJA: " + returnValue + ";");

                if (!output.Value.ToString().Trim().Equals(""))
                {
                    common.WriteSystemLog("Separacao", "Seleciona_TipoEnd", "WARNING ***", output.Value.ToString().Trim() + ";");
                    throw new Exception(output.Value.ToString());
                }

                sqlComand.Append("SELECT EES_TIPO_ENDERECO_1, EES_COD_ENTIDADE ");
                sqlComand.Append("FROM AG3CEEST ");
                // The deposit compares against the raw pStore, while the procedure above received
                // common.GetCode(pStore).
                sqlComand.Append("WHERE EES_DEPOSITO = " + pStore.ToString() + " ");
                sqlComand.Append("AND EES_GALPAO = " + common.getGalpao(pEndereco).ToString() + " ");
                sqlComand.Append("AND EES_RUA = " + common.getRua(pEndereco).ToString() + " ");
                sqlComand.Append("AND EES_NRO = " + common.getPredio(pEndereco).ToString() + " ");
                // Level and apartment are joined as text into one number. For example, level 2 and
                // apartment 15 give EES_APT = 215.
                sqlComand.Append("AND EES_APT =  " + common.getNivel(pEndereco).ToString()
                    + common.getApto(pEndereco).ToString());

                ds = common.ExecuteDataSet(sqlComand.ToString());

                // A missing row stops the method here, so row 0 read later always exists.
                if (ds.Tables[0].Rows.Count == 0)
                    throw new Exception("Endereço Inválido.");
                // DataRow column lookup falls back to a case-insensitive match, so the lowercase
                // name finds EES_TIPO_ENDERECO_1. Only the text "7" passes.
                if (ds.Tables[0].Rows[0]["ees_tipo_endereco_1"].ToString() != "7")
                    throw new Exception("Este endereço não corresponde a um picking");
            }
            catch (Exception ex)
            {
                common.WriteSystemLog("Separacao", "Seleciona_TipoEnd", "ERRO ***", ex.Message + ";");
                throw new Exception(ex.Message);
            }
            finally
            {
                if (conn != null) conn.Close();
            }
            // Safe to index row 0 here because both checks above throw when there is no valid row.
            common.WriteSystemLog("Separacao", "Seleciona_TipoEnd", "Seleciona_TipoEnd", "FIM: " + Convert.ToInt32(ds.Tables[0].Rows[0]["ees_cod_entidade"].ToString()) + ";");
            return Convert.ToInt32(ds.Tables[0].Rows[0]["ees_cod_entidade"].ToString());
        }

        /// <summary>
        /// Validates a product for cross-docking separation. It first resolves the code through
        /// Product.detProdutos and then asks proc_valida_ProdCross for a quantity at the origin
        /// address. A quantity of 0 means the product is not part of the load. Otherwise the method
        /// returns the product's open movements in the chosen activity; if there are none, it
        /// reports the product as already separated.
        /// </summary>
        public DataSet ValidaProd_SepCross(string pSystemUser
            , decimal pStore
            , decimal pAtividadeEscolhida
            , decimal pCodigoProduto
            , string pEndOrigem)
        {
            common.WriteSystemLog("Separacao", "ValidaProd_SepCross", "ValidaProd_SepCross", "INICIO");

            StringBuilder sqlComand = new StringBuilder();
            DataSet ds = new DataSet();

            OleDbConnection conn = null;
            try
            {
                DataSet dsProduto = new DataSet();
                Product produto = new Product();
                // The first row's COD_ITEM replaces the caller's code for every later step. An
                // empty result ends the method with "Produto Inválido".
                dsProduto = produto.detProdutos(pCodigoProduto, pStore);

                if (dsProduto.Tables[0].Rows.Count > 0)
                    pCodigoProduto = Convert.ToDecimal(dsProduto.Tables[0].Rows[0]["COD_ITEM"].ToString());
                else
                    throw new Exception("Produto Inválido");

                // The activity is used unchanged; nothing in this method replaces it.
                decimal pAtividade = pAtividadeEscolhida;

                OleDbCommand cmd = new OleDbCommand();
                conn = new OleDbConnection(common.ConnectionString());

                cmd.Connection = conn;
                cmd.CommandType = CommandType.StoredProcedure;

                cmd.Parameters.Add("p_filial", OleDbType.Numeric);
                cmd.Parameters.Add("p_usuario", OleDbType.VarChar);
                cmd.Parameters.Add("p_carga", OleDbType.Numeric);
                cmd.Parameters.Add("p_galpao", OleDbType.Numeric);
                cmd.Parameters.Add("p_rua", OleDbType.Numeric);
                cmd.Parameters.Add("p_predio", OleDbType.Numeric);
                cmd.Parameters.Add("p_nivel", OleDbType.Numeric);
                cmd.Parameters.Add("p_apt", OleDbType.Numeric);
                cmd.Parameters.Add("p_produto", OleDbType.Numeric);

                cmd.Parameters["p_filial"].Value = common.GetCode(pStore);
                cmd.Parameters["p_usuario"].Value = pSystemUser;
                cmd.Parameters["p_carga"].Value = 0;
                cmd.Parameters["p_galpao"].Value = common.getGalpao(pEndOrigem);
                cmd.Parameters["p_rua"].Value = common.getRua(pEndOrigem);
                cmd.Parameters["p_predio"].Value = common.getPredio(pEndOrigem);
                cmd.Parameters["p_nivel"].Value = common.getNivel(pEndOrigem);
                cmd.Parameters["p_apt"].Value = common.getApto(pEndOrigem);
                cmd.Parameters["p_produto"].Value = common.GetCode(pCodigoProduto);

                // Despite its variable name, this parameter receives the procedure's p_quantidade
                // output, and the checks below treat it as a quantity.
                OleDbParameter atividadeOut = new OleDbParameter("p_quantidade", OleDbType.Numeric, 10, ParameterDirection.Output, false, 10, 0, "p_quantidade", DataRowVersion.Current, 0);
                cmd.Parameters.Add(atividadeOut);

                OleDbParameter output = new OleDbParameter("v_Erro", OleDbType.VarChar, 256, ParameterDirection.Output, false, 0, 0, "v_Erro", DataRowVersion.Current, 0);
                cmd.Parameters.Add(output);

                cmd.CommandText = "pc_solritra_rf_mov.proc_valida_ProdCross";
                conn.Open();
                int returnValue = cmd.ExecuteNonQuery();

                cmd.Dispose();
                conn.Close();

                common.WriteSystemLog("Separacao", "ValidaProd_SepCross", "WARNING ***", "PC_SOLRITRA_RF_MOV.PROC_VALIDA_PRODCROSS:" + returnValue.ToString() + ";");

                if (!output.Value.ToString().Trim().Equals(""))
                {
                    common.WriteSystemLog("Separacao", "ValidaProd_SepCross", "WARNING ***", output.Value.ToString().Trim() + ";");
                    throw new Exception(output.Value.ToString());
                }

                // Rejects the product before the query runs, so an empty query result later
                // implies a positive quantity.
                if (Convert.ToDecimal(atividadeOut.Value) == 0)
                    throw new Exception("Produto não pertencente à carga");

                // Compared with SelectMovimentos, this query has no DISTINCT, no outer join, no
                // NVL and no ORDER BY. It adds the GIT_EMB_FOR columns, returns MIT_DT_VALID raw
                // and possibly null, and is limited to a single product.
                sqlComand.Append("SELECT MIT_TIP_MOVIM, MIT_COD_ATIV, MIT_PALLET_EAN, ");
                sqlComand.Append("GIT_COD_ITEM || GIT_DIGITO AS CODPRO, GIT_CODIGO_EAN13, GIT_DESCRICAO, ");
                sqlComand.Append("MIT_QUANT_SOL, MIT_UNID_SOL, MIT_STA_MOVIM, MIT_GALPAO_ORIG, ");
                sqlComand.Append("MIT_RUA_ORIG, MIT_PREDIO_ORIG, MIT_NIVEL_ORIG, MIT_APTO_ORIG, ");
                sqlComand.Append("MIT_DOCA_ORIG, MIT_GALPAO_DEST, MIT_RUA_DEST, ");
                sqlComand.Append("MIT_PREDIO_DEST, MIT_NIVEL_DEST, MIT_APTO_DEST, ");
                sqlComand.Append("MIT_DOCA_DEST, GIT_COD_FOR, GIT_EMB_FOR, ");
                sqlComand.Append("GIT_TPO_EMB_FOR, GIT_EMB_TRANSF, GIT_TPO_EMB_TRANSF, MIT_DT_VALID ");
                sqlComand.Append("FROM AG5MOVDT, AA3CITEM, AG5MOVCP ");
                sqlComand.Append("WHERE GIT_COD_ITEM = MIT_COD_PROD ");
                sqlComand.Append("AND MOV_FILIAL = " + common.GetCode(pStore) + " ");
                sqlComand.Append("AND MOV_COD_ATIV = " + pAtividade.ToString() + " ");
                sqlComand.Append("AND MIT_COD_PROD = " + common.GetCode(pCodigoProduto) + " ");
                sqlComand.Append("AND MIT_FILIAL = MOV_FILIAL ");
                sqlComand.Append("AND MIT_COD_ATIV = MOV_COD_ATIV ");
                sqlComand.Append("AND MIT_STA_MOVIM NOT IN ('FC')");

                ds = common.ExecuteDataSet(sqlComand.ToString());

                // An empty result with a positive quantity means the product belongs to the load
                // but has no movement left outside status 'FC'.
                if (ds.Tables[0].Rows.Count <= 0)
                {
                    if (Convert.ToDecimal(atividadeOut.Value) > 0)
                        throw new Exception("Produto já separado.");
                    else if (Convert.ToDecimal(atividadeOut.Value) == 0)
                        throw new Exception("Produto não pertencente à carga.");
                }
            }
            catch (Exception ex)
            {
                common.WriteSystemLog("Separacao", "ValidaProd_SepCross", "ERRO ***", ex.Message + ";");
                throw new Exception(ex.Message);
            }
            finally
            {
                if (conn != null) conn.Close();
            }

            common.WriteSystemLog("Separacao", "ValidaProd_SepCross", "ValidaProd_SepCross", "FIM");

            return ds;
        }

        /// <summary>
        /// Opens a new pallet for a destination through proc_abre_novo_palete. Store and
        /// destination both pass through GetCode here, while pallet and activity are sent as given.
        /// Non-blank v_Erro text is logged and thrown.
        /// </summary>
        public void Abre_Novo_Pallet(decimal pStore, string pSystemUser, decimal pPalete, decimal pAtividade, decimal pDestino)
        {
            common.WriteSystemLog("Separacao", "Abre_Novo_Pallet", "Abre_Novo_Pallet", "INICIO: " + pStore + "; " + pSystemUser + "; " + pPalete + "; " + pAtividade + "; " + pDestino + ";");

            OleDbConnection conn = null;
            try
            {
                OleDbCommand cmd = new OleDbCommand();
                conn = new OleDbConnection(common.ConnectionString());

                cmd.Connection = conn;
                cmd.CommandType = CommandType.StoredProcedure;

                cmd.Parameters.Add("p_filial", OleDbType.Numeric);
                cmd.Parameters.Add("p_usuario", OleDbType.VarChar);
                cmd.Parameters.Add("p_destino", OleDbType.Numeric);
                cmd.Parameters.Add("p_palete", OleDbType.Numeric);
                cmd.Parameters.Add("p_atividade", OleDbType.Numeric);

                cmd.Parameters["p_filial"].Value = common.GetCode(pStore);
                cmd.Parameters["p_usuario"].Value = pSystemUser;
                cmd.Parameters["p_destino"].Value = common.GetCode(pDestino);
                cmd.Parameters["p_palete"].Value = pPalete;
                cmd.Parameters["p_atividade"].Value = pAtividade;

                OleDbParameter output = new OleDbParameter("v_Erro", OleDbType.VarChar, 256, ParameterDirection.Output, false, 0, 0, "v_Erro", DataRowVersion.Current, 0);
                cmd.Parameters.Add(output);

                cmd.CommandText = "pc_solritra_rf_mov.proc_abre_novo_palete";
                conn.Open();
                int returnValue = cmd.ExecuteNonQuery();

                cmd.Dispose();
                conn.Close();

                common.WriteSystemLog("Separacao", "ValidaProd_SepCross", "WARNING ***", "PC_SOLRITRA_RF_MOV.PROC_ABRE_NOVO_PALETE:" + returnValue + ";");

                if (!output.Value.ToString().Trim().Equals(""))
                {
                    common.WriteSystemLog("Separacao", "ValidaProd_SepCross", "WARNING ***", output.Value.ToString().Trim() + ";");
                    throw new Exception(output.Value.ToString());
                }


            }
            catch (Exception ex)
            {
                common.WriteSystemLog("Separacao", "Abre_Novo_Pallet", "ERRO ***", ex.Message + ";");
                throw new Exception(ex.Message);
            }
            finally
            {
                if (conn != null) conn.Close();
            }

            common.WriteSystemLog("Separacao", "Abre_Novo_Pallet", "Abre_Novo_Pallet", "FIM");

        }

        /// <summary>
        /// Returns the destination dock of an activity at a store. GROUP BY reduces the result to
        /// one row per dock, and without ORDER BY, an activity spanning several docks returns
        /// whichever group comes first.
        /// </summary>
        public int Seleciona_DocaDestino(decimal pStore, decimal pCodigoAtividade)
        {
            common.WriteSystemLog("Separacao", "Seleciona_DocaDestino", "Seleciona_DocaDestino", "INICIO");

            StringBuilder sqlComand = new StringBuilder();
            DataSet ds = new DataSet();

            try
            {
                sqlComand.Append("SELECT MIT_DOCA_DEST ");
                sqlComand.Append("FROM AG5MOVDT ");
                // The activity is written raw and the store through GetCode, matching the filters
                // in SelectMovimentos.
                sqlComand.Append("WHERE MIT_COD_ATIV = " + pCodigoAtividade.ToString() + " ");
                sqlComand.Append("AND MIT_FILIAL = " + common.GetCode(pStore) + " ");
                sqlComand.Append("GROUP BY MIT_DOCA_DEST ");

                ds = common.ExecuteDataSet(sqlComand.ToString());
            }
            catch (Exception ex)
            {
                common.WriteSystemLog("Separacao", "Seleciona_DocaDestino", "Seleciona_DocaDestino", "INICIO");
                throw new Exception(ex.Message);
            }

            // This line and the return sit outside the try. An empty result throws
            // IndexOutOfRangeException, and a null dock gives empty text that Convert.ToInt32
            // rejects with FormatException. Either error reaches the caller unwrapped.
            common.WriteSystemLog("Separacao", "Seleciona_DocaDestino", "Seleciona_DocaDestino", "FIM: " + ds.Tables[0].Rows[0][0].ToString() + ";");

            return Convert.ToInt32(ds.Tables[0].Rows[0][0].ToString());
        }
    }
}

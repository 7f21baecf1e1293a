/*
 * Backs an audit (inventory count) workflow against an Oracle-style database. It validates an
 * audit number, asks the PC_SOLRITRA_RF_AUD package for the next address to count, records each
 * captured count and closes the capture. Those procedure calls go through OleDb, and any text the
 * procedure leaves in P_ERRO is turned into an exception. Other methods read product, store,
 * section and price data with SQL built as strings and run through common.ExecuteDataSet. They
 * also fill placeholder arrays for dynamic label printing, write fixed-width shelf-label lines to
 * .etq files, and maintain the daily AG1AUDPR list of items to locate. Each method past the
 * constructor logs an INICIO entry and, on normal exit, a FIM entry through common.WriteSystemLog;
 * most log and rethrow failures, while NomeSecao, Etiquetas, ListaProdutoEstoque,
 * CarregaProdutoEstoque, ValidaCodigoBarra, AtualizaLocalizacao, ImprimirZebra and Parametros fall
 * back to a default result instead.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Configuration;
using System.Collections;
using SOLRITRAMobi.Print;


namespace SOLRITRA.QuaraRel.wsQuaraRel.DAL
{
    using wsQuaraRel = SOLRITRA.QuaraRel.wsQuaraRel;
    /// <summary>
    /// Declares no fields, so calls on one instance do not affect each other; connection strings,
    /// query execution, system parameters and logging all come from the common helper class.
    /// </summary>
    public class Auditoria
    {
        #region construtor

        /// <summary>
        /// Empty constructor; nothing needs to be prepared before any method is called.
        /// </summary>
        public Auditoria() { }

        /// <summary>
        /// Método que valida o numero importado pela de invetário
        /// </summary>
        /// <remarks>
        /// Paramtros devem ser iniciados com p
        /// </remarks>
        #endregion

        #region métodos
        #region validaAuditoria
        public string validaAuditoria(decimal pStore, decimal pNumeroAuditoria)
        {
            // Returns the description of an audit that exists for the given store and is still
            // below status 7, and throws when no such audit exists. The numbers are concatenated
            // into the SQL text, so they must format as plain numeric literals.
            common.WriteSystemLog("Auditoria", "validaAuditoria", "validaAuditoria", "INICIO: " + pStore + "; " + pNumeroAuditoria.ToString() + ";");

            string lDescricao;
            System.Text.StringBuilder lTexto;

            lDescricao = string.Empty;
            lTexto = new System.Text.StringBuilder();
            try
            {
                // For store 123 and audit 45 the text becomes SELECT * FROM AG3AUDIC WHERE
                // AUDC_DEPOSITO = 123 AND AUDC_CODIGO = 45 AND AUDC_STATUS < 7.
                lTexto.Append("SELECT * FROM AG3AUDIC ");
                lTexto.Append("WHERE AUDC_DEPOSITO = " + pStore.ToString() + " ");
                lTexto.Append("AND AUDC_CODIGO = " + pNumeroAuditoria.ToString() + " ");
                lTexto.Append("AND AUDC_STATUS < 7");
                DataSet lResult = common.ExecuteDataSet(lTexto.ToString());
                // An empty result is reported as an invalid audit number. This throw passes
                // through the catch below, so it is logged as ERRO before reaching the caller.
                if (lResult.Tables[0].Rows.Count == 0) throw new Exception("Número inválido de Auditoria");

                // When several rows match, only the first one supplies the description.
                lDescricao = lResult.Tables[0].Rows[0]["AUDC_DESCRICAO"].ToString();
            }
            catch (Exception ex)
            {
                common.WriteSystemLog("Auditoria", "validaAuditoria", "ERRO ***", ex.Message + ";");

                // On any failure the FIM entry is never written and the caller receives the
                // exception.
                throw ex;
            }

            common.WriteSystemLog("Auditoria", "validaAuditoria", "validaAuditoria", "FIM: " + lDescricao + ";");

            return lDescricao;
        }
        #endregion
        #region ProxEndereco
        /// <summary>
        /// Busca proximo endereço
        /// </summary>
        public object[] ProxEndereco(decimal pNumeroAuditoria, decimal pStore, decimal pLote, string pSystemUser)
        {
            // Calls PROC_PROXIMO_ENDERECO and returns its outputs as a 14-slot array in a fixed
            // order. That order is 0 sequence, 1 type, 2 product, 3 warehouse, 4 street, 5
            // building, 6 level, 7 apartment, 8 lot, 9 product code, 10 address type, 11 zone, 12
            // free flag and 13 random flag. Callers read the slots by position; validaEndAleatorio
            // reads 11, 12 and 13.
            common.WriteSystemLog("Auditoria", "ProxEndereco", "ProxEndereco", "INICIO: " + pNumeroAuditoria + "; " + pStore + "; " + pLote + "; " + pSystemUser + ";");

            object[] lObject;
            OleDbCommand lcommand;
            OleDbConnection lcon;

            // The array size must match the fourteen assignments below; adding an output means
            // enlarging it and keeping every caller's indexes in step.
            lObject = new object[14];

            try
            {
                lcommand = new OleDbCommand();
                // A new connection is built for each call and is closed in the inner finally
                // block.
                lcon = new OleDbConnection(common.ConnectionString());
                lcommand.Connection = lcon;
                // OleDb binds parameters by position rather than by name, so the order of these
                // Add calls must follow the procedure's parameter list: four inputs first, then
                // the outputs in the order they are added below.
                lcommand.Parameters.Add("P_LOJA", OleDbType.Numeric);
                lcommand.Parameters.Add("P_USUARIO", OleDbType.VarChar);
                lcommand.Parameters.Add("P_INVENT", OleDbType.Numeric);
                lcommand.Parameters.Add("P_LOTE", OleDbType.Numeric);

                lcommand.Parameters["P_LOJA"].Value = pStore;
                lcommand.Parameters["P_USUARIO"].Value = pSystemUser;
                lcommand.Parameters["P_INVENT"].Value = pNumeroAuditoria;
                lcommand.Parameters["P_LOTE"].Value = pLote;

                lcommand.CommandType = CommandType.StoredProcedure;

                // The constructor arguments are name, type, size, direction, nullability,
                // precision, scale, source column, row version and initial value. Here the output
                // is numeric with size 10, precision 32 and scale 0.
                OleDbParameter sequencia = new OleDbParameter("P_SEQUENCIA", OleDbType.Numeric, 10, ParameterDirection.Output, false, ((System.Byte)(32)), ((System.Byte)(0)), "P_SEQUENCIA", DataRowVersion.Current, 0);
                lcommand.Parameters.Add(sequencia);

                // Single-character text output; precision and scale are zero because they do not
                // apply to VarChar.
                OleDbParameter lTipo = new OleDbParameter("P_TIPO", OleDbType.VarChar, 1, ParameterDirection.Output, false, ((System.Byte)(0)), ((System.Byte)(0)), "P_TIPO", DataRowVersion.Current, 0);
                lcommand.Parameters.Add(lTipo);

                OleDbParameter produto = new OleDbParameter("P_PRODUTO", OleDbType.Numeric, 3, ParameterDirection.Output, false, ((System.Byte)(10)), ((System.Byte)(0)), "P_PRODUTO", DataRowVersion.Current, 0);
                lcommand.Parameters.Add(produto);

                OleDbParameter galpao = new OleDbParameter("P_GALPAO", OleDbType.Numeric, 3, ParameterDirection.Output, false, ((System.Byte)(10)), ((System.Byte)(0)), "P_GALPAO", DataRowVersion.Current, 0);
                lcommand.Parameters.Add(galpao);

                OleDbParameter lRua = new OleDbParameter("P_RUA", OleDbType.Numeric, 3, ParameterDirection.Output, false, ((System.Byte)(10)), ((System.Byte)(0)), "P_RUA", DataRowVersion.Current, 0);
                lcommand.Parameters.Add(lRua);

                OleDbParameter lPredio = new OleDbParameter("P_PREDIO", OleDbType.Numeric, 3, ParameterDirection.Output, false, ((System.Byte)(10)), ((System.Byte)(0)), "P_PREDIO", DataRowVersion.Current, 0);
                lcommand.Parameters.Add(lPredio);

                OleDbParameter lNivel = new OleDbParameter("P_NIVEL", OleDbType.Numeric, 3, ParameterDirection.Output, false, ((System.Byte)(10)), ((System.Byte)(0)), "P_NIVEL", DataRowVersion.Current, 0);
                lcommand.Parameters.Add(lNivel);

                OleDbParameter lApto = new OleDbParameter("P_APTO", OleDbType.Numeric, 3, ParameterDirection.Output, false, ((System.Byte)(10)), ((System.Byte)(0)), "P_APTO", DataRowVersion.Current, 0);
                lcommand.Parameters.Add(lApto);

                // The product code output allows precision 10, wider than the three-digit address
                // parts above it.
                OleDbParameter lProd = new OleDbParameter("P_CODPROD", OleDbType.Numeric, 10, ParameterDirection.Output, false, ((System.Byte)(10)), ((System.Byte)(0)), "P_CODPROD", DataRowVersion.Current, 0);
                lcommand.Parameters.Add(lProd);

                OleDbParameter lTipoEnd = new OleDbParameter("P_TIPOEND", OleDbType.Numeric, 3, ParameterDirection.Output, false, ((System.Byte)(0)), ((System.Byte)(0)), "P_TIPOEND", DataRowVersion.Current, 0);
                lcommand.Parameters.Add(lTipoEnd);

                OleDbParameter lLote = new OleDbParameter("p_codlote", OleDbType.VarChar, 30, ParameterDirection.Output, false, ((System.Byte)(0)), ((System.Byte)(0)), "p_codlote", DataRowVersion.Current, 0);
                lcommand.Parameters.Add(lLote);

                // P_ERRO carries up to 260 characters of error text from the procedure; an empty
                // value means success.
                OleDbParameter error = new OleDbParameter("P_ERRO", OleDbType.VarChar, 260, ParameterDirection.Output, false, ((System.Byte)(0)), ((System.Byte)(0)), "P_ERRO", DataRowVersion.Current, 0);
                lcommand.Parameters.Add(error);

                OleDbParameter zona = new OleDbParameter("P_ZONA", OleDbType.Numeric, 10, ParameterDirection.Output, false, ((System.Byte)(10)), ((System.Byte)(0)), "P_ZONA", DataRowVersion.Current, 0);
                lcommand.Parameters.Add(zona);

                OleDbParameter livre = new OleDbParameter("P_LIVRE", OleDbType.Numeric, 10, ParameterDirection.Output, false, ((System.Byte)(10)), ((System.Byte)(0)), "P_LIVRE", DataRowVersion.Current, 0);
                lcommand.Parameters.Add(livre);

                OleDbParameter aleatorio = new OleDbParameter("P_ALEATORIO", OleDbType.VarChar, 1, ParameterDirection.Output, false, ((System.Byte)(0)), ((System.Byte)(0)), "P_ALEATORIO", DataRowVersion.Current, 0);
                lcommand.Parameters.Add(aleatorio);

                // The procedure is named with its package prefix; the connection is opened only
                // after every parameter is in place.
                lcommand.CommandText = "PC_SOLRITRA_RF_AUD.PROC_PROXIMO_ENDERECO";
                lcon.Open();
                try
                {
                // The return value of ExecuteNonQuery is only written to the log and plays no part
                // in the result.
                int lResult = lcommand.ExecuteNonQuery();

                common.WriteSystemLog("Auditoria", "ProxEndereco", "WARNING ***", "PC_SOLRITRA_RF_AUD.PROC_PROXIMO_ENDERECO: " + lResult + ";");
                
                // Outputs are copied before the error check, so the array is filled even when
                // P_ERRO then causes a throw; in that case the array is never returned.
                lObject[0] = sequencia.Value;
                lObject[1] = lTipo.Value;
                lObject[2] = produto.Value;
                lObject[3] = galpao.Value;
                lObject[4] = lRua.Value;
                lObject[5] = lPredio.Value;
                lObject[6] = lNivel.Value;
                lObject[7] = lApto.Value;
                // Slot 8 takes the lot output and slot 9 the product code, which is the reverse of
                // the order in which those two parameters were declared.
                lObject[8] = lLote.Value;
                lObject[9] = lProd.Value;
                lObject[10] = lTipoEnd.Value;
                lObject[11] = zona.Value;
                lObject[12] = livre.Value;
                lObject[13] = aleatorio.Value;

                // DBNull.ToString gives an empty string, so a null P_ERRO counts as no error. Any
                // other non-blank text, even plain spaces around a message, becomes the exception
                // message.
                if (!error.Value.ToString().Trim().Equals(""))
                {
                    common.WriteSystemLog("Auditoria", "ProxEndereco", "WARNING ***", error.Value.ToString());
                    throw new Exception(error.Value.ToString());
                }

                }
                finally
                {
                // Runs whether the call succeeds, the procedure reports an error or
                // ExecuteNonQuery throws, so the connection is released before the outer catch
                // logs and rethrows.
                lcommand.Dispose();
                lcon.Close();
                }

                // Each of the 14 values is logged separately after the connection is closed;
                // DBNull values appear as empty entries.
                for (int i = 0; i < lObject.Length; i++)
                {
                    common.WriteSystemLog("Auditoria", "ProxEndereco", "WARNING ***", lObject[i].ToString() + ";");
                }
            }
            catch (Exception ex)
            {
                common.WriteSystemLog("Auditoria", "ProxEndereco", "ERRO ***", ex.Message + ";");
                throw ex;
            }

            common.WriteSystemLog("Auditoria", "ProxEndereco", "ProxEndereco", "FIM");

            return lObject;
        }
        #endregion
        #region ValidaEndAleatorio
        /// <summary>
        /// Busca proximo endereço
        /// </summary>
        public DataSet validaEndAleatorio(decimal pNumeroAuditoria, decimal pStore, decimal pLote, string pSystemUser, decimal pCodigoItem)
        {
            // Combines the next address from ProxEndereco with product details from the wsProduto
            // service. It returns the product DataSet with three extra columns, zona, livre and
            // aleatorio, filled on the first row. For example, P_ZONA 4, P_LIVRE 0 and P_ALEATORIO
            // S give zona 4, livre true and aleatorio true.
            common.WriteSystemLog("Auditoria", "ValidaEndAleatorio", "ValidaEndAleatorio", "INICIO: " + pNumeroAuditoria + "; " + pStore + "; " + pLote + "; " + pSystemUser + "; " + pCodigoItem + ";");

            DataSet lResult = new DataSet();
            // This three-slot array is replaced by the fourteen-slot array that ProxEndereco
            // returns.
            object[] lObject = new object[3];


            try
            {
                // Both calls share one try block, and failures are logged and rethrown. The code
                // after the catch reads lObject[11..13] and Tables[0].Rows[0] only on success.
                lObject = ProxEndereco(pNumeroAuditoria, pStore, pLote, pSystemUser);

                // pCodigoItem and pStore are used only for this product lookup; the address call
                // does not receive the item code.
                wsProduto.wsProduto lProduto = new SOLRITRA.QuaraRel.wsProduto.wsProduto();
                lResult = lProduto.detProdutos(pCodigoItem, pStore);
            }
            catch (Exception ex)
            {
                common.WriteSystemLog("Auditoria", "ValidaEndAleatorio", "ERRO ***", ex.Message + ";");
                throw ex;
            }

            // The random flag is true only when the procedure returned exactly the string S;
            // lowercase s, any other text or DBNull give false.
            if (lObject[13].Equals("S"))
                lObject[13] = true;
            else
                lObject[13] = false;

            // A free count of zero is turned into true and anything else into false.
            // Convert.ToInt32 needs a numeric value here, and a DBNull P_LIVRE would throw at this
            // point, outside the try block.
            if (Convert.ToInt32(lObject[12]) == 0)
                lObject[12] = true;
            else
                lObject[12] = false;

            // The three columns are added to the first table, and only its first row is filled, so
            // detProdutos must return at least one row. Adding a column whose name already exists
            // in the table throws a DuplicateNameException.
            lResult.Tables[0].Columns.Add("zona", Type.GetType("System.Int32"));
            DataRow row1 = lResult.Tables[0].Rows[0];
            row1["zona"] = lObject[11];

            lResult.Tables[0].Columns.Add("livre", Type.GetType("System.Boolean"));
            DataRow row = lResult.Tables[0].Rows[0];
            row["livre"] = lObject[12];

            lResult.Tables[0].Columns.Add("aleatorio", Type.GetType("System.Boolean"));
            DataRow row2 = lResult.Tables[0].Rows[0];
            row2["aleatorio"] = lObject[13];


            common.WriteSystemLog("Auditoria", "ValidaEndAleatorio", "ValidaEndAleatorio", "FIM");

            return lResult;
        }
        #endregion
        #region Grava_Auditoria
        /// <summary>
        /// Método que grava a auditoria
        /// </summary>
        public void Grava_Auditoria(
            decimal pNumeroAuditoria, decimal pStore, decimal pLote, string pSystemUser, int pSequencial, 
            int lProduto, decimal pPalete, int pQtdEmbalagem, decimal pQtdUnidade, int pValidade, string pEndereco,
            string pTipo, string pLoteFrabricacao)
        {
            // Sends one captured count to PROC_CONFIRMA_CAPTURA: the audit keys, the sequence and
            // type taken from the address step, the product, pallet, quantities, expiry,
            // manufacturing lot and the destination address. It returns nothing and throws if the
            // procedure reports an error.
            common.WriteSystemLog("Auditoria", "Grava_Auditoria", "Grava_Auditoria", "INICIO: " + pNumeroAuditoria + "; " + pStore + "; " + pLote + "; " + pSystemUser + "; " + pSequencial + "; " +
                lProduto + "; " + pPalete + "; " + pQtdEmbalagem + "; " + pQtdUnidade + "; " + pValidade + "; " + pEndereco + "; " + pTipo + "; " + pLoteFrabricacao + ";");            

            try
            {
                // As in ProxEndereco, each call opens and closes its own connection.
                OleDbCommand lcommand = new OleDbCommand();
                OleDbConnection lcon = new OleDbConnection(common.ConnectionString());
                lcommand.Connection = lcon;
                // Parameters bind by position, so these seventeen inputs must stay in the
                // procedure's order, with P_ERRO appended last.
                lcommand.Parameters.Add("P_LOJA", OleDbType.Numeric);
                lcommand.Parameters.Add("P_USUARIO", OleDbType.VarChar);
                lcommand.Parameters.Add("P_INVENT", OleDbType.Numeric);
                lcommand.Parameters.Add("P_LOTE", OleDbType.Numeric);
                lcommand.Parameters.Add("P_SEQUENCIA", OleDbType.Numeric);
                lcommand.Parameters.Add("P_TIPO", OleDbType.VarChar);
                lcommand.Parameters.Add("P_PRODUTO", OleDbType.Numeric);
                lcommand.Parameters.Add("P_PALETE", OleDbType.Numeric);
                lcommand.Parameters.Add("P_QTDEMB", OleDbType.Numeric);
                lcommand.Parameters.Add("P_QTDUNI", OleDbType.Numeric);
                lcommand.Parameters.Add("P_VALIDADE", OleDbType.Numeric);
                lcommand.Parameters.Add("p_codlote", OleDbType.VarChar);
                lcommand.Parameters.Add("P_GALPAO_DST", OleDbType.Numeric);
                lcommand.Parameters.Add("P_RUA_DST", OleDbType.Numeric);
                lcommand.Parameters.Add("P_PREDIO_DST", OleDbType.Numeric);
                lcommand.Parameters.Add("P_NIVEL_DST", OleDbType.Numeric);
                lcommand.Parameters.Add("P_APTO_DST", OleDbType.Numeric);

                lcommand.Parameters["P_LOJA"].Value = pStore;
                lcommand.Parameters["P_USUARIO"].Value = pSystemUser;
                lcommand.Parameters["P_INVENT"].Value = pNumeroAuditoria;
                lcommand.Parameters["P_LOTE"].Value = pLote;
                lcommand.Parameters["P_SEQUENCIA"].Value = pSequencial;
                lcommand.Parameters["P_TIPO"].Value = pTipo;

                // A non-zero product is passed through common.GetCode before being sent, while
                // zero is sent unchanged.
                if (lProduto != 0)
                    lcommand.Parameters["P_PRODUTO"].Value = common.GetCode(lProduto);
                else
                    lcommand.Parameters["P_PRODUTO"].Value = lProduto;

                lcommand.Parameters["P_PALETE"].Value = pPalete;
                lcommand.Parameters["P_QTDEMB"].Value = pQtdEmbalagem;
                lcommand.Parameters["P_QTDUNI"].Value = pQtdUnidade;
                lcommand.Parameters["P_VALIDADE"].Value = pValidade;
                lcommand.Parameters["p_codlote"].Value = pLoteFrabricacao;
                // The single address string is split into warehouse, street, building, level and
                // apartment through the common.get helpers, one call per part.
                lcommand.Parameters["P_GALPAO_DST"].Value = common.getGalpao(pEndereco);
                lcommand.Parameters["P_RUA_DST"].Value = common.getRua(pEndereco);
                lcommand.Parameters["P_PREDIO_DST"].Value = common.getPredio(pEndereco);
                lcommand.Parameters["P_NIVEL_DST"].Value = common.getNivel(pEndereco);
                lcommand.Parameters["P_APTO_DST"].Value = common.getApto(pEndereco);

                lcommand.CommandType = CommandType.StoredProcedure;

                // Added after all inputs so that it binds as the final procedure parameter.
                OleDbParameter error = new OleDbParameter("P_ERRO", OleDbType.VarChar, 260, ParameterDirection.Output, false, ((System.Byte)(0)), ((System.Byte)(0)), "P_ERRO", DataRowVersion.Current, 0);
                lcommand.Parameters.Add(error);

                // The procedure call runs only once the connection is open; the finally block
                // below closes it on every path.
                lcommand.CommandText = "PC_SOLRITRA_RF_AUD.PROC_CONFIRMA_CAPTURA";
                lcon.Open();
                try
                {
                int lResult = lcommand.ExecuteNonQuery();

                common.WriteSystemLog("Auditoria", "Grava_Auditoria", "WARNING ***", "PC_SOLRITRA_RF_AUD.PROC_CONFIRMA_CAPTURA: " + lResult + ";");
               
                // Same rule as in ProxEndereco: any non-blank P_ERRO text is logged as a warning
                // and raised as an exception, which the outer catch then logs again as ERRO.
                if (!error.Value.ToString().Trim().Equals(""))
                {
                    common.WriteSystemLog("Auditoria", "Grava_Auditoria", "WARNING ***", error.Value.ToString() + ";");
                    throw new Exception(error.Value.ToString());
                }
                }
                finally
                {
                lcommand.Dispose();
                lcon.Close();
                }
            }
            catch (Exception ex)
            {
                common.WriteSystemLog("Auditoria", "Grava_Auditoria", "ERRO ***", ex.Message + ";");
                throw ex;
            }

            common.WriteSystemLog("Auditoria", "Grava_Auditoria", "Grava_Auditoria", "FIM");
        }
        #endregion
        #region Finaliza_Auditoria
        /// <summary>
        /// Método que finaliza a auditoria
        /// </summary>
        public void Finaliza_Auditoria(decimal pNumeroAuditoria, decimal pStore, decimal pLote, string pSystemUser)
        {
            // Closes the capture of one lot by calling PROC_FINALIZA_CAPTURA with store, user,
            // audit and lot. It throws when the procedure reports an error.
            common.WriteSystemLog("Auditoria", "Finaliza_Auditoria", "Finaliza_Auditoria", "INICIO: " + pNumeroAuditoria + "; " + pStore + "; " + pLote + "; " + pSystemUser + ";");
            
            try
            {
                OleDbCommand lcommand = new OleDbCommand();
                OleDbConnection lcon = new OleDbConnection(common.ConnectionString());
                lcommand.Connection = lcon;
                lcommand.Parameters.Add("P_LOJA", OleDbType.Numeric);
                lcommand.Parameters.Add("P_USUARIO", OleDbType.VarChar);
                lcommand.Parameters.Add("P_INVENT", OleDbType.Numeric);
                lcommand.Parameters.Add("P_LOTE", OleDbType.Numeric);                

                lcommand.Parameters["P_LOJA"].Value = pStore;
                lcommand.Parameters["P_USUARIO"].Value = pSystemUser;
                lcommand.Parameters["P_INVENT"].Value = pNumeroAuditoria;
                lcommand.Parameters["P_LOTE"].Value = pLote;               

                lcommand.CommandType = CommandType.StoredProcedure;

                OleDbParameter error = new OleDbParameter("P_ERRO", OleDbType.VarChar, 260, ParameterDirection.Output, false, ((System.Byte)(0)), ((System.Byte)(0)), "P_ERRO", DataRowVersion.Current, 0);
                lcommand.Parameters.Add(error);

                // Only four inputs and the error output are bound; their order must match the
                // procedure.
                lcommand.CommandText = "PC_SOLRITRA_RF_AUD.PROC_FINALIZA_CAPTURA";
                lcon.Open();
                try
                {
                int lResult = lcommand.ExecuteNonQuery();

                common.WriteSystemLog("Auditoria", "Finaliza_Auditoria", "WARNING ***", "PC_SOLRITRA_RF_AUD.PROC_FINALIZA_CAPTURA: " + lResult + ";");

                // The error text is logged under the method tag rather than WARNING before it is
                // raised.
                if (!error.Value.ToString().Trim().Equals(""))
                {
                    common.WriteSystemLog("Auditoria", "Finaliza_Auditoria", "Finaliza_Auditoria", error.Value.ToString() + ";");
                    throw new Exception(error.Value.ToString());
                }
                }
                finally
                {
                lcommand.Dispose();
                lcon.Close();
                }
            }
            catch (Exception ex)
            {
                common.WriteSystemLog("Auditoria", "Finaliza_Auditoria", "ERRO ***", ex.Message + ";");
                throw ex;
            }

            common.WriteSystemLog("Auditoria", "Finaliza_Auditoria", "Finaliza_Auditoria", "FIM");
        }
        #endregion
        #region DetProduto
        /// <summary>
        /// Método que busca detalhe do produto
        /// </summary>
        public object[] detProduto(decimal pCodigoItem)
        {
            // Looks up one item in AA3CITEM and returns four values: the code joined with its
            // digit, the description, the supplier packaging and the supplier code. It throws
            // Produto Inválido when nothing matches.
            common.WriteSystemLog("Auditoria", "DetProduto", "DetProduto", "INICIO: " + pCodigoItem + ";");
            
            object[] lRetorno = new object[4];
            System.Text.StringBuilder lTexto = new System.Text.StringBuilder();
            
            try
            {
                // Oracle's || concatenates as text, so item 1234 with digit 5 yields COD_ITEM
                // 12345, and packaging type CX with size 12 yields CX12.
                lTexto.Append("SELECT GIT_COD_ITEM || GIT_DIGITO AS COD_ITEM, ");
                lTexto.Append("GIT_DESCRICAO, ");
                lTexto.Append("GIT_TPO_EMB_FOR || GIT_EMB_FOR AS EMBALAGEM, ");
                lTexto.Append("GIT_COD_FOR ");
                lTexto.Append("FROM AA3CITEM ");
                // TRUNC drops any fraction on the database side, so 1234.7 is looked up as item
                // 1234.
                lTexto.Append("WHERE GIT_COD_ITEM = TRUNC(" + pCodigoItem.ToString() + ")");

                DataSet lResult = common.ExecuteDataSet(lTexto.ToString());
                // The empty-result exception goes through the catch and is logged before it
                // reaches the caller.
                if (lResult.Tables[0].Rows.Count == 0) throw new Exception("Produto Inválido");

                // Slots are filled by column name; the caller reads them by index 0 to 3.
                lRetorno[0] = lResult.Tables[0].Rows[0]["COD_ITEM"];
                lRetorno[1] = lResult.Tables[0].Rows[0]["GIT_DESCRICAO"];
                lRetorno[2] = lResult.Tables[0].Rows[0]["EMBALAGEM"];
                lRetorno[3] = lResult.Tables[0].Rows[0]["GIT_COD_FOR"];
            }
            catch (Exception ex)
            {
                common.WriteSystemLog("Auditoria", "DetProduto", "ERRO ***", ex.Message + ";");

                throw ex;
            }

            common.WriteSystemLog("Auditoria", "DetProduto", "DetProduto", "FIM");

            return lRetorno;
        }
        #endregion

        #region Impressao
        public void Impressao(decimal pLoja, string pPrintName, decimal pCodigo, decimal pEAN, string pDescricao1, string pDescricao2, string pDescricao3, string pDescricao4, string pDescricao5, string pDescricao6, string pDescricao7, string pDescricao8, string pDescricao9, decimal pValor)
        {
            // Prints a simple label. It first picks a label setting from table 03 and then passes
            // every argument, with that setting, to Impressao_Simples.
            common.WriteSystemLog("Auditoria", "Impressao", "Impressao", "INICIO");

            try
            {
                string ETQ="";

                try
                {
                    // The key is ETQDEV followed by the store code padded to four digits; if
                    // common.GetCode returns 12, the key is ETQDEV0012.
                    ETQ = common.GetParameter(03, "ETQDEV" + common.GetCode(pLoja).ToString().PadLeft(4,'0'));
                }
                catch
                {
                    try
                    {
                        // The fallback key is tried only when the store lookup throws; a lookup
                        // that succeeds with an empty value is used as it is, unlike in Etiquetas.
                        ETQ = common.GetParameter(03, "ETQGONPADR");
                    }
                    catch
                    {
                        ETQ = "";
                    }
                }
                // If both lookups fail, ETQ stays empty and printing still goes ahead with it.
                Impressao printDevice = new Impressao();
                printDevice.Impressao_Simples(pLoja, pPrintName, ETQ, pCodigo, pEAN, pDescricao1, pDescricao2, pDescricao3, pDescricao4, pDescricao5, pDescricao6, pDescricao7, pDescricao8, pDescricao9, pValor);
            }
            catch (Exception ex)
            {
                common.WriteSystemLog("Auditoria", "Impressao", "ERRO ***", ex.Message + ";");
                // The rethrown exception carries only the message, so the original exception type
                // and stack are not passed on.
                throw new Exception(ex.Message);
            }

            common.WriteSystemLog("Auditoria", "Impressao", "Impressao", "FIM");
        }
        #endregion

        #region ImpressaoDinamico
        /// <summary>
        /// Método para impressão TRANSBase
        /// </summary>
        public void ImpressaoDinamico(decimal pStore, string pPrintName, string pEtiqueta, decimal pCodigoProduto)
        {
            // Fills header and footer placeholders with store data and the current date and time.
            // It then builds one placeholder array per product row and sends everything to
            // Impressao_Dinamico with the chosen label. The store lookup must find a row; product
            // rows may be absent, in which case the list stays empty.
            common.WriteSystemLog("Auditoria", "ImpressaoDinamico", "ImpressaoDinamico", "INICIO: " + pStore + "; " + pPrintName + "; " + pEtiqueta + "; " + pCodigoProduto + ";");
            
            DataSet lDadosLoja = new DataSet();
            System.Text.StringBuilder lSQLCommand = new System.Text.StringBuilder();
            ArrayList lListaItens = new ArrayList();
            // c_Campos returns a two-column array: column 0 holds placeholder tokens such as
            // {HEADER_LOJA_CODIGO} and column 1 receives the values filled in below.
            Array lCampos = wsQuaraRel.Classes.Campos.c_Campos();

            try
            {
                #region PEGA A DESCRIÇÃO DA LOJA

                // NVL gives blanks for missing text columns and zero for the postal code and tax
                // number, so the ToString calls below never see DBNull for these fields.
                lSQLCommand.Append("SELECT TIP_CODIGO || TIP_DIGITO AS TIP_CODIGO, ");
                lSQLCommand.Append("NVL(TIP_RAZAO_SOCIAL,' ') AS TIP_RAZAO_SOCIAL, ");
                lSQLCommand.Append("NVL(TIP_NOME_FANTASIA, ' ') AS TIP_NOME_FANTASIA, ");
                lSQLCommand.Append("NVL(TIP_ENDERECO, ' ') AS TIP_ENDERECO, ");
                lSQLCommand.Append("NVL(TIP_BAIRRO, ' ') AS TIP_BAIRRO, ");
                lSQLCommand.Append("NVL(TIP_CIDADE, ' ') AS TIP_CIDADE, ");
                lSQLCommand.Append("NVL(TIP_ESTADO, ' ') AS TIP_ESTADO, ");
                lSQLCommand.Append("NVL(TIP_CEP, 0) AS TIP_CEP, ");
                lSQLCommand.Append("NVL(TIP_CGC_CPF,0) AS TIP_CGC_CPF ");
                lSQLCommand.Append("FROM AA2CTIPO ");
                // The store number is split into code and digit through common.GetCode and
                // common.GetDigit to match the two key columns.
                lSQLCommand.Append("WHERE TIP_CODIGO = " + common.GetCode(pStore) + " ");
                lSQLCommand.Append("AND TIP_DIGITO = " + common.GetDigit(pStore));
                lDadosLoja = common.ExecuteDataSet(lSQLCommand.ToString());

                // Because of this throw, the Count > 0 test just below always holds when it is
                // reached.
                if (lDadosLoja.Tables[0].Rows.Count <= 0) throw new Exception("Dados não encontrados");

                #endregion                                

                #region CARREGA HEADER E FOOTER

                common.WriteSystemLog("Auditoria", "ImpressaoDinamico", "ImpressaoDinamico", "Carregando Header e Footer");

                if (lDadosLoja.Tables[0].Rows.Count > 0)
                {
                    // Array.Length counts every element of the two-dimensional array, so dividing
                    // by 2 gives the row count: 20 tokens with 2 columns give Length 40 and 20
                    // iterations.
                    for (int i = 0; i < lCampos.Length / 2; i++)
                    {
                        if (lCampos.GetValue(i, 0).ToString() == "{HEADER_LOJA_CODIGO}") lCampos.SetValue(lDadosLoja.Tables[0].Rows[0]["TIP_CODIGO"].ToString(), i, 1);
                        if (lCampos.GetValue(i, 0).ToString() == "{HEADER_LOJA_RAZAO_SOCIAL}") lCampos.SetValue(lDadosLoja.Tables[0].Rows[0]["TIP_RAZAO_SOCIAL"].ToString(), i, 1);
                        if (lCampos.GetValue(i, 0).ToString() == "{HEADER_LOJA_NOME_FANTAZIA}") lCampos.SetValue(lDadosLoja.Tables[0].Rows[0]["TIP_NOME_FANTASIA"].ToString(), i, 1);
                        if (lCampos.GetValue(i, 0).ToString() == "{HEADER_LOJA_CNPJ}") lCampos.SetValue(lDadosLoja.Tables[0].Rows[0]["TIP_CGC_CPF"].ToString(), i, 1);
                        if (lCampos.GetValue(i, 0).ToString() == "{HEADER_LOJA_ENDERECO}") lCampos.SetValue(lDadosLoja.Tables[0].Rows[0]["TIP_ENDERECO"].ToString(), i, 1);
                        if (lCampos.GetValue(i, 0).ToString() == "{HEADER_LOJA_BAIRRO}") lCampos.SetValue(lDadosLoja.Tables[0].Rows[0]["TIP_BAIRRO"].ToString(), i, 1);
                        if (lCampos.GetValue(i, 0).ToString() == "{HEADER_LOJA_CIDADE}") lCampos.SetValue(lDadosLoja.Tables[0].Rows[0]["TIP_CIDADE"].ToString(), i, 1);
                        if (lCampos.GetValue(i, 0).ToString() == "{HEADER_LOJA_ESTADO}") lCampos.SetValue(lDadosLoja.Tables[0].Rows[0]["TIP_ESTADO"].ToString(), i, 1);
                        if (lCampos.GetValue(i, 0).ToString() == "{HEADER_LOJA_CEP}") lCampos.SetValue(lDadosLoja.Tables[0].Rows[0]["TIP_CEP"].ToString(), i, 1);
                        // In a custom format string the slash is the current culture's date
                        // separator, so the output follows the server's culture.
                        if (lCampos.GetValue(i, 0).ToString() == "{HEADER_DATA_ATUAL}") lCampos.SetValue(DateTime.Now.ToString("dd/MM/yy").ToString(), i, 1);
                        // Hours and minutes are not zero-padded, so 9:05 is written as 9:5.
                        if (lCampos.GetValue(i, 0).ToString() == "{HEADER_HORA_ATUAL}") lCampos.SetValue(DateTime.Now.TimeOfDay.Hours.ToString() + ":" + DateTime.Now.TimeOfDay.Minutes.ToString(), i, 1);
                        if (lCampos.GetValue(i, 0).ToString() == "{HEADER_DD}") lCampos.SetValue(DateTime.Now.Day.ToString(), i, 1);
                        if (lCampos.GetValue(i, 0).ToString() == "{HEADER_MM}") lCampos.SetValue(DateTime.Now.Month.ToString(), i, 1);
                        if (lCampos.GetValue(i, 0).ToString() == "{HEADER_AA}") lCampos.SetValue(DateTime.Now.ToString("yy").ToString(), i, 1);
                        if (lCampos.GetValue(i, 0).ToString() == "{HEADER_AAAA}") lCampos.SetValue(DateTime.Now.Year.ToString(), i, 1);

                        if (lCampos.GetValue(i, 0).ToString() == "{FOOTER_LOJA_CODIGO}") lCampos.SetValue(lDadosLoja.Tables[0].Rows[0]["TIP_CODIGO"].ToString(), i, 1);
                        if (lCampos.GetValue(i, 0).ToString() == "{FOOTER_LOJA_RAZAO_SOCIAL}") lCampos.SetValue(lDadosLoja.Tables[0].Rows[0]["TIP_RAZAO_SOCIAL"].ToString(), i, 1);
                        if (lCampos.GetValue(i, 0).ToString() == "{FOOTER_LOJA_NOME_FANTAZIA}") lCampos.SetValue(lDadosLoja.Tables[0].Rows[0]["TIP_NOME_FANTASIA"].ToString(), i, 1);
                        if (lCampos.GetValue(i, 0).ToString() == "{FOOTER_LOJA_ENDERECO}") lCampos.SetValue(lDadosLoja.Tables[0].Rows[0]["TIP_ENDERECO"].ToString(), i, 1);
                        if (lCampos.GetValue(i, 0).ToString() == "{FOOTER_LOJA_BAIRRO}") lCampos.SetValue(lDadosLoja.Tables[0].Rows[0]["TIP_BAIRRO"].ToString(), i, 1);
                        if (lCampos.GetValue(i, 0).ToString() == "{FOOTER_LOJA_CIDADE}") lCampos.SetValue(lDadosLoja.Tables[0].Rows[0]["TIP_CIDADE"].ToString(), i, 1);
                        if (lCampos.GetValue(i, 0).ToString() == "{FOOTER_LOJA_ESTADO}") lCampos.SetValue(lDadosLoja.Tables[0].Rows[0]["TIP_ESTADO"].ToString(), i, 1);
                        if (lCampos.GetValue(i, 0).ToString() == "{FOOTER_LOJA_CEP}") lCampos.SetValue(lDadosLoja.Tables[0].Rows[0]["TIP_CEP"].ToString(), i, 1);
                        // Same values as the header tokens; each token is compared separately, so
                        // a template may use either or both.
                        if (lCampos.GetValue(i, 0).ToString() == "{FOOTER_DATA_ATUAL}") lCampos.SetValue(((DateTime.Now.ToString("dd/MM/yy"))), i, 1);
                        if (lCampos.GetValue(i, 0).ToString() == "{FOOTER_HORA_ATUAL}") lCampos.SetValue(((DateTime.Now.TimeOfDay.Hours + ":" + DateTime.Now.TimeOfDay.Minutes)), i, 1);
                        if (lCampos.GetValue(i, 0).ToString() == "{FOOTER_DD}") lCampos.SetValue(DateTime.Now.Day.ToString(), i, 1);
                        if (lCampos.GetValue(i, 0).ToString() == "{FOOTER_MM}") lCampos.SetValue(DateTime.Now.Month.ToString(), i, 1);
                        if (lCampos.GetValue(i, 0).ToString() == "{FOOTER_AA}") lCampos.SetValue(DateTime.Now.ToString("yy").ToString(), i, 1);
                        if (lCampos.GetValue(i, 0).ToString() == "{FOOTER_AAAA}") lCampos.SetValue(DateTime.Now.Year.ToString(), i, 1);
                    }
                }

                #endregion

                #region CARREGA LISTA DE ITENS

                // Product supplies the item rows; its detProdutos result must carry the columns
                // read below, such as EAN, COD_ITEM, PRECO_NOR, DTINI and DTFIM.
                Product lProdutos = new Product();

                DataSet lDadosProdutos = lProdutos.detProdutos(pCodigoProduto, pStore);
                common.WriteSystemLog("Auditoria", "ImpressaoDinamico", "ImpressaoDinamico", lDadosProdutos.Tables[0].Rows.Count.ToString());

                if (lDadosProdutos.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow row in lDadosProdutos.Tables[0].Rows)
                    {
                        // A fresh template is taken for each product so values from one item never
                        // carry over to the next.
                        Array lDados = wsQuaraRel.Classes.ListaItens.c_ListaItens();

                        // As with the header, Length / 2 is the number of placeholder rows in the
                        // two-column template.
                        for (int iC = 0; iC < lDados.Length / 2; iC++)
                        {
                            if (lDados.GetValue(iC, 0).ToString() == "{LISTA_ITEM_EAN13}") lDados.SetValue(row["EAN"].ToString(), iC, 1);
                            if (lDados.GetValue(iC, 0).ToString() == "{LISTA_ITEM_CBARRAS}") lDados.SetValue(row["EAN"].ToString(), iC, 1);
                            if (lDados.GetValue(iC, 0).ToString() == "{LISTA_ITEM_CODIGO}") lDados.SetValue(row["COD_ITEM"].ToString(), iC, 1);
                            if (lDados.GetValue(iC, 0).ToString() == "{LISTA_ITEM_D_MINUSCULA}") lDados.SetValue(row["GIT_DESCRICAO"].ToString().ToLower().ToLower(), iC, 1);
                            if (lDados.GetValue(iC, 0).ToString() == "{LISTA_ITEM_D_REDUZIDA}") lDados.SetValue(row["GIT_DESC_REDUZ"].ToString(), iC, 1);
                            if (lDados.GetValue(iC, 0).ToString() == "{LISTA_ITEM_D_COMERCIAL}") lDados.SetValue(row["GIT_DESC_COML"].ToString(), iC, 1);
                            if (lDados.GetValue(iC, 0).ToString() == "{LISTA_ITEM_M_COMERCIAL}") lDados.SetValue(row["GIT_DESC_COML"].ToString().ToLower().ToLower(), iC, 1);
                            if (lDados.GetValue(iC, 0).ToString() == "{LISTA_ITEM_SECAO}") lDados.SetValue(row["GIT_SECAO"].ToString(), iC, 1);
                            if (lDados.GetValue(iC, 0).ToString() == "{LISTA_ITEM_GRUPO}") lDados.SetValue(row["GIT_GRUPO"].ToString(), iC, 1);
                            if (lDados.GetValue(iC, 0).ToString() == "{LISTA_ITEM_SUBGRUPO}") lDados.SetValue(row["GIT_SUBGRUPO"].ToString(), iC, 1);
                            // Section, group and subgroup names come from NomeSecao: section uses
                            // group and subgroup 0, group uses subgroup 0, and subgroup uses all
                            // three codes. NomeSecao returns an empty string when nothing is
                            // found.
                            if (lDados.GetValue(iC, 0).ToString() == "{LISTA_ITEM_N_SECAO}") lDados.SetValue(NomeSecao(Convert.ToInt32(row["GIT_SECAO"].ToString()), 0, 0), iC, 1);
                            if (lDados.GetValue(iC, 0).ToString() == "{LISTA_ITEM_N_GRUPO}") lDados.SetValue(NomeSecao(Convert.ToInt32(row["GIT_SECAO"].ToString()), Convert.ToInt32(row["GIT_GRUPO"].ToString()), 0), iC, 1);
                            if (lDados.GetValue(iC, 0).ToString() == "{LISTA_ITEM_N_SUBGRUPO}") lDados.SetValue(NomeSecao(Convert.ToInt32(row["GIT_SECAO"].ToString()), Convert.ToInt32(row["GIT_GRUPO"].ToString()), Convert.ToInt32(row["GIT_SUBGRUPO"].ToString())), iC, 1);
                            if (lDados.GetValue(iC, 0).ToString() == "{LISTA_ITEM_COD_FORNECEDOR}") lDados.SetValue(row["GIT_COD_FOR"].ToString(), iC, 1);
                            // The supplier query runs each time either supplier token is met, so a
                            // template holding both tokens queries twice for the same item.
                            if (lDados.GetValue(iC, 0).ToString() == "{LISTA_ITEM_RAZAO_FORNECEDOR}" || lDados.GetValue(iC, 0).ToString() == "{LISTA_ITEM_FANT_FORNECEDOR}")
                            {
                                string lRazao = string.Empty;
                                string lFantasia = string.Empty;

                                try
                                {
                                    // The builder that held the store query is cleared and reused;
                                    // the store query text is no longer needed at this point.
                                    lSQLCommand.Remove(0, lSQLCommand.Length);
                                    lSQLCommand.Append("SELECT TIP_RAZAO_SOCIAL, TIP_NOME_FANTASIA ");
                                    lSQLCommand.Append("FROM AA2CTIPO ");
                                    lSQLCommand.Append("WHERE TIP_CODIGO = " + row["GIT_COD_FOR"].ToString() + " ");
                                    lSQLCommand.Append("AND TIP_DIGITO = " + row["GIT_DIGITO_FOR"].ToString());
                                    DataSet ldataFornecedor = common.ExecuteDataSet(lSQLCommand.ToString());
                                    if (ldataFornecedor.Tables[0].Rows.Count > 0)
                                    {
                                        lRazao = ldataFornecedor.Tables[0].Rows[0]["TIP_RAZAO_SOCIAL"].ToString();
                                        lFantasia = ldataFornecedor.Tables[0].Rows[0]["TIP_NOME_FANTASIA"].ToString();
                                    }
                                }
                                catch { }

                                // Lookup failures are ignored by the empty catch, leaving empty
                                // strings, so a missing supplier never stops the print.
                                if (lDados.GetValue(iC, 0).ToString() == "{LISTA_ITEM_RAZAO_FORNECEDOR}") lDados.SetValue(lRazao, iC, 1);
                                if (lDados.GetValue(iC, 0).ToString() == "{LISTA_ITEM_FANT_FORNECEDOR}") lDados.SetValue(lFantasia, iC, 1);
                            }

                            if (lDados.GetValue(iC, 0).ToString() == "{LISTA_ITEM_REFERENCIA}") lDados.SetValue(row["GIT_REFERENCIA"].ToString(), iC, 1);
                            if (lDados.GetValue(iC, 0).ToString() == "{LISTA_ITEM_PROMO_OFERTA}")
                            {
                                // The offer marker is an asterisk only when both promotion dates
                                // are present; otherwise it is a single space.
                                if (!row["DTINI"].Equals(DBNull.Value) && !row["DTFIM"].Equals(DBNull.Value))
                                    lDados.SetValue("*", iC, 1);
                                else
                                    lDados.SetValue(" ", iC, 1);
                            }


                            #region Values

                            // Quantity and total are fixed at 0 because this print has no
                            // quantities.
                            if (lDados.GetValue(iC, 0).ToString() == "{LISTA_ITEM_QUANTIDADE}") lDados.SetValue("0", iC, 1);
                            if (lDados.GetValue(iC, 0).ToString() == "{LISTA_ITEM_VALORTOT}") lDados.SetValue("0", iC, 1);
                            if (lDados.GetValue(iC, 0).ToString() == "{LISTA_ITEM_VALORUNIT}")
                            {
                                try
                                {
                                    // The 0.00 format always shows two decimals with the culture's
                                    // separator, so 5 becomes 5.00 (or 5,00). A value that cannot
                                    // be converted, such as DBNull, falls back to its raw text,
                                    // which for DBNull is empty.
                                    lDados.SetValue(Convert.ToDecimal(row["PRECO_NOR"]).ToString("0.00"), iC, 1);
                                }
                                catch
                                {
                                    lDados.SetValue(row["PRECO_NOR"].ToString(), iC, 1);
                                }
                            }
                            // The promotional price follows the same format and fallback as the
                            // normal price.
                            if (lDados.GetValue(iC, 0).ToString() == "{LISTA_ITEM_VALORUNITPROMO}")
                            {
                                try
                                {
                                    lDados.SetValue(Convert.ToDecimal(row["PRECO_PROMO"]).ToString("0.00"), iC, 1);
                                }
                                catch
                                {
                                    lDados.SetValue(row["PRECO_PROMO"].ToString(), iC, 1);
                                }
                            }
                            // This conversion has no local fallback: an empty or non-numeric
                            // PRECO_NOR throws, and the outer catch then stops the whole print.
                            if (lDados.GetValue(iC, 0).ToString() == "{LISTA_ITEM_VALOREXTENSO}") lDados.SetValue(common.GetValExtenso(Convert.ToDecimal(row["PRECO_NOR"].ToString())), iC, 1);

                            #endregion Values
                        }

                        // The list holds one filled array per product row, in the order
                        // detProdutos returned them.
                        lListaItens.Add(lDados);
                    }
                }

                #endregion

                SOLRITRA.QuaraRel.wsQuaraRel.DAL.Impressao printDevice = new SOLRITRA.QuaraRel.wsQuaraRel.DAL.Impressao();
                // The header and footer array is shared by every item, while lListaItens supplies
                // the per-item values.
                printDevice.Impressao_Dinamico(lCampos, lListaItens, pPrintName, pEtiqueta, true);
            }
            catch (Exception ex)
            {
                common.WriteSystemLog("Auditoria", "ImpressaoDinamico", "ERRO ***", ex.Message);
                // Only the message is rethrown, after logging.
                throw new Exception(ex.Message);
            }

            common.WriteSystemLog("Auditoria", "ImpressaoDinamico", "ImpressaoDinamico", "FIM");
        }
        #endregion

        #region NomeSecao
        public string NomeSecao(int pSecao, int pGrupo, int pSubGrupo)
        {
            // Returns the trimmed description of a section, group or subgroup. It returns an empty
            // string when nothing matches or the query fails, so callers never see an exception.
            // For NomeSecao(10, 0, 0) the query filters NCC_SECAO = 10, NCC_GRUPO = 0 and
            // NCC_SUBGRUPO = 0.
            common.WriteSystemLog("Auditoria", "NomeSecao", "NomeSecao", "INICIO: " + pSecao + "; " + pGrupo + "; " + pSubGrupo + ";");
            
            System.Text.StringBuilder lDados = new System.Text.StringBuilder();
            string lT =  string.Empty;
                        
            try
            {
                lDados.Append("SELECT NCC_DESCRICAO ");
                lDados.Append("FROM AA3CNVCC ");
                lDados.Append("WHERE NCC_SECAO = " + pSecao + " ");
                lDados.Append("AND NCC_GRUPO = " + pGrupo + " ");
                lDados.Append("AND NCC_SUBGRUPO = " + pSubGrupo);
                DataSet ldataSet = common.ExecuteDataSet(lDados.ToString());

                // When several rows match, only the first is used.
                if (ldataSet.Tables[0].Rows.Count > 0)
                    lT = ldataSet.Tables[0].Rows[0]["NCC_DESCRICAO"].ToString().Trim();
            }
            catch (Exception ex)
            {
                // The error is logged but not rethrown, so the empty string set at the start is
                // returned.
                common.WriteSystemLog("Auditoria", "NomeSecao", "ERRO ***", ex.Message);
            }

            common.WriteSystemLog("Auditoria", "NomeSecao", "NomeSecao", "FIM: " + lT + ";");

            return lT;
                
        }
        #endregion

        #region Etiquetas
        public string Etiquetas(decimal pStore)
        {
            // Resolves the shelf-label setting for a store. It tries ETQGON plus the store code
            // padded to four digits, then ETQGONPADR. If both come back empty or fail, it logs the
            // error and returns an empty string instead of throwing.
            common.WriteSystemLog("Auditoria", "Etiquetas", "Etiquetas", "INICIO: pStore:" + pStore + ";");

            string lTipo = string.Empty;
            try
            {
                try
                {
                    // If common.GetCode returns 7, the key is ETQGON0007; a failed lookup is
                    // turned into an empty string so that the fallback can run.
                    lTipo = common.GetParameter(03, "ETQGON" + common.GetCode(pStore).ToString().PadLeft(4,'0'));
                    common.WriteSystemLog("Auditoria", "Etiquetas", "WARNING ***", "ETQGON:" + lTipo.Trim() + ";");
                }
                catch
                {
                    lTipo = "";
                }
                // Unlike Impressao, the fallback also runs when the store-specific lookup succeeds
                // with an empty value.
                if (string.IsNullOrEmpty(lTipo))
                {
                    try
                    {
                        lTipo = common.GetParameter(03, "ETQGONPADR");
                        common.WriteSystemLog("Auditoria", "Etiquetas", "WARNING ***", "ETQGONPADR:" + lTipo.Trim() + ";");
                    }
                    catch
                    {
                        lTipo = "";
                    }
                }
                // This exception is caught by the outer catch just below, so it only produces log
                // entries and the method still returns.
                if (string.IsNullOrEmpty(lTipo))
                {
                    common.WriteSystemLog("Auditoria", "Etiquetas", "ERRO ***", "Parâmetro de Etiquetas não cadastrado;");
                    throw new Exception("Parâmetro de Etiquetas não cadastrado");
                }
            }
            catch(Exception ex)
            {
                // Every failure ends here without rethrowing, so callers must treat an empty
                // result as a missing setting.
                common.WriteSystemLog("Auditoria", "Etiquetas", "ERRO ***", ex.Message + ";");
            }

            common.WriteSystemLog("Auditoria", "Etiquetas", "Etiquetas", "FIM: " + lTipo.Trim() + ";");

            return lTipo;

        }
        #endregion

        public decimal GetPrecoImpressao(string pEAN, decimal pLoja)
        {
            // Returns the current unit price of the item behind an EAN, multiplied by the EAN's
            // sales-packaging quantity. It returns 0 when the EAN is not found and throws on query
            // or conversion errors.
            common.WriteSystemLog("Auditoria", "GetPrecoImpressao", "GetPrecoImpressao", "INICIO: " + pEAN + "; " + pLoja + ";");
            
            System.Text.StringBuilder lTexto = new System.Text.StringBuilder();
            decimal lPreco = 0;

            try
            {
                lTexto.Append("SELECT B.EAN_EMB_VENDA, ");
                // F_CALCSTPR with mode 1 gives the PRECO_VIGENTE column; the store passes through
                // common.GetCode first.
                lTexto.Append("F_CALCSTPR(1, GIT_COD_ITEM, DATETO_SOLRITRA7(SYSDATE), ");
                lTexto.Append(common.GetCode(pLoja) + ") AS PRECO_VIGENTE ");
                lTexto.Append("FROM AA3CITEM A, AA3CCEAN B ");
                lTexto.Append("WHERE A.GIT_CODIGO_EAN13 = B.EAN_COD_EAN ");
                // Convert.ToInt64 requires the EAN text to be numeric; letters or spaces throw a
                // FormatException, which the catch below turns into a new exception with the same
                // message.
                lTexto.Append("AND B.EAN_COD_EAN = " + Convert.ToInt64(pEAN));

                DataSet lResult = common.ExecuteDataSet(lTexto.ToString());
                if (lResult.Tables[0].Rows.Count > 0)
                {
                    common.WriteSystemLog("Auditoria", "GetPrecoImpressao", "WARNING", "Preco: " + lResult.Tables[0].Rows[0]["PRECO_VIGENTE"].ToString() + "; " + lResult.Tables[0].Rows[0]["EAN_EMB_VENDA"].ToString() + ";");
                    // For a unit price of 2.50 and EAN_EMB_VENDA 6 the result is 15.00. A DBNull
                    // in either column throws and is reported through the catch.
                    lPreco = Convert.ToDecimal(lResult.Tables[0].Rows[0]["PRECO_VIGENTE"]) * Convert.ToDecimal(lResult.Tables[0].Rows[0]["EAN_EMB_VENDA"]);
                }
            }
            catch (Exception ex)
            {
                common.WriteSystemLog("Auditoria", "GetPrecoImpressao", "ERRO ***", ex.Message + ";");
                // Only the message reaches the caller; the original exception type is not kept.
                throw new Exception(ex.Message);
            }

            common.WriteSystemLog("Auditoria", "GetPrecoImpressao", "GetPrecoImpressao", "FIM: " + lPreco + ";");

            return lPreco;
        }
        
        #region GetEtqGonConfig
        public string[] GetEtqGonConfig(string pPpath)
        {
            // Reads pPpath\etqgon.etq into a nine-slot array, skipping lines that start with #.
            // Slots without a line stay null. A missing file or a read error is logged and thrown
            // as a fixed message.
            common.WriteSystemLog("Auditoria", "GetEtqGonConfig", "GetEtqGonConfig", "INICIO: " + pPpath + ";");

            // The size caps the file at nine non-comment lines; a tenth would index past the
            // array, throw, and surface as the generic read error.
            string[] lConfig = new string[9];
            int lC = 0;

            string path = pPpath + "\\" + "etqgon.etq";

            common.WriteSystemLog("Auditoria", "GetEtqGonConfig", "GetEtqGonConfig", "CAMINHO: " + path + ";");

            if (System.IO.File.Exists(path))
            {
                try
                {
                    using (System.IO.StreamReader sr = new System.IO.StreamReader(path))
                    {
                        String line;
                        while ((line = sr.ReadLine()) != null)
                        {
                            // Only a leading # marks a comment; an indented # or a blank line is
                            // stored as data.
                            if (!line.StartsWith("#"))
                            {
                                lConfig[lC] = line;
                                lC++;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    common.WriteSystemLog("Auditoria", "GetEtqGonConfig", "ERRO ***", ex.Message);
                    // The original exception text goes only to the log; the caller sees a fixed
                    // message.
                    throw new Exception("Erro ao ler arquivo de configuração da etiqueta.");
                }
            }
            else
            {
                // A missing file is raised with the same text that is logged.
                common.WriteSystemLog("Auditoria", "GetEtqGonConfig", "ERRO ***", "Arquivo de configuração de etiqueta não encontrado.");
                throw new Exception("Arquivo de configuração de etiqueta não encontrado.");
            }

            // Logs every slot, including the null ones left over when the file has fewer than nine
            // data lines.
            for (int i = 0; i < lConfig.Length; i++)
            {
                common.WriteSystemLog("Auditoria", "GetEtqGonConfig", "CONTEUDO", lConfig[i]);
            }

            // Concatenating the array writes its type name, not its contents; the contents were
            // already logged by the loop above.
            common.WriteSystemLog("Auditoria", "GetEtqGonConfig", "GetEtqGonConfig", "FIM: " + lConfig);

            return lConfig;
        }
        #endregion


        public void ImpressaoArquivo(decimal pStore, decimal[] pProdutos)
        {
            // Writes shelf-label lines for a list of products into a new numbered .etq file and an
            // ISSPED file in the label folder. The base line goes to the .etq file, and the same
            // line extended with section, packaging, ICMS and weight fields goes to ISSPED. Prices
            // come from F_CALCSTPR and, when the MULTEMBVEN setting allows, are multiplied by the
            // sales-packaging size.
            common.WriteSystemLog("Auditoria", "ImpressaoArquivo", "ImpressaoArquivo", "INICIO: " + pStore + "; " + pProdutos.ToString() + ";");
            
            System.Text.StringBuilder lTexto = new System.Text.StringBuilder();
            int lArq = 1;
            decimal[] lItens = new decimal[pProdutos.Length];

            string lutilizaEmb = "S";

            System.IO.StreamWriter f = null, fISS = null;

            try
            {
                #region ajusta item
                // Builds the comma-separated IN list from the positive codes only, each converted
                // by common.GetCode; zero or negative entries are left out of the query.
                string lItem = string.Empty;
                // For codes whose GetCode results are 123 and 456, lItem becomes 123,456.
                foreach (decimal lCodigo in pProdutos)
                {
                    if (lCodigo > 0)
                    {
                        if (lItem != "") lItem += ",";
                        lItem += common.GetCode(lCodigo).ToString();
                    }
                }

                // The working list is pProdutos itself, holding the codes as passed in, and
                // matching below compares them directly with COD_ITEM, which is the item code
                // joined with its digit.
                lItens = pProdutos;
                int lCount = lItens.Length;

                common.WriteSystemLog("Auditoria", "ImpressaoArquivo", "WARNING ***", "Codigo Item:" + lItem);

                #endregion

                // Reads the first character of the MULTEMBVEN entry in table 045; NVL turns a
                // missing value into a space.
                lTexto.Append("SELECT NVL(SUBSTR(TAB_CONTEUDO, 1, 1),' ') AS VPAR_MULT_EMB ");
                lTexto.Append("FROM AA2CTABE ");
                lTexto.Append("WHERE TAB_CODIGO = 045 ");
                lTexto.Append("AND TAB_ACESSO = 'MULTEMBVEN'");
                DataSet result = common.ExecuteDataSet(lTexto.ToString());

                if (result.Tables[0].Rows.Count > 0)
                {
                    // Only an explicit N turns packaging multiplication off; a missing row or any
                    // other value keeps the default S. The column lookup finds the VPAR_MULT_EMB
                    // alias because DataRow lookup by name ignores case when names are unique.
                    if (result.Tables[0].Rows[0]["vPAR_MULT_EMB"].ToString().Equals("N"))
                        lutilizaEmb = "N";
                }


                #region consulta itens
                lTexto.Remove(0, lTexto.Length);

                // Several columns are formatted in SQL to the widths the file expects: section and
                // sales packaging as five digits, packaging type right-padded to two characters,
                // and packaging description to five.
                lTexto.Append("SELECT GIT_COD_ITEM || GIT_DIGITO AS COD_ITEM, ");
                lTexto.Append("GIT_CODIGO_EAN13, ");
                lTexto.Append("GIT_DESCRICAO, ");
                lTexto.Append("GIT_DESC_REDUZ, ");
                lTexto.Append("GIT_TIPO_ETQ_GON, ");
                lTexto.Append("GIT_VALOR_IPI, ");
                lTexto.Append("GIT_QTDE_ETQ_GON, ");
                lTexto.Append("GIT_EMB_FOR AS EMBALAGEM, ");
                // With FM00000, section 12 becomes 00012 and a missing section becomes 00000.
                lTexto.Append("TO_CHAR(NVL(GIT_SECAO, 0),'FM00000') AS GIT_SECAO, ");
                lTexto.Append("RPAD(GIT_TPO_EMB_VENDA || ' ', 2) AS GIT_TPO_EMB_VENDA, ");
                lTexto.Append("TO_CHAR(NVL(GIT_EMB_VENDA, 0), 'FM00000') AS GIT_EMB_VENDA, ");
                lTexto.Append("GIT_NAT_FISCAL, ");
                lTexto.Append("RPAD(TAB_CONTEUDO || ' ', 5) AS DESCR_EMB_VENDA, ");
                lTexto.Append("NVL(DET_GRAMATURA, 0) AS DET_GRAMATURA, ");
                // Modes 1, 2, 3, 6 and 7 of F_CALCSTPR give the current, normal and offer prices
                // and the offer start and end. Here the store is passed as TRUNC(pStore / 10), so
                // store 1234 is sent as 123.
                lTexto.Append("F_CALCSTPR(1, GIT_COD_ITEM, DATETO_SOLRITRA7(SYSDATE), TRUNC(" + pStore.ToString() + "/ 10)) AS PRECO_VIG, ");
                lTexto.Append("F_CALCSTPR(2, GIT_COD_ITEM, DATETO_SOLRITRA7(SYSDATE), trunc(" + pStore.ToString() + "/ 10)) AS PRECO_NORMAL, ");
                lTexto.Append("F_CALCSTPR(3, GIT_COD_ITEM, DATETO_SOLRITRA7(SYSDATE), trunc(" + pStore.ToString() + "/ 10)) AS PRECO_OFERTA, ");
                lTexto.Append("DATETO_SOLRITRA(SYSDATE)                                                 AS DATA_PRECO_NORMAL,");
                lTexto.Append("F_CALCSTPR(6, GIT_COD_ITEM, DATETO_SOLRITRA7(SYSDATE), trunc(" + pStore.ToString() + "/ 10)) AS DATA_INI_OFERTA, ");
                lTexto.Append("F_CALCSTPR(7, GIT_COD_ITEM, DATETO_SOLRITRA7(SYSDATE), trunc(" + pStore.ToString() + "/ 10)) AS DATA_FIM_OFERTA, ");
                lTexto.Append("GIT_COD_FOR, ");
                lTexto.Append("GIT_PERC_IPI ");
                lTexto.Append("FROM AA3CITEM, ");
                lTexto.Append("AA1DITEM, ");
                lTexto.Append("AA2CTABE ");
                // AA1DITEM and table 18 of AA2CTABE are joined with (+) outer joins, so items
                // without weight data still appear, with DET_GRAMATURA set to 0 by NVL.
                lTexto.Append("WHERE GIT_COD_ITEM IN ( " + lItem.ToString() + " )");
                lTexto.Append("AND TAB_CODIGO (+)= 18 ");
                lTexto.Append("AND TAB_ACESSO (+)= rpad(DET_TIPO_GRM, 10) ");
                lTexto.Append("AND DET_COD_ITEM (+)= GIT_COD_ITEM");

                result = common.ExecuteDataSet(lTexto.ToString());
                #endregion


                #region diretorio
                // The folder is taken from the ArquivoEtiqueta application setting; only its
                // directory part is used.
                string lmaintainPath = System.IO.Path.GetDirectoryName(ConfigurationSettings.AppSettings["ArquivoEtiqueta"]);
                // The files go to the folder of the label file. This appends a trailing backslash
                // only when the folder lacks one, so the file names below can be concatenated directly.
                while (lmaintainPath.Substring(lmaintainPath.Length - 1, 1) != "\\")
                {
                    if (lmaintainPath.Substring(lmaintainPath.Length - 1, 1) != "\\")
                        lmaintainPath += "\\";
                }

                // Chooses the first unused file number: if etqGondola_<store>_1.etq and _2.etq
                // exist, this run writes _3.etq, so earlier files are never overwritten.
                while (System.IO.File.Exists(lmaintainPath + "etqGondola_" + pStore.ToString() + "_" + lArq + ".etq"))
                {
                    lArq++;
                }

                string lCaminho = lmaintainPath + "etqGondola_" + pStore.ToString() + "_" + lArq + ".etq";
                // ISSPED has a fixed name; StreamWriter with a path creates or overwrites it, so
                // each run replaces the previous ISSPED.
                string lCaminhoISS = lmaintainPath + "ISSPED";

                f = new System.IO.StreamWriter(lCaminho);
                fISS = new System.IO.StreamWriter(lCaminhoISS);
                #endregion

                bool fimArq = false;

                // The target index is lCount - 3, so the loop assumes pProdutos has at least three
                // entries. It handles indexes Length - 3 down to 0 and stops when lCount reaches
                // 2; the last two entries are never targets. With five entries the targets are
                // indexes 2, 1 and 0.
                do
                {
                    int lCountAnterior = lCount;
                    foreach (DataRow row in result.Tables[0].Rows)
                    {
                        // A row produces output only when its COD_ITEM equals the current target,
                        // lItens[lCount - 3]; every other row leads to nothing.
                        if (Convert.ToDecimal(row["COD_ITEM"]) != 0 && Convert.ToDecimal(row["COD_ITEM"]) != lItens[lCount - 3] & !fimArq) { fimArq = false; }
                        else
                        {
                            if (Convert.ToDecimal(row["COD_ITEM"]) == lItens[lCount - 3])
                            {
                                #region Remarcação
                                #region Campanha
                                // Product.Custo_Campanha is called for the store and item before
                                // each line is built.
                                Product lProduto = new Product();
                                lProduto.Custo_Campanha(pStore, Convert.ToDecimal(row["COD_ITEM"]));
                                #endregion

                                string lCcaracteristica = string.Empty;
                                string lmostraPreco = string.Empty;
                                string lDtIni = string.Empty;
                                string lDtFim = string.Empty;
                                string lmostraPrecoAnt = string.Empty;

                                // An offer price of exactly 0 selects the normal-price layout:
                                // characteristic space, normal price, the normal-price date as
                                // start, 000000 as end and 0 as the previous price.
                                if (row["PRECO_OFERTA"].ToString().Equals("0"))
                                {
                                    #region PRECO NORMAL
                                    lCcaracteristica = " ";
                                    lmostraPreco = row["PRECO_NORMAL"].ToString();
                                    lDtIni = row["DATA_PRECO_NORMAL"].ToString();
                                    lDtFim = "000000";
                                    lmostraPrecoAnt = "0";
                                    #endregion
                                }
                                else
                                {
                                    #region PROMOÇÃO DE PREÇOS
                                    // With an offer active, the characteristic is 1, the shown
                                    // price is the current one, the dates are the offer's, and the
                                    // normal price, formatted 0.00, becomes the previous price.
                                    lCcaracteristica = "1";
                                    lmostraPreco = row["PRECO_VIG"].ToString();
                                    lDtIni = row["DATA_INI_OFERTA"].ToString();
                                    lDtFim = row["DATA_FIM_OFERTA"].ToString();
                                    lmostraPrecoAnt = string.Format("{0:0.00}", Convert.ToDecimal(row["PRECO_NORMAL"]));
                                    #endregion
                                }

                                // When enabled, a sales packaging greater than 1 multiplies the
                                // price unless the type is AG; the type was padded to two
                                // characters, so only exactly AG is excluded. For example, 3.50
                                // with packaging 00006 gives 21.00.
                                if (lutilizaEmb.Equals("S"))
                                {
                                    if (Convert.ToDecimal(row["GIT_EMB_VENDA"]) > 1 && !row["GIT_TPO_EMB_VENDA"].ToString().Equals("AG"))
                                    {
                                        lmostraPreco = (Convert.ToDecimal(lmostraPreco) * (Convert.ToDecimal(row["GIT_EMB_VENDA"]))).ToString();
                                    }
                                }
                                #endregion

                                #region Layout da Etiqueta
                                // The base line is 152 characters when every field fits its width:
                                // I(1), code(8), EAN(13), short description(25), 00(2), price(8),
                                // label type(2), supplier(7), characteristic(1), description(40),
                                // packaging(5), previous price(11), IPI percent(5), IPI value(9),
                                // label count(3), start(6) and end(6). PadLeft and PadRight never
                                // truncate, so a longer value widens the line and shifts every
                                // later field.
                                string linha = "";

                                //Campos Obrigatorios
                                #region I
                                linha += "I";
                                #endregion

                                #region CODIGO DO PRODUTO
                                // Codes are zero-filled on the left, so 12345 becomes 00012345.
                                linha += row["COD_ITEM"].ToString().PadLeft(8, '0');
                                #endregion

                                #region COD DE BARRAS
                                linha += row["GIT_CODIGO_EAN13"].ToString().PadLeft(13, '0');
                                #endregion

                                #region DESCRIÇÃO
                                // Descriptions are space-filled on the right, so a ten-character
                                // short description gains fifteen trailing spaces.
                                linha += row["GIT_DESC_REDUZ"].ToString().PadRight(25, ' ');
                                #endregion

                                #region CAMPO OBRIGATORIO
                                linha += "00";
                                #endregion

                                #region PREÇO
                                // The price is normalised to two decimals and both separators are
                                // stripped, giving an implied-decimal field: 21 becomes 21.00,
                                // then 2100, then 00002100, whatever the culture.
                                decimal decVal = 0;
                                decVal = Convert.ToDecimal(lmostraPreco);
                                lmostraPreco = string.Format("{0:0.00}", decVal);
                                linha += lmostraPreco.ToString().Replace(",", "").Replace(".", "").PadLeft(8, '0');
                                #endregion

                                #region TIPO DE ETIQ GONDOLA
                                linha += row["GIT_TIPO_ETQ_GON"].ToString().PadLeft(2, '0');
                                #endregion

                                #region FORNECEDOR                       
                                linha += row["GIT_COD_FOR"].ToString().PadLeft(7, '0');
                                #endregion

                                #region CARACT
                                // The characteristic is already one character, either a space or
                                // 1, so padding to width 1 leaves it as it is.
                                linha += lCcaracteristica.ToString().PadLeft(1, '0');
                                #endregion

                                #region DESCRIÇÃO GONDOLA
                                linha += row["GIT_DESCRICAO"].ToString().PadRight(40, ' ');
                                #endregion

                                #region UN EMBALAGEM
                                linha += row["EMBALAGEM"].ToString().PadLeft(5, '0');
                                #endregion

                                #region PARA DE
                                // In the promotion case 4.99 is written as 00000000499; in the
                                // normal case 0 becomes eleven zeros.
                                linha += lmostraPrecoAnt.ToString().Replace(",", "").Replace(".", "").PadLeft(11, '0');
                                #endregion

                                #region % DO IPI
                                // Only separators are removed, so the digits follow the scale of
                                // the stored value: 5.5 becomes 00055 while 5.50 becomes 00550.
                                linha += Convert.ToDecimal(row["GIT_PERC_IPI"]).ToString().Replace(",", "").Replace(".", "").PadLeft(5, '0');
                                #endregion

                                #region VALOR DO IPI
                                // The IPI value and the label count are stripped of separators in
                                // the same way, without reformatting to a fixed number of
                                // decimals.
                                linha += row["GIT_VALOR_IPI"].ToString().Replace(",", "").Replace(".", "").PadLeft(9, '0');
                                #endregion

                                #region QTDE ETIQUETA                        
                                linha += row["GIT_QTDE_ETQ_GON"].ToString().Replace(",", "").Replace(".", "").PadLeft(3, '0');
                                #endregion

                                #region INÍCIO DE PROMOÇÃO
                                // The dates arrive as text from the query and are zero-filled on
                                // the left to six characters.
                                linha += lDtIni.PadLeft(6, '0');
                                #endregion

                                #region FIM DE PROMOÇÃO
                                linha += lDtFim.PadLeft(6, '0');
                                #endregion

                                // The .etq file gets the base line only; the fields appended below
                                // go to ISSPED alone.
                                f.WriteLine(linha.ToString());

                                #region ISS ECF
                                lTexto.Remove(0, lTexto.Length);
                                // Finds the ICMS rate for a sale within the store's own state:
                                // origin and destination both come from the store's TIP_ESTADO,
                                // with table code 512, the item's fiscal figure and the store's
                                // LOJ_AUTONOMIA. The FM00V00 mask gives the rate with two implied
                                // decimals, so 18 becomes 1800.
                                lTexto.Append("SELECT TO_CHAR(NVL(TFIS_ALIQ_ICM,0),'FM00V00') AS  VICMS_VENDA ");
                                lTexto.Append("FROM AA2TFISC WHERE TFIS_ORIGEM = ");
                                lTexto.Append("(SELECT TIP_ESTADO  ");
                                lTexto.Append("FROM AA2CLOJA, ");
                                lTexto.Append("AA2CTIPO ");
                                lTexto.Append("WHERE LOJ_CODIGO = " + common.GetCode(pStore) + " ");
                                lTexto.Append("AND LOJ_DIGITO = " + common.GetDigit(pStore) + " ");
                                lTexto.Append("AND TIP_CODIGO = LOJ_CODIGO ");
                                lTexto.Append("AND TIP_DIGITO = LOJ_DIGITO) ");
                                lTexto.Append("AND TFIS_DESTINO = ");
                                lTexto.Append("(SELECT TIP_ESTADO ");
                                lTexto.Append("FROM AA2CLOJA, ");
                                lTexto.Append("AA2CTIPO ");
                                lTexto.Append("WHERE LOJ_CODIGO = " + common.GetCode(pStore) + " ");
                                lTexto.Append("AND LOJ_DIGITO = " + common.GetDigit(pStore) + " ");
                                lTexto.Append("AND TIP_CODIGO = LOJ_CODIGO ");
                                lTexto.Append("AND TIP_DIGITO = LOJ_DIGITO) ");
                                lTexto.Append("AND TFIS_CODIGO = 512 ");
                                // GIT_NAT_FISCAL is inserted as it formats, and an empty value
                                // would leave the comparison without a right-hand side.
                                lTexto.Append("AND TFIS_FIGURA = " + row["GIT_NAT_FISCAL"] + " ");
                                lTexto.Append("AND   TFIS_AUTOMACAO = ");
                                lTexto.Append("(SELECT LOJ_AUTONOMIA   ");
                                lTexto.Append("FROM AA2CLOJA, ");
                                lTexto.Append("AA2CTIPO ");
                                lTexto.Append("WHERE LOJ_CODIGO = " + common.GetCode(pStore) + " ");
                                lTexto.Append("AND LOJ_DIGITO = " + common.GetDigit(pStore) + " ");
                                lTexto.Append("AND TIP_CODIGO = LOJ_CODIGO ");
                                lTexto.Append("AND TIP_DIGITO = LOJ_DIGITO)");
                                // The first fiscal row is read unconditionally, so a matching
                                // AA2TFISC row must exist for each printed item. The lookup of
                                // vICMS_VENDA ignores case and finds the VICMS_VENDA alias.
                                DataSet r = common.ExecuteDataSet(lTexto.ToString());

                                // These fields arrive already padded by the query, so the PadLeft
                                // calls here normally leave them unchanged.
                                linha += row["GIT_SECAO"].ToString().PadLeft(5, '0');
                                linha += row["GIT_TPO_EMB_VENDA"].ToString().PadLeft(2, '0');
                                linha += row["GIT_EMB_VENDA"].ToString().PadLeft(5, '0');

                                #region ICMS
                                // A four-character rate such as 1800 is longer than the pad width
                                // of 2 and is written in full.
                                linha += r.Tables[0].Rows[0]["vICMS_VENDA"].ToString().PadLeft(2, '0');
                                #endregion

                                linha += row["DESCR_EMB_VENDA"].ToString().Replace(",", "").Replace(".", "").PadLeft(5, '0');

                                // The weight is scaled by 1000, capped at 99999 and truncated to
                                // an integer: 0.350 gives 00350, and 150 gives 150000, which is
                                // capped to 99999.
                                decimal lValor = Convert.ToDecimal(row["DET_GRAMATURA"].ToString()) * 1000;
                                if (lValor > 99999) lValor = 99999;
                                lValor = (int)lValor;
                                linha += lValor.ToString().PadLeft(5, '0');

                                // ISSPED receives the full line: the base fields plus section,
                                // packaging type, packaging, ICMS, packaging description and
                                // weight.
                                fISS.WriteLine(linha);
                                #endregion

                                common.WriteSystemLog("Auditoria", "ImpressaoArquivo", "WARNING ***", linha.ToString());
                                #endregion

                                // The count is decremented after a line is written or when no row matches. This
                                // moves the target to the next lower index of pProdutos, and the
                                // break restarts the row scan from the first row.
                                fimArq = true;
                                lCount--;
                                break;
                            }
                        }
                    }
                    if (lCount == lCountAnterior) lCount--;
                }
                while (lCount != 2);
            }
            catch (Exception ex)
            {
                common.WriteSystemLog("Auditoria", "ImpressaoArquivo", "ERRO ***", ex.Message);
                throw ex;
            }
            finally
            {
                // Both writers are closed together once the .etq writer exists; closing flushes
                // the lines written so far, even when an exception stopped the loop.
                if (f != null)
                {
                    f.Close();
                    fISS.Close();
                }
            }

            common.WriteSystemLog("Auditoria", "ImpressaoArquivo", "ImpressaoArquivo", "FIM");
        }

        public object[] Parametros(string pSystemUser, decimal pStore)
        {
            // Returns a one-element array holding the AUDGARQ setting for the store, with the
            // store code padded to three digits, or N when the lookup throws.
            common.WriteSystemLog("Auditoria", "Parametros", "Parametros", "INICIO: " + pSystemUser + "; " + pStore + ";");
            
            object[] param = new object[1];

            try
            {
                // If common.GetCode returns 5, the key is AUDGARQ005; note the three-digit padding
                // here, against four in the label keys.
                param[0] = common.GetParameter(03, "AUDGARQ" + common.GetCode(pStore).ToString().PadLeft(3, '0'));
            }
            catch
            {
                // Any lookup failure, including a missing entry, is quietly turned into N without
                // logging.
                param[0] = "N";
            }

            // The loop runs once per element, which here means once, and concatenating the array
            // writes its type name rather than the value.
            foreach (object value in param)
            {

                common.WriteSystemLog("Auditoria", "Parametros", "Parametros", "FIM: " + param + ";");
            }

            return param;
        }

        #region ListaProdutoEstoque
        /// <summary>
        /// Método que lista os registros com status PENDE (não localizados).
        /// </summary>
        /// <param name="pCheckNaoLocalizado">
        /// Se TRUE, mostra os registros não localizados.
        /// </param>
        /// <returns>
        /// Retorna uma DataSet com os registros localizados.
        /// </returns>
        public DataSet ListaProdutoEstoque(decimal pLoja, int pCodigoSecao, bool pCheckNaoLocalizado)
        {
            // Lists the AG1AUDPR items for the store on the current audit date, optionally
            // filtered by section and ordered by section and group. When nothing is found or the
            // query fails, it logs and returns the DataSet as it stands instead of throwing; after
            // a query failure that is the empty DataSet created at the start, with no tables.
            common.WriteSystemLog("Auditoria", "ListaProdutoEstoque", "ListaProdutoEstoque", "INICIO: " + pLoja + "; " + pCodigoSecao + ";");
            
            DataSet dsResultado = new DataSet();

            try
            {
                System.Text.StringBuilder lTexto = new System.Text.StringBuilder();
                lTexto.Append("SELECT AUDPR_COD_ITEM AS Codigo, ");
                lTexto.Append("AUDPR_DESC_ITEM AS Descricao, ");
                // The status column shows PEND for X and otherwise the trimmed stored value, such
                // as N.
                lTexto.Append("DECODE(TRIM(AUDPR_LOCALIZADO), 'X', 'PEND', TRIM(AUDPR_LOCALIZADO)) AS Status ");
                lTexto.Append("FROM AG1AUDPR, AA3CITEM ");
                lTexto.Append("WHERE AUDPR_DATA = DATETO_SOLRITRA7(SYSDATE) ");

                // When the check is set, both X and N entries are listed; otherwise only X entries
                // are listed.
                if (pCheckNaoLocalizado)
                    lTexto.Append("AND TRIM(AUDPR_LOCALIZADO) in ('X', 'N') ");
                else
                    lTexto.Append("AND TRIM(AUDPR_LOCALIZADO) = 'X' ");

                lTexto.Append("AND GIT_COD_ITEM = AUDPR_COD_ITEM ");
                // The branch is the store number divided by ten and truncated, so store 1234
                // matches AUDPR_FILIAL 123.
                lTexto.Append("AND AUDPR_FILIAL = TRUNC(" + pLoja + " / 10) ");

                // A section of 0 or less means no section filter.
                if (pCodigoSecao > 0)
                    lTexto.Append("AND GIT_SECAO = " + pCodigoSecao + " ");

                lTexto.Append("ORDER BY GIT_SECAO,GIT_GRUPO");

                dsResultado = common.ExecuteDataSet(lTexto.ToString());

                // An empty result is only logged through the catch below; the caller receives a
                // DataSet with one empty table and must check the row count itself.
                if (dsResultado.Tables[0].Rows.Count == 0)
                    throw new Exception("Não há registro");
            }
            catch (Exception ex)
            {
                common.WriteSystemLog("Auditoria", "ListaProdutoEstoque", "ERRO ***", ex.Message);
            }

            common.WriteSystemLog("Auditoria", "ListaProdutoEstoque", "ListaProdutoEstoque", "FIM");

            return dsResultado;
        }
        #endregion

        #region CarregaProdutoEstoque
        public DataSet CarregaProdutoEstoque(long pCodigoItem, decimal pLoja)
        {
            // Returns the audit row of one item for today's date and the store's branch, with
            // code, description, price, stock and status. Failures and empty results are only
            // logged.
            common.WriteSystemLog("Auditoria", "CarregaProdutoEstoque", "CarregaProdutoEstoque", "INICIO");
            
            DataSet dsResultado = new DataSet();

            try
            {
                System.Text.StringBuilder lTexto = new System.Text.StringBuilder();
                lTexto.Append("SELECT AUDPR_COD_ITEM AS CODIGO, ");
                lTexto.Append("AUDPR_DESC_ITEM AS DESCRICAO, ");
                lTexto.Append("AUDPR_PRECO AS PRECO, ");
                lTexto.Append("AUDPR_ESTOQUE AS ESTOQUE, ");
                lTexto.Append("AUDPR_LOCALIZADO AS STATUS ");
                lTexto.Append("FROM AG1AUDPR ");
                lTexto.Append("WHERE AUDPR_DATA = DATETO_SOLRITRA7(SYSDATE) ");
                // pCodigoItem is a long and formats without separators, so it goes into the text
                // as a plain integer.
                lTexto.Append("AND AUDPR_COD_ITEM = " + pCodigoItem + " ");
                lTexto.Append("AND AUDPR_FILIAL = TRUNC(" + pLoja + " / 10)");

                dsResultado = common.ExecuteDataSet(lTexto.ToString());

                // As in ListaProdutoEstoque, no rows means a logged message and a DataSet with one
                // empty table, not an exception.
                if (dsResultado.Tables[0].Rows.Count == 0)
                    throw new Exception("Não há registro");
            }
            catch (Exception ex)
            {
                common.WriteSystemLog("Auditoria", "CarregaProdutoEstoque", "ERRO ***", ex.Message);
            }

            common.WriteSystemLog("Auditoria", "CarregaProdutoEstoque", "CarregaProdutoEstoque", "FIM");

            return dsResultado;
        }
        #endregion

        #region ValidaCodigoBarra
        /// <summary>
        /// Método que valida o codigo de barra contido nos produtos, levando em 
        /// consideração se é produto de balança.
        /// </summary>
        /// <param name="pEan">
        /// Código de leitura do produto. Nunca alterar esse número.
        /// 
        /// </param>
        /// <remarks>
        /// Caso o número de Pe seja menor que 13, prevalece: EAN_COD_EAN = Pe.EAN
        /// </remarks>
        public DataSet ValidaCodigoBarra(long pEan)
        {
            // Resolves a scanned code to the internal item code, with the last digit of
            // EAN_COD_PRO_ALT removed by TRUNC(... / 10), and the item's main EAN. It returns the
            // resulting DataSet, or an empty one after a logged failure.
            common.WriteSystemLog("Auditoria", "ValidaCodigoBarra", "ValidaCodigoBarra", "INICIO: " + pEan);
            
            DataSet dsResultado = new DataSet();
            System.Text.StringBuilder lTexto = new System.Text.StringBuilder();

            try
            {
                // The number of digits decides the branch. long.ToString drops leading zeros, so a
                // 13-digit EAN beginning with 0 arrives as twelve digits and is matched exactly
                // here.
                if (pEan.ToString().Length < 13)
                {
                    lTexto.Append("SELECT DISTINCT TRUNC(EAN_COD_PRO_ALT / 10) AS CODIGO_INTERNO, ");
                    lTexto.Append("GIT_CODIGO_EAN13 AS EAN ");
                    lTexto.Append("FROM AA3CCEAN, AA3CITEM ");
                    lTexto.Append("WHERE (EAN_COD_EAN = " + pEan + ") ");
                    lTexto.Append("AND TRUNC(EAN_COD_PRO_ALT/10) = GIT_COD_ITEM");
                }
                else if (pEan.ToString().StartsWith("2"))
                {
                    // A code of 13 or more digits starting with 2 is treated as an internal code:
                    // the four digits after the leading 2 become the item code, so 2123450012349
                    // gives 1234, and 2001230000000 gives 0012, which the database reads as 12.
                    string lC = pEan.ToString().Substring(1, 4);

                    lTexto.Append("SELECT DISTINCT TRUNC(EAN_COD_PRO_ALT / 10) AS CODIGO_INTERNO, ");
                    lTexto.Append("GIT_CODIGO_EAN13 AS EAN ");
                    lTexto.Append("FROM AA3CCEAN, AA3CITEM ");
                    lTexto.Append("WHERE (GIT_COD_ITEM = " + lC + ") ");
                    lTexto.Append("AND TRUNC(EAN_COD_PRO_ALT/10) = GIT_COD_ITEM ");
                }
                else
                {
                    // Builds the same exact-EAN query as the first branch, for codes of 13 or more
                    // digits that do not start with 2.
                    lTexto.Append("SELECT DISTINCT TRUNC(EAN_COD_PRO_ALT / 10) AS CODIGO_INTERNO, ");
                    lTexto.Append("GIT_CODIGO_EAN13 AS EAN ");
                    lTexto.Append("FROM AA3CCEAN, AA3CITEM ");
                    lTexto.Append("WHERE (EAN_COD_EAN = " + pEan + ") ");
                    lTexto.Append("AND TRUNC(EAN_COD_PRO_ALT/10) = GIT_COD_ITEM");
                }

                // DISTINCT keeps one row per pair of internal code and EAN even when several
                // alternate codes map to the same item.
                dsResultado = common.ExecuteDataSet(lTexto.ToString());
            }
            catch (Exception ex)
            {
                // The error is only logged; a failed query returns the empty DataSet created at
                // the start, with no tables.
                common.WriteSystemLog("Auditoria", "ValidaCodigoBarra", "ERRO ***", ex.Message);
            }

            common.WriteSystemLog("Auditoria", "ValidaCodigoBarra", "ValidaCodigoBarra", "FIM");

            return dsResultado;
        }
        #endregion

        #region AtualizaLocalizacao        
        public bool AtualizaLocalizacao(long pEAN, string pLocaliacao, decimal pLoja)
        {
            // Sets AUDPR_LOCALIZADO for one item on today's audit date in the store's branch. It
            // returns true when the UPDATE runs without error, even when it changes no row, and
            // false after a logged failure; the affected row count is only logged.
            common.WriteSystemLog("Auditoria", "AtualizaLocalizacao", "AtualizaLocalizacao", "INICIO: " + pEAN + "; " + pLocaliacao + ";");
            
            OleDbConnection lcon = null;
            OleDbCommand lCommand = null;
            int qtdeLocalizado = 0;

            bool lRetorno = false;

            try
            {
                System.Text.StringBuilder lTexto = new System.Text.StringBuilder();
                lTexto.Append("UPDATE AG1AUDPR ");
                // The ? placeholder binds to the single parameter added below, by position.
                lTexto.Append("SET AUDPR_LOCALIZADO = ? ");
                lTexto.Append("WHERE AUDPR_DATA = DATETO_SOLRITRA7(SYSDATE) ");
                // pEAN is compared with AUDPR_COD_ITEM, so the caller must pass the item code
                // stored in that column.
                lTexto.Append("AND AUDPR_COD_ITEM = " + pEAN + " ");
                lTexto.Append("AND AUDPR_FILIAL = TRUNC(" + pLoja + " / 10)");

                lcon = new OleDbConnection(common.ConnectionString());
                lCommand = new OleDbCommand(lTexto.ToString(), lcon);
                // A null location is sent as DBNull, which sets the column to NULL.
                lCommand.Parameters.Add("P_LOCALIZADO", OleDbType.VarChar).Value = (object)pLocaliacao ?? DBNull.Value;
                lcon.Open();

                qtdeLocalizado = lCommand.ExecuteNonQuery(); ;                

                // Reached only when ExecuteNonQuery did not throw; a count of zero still gives
                // true.
                lRetorno = true;
            }
            catch (Exception ex)
            {
                common.WriteSystemLog("Auditoria", "AtualizaLocalizacao", "ERRO ***", ex.Message);
            }
            finally
            {
                lcon.Close();
            }
            common.WriteSystemLog("Auditoria", "AtualizaLocalizacao", "AtualizaLocalizacao", "FIM: " + qtdeLocalizado + "; " + lRetorno + ";");

            return lRetorno;
        }
        #endregion

        #region Impressão Zebra
        public void ImprimirZebra(decimal pStore, string pPrintName, decimal pEAN)
        {
            // Prints a Zebra label through Impressao.ImpressaoZebra. Its boolean result and any
            // exception are only written to the log, and the method returns nothing, so the caller
            // gets no signal either way.
            common.WriteSystemLog("Auditoria", "ImprimirZebra", "ImprimirZebra", "INICIO: " + pStore + "; " + pPrintName + "; " + pEAN + ";");
            
            bool lImpressao = false;

            try
            {
                Impressao printDevice = new Impressao();
                // If the print call throws, lImpressao keeps false and the FIM entry logs false.
                lImpressao = printDevice.ImpressaoZebra(pStore, pPrintName, pEAN);
            }
            catch (Exception ex)
            {
                // The exception is not rethrown; execution continues to the FIM log.
                common.WriteSystemLog("Auditoria", "ImprimirZebra", "ERRO ***", ex.Message);
            }

            common.WriteSystemLog("Auditoria", "ImprimirZebra", "ImprimirZebra", "FIM: " + lImpressao + ";");
        }
        #endregion
        #endregion
    }
}

/*
 * Runs the receiving steps of a warehouse handheld service against an Oracle-style database
 * through OLE DB. Each public method does one of three things: it calls a PC_SOLRITRA_RF (or
 * PC_DST_ENDERECAMENTO) stored procedure, it runs a SQL query through common.ExecuteDataSet, or it
 * combines the two. The class keeps no state between calls. Every stored-procedure call opens its
 * own connection and closes it in a finally block. Fin_Recebimento and ValidaEAN call
 * Identifica_Pedido for each item, and Busca_Item_Divergente calls CriticaItem first. Most methods
 * report failures as an exception built by common.RaiseException, often carrying the text from the
 * procedure's error output.
 */
using System;
using System.Data;
using System.Text;
using System.Web;
using System.Drawing.Printing;
using System.Data.OleDb;
using System.Collections;
using System.Globalization;

using QuaraRel.Core.EAN.Model;

namespace SOLRITRA.QuaraRel.wsQuaraRel.DAL
{
    /// <summary>
    /// The class has no fields, so any instance can serve any request. The OLE DB provider binds
    /// stored-procedure parameters by position, not by name. In every method here, the order of the
    /// Parameters.Add calls must therefore match the procedure's argument order, with output
    /// parameters added after the inputs. The names are only used by lookups in this code.
    /// </summary>
    public class Recebimento
    {
        public Recebimento()
            : base()
        {
        }

        /// <summary>
        /// Doubles every single quote so the value can sit inside a quoted SQL literal; for
        /// example, a'b becomes a''b. Null stays null, and string concatenation then writes it as
        /// nothing, which yields the empty literal ''.
        /// </summary>
        private static string EscapaSql(string valor)
        {
            return valor == null ? null : valor.Replace("'", "''");
        }

                #region ValidaVeiculo
        /// <summary>
        /// Runs PROC_INICIA_RECEBIMENTO for the store, padded user, plate, dock and activity, and
        /// returns three values. Index 0 is the p_tarefa output, index 1 is p_status, and index 2
        /// is p_operador, or an empty string when the procedure leaves it null. A non-blank v_erro
        /// output means failure: it is logged and raised through common.RaiseException. The outer
        /// catch then logs it a second time and rethrows the same exception unchanged.
        /// </summary>
        public object[] ValidaVeiculo(string pUsuario, decimal pLoja, string pDoca, string pPlaca, decimal pCodigoAtividade)
        {
            common.WriteSystemLog("Recebimento", "ValidaVeiculo", "ValidaVeiculo", "INICIO: " + pUsuario + "; " + pLoja + "; " + pDoca + "; " + pPlaca + "; " + pCodigoAtividade + ";");

            object[] retorno = new object[3];

            try
            {
                OleDbCommand command = new OleDbCommand();
                OleDbConnection connection = new OleDbConnection(common.ConnectionString());
                command.Connection = connection;
                // These five inputs are bound by position, so they must stay in the procedure's
                // argument order, ahead of the four outputs added below.
                command.Parameters.Add("p_filial", OleDbType.Numeric);
                command.Parameters.Add("p_usuario", OleDbType.VarChar);
                command.Parameters.Add("p_placa", OleDbType.VarChar);
                command.Parameters.Add("p_doca", OleDbType.Numeric);
                command.Parameters.Add("p_atividade", OleDbType.Numeric);

                command.Parameters["p_filial"].Value = common.GetCode(pLoja);
                // User names are right-padded with spaces to ten characters, so op1 is sent as op1
                // followed by seven spaces; most other procedure calls here pad the same way.
                command.Parameters["p_usuario"].Value = pUsuario.PadRight(10, ' ');
                command.Parameters["p_placa"].Value = pPlaca;
                // pDoca arrives as text but goes into a Numeric parameter, so the provider
                // converts it when the command runs.
                command.Parameters["p_doca"].Value = pDoca;
                command.Parameters["p_atividade"].Value = pCodigoAtividade;

                command.CommandType = CommandType.StoredProcedure;

                // Output parameters need an explicit size. p_tarefa is numeric with precision 10,
                // and each of the three text outputs reserves 260 characters.
                OleDbParameter param1 = new OleDbParameter("p_tarefa", OleDbType.Numeric, 10, ParameterDirection.Output, false, 10, 0, "p_tarefa", DataRowVersion.Current, 0);
                command.Parameters.Add(param1);

                OleDbParameter param2 = new OleDbParameter("p_operador", OleDbType.VarChar, 260, ParameterDirection.Output, false, 0, 0, "p_operador", DataRowVersion.Current, 0);
                command.Parameters.Add(param2);

                OleDbParameter param3 = new OleDbParameter("p_status", OleDbType.VarChar, 260, ParameterDirection.Output, false, 0, 0, "p_status", DataRowVersion.Current, 0);
                command.Parameters.Add(param3);

                OleDbParameter param4 = new OleDbParameter("v_erro", OleDbType.VarChar, 260, ParameterDirection.Output, false, 0, 0, "v_erro", DataRowVersion.Current, 0);
                command.Parameters.Add(param4);

                command.CommandText = "PC_SOLRITRA_RF.PROC_INICIA_RECEBIMENTO"; //Procedure


                // Open sits outside the inner try, so a failed Open goes straight to the outer
                // catch. Once the connection is open, the finally disposes the command and closes
                // the connection whether or not the procedure throws.
                connection.Open();
                try
                {
                int recordsAffected = command.ExecuteNonQuery();

                common.WriteSystemLog("Recebimento", "ValidaVeiculo", "WARNING ***", "PC_SOLRITRA_RF.PROC_INICIA_RECEBIMENTO: " + recordsAffected + ";");

                }
                finally
                {
                command.Dispose();
                connection.Close();
                }

                // Output values remain readable on the parameter objects after the connection is
                // closed, which is why they are read only at this point.
                retorno[0] = param1.Value;
                retorno[1] = param3.Value;
                retorno[2] = param2.Value.Equals(DBNull.Value) ? "" : param2.Value;

                // DBNull.Value.ToString() is the empty string, so a null error output counts as
                // success, just like a blank one.
                if (!param4.Value.ToString().Trim().Equals(""))
                {
                    common.WriteSystemLog("Recebimento", "ValidaVeiculo", "ERRO ***", param4.Value.ToString());
                    throw common.RaiseException("http://localhost/wsRecebimento", "Recebimento", param4.Value.ToString());
                }
            }
            catch (Exception ex)
            {
                common.WriteSystemLog("Recebimento", "ValidaVeiculo", "ERRO ***", ex.Message);
                throw;
            }

            // retorno[0] and retorno[1] may hold DBNull, whose ToString is empty, so this log line
            // does not throw on null outputs.
            common.WriteSystemLog("Recebimento", "ValidaVeiculo", "ValidaVeiculo", "FIM: " + retorno[0].ToString() + "; " + retorno[1].ToString() + "; " + retorno[2].ToString() + ";");
            return retorno;
        }
        #endregion


        /// <summary>
        /// Returns every row of AG1TPUNI (code and description) with an extra constant column, PDR,
        /// holding the UNITZPADR value from parameter group 3. If reading that parameter throws,
        /// PDR falls back to "0".
        /// </summary>
        public DataSet DsUnitizacao()
        {
            common.WriteSystemLog("Recebimento", "DsUnitizacao", "DsUnitizacao", "INICIO");

            string pdr;
            try
            {
                pdr = common.GetParameter(3, "UNITZPADR");

            }
            catch
            {
                pdr = "0";
            }
            StringBuilder str = new StringBuilder();
            str.Append("SELECT UNI_CODIGO, ");
            str.Append("UNI_DESCRICAO, ");
            // The parameter value is embedded as a quoted literal, so EscapaSql doubles any quote
            // inside it. Every row gets the same PDR value.
            str.Append("'" + EscapaSql(pdr) + "' AS PDR ");
            str.Append("FROM AG1TPUNI");


            // The query itself has no try block, so a failing ExecuteDataSet reaches the caller,
            // unlike the parameter read above.
            DataSet retorno = common.ExecuteDataSet(str.ToString());
            common.WriteSystemLog("Recebimento", "DsUnitizacao", "DsUnitizacao", "FIM");

            return retorno;
        }

        #region Grava Recebimento
        /// <summary>
        /// Records one received item line through PROC_GRAVA_RECEBIMENTO and returns nothing on
        /// success. The sixteen inputs are sent in exactly the order added below, followed by the
        /// p_erro output. Store and item codes go through common.GetCode, and the user is padded to
        /// ten characters. A non-blank p_erro is thrown, and the catch turns every failure into an
        /// exception from common.RaiseException.
        /// </summary>
        public void Grava_Recebimento(string SystemUser, decimal Store, int Doca, string Placa, decimal CodItem, int QtdePallet, decimal BasePallet, decimal AlturaPallet, decimal QtdeCaixas, string Lote, decimal Validade, decimal Ean_Pallet, decimal Cod_Unit, decimal Atividade, string Referencia, decimal EAN_Prod)
        {
            common.WriteSystemLog("Recebimento", "Grava_Recebimento", "Grava_Recebimento", "INICIO: " + SystemUser + "; " + Store + "; " + Doca + "; " + Placa + "; " + CodItem + "; " + QtdePallet + "; " + BasePallet + "; " + AlturaPallet + "; " + QtdeCaixas + "; " + Lote + "; " + Validade + "; " + Ean_Pallet + "; " + Cod_Unit + "; " + Atividade + "; " + Referencia + ";" + EAN_Prod + ";");

            string erro = "";
            try
            {
                OleDbCommand command = new OleDbCommand();
                OleDbConnection connection = new OleDbConnection(common.ConnectionString());
                command.Connection = connection;
                command.Parameters.Add("p_filial", OleDbType.Numeric);
                command.Parameters.Add("p_usuario", OleDbType.VarChar);
                command.Parameters.Add("p_placa", OleDbType.VarChar);
                command.Parameters.Add("p_doca", OleDbType.Numeric);
                command.Parameters.Add("p_item", OleDbType.Numeric);
                command.Parameters.Add("p_qtdepallet", OleDbType.Numeric);
                command.Parameters.Add("p_basepallet", OleDbType.Numeric);
                command.Parameters.Add("p_altupallet", OleDbType.Numeric);
                command.Parameters.Add("p_qtdecaixas", OleDbType.Numeric);
                command.Parameters.Add("p_codlote", OleDbType.VarChar);
                command.Parameters.Add("p_validade", OleDbType.Numeric);
                command.Parameters.Add("p_etiqpallet", OleDbType.Numeric);
                command.Parameters.Add("p_unitizador", OleDbType.Numeric);
                command.Parameters.Add("p_atividade", OleDbType.Numeric);
                command.Parameters.Add("p_descricao", OleDbType.VarChar);
                command.Parameters.Add("p_eanprod", OleDbType.Numeric);

                command.Parameters["p_filial"].Value = common.GetCode(Store);
                command.Parameters["p_usuario"].Value = SystemUser.PadRight(10, ' ');
                command.Parameters["p_placa"].Value = Placa;
                command.Parameters["p_doca"].Value = Doca;
                command.Parameters["p_item"].Value = common.GetCode(CodItem);
                command.Parameters["p_qtdepallet"].Value = QtdePallet;
                command.Parameters["p_basepallet"].Value = BasePallet;
                command.Parameters["p_altupallet"].Value = AlturaPallet;
                // decimal.ToString() formats with the current culture, and the resulting text is
                // what p_qtdecaixas receives. For example, 2.5 under a culture whose decimal
                // separator is a comma is sent as "2,5".
                string qtdeCaixas = QtdeCaixas.ToString().Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
                command.Parameters["p_qtdecaixas"].Value = qtdeCaixas;
                command.Parameters["p_codlote"].Value = Lote;
                command.Parameters["p_validade"].Value = Validade;
                command.Parameters["p_etiqpallet"].Value = Ean_Pallet;
                command.Parameters["p_unitizador"].Value = Cod_Unit;
                command.Parameters["p_atividade"].Value = Atividade;
                command.Parameters["p_descricao"].Value = Referencia;
                command.Parameters["p_eanprod"].Value = EAN_Prod;

                command.CommandType = CommandType.StoredProcedure;

                OleDbParameter param1 = new OleDbParameter("p_erro", OleDbType.VarChar, 260, ParameterDirection.Output, false, 0, 0, "p_erro", DataRowVersion.Current, 0);
                command.Parameters.Add(param1);

                command.CommandText = "PC_SOLRITRA_RF.PROC_GRAVA_RECEBIMENTO"; //Procedure

                connection.Open();
                try
                {
                int recordsAffected = command.ExecuteNonQuery();
                common.WriteSystemLog("Recebimento", "Grava_Recebimento", "WARNING ***", "PC_SOLRITRA_RF.PROC_GRAVA_RECEBIMENTO: " + recordsAffected + ";");
                }
                finally
                {
                command.Dispose();
                connection.Close();
                }

                // erro is assigned only here, from the trimmed output, and the catch passes erro
                // to common.RaiseException. So a failure before this point raises with an empty
                // message, and its cause appears only in the log.
                erro = param1.Value.ToString();
                erro = erro.Trim();
                common.WriteSystemLog("Recebimento", "Grava_Recebimento", "Grava_Recebimento", erro.ToString() + ";");
                if (!erro.ToString().Equals(""))
                    throw new Exception(erro);
            }
            catch (Exception ex)
            {
                common.WriteSystemLog("Recebimento", "Grava_Recebimento", "Grava_Recebimento", "ERRO *** " + ex.Message + ";");

                throw common.RaiseException("http://localhost/wsRecebimento", "Recebimento", erro);
            }
            common.WriteSystemLog("Recebimento", "Grava_Recebimento", "Grava_Recebimento", "FIM");
        }
        #endregion


        #region Parametros
        /// <summary>
        /// Collects seven per-store settings into a fixed array. Each read is independent and falls
        /// back to a default when it throws, so one missing setting does not stop the others. Most
        /// keys are a prefix plus the store code left-padded to four digits, so a code of 12 gives
        /// ALTPAL0012. The positions and their defaults are: 0 ALTPAL ("N"), 1 RCPPAL ("N"), 2 the
        /// CLIENTE setting ("NULL"), 3 RECEMB ("N"), 4 ETQMOB cut to ten characters ("0"), 5 PERCAR
        /// (int -1), and 6 RECDUN ("N").
        /// </summary>
        public object[] Parametros(string pSystemUser, decimal pStore)
        {
            common.WriteSystemLog("Recebimento", "Parametros", "Parametros", "INICIO: " + pSystemUser + "; " + pStore + ";");
            object[] retorno = new object[7];
            try
            {
                // Five of the seven reads use parameter group 3. Index 2 comes from a direct query
                // on AA2CPARA, and index 4 uses group 110.
                retorno[0] = common.GetParameter(3, "ALTPAL" + common.GetCode(pStore).ToString().PadLeft(4, '0'));
            }
            catch
            {
                retorno[0] = "N";
            }

            try
            {
                retorno[1] = common.GetParameter(3, "RCPPAL" + common.GetCode(pStore).ToString().PadLeft(4, '0'));
            }
            catch
            {
                retorno[1] = "N";
            }

            try
            {
                // NVL maps a null content to the text NULL, and the fallback uses the same text.
                // Callers therefore see "NULL" both when the value is unset and when no row
                // exists, because Rows[0] then throws.
                string cSql = "SELECT NVL(PAR_CONTEUDO,'NULL') AS CLIENTE FROM AA2CPARA WHERE PAR_CODIGO = 30 AND LTRIM(RTRIM(PAR_ACESSO)) = 'CLIENTE'";
                retorno[2] = common.ExecuteDataSet(cSql).Tables[0].Rows[0]["CLIENTE"].ToString().Trim();
            }
            catch
            {
                retorno[2] = "NULL";
            }

            try
            {
                retorno[3] = common.GetParameter(3, "RECEMB" + common.GetCode(pStore).ToString().PadLeft(4, '0'));
            }
            catch
            {
                retorno[3] = "N";
            }

            try
            {
                string tag = common.GetParameter(110, "ETQMOB" + common.GetCode(pStore).ToString().PadLeft(4, '0'));
                // Substring(0, 10) throws on values shorter than ten characters, which lands in
                // the catch and yields "0". Longer values are cut to their first ten characters.
                retorno[4] = tag.Substring(0, 10);
            }
            catch
            {
                retorno[4] = "0";
            }

            try
            {
                retorno[5] = common.GetParameter(3, "PERCAR" + common.GetCode(pStore).ToString().PadLeft(4, '0'));
            }
            catch
            {
                // This fallback is the int -1 rather than a string like the others, so a caller
                // reading index 5 may receive either type.
                retorno[5] = -1;
            }

            try
            {
                retorno[6] = common.GetParameter(3, "RECDUN" + common.GetCode(pStore).ToString().PadLeft(4, '0'));
            }
            catch
            {
                retorno[6] = "N";
            }

            foreach (object x in retorno)
            {
                common.WriteSystemLog("Recebimento", "Parametros", "Parametros", x + ";");
            }
            common.WriteSystemLog("Recebimento", "Parametros", "Parametros", "FIM");
            return retorno;
        }
        #endregion

        #region Fin_Recebimento
        /// <summary>
        /// Finalizes the reception through PROC_FINALIZA_RECEBIMENTO. When that reports no error,
        /// it returns the activity's lines with status DV joined to item data. Each line is
        /// enriched with Endereco (the value from Identifica_Pedido) and ControleLote (from
        /// Product.Controle_Lote). Failures are raised through common.RaiseException with the
        /// procedure's text, or otherwise with the caught exception's message.
        /// </summary>
        public DataSet Fin_Recebimento(string pSystemUser, decimal pStore, string pDoca, string pPlaca, decimal pCodigoAtividade)
        {

            common.WriteSystemLog("Recebimento", "Fin_Recebimento", "Fin_Recebimento", "INICIO: " + pSystemUser + "; " + pStore + "; " + pDoca + "; " + pPlaca + "; " + pCodigoAtividade + ";");

            StringBuilder strC = new StringBuilder();
            DataSet tables = new DataSet();
            // ERROR_STRING keeps the procedure's error text once set, so the catch raises that
            // text; the catch fills it from the exception message only when it is still empty.
            string ERROR_STRING = "";

            try
            {
                OleDbCommand command = new OleDbCommand();
                OleDbConnection connection = new OleDbConnection(common.ConnectionString());
                command.Connection = connection;
                command.Parameters.Add("p_filial", OleDbType.Numeric);
                command.Parameters.Add("p_usuario", OleDbType.VarChar);
                command.Parameters.Add("p_placa", OleDbType.VarChar);
                command.Parameters.Add("p_doca", OleDbType.Numeric);
                command.Parameters.Add("p_codativ", OleDbType.Numeric);

                command.Parameters["p_filial"].Value = common.GetCode(pStore);
                command.Parameters["p_usuario"].Value = pSystemUser.PadRight(10, ' ');
                command.Parameters["p_placa"].Value = pPlaca;
                command.Parameters["p_doca"].Value = pDoca;
                command.Parameters["p_codativ"].Value = pCodigoAtividade;

                command.CommandType = CommandType.StoredProcedure;

                OleDbParameter param1 = new OleDbParameter("v_erro", OleDbType.VarChar, 260, ParameterDirection.Output, false, 0, 0, "v_erro", DataRowVersion.Current, 0);
                command.Parameters.Add(param1);

                command.CommandText = "PC_SOLRITRA_RF.PROC_FINALIZA_RECEBIMENTO";

                connection.Open();
                try
                {
                command.ExecuteNonQuery();
                }
                finally
                {
                command.Dispose();
                connection.Close();
                }

                // Unlike most checks in this class, this one is not trimmed, so an output made
                // only of spaces also counts as an error.
                string erro = param1.Value.ToString();
                if (!erro.ToString().Equals(""))
                {
                    ERROR_STRING = erro;
                    common.WriteSystemLog("Recebimento", "Fin_Recebimento", "ERRO ***", erro + ";");
                    throw new Exception(erro);
                }


                //selects
                strC.Append("SELECT RIT_COD_PROD || GIT_DIGITO AS RIT_COD_PROD, ");
                // The first column is the item code with its check digit appended, aliased as
                // RIT_COD_PROD. The loop below reads that combined value by the same name.
                strC.Append("GIT_TIPO_PRO, ");
                // The description is RIT_REFERENCIA unless that column is a single space or null;
                // in those cases the item's GIT_DESCRICAO is used.
                strC.Append("DECODE(RIT_REFERENCIA,' ',GIT_DESCRICAO,NULL, ");
                strC.Append("GIT_DESCRICAO,RIT_REFERENCIA) AS GIT_DESCRICAO, RIT_COD_ATIV, ");
                strC.Append("RIT_UNITIZADOR, RIT_ALTURA_PALETE, RIT_BASE_PALETE, ");
                // For GIT_TIPO_ETQ 4, both EAN columns become the item code plus its digit.
                // Otherwise RIT_CODEAN is the line's EAN, or GIT_EAN_EMB_FOR when that EAN is 0,
                // and GIT_CODIGO_EAN13 is the item's own EAN13.
                strC.Append("DECODE(GIT_TIPO_ETQ,4, ");
                strC.Append("RIT_COD_PROD||GIT_DIGITO,DECODE(RIT_CODEAN, 0, GIT_EAN_EMB_FOR, RIT_CODEAN)) AS RIT_CODEAN, ");
                strC.Append("DECODE(GIT_TIPO_ETQ,4,RIT_COD_PROD||GIT_DIGITO,GIT_CODIGO_EAN13) GIT_CODIGO_EAN13, ");
                strC.Append("GIT_TPO_EMB_FOR, GIT_EMB_FOR, RIT_EMB_PED, ");
                strC.Append("RIT_QTD_PED, RIT_QTD_REC1, RIT_QTD_REC2, RIT_QTD_FAT, ");
                // NVL sets defaults: det_anti_furto becomes 'N', and the validity period and the
                // two day counts become 0, so callers never see nulls in these columns.
                strC.Append("nvl(det_anti_furto,'N') as det_anti_furto, ");
                strC.Append("nvl(GIT_PRZ_VALIDADE,0) as GIT_PRZ_VALIDADE, ");
                strC.Append("NVL(DET_DIAS_CARENCIA,0) DET_DIAS_CARENCIA, NVL(DET_DIAS_RECEBIMENTO,0) DET_DIAS_RECEBIMENTO ");
                strC.Append("FROM AG5RECDT, AA3CITEM, AA1DITEM ");
                // The activity code is inlined as a number. The three-table join keeps only lines
                // whose item exists in both AA3CITEM and AA1DITEM.
                strC.Append("WHERE RIT_COD_ATIV = " + pCodigoAtividade.ToString() + " ");
                strC.Append("AND RIT_STA_RECEPCAO = 'DV' ");
                strC.Append("AND GIT_COD_ITEM = RIT_COD_PROD ");
                strC.Append("AND DET_COD_ITEM = GIT_COD_ITEM");

                tables = common.ExecuteDataSet(strC.ToString());

                string Controle_Lote = string.Empty;
                string Endereco = string.Empty;

                // The two extra columns are added only when rows came back. With no rows, the loop
                // does nothing and the returned table lacks these columns.
                if (tables.Tables[0].Rows.Count > 0)
                {
                    tables.Tables[0].Columns.Add("ControleLote", Type.GetType("System.String"));
                    tables.Tables[0].Columns.Add("Endereco", Type.GetType("System.String"));
                }

                // One Product instance serves the Controle_Lote lookup for every row.
                Product prod = new Product();

                // Each row has its own try block. A failing lookup leaves that row's Endereco and
                // ControleLote null and moves on, so one item cannot fail the finalization that
                // has already run in the procedure.
                foreach (DataRow row in tables.Tables[0].Rows)
                {
                    try
                    {
                        Endereco = Identifica_Pedido(pSystemUser, pStore, pDoca, pPlaca, Convert.ToDecimal(row["rit_cod_prod"]));
                        Controle_Lote = prod.Controle_Lote(Convert.ToDecimal(row["rit_cod_prod"]));

                        row["Endereco"] = Endereco;
                        row["ControleLote"] = Controle_Lote;
                    }
                    catch
                    {

                    }
                }
            }
            catch (Exception ex)
            {
                if (ERROR_STRING.Equals(""))
                    ERROR_STRING = ex.Message;
                common.WriteSystemLog("Recebimento", "Fin_Recebimento", "ERRO ***", ex.Message);
                throw common.RaiseException("http://localhost/wsRecebimento", "Recebimento", ERROR_STRING);
            }
            common.WriteSystemLog("Recebimento", "Fin_Recebimento", "Fin_Recebimento", "FIM");
            return tables;
        }
        #endregion
        #region ListaItensNaoColetados
        /// <summary>
        /// Lists the description and display EAN of the activity's lines that are still in status
        /// AA. The EAN column follows the same label-type-4 rule as Fin_Recebimento. Errors are
        /// logged and swallowed, in which case the caller gets a new DataSet with no tables, so
        /// Tables[0] must not be read without checking Tables.Count.
        /// </summary>
        public DataSet ListaItensNaoColetados(decimal pCodigoAtividade)
        {

            common.WriteSystemLog("Recebimento", "ListaItensNaoColetados", "ListaItensNaoColetados", "INICIO");

            DataSet retorno = new DataSet();
            try
            {
                StringBuilder str = new StringBuilder("SELECT ");
                str.Append("GIT_DESCRICAO, ");
                str.Append("DECODE(GIT_TIPO_ETQ,4,GIT_COD_ITEM||GIT_DIGITO,GIT_CODIGO_EAN13) GIT_CODIGO_EAN13 ");
                str.Append("FROM AG5RECDT, ");
                str.Append("AA3CITEM ");
                str.Append("WHERE RIT_STA_RECEPCAO = 'AA' ");
                str.Append("AND RIT_COD_ATIV = " + pCodigoAtividade + " ");
                str.Append("AND RIT_COD_PROD = GIT_COD_ITEM");

                retorno = common.ExecuteDataSet(str.ToString());
            }
            catch (Exception ex)
            {
                common.WriteSystemLog("Recebimento", "ListaItensNaoColetados", "ERRO ***", ex.Message);
            }

            common.WriteSystemLog("Recebimento", "ListaItensNaoColetados", "ListaItensNaoColetados", "FIM");

            return retorno;
        }
        #endregion

        #region VerificaContagens
        /// <summary>
        /// Returns the activity's lines in status FD whose operator equals pSystemUser, with
        /// invoiced and first received quantities, packaging, EAN and description. The operator
        /// column is trimmed on both sides here, so the bare, unpadded user name matches. Like
        /// ListaItensNaoColetados, it swallows errors and then returns a DataSet without tables.
        /// </summary>
        public DataSet VerificaContagens(string pSystemUser, decimal pStore, decimal pCodigoAtividade)
        {
            common.WriteSystemLog("Recebimento", "VerificaContagens", "VerificaContagens", "INICIO: " + pSystemUser + "; " + pStore + "; " + pCodigoAtividade + ";");

            StringBuilder str = new StringBuilder();
            DataSet retorno = new DataSet();
            try
            {
                str.Append("SELECT RIT_COD_PROD, ");
                str.Append("RIT_QTD_FAT, RIT_QTD_REC1, ");
                str.Append("RIT_EMB_PED, GIT_TPO_EMB_FOR, ");
                str.Append("GIT_CODIGO_EAN13, GIT_DESCRICAO ");
                str.Append("FROM AG5RECDT, AA3CITEM ");
                str.Append("WHERE RIT_LOJA = " + common.GetCode(pStore) + " ");
                str.Append("AND RIT_COD_ATIV = " + pCodigoAtividade + " ");
                // The user is quoted as a literal, so EscapaSql doubles any quote in it.
                str.Append("AND RTRIM(LTRIM(RIT_COD_OPER)) = '" + EscapaSql(pSystemUser) + "' ");
                str.Append("AND RIT_STA_RECEPCAO = 'FD' ");
                str.Append("AND GIT_COD_ITEM = RIT_COD_PROD");

                retorno = common.ExecuteDataSet(str.ToString());
            }
            catch (Exception ex)
            {
                common.WriteSystemLog("Recebimento", "VerificaContagens", "ERRO ***", ex.Message + ";");
            }

            common.WriteSystemLog("Recebimento", "VerificaContagens", "VerificaContagens", "FIM");
            return retorno;
        }
        #endregion

        #region EnderecarCarga
        /// <summary>
        /// Runs PROC_ENDERECA_NOTAS for the store, user, activity and plate; the user is sent
        /// unpadded here. It then uses the out_data output as the SAIN_DATA value to list every
        /// note item for that plate and store, with its storage address, packaging, quantity and
        /// validity. An empty out_data is raised as the fixed message that the load could not be
        /// addressed. Any other failure is raised with its own message.
        /// </summary>
        public DataSet EnderecarCarga(decimal Store, string SystemUser, string Placa, decimal Doca, decimal CodAtiv)
        {
            string text = "";
            string text2 = "";
            string ERROR_STRING = "";

            try
            {
                OleDbCommand command3 = new OleDbCommand();
                OleDbConnection connection3 = new OleDbConnection(common.ConnectionString());
                command3.Connection = connection3;
                command3.Parameters.Add("p_filial", OleDbType.Numeric);
                command3.Parameters.Add("p_usuario", OleDbType.VarChar);
                command3.Parameters.Add("p_atividade", OleDbType.Numeric);
                command3.Parameters.Add("p_placa", OleDbType.VarChar);

                command3.Parameters["p_filial"].Value = common.GetCode(Store);
                command3.Parameters["p_usuario"].Value = SystemUser;
                command3.Parameters["p_atividade"].Value = CodAtiv;
                command3.Parameters["p_placa"].Value = Placa;

                command3.CommandType = CommandType.StoredProcedure;

                // out_data is the only output, so it goes last, after the four inputs in procedure
                // order.
                OleDbParameter param1 = new OleDbParameter("out_data", OleDbType.VarChar, 260, ParameterDirection.Output, false, 0, 0, "out_data", DataRowVersion.Current, 0);
                command3.Parameters.Add(param1);

                command3.CommandText = "PC_SOLRITRA_RF.PROC_ENDERECA_NOTAS"; //Procedure
                connection3.Open();
                try
                {
                command3.ExecuteNonQuery();
                }
                finally
                {
                command3.Dispose();
                connection3.Close();
                }
                // A null output also takes this branch, because DBNull prints as the empty string.
                if (param1.Value.ToString().Equals(""))
                {
                    ERROR_STRING = "não foi possível endereçar a carga";
                    throw new Exception("não foi possível endereçar a carga");
                }

                // The address is the warehouse code, then street and number as three digits each,
                // then the apartment split into its first two digits and its third. For example,
                // galpao G, rua 5, nro 12 and apt 123 give G005.012.12.3.
                text2 = "SELECT git_codigo_ean13 as EAN,GIT.GIT_DESCRICAO DESCRICAO,";
                text2 += "clo_galpao || to_char(clo_rua,'fm000')||'.'||to_char(clo_nro,'fm000')||'.'||substr(to_char(clo_apt,'fm000'),1,2)||'.'||substr(to_char(clo_apt,'fm000'),3,1) as endereco";
                // Packaging is the type followed by the unit count as four digits. Quantity is the
                // units divided by that count, rounded to an integer, so 240 units in packs of 12
                // gives 20.
                text2 += ",GIT_tpo_EMB_FOR  || to_char(clo_emb,'fm0000') embalagem, round(clo_qtd_und /clo_emb,0) quantidade ";
                text2 += ",to_Char(SOLRITRATo_Date(CLO_VALIDADE),'DD/MM/YY') as VALIDADE ";
                text2 += "FROM  AG1CSAIN, AG2WCEST CES,  AG3CESLO CLO , AA3CITEM GIT ";
                // out_data is inserted unquoted, so the WHERE clause compares SAIN_DATA with
                // whatever text the procedure returned.
                text2 += "WHERE  SAIN_DATA = " + param1.Value;
                text2 += " AND rtrim(ltrim(SAIN_VEICULO)) = '" + EscapaSql(Placa);
                text2 += "' AND SAIN_FILIAL = " + common.GetCode(Store);
                text2 += " AND CES.CES_DEPOSITO = SAIN_FILIAL ||dac(sain_filial)";
                text2 += " AND CES.CES_TPO_AGENDA = sain_agenda";
                // Only schedule rows whose agenda date is at least the note date minus 30 days are
                // joined, with the dates passed through database conversion functions.
                text2 += " AND CES.CES_DATA_AGENDA >=  dateto_solritra7(solritra7to_date(sain_data)-30)";
                text2 += " AND CES.CES_NRO_NOTA =  sain_nro_nota";
                text2 += " AND CES.CES_SERIE =  sain_serie";
                text2 += " AND CES.CES_FORNECEDOR = sain_emitente ||dac(sain_emitente)";
                // The (+) marks outer-join CLO and GIT, so a note item with no location or item
                // row still appears, with empty location and item values.
                text2 += " AND CLO.CLO_DEPOSITO (+) = CES.CES_DEPOSITO";
                text2 += " AND CLO.CLO_ENTIDADE (+) = CES.CES_ENTIDADE";
                text2 += " AND CLO.CLO_TPO_AGENDA (+) = CES.CES_TPO_AGENDA";
                text2 += " AND CLO.CLO_DATA_AGENDA(+)=  CES.CES_DATA_AGENDA";
                text2 += " AND CLO.CLO_NRO_NOTA   (+) = CES.CES_NRO_NOTA";
                text2 += " AND CLO.CLO_SERIE      (+) = CES.CES_SERIE";
                text2 += " AND CLO.CLO_COD_ITEM   (+) = CES.CES_COD_ITEM";
                text2 += " AND CLO.CLO_DIG_ITEM   (+) = DAC(CES.CES_COD_ITEM)";
                text2 += " AND GIT_COD_ITEM       (+) = CES.CES_COD_ITEM";
                text2 += " AND GIT_DIGITO         (+) = DAC(CES.CES_COD_ITEM)";
                // Rows are ordered by EAN and then by location, so the locations of one item
                // appear next to each other.
                text2 += " ORDER BY git_codigo_ean13, CLO_GALPAO, CLO_RUA, CLO_NRO, CLO_APT";
                common.Log(text, true);
                DataSet retorno = common.ExecuteDataSet(text2);
                text = "";
                text += DateTime.Now.TimeOfDay;
                text += " - LOG_RECE/Lista_Itens_Endereçados: ";
                text += retorno.Tables[0].Rows.Count;
                common.Log(text);

                return retorno;
            }
            catch (Exception ex)
            {
                if (ERROR_STRING.Equals(""))
                    ERROR_STRING = ex.Message;
                throw common.RaiseException("http://localhost/wsRecebimento", "Recebimento", ERROR_STRING);
            }
        }
        #endregion
        #region Enderecar_Notas
        /// <summary>
        /// Works in two phases. First it reads the notes in AG1CSAIN for the vehicle, store and
        /// date. Then it calls PC_DST_ENDERECAMENTO.proc_enderecar_nota once per note over a single
        /// open connection and returns the notes it processed. There is no transaction, so if one
        /// call fails, the notes before it stay processed and the failure is raised with its
        /// message.
        /// </summary>
        public DataSet Enderecar_Notas(decimal Store, decimal CodAtiv, string Placa, string Data)
        {
            string text = "";
            string text2 = "";
            DataSet retorno;
            try
            {
                text = "select sain_filial, sain_data, sain_emitente, sain_agenda, sain_nro_nota, sain_serie ";
                text += "from ag1csain ";
                // The plate and date go in as ? placeholders, which OLE DB fills by position. The
                // two Add calls below must therefore follow the placeholder order, while the store
                // is inlined with default decimal formatting.
                text += "where sain_veiculo= ?";
                text += " and sain_filial=" + Store;
                text += " and sain_data= ?";

                text2 = DateTime.Now.TimeOfDay.ToString();
                text2 += " - LOG_RECE/Enderecar_Notas ConsultaSQL: ";
                text2 += text.ToString();
                common.Log(text2, true);

                OleDbConnection connectionNotas = new OleDbConnection(common.ConnectionString());
                OleDbCommand commandNotas = new OleDbCommand(text, connectionNotas);
                commandNotas.Parameters.Add("p_placa", OleDbType.VarChar).Value = Placa;
                commandNotas.Parameters.Add("p_data", OleDbType.VarChar).Value = Data;

                retorno = new DataSet();
                OleDbDataAdapter adapterNotas = new OleDbDataAdapter(commandNotas);
                // Fill opens the closed connection itself and closes it again afterwards, so no
                // explicit Open is needed here.
                adapterNotas.Fill(retorno);
                adapterNotas.Dispose();
                commandNotas.Dispose();
                connectionNotas.Close();
            }
            catch (Exception ex)
            {
                Exception ex2 = ex;
                text2 = DateTime.Now.TimeOfDay.ToString();
                text2 += " - LOG_RECE/Enderecar_Notas erro: ";
                text2 += ex2.Message.ToString();
                common.Log(text2);

                throw common.RaiseException("http://localhost/wsRecebimento", "Recebimento", ex2.Message);
            }

            try
            {
                OleDbCommand command3 = new OleDbCommand();
                OleDbConnection connection3 = new OleDbConnection(common.ConnectionString());
                command3.Connection = connection3;
                // The command and its seven parameters are built once. The loop only overwrites
                // their values, so each call sends the current row's note key.
                command3.Parameters.Add("p_deposito", OleDbType.Numeric);
                command3.Parameters.Add("p_dta_agenda", OleDbType.Numeric);
                command3.Parameters.Add("p_distrib", OleDbType.Numeric);
                command3.Parameters.Add("p_agenda", OleDbType.Numeric);
                command3.Parameters.Add("p_nro_nota", OleDbType.Numeric);
                command3.Parameters.Add("p_serie", OleDbType.VarChar);
                command3.Parameters.Add("p_tipo_Aloc", OleDbType.VarChar);

                command3.CommandType = CommandType.StoredProcedure;
                command3.CommandText = "PC_DST_ENDERECAMENTO.proc_enderecar_nota";

                connection3.Open();
                try
                {
                // An empty note list leaves this loop idle, and the method returns the empty
                // result without error.
                foreach (DataRow row7 in retorno.Tables[0].Rows)
                {
                    command3.Parameters["p_deposito"].Value = row7["SAIN_FILIAL"];
                    command3.Parameters["p_dta_agenda"].Value = row7["SAIN_DATA"];
                    command3.Parameters["p_distrib"].Value = row7["SAIN_EMITENTE"];
                    command3.Parameters["p_agenda"].Value = row7["SAIN_AGENDA"];
                    command3.Parameters["p_nro_nota"].Value = row7["SAIN_NRO_NOTA"];
                    command3.Parameters["p_serie"].Value = row7["SAIN_SERIE"];
                    // p_tipo_Aloc is sent as an empty string for every note.
                    command3.Parameters["p_tipo_Aloc"].Value = "";
                    command3.ExecuteNonQuery();
                }
                }
                finally
                {
                command3.Dispose();
                connection3.Close();
                }
                return retorno;
            }
            catch (Exception ex)
            {
                Exception ex3 = ex;
                text2 = DateTime.Now.TimeOfDay.ToString();
                text2 += " - LOG_RECE/Enderecar_Notas erro: ";
                text2 += ex3.Message.ToString();
                common.Log(text2);
                throw common.RaiseException("http://localhost/wsRecebimento", "Recebimento", ex3.Message);
            }
        }
        #endregion


        #region Cancela_Finalizacao
        /// <summary>
        /// Calls PROC_CANCELA_FINALIZACAO with the same five inputs as Fin_Recebimento and returns
        /// nothing. Success is any run in which the provider raises nothing. Failures are logged
        /// and raised through common.RaiseException with the exception's message.
        /// </summary>
        public void Cancela_Finalizacao(string SystemUser, decimal Store, string Doca, string Placa, decimal CodAtiv)
        {
            string str = "";
            try
            {
                OleDbCommand oleDbCommand = new OleDbCommand();
                OleDbConnection connection = new OleDbConnection(common.ConnectionString());
                oleDbCommand.Connection = connection;
                oleDbCommand.Parameters.Add("p_filial", OleDbType.Numeric);
                oleDbCommand.Parameters.Add("p_usuario", OleDbType.VarChar);
                oleDbCommand.Parameters.Add("p_placa", OleDbType.VarChar);
                oleDbCommand.Parameters.Add("p_doca", OleDbType.Numeric);
                oleDbCommand.Parameters.Add("p_codativ", OleDbType.Numeric);
                oleDbCommand.Parameters["p_filial"].Value = common.GetCode(Store);
                oleDbCommand.Parameters["p_usuario"].Value = SystemUser.PadRight(10, ' ');
                oleDbCommand.Parameters["p_placa"].Value = Placa;
                oleDbCommand.Parameters["p_doca"].Value = Doca;
                oleDbCommand.Parameters["p_codativ"].Value = CodAtiv;
                str = DateTime.Now.TimeOfDay.ToString();
                str += " - LOG_RECE/Fin_Recebimento: ";
                str = str + common.GetCode(Store).ToString() + ", ";
                str = str + SystemUser.PadRight(10, ' ') + ", ";
                str = str + Placa.ToString() + ", ";
                str = str + Doca.ToString() + ", ";
                str += CodAtiv.ToString();
                common.Log(str);
                oleDbCommand.CommandType = CommandType.StoredProcedure;
                // The v_erro output is added after the five inputs so that positional binding
                // lines it up with the procedure's output slot.
                OleDbParameter param1 = new OleDbParameter("v_erro", OleDbType.VarChar, 260, ParameterDirection.Output, false, 0, 0, "v_erro", DataRowVersion.Current, 0);

                oleDbCommand.Parameters.Add(param1);
                oleDbCommand.CommandText = "PC_SOLRITRA_RF.PROC_CANCELA_FINALIZACAO";
                connection.Open();
                try
                {
                oleDbCommand.ExecuteNonQuery();
                }
                finally
                {
                oleDbCommand.Dispose();
                connection.Close();
                }
            }
            catch (Exception ex)
            {
                str = DateTime.Now.TimeOfDay.ToString();
                str += " - LOG_RECE/Fin_Recebimento erro: ";
                str += ex.Message.ToString();
                common.Log(str);
                throw common.RaiseException("http://localhost/wsRecebimento", "Recebimento", ex.Message);
            }
        }
        #endregion

        #region ListaConf
        /// <summary>
        /// Lists the store's reception headers with a positive activity code: dock, plate, supplier
        /// code and name, and activity. pFinalizacao selects the status filter and which permission
        /// field is checked. A user without the permission sees only headers they operate, while
        /// other users see every operator's headers. Query errors are not caught here and reach the
        /// caller as thrown.
        /// </summary>
        public DataSet ListaConf(decimal pStore, string pSystemUser, bool pFinalizacao)
        {

            common.WriteSystemLog("Recebimento", "ListaConf", "ListaConf", "INICIO: pStore:" + pStore + "; pSystemUser:" + pSystemUser + "; pFinalizacao:" + pFinalizacao + ";");

            // Headers are joined to the supplier by code and digit; the status and operator
            // filters below are appended to this text.
            string str = " select rcp_num_doca, rcp_pla_veic, rcp_cod_forn, tip_nome_fantasia, rcp_cod_ativ ";
            str += " from ag5reccp, aa2ctipo ";
            str += " where rcp_cod_ativ > 0 ";
            str += " AND    rcp_loja = " + common.GetCode(pStore);
            str += " AND    tip_codigo = rcp_cod_forn ";
            str += " AND    tip_digito = rcp_dig_forn ";

            // Reception mode hides only FC headers and checks TXTPERM_RECEBIMENTO. Finalization
            // mode also hides AA headers and checks TXTPERM_ATIVIDADES.
            if (!pFinalizacao)
            {
                str += " AND    rcp_sta_recepcao not in ('FC') ";

                string query = "select usr_permissao from aa1adusr";
                query += " where usr_usuario = '" + EscapaSql(pSystemUser) + "'";
                query += " and UPPER(usr_programa) = 'VGRFOPER' ";
                query += " and UPPER(usr_campo) = 'TXTPERM_RECEBIMENTO' ";
                query += " AND    usr_loja = " + common.GetCode(pStore);

                DataSet ds = common.ExecuteDataSet(query);

                // A missing permission row, or a first value of "N", restricts the list to the
                // user's own headers, compared against the name padded to ten characters. Any
                // other value, such as "S", leaves every operator's headers in the list.
                if (ds.Tables[0].Rows.Count == 0 || ds.Tables[0].Rows[0][0].ToString() == "N")
                    str += " AND    rcp_cod_oper= '" + EscapaSql(pSystemUser.PadRight(10, ' ')) + "'";
            }
            else
            {
                str += " AND    rcp_sta_recepcao not in ('FC', 'AA') ";

                string query = "select usr_permissao from aa1adusr";
                query += " where usr_usuario = '" + EscapaSql(pSystemUser) + "'";
                query += " and UPPER(usr_programa) = 'VGRFOPER' ";
                query += " and UPPER(usr_campo) = 'TXTPERM_ATIVIDADES' ";
                query += " AND    usr_loja = " + common.GetCode(pStore);

                DataSet ds = common.ExecuteDataSet(query);

                if (ds.Tables[0].Rows.Count == 0 || ds.Tables[0].Rows[0][0].ToString() == "N")
                    str += " AND    rcp_cod_oper= '" + EscapaSql(pSystemUser.PadRight(10, ' ')) + "'";
            }

            DataSet retorno = common.ExecuteDataSet(str);

            common.WriteSystemLog("Recebimento", "ListaConf", "ListaConf", "FIM");

            return retorno;
        }
        #endregion

        #region Valida_vida_util
        /// <summary>
        /// Asks the database function pc_dst_controle_lote.f_validade_vidautil about a validity
        /// value, today's date as returned by common.GetSOLRITRADate, and a period. The product
        /// code is appended only when codProd is positive, so the function gets three or four
        /// arguments. A result of "0" raises that the validity is below the limit for reception,
        /// and "-1" raises that the check function failed. Any other result, or no row, returns
        /// normally.
        /// </summary>
        public void valida_vida_util(decimal Validade, int Prazo, decimal codProd)
        {
            string msg = "";
            string erro = "";

            try
            {
                msg += DateTime.Now.TimeOfDay;
                msg += " - LOG_RECE/valida_vida_util dados para consulta: cd";
                msg = msg + Validade.ToString() + ", ";
                msg += Prazo.ToString();
                common.Log(msg);

                string cSql = "select pc_dst_controle_lote.f_validade_vidautil(";
                cSql += Validade;
                cSql += ", " + common.GetSOLRITRADate(System.DateTime.Now);
                cSql += ", " + Prazo;

                // With codProd 0, the text ends with the period followed by ") from dual", and no
                // fourth argument is sent.
                if (codProd > 0)
                    cSql += ", " + common.GetCode(codProd);

                cSql += ")";
                cSql += " from dual";

                msg = DateTime.Now.TimeOfDay.ToString();
                msg += " - LOG_RECE/valida_vida_util ConsultaSQL: ";
                msg += cSql.ToString();
                common.Log(msg, true);

                DataSet tables = common.ExecuteDataSet(cSql);

                // A query that returns no rows is treated as a pass, just like any result other
                // than "0" or "-1".
                if (tables.Tables[0].Rows.Count > 0)
                {
                    if (tables.Tables[0].Rows[0][0].ToString() == "0")
                    {
                        msg = DateTime.Now.TimeOfDay.ToString();
                        msg += " - LOG_RECE/valida_vida_util retorno: ";
                        msg += "Validade inferior ao limite para recepção";
                        common.Log(msg);

                        // erro is set before each throw because the catch raises with erro, not
                        // with the exception message. Failures outside these two branches, such as
                        // a query error, therefore raise with an empty message.
                        erro = "Validade inferior ao limite para recepção";
                        throw new Exception("Validade inferior ao limite para recepção");
                    }
                    else if (tables.Tables[0].Rows[0][0].ToString() == "-1")
                    {
                        msg = DateTime.Now.TimeOfDay.ToString();
                        msg += " - LOG_RECE/valida_vida_util retorno: ";
                        msg += "Erro na chamada da Função que verifica a Validade";
                        common.Log(msg);

                        erro = "Erro na chamada da Função que verifica a Validade";
                        throw new Exception("Erro na chamada da Função que verifica a Validade");
                    }
                }
            }
            catch (Exception ex)
            {
                msg = DateTime.Now.TimeOfDay.ToString();
                msg += " - LOG_RECE/Valida_vida_util erro: ";
                msg += ex.Message.ToString();
                common.Log(msg);

                throw common.RaiseException("http://localhost/wsRecebimento", "Recebimento", erro);
            }
        }
        #endregion

        #region MotivosAvarias
        /// <summary>
        /// Returns rows of aa2ctabe with tab_codigo 76 whose tab_acesso starts with MOTIVO8, as a
        /// code and its tab_conteudo text. The code column removes the text MOTIVO, so an access
        /// key MOTIVO801 yields 801. Errors are logged and raised with their message.
        /// </summary>
        public DataSet MotivosAvarias()
        {
            string nickMsg = "";

            try
            {
                string cSql = "select replace(tab_acesso,'MOTIVO','') AS cod_motivo, tab_conteudo ";
                cSql += " from aa2ctabe ";
                cSql += " where tab_codigo = 76 ";
                cSql += " and tab_acesso like 'MOTIVO8%' ";


                nickMsg = DateTime.Now.TimeOfDay.ToString();
                nickMsg += " - LOG_RECE/MotivosAvarias ConsultaSQL: ";
                nickMsg += cSql.ToString();
                common.Log(nickMsg, true);

                DataSet retorno = common.ExecuteDataSet(cSql);
                return retorno;
            }
            catch (Exception ex)
            {
                nickMsg = DateTime.Now.TimeOfDay.ToString();
                nickMsg += " - LOG_RECE/MotivosAvarias erro: ";
                nickMsg += ex.Message.ToString();
                common.Log(nickMsg);

                throw common.RaiseException("http://localhost/wsRecebimento", "Recebimento", ex.Message);
            }
        }
        #endregion

        #region Grava_Avaria
        /// <summary>
        /// Records a quantity for an item through proc_grava_avaria, together with the reason code,
        /// validity, lot and activity. It follows the same conventions as Grava_Recebimento: store
        /// and item go through common.GetCode, the user is padded to ten characters, the quantity
        /// is sent as culture-formatted text, and p_erro is added last.
        /// </summary>
        public void Grava_Avaria(string SystemUser, decimal Store, int Doca, string Placa, decimal CodItem, decimal Qtde, decimal Motivo, decimal Validade, string Lote, decimal Atividade)
        {
            string nickMsg = "";
            string erro = "";

            try
            {
                OleDbCommand command = new OleDbCommand();
                OleDbConnection connection = new OleDbConnection(common.ConnectionString());
                command.Connection = connection;
                command.Parameters.Add("p_filial", OleDbType.Numeric);
                command.Parameters.Add("p_usuario", OleDbType.VarChar);
                command.Parameters.Add("p_placa", OleDbType.VarChar);
                command.Parameters.Add("p_doca", OleDbType.Numeric);
                command.Parameters.Add("p_item", OleDbType.Numeric);
                command.Parameters.Add("p_quantidade", OleDbType.Numeric);
                command.Parameters.Add("p_motivo", OleDbType.Numeric);
                command.Parameters.Add("p_validade", OleDbType.Numeric);
                command.Parameters.Add("p_lote", OleDbType.VarChar);
                command.Parameters.Add("p_atividade", OleDbType.Numeric);

                command.Parameters["p_filial"].Value = common.GetCode(Store);
                command.Parameters["p_usuario"].Value = SystemUser.PadRight(10, ' ');
                command.Parameters["p_placa"].Value = Placa;
                command.Parameters["p_doca"].Value = Doca;
                command.Parameters["p_item"].Value = common.GetCode(CodItem);
                // The quantity is sent as text using the current culture's decimal separator, so
                // 1.5 under a comma culture becomes "1,5".
                string qtde = Qtde.ToString().Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
                command.Parameters["p_quantidade"].Value = qtde;
                command.Parameters["p_motivo"].Value = Motivo;
                command.Parameters["p_validade"].Value = Validade;
                command.Parameters["p_lote"].Value = Lote;
                command.Parameters["p_atividade"].Value = Atividade;

                nickMsg = DateTime.Now.TimeOfDay.ToString();
                nickMsg += " - LOG_RECE/Grava_Avaria dados: ";
                nickMsg = nickMsg + common.GetCode(Store).ToString() + ", ";
                nickMsg = nickMsg + SystemUser.PadRight(10, ' ') + ", ";
                nickMsg = nickMsg + Placa.ToString() + ", ";
                nickMsg = nickMsg + Doca.ToString() + ", ";
                nickMsg = nickMsg + common.GetCode(CodItem).ToString() + ", ";
                nickMsg = nickMsg + Qtde.ToString() + ", ";
                nickMsg = nickMsg + Motivo.ToString() + ", ";
                nickMsg = nickMsg + Validade.ToString() + ", ";
                // A null Lote makes this ToString throw, which reaches the catch before the
                // procedure runs.
                nickMsg = nickMsg + Lote.ToString() + ", ";
                nickMsg += Atividade.ToString();
                common.Log(nickMsg);

                command.CommandType = CommandType.StoredProcedure;

                OleDbParameter param1 = new OleDbParameter("p_erro", OleDbType.VarChar, 260, ParameterDirection.Output, false, 0, 0, "p_erro", DataRowVersion.Current, 0);
                command.Parameters.Add(param1);


                command.CommandText = "PC_SOLRITRA_RF.proc_grava_avaria";

                connection.Open();
                try
                {
                command.ExecuteNonQuery();
                }
                finally
                {
                command.Dispose();
                connection.Close();
                }

                // erro is assigned only from the trimmed output, and the catch raises with it. A
                // failure before this point therefore raises with an empty message, and its cause
                // appears only in the log.
                erro = param1.Value.ToString();
                erro = erro.Trim();

                if (!erro.ToString().Equals(""))
                {
                    nickMsg = DateTime.Now.TimeOfDay.ToString();
                    nickMsg += " - LOG_RECE/Grava_Avaria erro: ";
                    nickMsg += erro.ToString();
                    common.Log(nickMsg);

                    throw new Exception(erro);
                }

            }
            catch (Exception ex)
            {
                nickMsg = DateTime.Now.TimeOfDay.ToString();
                nickMsg += " - LOG_RECE/Grava_Avaria erro: ";
                nickMsg += ex.Message.ToString();
                common.Log(nickMsg);

                throw common.RaiseException("http://localhost/wsRecebimento", "Recebimento", erro);
            }
        }

        /// <summary>
        /// Runs proc_valida_produto for an item on a reception and returns nothing when v_erro is
        /// blank. The method has no try block, so connection or provider errors reach the caller as
        /// raw exceptions. Only a non-blank v_erro is raised through common.RaiseException,
        /// carrying that text.
        /// </summary>
        public void ValidaItemAvaria(string SystemUser, decimal Store, string Doca, string Placa, decimal CodItem, decimal CodAtiv)
        {
            string nickMsg = "";
            OleDbCommand command = new OleDbCommand();
            OleDbConnection connection = new OleDbConnection(common.ConnectionString());
            command.Connection = connection;
            command.Parameters.Add("p_filial", OleDbType.Numeric);
            command.Parameters.Add("p_usuario", OleDbType.VarChar);
            command.Parameters.Add("p_placa", OleDbType.VarChar);
            command.Parameters.Add("p_doca", OleDbType.Numeric);
            command.Parameters.Add("p_item", OleDbType.Numeric);
            command.Parameters.Add("p_codativ", OleDbType.Numeric);

            command.Parameters["p_filial"].Value = common.GetCode(Store);
            command.Parameters["p_usuario"].Value = SystemUser.PadRight(10, ' ');
            command.Parameters["p_placa"].Value = Placa;
            command.Parameters["p_doca"].Value = Doca;
            command.Parameters["p_item"].Value = common.GetCode(CodItem);
            command.Parameters["p_codativ"].Value = CodAtiv;

            nickMsg = DateTime.Now.TimeOfDay.ToString();
            nickMsg += " - LOG_RECE/ValidaItemAvaria dados: ";
            nickMsg = nickMsg + common.GetCode(Store).ToString() + ", ";
            nickMsg = nickMsg + SystemUser.PadRight(10, ' ') + ", ";
            nickMsg = nickMsg + Placa.ToString() + ", ";
            nickMsg = nickMsg + Doca.ToString() + ", ";
            nickMsg = nickMsg + common.GetCode(CodItem).ToString() + ", ";
            nickMsg += CodAtiv.ToString();
            common.Log(nickMsg);

            command.CommandType = CommandType.StoredProcedure;

            // The output comes after the six inputs so that positional binding places it in the
            // procedure's last slot.
            OleDbParameter param1 = new OleDbParameter("v_erro", OleDbType.VarChar, 260, ParameterDirection.Output, false, 0, 0, "v_erro", DataRowVersion.Current, 0);
            command.Parameters.Add(param1);

            command.CommandText = "PC_SOLRITRA_RF.proc_valida_produto";

            connection.Open();
            try
            {
            command.ExecuteNonQuery();
            }
            finally
            {
            command.Dispose();
            connection.Close();
            }

            if (!param1.Value.ToString().Trim().Equals(""))
            {
                nickMsg = DateTime.Now.TimeOfDay.ToString();
                nickMsg += " - LOG_RECE/ValidaItemAvaria erro: ";
                nickMsg += param1.Value.ToString();
                common.Log(nickMsg);

                throw common.RaiseException("http://localhost/wsRecebimento", "Recebimento", param1.Value.ToString());
            }
        }
        #endregion

        #region ValidaProdNCad
        /// <summary>
        /// Runs valida_prod_nao_cad for a scanned EAN and an activity. It returns [perecivel,
        /// cod_produto, tip_produto] as the raw output values, any of which may be DBNull.
        /// perecivel is a one-character text output. A non-blank v_erro is raised with its trimmed
        /// text, and any other failure raises with an empty message.
        /// </summary>
        public object[] ValidaProdNCad(decimal EAN, decimal Atividade)
        {
            string nickMsg = "";
            string erro = "";

            try
            {
                nickMsg = DateTime.Now.TimeOfDay.ToString();
                nickMsg += " - LOG_RECE/ValidaProdNCad dados: ";
                nickMsg += EAN.ToString();
                common.Log(nickMsg);

                OleDbCommand command = new OleDbCommand();
                OleDbConnection connection = new OleDbConnection(common.ConnectionString());
                command.Connection = connection;
                command.Parameters.Add("ean", OleDbType.Numeric);
                command.Parameters.Add("atividade", OleDbType.Numeric);

                command.Parameters["ean"].Value = EAN;
                command.Parameters["atividade"].Value = Atividade;


                command.CommandType = CommandType.StoredProcedure;

                // The outputs follow the two inputs in procedure order: perecivel, cod_produto,
                // tip_produto, then v_erro.
                OleDbParameter param1 = new OleDbParameter("perecivel", OleDbType.VarChar, 1, ParameterDirection.Output, false, 0, 0, "perecivel", DataRowVersion.Current, 0);
                command.Parameters.Add(param1);

                OleDbParameter param2 = new OleDbParameter("cod_produto", OleDbType.Numeric, 10, ParameterDirection.Output, false, 10, 0, "cod_produto", DataRowVersion.Current, 0);
                command.Parameters.Add(param2);

                OleDbParameter param3 = new OleDbParameter("tip_produto", OleDbType.Numeric, 10, ParameterDirection.Output, false, 10, 0, "tip_produto", DataRowVersion.Current, 0);
                command.Parameters.Add(param3);

                OleDbParameter param4 = new OleDbParameter("v_erro", OleDbType.VarChar, 260, ParameterDirection.Output, false, 0, 0, "v_erro", DataRowVersion.Current, 0);
                command.Parameters.Add(param4);


                command.CommandText = "PC_SOLRITRA_RF.valida_prod_nao_cad";

                connection.Open();
                try
                {
                command.ExecuteNonQuery();
                }
                finally
                {
                command.Dispose();
                connection.Close();
                }

                // The error text is trimmed both for the check and for the message, so surrounding
                // spaces never reach the caller.
                if (!param4.Value.ToString().Trim().Equals(""))
                {
                    erro = param4.Value.ToString().Trim();
                    throw new Exception(param4.Value.ToString().Trim());
                }

                nickMsg = DateTime.Now.TimeOfDay.ToString();
                nickMsg += " - LOG_RECE/ValidaProdNCad retorno: ";
                nickMsg = nickMsg + param1.Value.ToString() + ", ";
                nickMsg = nickMsg + param2.Value.ToString() + ", ";
                nickMsg += param3.Value.ToString();
                common.Log(nickMsg);

                object[] retorno = new object[3];
                retorno[0] = param1.Value;
                retorno[1] = param2.Value;
                retorno[2] = param3.Value;

                return retorno;
            }
            catch (Exception ex)
            {
                nickMsg = DateTime.Now.TimeOfDay.ToString();
                nickMsg += " - LOG_RECE/Valida ProdNCad erro: ";
                nickMsg += ex.Message.ToString();
                common.Log(nickMsg);

                throw common.RaiseException("http://localhost/wsRecebimento", "Recebimento", erro);
            }
        }

        /// <summary>
        /// Runs proc_identifica_pedido for one item on a reception and returns the P_TIPO_PEDIDO
        /// text, at most 15 characters, or empty when the procedure leaves it null. Fin_Recebimento
        /// and ValidaEAN store this value in their Endereco column. Failures raise with the
        /// procedure's error text, or with an empty message when the failure came before that text
        /// was read.
        /// </summary>
        public string Identifica_Pedido(string SystemUser, decimal Store, string Doca, string Placa, decimal Prod)
        {
            string nickMsg = "";
            string erro = "";
            try
            {
                OleDbCommand command = new OleDbCommand();
                OleDbConnection connection = new OleDbConnection(common.ConnectionString());
                command.Connection = connection;
                // These inputs use upper-case names but are still bound by position: P_FILIAL
                // first, with the two outputs added last.
                command.Parameters.Add("P_FILIAL", OleDbType.Numeric);
                command.Parameters.Add("P_USUARIO", OleDbType.VarChar);
                command.Parameters.Add("P_PLACA", OleDbType.VarChar);
                command.Parameters.Add("P_DOCA", OleDbType.Numeric);
                command.Parameters.Add("P_ITEM", OleDbType.Numeric);

                command.Parameters["P_FILIAL"].Value = common.GetCode(Store);
                command.Parameters["P_USUARIO"].Value = SystemUser.PadRight(10, ' ');
                command.Parameters["P_PLACA"].Value = Placa;
                command.Parameters["P_DOCA"].Value = Doca;
                command.Parameters["P_ITEM"].Value = common.GetCode(Prod);

                nickMsg = DateTime.Now.TimeOfDay.ToString();
                nickMsg += " - LOG_RECE/Identifica_Pedido dados: ";
                nickMsg = nickMsg + SystemUser.PadRight(10, ' ') + ", ";
                nickMsg = nickMsg + Placa.ToString() + ", ";
                nickMsg = nickMsg + Doca.ToString() + ", ";
                nickMsg += common.GetCode(Prod).ToString();
                common.Log(nickMsg);


                command.CommandType = CommandType.StoredProcedure;


                OleDbParameter param1 = new OleDbParameter("P_TIPO_PEDIDO", OleDbType.VarChar, 15, ParameterDirection.Output, false, 0, 0, "P_TIPO_PEDIDO", DataRowVersion.Current, 0);
                command.Parameters.Add(param1);

                OleDbParameter param2 = new OleDbParameter("P_ERRO", OleDbType.VarChar, 260, ParameterDirection.Output, false, 0, 0, "P_ERRO", DataRowVersion.Current, 0);
                command.Parameters.Add(param2);


                command.CommandText = "PC_SOLRITRA_RF.proc_identifica_pedido";

                connection.Open();
                try
                {
                command.ExecuteNonQuery();
                }
                finally
                {
                command.Dispose();
                connection.Close();
                }

                nickMsg = DateTime.Now.TimeOfDay.ToString();
                nickMsg += " - LOG_RECE/Identifica_Pedido Retorno: ";
                nickMsg = nickMsg + param1.Value.ToString() + ", ";
                nickMsg = nickMsg + param2.Value.ToString() + ", ";
                common.Log(nickMsg);

                string errStr = param2.Value.ToString();

                // This check is not trimmed, so a P_ERRO made only of spaces also fails.
                if (!errStr.ToString().Equals(""))
                {
                    erro = errStr;
                    throw new Exception(errStr);
                }

                return param1.Value.ToString();
            }
            catch (Exception ex)
            {
                nickMsg = DateTime.Now.TimeOfDay.ToString();
                nickMsg += " - LOG_RECE/Identifica_Pedido erro: ";
                nickMsg += ex.Message.ToString();
                common.Log(nickMsg);

                throw common.RaiseException("http://localhost/wsRecebimento", "Recebimento", erro);
            }
        }
        #endregion

        #region ValidaEAN
        /// <summary>
        /// Resolves a scanned code to a product row and checks that it belongs to the reception
        /// activity. The code is first replaced when EANProdPesado accepts it, then looked up
        /// through Product.detProdutos. The first row is enriched with Endereco, ControleLote,
        /// GalpaoArmazenagem, RIT_EMB_PED, Status and DUN14. Failures raise errorMsg, which is the
        /// fixed message that the item does not belong to the load, or else the underlying
        /// exception's message.
        /// </summary>
        public DataSet ValidaEAN(decimal EAN, decimal CodRec, decimal Store, string SystemUser, string Doca, string Placa)
        {
            string nickMsg = "";
            string cSql = "";
            string errorMsg = "";
            try
            {
                string chaveEAN = "";
                string chaveProd = "";
                EANProdPesado ean;

                // A code accepted by EANProdPesado.IsValid is parsed with the value from
                // common.BuscaSiglaCliente and replaced by its Code, so all later lookups use that
                // value instead of the raw scan.
                if (EANProdPesado.IsValid(EAN.ToString()))
                {
                    ean = new EANProdPesado(EAN.ToString(), common.BuscaSiglaCliente());
                    // Assume o EAN desse tipo.
                    EAN = ean.Code;
                }

                //retorna produto pelo EAN leito
                Product prod = new Product();
                DataSet valProd = prod.detProdutos(EAN, Store);

                // Rows[0] is read here before any row count is checked, so a code with no product
                // row fails with an index exception whose message becomes the raised text.
                // f_me_principal's result, aliased rece_componente, is the alternative code
                // matched against the activity below.
                cSql = " select pc_cad_produto.f_me_principal(" + common.GetCode(Convert.ToDecimal(valProd.Tables[0].Rows[0]["cod_item"].ToString())) + ") as rece_componente";
                cSql += " from dual ";

                nickMsg = DateTime.Now.TimeOfDay.ToString();
                nickMsg += " - LOG_RECE/ValidaEAN: ";
                nickMsg += cSql.ToString();
                common.Log(nickMsg, true);

                DataSet retorno = common.ExecuteDataSet(cSql);

                if (valProd.Tables[0].Rows.Count > 0)
                {
                    chaveEAN = Identifica_Pedido(SystemUser, Store, Doca, Placa, Convert.ToDecimal(valProd.Tables[0].Rows[0]["COD_ITEM"]));

                    // Controle_Lote receives column 0 of the row, while the other lookups use
                    // COD_ITEM by name, so this step depends on the column order returned by
                    // detProdutos.
                    chaveProd = prod.Controle_Lote(Convert.ToDecimal(valProd.Tables[0].Rows[0][0]));

                    string Galpao_Arm = ObterGalpaoArmazenagem(valProd.Tables[0].Rows[0]["COD_ITEM"].ToString());

                    // The three lookup columns are added to the product table and filled only on
                    // its first row; any later rows keep nulls.
                    valProd.Tables[0].Columns.Add("Endereco", Type.GetType("System.String"));
                    valProd.Tables[0].Columns.Add("ControleLote", Type.GetType("System.String"));
                    valProd.Tables[0].Columns.Add("GalpaoArmazenagem", Type.GetType("System.String"));

                    DataRow rw = valProd.Tables[0].Rows[0];
                    rw["Endereco"] = chaveEAN;
                    rw["ControleLote"] = chaveProd;
                    rw["GalpaoArmazenagem"] = Galpao_Arm;
                }

                cSql = " SELECT RIT_COD_ATIV, TRUNC(RIT_EMB_PED) RIT_EMB_PED";
                cSql += " FROM   AG5RECDT ";
                cSql = cSql + " WHERE  RIT_LOJA         = " + common.GetCode(Store).ToString();
                cSql = cSql + " AND    RIT_COD_ATIV     = " + CodRec.ToString();
                // A line matches when RIT_COD_PROD is the product's code or, when f_me_principal
                // returned a row, its rece_componente. A null rece_componente fails
                // Convert.ToDecimal, and that conversion message is raised. The parenthesis opened
                // here is closed after the optional OR.
                cSql = cSql + " AND    (RIT_COD_PROD     = " + common.GetCode(Convert.ToDecimal(valProd.Tables[0].Rows[0]["COD_ITEM"])).ToString();
                if (retorno.Tables[0].Rows.Count > 0)
                    cSql = cSql + " OR     RIT_COD_PROD      = " + Convert.ToDecimal(retorno.Tables[0].Rows[0]["RECE_COMPONENTE"]).ToString();
                cSql += ")";

                nickMsg = DateTime.Now.TimeOfDay.ToString();
                nickMsg += " - LOG_RECE/ValidaEAN: ";
                nickMsg += cSql.ToString();
                common.Log(nickMsg, true);

                DataSet tables3 = common.ExecuteDataSet(cSql);
                // When no line matches, the fixed message that the item does not belong to the
                // load is raised. errorMsg is set first so the catch keeps that text.
                if (tables3.Tables[0].Rows.Count <= 0)
                {
                    errorMsg = "Item não pertence à carga.";

                    throw new Exception("Item não pertence à carga.");
                }

                valProd.Tables[0].Columns.Add("RIT_EMB_PED", Type.GetType("System.String"));
                // Only the first matching line's RIT_EMB_PED, truncated to an integer by the
                // query, and its RIT_COD_ATIV are copied, even when both codes match lines.
                valProd.Tables[0].Rows[0]["RIT_EMB_PED"] = tables3.Tables[0].Rows[0]["RIT_EMB_PED"];

                DataRow row3 = valProd.Tables[0].Rows[0];
                valProd.Tables[0].Columns.Add("Status", Type.GetType("System.String"));
                row3["Status"] = tables3.Tables[0].Rows[0]["RIT_COD_ATIV"];

                cSql = " SELECT * FROM AA3CCEAN, AA3CITEM";
                // Looks for a type D alternate-code row whose product code equals COD_ITEM. The
                // join also requires that code to equal the item code concatenated with its digit,
                // so COD_ITEM must carry the digit for a match.
                cSql = cSql + " WHERE  ean_cod_pro_alt = " + Convert.ToDecimal(valProd.Tables[0].Rows[0]["COD_ITEM"]).ToString();
                cSql += " AND    ean_cod_pro_alt = git_cod_item||git_digito ";
                cSql += " AND    ean_tipo_ean = 'D' ";

                DataSet tables4 = common.ExecuteDataSet(cSql);
                // The DUN14 column is added in both branches: 'S' when at least one such row
                // exists, 'N' otherwise.
                if (!(tables4.Tables[0].Rows.Count > 0))
                {
                    valProd.Tables[0].Columns.Add("DUN14", Type.GetType("System.String"));
                    DataRow row4 = valProd.Tables[0].Rows[0];
                    row4["DUN14"] = 'N';
                }
                else
                {
                    valProd.Tables[0].Columns.Add("DUN14", Type.GetType("System.String"));
                    DataRow row4 = valProd.Tables[0].Rows[0];
                    row4["DUN14"] = 'S';
                }
                return valProd;
            }
            catch (Exception ex)
            {
                if (errorMsg.Equals(""))
                    errorMsg = ex.Message;

                nickMsg = DateTime.Now.TimeOfDay.ToString();
                nickMsg += " - LOG_RECE/ValidaEAN erro: ";
                nickMsg += ex.Message.ToString();
                common.Log(nickMsg);

                throw common.RaiseException("http://localhost/wsRecebimento", "Recebimento", errorMsg);
            }
        }
        #endregion

        #region Busca_Item_Divergente
        /// <summary>
        /// Runs CriticaItem first, and only when that passes reads the item's line for the store
        /// and activity: status, invoiced and received packaging and quantities, and type. An
        /// exception raised by CriticaItem is caught here, logged, and raised again through
        /// common.RaiseException with its message.
        /// </summary>
        public DataSet Busca_Item_Divergente(string SystemUser, decimal Store, decimal Atividade, decimal CodItem, string Placa, decimal Doca)
        {

            string nickMsg = "";
            string cSql = "";
            string erro = "";

            try
            {
                CriticaItem(SystemUser, Store, Atividade, CodItem, Placa, Doca);

                cSql = " SELECT RIT_STA_RECEPCAO, RIT_COD_PROD, RIT_EMB_FAT, RIT_QTD_FAT, ";
                cSql += "        RIT_EMB_REC1, RIT_QTD_REC1, RIT_EMB_REC2, RIT_QTD_REC2, RIT_TIPO ";
                cSql += " FROM   AG5RECDT ";
                cSql = cSql + " WHERE  RIT_LOJA         = " + common.GetCode(Store).ToString();
                cSql = cSql + " AND    RIT_COD_ATIV     = " + Atividade.ToString();
                cSql = cSql + " AND    RIT_COD_PROD     = " + common.GetCode(CodItem).ToString();

                nickMsg = DateTime.Now.TimeOfDay.ToString();
                nickMsg += " - LOG_RECE/Busca_Item_Divergente ConsultaSQL: ";
                nickMsg += cSql.ToString();
                common.Log(nickMsg, true);

                DataSet ds = common.ExecuteDataSet(cSql);

                return ds;
            }
            catch (Exception ex)
            {
                if (erro.Equals(""))
                    erro = ex.Message;

                nickMsg = DateTime.Now.TimeOfDay.ToString();
                nickMsg += " - LOG_RECE/Busca_Item_Divergente erro: ";
                nickMsg += ex.Message.ToString();
                common.Log(nickMsg);

                throw common.RaiseException("http://localhost/wsRecebimento", "Recebimento", erro);
            }
        }
        #endregion

        #region CriticaItem
        /// <summary>
        /// Runs PROC_CRITICA_ITEM and returns nothing when V_ERRO is blank. The user is sent
        /// unpadded here. A non-blank V_ERRO is copied into erro before an exception with no
        /// message is thrown; the catch raises with erro, so the procedure's text reaches the
        /// caller. Any other failure raises with its own message.
        /// </summary>
        public void CriticaItem(string SystemUser, decimal Store, decimal Atividade, decimal CodItem, string Placa, decimal Doca)
        {
            string nickMsg = "";
            string erro = "";
            try
            {
                OleDbCommand command = new OleDbCommand();
                OleDbConnection connection = new OleDbConnection(common.ConnectionString());
                command.Connection = connection;
                command.Parameters.Add("P_FILIAL", OleDbType.Numeric);
                command.Parameters.Add("P_USUARIO", OleDbType.VarChar);
                command.Parameters.Add("P_CODATIV", OleDbType.Numeric);
                command.Parameters.Add("P_CODITEM", OleDbType.Numeric);
                command.Parameters.Add("P_PLACA", OleDbType.VarChar);
                command.Parameters.Add("P_DOCA", OleDbType.Numeric);

                command.Parameters["P_FILIAL"].Value = common.GetCode(Store);
                command.Parameters["P_USUARIO"].Value = SystemUser.ToString();
                command.Parameters["P_CODATIV"].Value = Atividade;
                command.Parameters["P_CODITEM"].Value = common.GetCode(CodItem);
                command.Parameters["p_placa"].Value = Placa;
                command.Parameters["p_doca"].Value = Doca;

                nickMsg = DateTime.Now.TimeOfDay.ToString();
                nickMsg += " - LOG_RECE/CriticaItem dados: ";
                nickMsg = nickMsg + common.GetCode(Store).ToString() + ", ";
                nickMsg = nickMsg + SystemUser.PadRight(10, ' ') + ", ";
                nickMsg = nickMsg + Atividade.ToString() + ", ";
                nickMsg = nickMsg + CodItem.ToString() + ", ";
                nickMsg = nickMsg + Placa + ", ";
                nickMsg += Doca;
                common.Log(nickMsg);

                command.CommandType = CommandType.StoredProcedure;

                // V_ERRO is added after the six inputs so that positional binding matches the
                // procedure's output slot.
                OleDbParameter param1 = new OleDbParameter("V_ERRO", OleDbType.VarChar, 260, ParameterDirection.Output, false, 0, 0, "V_ERRO", DataRowVersion.Current, 0);
                command.Parameters.Add(param1);

                command.CommandText = "PC_SOLRITRA_RF.PROC_CRITICA_ITEM";

                connection.Open();
                try
                {
                command.ExecuteNonQuery();
                }
                finally
                {
                command.Dispose();
                connection.Close();
                }

                nickMsg = DateTime.Now.TimeOfDay.ToString();
                nickMsg += " - LOG_RECE/CriticaItem Retorno: ";
                nickMsg += param1.Value.ToString();
                common.Log(nickMsg);

                string errorStr = param1.Value.ToString();
                // The check trims the output, but erro keeps the untrimmed text that is raised.
                if (!errorStr.ToString().Trim().Equals(""))
                {
                    erro = errorStr;
                    throw new Exception();
                }
            }
            catch (Exception ex)
            {
                if (erro.Equals(""))
                    erro = ex.Message;

                nickMsg = DateTime.Now.TimeOfDay.ToString();
                nickMsg += " - LOG_RECE/CriticaItem erro: ";
                nickMsg += ex.Message.ToString();
                common.Log(nickMsg);

                throw common.RaiseException("http://localhost/wsRecebimento", "Recebimento", erro);
            }
        }
        #endregion

        #region ImprimirEtiqueta
        /// <summary>
        /// Prints labels from the reception's detail lines using the PalletEntradaA4.xml template
        /// in the CfgFile folder, on the printer named by Impressora. The outer join to ag5recpl
        /// yields one row per pallet recorded for a line, or a single row with pallet 0 when the
        /// line has none, and each row prints one label. Errors are raised as Separacao messages
        /// rather than Recebimento ones.
        /// </summary>
        public void ImprimirEtiqueta(decimal Store, string User, decimal CodRec, string CfgFile, string Impressora)
        {
            string cSql = "";
            string nickMsg = "";
            try
            {
                cSql = "select rcp_loja as deposito, rcp_cod_forn as fornecedor, rcp_dt_fim as data_entrada, ";
                cSql += "git_base_pallet || 'x' || git_altura_pallet as norma_pallet, ";
                cSql += "nvl( plt_palete, 0 ) as nro_pallet, git_cod_item as cod_produto, git_descricao as descricao, ";
                cSql += "git_codigo_ean13 as ean, 0 as dun14, rit_dt_valid as validade, git_tpo_emb_for || '/' || git_emb_for as emb_pallet,";
                // qtde_produto is the pallet quantity divided by the received packaging, so 120
                // units in packs of 12 print 10. With no pallet row, the received quantity of the
                // line is divided instead.
                cSql += " nvl(plt_qtd / rit_emb_rec1,rit_qtd_rec1 / rit_emb_rec1) as qtde_produto from ag5reccp, ag5recdt, aa3citem , ag5recpl";
                cSql += " where rcp_loja = rit_loja and rcp_cod_ativ = rit_cod_ativ and rit_loja = PLT_LOJA (+) and rit_cod_ativ = PLT_COD_ATIV (+) and rit_cod_prod = PLT_COD_PROD (+) ";
                cSql += "and rit_cod_prod = git_cod_item and rcp_loja = " + common.GetCode(Store);
                cSql += " and rcp_cod_ativ = " + CodRec;

                nickMsg = DateTime.Now.TimeOfDay.ToString();
                nickMsg += " - LOG_RECE/ImprimirEtiqueta: ";
                nickMsg += cSql;
                common.Log(nickMsg);

                DataSet tables = common.ExecuteDataSet(cSql);
                if (tables.Tables[0].Rows.Count > 0)
                {

                    Hashtable ht = new Hashtable();
                    SOLRITRAMobi.Print.Document doc;
                    doc = new SOLRITRAMobi.Print.Document();
                    doc.ConfigTable = SOLRITRAMobi.Print.XmlLoader.ReadTicketFile_NEW(CfgFile + @"\PalletEntradaA4.xml");

                    doc.PrinterSettings.PrinterName = Impressora.Trim();

                    // One Hashtable is refilled for each row. Clear after each print is required
                    // because Add throws on a key that already exists.
                    foreach (DataRow dr in tables.Tables[0].Rows)
                    {
                        ht.Add("Deposito", dr["deposito"]);
                        ht.Add("Fornecedor", dr["fornecedor"]);
                        // Entry and validity dates are read as numbers and converted for printing
                        // by common.GetDateSOLRITRA. A null value fails Convert.ToDecimal and
                        // stops printing at that row, after earlier labels have already gone out.
                        ht.Add("DataEntrada", common.GetDateSOLRITRA(Convert.ToDecimal(dr["data_entrada"])));
                        ht.Add("NormaPallet", dr["norma_pallet"]);
                        ht.Add("NroPallet", dr["nro_pallet"]);
                        ht.Add("CodProduto", dr["cod_produto"]);
                        ht.Add("Descricao", dr["descricao"]);
                        ht.Add("EAN", dr["ean"]);
                        ht.Add("DUN14", dr["dun14"]);
                        ht.Add("Validade", common.GetDateSOLRITRA(Convert.ToDecimal(dr["validade"])));
                        ht.Add("EmbPallet", dr["emb_pallet"]);
                        ht.Add("QtdeProduto", dr["qtde_produto"]);

                        doc.DataTable = ht;

                        doc.Print();
                        ht.Clear();
                    }
                }
                else
                {
                    // No rows is signalled with IndexOutOfRangeException so the first catch maps
                    // it to the fixed message that the pallet data could not be loaded. Any other
                    // index error in the block gets the same message.
                    throw new IndexOutOfRangeException();
                }
            }
            catch (IndexOutOfRangeException ex)
            {
                nickMsg = DateTime.Now.TimeOfDay.ToString();
                nickMsg += " - LOG_SEPA/ImprimirEtiqueta erro: ";
                nickMsg += ex.Message;
                common.Log(nickMsg);

                throw common.RaiseException("WMSMobile", "Separacao", "Não foi possível carregar os dados do pallet.");
            }
            catch (Exception ex)
            {
                nickMsg = DateTime.Now.TimeOfDay.ToString();
                nickMsg += " - LOG_SEPA/ImprimirEtiqueta erro: ";
                nickMsg += ex.Message;
                common.Log(nickMsg);

                throw common.RaiseException("WMSMobile", "Separacao", ex.Message);
            }
        }
        #endregion

        #region LiberarItem
        /// <summary>
        /// Runs PROC_LIBERA_ITEM with six inputs and no output parameter. Success is a run in which
        /// the provider raises nothing; any failure is logged and raised with its message.
        /// </summary>
        public void LiberarItem(string SystemUser, decimal Store, string Placa, decimal Doca, decimal CodAtiv, decimal CodItem)
        {
            string nickMsg = "";
            string erro = "";

            try
            {
                OleDbCommand command = new OleDbCommand();
                OleDbConnection connection = new OleDbConnection(common.ConnectionString());
                command.Connection = connection;
                command.Parameters.Add("P_FILIAL", OleDbType.Numeric);
                command.Parameters.Add("P_USUARIO", OleDbType.VarChar);
                command.Parameters.Add("P_CODATIV", OleDbType.Numeric);
                command.Parameters.Add("P_CODPROD", OleDbType.Numeric);
                command.Parameters.Add("P_PLACA", OleDbType.VarChar);
                command.Parameters.Add("P_DOCA", OleDbType.Numeric);

                command.Parameters["P_FILIAL"].Value = common.GetCode(Store);
                command.Parameters["P_USUARIO"].Value = SystemUser.ToString();
                command.Parameters["P_CODATIV"].Value = CodAtiv;
                command.Parameters["P_CODPROD"].Value = common.GetCode(CodItem);
                command.Parameters["p_placa"].Value = Placa;
                command.Parameters["p_doca"].Value = Doca;

                nickMsg = DateTime.Now.TimeOfDay.ToString();
                nickMsg += " - LOG_RECE/LiberarItem dados: ";
                nickMsg = nickMsg + common.GetCode(Store).ToString() + ", ";
                nickMsg = nickMsg + SystemUser.PadRight(10, ' ') + ", ";
                nickMsg = nickMsg + CodAtiv.ToString() + ", ";
                nickMsg = nickMsg + CodItem.ToString() + ", ";
                nickMsg = nickMsg + Placa + ", ";
                nickMsg += Doca;
                common.Log(nickMsg);

                command.CommandType = CommandType.StoredProcedure;

                command.CommandText = "PC_SOLRITRA_RF.PROC_LIBERA_ITEM";

                connection.Open();
                try
                {
                command.ExecuteNonQuery();
                }
                finally
                {
                command.Dispose();
                connection.Close();
                }
            }
            catch (Exception ex)
            {
                if (erro.Equals(""))
                    erro = ex.Message;

                nickMsg = DateTime.Now.TimeOfDay.ToString();
                nickMsg += " - LOG_RECE/LiberaItem erro: ";
                nickMsg += ex.Message.ToString();
                common.Log(nickMsg);

                throw common.RaiseException("http://localhost/wsRecebimento", "Recebimento", erro);
            }
        }
        #endregion

        #region Lista Pallets Recebidos

        /// <summary>
        /// Lists the pallets received for one item of an activity, with their quantities, ordered
        /// by pallet number; pallet 0 is shown as '-'. Errors are logged and raised with their
        /// message.
        /// </summary>
        public DataSet ListarPallets(string SystemUser, decimal Store, decimal codAtiv, decimal codItem)
        {
            string nickMsg;

            try
            {
                string cSql;
                cSql = "SELECT decode(ltv_palete,0,'-',ltv_palete) ltv_palete, ltv_qtd_rec FROM ag5reclt ";
                cSql += "WHERE ltv_loja = " + common.GetCode(Store);
                cSql += " AND ltv_cod_ativ = " + codAtiv;
                cSql += " AND ltv_cod_prod = " + common.GetCode(codItem);
                cSql += " ORDER BY LTV_PALETE";

                nickMsg = DateTime.Now.TimeOfDay.ToString();
                nickMsg += " - LOG_RECE/ListarPallets: ";
                nickMsg += cSql;
                common.Log(nickMsg);

                DataSet retorno = common.ExecuteDataSet(cSql);
                return retorno;
            }
            catch (Exception ex)
            {
                nickMsg = DateTime.Now.TimeOfDay.ToString();
                nickMsg += " - LOG_RECE/ListarPallets erro: ";
                nickMsg += ex.Message.ToString();
                common.Log(nickMsg);

                throw common.RaiseException("http://localhost/wsRecebimento", "Recebimento", ex.Message);
            }
        }
        #endregion

        /// <summary>
        /// Lists the components of a product from aa1crece, with each component's EAN, description
        /// and packaging and the ordered quantity of the product's line. aa1crece codes are divided
        /// by 10 and truncated before being compared with git_cod_item and rit_cod_prod, so
        /// component 123456 matches item 12345. CodProd is compared with rece_produto as given,
        /// without that division.
        /// </summary>
        public DataSet ListarComponentes(decimal CodProd, int CodAtiv)
        {
            string nickMsg;
            try
            {
                string cSql;
                cSql = "SELECT git_codigo_ean13, rece_produto, rece_componente, rece_quantidade, git_descricao, ";
                cSql += "rece_quantidade, git_emb_for, git_tpo_emb_for, rit_qtd_ped FROM aa1crece, ";
                cSql += "aa3citem, ag5recdt WHERE rece_produto = " + CodProd + " ";
                cSql += "AND git_cod_item = trunc(rece_componente/10) ";
                cSql += "AND rit_cod_ativ = " + CodAtiv;
                cSql += " AND rit_cod_prod = trunc(rece_produto/10)";

                nickMsg = DateTime.Now.TimeOfDay.ToString();
                nickMsg += " - LOG_RECE/ListarComponentes: ";
                nickMsg += cSql;
                common.Log(nickMsg);

                DataSet retorno = common.ExecuteDataSet(cSql);
                return retorno;
            }
            catch (Exception ex)
            {
                nickMsg = DateTime.Now.TimeOfDay.ToString();
                nickMsg += " - LOG_RECE/ListarComponentes erro: ";
                nickMsg += ex.Message.ToString();
                common.Log(nickMsg);

                throw common.RaiseException("http://localhost/wsRecebimento", "Recebimento", ex.Message);
            }
        }

        /// <summary>
        /// For each row of the first table, calls PROC_GRAVA_AG5RECDV on its own connection with
        /// the Produto, Componente, Atividade, Filial and Quantidade columns, so those columns must
        /// exist. Filial goes through common.GetCode, and the other values are sent as stored. Rows
        /// are sent in order with no transaction: a failure stops the loop, keeps the rows already
        /// sent, and is raised with its message.
        /// </summary>
        public void GravaProdutosDevolucao(DataSet ds)
        {
            string nickMsg = "";
            string erro = "";
            try
            {
                foreach (DataRow row in ds.Tables[0].Rows)
                {
                    OleDbCommand command = new OleDbCommand();
                    OleDbConnection connection = new OleDbConnection(common.ConnectionString());
                    command.Connection = connection;
                    command.Parameters.Add("P_PRODUTO", OleDbType.Numeric);
                    command.Parameters.Add("P_COMPONENTE", OleDbType.Numeric);
                    command.Parameters.Add("P_ATIV", OleDbType.Numeric);
                    command.Parameters.Add("P_FILIAL", OleDbType.Numeric);
                    command.Parameters.Add("P_QTDDEV", OleDbType.Numeric);

                    command.Parameters["P_PRODUTO"].Value = row["Produto"];
                    command.Parameters["P_COMPONENTE"].Value = row["Componente"];
                    command.Parameters["P_ATIV"].Value = row["Atividade"];
                    command.Parameters["P_FILIAL"].Value = common.GetCode(Convert.ToDecimal(row["Filial"]));
                    command.Parameters["P_QTDDEV"].Value = row["Quantidade"];

                    nickMsg = DateTime.Now.TimeOfDay.ToString();
                    nickMsg += " - LOG_RECE/ListarProdutosDevolucao: ";
                    nickMsg = nickMsg + common.GetCode(Convert.ToDecimal(row["Filial"])).ToString() + ", ";
                    nickMsg = nickMsg + row["Produto"].ToString().PadRight(10, ' ') + ", ";
                    nickMsg = nickMsg + row["Componente"].ToString() + ", ";
                    nickMsg = nickMsg + row["Atividade"].ToString() + ", ";
                    nickMsg = nickMsg + common.GetCode(Convert.ToDecimal(row["Filial"])) + ", ";
                    nickMsg += row["Quantidade"].ToString();
                    common.Log(nickMsg);

                    command.CommandType = CommandType.StoredProcedure;

                    OleDbParameter param1 = new OleDbParameter("v_erro", OleDbType.VarChar, 260, ParameterDirection.Output, false, 0, 0, "v_erro", DataRowVersion.Current, 0);
                    command.Parameters.Add(param1);

                    command.CommandText = "PC_SOLRITRA_RF.PROC_GRAVA_AG5RECDV";


                    connection.Open();
                    try
                    {
                    command.ExecuteNonQuery();
                    }
                    finally
                    {
                    command.Dispose();
                    connection.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                if (erro.Equals(""))
                    erro = ex.Message;

                nickMsg = DateTime.Now.TimeOfDay.ToString();
                nickMsg += " - LOG_RECE/GravaProdutosDevolucao erro: ";
                nickMsg += ex.Message.ToString();
                common.Log(nickMsg);

                throw common.RaiseException("http://localhost/wsRecebimento", "Recebimento", erro);
            }
        }

        /// <summary>
        /// Lists the rows recorded in AG5RECDV for an activity and store. Each row carries the
        /// component's EAN and description, the returned quantity, and the packaging of the
        /// activity line whose product lists that component in aa1crece, with one output row per
        /// such matching line.
        /// </summary>
        public DataSet RetornaProdutosDevolucao(decimal atividade, decimal filial)
        {
            string text;

            DataSet ds = new DataSet();

            try
            {
                string text2 = "select GIT_CODIGO_EAN13, rdv_cod_componente, rdv_qtd_dev, rit_emb_ped, git_tpo_emb_for, GIT_DESCRICAO ";
                text2 = text2 + "from AG5RECDV, aa3citem, ag5recdt ";
                text2 = text2 + "where  rdv_cod_ativ = " + atividade;
                text2 = text2 + " AND git_cod_item = trunc(rdv_cod_componente/10) ";
                text2 = text2 + "and rit_cod_ativ = " + atividade;
                text2 = text2 + " AND rdv_filial = " + common.GetCode(filial);
                text2 = text2 + " AND rit_loja = rdv_filial AND rit_cod_prod in (select trunc(rece_produto/10) from aa1crece where rece_componente = rdv_cod_componente)";

                text = DateTime.Now.TimeOfDay.ToString();
                text += " - LOG_RECE/ListarComponentes: ";
                text += text2;
                common.Log(text);

                ds = common.ExecuteDataSet(text2);
                return ds;
            }
            catch (Exception ex)
            {
                text = DateTime.Now.TimeOfDay.ToString();
                text += " - LOG_RECE/RetornaProdutosDevolucao erro: ";
                text += ex.Message.ToString();
                common.Log(text);

                throw common.RaiseException("http://localhost/wsRecebimento", "Recebimento", ex.Message);
            }
        }

        /// <summary>
        /// Returns 2 for a zero code or a wrong check digit, 1 when no AA3CCEAN row has the code,
        /// and 0 when the code exists and its digit is right. The table lookup runs first, so an
        /// unknown code returns 1 even if its digit is wrong. The check is the GS1 mod-10 rule: pad
        /// to 14 digits, weight the first 13 by 3, 1, 3 and so on from the left, sum them, and
        /// expect (10 − sum mod 10) mod 10 as the last digit.
        /// </summary>
        public int ValidaDUN14(decimal dun14)
        {
            string text = "";
            try
            {
                if (dun14 == 0)
                    return 2;

                string cSql = "";
                cSql += "select ean_cod_pro_alt, git_codigo_ean13 ";
                cSql += " from AA3CCEAN, AA3CITEM ";
                cSql += " where ean_cod_ean = " + dun14.ToString();
                cSql += " and ean_cod_pro_alt = git_cod_item||git_digito ";

                text = DateTime.Now.TimeOfDay.ToString();
                text += " - LOG_RECE/ValidaDUN14: ";
                text += cSql.ToString();
                common.Log(text, true);

                DataSet ds = common.ExecuteDataSet(cSql);
                if (ds.Tables[0].Rows.Count <= 0)
                    return 1;

                // Example: 17 pads to 00000000000017. Only the thirteenth digit, 1, is non-zero
                // and it is weighted 3, so the sum is 3. The expected digit is 7, which matches
                // the last digit, so 17 passes when it is in the table.
                string text2 = dun14.ToString().PadLeft(14, '0');
                int num = 0;
                num += Convert.ToInt32(text2.Substring(0, 1)) * 3;
                num += Convert.ToInt32(text2.Substring(1, 1));
                num += Convert.ToInt32(text2.Substring(2, 1)) * 3;
                num += Convert.ToInt32(text2.Substring(3, 1));
                num += Convert.ToInt32(text2.Substring(4, 1)) * 3;
                num += Convert.ToInt32(text2.Substring(5, 1));
                num += Convert.ToInt32(text2.Substring(6, 1)) * 3;
                num += Convert.ToInt32(text2.Substring(7, 1));
                num += Convert.ToInt32(text2.Substring(8, 1)) * 3;
                num += Convert.ToInt32(text2.Substring(9, 1));
                num += Convert.ToInt32(text2.Substring(10, 1)) * 3;
                num += Convert.ToInt32(text2.Substring(11, 1));
                num += Convert.ToInt32(text2.Substring(12, 1)) * 3;
                int num2 = Convert.ToInt32(text2.Substring(13, 1));
                // The sum is at most 7×27 + 6×9 = 243, so padding to three characters and taking
                // the third one always yields the units digit; for example, 243 gives 3.
                int num3 = Convert.ToInt32(num.ToString().PadLeft(3, '0').Substring(2, 1));
                num = 0;
                // The loop steps up from the units digit to the next 10, leaving num at 10 minus
                // that digit, so units 3 gives 7. A units digit of 0 skips the loop, and 0 is
                // expected.
                if (num3 != 0)
                {
                    while (true)
                    {
                        num++;
                        num3++;
                        if (num == 10)
                        {
                            num = 0;
                        }
                        if (num3 == 10)
                        {
                            num3 = 0;
                        }
                        if (num3 == 0)
                        {
                            break;
                        }
                    }
                }
                if (num2 != num)
                {
                    return 2;
                }
            }
            catch (Exception ex)
            {
                text = DateTime.Now.TimeOfDay.ToString();
                text += " - LOG_RECE/ValidaDUN14 erro: ";
                text += ex.Message.ToString();
                common.Log(text);

                throw ex;
            }

            return 0;
        }

        /// <summary>
        /// Runs the same lookup as ValidaDUN14 and returns its rows: the alternate product code and
        /// the item's EAN13 for a code stored in AA3CCEAN. When no row is found, it throws with the
        /// message that the EAN could not be returned. Errors are logged and rethrown directly, not
        /// through common.RaiseException.
        /// </summary>
        public DataSet RetornaEAN(decimal dun14)
        {
            string text = "";
            try
            {
                string cSql = "";
                cSql += "select ean_cod_pro_alt, git_codigo_ean13 ";
                cSql += " from AA3CCEAN, AA3CITEM ";
                cSql += " where ean_cod_ean = " + dun14.ToString();
                cSql += " and ean_cod_pro_alt = git_cod_item||git_digito ";

                text = DateTime.Now.TimeOfDay.ToString();
                text += " - LOG_RECE/RetornaEAN: ";
                text += cSql.ToString();
                common.Log(text, true);

                DataSet ds = common.ExecuteDataSet(cSql);
                if (ds.Tables[0].Rows.Count <= 0)
                    throw new Exception("Não foi possível retornar EAN");

                return ds;
            }
            catch (Exception ex)
            {
                text = DateTime.Now.TimeOfDay.ToString();
                text += " - LOG_RECE/RetornaEAN erro: ";
                text += ex.Message.ToString();
                common.Log(text);

                throw ex;
            }
        }

        /// <summary>
        /// Returns the item's GIT_TIPO_PALLET as text, or "0" when that column is null. It returns
        /// the empty string when no item row exists or any step fails, because errors are only
        /// logged. pCodigoProduto must parse as a decimal. ValidaEAN passes COD_ITEM here and
        /// stores the result as GalpaoArmazenagem.
        /// </summary>
        public string ObterGalpaoArmazenagem(string pCodigoProduto)
        {
            string text = "";
            string retorno = string.Empty;
            StringBuilder str = new StringBuilder();
            try
            {
                string codigoProduto = common.GetCode(Convert.ToDecimal(pCodigoProduto)).ToString();

                str.Append("SELECT NVL(GIT_TIPO_PALLET, 0) AS GALPAO FROM AA3CITEM WHERE GIT_COD_ITEM = " + codigoProduto);

                DataSet ds = common.ExecuteDataSet(str.ToString());
                if (ds.Tables[0].Rows.Count > 0)
                    retorno = ds.Tables[0].Rows[0]["GALPAO"].ToString();
            }
            catch (Exception ex)
            {
                text = DateTime.Now.TimeOfDay.ToString();
                text += " - LOG_RECE/ValidaDUN14 erro: ";
                text += ex.Message.ToString();
                common.Log(text);
            }

            return retorno;
        }

        // Grava registro indicando que esta tendo erro na atividade
        public void GravaErro(decimal pFilial, string pPlaca, decimal pAtividade, decimal pItem)
        {
            // Runs PROC_GRAVA_ERRO for a store, plate, activity and item; the item is sent as
            // given, without common.GetCode. A non-blank v_Erro, or any other failure, is logged
            // and rethrown as a plain Exception that carries only the message, not through
            // common.RaiseException.
            common.WriteSystemLog("Recebimento", "GravaErro", "GravaErro", "INICIO: " + pFilial + "; " + pPlaca + "; " + pAtividade + "; " + pItem + ";");
            try
            {
                OleDbCommand command = new OleDbCommand();
                OleDbConnection connection = new OleDbConnection(common.ConnectionString());
                command.Connection = connection;
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.Add("P_FILIAL", OleDbType.Numeric);
                command.Parameters.Add("P_PLACA", OleDbType.VarChar);
                command.Parameters.Add("P_CODATIV", OleDbType.Numeric);
                command.Parameters.Add("P_ITEM", OleDbType.Numeric);

                command.Parameters["P_FILIAL"].Value = common.GetCode(pFilial);
                command.Parameters["P_PLACA"].Value = pPlaca;
                command.Parameters["P_CODATIV"].Value = pAtividade;
                command.Parameters["P_ITEM"].Value = pItem;

                // The output is added after the four inputs and sized 256 characters, so
                // positional binding puts it in the procedure's last slot.
                OleDbParameter param1 = new OleDbParameter("v_Erro", OleDbType.VarChar, 256, ParameterDirection.Output, false, 0, 0, "v_Erro", DataRowVersion.Current, 0);
                command.Parameters.Add(param1);

                command.CommandText = "PC_SOLRITRA_RF.PROC_GRAVA_ERRO";
                connection.Open();
                try
                {
                command.ExecuteNonQuery();
                }
                finally
                {
                command.Dispose();
                connection.Close();
                }

                common.WriteSystemLog("Recebimento", "GravaErro", "WARNING ***", "PC_SOLRITRA_RF.PROC_GRAVA_ERRO;");

                if (!param1.Value.ToString().Trim().Equals(""))
                {
                    common.WriteSystemLog("Recebimento", "GravaErro", "WARNING ***", param1.Value.ToString().Trim() + ";");
                    throw new Exception(param1.Value.ToString());
                }
            }
            catch (Exception ex)
            {
                common.WriteSystemLog("Recebimento", "GravaErro", "ERRO ***", ex.Message + ";");
                throw new Exception(ex.Message);
            }
            common.WriteSystemLog("Recebimento", "GravaErro", "GravaErro", "FIM");
        }
    }
}

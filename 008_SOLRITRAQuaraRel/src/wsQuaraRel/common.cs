/*
 * Static helpers for a web service: database access, logging and value formatting. Query helpers
 * get their connection string from ConnectionString(), which reads a Base64 file written by
 * SetConnectionString for the same client address and falls back to the "conn" app setting. Logs
 * go to one daily file per client address in the "dir" folder; Log writes it only when the "debug"
 * setting allows, and WriteSystemLog writes it always. Lookup methods build SQL over the
 * parameter, table, type and permission tables and log each call, while RaiseException builds
 * SoapException objects for callers to throw. Most paths need HttpContext.Current, because file
 * names come from the caller's UserHostAddress.
 */
using System;
using System.Configuration;
using System.Data;
using System.Text;
using System.IO;
using System.Diagnostics;
using System.Reflection;
using System.Xml;
using System.Web;
using System.Web.Services.Protocols;

namespace SOLRITRA.QuaraRel.wsQuaraRel
{
    /// <summary>
    /// All members are static, so the class holds no per-instance state.
    /// </summary>
    public class common
    {
        public static string tagFimMsg = "&#";
        /// <summary>
        /// A private constructor means code outside the class cannot create an instance; members
        /// are reached only through the type.
        /// </summary>
        private common()
        {
        }

        /// <summary>
        /// Reads the VERSAO value of eight packages in one query and writes each to the system log.
        /// Any failure is only logged and never reaches the caller.
        /// </summary>
        public static void ObterVersaoProcedure()
        {
            WriteSystemLog("Common", "ObterVersaoProcedure", "ObterVersaoProcedure", "INICIO");
            // The connection is built before the try; ConnectionString() catches its own errors,
            // so this line only fails if the returned text is not a valid OleDb connection string.
            System.Data.OleDb.OleDbConnection lcn = new System.Data.OleDb.OleDbConnection(ConnectionString());
            StringBuilder sSql = new StringBuilder();
            sSql.Append("SELECT PC_DST_ENDERECAMENTO.VERSAO PC_DST_ENDERECAMENTO, ");
            sSql.Append("PC_DST_ATENDIMENTO.VERSAO PC_DST_ATENDIMENTO, ");
            sSql.Append("PC_DST_ESTORNO_MAPA.VERSAO PC_DST_ESTORNO_MAPA, ");
            sSql.Append("PC_SOLRITRA_RF_EXP.VERSAO PC_SOLRITRA_RF_EXP, ");
            sSql.Append("PC_SOLRITRA_RF_MOV.VERSAO PC_SOLRITRA_RF_MOV, ");
            sSql.Append("PC_DST_FORMACARGA.VERSAO PC_DST_FORMACARGA, ");
            sSql.Append("PC_DST_RESSUPRIMENTO.VERSAO PC_DST_RESSUPRIMENTO, ");
            sSql.Append("PC_SOLRITRA_RF.VERSAO PC_SOLRITRA_RF ");
            // Selecting from DUAL yields a single row, so the loop body logs each of the eight
            // values once.
            sSql.Append("FROM DUAL");

            try
            {
                lcn.Open();
                System.Data.OleDb.OleDbCommand commandAlpha = new System.Data.OleDb.OleDbCommand(sSql.ToString(), lcn);
                // If Read or GetString throws, closing the connection in the finally block also
                // ends this reader.
                System.Data.OleDb.OleDbDataReader dr = commandAlpha.ExecuteReader();
                while (dr.Read())
                {
                    // GetString would throw on a database NULL. The IsDBNull check turns NULL into
                    // a null string, which concatenation writes as empty text, e.g.
                    // "PC_DST_ATENDIMENTO:;".
                    WriteSystemLog("Common", "ObterVersaoProcedure", "WARNING ***", "PC_DST_ENDERECAMENTO:" + (dr.IsDBNull(0) ? null : dr.GetString(0)) + ";");
                    WriteSystemLog("Common", "ObterVersaoProcedure", "WARNING ***", "PC_DST_ATENDIMENTO:" + (dr.IsDBNull(1) ? null : dr.GetString(1)) + ";");
                    WriteSystemLog("Common", "ObterVersaoProcedure", "WARNING ***", "PC_DST_ESTORNO_MAPA:" + (dr.IsDBNull(2) ? null : dr.GetString(2)) + ";");
                    WriteSystemLog("Common", "ObterVersaoProcedure", "WARNING ***", "PC_SOLRITRA_RF_EXP:" + (dr.IsDBNull(3) ? null : dr.GetString(3)) + ";");
                    WriteSystemLog("Common", "ObterVersaoProcedure", "WARNING ***", "PC_SOLRITRA_RF_MOV:" + (dr.IsDBNull(4) ? null : dr.GetString(4)) + ";");
                    WriteSystemLog("Common", "ObterVersaoProcedure", "WARNING ***", "PC_DST_FORMACARGA:" + (dr.IsDBNull(5) ? null : dr.GetString(5)) + ";");
                    WriteSystemLog("Common", "ObterVersaoProcedure", "WARNING ***", "PC_DST_RESSUPRIMENTO:" + (dr.IsDBNull(6) ? null : dr.GetString(6)) + ";");
                    WriteSystemLog("Common", "ObterVersaoProcedure", "WARNING ***", "PC_SOLRITRA_RF:" + (dr.IsDBNull(7) ? null : dr.GetString(7)) + ";");
                }
                dr.Close();
            }
            catch (Exception e)
            {
                // Only the message is kept; the caller cannot tell that the query failed.
                WriteSystemLog("Common", "ObterVersaoProcedure", "ERRO ***", e.Message);
            }
            finally
            {
                lcn.Close();
            }
            WriteSystemLog("Common", "ObterVersaoProcedure", "ObterVersaoProcedure", "FIM");
        }

        // Identifica a data atual
        private static string data()
        {
            // Builds yyyyMMdd from local time. This matches the "yyyyMMdd" format in
            // WriteSystemLog, so both loggers name the same daily file.
            DateTime Agora = DateTime.Now;
            string strData = "";
            // Padding keeps the text eight characters long; month 7 becomes "07", not "7".
            strData += Agora.Year.ToString().PadLeft(4, '0');
            strData += Agora.Month.ToString().PadLeft(2, '0');
            strData += Agora.Day.ToString().PadLeft(2, '0');
            return strData;
        }

       // Identifica a data e hora atual
        public static DateTime DateTimeNow()
        {
            // Returns the server's local time, not UTC.
            DateTime Agora = DateTime.Now;
            return Agora;
        }

        // Escreve todas as exceptions no log de erros
        public static void Log(System.Exception ex)
        {
            // Only the stack trace is written, not the message. A null ex throws here, before the
            // inner try can catch it.
            Log(ex.StackTrace);
        }

        // Escreve as mensagens no log de debug
        public static void Log(string st)
        {
            // Passing false means only the "debug" setting decides whether the text is written.
            Log(st, false);
        }

        // Escreve as mensagens no log de debug
        public static void Log(string pTexto, bool pDebugSql)
        {
            // Every failure inside is swallowed, so logging can never break the caller.
            try
            {
                string logURL = "";
                string _debug = System.Configuration.ConfigurationSettings.AppSettings["debug"];
                string _debugsql = System.Configuration.ConfigurationSettings.AppSettings["debugsql"];
                string _dir = System.Configuration.ConfigurationSettings.AppSettings["dir"];

                bool blnDebug;
                bool blnDebugSql;

                // With no "debug" key, nothing is logged at all.
                if (_debug == null) return;

                // ToBoolean accepts "true" or "false" in any case; any other text throws, the
                // outer catch takes it, and nothing is written.
                blnDebug = System.Convert.ToBoolean(_debug);
                blnDebugSql = false;
                // A bad "debugsql" value leaves SQL logging off instead of stopping the whole
                // write.
                try
                {
                    if (_debugsql != null)
                        blnDebugSql = System.Convert.ToBoolean(_debugsql);
                }
                catch { }

                // Writes when debug is on and the text is not SQL, or when SQL logging is also on.
                // With debug=true and debugsql=false, plain text is written and SQL text is
                // dropped.
                if (blnDebug && (!pDebugSql || blnDebugSql))
                {
                    // Needs an active HTTP request; outside one the exception is swallowed and
                    // nothing is written.
                    logURL = System.Web.HttpContext.Current.Request.UserHostAddress;
                    // The "dir" value is joined directly to the name, so it must end with a path
                    // separator. Unlike WriteSystemLog, this method does not create the folder.
                    // Append mode adds to the day's file.
                    StreamWriter fLog = new StreamWriter(_dir + "log_" + logURL + "_" + data() + ".log", true);
                    fLog.Write(pTexto + "\r\n");
                    fLog.Flush();
                    fLog.Close();
                }

            }
            catch (Exception) { }//Nao faz
        }

        // Identifica e corrige o nome das funçoes na nova gravacao de log
        public static bool WriteSystemLog(string pClasse, string pMetodo, string pRotina, string pMensagem)
        {
            // Returns true only when the line was written; every error gives false instead of an
            // exception.
            StreamWriter w;
            bool bRetValue = false;
            try
            {
                // Despite its name, LocalIPAddress returns the caller's address from the current
                // HTTP request, so each client gets its own log file.
                string logURL = LocalIPAddress();

                //cria o diretorio do log caso ainda nao exista.
                string logDir = System.Configuration.ConfigurationSettings.AppSettings["dir"];

                // Creates the log folder on first use. A missing "dir" setting makes this fail,
                // and the catch returns false.
                if (!Directory.Exists(logDir))
                    Directory.CreateDirectory(logDir);

                // Same name pattern as Log, so both methods append to one file per client per day.
                w = new StreamWriter(logDir + "log_" + logURL + "_" + System.DateTime.Now.ToString("yyyyMMdd") + ".log", true);

                StringBuilder sLog = new StringBuilder();

                // gVersao is a static readonly field set when the type initializes, so the version
                // is ready before the first log line.
                sLog.Append(common.gVersao + "|");
                // The timestamp separates milliseconds with a colon, e.g. 14:05:09:042.
                sLog.Append(System.DateTime.Now.ToString("HH:mm:ss:fff") + " == ");

                // Capitalizes the first letter so "common" and "Common" log the same. An empty
                // argument throws here, and the method returns false.
                pClasse = char.ToUpper(pClasse[0]) + pClasse.Substring(1);
                pMetodo = char.ToUpper(pMetodo[0]) + pMetodo.Substring(1);
                pRotina = char.ToUpper(pRotina[0]) + pRotina.Substring(1);

                // The fixed widths (30, 40, 50) line up the columns. Longer values are not cut, so
                // they push the rest of the line to the right.
                sLog.Append("Classe: " + pClasse.PadRight(30));
                sLog.Append("Método: " + pMetodo.PadRight(40));
                sLog.Append("Rotina: " + pRotina.PadRight(50));

                // Removing CR and LF keeps every entry on one physical line. A null message throws
                // here and nothing is written.
                pMensagem = pMensagem.Replace("\r", "");
                pMensagem = pMensagem.Replace("\n", "");

                sLog.Append("Mensagem: " + pMensagem);


                sLog.Append("\r\n");

                w.Write(sLog);
                // Close flushes the buffered text; the file is written only at this point.
                w.Close();

                bRetValue = true;
            }
            catch (Exception)
            {
                //Nao esta conseguindo gravar o log, deixa sem fazer nada
            }

            // False here means some earlier step threw and the entry was lost.
            return bRetValue;
        }

        // Auxiliar para captura de log 
        public static string LocalIPAddress()
        {
            // Throws when there is no current HTTP request; callers rely on their own catch
            // blocks.
            return System.Web.HttpContext.Current.Request.UserHostAddress;
        }

        /// <summary>
        /// Runs SQL text as given and returns everything Fill loads. Unlike the logging helpers,
        /// errors from Open and Fill reach the caller.
        /// </summary>
        public static DataSet ExecuteDataSet(string pSql)
        {
            // ToUpper changes only the logged copy; the query runs with pSql unchanged.
            WriteSystemLog("Common", "ExecuteDataSet", "WARNING ***", "INICIO: " + pSql.ToUpper() + ";");
            System.Data.OleDb.OleDbConnection lcn = new System.Data.OleDb.OleDbConnection(ConnectionString());

            System.Data.OleDb.OleDbCommand cmdCommand = new System.Data.OleDb.OleDbCommand();

            // Open is outside the try, so a failed open throws before the finally block can run.
            lcn.Open();

            System.Data.OleDb.OleDbDataAdapter cmd = new System.Data.OleDb.OleDbDataAdapter(pSql, lcn);
            System.Data.DataSet objDs = new System.Data.DataSet();

            try
            {
                // Fill loads each result set into its own table in objDs.
                cmd.Fill(objDs);
            }
            finally
            {
                cmdCommand.Dispose();

                // The connection closes even when Fill throws, so no connection stays open after a
                // failed query.
                lcn.Close();
            }

            // Reads Tables[0], so the statement must return a result set; the row count of the
            // first table is logged.
            WriteSystemLog("Common", "ExecuteDataSet", "WARNING ***", "FIM: " + objDs.Tables[0].Rows.Count.ToString() + ";");
            return objDs;
        }

        // Executa o select com os valores passados como parametros
        internal static DataSet ExecuteDataSet(string pSql, params System.Data.OleDb.OleDbParameter[] pParametros)
        {
            // Overload for queries with "?" markers. OleDb binds parameters by position, not by
            // name, so pParametros must be in the same order as the markers in pSql.
            WriteSystemLog("Common", "ExecuteDataSet", "WARNING ***", "INICIO: " + pSql.ToUpper() + ";");
            System.Data.OleDb.OleDbConnection lcn = new System.Data.OleDb.OleDbConnection(ConnectionString());

            lcn.Open();

            System.Data.OleDb.OleDbCommand cmdCommand = new System.Data.OleDb.OleDbCommand(pSql, lcn);
            // AddRange attaches the parameters in array order, which is the order used for
            // binding.
            cmdCommand.Parameters.AddRange(pParametros);

            // The adapter wraps the prepared command, so the bound parameters are used when Fill
            // runs it.
            System.Data.OleDb.OleDbDataAdapter cmd = new System.Data.OleDb.OleDbDataAdapter(cmdCommand);
            System.Data.DataSet objDs = new System.Data.DataSet();

            try
            {
                cmd.Fill(objDs);
            }
            finally
            {
                cmdCommand.Dispose();

                lcn.Close();
            }

            WriteSystemLog("Common", "ExecuteDataSet", "WARNING ***", "FIM: " + objDs.Tables[0].Rows.Count.ToString() + ";");
            return objDs;
        }

        /// <summary>
        /// Makes a VarChar parameter for the "?" markers. A null value becomes empty text, so the
        /// parameter never carries DBNull.
        /// </summary>
        private static System.Data.OleDb.OleDbParameter CriaParametro(string pNome, string pValor)
        {
            System.Data.OleDb.OleDbParameter parametro = new System.Data.OleDb.OleDbParameter(pNome, System.Data.OleDb.OleDbType.VarChar);
            parametro.Value = pValor ?? "";
            return parametro;
        }

        /// <summary>
        /// Address codes are read at fixed positions after left-padding to 14 characters. Warehouse
        /// is position 0, street 2–4, building 6–8, level 10–11 and unit 13; positions 1, 5, 9 and
        /// 12 are never read. Example: "1.002.015.03.4" gives warehouse 1.
        /// </summary>
        public static int getGalpao(string pEndereco)
        {
            pEndereco = pEndereco.PadLeft(14, '0');
            // Text longer than 14 characters is not shortened; only its first 14 positions matter.
            // A non-digit at a read position throws FormatException.
            return System.Convert.ToInt32(pEndereco.Substring(0, 1));
        }

        public static int getRua(string pEndereco)
        {
            pEndereco = pEndereco.PadLeft(14, '0');
            // For "1.002.015.03.4", Substring(2, 3) is "002", so the street is 2.
            return System.Convert.ToInt32(pEndereco.Substring(2, 3));
        }

        public static int getPredio(string pEndereco)
        {
            pEndereco = pEndereco.PadLeft(14, '0');
            // For "1.002.015.03.4", Substring(6, 3) is "015", so the building is 15.
            return System.Convert.ToInt32(pEndereco.Substring(6, 3));
        }

        public static int getNivel(string pEndereco)
        {
            pEndereco = pEndereco.PadLeft(14, '0');
            // For "1.002.015.03.4", Substring(10, 2) is "03", so the level is 3.
            return System.Convert.ToInt32(pEndereco.Substring(10, 2));
        }

        public static int getApto(string pEndereco)
        {
            pEndereco = pEndereco.PadLeft(14, '0');
            // For "1.002.015.03.4", Substring(13, 1) is "4", so the unit is 4.
            return System.Convert.ToInt32(pEndereco.Substring(13, 1));
        }

        /// <summary>
        /// Reverses encripta: decodes Base64, then reads the bytes as ASCII. Text that is not valid
        /// Base64 throws FormatException.
        /// </summary>
        public static string descripta(string pTexto)
        {
            byte[] vDestituicao;
            vDestituicao = Convert.FromBase64String(pTexto);

            return System.Text.Encoding.ASCII.GetString(vDestituicao);
        }

        /// <summary>
        /// Encodes ASCII bytes as Base64. ASCII turns characters above 127 into '?', so text with
        /// accents does not survive a round trip through descripta.
        /// </summary>
        public static string encripta(string pTexto)
        {
            byte[] vDestituicao;
            vDestituicao = System.Text.Encoding.ASCII.GetBytes(pTexto);
            return Convert.ToBase64String(vDestituicao);
        }

        /// <summary>
        /// Fills the "_szNomeBD_", "_szUserBD_" and "_szSenhaBD_" placeholders of the "conn"
        /// template. It stores the result, Base64-encoded, in a file named after the caller's
        /// address, which ConnectionString() later reads for the same caller.
        /// </summary>
        public static void SetConnectionString(string szNomeBD, string szUserBD, string szSenhaBD)
        {
            // The password is masked in the log; the database name and user are written as given.
            WriteSystemLog("Common", "SetConnectionString", "SetConnectionString", "INICIO: szNomeBD:" + szNomeBD + "; szUserBD:" + szUserBD + "; szSenhaBD: *****");
            try
            {
                string ConnURL = System.Web.HttpContext.Current.Request.UserHostAddress;
                string vc = System.Configuration.ConfigurationSettings.AppSettings["conn"];
                vc = vc.Replace("_szNomeBD_", szNomeBD);
                vc = vc.Replace("_szUserBD_", szUserBD);
                vc = vc.Replace("_szSenhaBD_", szSenhaBD);
                vc = encripta(vc);
                // Dots become underscores, so a caller at a.b.c.d gets "Conn_a_b_c_d.con". The
                // path is relative, so the file sits in the process's current directory.
                String filename = "Conn_" + ConnURL.Replace(".", "_") + ".con";
                // Deleting first matters because OpenWrite does not truncate; a shorter new string
                // would leave old bytes at the end and break Base64 decoding.
                if (System.IO.File.Exists(filename)) System.IO.File.Delete(filename);
                System.IO.FileStream fstream = System.IO.File.OpenWrite(filename);
                // Base64 output is plain ASCII, so Encoding.Default writes the same bytes that
                // ConnectionString() decodes with Encoding.Default.
                byte[] szBuffer = System.Text.Encoding.Default.GetBytes(vc);
                fstream.Write(szBuffer, 0, szBuffer.Length);
                fstream.Close();
            }
            catch (Exception ex)
            {
                WriteSystemLog("Common", "SetConnectionString", "ERRO ***", ex.Message);
                // Rethrows a new Exception with only the message, so callers lose the original
                // type and stack.
                throw new Exception(ex.Message);
            }
            WriteSystemLog("Common", "SetConnectionString", "SetConnectionString", "FIM");
        }

        /// <summary>
        /// Returns the decoded connection string saved for this caller's address. Any failure (no
        /// request, no file, bad Base64) returns the raw "conn" setting, placeholders included.
        /// </summary>
        public static string ConnectionString()
        {
            try
            {
                string ConnURL = System.Web.HttpContext.Current.Request.UserHostAddress;
                String filename = "Conn_" + ConnURL.Replace(".", "_") + ".con";

                System.IO.FileStream fstream = System.IO.File.OpenRead(filename);

                // Only one Read of up to 10000 bytes is made, so file content beyond that is not
                // read.
                int tamanho = 10000;
                byte[] vbuffer = new byte[tamanho];

                int result = fstream.Read(vbuffer, 0, tamanho);

                fstream.Close();
                // Decodes only the `result` bytes actually read, not the whole 10000-byte buffer.
                string s = System.Text.Encoding.Default.GetString(vbuffer, 0, result);
                s = descripta(s);
                return s;
            }
            catch
            {
                string vc = System.Configuration.ConfigurationSettings.AppSettings["conn"];
                return vc;
            }
        }

        // Transforma uma data C#(DateTime) em uma data SOLRITRA
        public static decimal GetSOLRITRADate(DateTime pDate)
        {
            // Builds a seven-digit number: "1" followed by yyMMdd. A year ending in 09, month 7
            // and day 5 gives "1" + "090705" = 1090705.
            string sDtSOLRITRA = pDate.ToString("yyMMdd");
            sDtSOLRITRA = "1" + sDtSOLRITRA;
            return decimal.Parse(sDtSOLRITRA);
        }

        // Transforma uma data SOLRITRA em uma data texto (dd/MM/yy)
        public static string GetDateSOLRITRA(decimal pDataSOLRITRA)
        {
            // Pads to seven characters, then reads day (5–6), month (3–4) and year (1–2). The
            // leading digit is ignored. 1090705 gives "05/07/09".
            string sData = pDataSOLRITRA.ToString().PadLeft(7, '0');
            sData = sData.ToString().Substring(5, 2) + "/" + sData.ToString().Substring(3, 2) + "/" + sData.ToString().Substring(1, 2);
            return sData;
        }

        // Retira o digito verificador de um codigo
        public static decimal GetCode(decimal pIdentifier)
        {
            // Dividing by 10 and casting to int drops the last digit, e.g. 12345 gives 1234. The
            // decimal-to-int cast throws OverflowException when the quotient exceeds the int
            // range.
            int Code = 0;
            Code = (int)(pIdentifier / 10);
            return Convert.ToDecimal(Code);
        }

        //metodo que captura apenas do Digito cod de barras
        public static int GetDigit(decimal pIdentifier)
        {
            string sCode = "";
            // Takes the last character of the decimal's text, e.g. 12345 gives 5. A value with a
            // fractional part yields its last fraction digit.
            sCode = pIdentifier.ToString();
            sCode = sCode.Substring(sCode.Length - 1, 1);
            return int.Parse(sCode);
        }
        public static string GetTable(int pCode, string pAccess)
        {
            // Returns tab_conteudo from the first matching aa2ctabe row. It throws when none
            // exists, with a fixed message for code 1.
            WriteSystemLog("common", "GetTable", "GetTable", "INICIO: pCode:" + pCode + "; pAccess:" + pAccess + ";");
            // pCode is an int, so joining it into the SQL yields only digits; pAccess goes through
            // the "?" parameter.
            string sqlTable = "SELECT tab_conteudo FROM aa2ctabe WHERE tab_codigo = " + pCode.ToString() + " AND tab_acesso = ?";
            // Access is right-padded with spaces to 10 characters so it equals the stored
            // fixed-width value, e.g. "ABC" becomes "ABC" plus seven spaces.
            DataSet rs = ExecuteDataSet(sqlTable, CriaParametro("tab_acesso", pAccess.PadRight(10, ' ')));

            if (rs.Tables[0].Rows.Count > 0)
                return rs.Tables[0].Rows[0][0].ToString();
            else
                if (pCode == 1)
                    throw new System.Exception("Código de comprador não cadastrado");
                else
                    throw new System.Exception("GetTable: access " + pAccess + " nao encontrado para o code " + pCode);
        }

        public static string GetValExtenso(decimal pValor)
        {
            // Writes a money amount in Portuguese words, e.g. 1234.56 gives "Um Mil, Duzentos e
            // Trinta e Quatro Reais e Cinquenta e Seis Centavos".
            WriteSystemLog("common", "GetValExtenso", "GetValExtenso", "INICIO: pValor:" + pValor + ";");
            try
            {
                string ValExtenso = "";
                string valor_conv = "";
                int i;
                string tres_digitos = "";
                string texto_cent = "";

                // Works in whole cents: 1234.56 becomes 123456. Values too large for Int64 throw
                // here and end in the catch.
                valor_conv = Convert.ToString(Convert.ToInt64(pValor * 100));
                // Pega valor e completa de acordo com o tamanho da tabela
                valor_conv = valor_conv.PadLeft(19, '0');
                // corrige os valores para 3 Digitos de Mil.
                valor_conv = " " + valor_conv.Substring(0, 17) + "0" + valor_conv.Substring(17, 2);
                WriteSystemLog("common", "GetValExtenso", "GetValExtenso", "valor_conv:" + valor_conv + ";");

                // Convert.ToDecimal skips the leading space, so an amount of zero returns "Zero"
                // at once.
                if (Convert.ToDecimal(valor_conv) == 0) return "Zero";

                for (i = 0; i <= 6; i++)
                {
                    // valor_conv has 21 characters, read as seven groups of three. Groups 0–5 are
                    // quadrillions, trillions, billions, millions, thousands and units; group 6 is
                    // "0" plus the cents. Group 0 starts with the space, so it never has a
                    // hundreds digit. For 1234.56, group 4 is "001", group 5 "234" and group 6
                    // "056".
                    tres_digitos = valor_conv.Substring(i * 3, 3);
                    texto_cent = "";
                    WriteSystemLog("common", "GetValExtenso", "GetValExtenso", "tres_digitos:" + tres_digitos + ";");


                    // Se primeiro Digito for Centena
                if(tres_digitos.Substring(0, 1) == "2")
                    texto_cent += "Duzentos "; 
                else 
                if(tres_digitos.Substring(0, 1) == "3") 
                    texto_cent += "Trezentos "; 
                else 
                if(tres_digitos.Substring(0, 1) == "4") 
                    texto_cent += "Quatrocentos "; 
                else 
                if(tres_digitos.Substring(0, 1) == "5") 
                    texto_cent += "Quinhentos "; 
                else 
                if(tres_digitos.Substring(0, 1) == "6") 
                    texto_cent += "Seiscentos "; 
                else 
                if(tres_digitos.Substring(0, 1) == "7") 
                    texto_cent += "Setecentos "; 
                else 
                if(tres_digitos.Substring(0, 1) == "8") 
                    texto_cent += "Oitocentos "; 
                else 
                if(tres_digitos.Substring(0, 1) == "9") 
                    texto_cent += "Novecentos "; 

                // A leading 1 reads "Cem" only when the group is exactly 100; 105 reads "Cento e
                // Cinco".
                if (tres_digitos.Substring(0, 1) == "1") 
                   if (tres_digitos.Substring(1, 2) == "00")
                    texto_cent += "Cem ";
                   else
                     texto_cent += "Cento ";
                 

                    // Segundo e Terceiro Digitos/Algarismos
                    if (tres_digitos.Substring(1, 1) != "0" && texto_cent != "")
                        texto_cent += "e ";

                    // Tens words for 20–90. The "e " just before this joins them to a hundreds
                    // word, e.g. 230 gives "Duzentos e Trinta".
                    if (tres_digitos.Substring(1, 1) == "2") 
                        texto_cent += "Vinte "; 
                    else 
                        if (tres_digitos.Substring(1, 1) == "3") 
                            texto_cent += "Trinta "; 
                        else 
                            if (tres_digitos.Substring(1, 1) == "4") 
                                texto_cent += "Quarenta "; 
                            else 
                                if (tres_digitos.Substring(1, 1) == "5") 
                                    texto_cent += "Cinquenta "; 
                                else 
                                    if (tres_digitos.Substring(1, 1) == "6") 
                                        texto_cent += "Sessenta "; 
                                    else 
                                        if (tres_digitos.Substring(1, 1) == "7") 
                                            texto_cent += "Setenta "; 
                                        else 
                                            if (tres_digitos.Substring(1, 1) == "8") 
                                                texto_cent += "Oitenta "; 
                                            else 
                                                if (tres_digitos.Substring(1, 1) == "9") 
                                                    texto_cent += "Noventa "; 

                        // A tens digit of 1 is handled apart: 11–19 get their own words and 10
                        // gets "Dez". The units branch below is skipped, so 115 reads "Cento e
                        // Quinze".
                        if (tres_digitos.Substring(1, 1) == "1")
                        {
                            // Terceiro Digito/Algarismos
                            if (tres_digitos.Substring(2, 1) != "0")
                            {
                                if (tres_digitos.Substring(2, 1) == "1")
                                    texto_cent += "Onze ";
                                else
                                    if (tres_digitos.Substring(2, 1) == "2")
                                        texto_cent += "Doze ";
                                    else
                                        if (tres_digitos.Substring(2, 1) == "3")
                                            texto_cent += "Treze ";
                                        else
                                            if (tres_digitos.Substring(2, 1) == "4")
                                                texto_cent += "Catorze ";
                                            else
                                                if (tres_digitos.Substring(2, 1) == "5")
                                                    texto_cent += "Quinze ";
                                                else
                                                    if (tres_digitos.Substring(2, 1) == "6")
                                                        texto_cent += "Dezesseis ";
                                                    else
                                                        if (tres_digitos.Substring(2, 1) == "7")
                                                            texto_cent += "Dezessete ";
                                                        else
                                                            if (tres_digitos.Substring(2, 1) == "8")
                                                                texto_cent += "Dezoito ";
                                                            else
                                                                if (tres_digitos.Substring(2, 1) == "9")
                                                                    texto_cent += "Dezenove ";
                            }
                            else
                            {
                                texto_cent += "Dez ";
                            }
                        }
                        else
                        {
                            // Joins the unit to any earlier word with "e": 234 gives "Duzentos e
                            // Trinta e Quatro", while 4 alone gives just "Quatro".
                            if (tres_digitos.Substring(2, 1) != "0" && texto_cent != "")
                                texto_cent += "e ";

                            if (tres_digitos.Substring(2, 1) == "1")
                                texto_cent += "Um ";
                            else
                                if (tres_digitos.Substring(2, 1) == "2")
                                    texto_cent += "Dois ";
                                else
                                    if (tres_digitos.Substring(2, 1) == "3")
                                        texto_cent += "Tres ";
                                    else
                                        if (tres_digitos.Substring(2, 1) == "4")
                                            texto_cent += "Quatro ";
                                        else
                                            if (tres_digitos.Substring(2, 1) == "5")
                                                texto_cent += "Cinco ";
                                            else
                                                if (tres_digitos.Substring(2, 1) == "6")
                                                    texto_cent += "Seis ";
                                                else
                                                    if (tres_digitos.Substring(2, 1) == "7")
                                                        texto_cent += "Sete ";
                                                    else
                                                        if (tres_digitos.Substring(2, 1) == "8")
                                                            texto_cent += "Oito ";
                                                        else
                                                            if (tres_digitos.Substring(2, 1) == "9")
                                                                texto_cent += "Nove ";
                        }

                    // Acrescenta Trilhoes, Bilhoes, milhao ou mil se necessario
                    if (Convert.ToDecimal(tres_digitos) > 0)
                        if (Convert.ToDecimal(tres_digitos) == 1)
                        {
                            // A group equal to 1 takes the singular scale word, e.g. "Um Milhão".
                            // Any other non-zero group takes the plural. Groups 5 and 6 get no
                            // scale word, and thousands is "Mil" either way, so 1000 reads "Um
                            // Mil".
                            if (i == 0)
                                texto_cent += "Quatrilhão ";
                            else
                                if (i == 1)
                                    texto_cent += "Trilhão ";
                                else
                                    if (i == 2)
                                        texto_cent += "Bilhão ";
                                    else
                                        if (i == 3)
                                            texto_cent += "Milhão ";
                                        else
                                            if (i == 4)
                                                texto_cent += "Mil ";
                        }
                        else
                            if (i == 0)
                                texto_cent += "Quatrilhões ";
                            else
                                if (i == 1)
                                    texto_cent += "Trilhões ";
                                else
                                    if (i == 2)
                                        texto_cent += "Bilhões ";
                                    else
                                        if (i == 3)
                                            texto_cent += "Milhões ";
                                        else
                                            if (i == 4)
                                                texto_cent += "Mil ";

                    // Each group's words are added even when empty, so zero groups add nothing.
                    ValExtenso += texto_cent;

                    // After the thousands group, a comma is added only when the units group
                    // (positions 15–17) is non-zero: 1234 gives "Um Mil, Duzentos…", while 1000
                    // gives "Um Mil Reais".
                    if (i == 4)
                    {
                        // Acrescenta , entre mil e centavo
                        if (Convert.ToDecimal(valor_conv.Substring(15, 3)) > 0 && ValExtenso != "")
                            ValExtenso = ValExtenso.TrimEnd() + ", ";
                    }
                    else
                    {
                        // Acrescenta , depois de trilhoes, bilhoes, milhoes e mil
                        if (i < 5 && ValExtenso != "")
                            ValExtenso = ValExtenso.TrimEnd(' ') + ", ";
                    }
                    // After the units group comes the currency word, chosen from the whole integer
                    // part. Above 1 gives "Reais", exactly 1 gives "Real", and 0 gives none, so
                    // 0.50 reads "Cinquenta Centavos".
                    if (i == 5)
                    {
                        if (Convert.ToDecimal(valor_conv.Substring(0, 18)) > 1)
                            ValExtenso += "Reais ";
                        else
                            if (Convert.ToDecimal(valor_conv.Substring(0, 18)) == 1)
                                ValExtenso += "Real ";

                        // "e" goes before the cents only when both cents and earlier words exist.
                        if (Convert.ToDecimal(valor_conv.Substring(19, 2)) > 0 && ValExtenso.Length > 0)
                            ValExtenso += "e ";
                    }
                    if (i == 6)
                    {
                        // Cents of 01 take the singular "Centavo"; 00 adds no cents word.
                        if (Convert.ToDecimal(valor_conv.Substring(19, 2)) > 1)
                            ValExtenso += "Centavos ";
                        else
                            if (Convert.ToDecimal(valor_conv.Substring(19, 2)) == 1)
                                ValExtenso += "Centavo ";
                    }
                }

                WriteSystemLog("common", "GetValExtenso", "GetValExtenso", "valor_string:" + ValExtenso.TrimEnd(' ') + ";");
                // Trimming removes the space left by the last word.
                return ValExtenso.TrimEnd(' ');
            }
            catch (Exception e)
            {
                WriteSystemLog("common", "GetValExtenso", "GetValExtenso", "ERRO*** " + e.Message);
                // No exception escapes; any failure, including an amount too large, returns this
                // fixed text.
                return "****** Valor Inválido ******";
            }

        }
        public static string GetParameter(int pCode, string pAccess)
        {
            // Same lookup pattern as GetTable, against aa2cpara.
            WriteSystemLog("common", "GetParameter", "GetParameter", "INICIO: pCode:" + pCode + "; pAccess:" + pAccess + ";");
            string sqlParameter = "SELECT par_conteudo FROM aa2cpara WHERE par_codigo = " + pCode.ToString() + " AND par_acesso = ?";
            // Access is padded to 10 characters to match the stored fixed-width value; pCode is
            // joined into the SQL as digits.
            DataSet rs = ExecuteDataSet(sqlParameter, CriaParametro("par_acesso", pAccess.PadRight(10, ' ')));

            if (rs.Tables[0].Rows.Count > 0)
                return rs.Tables[0].Rows[0][0].ToString();
            else
                if (pCode == 200 && pAccess.ToUpper().Equals("TOLRCPKG"))
                    return "000000000000000000000000000000";
                else
                    throw new System.Exception("GetParameter: access " + pAccess + " nao encontrado para o code " + pCode);





        }

        //Mantido a assinatura para evitar um refactory desnecessário em todos os pontos utilizados
        public static DataSet GetAA2CTIPO(decimal pCode)
        {
            // -1 makes the two-argument overload leave out the TIP_DIGITO condition.
            return GetAA2CTIPO(pCode, -1);
        }

        /// <summary>
        /// The false argument makes callers get a compiler warning, not an error.
        /// </summary>
        [Obsolete("Implementar campos do select conforme necessidade", false)]
        public static DataSet GetAA2CTIPO(decimal pCode, int pDigit)
        {
            WriteSystemLog("common", "GetAA2CTIPO", "GetAA2CTIPO", "INICIO: pCode:" + pCode + "; pDigit:" + pDigit + ";");

            string Sql = "SELECT TIP_RAZAO_SOCIAL FROM AA2CTIPO";

            // A code of 0 adds no condition, so every row of AA2CTIPO is returned.
            if (pCode != 0)
            {
                Sql += " WHERE TIP_CODIGO = " + pCode.ToString();
            }

            // Adds the digit condition with AND only when pDigit is not negative.
            if (pDigit >= 0)
            {
                Sql += " AND   TIP_DIGITO = " + pDigit.ToString();
            }

            // Both values are numbers joined into the SQL, so this uses the overload without
            // parameters.
            DataSet rs = ExecuteDataSet(Sql);

            return rs;
        }

        /// <summary>
        /// Builds, but does not throw, a SoapException whose detail holds an Error element with
        /// ErrorModule, ErrorNumber, ErrorMessage and ErrorSource children. The fault code is
        /// QuaraRelException in the SOAP envelope namespace. Callers must throw the returned object
        /// themselves.
        /// </summary>
        public static SoapException RaiseException(string errorModule, string errorNumber, string errorMessage, string errorSource)
        {
            string strwsNamespace = "http://www.wms-mobile.example/";
            XmlQualifiedName faultCodeLocation = null;
            //Identify the location of the FaultCode
            faultCodeLocation = new XmlQualifiedName("QuaraRelException", "http://schemas.xmlsoap.org/soap/envelope/");

            //Create the XML document in which the exception details 
            //are transformed into a SOAP Fault Detail element
            XmlDocument xmlDoc = new XmlDocument();

            //Create the detail element
            XmlNode rootNode = xmlDoc.CreateNode(XmlNodeType.Element, SoapException.DetailElementName.Name, SoapException.DetailElementName.Namespace);

            // Create and fill in the Error node
            XmlNode mainNode = xmlDoc.CreateNode(XmlNodeType.Element, "Error", strwsNamespace);

            // Append the QuaraRel-specific error details:


            // Module
            XmlNode newNode = xmlDoc.CreateNode(XmlNodeType.Element, "ErrorModule", strwsNamespace); ;
            // InnerText escapes markup characters, so any message text stays a plain value in the
            // XML.
            newNode.InnerText = errorModule;
            XmlNode ErrorModuleNode = newNode;

            // Number
            newNode = xmlDoc.CreateNode(XmlNodeType.Element, "ErrorNumber", strwsNamespace);
            newNode.InnerText = errorNumber;
            XmlNode ErrorNumberNode = newNode;

            // Message
            newNode = xmlDoc.CreateNode(XmlNodeType.Element, "ErrorMessage", strwsNamespace);
            newNode.InnerText = errorMessage;
            XmlNode ErrorMessageNode = newNode;

            // Source
            newNode = xmlDoc.CreateNode(XmlNodeType.Element, "ErrorSource", strwsNamespace);
            newNode.InnerText = errorSource;
            XmlNode ErrorSourceNode = newNode;

            // Add details to Error Node in XML
            mainNode.AppendChild(ErrorModuleNode);
            // The append order fixes the order of the children inside Error.
            mainNode.AppendChild(ErrorNumberNode);
            mainNode.AppendChild(ErrorMessageNode);
            mainNode.AppendChild(ErrorSourceNode);

            // Add Error Node to Root node in XML
            rootNode.AppendChild(mainNode);

            // Create and return a new SoapException.
            SoapException ex = new SoapException(errorMessage, faultCodeLocation, strwsNamespace, rootNode);
            // The same namespace string is passed as the fault actor.
            return ex;
        }

        public static SoapException RaiseException(string uri, string wsNamespace, string errorMessage)
        {
            // Keeps only the text between "[bdex]" and "[/bdex]": "x[bdex]abc[/bdex]y" becomes
            // "abc". The closing tag must follow the opening tag, or Substring throws.
            if (errorMessage.Contains("[bdex]"))  //ex da View
            {
                int posIni = errorMessage.IndexOf("[bdex]") + "[bdex]".Length;
                int Length = errorMessage.IndexOf("[/bdex]") - posIni;
                errorMessage = errorMessage.Substring(posIni, Length);
            }

            // Wraps the text in "[ex]" tags unless already present, so "abc" becomes
            // "[ex]abc[/ex]".
            if (!errorMessage.Contains("[ex]"))  //ex do programador
                errorMessage = "[ex]" + errorMessage + "[/ex]";

            // The wsNamespace argument fills ErrorModule; the number is always "20000" and the
            // source "WebService".
            return RaiseException(wsNamespace, "20000", errorMessage, "WebService");
        }

        public static string GetPermissao(string pPrograma, string pPermissao, string pUsuario, decimal pLoja, string pDefaultValue)
        {
            // Returns usr_permissao for the user, program, field and store, or pDefaultValue when
            // no row matches.
            WriteSystemLog("common", "GetPermissao", "GetPermissao", "INICIO: pPrograma:" + pPrograma + "; pPermissao:" + pPermissao + "; pUsuario:" + pUsuario + "; pLoja:" + pLoja + "; pDefaultValue:" + pDefaultValue + ";");
            string retVal = pDefaultValue;

            try
            {
                String SQL = "select usr_permissao from aa1adusr";
                SQL = SQL + " where usr_usuario = ?";
                // The columns are upper-cased but the values are bound as given, so program and
                // field must be passed in upper case to match.
                SQL = SQL + " and UPPER(usr_programa) = ?";
                SQL = SQL + " and UPPER(usr_campo) = ?";
                // pLoja is a decimal joined into the SQL as digits; the other three values go
                // through "?" markers.
                SQL = SQL + " AND    usr_loja = " + pLoja;

                // Parameter order (user, program, field) must follow the order of the "?" markers
                // above.
                DataSet rs = ExecuteDataSet(SQL,
                    CriaParametro("usr_usuario", pUsuario),
                    CriaParametro("usr_programa", pPrograma),
                    CriaParametro("usr_campo", pPermissao));

                if (rs.Tables[0].Rows.Count > 0)
                {
                    // Only the first row counts if several match.
                    retVal = rs.Tables[0].Rows[0]["usr_permissao"].ToString();
                }

                WriteSystemLog("common", "GetPermissao", "GetPermissao", "FIM: " + retVal + ";");
                return retVal;

            }
            catch (Exception e)
            {
                WriteSystemLog("common", "GetPermissao", "GetPermissao", "ERRO *** " + e.Message);
                // The original error is only logged; callers get a fixed message.
                throw new Exception("Erro ao capturar a permissao.");
            }
        }

        /// <summary>
        /// Busca a sigla do cliente cadastrada nos parametros
        /// </summary>
        public static string BuscaSiglaCliente()
        {
            WriteSystemLog("Common", "BuscaSiglaCliente", "BuscaSiglaCliente", "INICIO");
            string siglaCliente = string.Empty;
            try
            {
                // NVL turns a NULL content into the text 'NULL', so a row with no value returns
                // "NULL", not empty text.
                string SQL = "SELECT TRIM(NVL(PAR_CONTEUDO, 'NULL')) AS CLIENTE " +
                            " FROM AA2CPARA" +
                            " WHERE PAR_CODIGO = 30" +
                            " AND LTRIM(RTRIM(PAR_ACESSO)) = 'CLIENTE'";

                // With no matching row, Rows[0] throws; the catch logs it and the method returns
                // an empty string.
                siglaCliente = ExecuteDataSet(SQL).Tables[0].Rows[0]["CLIENTE"].ToString().ToUpper();
            }
            catch (Exception lEx)
            {
                common.WriteSystemLog("Common", "BuscaSiglaCliente", "ERRO ***", lEx.Message);
            }

            WriteSystemLog("Common", "BuscaSiglaCliente", "BuscaSiglaCliente", "FIM: " + siglaCliente);
            return siglaCliente;
        }

        public static string FormataDataSOLRITRA7(string pData)
        {
            // formata a data com mais segurança, não depende de colocar o "/" na data
            pData = pData.Replace("/", "");
            // Expects ddMMyy once slashes are removed, and reorders it to the GetSOLRITRADate
            // form: "05/07/09" becomes "050709", then "1090705". Fewer than six characters throws.
            pData = "1" + pData.Substring(4, 2) + pData.Substring(2, 2) + pData.Substring(0, 2);

            return pData;
        }

        #region enums
        /// <summary>
        /// Each flag has an explicit value, so casts to and from int give 0, 1 and 2.
        /// </summary>
        public enum CommandFlag
        {
            flgInsert = 0,
            flgUpdate = 1,
            flgDelete = 2
        }

        /// <summary>
        /// All fields are static, so values set through Order are shared by every request in the
        /// process, and instances carry no data.
        /// </summary>
        public struct Order
        {
            public static decimal Lot;
            public static decimal Supplier;
            public static DateTime Date;
            public static int Purchaser;
            public static decimal Store;
        }

        /// <summary>
        /// Like Order, these static fields hold one value for the whole process, not per request.
        /// </summary>
        public struct Product
        {
            public static string EAN;
            public static string Description;
            public static string Quantity;
            public static string ProductCode;
        }
        #endregion

        #region CONSTNAN
        //Versão da biblioteca
        public static readonly string gVersao = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion;

        /// <summary>
        /// These two fields read the same file version as gVersao but are public and writable, so
        /// other code may change them.
        /// </summary>
        public static string versao_WMS = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion;
        public static string versao_Store = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion;
        #endregion
    }
}

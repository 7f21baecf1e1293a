/*
 * Stores a word for translation by calling the stored procedure GRAVA_PALAVRA_TRAD through OLE DB,
 * using the connection string from the connTeste app setting. A time-stamped log line goes to
 * common.Log before execution; on failure the error message is logged and the exception is thrown
 * again after the finally block releases the command and connection.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Configuration;

namespace SOLRITRA.QuaraRel.wsQuaraRel.DAL
{
	/// <summary>
	/// Descrição resumida de Traducao
	/// </summary>
	public class Traducao
	{
		public Traducao()
		{
		}
        public void Grava_palavra(string palavra)
        {
            string MsgLog = "";
            OleDbConnection conn = null;
            OleDbCommand cmd = null;
            try
            {
                
                // A missing connTeste key gives a null connection string, so Open fails and the
                // catch block logs it.
                conn = new OleDbConnection(ConfigurationSettings.AppSettings["connTeste"]);
                cmd = new OleDbCommand();
                conn.Open();
                cmd.Connection = conn;
                // With StoredProcedure the CommandText set below is taken as the procedure name,
                // and parameters are matched by position.
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("pPalavra", OleDbType.VarChar);
                cmd.Parameters["pPalavra"].Value = palavra;
                // Logged before ExecuteNonQuery, so the entry appears even when the procedure then
                // fails.
                MsgLog = System.DateTime.Now.TimeOfDay.ToString();
                MsgLog+=" - Traducao/Grava_palavra: ";
                MsgLog+=palavra;
                common.Log(MsgLog);
                cmd.CommandText = "GRAVA_PALAVRA_TRAD";
                cmd.ExecuteNonQuery();
                cmd.Dispose();
                conn.Close();
                
            }
            catch (Exception er)
            {
                MsgLog= System.DateTime.Now.TimeOfDay.ToString();
                MsgLog+=" - Traducao/Grava_palavra erro: ";
                MsgLog+= er.Message.ToString();
                common.Log(MsgLog); 
                // Rethrowing passes the failure to the caller after logging; the finally block
                // still runs first.
                throw er;
            }
            finally
            {
                // Also runs after the explicit Dispose and Close in the try block, so cleanup
                // happens on both the success and the failure paths.
                if (cmd != null) cmd.Dispose();
                if (conn != null) conn.Close();
            }
        }
	}
}

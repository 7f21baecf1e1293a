/*
 * Runs SQL text against an OLE DB data source whose connection string is read from the application
 * setting "conn" and cached in a static field. Each public method opens its own connection, runs
 * one statement, and closes and disposes the command and connection in a finally block. Exceptions
 * raised inside the try blocks are written to Log with the method name and rethrown as a new
 * generic Exception carrying only a Portuguese message. CreateParameter builds the OleDbParameter
 * objects that ExecuteCommand attaches to its command.
 */
using System.Data;
using System.Data.OleDb;
using QuaraRel.Server.Log;
using System;
using System.Collections.Generic;

namespace QuaraRel.DataBase
{
    public class DBConnection
    {
        /// <summary>
        /// Cached connection string, shared by all calls because it is static; null until
        /// ConnectionString first reads it.
        /// </summary>
        private static String strConn; 
        /// <summary>
        /// Reads the "conn" setting on first access; if the key is absent the value stays null and
        /// is looked up again on the next access. A failure while reading configuration is logged
        /// and replaced by a generic exception.
        /// </summary>
        private static String ConnectionString
        {
            get
            {
                try
                {
                    if (strConn == null)
                    {
                        strConn = System.Configuration.ConfigurationSettings.AppSettings["conn"];
                    }
                    return strConn;
                }
                catch (Exception ex)
                {
                    Log.Write("DBConnection", "ConnectionString", "ERRO ***", ex.Message);
                    throw new Exception("Erro ao carregar configurações do banco.");
                }
            }
        }

        /// <summary>
        /// Fills a DataSet through an OleDbDataAdapter built from the query text and returns it;
        /// the DataSet is disconnected, so it stays usable after the connection is closed. The end
        /// log reports the row count of the first table, or 0 when the query yields no tables.
        /// </summary>
        public static DataSet ExecuteQuery(String pQuery)
        {
            // The query is upper-cased only for the log line, and the statement that runs keeps
            // its original case. A null pQuery throws here, before the try block, so it is not
            // logged as an error.
            Log.Write("DBConnection", "ExecuteQuery", "ExecuteQuery", "INICIO: pQuery:" + pQuery.ToUpper() + ";");
            DataSet dsData = new DataSet();
            OleDbConnection conn = null;
            OleDbCommand command = null;
            OleDbDataAdapter dataAdapter = null;
            try
            {
                conn = new OleDbConnection(ConnectionString);
                command = new OleDbCommand();
                // The connection is opened explicitly, so Fill leaves it open and the finally
                // block has to close it.
                conn.Open();
                dataAdapter = new OleDbDataAdapter(pQuery, conn);
                dataAdapter.Fill(dsData);

                Log.Write("DBConnection", "ExecuteQuery", "ExecuteQuery", "FIM: " + (dsData.Tables.Count > 0 ? dsData.Tables[0].Rows.Count : 0) + ";");
            }
            catch (Exception ex)
            {
                Log.Write("DBConnection", "ExecuteQuery", "ERRO ***", ex.Message);
                // The original exception is only logged; the new Exception does not carry it as
                // its inner exception.
                throw new Exception("Erro ao conectar no banco.");
            }
            finally
            {
                // Errors during cleanup are swallowed, so they cannot replace the exception from
                // the catch block or prevent the DataSet from being returned.
                try
                {
                    if (command != null)
                        command.Dispose();

                    if (conn != null)
                    {
                        conn.Close();
                        conn.Dispose();
                    }
                }
                catch
                {
                }
            }

            return dsData;
        }

        /// <summary>
        /// Runs a statement that returns no rows and returns the count that ExecuteNonQuery
        /// reports, e.g. 3 for an UPDATE that matches three rows.
        /// </summary>
        public static int ExecuteNonQuery(String pQuery)
        {
            Log.Write("DBConnection", "ExecuteNonQuery", "ExecuteNonQuery", "INICIO: pQuery: " + pQuery.ToUpper() + ";");
            OleDbConnection conn = null;
            OleDbCommand command = null;
            int ret = 0;
            try
            {
                conn = new OleDbConnection(ConnectionString);
                command = new OleDbCommand(pQuery, conn);
                conn.Open();
                ret = command.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                Log.Write("DBConnection", "ExecuteNonQuery", "ERRO ***", ex.Message);
                throw new Exception("Erro ao executar comando no banco.");
            }
            finally
            {
                try
                {
                    if (command != null)
                        command.Dispose();

                    if (conn != null)
                    {
                        conn.Close();
                        conn.Dispose();
                    }
                }
                catch
                {
                }
            }

            // Reached only on success, after cleanup, because the catch block rethrows.
            Log.Write("DBConnection", "ExecuteNonQuery", "ExecuteNonQuery", "FIM: " + ret + ";");
            return ret;
        }

        /// <summary>
        /// Runs a command of the given CommandType with typed parameters and returns nothing.
        /// Creating the connection and command has its own try block so that failure gets a
        /// distinct message. Parameters and text are then set outside any try block.
        /// </summary>
        public static void ExecuteCommand(List<OleDbParameter> pParameters, CommandType pCommandType, String pCommandText)
        {

            // pParameters must be non-null, because its Count is read here before any try block.
            Log.Write("DBConnection", "ExecuteCommand", "ExecuteCommand", "INICIO: pParameters:" + pParameters.Count + 
                                                                          "; pCommandType:" + pCommandType + 
                                                                          "; pCommandText:" + pCommandText + ";");
            OleDbCommand command = null;
            OleDbConnection connection = null;
            try
            {
                connection = new OleDbConnection(ConnectionString);
                command = new OleDbCommand();
                command.Connection = connection;
            }
            catch (Exception ex)
            {
                Log.Write("DBConnection", "ExecuteCommand", "ERRO ***", ex.Message);
                throw new Exception("Erro na criação do OleDBCommand.");
            }

            // OLE DB binds parameters by position, so the list order must match the order of the
            // placeholders in pCommandText.
            foreach (OleDbParameter param in pParameters)
            {
                command.Parameters.Add(param);
            }
            command.CommandType = pCommandType;
            command.CommandText = pCommandText;

            try
            {
                connection.Open();
                command.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                Log.Write("DBConnection", "ExecuteCommand", "ERRO ***", ex.Message);
                throw new Exception("Erro ao executar OleDbCommand.");
            }
            finally
            {
                // Unlike the other methods, this cleanup has no inner try, so an error from
                // Dispose or Close propagates to the caller.
                if (command != null)
                    command.Dispose();

                if (connection != null)
                {
                    connection.Close();
                    connection.Dispose();
                }
            }
        }

        /// <summary>
        /// Sets the OleDbType explicitly instead of letting the provider infer it from value, then
        /// assigns the value.
        /// </summary>
        public static OleDbParameter CreateParameter(String name, OleDbType type, Object value)
        {
             OleDbParameter parameter = new OleDbParameter(name, type);
             parameter.Value = value;

             return parameter;
        }
    }
}

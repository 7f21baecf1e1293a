/*
 * Serves as the data-access layer for gondola restocking: it reads the picking list, sales-floor
 * stock and gondola layout with SQL queries, and writes picking, return, restock and layout
 * changes through procedures of the pc_solritra_reab_gondola package. Each query method builds its
 * SQL by string concatenation, logs the text and returns the DataSet from common.ExecuteDataSet.
 * Each writer opens its own OleDb connection, binds its inputs in the order the procedure declares
 * them, runs the call, closes the connection in a finally block and turns numeric status codes
 * from output parameters into exceptions. The class holds no state between calls, so the methods
 * can be called in any order. Every method logs its inputs through common.Log with a time-of-day
 * prefix, logs any failure, and rethrows a plain Exception carrying only the message.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Web;
using System.Web.Services;
using System.Web.Services.Protocols;
using SOLRITRA.QuaraRel.wsQuaraRel;
using SOLRITRA.QuaraRel.wsQuaraRel.DAL;

namespace SOLRITRA.QuaraRel.wsQuaraRel.DAL
{
  /// <summary>
  /// Has no fields, so an instance carries nothing between calls; each method takes the store and
  /// operator it needs as arguments.
  /// </summary>
  public class Reabastecimento
  {
    public Reabastecimento()
		{
    }

    #region Separacao
    /// <summary>
    /// Returns the picking list stored for one operator in one store: every AG1REABP row for that
    /// operator and branch, enriched with sales, item, stock and depot data, ordered by operator
    /// and REAP_SEQ. Separa_Produtos is the call that asks the database to build these rows.
    /// </summary>
    public DataSet Select_Separacao(decimal Store, string SystemUser)
    {
      string ls_msgRetorno;

      try
      {
        string sSQL = "";
        sSQL =  " SELECT AG1REABP.*, git_digito, REAR_QTD_VENDIDA, GIT_DESCRICAO, GIT_CODIGO_EAN13, GET_ESTOQUE, DGET_ESTOQUE "; 
        sSQL +=  " FROM AG1REABP, AG1REABR, AA3CITEM, AA2CESTQ, AA1DESTQ "; 
        // A null user becomes an empty string, and single quotes are doubled so the name stays
        // inside the SQL literal, e.g. O'NEIL is sent as 'O''NEIL'. Oracle RPAD pads the value
        // with spaces to exactly ten characters, and cuts anything longer, e.g. "ANA" becomes
        // "ANA" followed by seven spaces.
        sSQL += " WHERE REAP_OPERADOR      = RPAD('" + (SystemUser ?? "").Replace("'", "''") + "',10) "; 
        sSQL += " AND   REAP_FILIAL        = " + common.GetCode(Store); 
        // The Oracle (+) marks make every join an outer join, so each AG1REABP row is returned
        // even when AG1REABR, AA3CITEM, AA2CESTQ or AA1DESTQ has no match; the columns from the
        // missing table come back null.
        sSQL += " AND   REAR_FILIAL     (+)= REAP_FILIAL "; 
        sSQL += " AND   REAR_PRODUTO    (+)= REAP_PRODUTO "; 
        sSQL += " AND   GIT_COD_ITEM    (+)= REAP_PRODUTO "; 
        // AA2CESTQ keys are compared with the product and the branch each concatenated with DAC()
        // of itself, while the other tables are matched on the bare REAP_ values.
        sSQL += " AND   GET_COD_PRODUTO (+)= REAP_PRODUTO || DAC(REAP_PRODUTO) "; 
        sSQL += " AND   GET_COD_LOCAL   (+)= REAP_FILIAL  || DAC(REAP_FILIAL) "; 
        sSQL += " AND   DGET_FILIAL     (+)= REAP_FILIAL "; 
        sSQL += " AND   DGET_PRODUTO    (+)= REAP_PRODUTO "; 
        // These constant conditions limit the AA1DESTQ match to type 01 rows whose control column
        // is fifteen spaces. Because they also carry (+), a product with no such row still
        // appears, with DGET_ESTOQUE null.
        sSQL += " AND   DGET_TIPO       (+)= 01 "; 
        sSQL += " AND   DGET_CONTROLE   (+)= RPAD(' ', 15) ";  
        sSQL += " ORDER BY REAP_OPERADOR, REAP_SEQ ";

        // Log lines have the form "time of day - Class/Method: details". The query text goes
        // through the Log overload that takes true.
        ls_msgRetorno = System.DateTime.Now.TimeOfDay.ToString();
        ls_msgRetorno = ls_msgRetorno + " - " + "Reabastecimento/Select_Separacao: ";
        ls_msgRetorno = ls_msgRetorno + sSQL.ToString();
        common.Log(ls_msgRetorno, true);

        DataSet ds = common.ExecuteDataSet(sSQL);
        return ds; 
      }
      catch (Exception er)
      {
        ls_msgRetorno = System.DateTime.Now.TimeOfDay.ToString();
        ls_msgRetorno = ls_msgRetorno + " - " + "Reabastecimento/Select_Separacao erro: ";
        ls_msgRetorno = ls_msgRetorno + er.Message.ToString();
        common.Log(ls_msgRetorno);

        // Only the message is kept: callers get a plain System.Exception with the text of the
        // original error, after it has been logged here.
        throw new System.Exception(er.Message);
      }
    }
    /// <summary>
    /// Runs proc_separa_produtos_repositor for a store and operator and returns its numeric
    /// pMensagem output as a decimal. The rows this produces are what Select_Separacao reads back
    /// for the same operator.
    /// </summary>
    public decimal Separa_Produtos(decimal Store, string SystemUser)
    {
      string ls_msgRetorno = "";
      
      try
      {
        OleDbCommand DBCommand = new OleDbCommand();
        OleDbConnection DBConnection = new OleDbConnection(common.ConnectionString());

        DBCommand.Connection = DBConnection;
        DBCommand.CommandType = CommandType.StoredProcedure;
        // OleDb binds stored-procedure parameters by position, not by name, so the order of these
        // Add calls must match the procedure's argument list. The output parameter is appended
        // last for the same reason.
        DBCommand.Parameters.Add("pFilial", OleDbType.Numeric);
        DBCommand.Parameters.Add("pRepositor", OleDbType.VarChar);
        DBCommand.Parameters["pFilial"].Value = common.GetCode(Store);  
        DBCommand.Parameters["pRepositor"].Value = SystemUser;
       
        ls_msgRetorno = System.DateTime.Now.TimeOfDay.ToString();
        ls_msgRetorno = ls_msgRetorno + " - " + "Reabastecimento/Separa_Produtos: ";
        ls_msgRetorno = ls_msgRetorno + (common.GetCode(Store)).ToString() + ", ";
        ls_msgRetorno = ls_msgRetorno + SystemUser;
        common.Log(ls_msgRetorno);

        //Parametro de Retorno
        OleDbParameter pMensagem = new OleDbParameter("pMensagem", OleDbType.Numeric, 10, ParameterDirection.Output, false, 10, 0, "pMensagem", DataRowVersion.Current, 0);
        DBCommand.Parameters.Add(pMensagem);
        DBCommand.CommandText = "pc_solritra_reab_gondola.proc_separa_produtos_repositor";
        // The connection is opened only after every parameter is ready. The finally block disposes
        // the command and closes the connection whether or not the procedure raises, and the error
        // then reaches the outer catch.
        DBConnection.Open();
        try
        {
        DBCommand.ExecuteNonQuery();
        }
        finally
        {
        DBCommand.Dispose();
        DBConnection.Close();
        }
        
        ls_msgRetorno = System.DateTime.Now.TimeOfDay.ToString();
        ls_msgRetorno = ls_msgRetorno + " - " + "Reabastecimento/Separa_Produtos Retorno: ";
        ls_msgRetorno = ls_msgRetorno + pMensagem.Value.ToString();
        // Output values stay readable after Close. If the procedure leaves pMensagem null,
        // Convert.ToDecimal throws on DBNull and the outer catch logs and rethrows that error.
        return System.Convert.ToDecimal(pMensagem.Value);
      }
      catch (Exception er)
      {
        ls_msgRetorno = System.DateTime.Now.TimeOfDay.ToString();
        ls_msgRetorno = ls_msgRetorno + " - " + "Reabastecimento/Separa_Produtos erro: ";
        ls_msgRetorno = ls_msgRetorno + er.Message.ToString();
        common.Log(ls_msgRetorno);

        throw new System.Exception(er.Message);
      }
    }
    #endregion

    /// <summary>
    /// Records a quantity collected for one EAN by an operator through PROC_REPOSITOR_ATU_COLETA,
    /// passing the operation code as given. It returns nothing on success and throws when the
    /// pSituacao status is one of the known error codes.
    /// </summary>
    public void Grava_Separacao(decimal Store, string SystemUser, string Operacao, decimal EAN, decimal qtde)
    {
      string ls_msgRetorno = "";

      try
      {
        OleDbCommand DBCommand = new OleDbCommand();
        OleDbConnection DBConnection = new OleDbConnection(common.ConnectionString());

        DBCommand.Connection = DBConnection;
        DBCommand.CommandType = CommandType.StoredProcedure;
        DBCommand.Parameters.Add("pFilial", OleDbType.Numeric);
        DBCommand.Parameters.Add("pRepositor", OleDbType.VarChar);
        DBCommand.Parameters.Add("pOperacao", OleDbType.VarChar);
        DBCommand.Parameters.Add("pEAN", OleDbType.Numeric);
        DBCommand.Parameters.Add("pQTD_COLETADA", OleDbType.Numeric);

        DBCommand.Parameters["pFilial"].Value = common.GetCode(Store);
        DBCommand.Parameters["pRepositor"].Value = SystemUser;
        DBCommand.Parameters["pOperacao"].Value = Operacao;
        // The EAN is bound as its decimal text, e.g. 7891234567895 becomes "7891234567895", and
        // the provider converts it to the Numeric parameter.
        DBCommand.Parameters["pEAN"].Value = EAN.ToString();
        // The quantity is sent as text in the current culture's format, with any "." replaced by
        // the culture's decimal separator. The same text is written to the log, so the log shows
        // exactly what the procedure received.
        string stTotalDeposito = qtde.ToString().Replace(".", System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
        DBCommand.Parameters["pQTD_COLETADA"].Value = stTotalDeposito;

        ls_msgRetorno = System.DateTime.Now.TimeOfDay.ToString();
        ls_msgRetorno = ls_msgRetorno + " - " + "Reabastecimento/Grava_Separacao: ";
        ls_msgRetorno = ls_msgRetorno + (common.GetCode(Store)).ToString() + ", ";
        ls_msgRetorno = ls_msgRetorno + SystemUser + ", ";
        ls_msgRetorno = ls_msgRetorno + Operacao.ToString() + ", ";
        ls_msgRetorno = ls_msgRetorno + EAN.ToString() + ", ";
        ls_msgRetorno = ls_msgRetorno + stTotalDeposito;
        common.Log(ls_msgRetorno);

        //Parametro de Retorno
        OleDbParameter pSituacao = new OleDbParameter("pSituacao", OleDbType.Numeric, 10, ParameterDirection.Output, false, 10, 0, "pSituacao", DataRowVersion.Current, 0);
        DBCommand.Parameters.Add(pSituacao);
        DBCommand.CommandText = "pc_solritra_reab_gondola.PROC_REPOSITOR_ATU_COLETA";
        DBConnection.Open();
        try
        {
        DBCommand.ExecuteNonQuery();
        }
        finally
        {
        DBCommand.Dispose();
        DBConnection.Close();
        }

        ls_msgRetorno = System.DateTime.Now.TimeOfDay.ToString();
        ls_msgRetorno = ls_msgRetorno + " - " + "Reabastecimento/Grava_Separacao Retorno: ";
        ls_msgRetorno = ls_msgRetorno + pSituacao.Value.ToString();
                
        // Status 0 means an internal write error, 2 an unknown EAN, 3 an EAN that is not to be
        // collected, and 4 a quantity above total stock. Any other value, such as 1, falls through
        // and the method returns normally.
        if (System.Convert.ToDecimal(pSituacao.Value).Equals(0))
          throw new System.Exception("Ocorreram erros internos durante a gravação");

        if (System.Convert.ToDecimal(pSituacao.Value).Equals(2))
          throw new System.Exception("EAN não cadastrado");

        if (System.Convert.ToDecimal(pSituacao.Value).Equals(3))
          throw new System.Exception("EAN não é para ser coletado");

        if (System.Convert.ToDecimal(pSituacao.Value).Equals(4))
          throw new System.Exception("Quantidade maior que estoque total");

      }
      catch (Exception er)
      {
        // Status-code exceptions thrown inside the try land here too, so they are logged with the
        // "erro" label before being rethrown with the same message.
        ls_msgRetorno = System.DateTime.Now.TimeOfDay.ToString();
        ls_msgRetorno = ls_msgRetorno + " - " + "Reabastecimento/Grava_Separacao erro: ";
        ls_msgRetorno = ls_msgRetorno + er.Message.ToString();
        common.Log(ls_msgRetorno);

        throw new System.Exception(er.Message);
      }
    }

    /// <summary>
    /// Closes an operator's collection through PROC_REPOSITOR_FINAL_COLETA. It sends only
    /// pRepositor as input, and it signals failure only by throwing when the call itself fails.
    /// </summary>
    public void Finaliza_Coleta(decimal Store, string SystemUser)
    {
      string ls_msgRetorno = "";

      try
      {
        OleDbCommand DBCommand = new OleDbCommand();
        OleDbConnection DBConnection = new OleDbConnection(common.ConnectionString());

        DBCommand.Connection = DBConnection;
        DBCommand.CommandType = CommandType.StoredProcedure;
        DBCommand.Parameters.Add("pRepositor", OleDbType.VarChar);
        DBCommand.Parameters["pRepositor"].Value = SystemUser;

        ls_msgRetorno = System.DateTime.Now.TimeOfDay.ToString();
        ls_msgRetorno = ls_msgRetorno + " - " + "Reabastecimento/Finaliza_Coleta: ";
        ls_msgRetorno = ls_msgRetorno + SystemUser;
        common.Log(ls_msgRetorno);

        //Parametro de Retorno
        OleDbParameter pSituacao = new OleDbParameter("pSituacao", OleDbType.VarChar, 260, ParameterDirection.Output, false, 0, 0, "pSituacao", DataRowVersion.Current, 0);
        DBCommand.Parameters.Add(pSituacao);
        DBCommand.CommandText = "pc_solritra_reab_gondola.PROC_REPOSITOR_FINAL_COLETA";
        DBConnection.Open();
        try
        {
        DBCommand.ExecuteNonQuery();
        }
        finally
        {
        DBCommand.Dispose();
        DBConnection.Close();
        }
      }
      catch (Exception er)
      {
        ls_msgRetorno = System.DateTime.Now.TimeOfDay.ToString();
        ls_msgRetorno = ls_msgRetorno + " - " + "Reabastecimento/Finaliza_Coleta erro: ";
        ls_msgRetorno = ls_msgRetorno + er.Message.ToString();
        common.Log(ls_msgRetorno);

        throw new System.Exception(er.Message);
      }
    }

    /// <summary>
    /// Closes an operator's return collection through PROC_REPOSITOR_FINAL_RETORNO. Unlike
    /// Finaliza_Coleta, it sends the branch from common.GetCode(Store) before the operator, in that
    /// positional order.
    /// </summary>
    public void Finaliza_Coleta_Retorno(decimal Store, string SystemUser)
    {
      string ls_msgRetorno = "";

      try
      {
        OleDbCommand DBCommand = new OleDbCommand();
        OleDbConnection DBConnection = new OleDbConnection(common.ConnectionString());

        DBCommand.Connection = DBConnection;
        DBCommand.CommandType = CommandType.StoredProcedure;
        DBCommand.Parameters.Add("pFilial", OleDbType.Numeric);
        DBCommand.Parameters.Add("pRepositor", OleDbType.VarChar);

        DBCommand.Parameters["pFilial"].Value = common.GetCode(Store);
        DBCommand.Parameters["pRepositor"].Value = SystemUser;

        ls_msgRetorno = System.DateTime.Now.TimeOfDay.ToString();
        ls_msgRetorno = ls_msgRetorno + " - " + "Reabastecimento/Finaliza_Coleta_Retorno: ";
        ls_msgRetorno = ls_msgRetorno + SystemUser;
        common.Log(ls_msgRetorno);

        //Parametro de Retorno
        OleDbParameter pSituacao = new OleDbParameter("pSituacao", OleDbType.VarChar, 260, ParameterDirection.Output, false, 0, 0, "pSituacao", DataRowVersion.Current, 0);
        DBCommand.Parameters.Add(pSituacao);
        DBCommand.CommandText = "pc_solritra_reab_gondola.PROC_REPOSITOR_FINAL_RETORNO";
        DBConnection.Open();
        try
        {
        DBCommand.ExecuteNonQuery();
        }
        finally
        {
        DBCommand.Dispose();
        DBConnection.Close();
        }
      }
      catch (Exception er)
      {
        ls_msgRetorno = System.DateTime.Now.TimeOfDay.ToString();
        ls_msgRetorno = ls_msgRetorno + " - " + "Reabastecimento/Finaliza_Coleta_Retorno erro: ";
        ls_msgRetorno = ls_msgRetorno + er.Message.ToString();
        common.Log(ls_msgRetorno);

        throw new System.Exception(er.Message);
      }
    }

    #region RetornoAreaVenda
    /// <summary>
    /// Looks up one EAN in one store and returns its item code, description, total stock, the split
    /// between store and depot stock, and the quantity sold. It returns no row when the EAN, its
    /// item or its AA2CESTQ stock row is missing, because those joins are inner joins.
    /// </summary>
    public DataSet Select_RetornoAreaVenda(decimal Store, decimal EAN)
    {
      string ls_msgRetorno;

      try
      {
        string sSQL = "";
        sSQL = " SELECT EAN_COD_EAN, GIT_DESCRICAO, GIT_COD_ITEM, GIT_DIGITO, GET_ESTOQUE, ";
        // Nulls count as zero: with GET_ESTOQUE 50 and DGET_ESTOQUE 20, ESTQ_LOJA is 30 and
        // ESTQ_DEP is 20. With no depot row, ESTQ_LOJA equals the total stock and ESTQ_DEP is 0.
        sSQL += " nvl(GET_ESTOQUE,0) - nvl(DGET_ESTOQUE,0) AS ESTQ_LOJA, nvl(DGET_ESTOQUE,0) AS ESTQ_DEP, nvl(REAR_QTD_VENDIDA,0) as REAR_QTD_VENDIDA ";
        sSQL += " FROM AA3CCEAN, AA3CITEM, AA2CESTQ, AA1DESTQ, AG1REABR ";
        sSQL += " WHERE EAN_COD_EAN       = " + EAN.ToString();
        // Integer division by ten drops the last digit of the alternate product code, e.g. 12345
        // gives item 1234. The stock key then rebuilds the code by appending GIT_DIGITO.
        sSQL += " AND   GIT_COD_ITEM      = TRUNC(EAN_COD_PRO_ALT / 10) ";
        sSQL += " AND   GET_COD_PRODUTO   = GIT_COD_ITEM || GIT_DIGITO ";
        // GET_COD_LOCAL is compared with Store as passed, while the depot join below uses
        // common.GetCode(Store). Select_Separacao matches the same column against the branch
        // followed by its DAC digit.
        sSQL += " AND   GET_COD_LOCAL     = " + Store;
        sSQL += " AND   DGET_FILIAL    (+)= " + common.GetCode(Store);
        sSQL += " AND   DGET_PRODUTO   (+)= GIT_COD_ITEM ";
        sSQL += " AND   DGET_TIPO      (+)= 01 ";
        sSQL += " AND   DGET_CONTROLE  (+)= RPAD(' ',15) ";
        // The AG1REABR join hangs off the AA1DESTQ columns, so when no depot row matches, the
        // sales row is absent too and REAR_QTD_VENDIDA comes back as 0.
        sSQL += " AND   REAR_FILIAL    (+)= DGET_FILIAL ";
        sSQL += " AND   REAR_PRODUTO   (+)= DGET_PRODUTO ";

        ls_msgRetorno = System.DateTime.Now.TimeOfDay.ToString();
        ls_msgRetorno = ls_msgRetorno + " - " + "Reabastecimento/Select_RetornoAreaVenda: ";
        ls_msgRetorno = ls_msgRetorno + sSQL.ToString();
        common.Log(ls_msgRetorno, true);

        DataSet ds = common.ExecuteDataSet(sSQL);
        return ds;
      }
      catch (Exception er)
      {
        ls_msgRetorno = System.DateTime.Now.TimeOfDay.ToString();
        ls_msgRetorno = ls_msgRetorno + " - " + "Reabastecimento/Select_RetornoAreaVenda erro: ";
        ls_msgRetorno = ls_msgRetorno + er.Message.ToString();
        common.Log(ls_msgRetorno);

        throw new System.Exception(er.Message);
      }
    }

    /// <summary>
    /// Records a quantity returned from the sales floor, stamped with today's date as produced by
    /// common.GetSOLRITRADate.
    /// </summary>
    public void Grava_Coleta_Retorno(decimal Store, string SystemUser, decimal EAN, decimal Qtde)
    {
      string ls_msgRetorno = "";

      try
      {
        OleDbCommand DBCommand = new OleDbCommand();
        OleDbConnection DBConnection = new OleDbConnection(common.ConnectionString());

        DBCommand.Connection = DBConnection;
        DBCommand.CommandType = CommandType.StoredProcedure;
        // The date is the first positional argument, ahead of branch, operator, item and quantity;
        // it is filled from common.GetSOLRITRADate(DateTime.Now).
        DBCommand.Parameters.Add("pData", OleDbType.Numeric);
        DBCommand.Parameters.Add("pFilial", OleDbType.Numeric);
        DBCommand.Parameters.Add("pRepositor", OleDbType.VarChar);
        DBCommand.Parameters.Add("pCOD_ITEM", OleDbType.Numeric);
        DBCommand.Parameters.Add("pQTD_RETORNADA", OleDbType.Numeric);

        DBCommand.Parameters["pData"].Value = common.GetSOLRITRADate(System.DateTime.Now);
        DBCommand.Parameters["pFilial"].Value = common.GetCode(Store);
        DBCommand.Parameters["pRepositor"].Value = SystemUser;
        // The EAN argument is bound to the pCOD_ITEM parameter unchanged.
        DBCommand.Parameters["pCOD_ITEM"].Value = EAN;
        string stTotalDeposito = Qtde.ToString().Replace(".", System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
        DBCommand.Parameters["pQTD_RETORNADA"].Value = stTotalDeposito;

        //Parametro de Retorno
        OleDbParameter pMensagem = new OleDbParameter("pMensagem", OleDbType.Numeric, 10, ParameterDirection.Output, false, 10, 0, "pMensagem", DataRowVersion.Current, 0);
        DBCommand.Parameters.Add(pMensagem);

        ls_msgRetorno = System.DateTime.Now.TimeOfDay.ToString();
        ls_msgRetorno = ls_msgRetorno + " - " + "Reabastecimento/Grava_Coleta_Retorno: ";
        ls_msgRetorno = ls_msgRetorno + common.GetSOLRITRADate(System.DateTime.Now) + ", ";
        ls_msgRetorno = ls_msgRetorno + common.GetCode(Store) + ", ";
        ls_msgRetorno = ls_msgRetorno + SystemUser + ", ";
        ls_msgRetorno = ls_msgRetorno + EAN.ToString() + ", ";
        ls_msgRetorno = ls_msgRetorno + stTotalDeposito;
        common.Log(ls_msgRetorno);

        DBCommand.CommandText = "pc_solritra_reab_gondola.PROC_GRAVA_RETORNO_PRODUTO";
        DBConnection.Open();
        try
        {
        DBCommand.ExecuteNonQuery();
        }
        finally
        {
        DBCommand.Dispose();
        DBConnection.Close();
        }

        // pMensagem 0 means the write failed and 2 an unknown product; any other value is treated
        // as success.
        if (System.Convert.ToDecimal(pMensagem.Value).Equals(0))
          throw new System.Exception("Erro durante a gravação do Retorno");

        if (System.Convert.ToDecimal(pMensagem.Value).Equals(2))
          throw new System.Exception("Produto não cadastrado");

      }
      catch (Exception er)
      {
        ls_msgRetorno = System.DateTime.Now.TimeOfDay.ToString();
        ls_msgRetorno = ls_msgRetorno + " - " + "Reabastecimento/Grava_Coleta_Retorno erro: ";
        ls_msgRetorno = ls_msgRetorno + er.Message.ToString();
        common.Log(ls_msgRetorno);

        throw new System.Exception(er.Message);
      }
    }
    #endregion

    /// <summary>
    /// Records a quantity restocked onto the sales floor through PROC_GRAVA_REAB_PRODUTO. It has
    /// the same inputs and date stamping as Grava_Coleta_Retorno, plus a pMANUAL flag.
    /// </summary>
    public void Grava_Coleta_Envio(decimal Store, string SystemUser, decimal EAN, decimal Qtde)
    {
      string ls_msgRetorno = "";

      try
      {
        OleDbCommand DBCommand = new OleDbCommand();
        OleDbConnection DBConnection = new OleDbConnection(common.ConnectionString());

        DBCommand.Connection = DBConnection;
        DBCommand.CommandType = CommandType.StoredProcedure;
        DBCommand.Parameters.Add("pData", OleDbType.Numeric);
        DBCommand.Parameters.Add("pFilial", OleDbType.Numeric);
        DBCommand.Parameters.Add("pRepositor", OleDbType.VarChar);
        DBCommand.Parameters.Add("pCOD_ITEM", OleDbType.Numeric);
        DBCommand.Parameters.Add("pQTD_REABASTECIDA", OleDbType.Numeric);
        DBCommand.Parameters.Add("pMANUAL", OleDbType.VarChar);

        DBCommand.Parameters["pData"].Value = common.GetSOLRITRADate(System.DateTime.Now);
        DBCommand.Parameters["pFilial"].Value = common.GetCode(Store);
        DBCommand.Parameters["pRepositor"].Value = SystemUser;
        DBCommand.Parameters["pCOD_ITEM"].Value = EAN;
        string stTotalDeposito = Qtde.ToString().Replace(".", System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
        DBCommand.Parameters["pQTD_REABASTECIDA"].Value = stTotalDeposito;
        // pMANUAL is always "S" from this method, and the log line ends with the same "S".
        DBCommand.Parameters["pMANUAL"].Value = "S";

        //Parametro de Retorno
        OleDbParameter pMensagem = new OleDbParameter("pMensagem", OleDbType.Numeric, 10, ParameterDirection.Output, false, 10, 0, "pMensagem", DataRowVersion.Current, 0);
        DBCommand.Parameters.Add(pMensagem);

        ls_msgRetorno = System.DateTime.Now.TimeOfDay.ToString();
        ls_msgRetorno = ls_msgRetorno + " - " + "Reabastecimento/Grava_Coleta_Envio: ";
        ls_msgRetorno = ls_msgRetorno + common.GetSOLRITRADate(System.DateTime.Now) + ", ";
        ls_msgRetorno = ls_msgRetorno + common.GetCode(Store) + ", ";
        ls_msgRetorno = ls_msgRetorno + SystemUser + ", ";
        ls_msgRetorno = ls_msgRetorno + EAN.ToString() + ", ";
        ls_msgRetorno = ls_msgRetorno + stTotalDeposito + ", ";
        ls_msgRetorno = ls_msgRetorno + "S";
        common.Log(ls_msgRetorno);

        DBCommand.CommandText = "pc_solritra_reab_gondola.PROC_GRAVA_REAB_PRODUTO";
        DBConnection.Open();
        try
        {
        DBCommand.ExecuteNonQuery();
        }
        finally
        {
        DBCommand.Dispose();
        DBConnection.Close();
        }

        // As with returns, status 0 and 2 raise exceptions and any other value counts as success.
        if (System.Convert.ToDecimal(pMensagem.Value).Equals(0))
          throw new System.Exception("Erro durante a gravação do Retorno");

        if (System.Convert.ToDecimal(pMensagem.Value).Equals(2))
          throw new System.Exception("Produto não cadastrado");
      }
      catch (Exception er)
      {
        ls_msgRetorno = System.DateTime.Now.TimeOfDay.ToString();
        ls_msgRetorno = ls_msgRetorno + " - " + "Reabastecimento/Grava_Coleta_Envio erro: ";
        ls_msgRetorno = ls_msgRetorno + er.Message.ToString();
        common.Log(ls_msgRetorno);

        throw new System.Exception(er.Message);
      }
    }

    /// <summary>
    /// Creates a restock order for an EAN in a store through PROC_ORDEM_REABAST, with the restock
    /// type and quantity. SystemUser is not among the bound parameters.
    /// </summary>
    public void Grava_Ordem_Reabastecimento(decimal Store, string SystemUser, decimal TipoReab, decimal EAN, decimal Qtde)
    {
      string ls_msgRetorno = "";

      try
      {
        OleDbCommand DBCommand = new OleDbCommand();
        OleDbConnection DBConnection = new OleDbConnection(common.ConnectionString());

        DBCommand.Connection = DBConnection;
        DBCommand.CommandType = CommandType.StoredProcedure;
        DBCommand.Parameters.Add("pFILIAL", OleDbType.Numeric);
        DBCommand.Parameters.Add("pEAN", OleDbType.Numeric);
        DBCommand.Parameters.Add("pTIPO", OleDbType.Numeric);
        DBCommand.Parameters.Add("pQUANTIDADE", OleDbType.Numeric);

        DBCommand.Parameters["pFILIAL"].Value = common.GetCode(Store);
        DBCommand.Parameters["pEAN"].Value = EAN;
        // TipoReab is forwarded as given, with no check on its range here.
        DBCommand.Parameters["pTIPO"].Value = TipoReab;
        string stTotalDeposito = Qtde.ToString().Replace(".", System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
        DBCommand.Parameters["pQUANTIDADE"].Value = stTotalDeposito;

        //Parametro de Retorno
        OleDbParameter pMensagem = new OleDbParameter("pMensagem", OleDbType.Numeric, 10, ParameterDirection.Output, false, 10, 0, "pMensagem", DataRowVersion.Current, 0);
        DBCommand.Parameters.Add(pMensagem);

        ls_msgRetorno = System.DateTime.Now.TimeOfDay.ToString();
        ls_msgRetorno = ls_msgRetorno + " - " + "Reabastecimento/Grava_Ordem_Reabastecimento: ";
        ls_msgRetorno = ls_msgRetorno + common.GetCode(Store) + ", ";
        ls_msgRetorno = ls_msgRetorno + EAN.ToString() + ", ";
        ls_msgRetorno = ls_msgRetorno + TipoReab.ToString() + ", ";
        ls_msgRetorno = ls_msgRetorno + stTotalDeposito;
        common.Log(ls_msgRetorno);

        DBCommand.CommandText = "pc_solritra_reab_gondola.PROC_ORDEM_REABAST";
        DBConnection.Open();
        try
        {
        DBCommand.ExecuteNonQuery();
        }
        finally
        {
        DBCommand.Dispose();
        DBConnection.Close();
        }
        
        // Only status 0 is treated as an error; every other pMensagem value returns normally.
        if (System.Convert.ToDecimal(pMensagem.Value).Equals(0))
          throw new System.Exception("Erro durante a gravação do Retorno");
      }
      catch (Exception er)
      {
        ls_msgRetorno = System.DateTime.Now.TimeOfDay.ToString();
        ls_msgRetorno = ls_msgRetorno + " - " + "Reabastecimento/Grava_Ordem_Reabastecimento erro: ";
        ls_msgRetorno = ls_msgRetorno + er.Message.ToString();
        common.Log(ls_msgRetorno);

        throw new System.Exception(er.Message);
      }
    }

    #region Cadastrar Gondola
    /// <summary>
    /// Lists the gondola positions for a store, area and gondola, with item code, EAN, description
    /// and min/max capacity, ordered by gondola, side and sequence.
    /// </summary>
    public DataSet Select_Gondola(decimal Store, decimal Area, decimal Gondola, decimal Lado, decimal Sequencia)
    {
      string ls_msgRetorno;
      
      try
      {
        string sSQL = "";
        sSQL = " SELECT LOF2.LOF_GONDOLA, LOF2.LOF_LADO, LOF2.LOF_SEQUENCIA, ";
        sSQL += "        LOF2.LOF_COD_ITEM_ALT_1 || DAC(LOF2.LOF_COD_ITEM_ALT_1) AS CODITEM, ";
        sSQL += "        LOF2.LOF_COD_EAN, GIT_DESCRICAO, LOF_CAP_MIN, LOF_CAP_MAX ";
        sSQL += " FROM  AA2CLOFI LOF2, AA3CLOFI LOF3, AA3CITEM ";
        sSQL += " WHERE LOF2.LOF_L_D            = " + Area.ToString();
        sSQL += " AND   LOF2.LOF_LOJA           = " + Store.ToString();
        sSQL += " AND   LOF2.LOF_GONDOLA        = " + Gondola.ToString();
        // Side and sequence filter only when positive. For example, Lado 2 with Sequencia 0
        // returns every sequence on side 2, and 0 for both returns the whole gondola.
        if (Lado > 0)
          sSQL += " AND   LOF2.LOF_LADO           = " + Lado.ToString();
        if (Sequencia > 0)
          sSQL += " AND   LOF2.LOF_SEQUENCIA      = " + Sequencia.ToString();
        // This is an inner join, so a position whose LOF_COD_ITEM_ALT_1 has no AA3CITEM row is
        // left out of the result.
        sSQL += " AND   GIT_COD_ITEM            = LOF2.LOF_COD_ITEM_ALT_1 ";
        // AA3CLOFI is outer-joined on the full position key, so each AA2CLOFI position stays in
        // the result whether or not AA3CLOFI has a row for it.
        sSQL += " AND   LOF3.LOF_LOJA        (+)= LOF2.LOF_LOJA ";
        sSQL += " AND   LOF3.LOF_L_D         (+)= LOF2.LOF_L_D ";
        sSQL += " AND   LOF3.LOF_GONDOLA     (+)= LOF2.LOF_GONDOLA ";
        sSQL += " AND   LOF3.LOF_LADO        (+)= LOF2.LOF_LADO ";
        sSQL += " AND   LOF3.LOF_SEQUENCIA   (+)= LOF2.LOF_SEQUENCIA ";
        sSQL += " ORDER BY LOF2.LOF_GONDOLA, LOF2.LOF_LADO, LOF2.LOF_SEQUENCIA ";

        ls_msgRetorno = System.DateTime.Now.TimeOfDay.ToString();
        ls_msgRetorno = ls_msgRetorno + " - " + "Reabastecimento/Select_Gondola: ";
        ls_msgRetorno = ls_msgRetorno + sSQL.ToString();
        common.Log(ls_msgRetorno, true);

        DataSet ds = common.ExecuteDataSet(sSQL);
        return ds;
      }
      catch (Exception er)
      {
        ls_msgRetorno = System.DateTime.Now.TimeOfDay.ToString();
        ls_msgRetorno = ls_msgRetorno + " - " + "Reabastecimento/Select_Gondola erro: ";
        ls_msgRetorno = ls_msgRetorno + er.Message.ToString();
        common.Log(ls_msgRetorno);

        throw new System.Exception(er.Message);
      }
    }

    /// <summary>
    /// Saves one gondola position, with its EAN, item and min/max capacities, through
    /// PROC_AA3CLOFI_GRAVAR. The position is the same store, area, gondola, side and sequence key
    /// that Select_Gondola reads and Exclui_Gondola removes.
    /// </summary>
    public void Grava_Cad_Gondola(decimal Store, string SystemUser, decimal Area, decimal Gondola, decimal Lado, 
      decimal Sequencia, decimal EAN, decimal CodItem, decimal Cap_Min, decimal Cap_Max)
    {
      string ls_msgRetorno = "";

      try
      {
        OleDbCommand DBCommand = new OleDbCommand();
        OleDbConnection DBConnection = new OleDbConnection(common.ConnectionString());

        DBCommand.Connection = DBConnection;
        DBCommand.CommandType = CommandType.StoredProcedure;
        DBCommand.Parameters.Add("pFILIAL", OleDbType.Numeric);
        DBCommand.Parameters.Add("pLOJ_DEP", OleDbType.Numeric);
        DBCommand.Parameters.Add("pGONDOLA", OleDbType.Numeric);
        DBCommand.Parameters.Add("pLADO", OleDbType.Numeric);
        DBCommand.Parameters.Add("pSEQUENCIA", OleDbType.Numeric);
        DBCommand.Parameters.Add("pEAN", OleDbType.Numeric);
        DBCommand.Parameters.Add("pCOD_ITEM", OleDbType.Numeric);
        DBCommand.Parameters.Add("pCAP_MIN", OleDbType.Numeric);
        DBCommand.Parameters.Add("pCAP_MAX", OleDbType.Numeric);

        DBCommand.Parameters["pFILIAL"].Value = common.GetCode(Store);
        // The Area argument is bound to pLOJ_DEP, the second positional argument after the branch.
        DBCommand.Parameters["pLOJ_DEP"].Value = Area;
        DBCommand.Parameters["pGONDOLA"].Value = Gondola;
        DBCommand.Parameters["pLADO"].Value = Lado;
        DBCommand.Parameters["pSEQUENCIA"].Value = Sequencia;
        DBCommand.Parameters["pEAN"].Value = EAN;
        // The item code goes through common.GetCode like the store, while the EAN is passed
        // unchanged.
        DBCommand.Parameters["pCOD_ITEM"].Value = common.GetCode(CodItem);
        // Both capacities are sent as current-culture text, the same way quantities are handled
        // elsewhere in this class, and are logged in that form.
        string stCapMin = Cap_Min.ToString().Replace(".", System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
        DBCommand.Parameters["pCAP_MIN"].Value = stCapMin;
        string stCapMax = Cap_Max.ToString().Replace(".", System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
        DBCommand.Parameters["pCAP_MAX"].Value = stCapMax;

        ls_msgRetorno = System.DateTime.Now.TimeOfDay.ToString();
        ls_msgRetorno = ls_msgRetorno + " - " + "Reabastecimento/Grava_Cad_Gondola: ";
        ls_msgRetorno = ls_msgRetorno + common.GetCode(Store) + ", ";
        ls_msgRetorno = ls_msgRetorno + Area.ToString() + ", ";
        ls_msgRetorno = ls_msgRetorno + Gondola.ToString() + ", ";
        ls_msgRetorno = ls_msgRetorno + Lado.ToString() + ", ";
        ls_msgRetorno = ls_msgRetorno + Sequencia.ToString() + ", ";
        ls_msgRetorno = ls_msgRetorno + EAN.ToString() + ", ";
        ls_msgRetorno = ls_msgRetorno + CodItem.ToString() + ", ";
        ls_msgRetorno = ls_msgRetorno + stCapMin + ", ";
        ls_msgRetorno = ls_msgRetorno + stCapMax;
        common.Log(ls_msgRetorno);
        // This procedure has no output parameter, so success here means only that the call raised
        // no error.
        DBCommand.CommandText = "pc_solritra_reab_gondola.PROC_AA3CLOFI_GRAVAR";
        DBConnection.Open();
        try
        {
        DBCommand.ExecuteNonQuery();
        }
        finally
        {
        DBCommand.Dispose();
        DBConnection.Close();
        }
        
      }
      catch (Exception er)
      {
        ls_msgRetorno = System.DateTime.Now.TimeOfDay.ToString();
        ls_msgRetorno = ls_msgRetorno + " - " + "Reabastecimento/Grava_Cad_Gondola erro: ";
        ls_msgRetorno = ls_msgRetorno + er.Message.ToString();
        common.Log(ls_msgRetorno);

        throw new System.Exception(er.Message);
      }
    }

    /// <summary>
    /// Removes one gondola position through PROC_AA3CLOFI_EXCLUIR, keyed by branch, area, gondola,
    /// side and sequence. The procedure reports failure only by raising an error, which is logged
    /// and rethrown.
    /// </summary>
    public void Exclui_Gondola(decimal Store, string SystemUser, decimal Area, decimal Gondola, decimal Lado, decimal Sequencia)
    {
      string ls_msgRetorno = "";

      try
      {
        OleDbCommand DBCommand = new OleDbCommand();
        OleDbConnection DBConnection = new OleDbConnection(common.ConnectionString());

        DBCommand.Connection = DBConnection;
        DBCommand.CommandType = CommandType.StoredProcedure;
        DBCommand.Parameters.Add("pFILIAL", OleDbType.Numeric);
        DBCommand.Parameters.Add("pLOJ_DEP", OleDbType.Numeric);
        DBCommand.Parameters.Add("pGONDOLA", OleDbType.Numeric);
        DBCommand.Parameters.Add("pLADO", OleDbType.Numeric);
        DBCommand.Parameters.Add("pSEQUENCIA", OleDbType.Numeric);

        DBCommand.Parameters["pFILIAL"].Value = common.GetCode(Store);
        DBCommand.Parameters["pLOJ_DEP"].Value = Area;
        DBCommand.Parameters["pGONDOLA"].Value = Gondola;
        DBCommand.Parameters["pLADO"].Value = Lado;
        // Side and sequence are bound as passed, zero included. The "0 means all" rule applies
        // only in Select_Gondola's SQL, not here.
        DBCommand.Parameters["pSEQUENCIA"].Value = Sequencia;

        ls_msgRetorno = System.DateTime.Now.TimeOfDay.ToString();
        ls_msgRetorno = ls_msgRetorno + " - " + "Reabastecimento/Exclui_Gondola: ";
        ls_msgRetorno = ls_msgRetorno + common.GetCode(Store) + ", ";
        ls_msgRetorno = ls_msgRetorno + Area.ToString() + ", ";
        ls_msgRetorno = ls_msgRetorno + Gondola.ToString() + ", ";
        ls_msgRetorno = ls_msgRetorno + Lado.ToString() + ", ";
        ls_msgRetorno = ls_msgRetorno + Sequencia.ToString();
        common.Log(ls_msgRetorno);

        DBCommand.CommandText = "pc_solritra_reab_gondola.PROC_AA3CLOFI_EXCLUIR";
        DBConnection.Open();
        try
        {
        DBCommand.ExecuteNonQuery();
        }
        finally
        {
        DBCommand.Dispose();
        DBConnection.Close();
        }
      }
      catch (Exception er)
      {
        ls_msgRetorno = System.DateTime.Now.TimeOfDay.ToString();
        ls_msgRetorno = ls_msgRetorno + " - " + "Reabastecimento/Exclui_Gondola erro: ";
        ls_msgRetorno = ls_msgRetorno + er.Message.ToString();
        common.Log(ls_msgRetorno);

        throw new System.Exception(er.Message);
      }
    }
    #endregion

	}
}

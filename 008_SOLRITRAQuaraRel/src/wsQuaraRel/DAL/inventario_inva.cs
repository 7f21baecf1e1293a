/*
 * Runs the data-access side of an inventory count against an OLE DB database. It checks that a
 * count number exists and has CNI_ITENS "G", asks a stored procedure for the next address to read,
 * records a captured item, and closes a Rua and lado. validaInventario runs a SELECT built as text
 * through common.ExecuteDataSet. The other three methods call stored procedures that report
 * failure through a P_ERRO output string. Every method writes a log line before touching the
 * database, logs again on failure and rethrows, so the caller receives the message that was
 * logged. The procedure-calling methods each open and close their own connection.
 */
using System;
using System.Web;
using System.Web.Services;
using System.Xml.Serialization;
using System.Data;
using System.Data.OleDb;
using System.Web.SessionState;
using SOLRITRA.QuaraRel.wsQuaraRel.BLL;
using SOLRITRA.QuaraRel.wsQuaraRel.DAL;


namespace SOLRITRA.QuaraRel.wsQuaraRel.DAL
{
    /// <summary>
    /// Holds no fields, so any instance can serve any call.
    /// </summary>
    public class inventario_inva
    {
        public inventario_inva()
        {
        }
        #region System Function Calls
        /// <summary>
        /// Returns CNI_DESCRICAO of the AG2ICNTR row whose CNI_SEQUEN equals NumInv. It throws when
        /// no row matches or when CNI_ITENS is anything other than "G". For example, NumInv 15 with
        /// CNI_ITENS "P" logs the value P and throws "Este inventário não é Geral".
        /// </summary>
        public string validaInventario(decimal NumInv)
        {
            string strLog = "";

            try
            {
                string Sql = "";

                Sql = Sql + " SELECT CNI_DESCRICAO, CNI_ITENS FROM AG2ICNTR ";
                // NumInv is written literally into the statement text, so the log line below shows
                // the exact SQL that runs.
                Sql = Sql + " WHERE CNI_SEQUEN = " + NumInv.ToString();


                strLog = System.DateTime.Now.TimeOfDay.ToString();
                strLog = strLog + " - LOG_INVA/validaInventario: ";
                strLog = strLog + Sql.ToString();
                // This is the only log call in the class that passes a second argument to
                // common.Log.
                common.Log(strLog,true);

                DataSet ds = (common.ExecuteDataSet(Sql));

                // Only the first row is examined below; if several rows matched CNI_SEQUEN, the
                // rest are ignored.
                if(ds.Tables[0].Rows.Count == 0)
                {
                    strLog = System.DateTime.Now.TimeOfDay.ToString();
                    strLog = strLog + " - LOG_INVA/validaInventario: ";
                    strLog = strLog + "Numero de inventario invalido - registro nao encontrado";
                    common.Log(strLog);
                    throw new Exception("Número de inventário inválido");
                }
                else {
                    // The comparison is exact and case-sensitive on the ToString() value. "g" or
                    // "G " with a trailing space is rejected, and a DBNull CNI_ITENS becomes an
                    // empty string and is rejected too.
                    if(!ds.Tables[0].Rows[0]["CNI_ITENS"].ToString().Equals("G")){
                        strLog = System.DateTime.Now.TimeOfDay.ToString();
                        strLog = strLog + " - LOG_INVA/validaInventario: ";
                        strLog = strLog + "Este inventario nao e Geral - " + ds.Tables[0].Rows[0]["CNI_ITENS"].ToString();
                        common.Log(strLog);
                        throw new Exception("Este inventário não é Geral");
                    }
                }

                // Column 0 is CNI_DESCRICAO only because of the column order in the SELECT;
                // reordering that SELECT changes what is returned.
                return ds.Tables[0].Rows[0][0].ToString();
            }
            catch (Exception ex)
            {
                // The two validation failures above also pass through here, so each is logged
                // twice: once with its own text and once with the exception message.
                strLog = System.DateTime.Now.TimeOfDay.ToString();
                strLog = strLog + " - LOG_INVA/validaInventario erro: ";
                strLog = strLog + ex.Message.ToString();
                common.Log(strLog);
                throw ex;
            }
        }//Fim do validaInventario

        /// <summary>
        /// Asks proc_proximo_endereco for the next address of count NumInv at Store for Rua and
        /// lado. It returns eight values: [0] P_SEQUENCIA, [1] P_GALPAO, [2] P_RUA, [3] P_PREDIO,
        /// [4] P_NIVEL, [5] P_APTO, [6] p_codlote, [7] p_validade. Callers index by position, so
        /// the assignment order below is part of the contract.
        /// </summary>
        public object[] ProxEndereco(decimal NumInv, decimal Store, decimal Rua, decimal lado, string SystemUser)
        {
            string strLog = "";

            try
            {
                OleDbCommand cmdSelect = new System.Data.OleDb.OleDbCommand();
                // The connection is opened only inside the inner try, whose finally closes it.
                OleDbConnection objConn = new OleDbConnection(common.ConnectionString());

                cmdSelect.Connection = objConn;

                // OLE DB passes stored-procedure parameters by position, not by name. The Add
                // calls must therefore follow the procedure's parameter order: these five inputs
                // first, then the nine outputs added below, ending with P_ERRO.
                cmdSelect.Parameters.Add("P_LOJA", OleDbType.Numeric);
                cmdSelect.Parameters.Add("P_USUARIO", OleDbType.VarChar);
                cmdSelect.Parameters.Add("P_INVENT", OleDbType.Numeric);
                cmdSelect.Parameters.Add("P_LOTE", OleDbType.Numeric);
                cmdSelect.Parameters.Add("P_LADO", OleDbType.Numeric);

                strLog = System.DateTime.Now.TimeOfDay.ToString();
                strLog = strLog + " - LOG_INVA/ProxEndereco: ";
                strLog = strLog + Store.ToString() + ", ";
                // SystemUser.ToString() throws NullReferenceException for a null user. That
                // happens here, before any database call, and the outer catch reports it.
                strLog = strLog + SystemUser.ToString() + ", ";
                strLog = strLog + NumInv.ToString() + ", ";
                strLog = strLog + Rua.ToString() + ", ";
                strLog = strLog + lado.ToString();
                common.Log(strLog);
                
                cmdSelect.Parameters["P_LOJA"].Value = Store;
                cmdSelect.Parameters["P_USUARIO"].Value = SystemUser;
                cmdSelect.Parameters["P_INVENT"].Value = NumInv;
                // Rua is bound to the slot added under the name P_LOTE; with positional binding,
                // what matters is that it is the fourth parameter.
                cmdSelect.Parameters["P_LOTE"].Value = Rua;
                cmdSelect.Parameters["P_LADO"].Value = lado;

                cmdSelect.CommandType = CommandType.StoredProcedure;

                // Output sizes reserve space for each result: 10 digits for the sequence, 3 digits
                // for each address part, 8 digits for the expiry value, 30 characters for the lot
                // code and 260 for the error text.
                OleDbParameter oParm = new OleDbParameter("P_SEQUENCIA", OleDbType.Numeric, 10, ParameterDirection.Output, false, ((System.Byte)(10)), ((System.Byte)(0)), "P_SEQUENCIA", System.Data.DataRowVersion.Current, 0);
                cmdSelect.Parameters.Add(oParm);

                OleDbParameter rParm = new OleDbParameter("P_GALPAO", OleDbType.Numeric, 3, ParameterDirection.Output, false, ((System.Byte)(3)), ((System.Byte)(0)), "P_GALPAO", System.Data.DataRowVersion.Current, 0);
                cmdSelect.Parameters.Add(rParm);

                OleDbParameter lParm = new OleDbParameter("P_RUA", OleDbType.Numeric, 3, ParameterDirection.Output, false, ((System.Byte)(3)), ((System.Byte)(0)), "P_RUA", System.Data.DataRowVersion.Current, 0);
                cmdSelect.Parameters.Add(lParm);

                OleDbParameter pParm = new OleDbParameter("P_PREDIO", OleDbType.Numeric, 3, ParameterDirection.Output, false, ((System.Byte)(3)), ((System.Byte)(0)), "P_PREDIO", System.Data.DataRowVersion.Current, 0);
                cmdSelect.Parameters.Add(pParm);

                OleDbParameter nParm = new OleDbParameter("P_NIVEL", OleDbType.Numeric, 3, ParameterDirection.Output, false, ((System.Byte)(3)), ((System.Byte)(0)), "P_NIVEL", System.Data.DataRowVersion.Current, 0);
                cmdSelect.Parameters.Add(nParm);

                OleDbParameter aParm = new OleDbParameter("P_APTO", OleDbType.Numeric, 3, ParameterDirection.Output, false, ((System.Byte)(3)), ((System.Byte)(0)), "P_APTO", System.Data.DataRowVersion.Current, 0);
                cmdSelect.Parameters.Add(aParm);

                OleDbParameter lt = new OleDbParameter("p_codlote", OleDbType.VarChar, 30, ParameterDirection.Output, false, ((System.Byte)(0)), ((System.Byte)(0)), "p_codlote", System.Data.DataRowVersion.Current, 0);
                cmdSelect.Parameters.Add(lt);

                OleDbParameter vd = new OleDbParameter("p_validade", OleDbType.Numeric, 8, ParameterDirection.Output, false, ((System.Byte)(8)), ((System.Byte)(0)), "p_validade", System.Data.DataRowVersion.Current, 0);
                cmdSelect.Parameters.Add(vd);

                // P_ERRO is the procedure's only failure channel; an empty value means success.
                OleDbParameter cmdRetorno = new System.Data.OleDb.OleDbParameter("P_ERRO", System.Data.OleDb.OleDbType.VarChar, 260, System.Data.ParameterDirection.Output, false, ((System.Byte)(0)), ((System.Byte)(0)), "P_ERRO", System.Data.DataRowVersion.Current, 0);
                cmdSelect.Parameters.Add(cmdRetorno);

                cmdSelect.CommandText = "PC_SOLRITRA_RF_INV.proc_proximo_endereco";
                try
                {
                objConn.Open();
                cmdSelect.ExecuteNonQuery();

                // The array is filled before P_ERRO is checked, but it is only returned when
                // P_ERRO is blank.
                object[] retorno = new object[8];
                retorno[0] = oParm.Value;
                retorno[1] = rParm.Value;
                retorno[2] = lParm.Value;
                retorno[3] = pParm.Value;
                retorno[4] = nParm.Value;
                retorno[5] = aParm.Value;
                retorno[6] = lt.Value;
                retorno[7] = vd.Value;

                // DBNull.ToString() yields an empty string, so a null P_ERRO, or one made only of
                // spaces, counts as success. Any other text becomes the exception message word for
                // word.
                if (!cmdRetorno.Value.ToString().Trim().Equals(""))
                {
                    strLog = System.DateTime.Now.TimeOfDay.ToString();
                    strLog = strLog + " - LOG_INVA/ProxEndereco retorno erro: ";
                    strLog = strLog + cmdRetorno.Value.ToString();
                    common.Log(strLog);
                    throw new Exception(cmdRetorno.Value.ToString());
                }
                else {
                    strLog = System.DateTime.Now.TimeOfDay.ToString();
                    strLog = strLog + " - LOG_INVA/ProxEndereco retorno: ";
                    // Null outputs print as nothing between the commas, since DBNull.ToString() is
                    // empty.
                    strLog = strLog + retorno[0].ToString() + ", ";
                    strLog = strLog + retorno[1].ToString() + ", ";
                    strLog = strLog + retorno[2].ToString() + ", ";
                    strLog = strLog + retorno[3].ToString() + ", ";
                    strLog = strLog + retorno[4].ToString() + ", ";
                    strLog = strLog + retorno[5].ToString() + ", ";
                    strLog = strLog + retorno[6].ToString() + ", ";
                    strLog = strLog + retorno[7].ToString();
                    common.Log(strLog);
                }

                return retorno;
                }
                finally
                {
                // Runs on success and on a P_ERRO failure alike, so the connection is closed
                // before the exception reaches the outer catch.
                cmdSelect.Dispose();
                objConn.Close();
                }
            }
            catch (Exception ex)
            {
                // A P_ERRO failure arrives here as well, so it is logged a second time under the
                // erro prefix.
                strLog = System.DateTime.Now.TimeOfDay.ToString();
                strLog = strLog + " - LOG_INVA/ProxEndereco erro: ";
                strLog = strLog + ex.Message.ToString();
                common.Log(strLog);
                throw ex;
            }
        }//Fim do ProxEndereco

        /// <summary>
        /// Records one captured item through proc_confirma_captura and returns nothing; success is
        /// simply the absence of an exception. The method's parameter order differs from the
        /// binding order below, where Lote and Lote_Anterior come before Pallet.
        /// </summary>
        public void Grava_invent(decimal NumInv, decimal Store, decimal Rua, decimal lado, string SystemUser, 
            decimal Seq, decimal Prod, decimal Pallet, decimal qtdemb, decimal qtduni, decimal validade, string Lote, string Lote_Anterior)
        {
            string strLog = "";

            try
            {
                OleDbCommand cmdSelect = new System.Data.OleDb.OleDbCommand();
                OleDbConnection objConn = new OleDbConnection(common.ConnectionString());

                cmdSelect.Connection = objConn;

                // Thirteen inputs in exactly this order, followed by P_ERRO, must match the
                // procedure's positional parameters.
                cmdSelect.Parameters.Add("P_LOJA", OleDbType.Numeric);
                cmdSelect.Parameters.Add("P_USUARIO", OleDbType.VarChar);
                cmdSelect.Parameters.Add("P_INVENT", OleDbType.Numeric);
                cmdSelect.Parameters.Add("P_RUA", OleDbType.Numeric);
                cmdSelect.Parameters.Add("P_LADO", OleDbType.Numeric);
                cmdSelect.Parameters.Add("P_SEQUENCIA", OleDbType.Numeric);
                cmdSelect.Parameters.Add("P_PRODUTO", OleDbType.Numeric);
                cmdSelect.Parameters.Add("p_codlote", OleDbType.VarChar);
                cmdSelect.Parameters.Add("p_codloteant", OleDbType.VarChar);
                cmdSelect.Parameters.Add("P_PALETE", OleDbType.Numeric);
                cmdSelect.Parameters.Add("P_QTDEMB", OleDbType.Numeric);
                cmdSelect.Parameters.Add("P_QTDUNI", OleDbType.Numeric);
                cmdSelect.Parameters.Add("P_VALIDADE", OleDbType.Numeric);

                strLog = System.DateTime.Now.TimeOfDay.ToString();
                strLog = strLog + " - LOG_INVA/Grava_invent: ";
                strLog = strLog + Store.ToString() + ", ";
                strLog = strLog + SystemUser.ToString() + ", ";
                strLog = strLog + NumInv.ToString() + ", ";
                strLog = strLog + Rua.ToString() + ", ";
                strLog = strLog + lado.ToString() + ", ";
                strLog = strLog + Seq.ToString() + ", ";
                strLog = strLog + Prod.ToString() + ", ";
                // Lote and Lote_Anterior are converted with ToString(). Passing null for either,
                // like a null SystemUser, throws here before the database is reached.
                strLog = strLog + Lote.ToString() + ", ";
                strLog = strLog + Lote_Anterior.ToString() + ", ";
                strLog = strLog + Pallet.ToString() + ", ";
                strLog = strLog + qtdemb.ToString() + ", ";
                strLog = strLog + qtduni.ToString() + ", ";
                strLog = strLog + validade.ToString();
                common.Log(strLog);



                cmdSelect.Parameters["P_LOJA"].Value = Store;
                cmdSelect.Parameters["P_USUARIO"].Value = SystemUser;
                cmdSelect.Parameters["P_INVENT"].Value = NumInv;
                cmdSelect.Parameters["P_RUA"].Value = Rua;
                cmdSelect.Parameters["P_LADO"].Value = lado;
                cmdSelect.Parameters["P_SEQUENCIA"].Value = Seq;
                // Only Prod goes through common.GetCode before binding. The log line above records
                // Prod as received, not the value GetCode produces.
                cmdSelect.Parameters["P_PRODUTO"].Value = common.GetCode(Prod);
                cmdSelect.Parameters["p_codlote"].Value = Lote;
                cmdSelect.Parameters["p_codloteant"].Value = Lote_Anterior;
                cmdSelect.Parameters["P_PALETE"].Value = Pallet;
                cmdSelect.Parameters["P_QTDEMB"].Value = qtdemb;
                cmdSelect.Parameters["P_QTDUNI"].Value = qtduni;
                cmdSelect.Parameters["P_VALIDADE"].Value = validade;

                cmdSelect.CommandType = CommandType.StoredProcedure;

                OleDbParameter cmdRetorno = new System.Data.OleDb.OleDbParameter("P_ERRO", System.Data.OleDb.OleDbType.VarChar, 260, System.Data.ParameterDirection.Output, false, ((System.Byte)(0)), ((System.Byte)(0)), "P_ERRO", System.Data.DataRowVersion.Current, 0);
                cmdSelect.Parameters.Add(cmdRetorno);

                cmdSelect.CommandText = "PC_SOLRITRA_RF_INV.proc_confirma_captura";
                try
                {
                objConn.Open();
                cmdSelect.ExecuteNonQuery();

                // Same rule as in ProxEndereco: any non-blank P_ERRO aborts with that text, while
                // a blank or null one means the item was accepted.
                if (!cmdRetorno.Value.ToString().Trim().Equals(""))
                {
                    strLog = System.DateTime.Now.TimeOfDay.ToString();
                    strLog = strLog + " - LOG_INVA/Grava_invent retorno erro: ";
                    strLog = strLog + cmdRetorno.Value.ToString();
                    common.Log(strLog);
                    throw new Exception(cmdRetorno.Value.ToString());
                }

                }
                finally
                {
                // Closes the connection whether the procedure succeeded, reported P_ERRO, or threw
                // from the provider.
                cmdSelect.Dispose();
                objConn.Close();
                }
            }
            catch (Exception ex)
            {
                strLog = System.DateTime.Now.TimeOfDay.ToString();
                strLog = strLog + " - LOG_INVA/Grava_invent erro: ";
                strLog = strLog + ex.Message.ToString();
                common.Log(strLog);
                throw ex;
            }
        }//Fim do Grava_invent

        /// <summary>
        /// Calls proc_finaliza_captura for count NumInv, Rua and lado. Unlike the other two
        /// procedure calls, Store goes through common.GetCode both in the log line and in the
        /// binding. NumInv is bound but left out of the log.
        /// </summary>
        public void Finaliza_invent(decimal NumInv, decimal Store, decimal Rua, decimal lado, string SystemUser)
        {
            string strLog = "";

            try
            {
                OleDbCommand cmdSelect = new System.Data.OleDb.OleDbCommand();
                OleDbConnection objConn = new OleDbConnection(common.ConnectionString());

                cmdSelect.Connection = objConn;

                // Five inputs followed by P_ERRO, in the procedure's positional order.
                cmdSelect.Parameters.Add("P_LOJA", OleDbType.Numeric);
                cmdSelect.Parameters.Add("P_USUARIO", OleDbType.VarChar);
                cmdSelect.Parameters.Add("P_INVENT", OleDbType.Numeric);
                cmdSelect.Parameters.Add("P_RUA", OleDbType.Numeric);
                cmdSelect.Parameters.Add("P_LADO", OleDbType.Numeric);

                strLog = System.DateTime.Now.TimeOfDay.ToString();
                strLog = strLog + " - LOG_INVA/Finaliza_invent: ";
                strLog = strLog + common.GetCode(Store).ToString() + ", ";
                strLog = strLog + SystemUser.ToString() + ", ";
                strLog = strLog + Rua.ToString() + ", ";
                strLog = strLog + lado.ToString();
                common.Log(strLog);



                cmdSelect.Parameters["P_LOJA"].Value = common.GetCode(Store);
                cmdSelect.Parameters["P_USUARIO"].Value = SystemUser;
                cmdSelect.Parameters["P_INVENT"].Value = NumInv;
                cmdSelect.Parameters["P_RUA"].Value = Rua;
                cmdSelect.Parameters["P_LADO"].Value = lado;

                cmdSelect.CommandType = CommandType.StoredProcedure;

                OleDbParameter cmdRetorno = new System.Data.OleDb.OleDbParameter("P_ERRO", System.Data.OleDb.OleDbType.VarChar, 260, System.Data.ParameterDirection.Output, false, ((System.Byte)(0)), ((System.Byte)(0)), "P_ERRO", System.Data.DataRowVersion.Current, 0);
                cmdSelect.Parameters.Add(cmdRetorno);

                cmdSelect.CommandText = "PC_SOLRITRA_RF_INV.proc_finaliza_captura";
                try
                {
                objConn.Open();
                cmdSelect.ExecuteNonQuery();

                // A non-blank P_ERRO means the procedure refused to finish the capture, and its
                // text is thrown to the caller.
                if (!cmdRetorno.Value.ToString().Trim().Equals(""))
                {
                    strLog = System.DateTime.Now.TimeOfDay.ToString();
                    strLog = strLog + " - LOG_INVA/Finaliza_invent retorno erro: ";
                    strLog = strLog + cmdRetorno.Value.ToString();
                    common.Log(strLog);
                    throw new Exception(cmdRetorno.Value.ToString());
                }

                }
                finally
                {
                cmdSelect.Dispose();
                objConn.Close();
                }
            }
            catch (Exception ex)
            {
                strLog = System.DateTime.Now.TimeOfDay.ToString();
                // This prefix matches the inner P_ERRO log line, so a procedure-reported error
                // appears twice with identical prefixes.
                strLog = strLog + " - LOG_INVA/Finaliza_invent retorno erro: ";
                strLog = strLog + ex.Message.ToString();
                common.Log(strLog);
                throw ex;
            }
        }//Fim do Finaliza_invent
        #endregion
    }//Fim da Classe
}

/*
 * Data access for closing out the shipment of a load. It validates and lists drivers, lists
 * vehicles, lists loads whose pallets are pending, and details the pallet lines that hold a
 * product. It also calls procedures in the pc_solritra_rf_emb package to fetch a divergent item,
 * cancel a product, or finish the shipment. Read methods build Oracle SQL text and run it through
 * common.ExecuteDataSet. Procedure calls open their own OleDb connection and read the output
 * parameter v_erro, treating any non-blank text as an error. Every method logs its request and, on
 * failure, logs the message and rethrows.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Security.Cryptography;
using System.Web.Services.Protocols;

namespace SOLRITRA.QuaraRel.wsQuaraRel.DAL
{
    public class ConfEmbarque_Final
    {
         public ConfEmbarque_Final()
        {
		}

        //********************************************
        //*                                          *
        //*         Validação do Motorista           *
        //*                                          *
        //********************************
        public void ValidaMotorista(decimal CodMotorista)
        {
            string Log = "";
            try
            {
                string strSql = "";
                strSql += " select * ";
                strSql += " from AA3CMTTA, AA2CTIPO ";
                // Joins each driver to its AA2CTIPO row by code and digit. Drivers with situation
                // 3 or 4 are left out, so they fail validation just like unknown codes.
                strSql += " where MTA_CODIGO = " + common.GetCode(CodMotorista);
                strSql += " and MTA_SITUACAO NOT IN (3,4) ";
                strSql += " and TIP_CODIGO = MTA_CODIGO ";
                strSql += " and TIP_DIGITO = MTA_DIGITO ";
                Log = DateTime.Now.TimeOfDay.ToString();
                Log += " - LOG_EMBF/ValidaMotorista: "; Log += strSql.ToString(); common.Log(Log, true);
                DataSet oDs = common.ExecuteDataSet(strSql);
                Log = DateTime.Now.TimeOfDay.ToString();
                // Only the row count is logged; that count decides validity on the next step.
                Log += " - LOG_EMBF/ValidaMotorista retorno: "; Log += oDs.Tables[0].Rows.Count.ToString(); common.Log(Log);

                // No matching row means the driver is invalid. This exception is caught just
                // below, logged a second time under the 'erro' tag and rethrown, so the caller
                // gets the message 'Motorista Inválido'.
                if (! (oDs.Tables[0].Rows.Count > 0)) throw new Exception("Motorista Inválido");
            }
            catch (Exception ex)
            {
                Log = DateTime.Now.TimeOfDay.ToString();
                Log += " - LOG_EMBF/ValidaMotorista erro: "; Log += ex.Message.ToString(); common.Log(Log);
                throw ex;
            }
        }

        //********************************************
        //*                                          *
        //*            Seleciona Motoristas          *
        //*                                          *
        //********************************
        public DataSet SelMotoristas(string Nome)
        {
            string Log = "";
            try
            {
                string strSql = "";
                strSql += " select * ";
                strSql += " from AA3CMTTA, AA2CTIPO ";
                // MTA_CODIGO > 0 only opens the WHERE clause so the optional name filter can
                // always start with 'and'.
                strSql += " where MTA_CODIGO > 0";
                strSql += " and MTA_SITUACAO NOT IN (3,4) ";
                strSql += " and TIP_CODIGO = MTA_CODIGO ";
                strSql += " and TIP_DIGITO = MTA_DIGITO ";
                // An empty Nome skips the filter and lists every driver not in situation 3 or 4.
                // Otherwise both sides are upper-cased for a case-insensitive substring match, and
                // single quotes are doubled so the text stays inside the SQL literal: d'agua
                // becomes LIKE '%D''AGUA%'. A null Nome throws here and is logged by the catch.
                if(! Nome.ToString().Equals("")) strSql += " and Upper(TIP_RAZAO_SOCIAL) LIKE '%" + Nome.ToString().ToUpper().Replace("'", "''") + "%' ";                        
                // Sorted by name. Unlike ValidaMotorista, no row count is logged.
                strSql += " order by TIP_RAZAO_SOCIAL";
                Log = DateTime.Now.TimeOfDay.ToString();
                Log += " - LOG_EMBF/SelMotoristas: "; Log += strSql.ToString(); common.Log(Log, true);
                DataSet oDs = common.ExecuteDataSet(strSql);
                return oDs;
            }
            catch (Exception ex)
            {
                Log = DateTime.Now.TimeOfDay.ToString();
                Log += " - LOG_EMBF/SelMotoristas erro: "; Log += ex.Message.ToString(); common.Log(Log);
                throw ex;
            }
        }

               //********************************************
        //*                                          *
        //*            Seleciona Veículos            *
        //*                                          *
        //********************************
        public DataSet SelVeiculos()
        {
            string Log = "";
            try
            {
                string strSql = "";
                strSql += " select * ";
                // No filter: every vehicle row is returned, ordered by plate.
                strSql += " from AA3CFROT ";
                strSql += " ORDER BY FROT_PLACA ";

                Log = DateTime.Now.TimeOfDay.ToString();
                Log += " - LOG_EMBF/SelVeiculos: "; Log += strSql.ToString(); common.Log(Log, true);

                DataSet oDs = common.ExecuteDataSet(strSql);
                return oDs;
            }
            catch (Exception ex)
            {
                Log = DateTime.Now.TimeOfDay.ToString();
                Log += " - LOG_EMBF/SelVeiculos erro: "; Log += ex.Message.ToString(); common.Log(Log);
                throw ex;
            }
        }
 
        //********************************************
        //*                                          *
        //*           Recupera Item (bipado)         *
        //*                                          *
        //********************************
        public object[] RecuperaItem(decimal Store, decimal carga, string SystemUser)
        {
            string Log = "";
            // Declared outside the try so the finally block can release them even when creating or
            // opening the connection fails.
            OleDbConnection conn = null;
            OleDbCommand myCommand = null;
            try
            {
                // Cria a conexão e abre
                conn = new OleDbConnection(common.ConnectionString());
                myCommand = new OleDbCommand();
                conn.Open();
                
                // Cria os parametros
                myCommand.Connection = conn;
                myCommand.CommandType = CommandType.StoredProcedure;

                // OleDb binds stored-procedure parameters by position, not by name. The order of
                // these Add calls and of the output parameters below must therefore match the
                // procedure signature: loja, usuario, carga, product, the two quantities, then
                // v_erro.
                myCommand.Parameters.Add("p_loja", OleDbType.Numeric);
                myCommand.Parameters.Add("p_usuario", OleDbType.VarChar);
                myCommand.Parameters.Add("p_carga", OleDbType.Numeric);
 
                Log = DateTime.Now.TimeOfDay.ToString();
                Log += " - LOG_EMBF/RecuperaItem: "; 
                Log += common.GetCode(Store).ToString() + ", ";
                Log += SystemUser.ToString() + ", "; 
                Log += carga.ToString(); 
                common.Log(Log);

                // Only Store goes through common.GetCode; carga and the user are passed as
                // received, the same values the log line records.
                myCommand.Parameters["p_loja"].Value = common.GetCode(Store);
                myCommand.Parameters["p_usuario"].Value = SystemUser;
                myCommand.Parameters["p_carga"].Value = carga;

                myCommand.CommandType = CommandType.StoredProcedure;

                // Cria os parametros de retorno
                OleDbParameter V_P_PRODUTO = new OleDbParameter("P_PRODUTO", OleDbType.Numeric, 3, ParameterDirection.Output, false, (byte)0, (byte)0, "P_PRODUTO", DataRowVersion.Current, 0);
                myCommand.Parameters.Add(V_P_PRODUTO);

                OleDbParameter V_P_QTDEMBARQUE = new OleDbParameter("P_QTDEMBARQUE", OleDbType.Numeric, 12, ParameterDirection.Output, false, (byte)12, (byte)2, "P_QTDEMBARQUE", DataRowVersion.Current, 0);
                myCommand.Parameters.Add(V_P_QTDEMBARQUE);

                OleDbParameter V_P_QTDSEPARADA = new OleDbParameter("P_QTDSEPARADA", OleDbType.Numeric, 12, ParameterDirection.Output, false, (byte)12, (byte)2, "P_QTDSEPARADA", DataRowVersion.Current, 0);
                myCommand.Parameters.Add(V_P_QTDSEPARADA);

                // Despite its variable name, this parameter is v_erro, the procedure's error text
                // of up to 260 characters.
                OleDbParameter V_P_QTDECONFEMB = new OleDbParameter("v_erro", OleDbType.VarChar, 260, ParameterDirection.Output, false, (byte)0, (byte)0, "v_erro", DataRowVersion.Current, 0);
                myCommand.Parameters.Add(V_P_QTDECONFEMB);

                // Nome da procedure              
                myCommand.CommandText = "pc_solritra_rf_emb.proc_item_divergente";
                myCommand.ExecuteNonQuery();
               
                // The command and connection are released before the result check. The finally
                // block repeats this for exceptions raised earlier, and a second Dispose or Close
                // does no harm.
                myCommand.Dispose();
                conn.Close();

                // A DBNull output turns into an empty string, so a null or blank v_erro means
                // success. Only non-blank text becomes the exception message, and that exception
                // is logged again by the catch below.
                if (!V_P_QTDECONFEMB.Value.ToString().Trim().Equals(""))
                {
                    Log = DateTime.Now.TimeOfDay.ToString();
                    Log += " - LOG_EMBF/RecuperaItem retorno erro: "; Log += V_P_QTDECONFEMB.Value.ToString(); common.Log(Log);
                    throw new Exception(V_P_QTDECONFEMB.Value.ToString());
                }
                else
                {
                    // Joga os parametros de retorno em um array
                    object[] parameters = new object[3];

                    // An object array carries no names, so this index order is the contract: 0 is
                    // the product, 1 the shipped quantity, 2 the separated quantity.
                    parameters[0] = V_P_PRODUTO.Value;
                    parameters[1] = V_P_QTDEMBARQUE.Value;
                    parameters[2] = V_P_QTDSEPARADA.Value;

                    Log = DateTime.Now.TimeOfDay.ToString();
                    Log += " - LOG_EMBF/RecuperaItem retorno: "; 
                    Log += parameters[0].ToString() + ", ";
                    Log += parameters[1].ToString() + ", ";
                    Log += parameters[2].ToString(); 
                    common.Log(Log);

                    return parameters;
                }
            }
            catch (Exception ex)
            {
                Log = DateTime.Now.TimeOfDay.ToString();
                Log += " - LOG_EMBF/RecuperaItem erro: "; Log += ex.Message.ToString(); common.Log(Log);
                throw ex;
            }
            finally
            {
                if (myCommand != null) myCommand.Dispose();
                if (conn != null) conn.Close();
            }
        }

        //********************************************
        //*                                          *
        //*              Detalha Item                *
        //*                                          *
        //********************************
        public DataSet DetItem(decimal Codigo)
        {
            string Log = "";
            try
            {
                Product oProd = new Product();

                string strSql = "";
                // Returns one row per pallet line that holds the product, with load, item
                // identity, confirmed and shipped quantities, line status, pallet and transfer
                // packaging. A product spread over three pallets yields three rows.
                strSql += " select pali_carga, git_cod_item, git_digito, git_descricao, git_codigo_ean13, pali_qtd_cnf, pali_qtd_embarque, pali_status, PALE_PALETE, git_tpo_emb_transf, git_emb_transf ";
                strSql += " from ag5cpall, ag5cpali, aa3citem ";
                strSql += " where pale_deposito > 0 ";
                // Codigo goes through Product.GetProduct and then common.GetCode, in that order,
                // before it is placed in the SQL text.
                strSql += " and pali_produto = " + common.GetCode(oProd.GetProduct(Codigo));
                strSql += " and pale_carga > 0 ";
                // Only pallets already assigned to a load (carga > 0) and of type 1 are searched;
                // SelCarga applies the same type filter.
                strSql += " and pale_tipo = 1 ";
                // The line-to-pallet join needs deposito, destino, carga and palete all matching.
                // Dropping any of them would attach lines to other pallets' headers.
                strSql += " and pali_deposito = pale_deposito ";
                strSql += " and pali_destino = pale_destino ";
                strSql += " and pali_carga = pale_carga ";
                strSql += " and pali_palete = pale_palete ";
                strSql += " and git_cod_item = pali_produto ";

                Log = DateTime.Now.TimeOfDay.ToString();
                Log += " - LOG_EMBF/DetItem: "; Log += strSql.ToString(); common.Log(Log, true);
                DataSet oDs = common.ExecuteDataSet(strSql);
                Log = DateTime.Now.TimeOfDay.ToString();
                // Logs the row count. An empty result is returned as an empty table, not raised as
                // an error.
                Log += " - LOG_EMBF/DetItem retorno: "; Log += oDs.Tables[0].Rows.Count.ToString(); common.Log(Log, true);

                return oDs;
            }
            catch (Exception ex)
            {
                Log = DateTime.Now.TimeOfDay.ToString();
                Log += " - LOG_EMBF/DetItem erro: "; Log += ex.Message.ToString(); common.Log(Log);
                throw ex;
            }
        }

        //********************************************
        //*                                          *
        //*            Cancelar Embarque             *
        //*                                          *
        //********************************
        public void Cancelar(decimal Store, decimal carga, decimal produto, string SystemUser)
        {
            string Log = "";
            OleDbConnection conn = null;
            OleDbCommand myCommand = null;
            try
            {
                conn = new OleDbConnection(common.ConnectionString());
                myCommand = new OleDbCommand();
                conn.Open();

                myCommand.Connection = conn;
                myCommand.CommandType = CommandType.StoredProcedure;

                // Same connection and v_erro pattern as RecuperaItem, with a fourth input for the
                // product. Positional binding again makes this Add order part of the call.
                myCommand.Parameters.Add("p_loja", OleDbType.Numeric);
                myCommand.Parameters.Add("p_usuario", OleDbType.VarChar);
                myCommand.Parameters.Add("p_carga", OleDbType.Numeric);
                myCommand.Parameters.Add("P_PRODUTO", OleDbType.Numeric);

                Log = DateTime.Now.TimeOfDay.ToString();
                Log += " - LOG_EMBF/Cancelar: ";
                Log += common.GetCode(Store).ToString() + ", ";
                Log += SystemUser.ToString() + ", ";
                Log += carga.ToString() + ", ";
                Log += common.GetCode(produto).ToString();
                common.Log(Log);

                myCommand.Parameters["p_loja"].Value = common.GetCode(Store);
                myCommand.Parameters["p_usuario"].Value = SystemUser;
                myCommand.Parameters["p_carga"].Value = carga;
                // Unlike RecuperaItem, the product also passes through common.GetCode; carga is
                // sent as received.
                myCommand.Parameters["P_PRODUTO"].Value = common.GetCode(produto);

                myCommand.CommandType = CommandType.StoredProcedure;

                OleDbParameter V_P_QTDECONFEMB = new OleDbParameter("v_erro", OleDbType.VarChar, 260, ParameterDirection.Output, false, (byte)0, (byte)0, "v_erro", DataRowVersion.Current, 0);
                myCommand.Parameters.Add(V_P_QTDECONFEMB);
              
                myCommand.CommandText = "pc_solritra_rf_emb.proc_cancela_produto";
                // No data comes back. The only sign of success is an empty v_erro checked below.
                myCommand.ExecuteNonQuery();

                myCommand.Dispose();
                conn.Close();

                if (!V_P_QTDECONFEMB.Value.ToString().Trim().Equals(""))
                {
                    Log = DateTime.Now.TimeOfDay.ToString();
                    Log += " - LOG_EMBF/Cancelar retorno erro: "; Log += V_P_QTDECONFEMB.Value.ToString(); common.Log(Log);
                    // A refusal from the procedure is logged here as 'retorno erro' and again by
                    // the catch as 'erro' before it reaches the caller.
                    throw new Exception(V_P_QTDECONFEMB.Value.ToString());
                }
            }
            catch (Exception ex)
            {
                Log = DateTime.Now.TimeOfDay.ToString();
                Log += " - LOG_EMBF/Cancelar erro: "; Log += ex.Message.ToString(); common.Log(Log);
                throw ex;
            }
            finally
            {
                if (myCommand != null) myCommand.Dispose();
                if (conn != null) conn.Close();
            }
        }

        //********************************************
        //*                                          *
        //*            Finalizar Embarque            *
        //*                                          *
        //********************************
        public void Finalizar(decimal Store, string SystemUser, decimal Doca, decimal Carga, decimal Motorista, string Veiculo)
        {
            string Log = "";
            OleDbConnection conn = null;
            OleDbCommand myCommand = null;
            try
            {
                conn = new OleDbConnection(common.ConnectionString());
                myCommand = new OleDbCommand();
                conn.Open();

                myCommand.Connection = conn;
                myCommand.CommandType = CommandType.StoredProcedure;

                // The order is loja, usuario, carga, doca, motorista, veiculo. It must match
                // proc_finaliza_embarque because OleDb binds by position, and the log line below
                // lists values in this same order.
                myCommand.Parameters.Add("P_LOJA", OleDbType.Numeric);
                myCommand.Parameters.Add("P_USUARIO", OleDbType.VarChar);
                myCommand.Parameters.Add("P_CARGA", OleDbType.Numeric);
                myCommand.Parameters.Add("P_DOCA", OleDbType.Numeric);
                myCommand.Parameters.Add("P_MOTORISTA", OleDbType.Numeric);
                myCommand.Parameters.Add("P_VEICULO", OleDbType.VarChar);

                Log = DateTime.Now.TimeOfDay.ToString();
                Log += " - LOG_EMBF/Finalizar: "; 
                Log += common.GetCode(Store).ToString() + ", ";
                Log += SystemUser.ToString() + ", "; 
                Log += Carga.ToString() + ", ";
                Log += Doca.ToString() + ", ";
                Log += Motorista.ToString() + ", ";
                // A null Veiculo or SystemUser throws while the log text is built, before the
                // procedure runs, and is logged by the catch.
                Log += Veiculo.ToString(); 
                common.Log(Log);

                myCommand.Parameters["P_LOJA"].Value = common.GetCode(Store);
                myCommand.Parameters["P_USUARIO"].Value = SystemUser;
                myCommand.Parameters["P_CARGA"].Value = Carga;
                myCommand.Parameters["P_DOCA"].Value = Doca;
                // Carga, Doca and Motorista go to the procedure as received; only Store passes
                // through common.GetCode.
                myCommand.Parameters["P_MOTORISTA"].Value = Motorista;
                myCommand.Parameters["P_VEICULO"].Value = Veiculo;

                myCommand.CommandType = CommandType.StoredProcedure;

                OleDbParameter V_P_QTDECONFEMB = new OleDbParameter("v_erro", OleDbType.VarChar, 260, ParameterDirection.Output, false, (byte)0, (byte)0, "v_erro", DataRowVersion.Current, 0);
                myCommand.Parameters.Add(V_P_QTDECONFEMB);

                myCommand.CommandText = "pc_solritra_rf_emb.proc_finaliza_embarque";
                // A business refusal from the procedure arrives as v_erro text, not as a database
                // exception, so the check below is what detects it.
                myCommand.ExecuteNonQuery();

                myCommand.Dispose();
                conn.Close();

                if (!V_P_QTDECONFEMB.Value.ToString().Trim().Equals(""))
                {
                    Log = DateTime.Now.TimeOfDay.ToString();
                    Log += " - LOG_EMBF/Finalizar retorno erro: "; Log += V_P_QTDECONFEMB.Value.ToString(); common.Log(Log);
                    throw new Exception(V_P_QTDECONFEMB.Value.ToString());
                }
            }
            catch (Exception ex)
            {
                Log = DateTime.Now.TimeOfDay.ToString();
                Log += " - LOG_EMBF/Finalizar erro: "; Log += ex.Message.ToString(); common.Log(Log);
                throw ex;
            }
            finally
            {
                if (myCommand != null) myCommand.Dispose();
                if (conn != null) conn.Close();
            }
        }

        //********************************************
        //*                                          *
        //*       Seleciona Carga Pendente           *
        //*                                          *
        //********************************
        public DataSet SelCarga()
        {
            string Log = "";
            try
            {
                string strSql = "";
                // Gives one row per load and route key, with qtd_paletes counting its pallets.
                // When no route row matched, nvl(max(...)) shows 'NÃO CADASTRADA'.
                strSql += " SELECT pale_carga, pale_rota, pale_subRota, pale_localidade, pale_tipo, count(*) as qtd_paletes, nvl(max(rot_descricao), 'NÃO CADASTRADA') as Descr_rota ";
                strSql += " from AG5CPALL, AA3CROTA ";
                strSql += " where pale_carga > 0 ";
                strSql += " and pale_palete > 0 ";
                strSql += " and pale_tipo = 1 ";
                // Status 6 is the only pallet status listed, and type 1 matches the filter in
                // DetItem.
                strSql += " and pale_status IN (6) ";
                // Oracle (+) outer joins keep pallets whose route, subroute and locality have no
                // AA3CROTA row. For example, a load with 3 such pallets still appears once, with
                // qtd_paletes 3 and the 'NÃO CADASTRADA' description.
                strSql += " and rot_rota (+)= pale_rota ";
                strSql += " and rot_subrota (+)= pale_subrota ";
                strSql += " and rot_localidade (+)= pale_localidade ";
                // pale_tipo is in the grouping so it can be selected. It is fixed to 1 above, so
                // it adds no extra rows.
                strSql += " GROUP BY pale_carga, pale_rota, pale_subRota, pale_localidade, pale_tipo ";
                
                Log = DateTime.Now.TimeOfDay.ToString();
                Log += " - LOG_EMBF/SelCarga: "; Log += strSql.ToString(); common.Log(Log, true);
                DataSet oDs = common.ExecuteDataSet(strSql);
                Log = DateTime.Now.TimeOfDay.ToString();
                // Only the row count is logged. An empty table means no load is pending and is not
                // an error.
                Log += " - LOG_EMBF/SelCarga retorno: "; Log += oDs.Tables[0].Rows.Count.ToString(); common.Log(Log);

                return oDs;
            }
            catch (Exception ex)
            {
                Log = DateTime.Now.TimeOfDay.ToString();
                Log += " - LOG_EMBF/SelCarga erro: "; Log += ex.Message.ToString(); common.Log(Log);
                throw ex;
            }
        }
    }
}

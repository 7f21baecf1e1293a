/*
 * Reads and checks loads, pallets and products: plain queries are built by string concatenation
 * and run through common.ExecuteDataSet, while validations and confirmations call procedures in
 * the pc_solritra_rf_emb package over a new OleDb connection. Each procedure call adds an output
 * v_erro parameter last, and any non-blank value after execution is turned into an exception
 * carrying that text. Every method logs its SQL or inputs and then its row count or values through
 * common.Log, each line prefixed with the time of day. On any failure the method logs the message
 * under an erro label and rethrows it to the caller.
 */
using System;
using System.Data.OleDb;
using System.Data;
namespace SOLRITRA.QuaraRel.wsQuaraRel.DAL
{
    /// <summary>
    /// Keeps no state between calls; each method builds its own command and connection or hands the
    /// SQL to common, so an instance can be created per request.
    /// </summary>
    public class ConfEmbarque
    {
        #region [Construtores]

        public ConfEmbarque()
        {
        }

        #endregion

        #region [Embarques]
        //Busca os dados do Embarque
        public DataSet Embarque(decimal carga, decimal Pallet)
        {
            // Returns the first table with PALE_DESTINO, TIP_RAZAO_SOCIAL and the pallet totals
            // for one carga and Pallet pair; no store is filtered, and an empty table is returned
            // as is when nothing matches.
            string Mensagem = "";
            try
            {
                string comando = "";

                comando = comando + " select PALE_DESTINO, TIP_RAZAO_SOCIAL, PALE_PESO, PALE_VOLUME, PALE_OCUPACAO, PALE_QTD_ITENS ";
                comando = comando + " from AG5CPALL, AA2CTIPO ";
                comando = comando + " where PALE_CARGA = " + carga;
                comando = comando + " and PALE_PALETE = " + Pallet;
                // TRUNC(PALE_DESTINO/10) drops the last digit before matching TIP_CODIGO: a
                // PALE_DESTINO of 4071 gives 407, so it joins the AA2CTIPO row with TIP_CODIGO
                // 407, and a pallet with no such row is left out.
                comando = comando + " and TRUNC(PALE_DESTINO/10) = TIP_CODIGO";

                Mensagem = System.DateTime.Now.TimeOfDay.ToString();
                Mensagem = Mensagem + " - LOG_EMBA/Embarque: ";
                Mensagem = Mensagem + comando.ToString();
                // The full SQL is logged before it runs, so a failing query still leaves its text
                // in the log; the extra true argument is passed only on these SQL-text log calls.
                common.Log(Mensagem, true);

                DataSet dsRetorno = common.ExecuteDataSet(comando);

                Mensagem = System.DateTime.Now.TimeOfDay.ToString();
                Mensagem = Mensagem + " - LOG_EMBA/Embarque retorno: ";
                // Only the row count is logged, not the returned data.
                Mensagem = Mensagem + dsRetorno.Tables[0].Rows.Count.ToString();
                common.Log(Mensagem);

                return dsRetorno;
            }
            catch (Exception Err)
            {
                Mensagem = System.DateTime.Now.TimeOfDay.ToString();
                Mensagem = Mensagem + " - LOG_EMBA/Embarque erro: ";
                Mensagem = Mensagem + Err.Message.ToString();
                common.Log(Mensagem);
                throw Err;
            }
        }
        #endregion
        #region [Combo]
        //Busca as Cargas
        public DataSet SelCarga()
        {
            // Lists pallet groups of status 5 or 6 with positive carga and pallet numbers, one row
            // per distinct carga, route, subroute, locality, type and status, with qtd_paletes
            // counting the pallets in each group.
            string Mensagem = "";
            try
            {
                string comando = "";

                // max(rot_descricao) yields one description per group, and nvl falls back to the
                // fixed text when the outer join found no AA3CROTA row.
                comando = comando + " SELECT pale_carga, pale_rota, pale_subRota, pale_localidade, pale_tipo, count(*) as qtd_paletes, nvl(max(rot_descricao), 'NÃO CADASTRADA') as Descr_rota, pale_status ";
                comando = comando + " from AG5CPALL, AA3CROTA ";
                comando = comando + " where pale_carga > 0 ";
                comando = comando + " and pale_palete > 0 ";
                comando = comando + " and pale_status IN (5,6) ";
                // The Oracle (+) marks make AA3CROTA the optional side of the join on rota,
                // subrota and localidade, so pallets whose route has no AA3CROTA row are still
                // listed.
                comando = comando + " and rot_rota (+)= pale_rota ";
                comando = comando + " and rot_subrota (+)= pale_subrota ";
                comando = comando + " and rot_localidade (+)= pale_localidade ";
                // Because pale_tipo and pale_status are grouped on, one carga can give several
                // rows: 3 pallets of type 1 and 2 of type 2 on carga 10 give two rows with
                // qtd_paletes 3 and 2.
                comando = comando + " GROUP BY pale_carga, pale_rota, pale_subRota, pale_localidade, pale_tipo, pale_status ";
                    
                Mensagem = System.DateTime.Now.TimeOfDay.ToString();
                Mensagem = Mensagem + " - LOG_EMBA/SelCarga: ";
                Mensagem = Mensagem + comando.ToString();
                common.Log(Mensagem, true);

                DataSet dsRetorno = common.ExecuteDataSet(comando);
                
                Mensagem = System.DateTime.Now.TimeOfDay.ToString();
                Mensagem = Mensagem + " - LOG_EMBA/SelCarga retorno: ";
                Mensagem = Mensagem + dsRetorno.Tables[0].Rows.Count.ToString();
                common.Log(Mensagem);

                return dsRetorno;
            }
            catch (Exception Err)
            {
                Mensagem = System.DateTime.Now.TimeOfDay.ToString();
                Mensagem = Mensagem + " - LOG_EMBA/SelCarga erro: ";
                Mensagem = Mensagem + Err.Message.ToString();
                common.Log(Mensagem);
                throw Err;
            }
        
        }
        #endregion
        #region [Pallets]
        //Valida o pallet
        public void ValidaPallet(decimal Store, decimal carga, decimal Pallet, string SystemUser)
        {
            // Runs pc_solritra_rf_emb.proc_valida_palete for one pallet of a load and returns
            // normally only when the procedure leaves v_erro blank; otherwise it throws with the
            // procedure's text.
            string Mensagem = "";
            OleDbConnection conn = null;
            OleDbCommand proc = null;
            
            try
            {
                conn = new OleDbConnection(common.ConnectionString());
                proc = new OleDbCommand();
                conn.Open();
                proc.Connection = conn;
                proc.CommandType = CommandType.StoredProcedure;
                // OleDb binds procedure arguments by position, not by name, so these Add calls
                // must follow the procedure's argument order with v_erro added last; the names
                // serve only to look the parameters up below.
                proc.Parameters.Add("p_loja", OleDbType.Numeric);
                proc.Parameters.Add("p_usuario", OleDbType.VarChar);
                proc.Parameters.Add("p_carga", OleDbType.Numeric);
                proc.Parameters.Add("p_palete", OleDbType.Numeric);

                Mensagem = System.DateTime.Now.TimeOfDay.ToString();
                Mensagem = Mensagem + " - LOG_EMBA/ValidaPallet: ";
                Mensagem = Mensagem + common.GetCode(Store).ToString() + ", ";
                // A null SystemUser throws here, before the procedure runs, and that exception is
                // logged and rethrown like any other.
                Mensagem = Mensagem + SystemUser.ToString() + ", ";
                Mensagem = Mensagem + carga.ToString() + ", ";
                Mensagem = Mensagem + Pallet.ToString();
                common.Log(Mensagem);

                // The store goes through common.GetCode, matching the logged value, while carga
                // and Pallet are passed unchanged.
                proc.Parameters["p_loja"].Value = common.GetCode(Store);
                proc.Parameters["p_usuario"].Value = SystemUser;
                proc.Parameters["p_carga"].Value = carga;
                proc.Parameters["p_palete"].Value = Pallet;
                proc.CommandType = CommandType.StoredProcedure;
                // v_erro is a 260-character output string whose Value is read only after
                // ExecuteNonQuery has filled it.
                OleDbParameter codErro = new OleDbParameter("v_erro", OleDbType.VarChar, 260, ParameterDirection.Output, false, 0, 0, "v_erro", DataRowVersion.Current, 0);
                proc.Parameters.Add(codErro);
                proc.CommandText = "pc_solritra_rf_emb.proc_valida_palete";
                proc.ExecuteNonQuery();
                // The connection is closed here on success; when ExecuteNonQuery throws, the finally
                // below closes it.
                proc.Dispose();
                conn.Close();

                // A database NULL prints as an empty string, so a NULL v_erro counts as success
                // just like blanks; any other text becomes the exception message.
                if (!codErro.Value.ToString().Trim().Equals(""))
                {
                    Mensagem = System.DateTime.Now.TimeOfDay.ToString();
                    Mensagem = Mensagem + " - LOG_EMBA/ValidaPallet retorno erro: ";
                    Mensagem = Mensagem + codErro.Value.ToString();
                    common.Log(Mensagem);
                    // The catch below receives this exception, so a procedure error is logged
                    // twice, once as retorno erro and again as erro.
                    throw new Exception(codErro.Value.ToString());
                }
            }
            catch (Exception Err)
            {
                Mensagem = System.DateTime.Now.TimeOfDay.ToString();
                Mensagem = Mensagem + " - LOG_EMBA/ValidaPallet erro: ";
                Mensagem = Mensagem + Err.Message.ToString();
                common.Log(Mensagem);
                throw Err;
            }
            finally
            {
                if (proc != null) proc.Dispose();
                if (conn != null) conn.Close();
            }
        }

        //Confirma o pallet
        public void ConfirmaPallet(decimal Store, decimal carga, decimal Pallet, string SystemUser)
        {
            // Follows the same steps as ValidaPallet: its own connection, store, user, carga and
            // pallet bound in the same order, and an exception when v_erro comes back non-blank.
            string Mensagem = "";
            OleDbConnection conn = null;
            OleDbCommand proc = null;

            try
            {
                conn = new OleDbConnection(common.ConnectionString());
                proc = new OleDbCommand();
                conn.Open();
                proc.Connection = conn;
                proc.CommandType = CommandType.StoredProcedure;
                proc.Parameters.Add("p_loja", OleDbType.Numeric);
                proc.Parameters.Add("p_usuario", OleDbType.VarChar);
                proc.Parameters.Add("p_carga", OleDbType.Numeric);
                proc.Parameters.Add("p_palete", OleDbType.Numeric);

                Mensagem = System.DateTime.Now.TimeOfDay.ToString();
                Mensagem = Mensagem + " - LOG_EMBA/ConfirmaPallet: ";
                Mensagem = Mensagem + common.GetCode(Store).ToString() + ", ";
                Mensagem = Mensagem + SystemUser.ToString() + ", ";
                Mensagem = Mensagem + carga.ToString() + ", ";
                Mensagem = Mensagem + Pallet.ToString();
                common.Log(Mensagem);

                proc.Parameters["p_loja"].Value = common.GetCode(Store);
                proc.Parameters["p_usuario"].Value = SystemUser;
                proc.Parameters["p_carga"].Value = carga;
                proc.Parameters["p_palete"].Value = Pallet;
                proc.CommandType = CommandType.StoredProcedure;
                OleDbParameter codErro = new OleDbParameter("v_erro", OleDbType.VarChar, 260, ParameterDirection.Output, false, 0, 0, "v_erro", DataRowVersion.Current, 0);
                proc.Parameters.Add(codErro);
                proc.CommandText = "pc_solritra_rf_emb.proc_valida_palete";
                proc.ExecuteNonQuery();
                proc.Dispose();
                conn.Close();

                if (!codErro.Value.ToString().Trim().Equals(""))
                {
                    Mensagem = System.DateTime.Now.TimeOfDay.ToString();
                    Mensagem = Mensagem + " - LOG_EMBA/ConfirmaPallet retorno erro: ";
                    Mensagem = Mensagem + codErro.Value.ToString();
                    common.Log(Mensagem);
                    throw new Exception(codErro.Value.ToString());
                }
            }
            catch (Exception Err)
            {
                Mensagem = System.DateTime.Now.TimeOfDay.ToString();
                Mensagem = Mensagem + " - LOG_EMBA/ConfirmaPallet erro: ";
                Mensagem = Mensagem + Err.Message.ToString();
                common.Log(Mensagem);
                throw Err;
            }
            finally
            {
                if (proc != null) proc.Dispose();
                if (conn != null) conn.Close();
            }
        }

        //Detalha os itens do pallet
        public DataSet DetalhePallet(decimal Store, decimal Pallet, decimal Carga)
        {
            // Lists the items of one pallet, joining each AG5CPALI row to its AG5CPALL header by
            // deposit, carga and pallet and to AA3CITEM for the description, so every item row
            // repeats the header's volume, occupancy and item count.
            string Mensagem = "";
            try
            {
                string comando = "";

                comando = comando + " SELECT PALI_PRODUTO, GIT_DESCRICAO, PALI_TPO_EMB, PALI_QTD_EMB, PALI_QTD_SEP, PALE_VOLUME, PALE_OCUPACAO, PALE_QTD_ITENS ";
                comando = comando + " from AG5CPALI, AG5CPALL, AA3CITEM ";
                // Store is used as given here, without common.GetCode, and this method takes
                // Store, Pallet, Carga in that order, unlike Embarque's carga, Pallet.
                comando = comando + " where PALE_DEPOSITO = " + Store.ToString();
                comando = comando + " and PALE_CARGA = " + Carga.ToString();
                comando = comando + " and PALE_PALETE = " + Pallet.ToString();
                comando = comando + " and PALI_DEPOSITO = PALE_DEPOSITO ";
                comando = comando + " and PALI_CARGA = PALE_CARGA ";
                comando = comando + " and PALI_PALETE = PALE_PALETE ";
                // An item whose product has no AA3CITEM row is left out by this inner join.
                comando = comando + " AND GIT_COD_ITEM = PALI_PRODUTO ";

                Mensagem = System.DateTime.Now.TimeOfDay.ToString();
                Mensagem = Mensagem + " - LOG_EMBA/DetalhePallet: ";
                Mensagem = Mensagem + comando.ToString();
                common.Log(Mensagem, true);

                DataSet dsRetorno = common.ExecuteDataSet(comando);

                Mensagem = System.DateTime.Now.TimeOfDay.ToString();
                Mensagem = Mensagem + " - LOG_EMBA/DetalhePallet retorno: ";
                Mensagem = Mensagem + dsRetorno.Tables[0].Rows.Count.ToString();
                common.Log(Mensagem);

                return dsRetorno;
            }
            catch (Exception Err)
            {
                Mensagem = System.DateTime.Now.TimeOfDay.ToString();
                Mensagem = Mensagem + " - LOG_EMBA/DetalhePallet erro: ";
                Mensagem = Mensagem + Err.Message.ToString();
                common.Log(Mensagem);
                throw Err;
            }
        }

        #endregion
        #region [Produtos]
        //Valida Produto e retorna descricao e embalagem se o produto for encontrado
        public object[] ValidaProd(decimal Store, string SystemUser, decimal EAN, decimal Carga)
        {
            // Checks an EAN in stages: the product resolved from it must exist in AA3CITEM, then
            // proc_valida_produto must accept it for the load, and finally its quantity on the
            // load is read. Returns a six-slot array, or throws Produto inexistente when AA3CITEM
            // has no row.
            string Mensagem = "";
            OleDbConnection conn = null;
            OleDbCommand proc = null;

            try
            {
                // GetProduct(EAN) is called once to build the query and again to fill
                // resultado[0], so it runs twice per call.
                Product prod = new Product();

                string comando = "";

                comando = comando + " SELECT git_descricao, git_tpo_emb_transf, git_emb_transf ";
                comando = comando + " from AA3CITEM ";
                comando = comando + " where GIT_COD_ITEM = " + common.GetCode(prod.GetProduct(EAN));

                Mensagem = System.DateTime.Now.TimeOfDay.ToString();
                Mensagem = Mensagem + " - LOG_EMBA/ValidaProd Select1: ";
                Mensagem = Mensagem + comando.ToString();
                common.Log(Mensagem, true);

                DataSet dsRetorno = common.ExecuteDataSet(comando);

                Mensagem = System.DateTime.Now.TimeOfDay.ToString();
                Mensagem = Mensagem + " - LOG_EMBA/ValidaProd retorno: ";
                Mensagem = Mensagem + dsRetorno.Tables[0].Rows.Count.ToString();
                common.Log(Mensagem);


                // Slots: [0] GetProduct's result, [1] GIT_DESCRICAO, [2] git_tpo_emb_transf and
                // git_emb_transf joined with no separator (A and 12 give A12), [3] qtd_emb, [4]
                // qtd_uni, [5] pali_qtd_emb, all as strings except [0].
                object[] resultado = new object[6];

                if (dsRetorno.Tables[0].Rows.Count > 0)
                {
                    resultado[0] = prod.GetProduct(EAN);
                    resultado[1] = dsRetorno.Tables[0].Rows[0]["GIT_DESCRICAO"].ToString();
                    resultado[2] = dsRetorno.Tables[0].Rows[0]["git_tpo_emb_transf"].ToString() + dsRetorno.Tables[0].Rows[0]["git_emb_transf"].ToString();

                    // The procedure runs only after the item is found, so a product missing from
                    // AA3CITEM never reaches it.
                    conn = new OleDbConnection(common.ConnectionString());
                    proc = new OleDbCommand();
                    conn.Open();
                    proc.Connection = conn;
                    proc.CommandType = CommandType.StoredProcedure;
                    proc.Parameters.Add("P_LOJA", OleDbType.Numeric);
                    proc.Parameters.Add("P_USUARIO", OleDbType.VarChar);
                    proc.Parameters.Add("P_CARGA", OleDbType.Numeric);
                    proc.Parameters.Add("P_PRODUTO", OleDbType.Numeric);

                    Mensagem = System.DateTime.Now.TimeOfDay.ToString();
                    Mensagem = Mensagem + " - LOG_EMBA/ValidaProd proc: ";
                    Mensagem = Mensagem + common.GetCode(Store).ToString() + ", ";
                    Mensagem = Mensagem + SystemUser.ToString() + ", ";
                    // resultado[0] is turned to text and back to decimal, so its string form must
                    // parse as a number or Convert.ToDecimal throws a FormatException.
                    Mensagem = Mensagem + common.GetCode(Convert.ToDecimal(resultado[0].ToString())).ToString() + ", ";
                    Mensagem = Mensagem + Carga.ToString();
                    common.Log(Mensagem);

                    proc.Parameters["P_LOJA"].Value = common.GetCode(Store);
                    proc.Parameters["P_USUARIO"].Value = SystemUser;
                    proc.Parameters["P_CARGA"].Value = Carga;
                    proc.Parameters["P_PRODUTO"].Value = common.GetCode(Convert.ToDecimal(resultado[0].ToString()));
                    proc.Parameters["P_CARGA"].Value = Carga;
                    proc.CommandType = CommandType.StoredProcedure;
                    OleDbParameter codErro = new OleDbParameter("v_erro", OleDbType.VarChar, 260, ParameterDirection.Output, false, 0, 0, "v_erro", DataRowVersion.Current, 0);
                    proc.Parameters.Add(codErro);
                    proc.CommandText = "pc_solritra_rf_emb.proc_valida_produto";
                    proc.ExecuteNonQuery();
                    proc.Dispose();
                    conn.Close();

                    if (!codErro.Value.ToString().Trim().Equals(""))
                    {
                        Mensagem = System.DateTime.Now.TimeOfDay.ToString();
                        Mensagem = Mensagem + " - LOG_EMBA/ValidaProd retorno erro: ";
                        Mensagem = Mensagem + codErro.Value.ToString();
                        common.Log(Mensagem);
                        // Throwing here skips the quantity query; the finally block still disposes
                        // the command and closes the connection.
                        throw new Exception(codErro.Value.ToString());
                    }

                    // Splits the loaded quantity into whole packs and leftover units:
                    // pali_qtd_Embarque 27 with pali_qtd_emb 12 gives qtd_emb 2 and qtd_uni 27 -
                    // 24 = 3. A pali_qtd_emb of zero makes the division fail in the database and
                    // the call throws.
                    comando = " select trunc(pali_qtd_Embarque / pali_qtd_emb) as qtd_emb, pali_qtd_Embarque - (trunc(pali_qtd_Embarque / pali_qtd_emb) * PALI_QTD_EMB) as qtd_uni, pali_qtd_emb ";
                    comando = comando + " from AG5CPALI ";
                    // Store is used here as passed, while the procedure received
                    // common.GetCode(Store); no pallet is filtered, so the product can match
                    // several rows.
                    comando = comando + " WHERE PALI_DEPOSITO = " + Store;
                    comando = comando + " AND PALI_CARGA = " + Carga;
                    comando = comando + " AND PALI_PRODUTO = " + common.GetCode(Convert.ToDecimal(resultado[0].ToString()));

                    Mensagem = System.DateTime.Now.TimeOfDay.ToString();
                    Mensagem = Mensagem + " - LOG_EMBA/ValidaProd Select2: ";
                    Mensagem = Mensagem + comando.ToString();
                    common.Log(Mensagem, true);

                    DataSet dsRetorno2 = common.ExecuteDataSet(comando);

                    Mensagem = System.DateTime.Now.TimeOfDay.ToString();
                    Mensagem = Mensagem + " - LOG_EMBA/ValidaProd Select2 retorno: ";
                    Mensagem = Mensagem + dsRetorno2.Tables[0].Rows.Count.ToString();
                    common.Log(Mensagem);

                    if (dsRetorno2.Tables[0].Rows.Count > 0)
                    {
                        // Only the first row is read; any further rows for the same product and
                        // load are ignored.
                        resultado[3] = dsRetorno2.Tables[0].Rows[0]["qtd_emb"].ToString();
                        resultado[4] = dsRetorno2.Tables[0].Rows[0]["qtd_uni"].ToString();
                        resultado[5] = dsRetorno2.Tables[0].Rows[0]["pali_qtd_emb"].ToString();
                    }
                    else
                    {
                        // A product with no AG5CPALI row on this load is not an error: the three
                        // counts come back as the string 0.
                        resultado[3] = "0";
                        resultado[4] = "0";
                        resultado[5] = "0";
                    }

                    Mensagem = System.DateTime.Now.TimeOfDay.ToString();
                    Mensagem = Mensagem + " - LOG_EMBA/ValidaProd retorno: ";
                    Mensagem = Mensagem + resultado[0].ToString() + ", ";
                    Mensagem = Mensagem + resultado[1].ToString() + ", ";
                    Mensagem = Mensagem + resultado[2].ToString() + ", ";
                    Mensagem = Mensagem + resultado[3].ToString() + ", ";
                    Mensagem = Mensagem + resultado[4].ToString() + ", ";
                    Mensagem = Mensagem + resultado[5].ToString();
                    common.Log(Mensagem);

                    return resultado;
                }
                else
                {
                    // Thrown inside the try, so the catch below logs it under the retorno label
                    // before it reaches the caller.
                    throw new Exception("Produto inexistente");
                }

            }
            catch (Exception Err)
            {
                Mensagem = System.DateTime.Now.TimeOfDay.ToString();
                Mensagem = Mensagem + " - LOG_EMBA/ValidaProd retorno: ";
                Mensagem = Mensagem + Err.Message.ToString();
                common.Log(Mensagem);
                throw Err;

            }
            finally
            {
                if (proc != null) proc.Dispose();
                if (conn != null) conn.Close();
            }
        }
        //Confirma o produto na carga
        public void ConfirmaProduto(decimal Store, decimal carga, decimal produto, string SystemUser, decimal qtde_cx, decimal qtde_unid, string tipo, string embalagem)
        {
            // Sends one product count for a load to proc_confirma_produto, with qtde_cx and
            // qtde_unid going to P_QTDEMB and P_QTDUNI, and returns normally only when v_erro
            // stays blank.
            string Mensagem = "";
            OleDbConnection conn = null;
            OleDbCommand proc = null;

            try
            {
                conn = new OleDbConnection(common.ConnectionString());
                proc = new OleDbCommand();
                conn.Open();
                proc.Connection = conn;
                proc.CommandType = CommandType.StoredProcedure;
                // Eight inputs plus v_erro, bound by position, so this order must match the
                // procedure's argument list.
                proc.Parameters.Add("P_LOJA", OleDbType.Numeric);
                proc.Parameters.Add("P_USUARIO", OleDbType.VarChar);
                proc.Parameters.Add("P_CARGA", OleDbType.Numeric);
                proc.Parameters.Add("P_PRODUTO", OleDbType.Numeric);
                proc.Parameters.Add("P_EMBALAGEM", OleDbType.Numeric);
                proc.Parameters.Add("P_QTDEMB", OleDbType.Numeric);
                proc.Parameters.Add("P_QTDUNI", OleDbType.Numeric);
                proc.Parameters.Add("P_TIPO", OleDbType.VarChar);

                Mensagem = System.DateTime.Now.TimeOfDay.ToString();
                Mensagem = Mensagem + " - LOG_EMBA/ConfirmaProduto: ";
                Mensagem = Mensagem + common.GetCode(Store).ToString() + ", ";
                Mensagem = Mensagem + SystemUser.ToString() + ", ";
                Mensagem = Mensagem + carga.ToString() + ", ";
                Mensagem = Mensagem + common.GetCode(produto).ToString() + ", ";
                // Remove(0, 2) drops the first two characters, so AB12 becomes 12; a string
                // shorter than two characters throws ArgumentOutOfRangeException and a null one
                // NullReferenceException, both before the procedure runs.
                Mensagem = Mensagem + embalagem.Remove(0, 2).ToString() + ", ";
                Mensagem = Mensagem + qtde_cx.ToString() + ", ";
                Mensagem = Mensagem + qtde_unid.ToString() + ", ";
                Mensagem = Mensagem + tipo.ToString();
                common.Log(Mensagem);

                proc.Parameters["P_LOJA"].Value = common.GetCode(Store);
                proc.Parameters["P_USUARIO"].Value = SystemUser;
                proc.Parameters["P_CARGA"].Value = carga;
                proc.Parameters["P_PRODUTO"].Value = common.GetCode(produto);
                // The trimmed text goes into a Numeric parameter, so what remains after the first
                // two characters must be a number.
                proc.Parameters["P_EMBALAGEM"].Value = embalagem.Remove(0, 2);
                proc.Parameters["P_QTDEMB"].Value = qtde_cx;
                proc.Parameters["P_QTDUNI"].Value = qtde_unid;
                proc.Parameters["P_TIPO"].Value = tipo;
                proc.CommandType = CommandType.StoredProcedure;
                OleDbParameter codErro = new OleDbParameter("v_erro", OleDbType.VarChar, 260, ParameterDirection.Output, false, 0, 0, "v_erro", DataRowVersion.Current, 0);
                proc.Parameters.Add(codErro);
                proc.CommandText = "pc_solritra_rf_emb.proc_confirma_produto";
                proc.ExecuteNonQuery();
                proc.Dispose();
                conn.Close();

                if (!codErro.Value.ToString().Trim().Equals(""))
                {
                    Mensagem = System.DateTime.Now.TimeOfDay.ToString();
                    Mensagem = Mensagem + " - LOG_EMBA/ConfirmaProduto retorno erro: ";
                    Mensagem = Mensagem + codErro.Value.ToString();
                    common.Log(Mensagem);
                    throw new Exception(codErro.Value.ToString());
                }
            }
            catch (Exception Err)
            {
                Mensagem = System.DateTime.Now.TimeOfDay.ToString();
                Mensagem = Mensagem + " - LOG_EMBA/ConfirmaProduto erro: ";
                Mensagem = Mensagem + Err.Message.ToString();
                common.Log(Mensagem);
                throw Err;
            }
            finally
            {
                if (proc != null) proc.Dispose();
                if (conn != null) conn.Close();
            }
        }
        #endregion
    }
}

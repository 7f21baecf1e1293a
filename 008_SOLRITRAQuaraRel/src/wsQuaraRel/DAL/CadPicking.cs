/*
 * Reads and maintains picking-slot records in ag3ceest for a store. Each address string is split
 * by the common helpers (getGalpao, getRua, getPredio, getNivel, getApto) into the columns that
 * key a slot. Valida_Cadastro checks an address for a product: the zones must match and the
 * product must have no pending moves. Info_Endereco reads the target slot's settings, and
 * Info_EnderecoAnterior reads the product's current type-1 slot. GravaEndPicking sends the old and
 * new slot with capacities to a stored procedure, and Calcula_Ocupacao asks another procedure for
 * an occupancy figure. Reads go through common.ExecuteDataSet with concatenated SQL; the two
 * procedure calls open their own OleDb connection and report failure through an output error text.
 */
using System;
using System.Data;
using System.Data.OleDb;

namespace SOLRITRA.QuaraRel.wsQuaraRel.DAL
{
    /// <summary>
    /// Has no fields. Each method builds its own SQL or command, so an instance carries no state
    /// between calls.
    /// </summary>
    public class CadPicking
    {
        public CadPicking()
        {
        }

        #region "Valida Cadastro"

        /// <summary>
        /// Returns the slot row when the address exists, after rejecting a product from another
        /// zone or one with pending moves. When the address is not found, it instead returns the
        /// slots already reserved for prod, and skips both checks. Both paths give the same four
        /// columns. Any failure is logged and rethrown.
        /// </summary>
        public DataSet Valida_Cadastro(decimal Store, string endereco, decimal prod)
        {
            string LOG;
            LOG = "";
            try
            {
                // Only a 14-character address passes; the length is checked before any parsing. A
                // null endereco throws here and reaches the catch below like any other error.
                if (endereco.ToString().Length != 14) { throw new Exception("Endereço Inválido"); }

                string sql;
                sql = "";
                sql += " select ende.ees_tipo_endereco_1, ende.ees_prod_rese, tbItem.Git_Descricao, ees_zona ";
                sql += " from ag3ceest ende, aa3citem tbItem ";
                sql += " where ende.ees_deposito = " + Store;
                sql += " and ende.ees_cod_entidade = " + Store;
                sql +=" and ende.ees_galpao = " + common.getGalpao(endereco).ToString();
                sql +=" and ende.ees_rua = " + common.getRua(endereco).ToString();
                sql +=" and ende.ees_nro = " + common.getPredio(endereco).ToString();
                // ees_apt is compared with the text of the nível followed by the text of the apto,
                // e.g. 12 and 3 give 123. Info_EnderecoAnterior splits the same column back into
                // its first two digits and its last digit.
                sql +=" and ende.ees_apt = " + common.getNivel(endereco).ToString() + common.getApto(endereco).ToString();
                sql +=" and ende.ees_apt = " + common.getNivel(endereco).ToString() + common.getApto(endereco).ToString();
                // Oracle (+) outer join: the slot row is kept even when no item matches, leaving
                // Git_Descricao null. The item code is ees_prod_rese divided by 10 and truncated,
                // so a stored 12345 joins item 1234.
                sql += " and tbItem.Git_Cod_Item (+)= trunc(ende.ees_prod_rese/10) ";

                LOG = System.DateTime.Now.TimeOfDay.ToString();
                LOG += " - LOG_CADP/Valida_Cadastro Select: ";
                LOG += sql.ToString();
                common.Log(LOG, true);

                DataSet ds;
                ds = common.ExecuteDataSet(sql);

                LOG = System.DateTime.Now.TimeOfDay.ToString();
                LOG += " - LOG_CADP/Valida_Cadastro retorno: ";
                LOG += ds.Tables[0].Rows.Count.ToString();
                common.Log(LOG);

                /* verificar se a zona do produto é a mesma do endereço pesquisado */
                if (ds.Tables[0].Rows.Count == 0)
                {
                    // Fallback when the address does not exist: list the slots already reserved
                    // for this product. Here the item is also joined on ees_prod_rese divided
                    // by 10.
                    sql = " select ende.ees_tipo_endereco_1, ende.ees_prod_rese, tbItem.Git_Descricao, ees_zona ";
                    sql += " from ag3ceest ende, aa3citem tbItem ";
                    sql += " where ende.ees_deposito = " + Store;
                    sql += " and ende.ees_cod_entidade = " + Store;
                    // prod is matched as given here, not through common.GetCode as in the
                    // pending-move check below.
                    sql += " and ende.ees_prod_rese = " + prod.ToString();
                    sql += " and tbItem.Git_Cod_Item (+)= trunc(ende.ees_prod_rese/10) ";

                    LOG = System.DateTime.Now.TimeOfDay.ToString();
                    LOG += " - LOG_CADP/Valida_Cadastro Select2: ";
                    LOG += sql.ToString();
                    common.Log(LOG, true);

                    DataSet ds2;
                    ds2 = common.ExecuteDataSet(sql);

                    LOG = System.DateTime.Now.TimeOfDay.ToString();
                    LOG += " - LOG_CADP/Valida_Cadastro retorno: ";
                    LOG += ds2.Tables[0].Rows.Count.ToString();
                    common.Log(LOG);

                    // Returns early. For an address that was not found, the zone and pending
                    // checks never run, and an empty result comes back as data, not as an error.
                    return ds2;

                }
                else
                {
                    // The zone check runs only for a positive product code, and only when
                    // ZonaArmazenagem returns a row. If no zone is on file, the product is
                    // accepted.
                    if (prod > 0)
                    {
                        Product p = new Product();
                        DataSet dsProd;
                        dsProd = p.ZonaArmazenagem(Store, prod);

                        if (dsProd.Tables[0].Rows.Count > 0)
                        {
                            // Only the first row of each result is compared, and only the address
                            // side is trimmed. A product zona "A" therefore matches an ees_zona "A
                            // ", but a product value with its own spaces would not.
                            if (!dsProd.Tables[0].Rows[0]["zona"].ToString().Equals(ds.Tables[0].Rows[0]["ees_zona"].ToString().Trim()))
                            {
                                throw new Exception("Produto não pertence a esta zona de Armazenagem.");
                            }
                        }
                    }

                    /* verificar se não existe nenhum movimento para o produto */
                    sql = " select nvl(pc_solritra_rf_mov.f_verifica_pendentes(";
                    // Calls the package function f_verifica_pendentes from dual with the GetCode
                    // forms of store and product. nvl turns a null result into 0, so null counts
                    // as no pending work.
                    sql += common.GetCode(Store);
                    sql += ",";
                    sql += common.GetCode(prod);
                    sql += "),0) ";
                    sql += " from dual ";

                    LOG = System.DateTime.Now.TimeOfDay.ToString();
                    LOG += " - LOG_CADP/Valida_Cadastro VerificaPendentes: ";
                    LOG += sql.ToString();
                    common.Log(LOG, true);

                    DataSet dsPendente;
                    dsPendente = common.ExecuteDataSet(sql);

                    if (dsPendente.Tables[0].Rows.Count > 0)
                    {
                        // Any result other than the exact text "0" blocks the slot, e.g. 2. An
                        // empty result set skips the check altogether.
                        if (!dsPendente.Tables[0].Rows[0][0].ToString().Equals("0"))
                        {
                            throw new Exception("Existem processos pendentes para esta Mercadoria");
                        }
                    }

                }
                // Reached only when the address exists and both checks passed; the caller gets the
                // slot row with its zone and reserved product.
                return ds;
            }
            catch (Exception e)
            {
                // Logs the message, then rethrows the same exception object so the caller sees the
                // original text.
                LOG = System.DateTime.Now.TimeOfDay.ToString();
                LOG += " - LOG_MOVL/Valida_Movimentacao Exception: ";
                LOG += e.Message.ToString();
                common.Log(LOG);

                throw e;
            }
        }


        /// <summary>
        /// Looks up the product's type-1 slot in this store and returns it as an address string. It
        /// returns "" when there is none, which GravaEndPicking treats as having no origin slot.
        /// </summary>
        public string Info_EnderecoAnterior(decimal Store, decimal Prod)
        {
            string LOG;
            LOG = "";
            try
            {
                string sql;
                sql = "";
                sql = " select to_char(ees_galpao, 'fm0') || '.' || ";
                sql += " to_char(ees_rua, 'fm000') || '.' || ";
                sql += " to_char(ees_nro, 'fm000') || '.' || ";
                sql += " substr(to_char(ees_apt, 'fm000'),1,2) || '-' || ";
                sql += " substr(to_char(ees_apt, 'fm000'),3,1) as ende_picking ";
                sql += " from ag3ceest ";
                sql += " where ees_deposito = " + Store;
                sql += " and ees_cod_entidade = " + Store;
                sql += " and ees_tipo_endereco_1 = 1  ";
                // Prod is used as given here, while GravaEndPicking sends common.GetCode(Prod) to
                // the procedure.
                sql += " and ees_prod_rese = " + Prod;

                LOG = System.DateTime.Now.TimeOfDay.ToString();
                LOG += " - LOG_CADP/Info_Endereco Select: ";
                LOG += sql.ToString();
                common.Log(LOG, true);

                DataSet ds;
                ds = common.ExecuteDataSet(sql);
                LOG = System.DateTime.Now.TimeOfDay.ToString();
                LOG += " - LOG_CADP/Info_EnderecoAnterior retorno: ";
                LOG += ds.Tables[0].Rows.Count.ToString();
                common.Log(LOG);

                // With several matching rows the first is used. The query has no ORDER BY, so
                // which row comes first is left to the database.
                if (ds.Tables[0].Rows.Count > 0)
                    return ds.Tables[0].Rows[0][0].ToString();
                else
                    return "";

            }
            catch (Exception e)
            {
                LOG = System.DateTime.Now.TimeOfDay.ToString();
                LOG += " - LOG_MOVL/Valida_Movimentacao Exception: ";
                LOG += e.Message.ToString();
                common.Log(LOG);

                throw e;
            }
        }

        /// <summary>
        /// Returns the slot at EnderecoAtual with its reserved product, capacidade_maxima,
        /// capacidade_padrao, reposicao, aleatorio, the item description and a Zona label. An
        /// address that does not exist gives an empty table, not an exception.
        /// </summary>
        public DataSet Info_Endereco(decimal Store, string EnderecoAtual)
        {
            string LOG;
            LOG = "";
            try
            {
                string sql;
                sql = "";
                // Zona is the galpão left-padded to three digits, then " - ", then the text from
                // table code 32. For galpão 4 this gives "004 - " and that text. Oracle treats a
                // null in || as empty, so with no matching text row the label is just "004 - ".
                sql += " select ende.ees_prod_rese, ende.ees_capaci_vol As capacidade_maxima, ende.ees_capaci_und As capacidade_padrao, ende.ees_qtd_estq_rep As reposicao, ende.ees_aleatorio As aleatorio, tbItem.Git_Descricao ,lpad(ende.ees_galpao,3,'0') || ' - ' || tbz.tab_conteudo as Zona ";
                sql += " from ag3ceest ende, aa2ctabe tbz, aa3citem tbItem ";
                sql += " where ende.ees_deposito = " + Store;
                sql += " and ende.ees_cod_entidade = " + Store;
                sql += " and ende.ees_galpao = " + common.getGalpao(EnderecoAtual).ToString();
                sql += " and ende.ees_rua = " + common.getRua(EnderecoAtual).ToString();
                sql += " and ende.ees_nro = " + common.getPredio(EnderecoAtual).ToString();
                sql += " and ende.ees_apt = " + common.getNivel(EnderecoAtual).ToString() + common.getApto(EnderecoAtual).ToString();
                sql += " and tbz.tab_codigo (+)= 32  ";
                // The key is the galpão as text right-padded with spaces to 10 characters; 4
                // becomes "4" followed by nine spaces. Both joins are outer joins, so the slot row
                // survives with no zone text or item.
                sql += " and tbz.tab_acesso (+)= rpad(to_char(ende.ees_galpao),10,' ') ";
                sql += " and tbItem.Git_Cod_Item (+)= trunc(ende.ees_prod_rese/10) ";

                LOG = System.DateTime.Now.TimeOfDay.ToString();
                LOG += " - LOG_CADP/Info_Endereco Select: ";
                LOG += sql.ToString();
                common.Log(LOG, true);

                DataSet ds;
                ds = common.ExecuteDataSet(sql);

                LOG = System.DateTime.Now.TimeOfDay.ToString();
                LOG += " - LOG_CADP/Info_Endereco retorno: ";
                LOG += ds.Tables[0].Rows.Count.ToString();
                common.Log(LOG);

                return ds;

            }
            catch (Exception e)
            {
                LOG = System.DateTime.Now.TimeOfDay.ToString();
                LOG += " - LOG_MOVL/Valida_Movimentacao Exception: ";
                LOG += e.Message.ToString();
                common.Log(LOG);

                throw e;
            }
        }

        /// <summary>
        /// Sends the product's old and new picking slot, with capacities, reposicao and the
        /// aleatorio flag, to PROC_CONFIRMA_MOVIMENTACAO_PIC. A non-empty v_erro comes back as an
        /// exception carrying that text; otherwise the method returns normally.
        /// </summary>
        public void GravaEndPicking(decimal Store, string SystemUser, decimal Prod, string EnderecoAnt, string EnderecoAtual, decimal Reposicao, decimal CapMax, decimal CapPdr, string Aleatorio)
        {
            string LOG;
            LOG = "";
            OleDbConnection wConnection = null;
            try
            {
                wConnection = new OleDbConnection(common.ConnectionString());
                OleDbCommand cmdProc = new OleDbCommand();
                wConnection.Open();
                cmdProc.Connection = wConnection;
                cmdProc.CommandType = CommandType.StoredProcedure;
                //Paramentros utilizados na Procedure

                //P_FILIAL              NUMBER(09),
                //P_USUARIO             VARCHAR2(30),
                //P_PRODUTO             NUMBER(09),
                //P_GALPAO_ORG          NUMBER(09),
                //P_RUA_ORG             NUMBER(09),
                //P_PREDIO_ORG          NUMBER(09),
                //P_NIVEL_ORG           NUMBER(09),
                //P_APTO_ORG            NUMBER(09),
                //P_GALPAO_DST          NUMBER(09),
                //P_RUA_DST             NUMBER(09),
                //P_PREDIO_DST          NUMBER(09),
                //P_NIVEL_DST           NUMBER(09),
                //P_APTO_DST            NUMBER(09),
                //P_REPOSICAO           NUMBER(09),
                //P_CAPAC_MAX           NUMBER(09),
                //P_CAPAC_PDR           NUMBER(09),
                //P_ALEATORIO           VARCHAR2(1),

                cmdProc.Parameters.Add("p_filial", OleDbType.Numeric);
                // OLE DB binds procedure parameters by position, so the Add order must follow the
                // procedure's parameter list above, and the v_erro output goes after all the
                // inputs.
                cmdProc.Parameters.Add("p_usuario", OleDbType.VarChar);
                cmdProc.Parameters.Add("p_produto", OleDbType.Numeric);
                cmdProc.Parameters.Add("p_galpao_org", OleDbType.Numeric);
                cmdProc.Parameters.Add("p_rua_org", OleDbType.Numeric);
                cmdProc.Parameters.Add("p_predio_org", OleDbType.Numeric);
                cmdProc.Parameters.Add("p_nivel_org", OleDbType.Numeric);
                cmdProc.Parameters.Add("p_apto_org", OleDbType.Numeric);
                cmdProc.Parameters.Add("p_galpao_dst", OleDbType.Numeric);
                cmdProc.Parameters.Add("p_rua_dst", OleDbType.Numeric);
                cmdProc.Parameters.Add("p_predio_dst", OleDbType.Numeric);
                cmdProc.Parameters.Add("p_nivel_dst", OleDbType.Numeric);
                cmdProc.Parameters.Add("p_apto_dst", OleDbType.Numeric);
                cmdProc.Parameters.Add("p_reposicao", OleDbType.Numeric);
                cmdProc.Parameters.Add("p_capac_max", OleDbType.Numeric);
                cmdProc.Parameters.Add("p_capac_pdr", OleDbType.Numeric);
                cmdProc.Parameters.Add("p_aleatorio", OleDbType.VarChar);

                LOG = System.DateTime.Now.TimeOfDay.ToString();
                LOG += " - CAD_CADP/GravaEndPicking: ";
                LOG += "Filial: " + Store.ToString() + ", ";
                LOG += "Usuario: " + SystemUser.ToString() + ", ";
                LOG += "Produto: " + common.GetCode(Prod).ToString() + ", ";

                cmdProc.Parameters["p_filial"].Value = Store;
                cmdProc.Parameters["p_usuario"].Value = SystemUser;
                cmdProc.Parameters["p_produto"].Value = common.GetCode(Prod);

                // Only the exact "" selects the zero origin, the value Info_EnderecoAnterior
                // returns when there is no type-1 slot. Any other value is split into its parts in
                // the same way as EnderecoAtual.
                if (EnderecoAnt != "")
                {
                    cmdProc.Parameters["p_galpao_org"].Value = common.getGalpao(EnderecoAnt);
                    cmdProc.Parameters["p_rua_org"].Value = common.getRua(EnderecoAnt);
                    cmdProc.Parameters["p_predio_org"].Value = common.getPredio(EnderecoAnt);
                    cmdProc.Parameters["p_nivel_org"].Value = common.getNivel(EnderecoAnt);
                    cmdProc.Parameters["p_apto_org"].Value = common.getApto(EnderecoAnt);
                    LOG = LOG + "Galpao: " + common.getGalpao(EnderecoAnt).ToString() + ", ";
                    LOG = LOG + "Rua: " + common.getRua(EnderecoAnt).ToString() + ", ";
                    LOG = LOG + "Predio: " + common.getPredio(EnderecoAnt).ToString() + ", ";
                    LOG = LOG + "Nivel: " + common.getNivel(EnderecoAnt).ToString() + ", ";
                    LOG = LOG + "Apto: " + common.getApto(EnderecoAnt).ToString() + ", ";
                }
                else
                {
                    cmdProc.Parameters["p_galpao_org"].Value = 0;
                    cmdProc.Parameters["p_rua_org"].Value = 0;
                    cmdProc.Parameters["p_predio_org"].Value = 0;
                    cmdProc.Parameters["p_nivel_org"].Value = 0;
                    cmdProc.Parameters["p_apto_org"].Value = 0;
                    LOG += "Galpao_org: 0, ";
                    LOG += "Rua_org: 0, ";
                    LOG += "Predio_org: 0, ";
                    LOG += "Nivel_org: 0, ";
                    LOG += "Apto_org: 0, ";
                }


                cmdProc.Parameters["p_galpao_dst"].Value = common.getGalpao(EnderecoAtual);
                cmdProc.Parameters["p_rua_dst"].Value = common.getRua(EnderecoAtual);
                cmdProc.Parameters["p_predio_dst"].Value = common.getPredio(EnderecoAtual);
                cmdProc.Parameters["p_nivel_dst"].Value = common.getNivel(EnderecoAtual);
                cmdProc.Parameters["p_apto_dst"].Value = common.getApto(EnderecoAtual);
                cmdProc.Parameters["p_reposicao"].Value = Reposicao;
                cmdProc.Parameters["p_capac_max"].Value = CapMax;
                cmdProc.Parameters["p_capac_pdr"].Value = CapPdr;
                cmdProc.Parameters["p_aleatorio"].Value = Aleatorio;

                LOG = LOG + "Galpao_dst: " + common.getGalpao(EnderecoAtual).ToString() + ", ";
                LOG = LOG + "Rua_dst: " + common.getRua(EnderecoAtual).ToString() + ", ";
                LOG = LOG + "Predio_dst: " + common.getPredio(EnderecoAtual).ToString() + ", ";
                LOG = LOG + "Nivel_dst: " + common.getNivel(EnderecoAtual).ToString() + ", ";
                LOG = LOG + "Apto_dst: " + common.getApto(EnderecoAtual).ToString() + ", ";
                LOG = LOG + "Reposicao: " + Reposicao.ToString() + ", ";
                LOG = LOG + "Cap_Max: " + CapMax.ToString() + ", ";
                LOG = LOG + "Cap_Padrao: " + CapPdr.ToString() + ", ";
                LOG = LOG + "Aleatorio: " + Aleatorio.ToString();

                // The parameter log is written once, before the call, so it is recorded even when
                // the procedure fails.
                common.Log(LOG);

                cmdProc.CommandType = CommandType.StoredProcedure;
                // Output text of up to 260 characters, read back after execution.
                OleDbParameter outputParameter2 = new OleDbParameter("v_erro", OleDbType.VarChar, 260, ParameterDirection.Output, false, (byte)0, (byte)0, "v_erro", DataRowVersion.Current, 0);
                cmdProc.Parameters.Add(outputParameter2);

                cmdProc.CommandText = "pc_solritra_rf_mov.PROC_CONFIRMA_MOVIMENTACAO_PIC";

                cmdProc.ExecuteNonQuery();

                // The connection is closed before v_erro is checked. The finally block closes it
                // again, and closing an already closed connection does nothing.
                cmdProc.Dispose();
                wConnection.Close();

                // DBNull.ToString gives "", so a null v_erro counts as success. Text that is only
                // whitespace also counts as success because of the Trim.
                if (!outputParameter2.Value.ToString().Trim().Equals(""))
                {
                    LOG = System.DateTime.Now.TimeOfDay.ToString();
                    LOG += " - CAD_CADP/GravaEndPicking retorno erro: ";
                    LOG += outputParameter2.Value.ToString();
                    common.Log(LOG);

                    throw new Exception(outputParameter2.Value.ToString());
                }

            }
            catch (Exception e)
            {
                // Rethrown without a log entry here; the only logged error text is the v_erro
                // value written just above.
                throw e;
            }
            finally
            {
                if (wConnection != null) wConnection.Close();
            }
        }

        /// <summary>
        /// Asks proc_calcula_ocupacao for an occupancy figure for prod at the given address and
        /// returns it as an int. A non-empty V_ERRO is logged and thrown, and a result that cannot
        /// be converted gives 0.
        /// </summary>
        public int Calcula_Ocupacao(decimal Store, string SystemUser, string endereco, decimal prod)
        {
            string LOG;
            LOG = "";
            OleDbConnection wConnection = null;
            try
            {
                wConnection = new OleDbConnection(common.ConnectionString());
                OleDbCommand cmdProc = new OleDbCommand();
                wConnection.Open();
                cmdProc.Connection = wConnection;
                cmdProc.CommandType = CommandType.StoredProcedure;
                //Paramentros utilizados na Procedure

                //P_FILIAL              NUMBER(09),
                //P_USUARIO             VARCHAR2(30),
                //P_GALPAO              NUMBER(09),
                //P_RUA                 NUMBER(09),
                //P_PREDIO              NUMBER(09),
                //P_NIVEL               NUMBER(09),
                //P_APTO                NUMBER(09),
                //P_PRODUTO             NUMBER(09),

                cmdProc.Parameters.Add("P_FILIAL", OleDbType.Numeric);
                // Bound by position as in GravaEndPicking: the inputs follow the procedure's
                // order, then the P_CALCULADO and V_ERRO outputs are added.
                cmdProc.Parameters.Add("P_USUARIO", OleDbType.VarChar);
                cmdProc.Parameters.Add("P_GALPAO", OleDbType.Numeric);
                cmdProc.Parameters.Add("P_RUA", OleDbType.Numeric);
                cmdProc.Parameters.Add("P_PREDIO", OleDbType.Numeric);
                cmdProc.Parameters.Add("P_NIVEL", OleDbType.Numeric);
                cmdProc.Parameters.Add("P_APTO", OleDbType.Numeric);
                cmdProc.Parameters.Add("P_PRODUTO", OleDbType.Numeric);

                LOG = System.DateTime.Now.TimeOfDay.ToString();
                LOG += " - CAD_CADP/Calcula_Ocupacao: ";
                LOG = LOG + Store.ToString() + ", ";
                LOG = LOG + SystemUser.ToString() + ", ";
                LOG = LOG + endereco.ToString() + ", ";
                LOG += prod.ToString();
                common.Log(LOG);

                cmdProc.Parameters["P_FILIAL"].Value = Store;
                cmdProc.Parameters["P_USUARIO"].Value = SystemUser;
                cmdProc.Parameters["P_GALPAO"].Value = common.getGalpao(endereco);
                cmdProc.Parameters["P_RUA"].Value = common.getRua(endereco);
                cmdProc.Parameters["P_PREDIO"].Value = common.getPredio(endereco);
                cmdProc.Parameters["P_NIVEL"].Value = common.getNivel(endereco);
                cmdProc.Parameters["P_APTO"].Value = common.getApto(endereco);
                cmdProc.Parameters["P_PRODUTO"].Value = common.GetCode(prod);

                cmdProc.CommandType = CommandType.StoredProcedure;
                // Numeric output with precision 32 and scale 0, so only whole numbers come back.
                OleDbParameter outputParameter = new OleDbParameter("P_CALCULADO", OleDbType.Numeric, 20, ParameterDirection.Output, false, (byte)32, (byte)0, "P_CALCULADO", DataRowVersion.Current, 0);
                cmdProc.Parameters.Add(outputParameter);

                OleDbParameter outputParameter2 = new OleDbParameter("V_ERRO", OleDbType.VarChar, 260, ParameterDirection.Output, false, (byte)0, (byte)0, "V_ERRO", DataRowVersion.Current, 0);
                cmdProc.Parameters.Add(outputParameter2);

                cmdProc.CommandText = "pc_solritra_rf_mov.proc_calcula_ocupacao";

                cmdProc.ExecuteNonQuery();

                cmdProc.Dispose();
                wConnection.Close();

                // Same rule as in GravaEndPicking: trimmed non-empty text is an error, and null or
                // blank means success.
                if (!outputParameter2.Value.ToString().Trim().Equals(""))
                {
                    LOG = System.DateTime.Now.TimeOfDay.ToString();
                    LOG += " - CAD_CADP/Calcula_Ocupacao retorno erro: ";
                    LOG += outputParameter2.Value.ToString();
                    common.Log(LOG);

                    throw new Exception(outputParameter2.Value.ToString());
                }
                int retorno = 0;
                try {
                    // Convert.ToInt32 throws on DBNull and on values outside int range. The empty
                    // catch turns both cases into 0, so a returned 0 can mean a computed zero or
                    // no usable result.
                    retorno = Convert.ToInt32(outputParameter.Value);
                }
                catch {
                }
                return retorno;
            }
            catch (Exception e)
            {
                LOG = System.DateTime.Now.TimeOfDay.ToString();
                LOG += " - LOG_MOVL/Calcula_Ocupacao Exception: ";
                LOG += e.Message.ToString();
                common.Log(LOG);

                // The V_ERRO exception also passes through here, so its text is logged twice
                // before it is rethrown.
                throw e;
            }
            finally
            {
                if (wConnection != null) wConnection.Close();
            }
        }
        #endregion
        
    }
}

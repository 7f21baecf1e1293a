/*
 * Reads and updates movement activities in the database for one store and one operator. Query
 * methods build SQL text, log it through common.Log and run it with common.ExecuteDataSet.
 * Procedure methods each open their own OleDb connection and bind positional parameters, and
 * several read a v_erro output, raising an exception whenever it is not blank. The class holds no
 * state between calls. SelectMovimentos is the only method that gets an activity code from a
 * procedure; the confirm, correct, release and pallet-pickup methods take an activity or address
 * as input.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Web;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace SOLRITRA.QuaraRel.wsQuaraRel.DAL
{
    /// <summary>
    /// Every public method rewraps any failure as a plain Exception that carries only the message
    /// text, so callers see neither the original exception type nor its stack trace.
    /// </summary>
    public class Movimentacao
    {
        # region public Movimentacao()
        public Movimentacao() {}
        #endregion

        /// <summary>
        /// Doubles each single quote so a value can sit inside a quoted SQL literal: O'Brien
        /// becomes O''Brien. A null input returns null, and concatenating that null adds nothing to
        /// the SQL text.
        /// </summary>
        private static string EscapeSql(string valor)
        {
            // Only the quote character is handled, so the result is meant for use between two
            // single quotes in the SQL text, never as an unquoted number.
            return valor == null ? null : valor.Replace("'", "''");
        }

        #region MovPendente
        /// <summary>
        /// Returns the pending movement lines the operator may work on, or throws when there are
        /// none. A permission lookup runs first and decides whether lines with no operator are
        /// included.
        /// </summary>
        public DataSet MovPendente( string SystemUser,
                                    decimal Store, 
                                    bool enderecamento )
        {
            string vSql    = ""; 
            string mensagem = "";
            // Stays "N" when the permission query returns no row, which limits the result to lines
            // already assigned to this user.
            string ver_oper_pallet = "N";

            // The user name is trimmed for this lookup only; the operator comparison further down
            // pads the untrimmed SystemUser.
            vSql =        " select usr_permissao from aa1adusr";
            vSql = vSql + " where usr_usuario = '" + EscapeSql(SystemUser.Trim()) + "'";
            vSql += " and UPPER(usr_programa) = 'VGRFOPER' " ;
            vSql += " and UPPER(usr_campo) = 'TXTPERM_MOVIMENTACAO' " ;
            vSql = vSql + " AND    usr_loja = " + common.GetCode(Store);

            mensagem = System.DateTime.Now.TimeOfDay.ToString();
            mensagem += " - LOG_MOVI/MovPendente: ";
            mensagem +=   vSql.ToString();
            common.Log(mensagem, true);
            DataSet gDataSet1 = common.ExecuteDataSet(vSql);
            // Only the first row's first column is read, so if several permission rows match,
            // whichever the database returns first wins.
            if (gDataSet1.Tables[0].Rows.Count > 0)
                ver_oper_pallet = gDataSet1.Tables[0].Rows[0][0].ToString();
            
            vSql = "";

            // The emb/qtdemb columns prefer the transfer packaging and fall back to the supplier
            // packaging: with git_emb_transf 0 and git_emb_for 12, qtdemb is 12; with
            // git_emb_transf 6, it is 6.
            vSql =        " SELECT MIT_TIP_MOVIM, MIT_COD_ATIV, MIT_PALLET_EAN, GIT_COD_ITEM || GIT_DIGITO AS CODPRO, GIT_CODIGO_EAN13, GIT_DESCRICAO, MIT_QUANT_SOL, MIT_STA_MOVIM, " + 
                          " nvl(git_tpo_emb_transf, git_tpo_emb_for) emb, " +
                          " decode(git_emb_transf, 0, git_emb_for, git_emb_transf) qtdemb, " +
                          " MIT_GALPAO_ORIG, MIT_RUA_ORIG, MIT_PREDIO_ORIG, MIT_NIVEL_ORIG, MIT_APTO_ORIG, MIT_DOCA_ORIG,  " +
                          " MIT_GALPAO_DEST, MIT_RUA_DEST, MIT_PREDIO_DEST, MIT_NIVEL_DEST, MIT_APTO_DEST, MIT_DOCA_DEST, MIT_LOTE, MIT_DT_VALID as MIT_VALIDADE ";

            vSql = vSql + " FROM AG5MOVDT,AA3CITEM, ag5movcp";
            vSql = vSql + " WHERE GIT_COD_ITEM = MIT_COD_PROD ";
            vSql = vSql + " AND mov_filial   = " + common.GetCode(Store);
            // Movements whose header status is 'FC' are always left out, both here and in
            // SelectMovimentos.
            vSql = vSql + " AND mov_sta_movim not in ('FC')";
            vSql = vSql + " and   mit_filial    = mov_filial";
            vSql = vSql + " and   mit_cod_ativ  = mov_cod_ativ";

            // Addressing mode narrows the movement types to 'DR' and 'DK'; otherwise four more
            // types are allowed as well.
            if (enderecamento)
            {
                vSql = vSql + " and   MIT_TIP_MOVIM in ('DR','DK')";
            }
            else
            {
                vSql = vSql + " and   MIT_TIP_MOVIM in ('RD','RP','RR','DR','DK','CO')";
            }

            vSql = vSql + " and   mit_pallet_ean > 0";

            // mov_cod_oper is compared against the user name right-padded with spaces to 10
            // characters, so 'ANA' is matched as 'ANA' plus seven spaces. With permission "S",
            // rows whose operator is ten spaces also match.
            if (ver_oper_pallet == "S")
                vSql += " and   (mov_cod_oper = rpad('" + EscapeSql(SystemUser) + "',10,' ')  or  mov_cod_oper = rpad(' ',10,' ') )";
            else
                vSql += " and   mov_cod_oper = rpad('" + EscapeSql(SystemUser) + "',10,' ')";


            // Sorting MOV_COD_OPER descending puts rows holding a user name ahead of all-blank
            // rows, because a space sorts below letters and digits. Within each group, rows follow
            // the origin address, then the destination, lot and validity.
            vSql = vSql + " order by MOV_COD_OPER desc, MIT_GALPAO_ORIG, MIT_RUA_ORIG, MIT_PREDIO_ORIG, MIT_NIVEL_ORIG, MIT_APTO_ORIG, MIT_DOCA_ORIG,";
            vSql = vSql + " MIT_GALPAO_DEST, MIT_RUA_DEST, MIT_PREDIO_DEST, MIT_NIVEL_DEST, MIT_APTO_DEST, MIT_DOCA_DEST, MIT_LOTE, MIT_DT_VALID "; 

            mensagem = System.DateTime.Now.TimeOfDay.ToString();
            mensagem += " - LOG_MOVI/MovPendente: ";
            mensagem +=   vSql.ToString();
            common.Log(mensagem, true);
            DataSet gDataSet = common.ExecuteDataSet(vSql);
            // An empty result counts as an error here: it is logged and turned into the "Não há
            // movimentações pendentes" exception, so callers never receive an empty DataSet from
            // this method.
            if (gDataSet.Tables[0].Rows.Count == 0)
            {
                mensagem = System.DateTime.Now.TimeOfDay.ToString();
                mensagem += " - LOG_MOVI/MovPendente: ";
                mensagem += "Não ha movimentacoes pendentes - Nao ha registros";
                common.Log(mensagem);
                throw new Exception("Não há movimentações pendentes");
            }
            return gDataSet;

        }
        #endregion MovPendente

        /// <summary>
        /// Confirms a movement through proc_confirma_movimentacao with the full set of 23 inputs,
        /// including aggregation code and manufacture date. Any failure, including a non-blank
        /// v_erro, is logged with an "ERRO ***" entry and rethrown.
        /// </summary>
        public void GravaMov(decimal pStore,
                         string pSystemUser,
                         decimal pCodigoMovimentacao,
                         decimal pPaleteProduto,
                         string pOrigem,
                         decimal pDocaOrigem,
                         string pDestino,
                         decimal pDocaDestino,
                         decimal pQuantidade,
                         string pLote,
                         decimal pValidade, 
                         string pCodigoAgregacao,
                         string pDataFabricacao)
        {

            // The start entry records every argument in order, separated by "; ", before any
            // database work, so a failed call can be matched to its inputs.
            common.WriteSystemLog("Movimentacao",
                           "GravaMov",
                           "GravaMov",
                            "INICIO: " + pStore + "; " + pSystemUser + "; " + pCodigoMovimentacao + "; " + pPaleteProduto + "; " + pOrigem + "; " +
                                          pDocaOrigem + "; " + pDestino + "; " + pDocaDestino + "; " + pQuantidade + "; " + pLote + "; " + 
                                          pValidade + "; " + pCodigoAgregacao + "; " + pDataFabricacao + ";");
                         
                         
       
            OleDbConnection DbConn = null;
            try
            {
                // Opened before the parameters are bound; the finally block closes it even if
                // binding or execution throws.
                DbConn = new OleDbConnection(common.ConnectionString());
                OleDbCommand DbCmd = new OleDbCommand();
                DbConn.Open();
                DbCmd.Connection = DbConn;
          
                // The OleDb provider binds stored-procedure parameters by position, not by name,
                // so the order of these Add calls must match the procedure's argument list.
                // Inserting, removing or reordering one shifts every later value.
                DbCmd.Parameters.Add("p_filial", OleDbType.Numeric);
                DbCmd.Parameters.Add("p_usuario", OleDbType.VarChar);
                DbCmd.Parameters.Add("p_atividade", OleDbType.Numeric);
                DbCmd.Parameters.Add("p_paleteProd", OleDbType.Numeric);                
                DbCmd.Parameters.Add("p_galpao_org", OleDbType.Numeric);
                DbCmd.Parameters.Add("p_rua_org", OleDbType.Numeric);
                DbCmd.Parameters.Add("p_predio_org", OleDbType.Numeric);
                DbCmd.Parameters.Add("p_nivel_org", OleDbType.Numeric);
                DbCmd.Parameters.Add("p_apto_org", OleDbType.Numeric);
                DbCmd.Parameters.Add("p_doca_org", OleDbType.Numeric);
                DbCmd.Parameters.Add("p_galpao_dst", OleDbType.Numeric);
                DbCmd.Parameters.Add("p_rua_dst", OleDbType.Numeric);
                DbCmd.Parameters.Add("p_predio_dst", OleDbType.Numeric);
                DbCmd.Parameters.Add("p_nivel_dstt", OleDbType.Numeric);
                DbCmd.Parameters.Add("p_apto_dst", OleDbType.Numeric);
                DbCmd.Parameters.Add("p_doca_dst", OleDbType.Numeric);
                DbCmd.Parameters.Add("p_codlote", OleDbType.VarChar);
                DbCmd.Parameters.Add("p_quantidade", OleDbType.Numeric);
                DbCmd.Parameters.Add("p_quantidadeun", OleDbType.Numeric);
                DbCmd.Parameters.Add("p_produto", OleDbType.Numeric);
                DbCmd.Parameters.Add("p_validade", OleDbType.Numeric);
                DbCmd.Parameters.Add("p_COD_AGR", OleDbType.VarChar);
                DbCmd.Parameters.Add("p_DT_FAB", OleDbType.Numeric);

                DbCmd.Parameters["p_filial"].Value = common.GetCode(pStore);
                DbCmd.Parameters["p_usuario"].Value = pSystemUser;
                DbCmd.Parameters["p_atividade"].Value = pCodigoMovimentacao;        
                DbCmd.Parameters["p_paleteProd"].Value = pPaleteProduto;                
                // The origin and destination address strings are each split through the
                // common.get* helpers into galpao, rua, predio, nivel and apto parts; the dock
                // numbers are passed separately.
                DbCmd.Parameters["p_galpao_org"].Value = common.getGalpao(pOrigem);
                DbCmd.Parameters["p_rua_org"].Value = common.getRua(pOrigem);
                DbCmd.Parameters["p_predio_org"].Value = common.getPredio(pOrigem);
                DbCmd.Parameters["p_nivel_org"].Value = common.getNivel(pOrigem);
                DbCmd.Parameters["p_apto_org"].Value = common.getApto(pOrigem);
                DbCmd.Parameters["p_doca_org"].Value = pDocaOrigem;
                DbCmd.Parameters["p_galpao_dst"].Value = common.getGalpao(pDestino);
                DbCmd.Parameters["p_rua_dst"].Value = common.getRua(pDestino);
                DbCmd.Parameters["p_predio_dst"].Value = common.getPredio(pDestino);
                DbCmd.Parameters["p_nivel_dstt"].Value = common.getNivel(pDestino);
                DbCmd.Parameters["p_apto_dst"].Value = common.getApto(pDestino);
                DbCmd.Parameters["p_doca_dst"].Value = pDocaDestino;
                DbCmd.Parameters["p_codlote"].Value = pLote;
                DbCmd.Parameters["p_quantidade"].Value = pQuantidade;
                // These three inputs are sent as fixed zeros whatever the caller passes.
                DbCmd.Parameters["p_quantidadeun"].Value = 0;
                DbCmd.Parameters["p_produto"].Value = 0;
                DbCmd.Parameters["p_validade"].Value = 0; 
                DbCmd.Parameters["p_COD_AGR"].Value = pCodigoAgregacao;
                // The manufacture date goes through common.FormataDataSOLRITRA7 and then
                // Convert.ToInt32. If that result is not a valid integer, a FormatException is
                // raised before the procedure runs and reaches the catch below.
                DbCmd.Parameters["p_DT_FAB"].Value = Convert.ToInt32(common.FormataDataSOLRITRA7(pDataFabricacao));

                DbCmd.CommandType = CommandType.StoredProcedure;

                // Added after the 23 inputs, so it takes the last position in the procedure's
                // argument list. Size 260 is the maximum length of the error text read back.
                OleDbParameter outPutParameter = new OleDbParameter("v_erro",
                    System.Data.OleDb.OleDbType.VarChar, 260, ParameterDirection.Output, false, 0, 0, "v_erro", DataRowVersion.Current, 0);
                DbCmd.Parameters.Add(outPutParameter);
                 
                DbCmd.CommandText = "pc_solritra_rf_mov.proc_confirma_movimentacao";
                // The affected-row count is kept only for the log entry below; success or failure
                // is judged by v_erro alone.
                int retValue = DbCmd.ExecuteNonQuery();
                 
                // The output value stays readable after Close, because ExecuteNonQuery already
                // filled it in.
                DbCmd.Dispose();
                DbConn.Close();

                common.WriteSystemLog("Movimentacao",
                           "GravaMov",
                           "WARNING ***",
                            "PC_SOLRITRA_RF_MOV.PROC_CONFIRMA_MOVIMENTACAO: " + retValue + ";");

                // A database null comes back as DBNull, whose ToString is empty, so a null v_erro
                // counts as success just as a blank one does.
                if (!outPutParameter.Value.ToString().Trim().Equals(""))
                {
                    common.WriteSystemLog("Movimentacao",
                        "GravaMov",
                        "WARNING ***",
                         outPutParameter.Value.ToString() + ";");

                    // Thrown inside the try, so this message is logged twice: once here as
                    // "WARNING ***" and again by the catch as "ERRO ***".
                    throw new Exception(outPutParameter.Value.ToString());
                }
            }
            catch (Exception erro)
            {
                common.WriteSystemLog("Movimentacao",
                           "GravaMov",
                           "ERRO ***",
                            erro.Message.ToString()+";");

                throw new Exception(erro.Message);                
            }
            finally
            {
                // Closing a connection that is already closed does nothing, so this is harmless on
                // the success path, where Close has already run.
                if (DbConn != null) DbConn.Close();
            }
        }

        #region SelectMovimentos
        /// <summary>
        /// Starts or resumes an activity and returns its lines. It resolves a product EAN to an
        /// item code when needed, calls proc_inicia_movimentacao to get the activity code, and then
        /// queries that activity's lines.
        /// </summary>
        public DataSet SelectMovimentos( string SystemUser,
                                         decimal Store,
                                         decimal Produto_ou_Pallet,
                                         bool Tipo_Pallet,
                                         decimal Atividade_Escolhida,
                                         bool enderecamento,
                                         string tipoMov)
        {
            DataSet ds;
            decimal produto = 0;
            string vSql = "";
            string mensagem = "";
            OleDbConnection DbConn = null;
            try
            {
                // When Tipo_Pallet is false, the value is treated as an EAN and looked up in
                // aa3ccean. A zero skips the lookup, and the zero then goes to the procedure
                // unchanged.
                if (!Tipo_Pallet)  //procura o codigo do produto
                {
                    if (Produto_ou_Pallet != 0)
                    {
                        vSql += " select ean_cod_pro_alt AS cod_item from aa3ccean ";
                        // The decimal is placed into the SQL text as a bare number, so it needs no
                        // quoting.
                        vSql = vSql + " where ean_cod_ean = " + Produto_ou_Pallet;

                        mensagem = System.DateTime.Now.TimeOfDay.ToString();
                        mensagem += " - LOG_MOVI/SelectMovimentos Consulta Produto: ";
                        mensagem += vSql.ToString();
                        common.Log(mensagem, true);
                        ds = common.ExecuteDataSet(vSql);

                        // An EAN with no row raises "Produto não cadastrado" before any procedure
                        // is called.
                        if (ds.Tables[0].Rows.Count == 0)
                        {
                            mensagem = System.DateTime.Now.TimeOfDay.ToString();
                            mensagem += " - LOG_MOVI/SelectMovimentos: ";
                            mensagem += "Produto não cadastrado - nao encontrou registros";
                            common.Log(mensagem);
                            throw new Exception("Produto não cadastrado");
                        }

                        // The alternate product code is read as text, converted to decimal and
                        // passed through common.GetCode. A non-numeric value fails in
                        // Convert.ToDecimal and goes to the catch.
                        produto = common.GetCode(Convert.ToDecimal(ds.Tables[0].Rows[0][0].ToString()));
                    }
                }          
            // Created here but opened only just before ExecuteNonQuery, so a failure while binding
            // never leaves an open connection.
            OleDbCommand DbCmd = new OleDbCommand();
            DbConn = new OleDbConnection(common.ConnectionString());

            DbCmd.Connection = DbConn;

            // Bound by position: the six inputs come in this order, followed by the two outputs
            // added further down.
            DbCmd.Parameters.Add("p_filial", OleDbType.Numeric);
            DbCmd.Parameters.Add("p_usuario", OleDbType.VarChar);
            DbCmd.Parameters.Add("p_paleteProd", OleDbType.Numeric);
            DbCmd.Parameters.Add("p_atividadeIn", OleDbType.Numeric);
            DbCmd.Parameters.Add("p_Modulo", OleDbType.VarChar);
            DbCmd.Parameters.Add("p_tipoMovim", OleDbType.VarChar);

            mensagem = System.DateTime.Now.TimeOfDay.ToString();
            mensagem += " - LOG_MOVI/SelectMovimentos: ";
            mensagem = mensagem + "Loja: " + common.GetCode(Store).ToString() + ", ";
            mensagem = mensagem + "Usuario: " + SystemUser.ToString() + ", ";

            DbCmd.Parameters["p_filial"].Value = common.GetCode(Store);
            DbCmd.Parameters["p_usuario"].Value = SystemUser;

            // A resolved item code takes priority; otherwise the raw argument, a pallet number or
            // a zero, is sent in the same p_paleteProd slot.
            if (produto != 0)
            {
                DbCmd.Parameters["p_paleteProd"].Value = produto;    
                mensagem = mensagem + "Produto: " + produto.ToString() + ", ";
            }
            else
            {
                DbCmd.Parameters["p_paleteProd"].Value = Produto_ou_Pallet;  
                mensagem = mensagem + "Pallet: " + Produto_ou_Pallet.ToString() + ", ";
            }
            DbCmd.Parameters["p_atividadeIn"].Value = Atividade_Escolhida;
            mensagem = mensagem + "Atividade: " + Atividade_Escolhida.ToString() + ", ";

            // The module flag is a single character: 'E' in addressing mode and 'M' otherwise.
            if (enderecamento)
            {
                DbCmd.Parameters["p_Modulo"].Value = 'E';
                mensagem += "Modulo: E, ";
            }
            else
            {
                DbCmd.Parameters["p_Modulo"].Value = 'M';
                mensagem += "Modulo: M, ";
            }

            DbCmd.Parameters["p_tipoMovim"].Value = tipoMov;

            mensagem = mensagem + "Tipo Mov: " + tipoMov;

            common.Log(mensagem);

            DbCmd.CommandType = CommandType.StoredProcedure;

            // p_atividadeOut returns the activity code that the second query filters on; it must
            // stay ahead of v_erro to keep positional binding correct.
            OleDbParameter outPutParameterAtivi = new OleDbParameter("p_atividadeOut",
                OleDbType.Numeric, 10, ParameterDirection.Output, false, 10, 0, "p_atividadeOut", DataRowVersion.Current, 0);
            DbCmd.Parameters.Add(outPutParameterAtivi);

            OleDbParameter outPutParameterErro = new OleDbParameter("v_erro",
                System.Data.OleDb.OleDbType.VarChar, 260, ParameterDirection.Output, false, 0, 0, "v_erro", DataRowVersion.Current, 0);
            DbCmd.Parameters.Add(outPutParameterErro);

            DbCmd.CommandText = "pc_solritra_rf_mov.proc_inicia_movimentacao";

            DbConn.Open();
            DbCmd.ExecuteNonQuery();
            DbCmd.Dispose();
            DbConn.Close();

            // The two procedure outputs are gathered only so they can be written to one log line
            // together.
            object[] retvalues = new object[3];
            retvalues[0] = outPutParameterAtivi.Value;
            retvalues[1] = outPutParameterErro.Value;

            mensagem = System.DateTime.Now.TimeOfDay.ToString();
            mensagem += " - LOG_MOVI/SelectMovimentos retorno: ";
            mensagem = mensagem + "Ret_0: " + retvalues[0].ToString() + ", ";
            mensagem = mensagem + "Ret_1: " + retvalues[1].ToString();

            common.Log(mensagem);

            // A non-blank error from the procedure stops the method before the line query runs, so
            // no result is returned for a failed start.
            if (!outPutParameterErro.Value.ToString().Trim().Equals(""))
            {
                mensagem = System.DateTime.Now.TimeOfDay.ToString();
                mensagem += " - LOG_MOVI/SelectMovimentos retorno erro: ";
                mensagem +=   outPutParameterErro.Value.ToString();
                common.Log(mensagem);

                throw new Exception(outPutParameterErro.Value.ToString());            
            }

            vSql = "";
            
            vSql = " SELECT MIT_TIP_MOVIM, MIT_COD_ATIV, MIT_PALLET_EAN"
                 + ", GIT_COD_ITEM || GIT_DIGITO AS CODPRO, GIT_CODIGO_EAN13, GIT_DESCRICAO"
                 +", MIT_QUANT_SOL, MIT_STA_MOVIM, ";

            // For movement type "RP" only the supplier packaging is shown, defaulting to ' ' and
            // 0. Other types use the same transfer-first fallback as MovPendente.
            if (tipoMov.Equals("RP"))
            {
                vSql +=  " nvl(git_tpo_emb_for, ' ') emb, " +
                          " nvl(git_emb_for, 0) qtdemb, ";                
            }
            else
            {
                vSql +=  " nvl(git_tpo_emb_transf, git_tpo_emb_for) emb, " +
                          " decode(git_emb_transf, 0, git_emb_for, git_emb_transf) qtdemb, ";                
            }

            vSql +=  " MIT_GALPAO_ORIG, MIT_RUA_ORIG, MIT_PREDIO_ORIG, MIT_NIVEL_ORIG, MIT_APTO_ORIG, MIT_DOCA_ORIG,  " +
                          " MIT_GALPAO_DEST, MIT_RUA_DEST, MIT_PREDIO_DEST, MIT_NIVEL_DEST, MIT_APTO_DEST, MIT_DOCA_DEST, MIT_LOTE, MIT_DT_VALID as MIT_VALIDADE  ";

            vSql = vSql + " FROM AG5MOVDT,AA3CITEM, ag5movcp";
            vSql = vSql + " WHERE GIT_COD_ITEM = MIT_COD_PROD ";
            vSql = vSql + " AND mov_filial   = " + common.GetCode(Store);
            // The activity code from the procedure is placed into the SQL text through ToString.
            // Because a DBNull output renders as empty, a missing code would leave this clause
            // with nothing after the equals sign.
            vSql = vSql + " AND mov_cod_ativ = " + retvalues[0].ToString();
            vSql = vSql + " and   mit_filial    = mov_filial";
            vSql = vSql + " and   mit_cod_ativ  = mov_cod_ativ";
            vSql = vSql + " and   mov_sta_movim  <> 'FC'";
            vSql = vSql + " ORDER BY MIT_GALPAO_ORIG, MIT_RUA_ORIG, MIT_PREDIO_ORIG, MIT_NIVEL_ORIG, MIT_APTO_ORIG, MIT_DOCA_ORIG,  ";
            vSql = vSql + " MIT_GALPAO_DEST, MIT_RUA_DEST, MIT_PREDIO_DEST, MIT_NIVEL_DEST, MIT_APTO_DEST, MIT_DOCA_DEST, MIT_LOTE, MIT_DT_VALID "; 

            mensagem = System.DateTime.Now.TimeOfDay.ToString();
            mensagem += " - LOG_MOVI/SelectMovimentos Select2: ";
            mensagem +=   vSql.ToString();
            common.Log(mensagem, true);
            ds = common.ExecuteDataSet(vSql);
            

            // An activity with no remaining non-'FC' lines is reported with the same "Não há
            // movimentações pendentes" message that MovPendente uses.
            if (ds.Tables[0].Rows.Count == 0)
            {
                mensagem = System.DateTime.Now.TimeOfDay.ToString();
                mensagem += " - LOG_MOVI/SelectMovimentos retorno erro2: ";
                mensagem += "Não há movimentações pendentes - não encontrou registros";
                common.Log(mensagem);

                throw new Exception("Não há movimentações pendentes");
            }
                
            return ds;
            }
            catch(Exception erro)
            {
                // Every failure above, including the exceptions this method raises itself, passes
                // through here once, is logged under "Excessao" and is rethrown with its message
                // only.
                mensagem = System.DateTime.Now.TimeOfDay.ToString();
                mensagem += " - LOG_MOVI/SelectMovimentos Excessao: ";
                mensagem += erro.Message.ToString();
                common.Log(mensagem);

                throw new Exception(erro.Message);                            
            }                     
            finally
            {
                if (DbConn != null) DbConn.Close();
            }
        }
        #endregion // SelectMovimentos

        #region Corrige_Endereco
        /// <summary>
        /// Checks for a conflicting reservation, then sends an address correction for a product to
        /// proc_corrige_endereco, raising an exception when the check finds a conflict or the
        /// procedure returns error text.
        /// </summary>
        public void Corrige_Endereco(   decimal Store, 
                                        string SystemUser, 
                                        decimal Produto, 
                                        string Endereco, 
                                        int Tipo, 
                                        decimal Qtde, 
                                        decimal Validade, 
                                        decimal Patele)
        {
            string vSql    = ""; 
            string mensagem = "";

            OleDbConnection DbConn = null;
            try
            {

            // The reservation check runs only when a positive quantity is reported and Tipo is 1;
            // every other combination goes straight to the procedure.
            if ((Qtde > 0) && (Tipo == 1))
            {
                vSql =               " SELECT ees_galpao ||'.'|| to_char(ees_rua,'fm000') ||'.'|| ";
                vSql = vSql +        "        to_char(ees_nro,'fm000') ||'.'|| ";
                vSql = vSql +        "        substr(to_char(ees_apt,'fm000'),1,2) ||'-'|| ";
                vSql = vSql +        "        substr(to_char(ees_apt,'fm000'),3,1) as endereco ";
                vSql = vSql + " from   AG3CEEST ";
                // Store and Produto are used in this query exactly as received, whereas the
                // procedure call below passes both through common.GetCode.
                vSql = vSql + " where  ees_deposito        = "+Store; ;
                vSql = vSql + " and    ees_cod_entidade    = "+Store; ;
                vSql = vSql + " and    ees_prod_rese       = "+Produto+"";
                vSql = vSql + " and    ees_tipo_endereco_1 = 1 ";
                vSql = vSql +         " and    ees_galpao ||'.'|| to_char(ees_rua,'fm000') ||'.'|| ";
                vSql = vSql +         " to_char(ees_nro,'fm000') ||'.'|| substr(to_char(ees_apt,'fm000'),1,2) ||'-'|| ";
                // The check looks for rows reserved for this product whose address differs from
                // the one being confirmed. Any such row blocks the correction, and the first one
                // found is named in the message.
                vSql = vSql + " substr(to_char(ees_apt,'fm000'),3,1) <> '" + EscapeSql(Endereco.ToString().Trim())+"'";

                mensagem = System.DateTime.Now.TimeOfDay.ToString();
                mensagem += " - LOG_MOVI/SelectMovimentos Validação: ";
                mensagem +=   vSql.ToString();
                common.Log(mensagem, true);
                DataSet ds = common.ExecuteDataSet(vSql);

                mensagem = System.DateTime.Now.TimeOfDay.ToString();
                mensagem += " - LOG_MOVI/SelectMovimentos Retorno: ";
                mensagem += ds.Tables[0].Rows.Count.ToString();
                common.Log(mensagem, true);

                if (ds.Tables[0].Rows.Count > 0)
                    throw new Exception("Produto Reservado no endereço "+ds.Tables[0].Rows[0]["endereco"].ToString()+". Dados não podem ser confirmados.");
                    
            }

            // Opened only after the check passes, so a blocked correction never opens this
            // connection.
            DbConn = new OleDbConnection(common.ConnectionString());
            OleDbCommand DbCmd = new OleDbCommand();           
            DbConn.Open();
            DbCmd.Connection = DbConn;

            DbCmd.CommandType = CommandType.StoredProcedure;

            DbCmd.Parameters.Add("p_filial", OleDbType.Numeric);
            DbCmd.Parameters.Add("p_usuario", OleDbType.VarChar);
            DbCmd.Parameters.Add("p_produto", OleDbType.Numeric);
            DbCmd.Parameters.Add("p_galpao", OleDbType.Numeric);
            DbCmd.Parameters.Add("p_rua", OleDbType.Numeric);
            DbCmd.Parameters.Add("p_predio", OleDbType.Numeric);
            // There is no separate level input: p_apto carries level and apartment joined
            // together, as bound below.
            DbCmd.Parameters.Add("p_apto", OleDbType.Numeric);
            DbCmd.Parameters.Add("p_qtdeUN", OleDbType.Numeric);
            DbCmd.Parameters.Add("p_valid", OleDbType.Numeric);
            DbCmd.Parameters.Add("p_palete", OleDbType.Numeric);

            mensagem = System.DateTime.Now.TimeOfDay.ToString();
            mensagem += " - LOG_MOVI/Corrige_Endereco: ";
            mensagem = mensagem + common.GetCode(Store).ToString() + ", ";
            mensagem = mensagem + SystemUser.ToString() + ", ";        
            mensagem = mensagem + common.GetCode(Produto).ToString() + ", ";            
            mensagem = mensagem + common.getGalpao(Endereco).ToString() + ", ";
            mensagem = mensagem + common.getRua(Endereco).ToString() + ", ";
            mensagem = mensagem + common.getPredio(Endereco).ToString() + ", ";
            mensagem = mensagem + common.getNivel(Endereco).ToString() + common.getApto(Endereco).ToString() + ", ";            
            mensagem = mensagem + Qtde.ToString() + ", ";
            mensagem = mensagem + Validade.ToString() + ", ";
            mensagem = mensagem + Patele.ToString();

            common.Log(mensagem);

            DbCmd.Parameters["p_filial"].Value = common.GetCode(Store);
            DbCmd.Parameters["p_usuario"].Value = SystemUser;        
            DbCmd.Parameters["p_produto"].Value = common.GetCode(Produto);        
            DbCmd.Parameters["p_galpao"].Value = common.getGalpao(Endereco);
            DbCmd.Parameters["p_rua"].Value = common.getRua(Endereco);
            DbCmd.Parameters["p_predio"].Value = common.getPredio(Endereco);
            // The level and apartment parts are joined as text before binding. If they came back
            // as 3 and 4, the procedure would receive 34, which matches the 034 form that the
            // check query splits into 03 and 4.
            DbCmd.Parameters["p_apto"].Value = common.getNivel(Endereco).ToString() + common.getApto(Endereco).ToString();            
            DbCmd.Parameters["p_qtdeUN"].Value = Qtde;
            DbCmd.Parameters["p_valid"].Value = Validade; 
            DbCmd.Parameters["p_palete"].Value = Patele;

            DbCmd.CommandType = CommandType.StoredProcedure;

            OleDbParameter outPutParameter = new OleDbParameter("v_erro",
            System.Data.OleDb.OleDbType.VarChar, 260, ParameterDirection.Output, false, 30, 0, "v_erro", DataRowVersion.Current, 0);
            DbCmd.Parameters.Add(outPutParameter);
             
            DbCmd.CommandText = "pc_solritra_rf_mov.proc_corrige_endereco";
            DbCmd.ExecuteNonQuery();

            DbCmd.Dispose();
            DbConn.Close();

            // As in the other confirm calls, a blank or null v_erro means success; any text is
            // raised as the exception message and then logged by the catch.
            if (!outPutParameter.Value.ToString().Trim().Equals(""))
            {
                throw new Exception(outPutParameter.Value.ToString());
            }
            }
            catch(Exception erro)
            {
                mensagem = System.DateTime.Now.TimeOfDay.ToString();
                mensagem += " - LOG_MOVI/Corrige_Endereco erro: ";
                mensagem +=   erro.Message.ToString();
                common.Log(mensagem);

                throw new Exception(erro.Message);               
            }
            finally
            {
                if (DbConn != null) DbConn.Close();
            }
        }
        #endregion
	
	/// <summary>
	/// Releases an activity through PROC_DESALOCA_TAREFA. The procedure has no error output, so
	/// only database exceptions report a failure.
	/// </summary>
	public void DesalocaTarefa(string SystemUser, 
                               decimal Store, 
                               decimal Atividade_Escolhida)
    {
        string mensagem = "";

        try
        {
            // Constructed and opened outside the inner try, so a failed Open goes straight to the
            // outer catch with nothing to close. Once it is open, the inner finally always
            // disposes the command and closes the connection.
            OleDbConnection DbConn = new OleDbConnection(common.ConnectionString());
            OleDbCommand DbCmd = new OleDbCommand();
            DbConn.Open();
            try
            {

            DbCmd.Connection = DbConn;

            DbCmd.CommandType = CommandType.StoredProcedure;

            DbCmd.Parameters.Add("p_filial", OleDbType.Numeric);
            DbCmd.Parameters.Add("p_usuario", OleDbType.VarChar);
            DbCmd.Parameters.Add("p_atividade", OleDbType.Numeric);

            mensagem = System.DateTime.Now.TimeOfDay.ToString();
            mensagem += " - LOG_MOVI/DesalocaTarefa: ";
            mensagem = mensagem + common.GetCode(Store).ToString() + ", ";
            mensagem = mensagem + SystemUser.ToString() + ", ";        
            mensagem +=   Atividade_Escolhida.ToString();

            common.Log(mensagem);

            DbCmd.Parameters["p_filial"].Value = common.GetCode(Store);
       
            DbCmd.Parameters["p_usuario"].Value = SystemUser;
        
            DbCmd.Parameters["p_atividade"].Value = Atividade_Escolhida;
            DbCmd.CommandType = CommandType.StoredProcedure;
            // Calls the same procedure as DesalocaAtividade, whose text differs only in letter
            // case; the two methods differ only in their log tags.
            DbCmd.CommandText = "pc_solritra_rf_mov.PROC_DESALOCA_TAREFA";

            DbCmd.ExecuteNonQuery();
            }
            finally
            {
            DbCmd.Dispose();
            DbConn.Close();
            }
        }
        catch(Exception erro)
            {
                mensagem = System.DateTime.Now.TimeOfDay.ToString();
                mensagem += " - LOG_MOVI/DesalocaTarefa erro: ";
                mensagem +=   erro.Message.ToString();
                common.Log(mensagem);

                throw new Exception(erro.Message);               
            }
    }

        #region DesalocaAtividade
        /// <summary>
        /// Releases an activity given its code through proc_desaloca_tarefa, with the same nested
        /// try/finally and no v_erro output as DesalocaTarefa.
        /// </summary>
        public void DesalocaAtividade(string SystemUser, 
                                      decimal Store, 
                                      decimal CodMov)
        {
            string mensagem = "";

            try
            {
                OleDbConnection DbConn = new OleDbConnection(common.ConnectionString());
                OleDbCommand DbCmd = new OleDbCommand();
                DbConn.Open();
                try
                {

                DbCmd.Connection = DbConn;

                DbCmd.CommandType = CommandType.StoredProcedure;

                DbCmd.Parameters.Add("p_filial", OleDbType.Numeric);
                DbCmd.Parameters.Add("p_usuario", OleDbType.VarChar);
                DbCmd.Parameters.Add("p_atividade", OleDbType.Numeric);

                mensagem = System.DateTime.Now.TimeOfDay.ToString();
                mensagem += " - LOG_MOVI/DesalocaAtividade: ";
                mensagem = mensagem + common.GetCode(Store).ToString() + ", ";
                mensagem = mensagem + SystemUser.ToString() + ", ";        
                mensagem = mensagem + CodMov.ToString() + ", ";

                common.Log(mensagem);

                DbCmd.Parameters["p_filial"].Value = common.GetCode(Store);
        
                DbCmd.Parameters["p_usuario"].Value = SystemUser;
        
                // CodMov goes into the activity slot unchanged, while the store goes through
                // common.GetCode.
                DbCmd.Parameters["p_atividade"].Value = CodMov;  


                DbCmd.CommandType = CommandType.StoredProcedure;
                DbCmd.CommandText = "pc_solritra_rf_mov.proc_desaloca_tarefa";

                DbCmd.ExecuteNonQuery();

                }
                finally
                {
                DbCmd.Dispose();
                DbConn.Close();
                }
            }
            catch (Exception erro)
            {
                mensagem = System.DateTime.Now.TimeOfDay.ToString();
                mensagem += " - LOG_MOVI/DesalocaAtividade erro: ";
                mensagem +=   erro.Message.ToString();
                common.Log(mensagem);

                throw new Exception(erro.Message);
            }
        }
        #endregion

        #region ListaMovimentacoes
        /// <summary>
        /// Lists activity codes and their origin addresses for one movement type, covering
        /// activities assigned to this user and activities with no operator.
        /// </summary>
        public DataSet ListaMovimentacoes(string SystemUser, decimal Store, string tipoMovimentacao)
        {
            string vSql    = "";
            string mensagem = "";

            try
            {
                // For type 'RE' the address stops at galpao.rua.predio, such as 1.005.012. Other
                // types add nivel with two digits and apto with one, such as 1.005.012.02.3.
                vSql =  "SELECT mov_cod_ativ as ATIVIDADE,"+
                        "decode(mit_tip_movim, 'RE', mit_galpao_orig||'.'||to_char(mit_rua_orig,'fm000')||'.'||to_char(mit_predio_orig,'fm000'),"+
                        "mit_galpao_orig||'.'||to_char(mit_rua_orig,'fm000')||'.'||to_char(mit_predio_orig,'fm000')||'.'||to_char(mit_nivel_orig,'fm00')||'.'||to_char(mit_apto_orig,'fm0')) as ENDEREÇO " +
                        "FROM ag5movcp, ag5movdt "+
                        "WHERE mov_filial = " + common.GetCode(Store) +
                        " AND mov_sta_movim != 'FC' AND (rTrim(ltrim(mov_cod_oper)) = '" + EscapeSql(SystemUser) + "' OR rtrim(ltrim(mov_cod_oper)) is null) " +
                        "AND mit_tip_movim = '"+EscapeSql(tipoMovimentacao)+"' AND " +
                        "ag5movcp.mov_cod_ativ = ag5movdt.mit_cod_ativ ORDER BY mit_galpao_orig, mit_rua_orig, mit_predio_orig";
                       

                mensagem = System.DateTime.Now.TimeOfDay.ToString();
                mensagem += " - LOG_MOVI/ListaMovimentacoes : ";
                mensagem += vSql.ToString();

                common.Log(mensagem, true);

                // Unlike MovPendente, an empty result is returned as an empty DataSet instead of
                // raising an exception.
                DataSet ds = common.ExecuteDataSet(vSql);
                return ds;
            }
            catch (Exception ex)
            {
                // Failures are not logged here; only the message reaches the caller.
                throw new Exception(ex.Message);
            }
        }
        #endregion ListaMovimentacoes

        #region BuscaAtividade
        /// <summary>
        /// Returns the detail lines of one activity for display: item, packaging, requested
        /// quantity, origin and destination addresses, lot and validity. Only activities assigned
        /// to this user or to nobody are included.
        /// </summary>
        public DataSet BuscaAtividade(string SystemUser, decimal codAtiv, string tipoMovimentacao)
        {
            string vSql = "";
            string mensagem = "";

            try
            {
                // The store is not part of this query; lines are found by activity code alone.
                vSql = "SELECT mov_cod_ativ,mit_pallet_ean,"+
                       "decode(mit_tip_movim, 'RE', mit_galpao_orig||'.'||to_char(mit_rua_orig,'fm000')||'.'||to_char(mit_predio_orig,'fm000'),"+
                       "mit_galpao_orig||'.'||to_char(mit_rua_orig,'fm000')||'.'||to_char(mit_predio_orig,'fm000')"+
                       "||'.'||to_char(mit_nivel_orig,'fm00')||'.'||to_char(mit_apto_orig,'fm0')) as mit_end_origem,"+
                       "mit_galpao_dest||'.'||to_char(mit_rua_dest,'fm000')||'.'||to_char(mit_predio_dest,'fm000')"+
                       "||'.'||to_char(mit_nivel_dest,'fm00')||'.'||to_char(mit_apto_dest,'fm0') as mit_end_destino,"+
                       "git_cod_item,git_codigo_ean13,git_descricao,git_tpo_emb_transf||git_emb_transf as git_emb_transf,"+
                       "mit_quant_sol as mit_emb_sol,mit_doca_dest,nvl(mit_lote,' ') as mit_lote,"+
                       "nvl(to_Char(SOLRITRATo_Date(mit_dt_valid),'DD/MM/YY'),' ') as mit_dt_valid " +
                       "FROM ag5movcp, ag5movdt, aa3citem "+
                       "WHERE mit_cod_prod = git_cod_item AND mov_cod_ativ = mit_cod_ativ AND mit_cod_ativ="+codAtiv + 
                       " AND (rTrim(ltrim(mov_cod_oper)) = '" + EscapeSql(SystemUser) + "' OR rtrim(ltrim(mov_cod_oper)) is null)";

                mensagem = System.DateTime.Now.TimeOfDay.ToString();
                mensagem += " - LOG_MOVI/BuscaAtividade : ";
                mensagem += vSql.ToString();

                common.Log(mensagem, true);

                DataSet ds = common.ExecuteDataSet(vSql);
                return ds;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        #endregion BuscaAtividade

        #region SalvaMovimentacao
        /// <summary>
        /// Confirms a movement through the same proc_confirma_movimentacao as GravaMov, but binds
        /// only the first 20 inputs, without validity, aggregation code or manufacture date,
        /// followed by v_erro.
        /// </summary>
        public void SalvaMovimentacao(decimal Store, string SystemUser, decimal CodMov,
                                      decimal Pallet_Prod, string Origem, decimal DocaOrigem,
                                      string Destino, decimal DocaDestino, decimal Qtde,
                                      string Lote)
        {
            
            string mensagem = "";

            OleDbConnection DbConn = null;
            try
            {
                DbConn = new OleDbConnection(common.ConnectionString());
                OleDbCommand DbCmd = new OleDbCommand();
                DbConn.Open();

                DbCmd.Connection = DbConn;

                DbCmd.CommandType = CommandType.StoredProcedure;

                // Positional binding: these 20 inputs must line up with the procedure's leading
                // arguments, and v_erro comes right after p_produto.
                DbCmd.Parameters.Add("p_filial"      , OleDbType.Numeric);
                DbCmd.Parameters.Add("p_usuario"     , OleDbType.VarChar);
                DbCmd.Parameters.Add("p_atividade"   , OleDbType.Numeric);
                DbCmd.Parameters.Add("p_paleteProd"  , OleDbType.Numeric);
                DbCmd.Parameters.Add("p_galpao_org"  , OleDbType.Numeric);
                DbCmd.Parameters.Add("p_rua_org"     , OleDbType.Numeric);
                DbCmd.Parameters.Add("p_predio_org"  , OleDbType.Numeric);
                DbCmd.Parameters.Add("p_nivel_org"   , OleDbType.Numeric);
                DbCmd.Parameters.Add("p_apto_org"    , OleDbType.Numeric);
                DbCmd.Parameters.Add("p_doca_org"    , OleDbType.Numeric);
                DbCmd.Parameters.Add("p_galpao_dst"  , OleDbType.Numeric);
                DbCmd.Parameters.Add("p_rua_dst"     , OleDbType.Numeric);
                DbCmd.Parameters.Add("p_predio_dst"  , OleDbType.Numeric);
                DbCmd.Parameters.Add("p_nivel_dstt"  , OleDbType.Numeric);
                DbCmd.Parameters.Add("p_apto_dst"    , OleDbType.Numeric);
                DbCmd.Parameters.Add("p_doca_dst"    , OleDbType.Numeric);
                DbCmd.Parameters.Add("p_codlote"     , OleDbType.VarChar);
                DbCmd.Parameters.Add("p_quantidade"  , OleDbType.Numeric);
                DbCmd.Parameters.Add("p_quantidadeun", OleDbType.Numeric);
                DbCmd.Parameters.Add("p_produto"     , OleDbType.Numeric);

                mensagem = System.DateTime.Now.TimeOfDay.ToString();
                // Entries from this method carry the "GravaMov" tag, so they share that tag with
                // GravaMov's own entries.
                mensagem += " - LOG_MOVI/GravaMov: ";
                mensagem = mensagem + common.GetCode(Store).ToString() + ", ";
                mensagem = mensagem + SystemUser.ToString() + ", ";        
                mensagem = mensagem + CodMov.ToString() + ", ";        
                mensagem = mensagem + Pallet_Prod.ToString() + ", ";        
                // Origem, Destino and Lote are converted with ToString for the log, so a null in
                // any of them throws here before the procedure is called; the catch logs that
                // error and rethrows it.
                mensagem = mensagem + "Origem = " + Origem.ToString() + ", ";        
                mensagem = mensagem + "DocaOrigem = " + DocaOrigem.ToString() + ", ";       
                mensagem = mensagem + "Destino = " + Destino.ToString() + ", ";         
                mensagem = mensagem + "DocaDestino = " + DocaDestino.ToString() + ", ";         
                mensagem = mensagem + "Lote = " + Lote.ToString() + ", ";        
                mensagem = mensagem + "Qtde = " + Qtde.ToString() + ", 0, 0";

                common.Log(mensagem);

                DbCmd.Parameters["p_filial"].Value       = common.GetCode(Store);
                DbCmd.Parameters["p_usuario"].Value      = SystemUser;
                DbCmd.Parameters["p_atividade"].Value    = CodMov;
                DbCmd.Parameters["p_paleteProd"].Value   = Pallet_Prod;
                DbCmd.Parameters["p_galpao_org"].Value   = common.getGalpao(Origem);
                DbCmd.Parameters["p_rua_org"].Value      = common.getRua(Origem);
                DbCmd.Parameters["p_predio_org"].Value   = common.getPredio(Origem);
                DbCmd.Parameters["p_nivel_org"].Value    = common.getNivel(Origem);
                DbCmd.Parameters["p_apto_org"].Value     = common.getApto(Origem);
                DbCmd.Parameters["p_doca_org"].Value     = DocaOrigem;
                DbCmd.Parameters["p_galpao_dst"].Value   = common.getGalpao(Destino);
                DbCmd.Parameters["p_rua_dst"].Value      = common.getRua(Destino);
                DbCmd.Parameters["p_predio_dst"].Value   = common.getPredio(Destino);
                DbCmd.Parameters["p_nivel_dstt"].Value   = common.getNivel(Destino);
                DbCmd.Parameters["p_apto_dst"].Value     = common.getApto(Destino);
                DbCmd.Parameters["p_doca_dst"].Value     = DocaDestino;
                DbCmd.Parameters["p_codlote"].Value      = Lote;
                DbCmd.Parameters["p_quantidade"].Value   = Qtde;
                // As in GravaMov, the unit quantity and product inputs are fixed at zero.
                DbCmd.Parameters["p_quantidadeun"].Value = 0;
                DbCmd.Parameters["p_produto"].Value      = 0;

                DbCmd.CommandType = CommandType.StoredProcedure;

                OleDbParameter outPutParameter = new OleDbParameter("v_erro",
                    System.Data.OleDb.OleDbType.VarChar, 260, ParameterDirection.Output, false, 0, 0, "v_erro", DataRowVersion.Current, 0);
                DbCmd.Parameters.Add(outPutParameter);
                
                DbCmd.CommandText = "pc_solritra_rf_mov.proc_confirma_movimentacao";
                DbCmd.ExecuteNonQuery ();
                 
                DbCmd.Dispose();
                DbConn.Close();

                // Blank or null v_erro means success; any text is logged under "retorno erro",
                // logged again by the catch and then thrown.
                if (!outPutParameter.Value.ToString().Trim().Equals(""))
                {
                    mensagem = System.DateTime.Now.TimeOfDay.ToString();
                    mensagem += " - LOG_MOVI/GravaMov retorno erro: ";
                    mensagem +=   outPutParameter.Value.ToString();
                    common.Log(mensagem);

                    throw new Exception(outPutParameter.Value.ToString());
                }

            }
            catch (Exception erro)
            {
                mensagem = System.DateTime.Now.TimeOfDay.ToString();
                mensagem += " - LOG_MOVI/GravaMov erro: ";
                mensagem +=   erro.Message.ToString();
                common.Log(mensagem);

                throw new Exception(erro.Message);
            }
            finally
            {
                if (DbConn != null) DbConn.Close();
            }
        }
        #endregion

        # region GeraAtividadeRecolhePallet
        /// <summary>
        /// Calls proc_gera_recolhe_pallet for an activity, sending only the galpao, rua and predio
        /// parts of the origin address; the nivel and apto parts are never extracted.
        /// </summary>
        public void GeraAtividadeRecolhePallet(decimal Store, decimal CodMov,
                                               string Origem)
        {
            string mensagem = "";

            try
            {
                OleDbConnection DbConn = new OleDbConnection(common.ConnectionString());
                OleDbCommand DbCmd = new OleDbCommand();
                DbConn.Open();
                // The inner finally closes the connection whether or not the procedure succeeds.
                // The outer catch logs and rethrows, including a failure of Open itself.
                try
                {
                
                DbCmd.Connection = DbConn;
                
                DbCmd.CommandType = CommandType.StoredProcedure;
                
                DbCmd.Parameters.Add("p_filial", OleDbType.Numeric);
                DbCmd.Parameters.Add("p_atividade", OleDbType.Numeric);
                DbCmd.Parameters.Add("p_galpao", OleDbType.Numeric);
                DbCmd.Parameters.Add("p_rua", OleDbType.Numeric);
                DbCmd.Parameters.Add("p_predio", OleDbType.Numeric);

                mensagem = System.DateTime.Now.TimeOfDay.ToString();
                mensagem += " - LOG_MOVI/GeraRecolhePallet: ";
                mensagem = mensagem + common.GetCode(Store).ToString() + ", ";
                mensagem = mensagem + CodMov.ToString() + ", ";        


                common.Log(mensagem);

                // The store goes through common.GetCode, while the activity code goes as received.
                DbCmd.Parameters["p_filial"].Value = common.GetCode(Store);
                DbCmd.Parameters["p_atividade"].Value = CodMov;
                DbCmd.Parameters["p_galpao"].Value = common.getGalpao(Origem);
                DbCmd.Parameters["p_rua"].Value = common.getRua(Origem);
                DbCmd.Parameters["p_predio"].Value = common.getPredio(Origem);

                DbCmd.CommandType = CommandType.StoredProcedure;

                DbCmd.CommandText = "pc_solritra_rf_mov.proc_gera_recolhe_pallet";

                // There is no v_erro output here, so only an exception raised by the database
                // signals failure.
                DbCmd.ExecuteNonQuery();

                }
                finally
                {
                DbCmd.Dispose();
                DbConn.Close();
                }

            }
            catch (Exception erro)
            {
                mensagem = System.DateTime.Now.TimeOfDay.ToString();
                mensagem += " - LOG_MOVI/GeraRecolhePallet erro: ";
                mensagem +=   erro.Message.ToString();
                common.Log(mensagem);

                throw new Exception(erro.Message);
            }
        }
        #endregion

        #region Motivos de Ajuste
        /// <summary>
        /// Returns the adjustment reasons from aa2ctabe for table code 76, keeping only access keys
        /// that start with MTVAJ.
        /// </summary>
        public DataSet Motivos_Ajuste()
        {
            string vSql    = "";
            string mensagem = "";

            try
            {
                // The prefix is removed to form cod_motivo, so an access key of MTVAJ07 gives 07;
                // tab_conteudo is returned beside it.
                vSql =  "select replace(tab_acesso,'MTVAJ','') AS cod_motivo, tab_conteudo ";
                vSql = vSql + " from aa2ctabe ";
                vSql = vSql + " where tab_codigo = 76 ";
                vSql = vSql + " and tab_acesso like 'MTVAJ%' ";
                

                mensagem = System.DateTime.Now.TimeOfDay.ToString();
                mensagem += " - FUNCOES/Motivos_Ajuste: ";
                mensagem += vSql.ToString();

                common.Log(mensagem, true);

                DataSet DsMotivo = common.ExecuteDataSet(vSql);
                return DsMotivo;
            }
            catch (Exception erro)
            {
                mensagem = System.DateTime.Now.TimeOfDay.ToString();
                mensagem += " - FUNCOES/Motivos_Ajuste erro: ";
                mensagem +=   erro.Message.ToString();
                common.Log(mensagem);
                throw new Exception(erro.Message);
            }
        }
        #endregion

        #region Grava_log_Ajuste
        /// <summary>
        /// Writes an adjustment record through pc_solritra_rf_exp.proc_Grava_Log. The atividade
        /// argument appears only in the log line, and Mapa is bound but not logged.
        /// </summary>
        public void GravaLog_Ajuste(decimal Store, string Transacao, decimal atividade, decimal CodProd, decimal qtdeIni, decimal qtdeAj, string SystemUser, decimal Motivo, string Observ, decimal Mapa)
        {
            string mensagem = "";
            
            try
            {
                OleDbCommand DbCmd = new OleDbCommand();
                OleDbConnection DbConn = new OleDbConnection(common.ConnectionString());

                DbCmd.Connection = DbConn;

                // Positional order matters: p_mapa is the third input, even though Mapa is the
                // last argument of the method.
                DbCmd.Parameters.Add("p_loja"      , OleDbType.Numeric); 
                DbCmd.Parameters.Add("p_transacao" , OleDbType.VarChar); 
                DbCmd.Parameters.Add("p_mapa"      , OleDbType.Numeric);      
                DbCmd.Parameters.Add("p_produto"   , OleDbType.Numeric);  
                DbCmd.Parameters.Add("p_qtdeIni"   , OleDbType.Numeric);  
                DbCmd.Parameters.Add("p_qtdeAj"    , OleDbType.Numeric);  
                DbCmd.Parameters.Add("p_usuario"   , OleDbType.VarChar);
                DbCmd.Parameters.Add("p_motivo"    , OleDbType.Numeric);  
                DbCmd.Parameters.Add("p_observacao", OleDbType.VarChar);  

                mensagem = System.DateTime.Now.TimeOfDay.ToString();
                mensagem += " - FUNCOES/GravaLog_Ajuste: ";
                mensagem = mensagem + common.GetCode(Store).ToString() + ", ";        
                mensagem = mensagem + "Transacao/atividade: " + Transacao + " + " + atividade.ToString();
                mensagem = mensagem + common.GetCode(CodProd).ToString() + ", ";
                mensagem = mensagem + qtdeIni.ToString() + ", ";
                mensagem = mensagem + qtdeAj.ToString() + ", ";
                mensagem = mensagem + SystemUser + ", ";
                mensagem = mensagem + Motivo.ToString() + ", ";
                mensagem = mensagem + Observ + ", ";
        
                common.Log(mensagem);

                // Store and product code go through common.GetCode; the quantities, motive and map
                // number go as received.
                DbCmd.Parameters["p_loja"].Value       = common.GetCode(Store);        
                DbCmd.Parameters["p_transacao"].Value  = Transacao;        
                DbCmd.Parameters["p_mapa"].Value       = Mapa;               
                DbCmd.Parameters["p_produto"].Value    = common.GetCode(CodProd);        
                DbCmd.Parameters["p_qtdeIni"].Value    = qtdeIni;        
                DbCmd.Parameters["p_qtdeAj"].Value     = qtdeAj;        
                DbCmd.Parameters["p_usuario"].Value    = SystemUser;
                DbCmd.Parameters["p_motivo"].Value     = Motivo; 
                DbCmd.Parameters["p_observacao"].Value = Observ;       
 


                DbCmd.CommandType = CommandType.StoredProcedure;              
                DbCmd.CommandText = "pc_solritra_rf_exp.proc_Grava_Log";
                // Opened only after all parameters are set. Because of the inner try/finally, the
                // command is disposed and the connection closed whether or not the procedure
                // succeeds.
                DbConn.Open();
                try
                {
                DbCmd.ExecuteNonQuery();
                }
                finally
                {
                DbCmd.Dispose();
                DbConn.Close();
                }

            }
            catch (Exception erro)
            {
                mensagem = System.DateTime.Now.TimeOfDay.ToString();
                mensagem += " - FUNCOES/GravaLog_Ajuste erro: ";
                mensagem +=   erro.Message.ToString();
                common.Log(mensagem);

                throw new Exception(erro.Message);
            }

        }
        #endregion

        #region Quantidade de produto por pallet
        /// <summary>
        /// Totals the separated quantity of one product on one pallet, with one row for each
        /// pairing of load (pali_carga) and customer (pall_cliente) that the pallet carries.
        /// </summary>
        public DataSet Quant_Pallet(int pallet, int produto)
        {
            string vSql    = "";
            string mensagem = "";

            try
            {
                // Grouping by load and customer gives several rows when the pallet's lines span
                // more than one pairing, and none when the product is not on the pallet.
                vSql = "select sum(pali_qtd_sep) as quant, pali_carga, pall_cliente" ;
                vSql = vSql + " from ag5cpali a5, ag1cpall a1 "; 
                vSql = vSql + " where a5.pali_palete= a1.pall_pallet" ;
                // Both arguments are ints placed into the SQL text as bare numbers, so no quoting
                // is needed.
                vSql = vSql + " and pali_produto = "+produto ;
                vSql = vSql + " and pali_palete= "+pallet ;
                vSql = vSql + " group by pali_carga, pall_cliente" ;

                mensagem = System.DateTime.Now.TimeOfDay.ToString();
                mensagem += " - FUNCOES/Quant_Pallet: ";
                mensagem += vSql.ToString();

                common.Log(mensagem, true);

                DataSet Dsquant = common.ExecuteDataSet(vSql);
                return Dsquant;

            }
            catch (Exception erro)
            {
                mensagem = System.DateTime.Now.TimeOfDay.ToString();
                mensagem += " - FUNCOES/Quant_Pallet: ";
                mensagem += erro.Message.ToString();
                common.Log(mensagem);

                throw new Exception(erro.Message);
            }
        }
        #endregion

        #region Carga/Cliente de pallet
        /// <summary>
        /// Returns the romaneio and customer columns of a pallet from ag1cpall; an unknown pallet
        /// gives an empty table and no exception.
        /// </summary>
        public DataSet Carga_Cliente(int pallet)
        {
            string vSql    = "";
            string mensagem = "";

            try
            {
                vSql = "select pall_romaneio, pall_cliente" ;
                vSql = vSql + " from ag1cpall "; 
                vSql = vSql + " where pall_pallet = "+pallet;

                // Both the query and the error entries use the "Quant_Pallet" tag, so this
                // method's entries appear under that name in the log.
                mensagem = System.DateTime.Now.TimeOfDay.ToString();
                mensagem += " - FUNCOES/Quant_Pallet: ";
                mensagem += vSql.ToString();

                common.Log(mensagem, true);

                DataSet Dscarga = common.ExecuteDataSet(vSql);
                return Dscarga;

            }
            catch (Exception erro)
            {
                mensagem = System.DateTime.Now.TimeOfDay.ToString();
                mensagem += " - FUNCOES/Quant_Pallet: ";
                mensagem += erro.Message.ToString();
                common.Log(mensagem);

                throw new Exception(erro.Message);
            }
        }
        #endregion
        #region JuntaPallet
        /// <summary>
        /// Moves a quantity of a product from one pallet to another for a given customer and load
        /// by calling pc_solritra_rf_sep.proc_junta_pelete, with no error output to read back.
        /// </summary>
        public void JuntaPallet(decimal Store, decimal Cliente, decimal Carga,
                         decimal PaleteOri, decimal PaleteDest, decimal Prod, 
                         decimal Quant, string Usuario)
        {
            string mensagem = "";

            try
            {
                OleDbConnection DbConn = new OleDbConnection(common.ConnectionString());
                OleDbCommand DbCmd = new OleDbCommand();
                DbConn.Open();
                try
                {

                DbCmd.Connection = DbConn;

                DbCmd.CommandType = CommandType.StoredProcedure;

                // Positional binding: origin pallet comes before destination pallet, and swapping
                // these two lines would reverse the direction of the transfer.
                DbCmd.Parameters.Add("p_filial"     , OleDbType.Numeric);  
                DbCmd.Parameters.Add("p_cliente"    , OleDbType.Numeric);  
                DbCmd.Parameters.Add("p_carga"      , OleDbType.Numeric);  
                DbCmd.Parameters.Add("p_paleteOrg"  , OleDbType.Numeric);  
                DbCmd.Parameters.Add("p_paleteDst"  , OleDbType.Numeric); 
                DbCmd.Parameters.Add("p_produto"    , OleDbType.Numeric);  
                DbCmd.Parameters.Add("p_quantidade" , OleDbType.Numeric);  
                DbCmd.Parameters.Add("p_usuario"    , OleDbType.VarChar);    

                // The log entry records only store and user; the pallets, product and quantity are
                // not logged.
                mensagem = System.DateTime.Now.TimeOfDay.ToString();
                mensagem += " - FUNCOES/GerarJuntaPallet: ";
                mensagem = mensagem + common.GetCode(Store).ToString() + ", ";
                mensagem = mensagem + Usuario + ", ";
        
                common.Log(mensagem);

                DbCmd.Parameters["p_filial"].Value     = common.GetCode(Store);       
                // Store and customer go through common.GetCode; load, pallets, product and
                // quantity are sent as received.
                DbCmd.Parameters["p_cliente"].Value    = common.GetCode(Cliente);       
                DbCmd.Parameters["p_carga"].Value      = Carga;       
                DbCmd.Parameters["p_paleteOrg"].Value  = PaleteOri;        
                DbCmd.Parameters["p_paleteDst"].Value  = PaleteDest;        
                DbCmd.Parameters["p_produto"].Value    = Prod;        
                DbCmd.Parameters["p_quantidade"].Value = Quant;        
                DbCmd.Parameters["p_usuario"].Value    = Usuario;

                DbCmd.CommandType = CommandType.StoredProcedure;              
                DbCmd.CommandText = "pc_solritra_rf_sep.proc_junta_pelete";
               
                DbCmd.ExecuteNonQuery();
                }
                finally
                {
                DbCmd.Dispose();
                DbConn.Close();
                }

            }
            catch (Exception erro)
            {
                mensagem = System.DateTime.Now.TimeOfDay.ToString();
                mensagem += " - FUNCOES/GerarJuntaPallet erro: ";
                mensagem +=   erro.Message.ToString();
                common.Log(mensagem);

                throw new Exception(erro.Message);
            }
        }
        #endregion


        #region ParametrosPermissao
		/// <summary>
		/// Returns the movement permission flag for the user as the only element of a one-element
		/// array. It reads the same VGRFOPER/TXTPERM_MOVIMENTACAO pair that MovPendente queries
		/// directly.
		/// </summary>
		public string[] ParametrosPermissao(string SystemUser, int store)
		{
			string[] strUserParams = new string[1];

			try
			{
				// The store goes through common.GetCode, and "N" is passed as the last argument to
				// common.GetPermissao.
				strUserParams[0] = common.GetPermissao("VGRFOPER","TXTPERM_MOVIMENTACAO", SystemUser, common.GetCode(store), "N");
			}
			catch
			{
				// Any exception from the lookup is swallowed and gives "N", so a failed lookup is
				// indistinguishable from a denied permission.
				strUserParams[0] = "N";
			}
			
			return strUserParams;
		}
		#endregion
    }
	 
}

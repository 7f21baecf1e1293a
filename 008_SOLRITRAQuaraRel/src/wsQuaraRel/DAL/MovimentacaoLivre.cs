/*
 * Carries out pallet moves and pallet lookups against the warehouse database for a client that
 * sends addresses as strings. Each address string is split by the common get* helpers into five
 * numeric parts, which become stored-procedure parameters or SQL filter values. No field is shared
 * between calls: each method opens its own OleDb connection or goes through common.ExecuteDataSet.
 * Every failure is logged with a time of day and thrown again, so the caller receives the message.
 * SelectInfo and SelectNEnderecos only read data, for a pallet's details and for the galpao 9
 * addresses of a product.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.OleDb;
using QuaraRel.Core;

namespace SOLRITRA.QuaraRel.wsQuaraRel.DAL
{
    /// <summary>
    /// Data access for free pallet moves. Validation, execution and finalisation each go to their
    /// own stored procedure in PC_SOLRITRA_RF_MOV, and every call writes a timestamped LOG_MOVL
    /// line before and after.
    /// </summary>
    public class MovimentacaoLivre
    {
        public MovimentacaoLivre()
        {
        }

        /// <summary>
        /// Returns six values: index 0 is P_PALETE_RETORNO, index 1 is P_CONSIST, index 2 is the
        /// AA1ATRAN row count, and indexes 3 to 5 come from the address lookup. An error from the
        /// procedure, a missing address row or a failed zone check all end in an exception instead
        /// of a return value.
        /// </summary>
        public object[] Valida_Movimentacao(string SystemUser, decimal Store, decimal Prod, string endereco, int Pallet, string Tipo)
        {
            string msg = "";
            // Declared outside the try so the finally block can close it on every path, including
            // one where the constructor itself failed and it stays null.
            OleDbConnection conheader = null;
            try
            {
                OleDbCommand conheaderCmd = new OleDbCommand();
                conheader = new OleDbConnection(common.ConnectionString());
                conheaderCmd.Connection = conheader;
                // With CommandType.StoredProcedure the OleDb provider binds parameters by
                // position, not by name. The Add order here, and the output parameters added after
                // these, must match the procedure's argument list.
                conheaderCmd.Parameters.Add("P_FILIAL", OleDbType.Numeric);
                conheaderCmd.Parameters.Add("P_USUARIO", OleDbType.VarChar);
                conheaderCmd.Parameters.Add("P_PRODUTO", OleDbType.Numeric);
                conheaderCmd.Parameters.Add("P_PALETE", OleDbType.Numeric);
                conheaderCmd.Parameters.Add("P_GALPAO", OleDbType.Numeric);
                conheaderCmd.Parameters.Add("P_RUA", OleDbType.Numeric);
                conheaderCmd.Parameters.Add("P_PREDIO", OleDbType.Numeric);
                conheaderCmd.Parameters.Add("P_NIVEL", OleDbType.Numeric);
                conheaderCmd.Parameters.Add("P_APTO", OleDbType.Numeric);
                conheaderCmd.Parameters.Add("P_TIPO", OleDbType.VarChar);
                msg = DateTime.Now.TimeOfDay.ToString();
                msg = msg + " - LOG_MOVL/Valida_Movimentacao: " ;
                msg = msg + Store.ToString() + ", ";
                msg = msg + SystemUser.ToString() + ", ";
                msg = msg + common.GetCode(Prod).ToString() + ", ";
                msg = msg + Pallet.ToString() + ", ";
                msg = msg + endereco.ToString() + ", ";
                msg = msg + Tipo.ToString();
                common.Log(msg);
                conheaderCmd.Parameters["P_FILIAL"].Value = Store;
                conheaderCmd.Parameters["P_USUARIO"].Value = SystemUser;
                conheaderCmd.Parameters["P_PRODUTO"].Value = common.GetCode(Prod);
                conheaderCmd.Parameters["P_PALETE"].Value = Pallet;
                // The five address parts come from the same endereco string, so a malformed
                // address shows up here as an error from the common helpers, before the procedure
                // runs.
                conheaderCmd.Parameters["P_GALPAO"].Value = common.getGalpao(endereco);
                conheaderCmd.Parameters["P_RUA"].Value = common.getRua(endereco);
                conheaderCmd.Parameters["P_PREDIO"].Value = common.getPredio(endereco);
                conheaderCmd.Parameters["P_NIVEL"].Value = common.getNivel(endereco);
                conheaderCmd.Parameters["P_APTO"].Value = common.getApto(endereco);
                conheaderCmd.Parameters["P_TIPO"].Value = Tipo;
                conheaderCmd.CommandType = CommandType.StoredProcedure;
                // The output parameters are added after all inputs so that they sit last in
                // positional order; their values can be read only after ExecuteNonQuery.
                OleDbParameter parm = new OleDbParameter("P_PALETE_RETORNO", OleDbType.Numeric, 20, ParameterDirection.Output, false, ((Byte)(32)), ((Byte)(0)), "P_PALETE_RETORNO", DataRowVersion.Current, 0);
                conheaderCmd.Parameters.Add(parm);
                OleDbParameter parm1 = new OleDbParameter("P_CONSIST", OleDbType.Numeric, 20, ParameterDirection.Output, false, ((Byte)(32)), ((Byte)(0)), "P_CONSIST", DataRowVersion.Current, 0);
                conheaderCmd.Parameters.Add(parm1);
                OleDbParameter parm2 = new OleDbParameter("V_ERRO", OleDbType.VarChar, 260, ParameterDirection.Output, false, ((Byte)(0)), ((Byte)(0)), "V_ERRO", DataRowVersion.Current, 0);
                conheaderCmd.Parameters.Add(parm2);
                conheaderCmd.CommandText = "PC_SOLRITRA_RF_MOV.proc_valida_mov_livre";
                conheader.Open();
                conheaderCmd.ExecuteNonQuery();
                // A nonblank V_ERRO means the procedure rejected the move. The text is logged and
                // thrown, and the catch block logs it again. A null output converts through
                // ToString to an empty string, so it counts as success.
                if (!parm2.Value.ToString().Trim().Equals(""))
                {
                    msg = DateTime.Now.TimeOfDay.ToString();
                    msg = msg + " - LOG_MOVL/Valida_Movimentacao retorno erro: " + parm2.Value.ToString();
                    common.Log(msg);
                    throw new Exception(parm2.Value.ToString());
                }
                // SELECT COUNT(*) always yields exactly one row, which is why retorno[2] can read
                // Rows[0][0] without a check. Doubling single quotes keeps a user name that
                // contains an apostrophe inside the SQL literal.
                string msgsql = "";
                msgsql = msgsql + " SELECT COUNT(*) FROM AA1ATRAN ";
                msgsql = msgsql + " WHERE RTRIM(TRAN_PROGRAMA) = TRIM('RMSMOBIL') ";
                msgsql = msgsql + " AND   RTRIM(TRAN_USUARIO) = TRIM('" + SystemUser.Replace("'", "''") + "') ";
                msgsql = msgsql + " AND   TRAN_TECLA_4 = 'S' ";
                msg = DateTime.Now.TimeOfDay.ToString();
                msg = msg + " - LOG_MOVL/Valida_Movimentacao Select: " + msgsql.ToString();
                common.Log(msg, true);
                DataSet ds = common.ExecuteDataSet(msgsql);
                //busca tipo de endereco
                msgsql = "";
                // The (+) marks make aa2ctabe an outer join, so an address with no matching table
                // 32 entry still returns its row, with tab_conteudo null.
                msgsql = msgsql + " select ende.ees_tipo_endereco_1, ende.ees_prod_rese, tbz.tab_conteudo, ende.ees_zona ";
                msgsql = msgsql + " from ag3ceest ende, aa2ctabe tbz ";
                msgsql = msgsql + " where ende.ees_deposito = " + Store;
                msgsql = msgsql + " and ende.ees_cod_entidade = " + Store;
                msgsql = msgsql + " and ende.ees_galpao = " + common.getGalpao(endereco);
                msgsql = msgsql + " and ende.ees_rua = " + common.getRua(endereco);
                msgsql = msgsql + " and ende.ees_nro = " + common.getPredio(endereco);
                // Level and apto are joined as text before comparison, so level 2 and apto 1 are
                // compared as 21.
                msgsql = msgsql + " and ende.ees_apt = " + common.getNivel(endereco).ToString() + common.getApto(endereco).ToString();
                msgsql = msgsql + " and tbz.tab_codigo (+)= 32 ";
                msgsql = msgsql + " and tbz.tab_acesso (+)= rpad(to_char(ende.ees_galpao),10,' ')";
                msg = DateTime.Now.TimeOfDay.ToString();
                msg = msg + " - LOG_MOVL/Valida_Movimentacao SelectTipoEnd: " + msgsql.ToString();
                common.Log(msg, true);
                DataSet ends = common.ExecuteDataSet(msgsql);

                // se nao especificou endereco, localiza no galpao para poder retornar ao 
                // rf o endereco de desova
                if (ends.Tables[0].Rows.Count <= 0)
                {
                    // The fallback yields the same four column names as the address query, with
                    // literal '999' values, so the code below reads either result the same way. It
                    // matches only a stock row for this exact product, and it filters on Prod as
                    // given, not on common.GetCode(Prod) as the procedure parameter does.
                    msgsql = " select '999' as ees_tipo_endereco_1, les_produto as ees_prod_rese, 'Não Endereçados' as tab_conteudo, '999' as ees_zona ";
                    msgsql = msgsql + " from ag3clest ";
                    msgsql = msgsql + " where les_deposito   = " + Store;
                    msgsql = msgsql + " and les_cod_entidade = " + Store;
                    msgsql = msgsql + " and les_galpao       = " + common.getGalpao(endereco);
                    msgsql = msgsql + " and les_rua          = " + common.getRua(endereco);
                    msgsql = msgsql + " and les_nro          = " + common.getPredio(endereco);
                    msgsql = msgsql + " and les_apt          = " + common.getNivel(endereco).ToString() + common.getApto(endereco).ToString();
                    msgsql = msgsql + " and les_produto      = " + Prod.ToString();
                    ends = common.ExecuteDataSet(msgsql);
                }

                // Reached when neither the address query nor the fallback found a row; the message
                // goes through the catch block to the caller.
                if (ends.Tables[0].Rows.Count <= 0)
                    throw new Exception("Não há dados para os valores informados");

                object[] retorno = new object[6];
                retorno[0] = parm.Value;
                retorno[1] = parm1.Value;
                retorno[2] = ds.Tables[0].Rows[0][0];
                retorno[3] = ends.Tables[0].Rows[0]["ees_tipo_endereco_1"];         //Retorna o tipo do endereco informado
                retorno[4] = ends.Tables[0].Rows[0]["ees_prod_rese"];               //Retorna a permissao para reserva de endereco do produto
                // The galpao is left-padded to three digits, so galpao 9 with content X gives "009
                // - X"; when tab_conteudo is null the text ends after the dash.
                retorno[5] = common.getGalpao(endereco).ToString().PadLeft(3, '0') + " - " + ends.Tables[0].Rows[0]["tab_conteudo"]; //Retorna o tipo de produto
                msg = DateTime.Now.TimeOfDay.ToString();
                msg = msg + " - LOG_MOVL/Valida_Movimentacao retorno: ";
                msg = msg + retorno[0].ToString() + ", ";
                msg = msg + retorno[1].ToString() + ", ";
                msg = msg + retorno[2].ToString() + ", ";
                msg = msg + retorno[3].ToString() + ", ";
                msg = msg + retorno[4].ToString() + ", ";
                msg = msg + retorno[5].ToString();
                common.Log(msg);
                // The command and connection are released here on the success path. If an
                // exception occurs, the connection is closed in the finally block.
                conheaderCmd.Dispose();
                conheader.Close();

                // Skipped for rows from the fallback query, whose type is the literal '999', so
                // unaddressed stock never goes through the zone check.
                if (!ends.Tables[0].Rows[0]["ees_tipo_endereco_1"].Equals("999"))
                {
                    //NECESSARIO PARA VERIFICAR SE O PRODUTO PODE SER COLOCADO NA ZONA DESTINO
                    Product rule = new Product();
                    // If ZonaArmazenagem returns no row, Rows[0] throws and the catch block logs
                    // and rethrows that error.
                    DataSet zonaA = rule.ZonaArmazenagem(Store, Prod);

                    // Only the address zone is trimmed before comparing. When the product zone and
                    // the address zone differ, the move is still allowed if AG1SZONA holds a row
                    // with the product zone as SEQ_ZONA and the address zone as SEQ_PROX_ZONA.
                    if (!zonaA.Tables[0].Rows[0]["zona"].ToString().Equals(ends.Tables[0].Rows[0]["ees_zona"].ToString().Trim()))
                    {
                        msgsql = " SELECT * ";
                        msgsql = msgsql + " FROM   AG1SZONA ";
                        msgsql = msgsql + " WHERE  SEQ_ZONA = " + zonaA.Tables[0].Rows[0]["zona"].ToString();
                        msgsql = msgsql + " AND    SEQ_PROX_ZONA = " + ends.Tables[0].Rows[0]["ees_zona"].ToString();

                        msg = DateTime.Now.TimeOfDay.ToString();
                        msg = msg + " - LOG_MOVL/Valida_Movimentacao Verifica zona de armazenagem: " + msgsql.ToString();
                        common.Log(msg, true);
                        DataSet zonas = common.ExecuteDataSet(msgsql);

                        if (zonas.Tables[0].Rows.Count <= 0)
                            throw new Exception("Produto não pertence a esta zona de Armazenagem.");
                    }
                }

                // Reached only after every check passed; retorno was built before the zone check,
                // so the check can block the return but never changes its contents.
                return retorno;
            }
            catch (Exception ex)
            {
                // Every failure in the try block, whether from the procedure, a query or the zone
                // check, is logged here before it goes back to the caller.
                msg = DateTime.Now.TimeOfDay.ToString();
                msg = msg + " - LOG_MOVL/Valida_Movimentacao erro: " + ex.Message.ToString();
                common.Log(msg);
                throw ex;
            } 
            finally
            {
                // Runs after the explicit close on the success path too; closing an already closed
                // OleDbConnection does nothing.
                if (conheader != null)
                    conheader.Close();
            }
        }

        /// <summary>
        /// Calls pc_solritra_rf_mov.proc_finaliza_mov_livre with origin and destination addresses
        /// split into five parts each, plus lot, validity date and quantity. It returns the pallet
        /// number from V_PALETE.
        /// </summary>
        public decimal GravaMov(decimal Store, string SystemUser, decimal Prod, decimal Pallet, string EndOrigem, string EndDestino, string Lote, decimal Validade, decimal QtdeMov)
        {
            string msg = "";
            OleDbConnection conheader = null;
            try
            {
                conheader = new OleDbConnection(common.ConnectionString());
                OleDbCommand conheaderCmd = new OleDbCommand();
                // The connection opens before parameters are built. If an exception occurs, the
                // connection is closed in the finally block.
                conheader.Open();
                conheaderCmd.Connection = conheader;
                conheaderCmd.CommandType = CommandType.StoredProcedure;
                conheaderCmd.Parameters.Add("P_FILIAL", OleDbType.Numeric);
                conheaderCmd.Parameters.Add("P_USUARIO", OleDbType.VarChar);
                conheaderCmd.Parameters.Add("P_PRODUTO", OleDbType.Numeric);
                conheaderCmd.Parameters.Add("P_PALETE", OleDbType.Numeric);
                conheaderCmd.Parameters.Add("P_GALPAO_ORG", OleDbType.Numeric);
                conheaderCmd.Parameters.Add("P_RUA_ORG", OleDbType.Numeric);
                conheaderCmd.Parameters.Add("P_PREDIO_ORG", OleDbType.Numeric);
                conheaderCmd.Parameters.Add("P_NIVEL_ORG", OleDbType.Numeric);
                conheaderCmd.Parameters.Add("P_APTO_ORG", OleDbType.Numeric);
                conheaderCmd.Parameters.Add("p_codlote", OleDbType.VarChar);
                conheaderCmd.Parameters.Add("p_validade", OleDbType.Numeric);
                conheaderCmd.Parameters.Add("P_GALPAO_DES", OleDbType.Numeric);
                conheaderCmd.Parameters.Add("P_RUA_DES", OleDbType.Numeric);
                conheaderCmd.Parameters.Add("P_PREDIO_DES", OleDbType.Numeric);
                conheaderCmd.Parameters.Add("P_NIVEL_DES", OleDbType.Numeric);
                conheaderCmd.Parameters.Add("P_APTO_DES", OleDbType.Numeric);
                conheaderCmd.Parameters.Add("P_QTDEMOV", OleDbType.Numeric);
                msg = DateTime.Now.TimeOfDay.ToString();
                msg = msg + " - LOG_MOVL/GravaMov: ";
                msg = msg + Store.ToString() + ", ";
                msg = msg + SystemUser.ToString() + ", ";
                msg = msg + common.GetCode(Prod).ToString() + ", ";
                msg = msg + Pallet.ToString() + ", ";
                msg = msg + "Origem = " + EndOrigem.ToString() + ", ";
                msg = msg + "Campos: " + common.getGalpao(EndOrigem).ToString() + ", " + common.getRua(EndOrigem).ToString() + ", " + common.getPredio(EndOrigem).ToString() + ", " + common.getNivel(EndOrigem).ToString() + ", " + common.getApto(EndOrigem).ToString() + ", ";
                msg = msg + "Destino = " + EndDestino.ToString() + ", ";
                msg = msg + "Campos: " + common.getGalpao(EndDestino).ToString() + ", " + common.getRua(EndDestino).ToString() + ", " + common.getPredio(EndDestino).ToString() + ", " + common.getNivel(EndDestino).ToString() + ", " + common.getApto(EndDestino).ToString() + ", ";
                common.Log(msg);
                conheaderCmd.Parameters["P_FILIAL"].Value = Store;
                conheaderCmd.Parameters["P_USUARIO"].Value = SystemUser;
                conheaderCmd.Parameters["P_PRODUTO"].Value = common.GetCode(Prod);
                conheaderCmd.Parameters["P_PALETE"].Value = Pallet;
                conheaderCmd.Parameters["P_GALPAO_ORG"].Value = common.getGalpao(EndOrigem);
                conheaderCmd.Parameters["P_RUA_ORG"].Value = common.getRua(EndOrigem);
                conheaderCmd.Parameters["P_PREDIO_ORG"].Value = common.getPredio(EndOrigem);
                conheaderCmd.Parameters["P_NIVEL_ORG"].Value = common.getNivel(EndOrigem);
                conheaderCmd.Parameters["P_APTO_ORG"].Value = common.getApto(EndOrigem);
                // The lot is right-padded with spaces to 20 characters, so "L1" is sent as "L1"
                // followed by 18 spaces. PadRight never shortens, so a longer lot goes through at
                // full length.
                conheaderCmd.Parameters["p_codlote"].Value = Lote.PadRight(20,' ');
                conheaderCmd.Parameters["p_validade"].Value = Validade;
                conheaderCmd.Parameters["P_GALPAO_DES"].Value = common.getGalpao(EndDestino);
                conheaderCmd.Parameters["P_RUA_DES"].Value = common.getRua(EndDestino);
                conheaderCmd.Parameters["P_PREDIO_DES"].Value = common.getPredio(EndDestino);
                conheaderCmd.Parameters["P_NIVEL_DES"].Value = common.getNivel(EndDestino);
                conheaderCmd.Parameters["P_APTO_DES"].Value = common.getApto(EndDestino);
                conheaderCmd.Parameters["P_QTDEMOV"].Value = QtdeMov;
                conheaderCmd.CommandType = CommandType.StoredProcedure;
                // V_PALETE is the value this method returns; V_ERRO after it carries the rejection
                // text, matching the positional order the procedure expects.
                OleDbParameter parm = new OleDbParameter("V_PALETE", OleDbType.Numeric, 11, ParameterDirection.Output, false, ((Byte)(11)), ((Byte)(0)), "V_PALETE", DataRowVersion.Current, 0);
                conheaderCmd.Parameters.Add(parm);
                OleDbParameter parm2 = new OleDbParameter("V_ERRO", OleDbType.VarChar, 260, ParameterDirection.Output, false, ((Byte)(0)), ((Byte)(0)), "V_ERRO", DataRowVersion.Current, 0);
                conheaderCmd.Parameters.Add(parm2);
                conheaderCmd.CommandText = "pc_solritra_rf_mov.proc_finaliza_mov_livre";
                conheaderCmd.ExecuteNonQuery();
                // The output values are filled in during ExecuteNonQuery, so they can still be
                // read after the command is disposed and the connection closed.
                conheaderCmd.Dispose();
                conheader.Close();

                if (!parm2.Value.ToString().Trim().Equals(""))
                {
                    msg = DateTime.Now.TimeOfDay.ToString();
                    msg = msg + " - LOG_MOVL/GravaMov retorno erro: " + parm2.Value.ToString();
                    common.Log(msg);
                    throw new Exception(parm2.Value.ToString());
                }
                // Returns the pallet number only after V_ERRO was found blank.
                return Convert.ToDecimal(parm.Value);
            }
            catch (Exception ex)
            {
                msg = DateTime.Now.TimeOfDay.ToString();
                msg = msg + " - LOG_MOVL/GravaMov erro: " + ex.Message.ToString();
                common.Log(msg);
                // Only the message is kept: the caller gets a plain Exception with the same text,
                // not the original exception type.
                throw new Exception(ex.Message);
            } 
            finally
            {
                if (conheader != null)
                    conheader.Close();
            }
        }

        /// <summary>
        /// Reads pallet details at an address, with item data and zone via f_solritra_nr_zona.
        /// SystemUser and Prod are not used in the filter.
        /// </summary>
        public DataSet SelectInfo(string SystemUser, decimal Store, decimal Prod, string endereco, int Pallet)
        {
            string msg = "";
            try
            {
                string msgsql = "";
                msgsql = " SELECT LES_NRO_PALLET_3 AS palete, les_produto as CodProd, git_descricao as descprod, git_tpo_emb_for as tipoemb, git_emb_for as embal, ";
                // QtdEmb divides the unit stock by git_emb_for with no nvl, unlike
                // SelectNEnderecos. The zone column is computed in the query by f_solritra_nr_zona
                // from the item's section, group, subgroup and code.
                msgsql = msgsql + " les_qtd_estq_un / git_emb_for as QtdEmb, les_qtd_estq_un as QtdUnd, les_dta_agenda as DtaEntrada, les_validade as DtaValidade, git_base_pallet, git_altura_pallet, f_solritra_nr_zona(git_secao, git_grupo, git_subgrupo,git_cod_item) as zona  ";
                msgsql = msgsql + " FROM ag3clest, aa3citem";
                msgsql = msgsql + " WHERE les_nro_pallet_3 = " + Pallet.ToString();
                msgsql = msgsql + " AND les_deposito = " + Store.ToString();
                msgsql = msgsql + " AND les_galpao = " + common.getGalpao(endereco).ToString();
                msgsql = msgsql + " AND les_rua = " + common.getRua(endereco).ToString();
                msgsql = msgsql + " AND les_nro = " + common.getPredio(endereco).ToString();
                // The SQL text becomes, for level 2 and apto 1, "les_apt = 2 || 1"; Oracle
                // concatenates the two to '21' before comparing.
                msgsql = msgsql + " AND les_apt = " + common.getNivel(endereco).ToString() + " || " + common.getApto(endereco).ToString();
                // An item is matched by dropping the last digit of les_produto; product 12345
                // gives git_cod_item 1234, and git_digito must equal dac of that same value.
                msgsql = msgsql + " and git_cod_item = trunc(les_produto/10) ";
                msgsql = msgsql + " and git_digito   = dac(trunc(les_produto/10)) ";

                msg = DateTime.Now.TimeOfDay.ToString();
                msg = msg + " - LOG_MOVL/SelectInfo: " + msgsql.ToString();
                common.Log(msg, true);
                DataSet ds = common.ExecuteDataSet(msgsql);
                msg = DateTime.Now.TimeOfDay.ToString();
                // A pallet not found at the address gives an empty table, not an exception; the
                // caller has to check the row count.
                msg = msg + " - LOG_MOVL/SelectInfo retorno: " + ds.Tables[0].Rows.Count.ToString();
                common.Log(msg, true);

                return ds;
            }
            catch (Exception ex)
            {
                msg = DateTime.Now.TimeOfDay.ToString();
                msg = msg + " - LOG_MOVL/SelectInfo erro: " + ex.Message.ToString();
                common.Log(msg);
                throw ex;
            } 
        }

        /// <summary>
        /// Retorna todos os endereços em que o produto está endereçado
        /// </summary>
        public DataSet SelectNEnderecos(string SystemUser, decimal Store, decimal Prod)
        {
            string msg = "";
            try
            {
                string msgsql = "";
                msgsql = " select distinct les_galpao ||'.'|| to_char(les_rua,'fm000') ||'.'|| ";
                msgsql = msgsql + "       to_char(les_nro,'fm000') ||'.'|| ";
                msgsql = msgsql + "       substr(to_char(les_apt,'fm000'),1,2) ||'-'|| ";
                // nvl makes a missing stock quantity count as 0 and a missing pack size count as
                // 1, so a row with no item match shows qtdemb equal to the unit stock.
                msgsql = msgsql + "       substr(to_char(les_apt,'fm000'),3,1) as endereco, les_nro_pallet_3, round(nvl(les_qtd_estq_un,0) / nvl(git_emb_for,1),2) as qtdemb ";
                msgsql = msgsql + " from   ag3clest, aa3citem ";
                msgsql = msgsql + " where  les_deposito     = " + Store.ToString();
                msgsql = msgsql + " and    les_cod_entidade = " + Store.ToString();
                // Unlike the stored-procedure calls, the filter uses Prod directly rather than
                // common.GetCode(Prod).
                msgsql = msgsql + " and    les_produto      = " + Prod.ToString();
                msgsql = msgsql + " and    les_status       = 2 ";
                msgsql = msgsql + " and    les_galpao       = 9 ";
                // The (+) outer joins keep stock rows whose item is not found in aa3citem.
                // DISTINCT collapses rows that repeat the same address, pallet and quantity.
                msgsql = msgsql + " and    git_cod_item  (+) = trunc(nvl(les_produto, 0) / 10) ";
                msgsql = msgsql + " and    git_digito    (+) = dac(trunc(les_produto / 10))  ";
                
                msg = DateTime.Now.TimeOfDay.ToString();
                msg = msg + " - LOG_MOVL/SelectNEnderecos: " + msgsql.ToString();
                common.Log(msg, true);
                DataSet ds = common.ExecuteDataSet(msgsql);
                msg = DateTime.Now.TimeOfDay.ToString();
                msg = msg + " - LOG_MOVL/SelectNEnderecos retorno: " + ds.Tables[0].Rows.Count.ToString();
                common.Log(msg, true);

                return ds;
            }
            catch (Exception ex)
            {
                msg = DateTime.Now.TimeOfDay.ToString();
                msg = msg + " - LOG_MOVL/SelectNEnderecos erro: " + ex.Message.ToString();
                common.Log(msg);
                throw ex;
            }
        }

        /// <summary>
        /// Calls pc_solritra_rf_mov.proc_movimenta_livre for the origin address, with the same ten
        /// inputs as Valida_Movimentacao, and returns nothing. V_ERRO is its only output, so
        /// success is signalled just by the absence of an exception.
        /// </summary>
        public void Continua_mov(decimal Store, string SystemUser, decimal Prod, decimal Pallet, string EndOrigem, string Tipo)
        {
            string msg = "";
            OleDbConnection conheader = null;
            try
            {
                conheader = new OleDbConnection(common.ConnectionString());
                OleDbCommand conheaderCmd = new OleDbCommand();
                conheader.Open();
                conheaderCmd.Connection = conheader;
                conheaderCmd.CommandType = CommandType.StoredProcedure;
                conheaderCmd.Parameters.Add("P_FILIAL", OleDbType.Numeric);
                conheaderCmd.Parameters.Add("P_USUARIO", OleDbType.VarChar);
                conheaderCmd.Parameters.Add("P_PRODUTO", OleDbType.Numeric);
                conheaderCmd.Parameters.Add("P_PALETE", OleDbType.Numeric);
                conheaderCmd.Parameters.Add("P_GALPAO", OleDbType.Numeric);
                conheaderCmd.Parameters.Add("P_RUA", OleDbType.Numeric);
                conheaderCmd.Parameters.Add("P_PREDIO", OleDbType.Numeric);
                conheaderCmd.Parameters.Add("P_NIVEL", OleDbType.Numeric);
                conheaderCmd.Parameters.Add("P_APTO", OleDbType.Numeric);
                conheaderCmd.Parameters.Add("P_TIPO", OleDbType.VarChar);
                msg = DateTime.Now.TimeOfDay.ToString();
                msg = msg + " - LOG_MOVL/Continua_mov: ";
                msg = msg + Store.ToString() + ", ";
                msg = msg + SystemUser.ToString() + ", ";
                msg = msg + common.GetCode(Prod).ToString() + ", ";
                msg = msg + Pallet.ToString() + ", ";
                msg = msg + "EndOrigem:" + EndOrigem.ToString() + ", ";
                msg = msg + "Campos: " + common.getGalpao(EndOrigem).ToString() + ", " + common.getRua(EndOrigem).ToString() + ", " + common.getPredio(EndOrigem).ToString() + ", " + common.getNivel(EndOrigem).ToString() + ", " + common.getApto(EndOrigem).ToString();
                msg = msg + "Tipo:" + Tipo.ToString();
                common.Log(msg);
                conheaderCmd.Parameters["P_FILIAL"].Value = Store;
                conheaderCmd.Parameters["P_USUARIO"].Value = SystemUser;
                conheaderCmd.Parameters["P_PRODUTO"].Value = common.GetCode(Prod);
                conheaderCmd.Parameters["P_PALETE"].Value = Pallet;
                conheaderCmd.Parameters["P_GALPAO"].Value = common.getGalpao(EndOrigem);
                conheaderCmd.Parameters["P_RUA"].Value = common.getRua(EndOrigem);
                conheaderCmd.Parameters["P_PREDIO"].Value = common.getPredio(EndOrigem);
                conheaderCmd.Parameters["P_NIVEL"].Value = common.getNivel(EndOrigem);
                conheaderCmd.Parameters["P_APTO"].Value = common.getApto(EndOrigem);
                conheaderCmd.Parameters["P_TIPO"].Value = Tipo;
                conheaderCmd.CommandType = CommandType.StoredProcedure;
                // V_ERRO is the only output parameter and goes last, after the ten inputs.
                OleDbParameter parm2 = new OleDbParameter("V_ERRO", OleDbType.VarChar, 260, ParameterDirection.Output, false, ((Byte)(0)), ((Byte)(0)), "V_ERRO", DataRowVersion.Current, 0);
                conheaderCmd.Parameters.Add(parm2);
                conheaderCmd.CommandText = "pc_solritra_rf_mov.proc_movimenta_livre";
                // The connection was opened at the start of the try block, so ExecuteNonQuery runs
                // on it directly; the command and connection are released right after, before
                // V_ERRO is inspected.
                conheaderCmd.ExecuteNonQuery();
                conheaderCmd.Dispose();
                conheader.Close();

                // The same rule as in the other calls applies: nonblank error text from the
                // procedure is logged and thrown.
                if (!parm2.Value.ToString().Trim().Equals(""))
                {
                    msg = DateTime.Now.TimeOfDay.ToString();
                    msg = msg + " - LOG_MOVL/Continua_mov retorno erro: " + parm2.Value.ToString();
                    common.Log(msg);
                    throw new Exception(parm2.Value.ToString());
                }
            }
            catch (Exception ex)
            {
                msg = DateTime.Now.TimeOfDay.ToString();
                msg = msg + " - LOG_MOVL/Continua_mov erro: " + ex.Message.ToString();
                common.Log(msg);
                // As in GravaMov, the error is rethrown as a new Exception that carries only the
                // original message.
                throw new Exception(ex.Message);
            } 
            finally
            {
                // Ensures the connection is closed when an exception occurs between Open and the
                // explicit Close.
                if (conheader != null)
                    conheader.Close();
            }
        }

    }
}

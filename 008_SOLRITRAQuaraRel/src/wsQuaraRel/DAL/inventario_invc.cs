/*
 * Serves an inventory count. It reads inventories, addresses, items and lots with SQL text built
 * from the arguments and run through common.ExecuteDataSet, and it records progress through stored
 * procedures called over OleDb. Those procedures are in PC_SOLRITRA_RF_INV (next pending address,
 * partial capture, finalization) and PC_COLETA_INVENT. Address strings are split into galpao, rua,
 * predio, nivel and apto by common helpers, and product numbers into code and digit by
 * common.GetCode and common.GetDigit. The class holds no fields, so each call builds its own query
 * or command and, for procedures, opens and closes its own connection. Three of the procedures
 * report errors through an output text, P_ERRO, which the methods turn into exceptions; otherwise
 * failure handling differs per method: some log through common.Log and rethrow, some replace the
 * error with a fixed message, and two return default values.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Data.OleDb;

namespace SOLRITRA.QuaraRel.wsQuaraRel.DAL
{
    /// <summary>
    /// Holds no fields, so calls on one instance do not affect each other and an instance can be
    /// created per request.
    /// </summary>
    public  class inventario_invc
    {
        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public inventario_invc()
        {
        }

        #endregion

        /// <summary>
        /// Decides the answer for an inventory of produto at the picking address endereco and
        /// returns a one-table DataSet whose ENDERECO column holds either the value 1, the value
        /// -1, or one formatted address per row. A first query reads the reservation state of the
        /// address, and the result picks one of the branches traced below.
        /// </summary>
        public System.Data.DataSet validaPicking(string endereco, decimal Store, decimal produto)
        {
            string str = "";
            try
            {
                string sql = ""; 

                // Reads the reserved product and the ees_aleatorio flag of the address, limited to
                // rows with ees_tipo_endereco_1 = 1, so an address of any other type yields no row
                // and ends in the -1 branch. Store is used both as deposit and as entity code.
                sql += " select ees_prod_rese,ees_aleatorio   from ag3ceest";
                sql = sql +   "  where ees_deposito = " + Store.ToString();
                sql = sql +   "  and ees_cod_entidade = " + Store.ToString();
                sql = sql +   " and ees_galpao = " + common.getGalpao(endereco).ToString();
                sql = sql +   " and ees_rua = " + common.getRua(endereco).ToString();
                sql = sql +   " and ees_nro = " + common.getPredio(endereco).ToString();
                // ees_apt is matched against the level and apartment values written one after the
                // other as text: level 2 and apartment 1 give 21, while level 2 and apartment 10
                // give 210.
                sql = sql +   " and ees_apt = " + common.getNivel(endereco).ToString() + common.getApto(endereco).ToString();
                sql += " and ees_tipo_endereco_1 = 1";
                str = DateTime.Now.TimeOfDay.ToString();
                str = str + " - LOG_INVC/validaPicking: ";
                str = str + sql.ToString();
                // The full SQL text is logged before it runs, so a failing statement can be found
                // in the log next to its error line.
                common.Log(str, true);

                DataSet vDataSet = common.ExecuteDataSet(sql);
                DataSet outSet = new DataSet();

                // Only the first returned row is used; any further matching rows are ignored.
                if (vDataSet.Tables[0].Rows.Count > 0)
                {
                    // The reserved product is read through its text form. A database null becomes
                    // an empty string, which Convert.ToDecimal rejects, and the resulting
                    // exception reaches the catch below.
                    decimal prod_rese = Convert.ToDecimal(vDataSet.Tables[0].Rows[0]["ees_prod_rese"].ToString());
                    string aleatorio = vDataSet.Tables[0].Rows[0]["ees_aleatorio"].ToString();
                    // The comparison is exact and case-sensitive: only the text N enters this
                    // branch, and any other value, including an empty one, goes to the else branch
                    // further down.
                    if (aleatorio.Equals("N"))
                    {
                        // This reads as: prod_rese differs from the requested product, negative
                        // included. In that case the method looks for the addresses reserved for
                        // the product. A reservation for this product falls to the else branch.
                        if (prod_rese != produto)
                        {
                            //ENDEREÇOS 2 RESERVADO, 1º NÃO RESERVADO - INVENTARIO RESERVADO : 2 ENDEREÇOS TO INVENT = 1000 NÃO RESERVADO, ENDERECO = 1001 DESTE O RESERVADO ESTÁ NA PICKING

                            sql = " select ees_galpao || '.' || to_char(ees_rua,'fm000') || '.' || to_char(ees_nro,'fm000') || '.' || to_char(ees_apt,'fm000') as ENDERECO   from ag3ceest";
                            // This statement lists every address with ees_tipo_endereco_1 = 1 in
                            // the deposit whose reserved product equals produto. The select list
                            // formats each one as galpao.rua.nro.apt with the last three padded to
                            // three digits, so 1, 5, 12, 34 become 1.005.012.034.
                            sql = sql +   "  where ees_deposito = " + Store.ToString();
                            sql = sql +   "  and ees_cod_entidade = " + Store.ToString();
                            sql += " and ees_tipo_endereco_1 = 1";
                            sql = sql +   " and ees_prod_rese = " + produto.ToString();

                            DataSet vDataSet2 = common.ExecuteDataSet(sql);

                            // ExecuteDataSet appears to return at least one table even for zero
                            // rows, so an empty first table also gets the -1 placeholder.
                            if (vDataSet2.Tables.Count == 0 || vDataSet2.Tables[0].Rows.Count == 0)
                            {
                                // Builds a placeholder: a new table with a single decimal column
                                // ENDERECO and one row set to -1, the value returned when no
                                // address is reserved for the product.
                                outSet.Tables.Add();
                                outSet.Tables[0].Columns.Add("ENDERECO", Type.GetType("System.Decimal"));
                                outSet.Tables[0].Rows.Add(outSet.Tables[0].NewRow());

                                DataRow r1 = outSet.Tables[0].Rows[0];
                                r1["ENDERECO"] = -1;

                                // AcceptChanges marks the added row as Unchanged, so the returned
                                // set carries no pending row state.
                                outSet.AcceptChanges();
                            }
                            else
                            {
                                // The query result is returned as is, so in this case ENDERECO
                                // holds text addresses rather than a decimal, possibly across
                                // several rows.
                                outSet = vDataSet2;
                            }
                        }
                        else
                        { 
                            //1ENDERECO RESERVADO - INVENTARIO RESERVADO OK
                            outSet.Tables.Add();
                            // An address with flag N that is reserved for produto itself needs no
                            // lookup: the result is a single row with ENDERECO = 1.
                            outSet.Tables[0].Columns.Add("ENDERECO", Type.GetType("System.Decimal"));
                            outSet.Tables[0].Rows.Add(outSet.Tables[0].NewRow());

                            DataRow r1 = outSet.Tables[0].Rows[0];
                            r1["ENDERECO"] = 1;
                            
                            outSet.AcceptChanges();
                        }
                    }
                    else
                    {
                        // Worked cases for a flag other than N with produto 500. A prod_rese of
                        // 500 or -1 makes the inner test false, so the negation runs the lookup of
                        // addresses reserved for 500. A prod_rese of 0 or 700 is zero or more and
                        // differs, so the else branch returns -1.
                        if (!(prod_rese >= 0 && prod_rese != produto))
                        {
                            //ALEATORIO - INVENTARIO RESERVADO
                            sql = " select ees_galpao || '.' || to_char(ees_rua,'fm000') || '.' || to_char(ees_nro,'fm000') || '.' || to_char(ees_apt,'fm000') as ENDERECO   from ag3ceest";
                            sql = sql +   "  where ees_deposito = " + Store.ToString();
                            sql = sql +   "  and ees_cod_entidade = " + Store.ToString();
                            sql += " and ees_tipo_endereco_1 = 1";
                            sql = sql +   " and ees_prod_rese = " + produto.ToString();

                            // Same statement and the same result handling as the lookup in the N
                            // branch, including the -1 placeholder when nothing is found.
                            DataSet vDataSet2 = common.ExecuteDataSet(sql);
                            
                            if (vDataSet2.Tables.Count == 0 || vDataSet2.Tables[0].Rows.Count == 0)
                            {
                                outSet.Tables.Add();
                                outSet.Tables[0].Columns.Add("ENDERECO", Type.GetType("System.Decimal"));
                                outSet.Tables[0].Rows.Add(outSet.Tables[0].NewRow());

                                DataRow r1 = outSet.Tables[0].Rows[0];
                                r1["ENDERECO"] = -1;

                                outSet.AcceptChanges();
                            }
                            else
                            {
                                outSet = vDataSet2;
                            }
                        }
                        else
                        {
                            //ALEATORIO - INVENTARIO NÃO RESERVADO
                            outSet.Tables.Add();
                            // An address of this kind that holds a different, non-negative
                            // reserved product gets the same -1 placeholder as a missing address,
                            // so the value alone does not tell these cases apart.
                            outSet.Tables[0].Columns.Add("ENDERECO", Type.GetType("System.Decimal"));
                            outSet.Tables[0].Rows.Add(outSet.Tables[0].NewRow());

                            DataRow r1 = outSet.Tables[0].Rows[0];
                            r1["ENDERECO"] = -1;

                            outSet.AcceptChanges();
                        }
                    }
                }
                else
                {
                    // No row for the address also yields -1. That covers a wrong store, a wrong
                    // address, or an address whose ees_tipo_endereco_1 is not 1.
                    outSet.Tables.Add();
                    outSet.Tables[0].Columns.Add("ENDERECO", Type.GetType("System.Decimal"));
                    outSet.Tables[0].Rows.Add(outSet.Tables[0].NewRow());

                    DataRow r = outSet.Tables[0].Rows[0];
                    r["ENDERECO"] = -1;

                    outSet.AcceptChanges();
                }
                // outSet is the freshly built placeholder set unless a lookup found rows, in which
                // case it is the lookup's own DataSet.
                return outSet;
            }
            catch (Exception ex)
            {
                // Errors from any step, including both queries and the decimal conversion, are
                // logged with their message only and the same exception object is rethrown to the
                // caller.
                str = DateTime.Now.TimeOfDay.ToString();
                str = str + " - LOG_INVC/validaPicking: erro: ";
                str = str + ex.Message.ToString();
                common.Log(str);
                throw ex;
            }
        }

        /// <summary>
        /// Valida o inventario e retorna a descricao e a quantidade de itens do mesmo.
        /// </summary>
        /// <param name="NumInv"></param>
        /// <returns></returns>
        public string validaInventario(decimal NumInv)
        {
            // Looks up inventory NumInv in AG2ICNTR by CNI_SEQUEN and returns only the first
            // selected column, CNI_DESCRICAO, as text; a null description comes back as an empty
            // string.
            string str = "";
            try
            {
                string sql ="";                    
                sql += " SELECT CNI_DESCRICAO, CNI_ITENS FROM AG2ICNTR ";
                sql = sql + " WHERE CNI_SEQUEN = " + NumInv.ToString();

                str = DateTime.Now.TimeOfDay.ToString();
                str = str + " - LOG_INVB/validaInventario: ";
                str = str + sql.ToString(); 
                common.Log(str, true);

                DataSet vDataSet = common.ExecuteDataSet(sql);
                // An unknown number is logged here and turned into an exception. That exception
                // then passes through the catch below, so it is logged a second time before
                // reaching the caller.
                if (vDataSet.Tables[0].Rows.Count == 0)
                {
                    str = DateTime.Now.TimeOfDay.ToString();
                    str = str + " - LOG_INVB/validaInventario: ";
                    str = str + "Numero de inventario invalido - não achou o registro";
                    common.Log(str, true);
                    throw new Exception("Número de inventário inválido");
                }

                // Only the first row is read, so several rows with the same CNI_SEQUEN still
                // produce a single description.
                return vDataSet.Tables[0].Rows[0][0].ToString();
            }
            catch (Exception ex)
            {
                str = DateTime.Now.TimeOfDay.ToString();
                str = str + " - LOG_INVB/validaInventario erro: ";
                str = str + ex.Message.ToString();
                common.Log(str);
                throw ex;
            }
        }

        /// <summary>
        /// Busca o proximo endereco pendente no inventario.
        /// </summary>
        /// <param name="NumInv"></param>
        /// <param name="Store"></param>
        /// <param name="SystemUser"></param>
        /// <returns></returns>
        public object[] ProxEndereco(decimal NumInv, decimal Store, string SystemUser)
        {
            // Asks PROC_PROXIMO_ENDERECO_PEND for the next pending address of inventory NumInv for
            // this store and user and returns its eleven output values as an object array. A
            // status of -1 is not treated as an error and yields a fixed array instead.
            string str = "";
            // Declared outside the try so the finally block can close the connection on every
            // path.
            OleDbConnection conn = null;
            try
            {
                OleDbCommand cmm = new OleDbCommand();
                conn = new OleDbConnection(common.ConnectionString());

                cmm.Connection = conn;
                // OleDb binds stored-procedure parameters by position, not by name. The order of
                // these Add calls, the three inputs first and the outputs after them, has to match
                // the procedure's parameter list; the names only serve the lookups in this method.
                cmm.Parameters.Add("P_LOJA", OleDbType.Numeric);
                cmm.Parameters.Add("P_USUARIO", OleDbType.VarChar);
                cmm.Parameters.Add("P_INVENT", OleDbType.Numeric);

                str = DateTime.Now.TimeOfDay.ToString();
                str = str + " - LOG_INVB/ProxEndereco: ";
                str = str + common.GetCode(Store).ToString() + ", ";
                str = str + SystemUser.ToString() + ", ";
                str = str + NumInv.ToString();
                common.Log(str);

                // The store passes through common.GetCode here and in the log line above, whereas
                // Grava_invent passes Store unchanged.
                cmm.Parameters["P_LOJA"].Value = common.GetCode(Store);
                cmm.Parameters["P_USUARIO"].Value = SystemUser;
                cmm.Parameters["P_INVENT"].Value = NumInv;

                cmm.CommandType = System.Data.CommandType.StoredProcedure;

                // Each output parameter is created with a fixed size and an initial value of 0;
                // the numeric outputs use precision 32 and scale 0.
                OleDbParameter p2 = new OleDbParameter("P_SEQUENCIA", OleDbType.Numeric, 10, ParameterDirection.Output, false, ((System.Byte)(32)), ((System.Byte)(0)), "P_SEQUENCIA", DataRowVersion.Current, 0);
                cmm.Parameters.Add(p2);

                OleDbParameter p11 = new OleDbParameter("P_GALPAO", OleDbType.Numeric, 3, ParameterDirection.Output, false, ((System.Byte)(32)), ((System.Byte)(0)), "P_GALPAO", DataRowVersion.Current, 0);
                cmm.Parameters.Add(p11);

                OleDbParameter p12 = new OleDbParameter("P_RUA", OleDbType.Numeric, 3, ParameterDirection.Output, false, ((System.Byte)(32)), ((System.Byte)(0)), "P_RUA", DataRowVersion.Current, 0);
                cmm.Parameters.Add(p12);

                OleDbParameter p13 = new OleDbParameter("P_PREDIO", OleDbType.Numeric, 3, ParameterDirection.Output, false, ((System.Byte)(32)), ((System.Byte)(0)), "P_PREDIO", DataRowVersion.Current, 0);
                cmm.Parameters.Add(p13);

                OleDbParameter p14 = new OleDbParameter("P_NIVEL", OleDbType.Numeric, 3, ParameterDirection.Output, false, ((System.Byte)(32)), ((System.Byte)(0)), "P_NIVEL", DataRowVersion.Current, 0);
                cmm.Parameters.Add(p14);

                OleDbParameter p15 = new OleDbParameter("P_APTO", OleDbType.Numeric, 3, ParameterDirection.Output, false, ((System.Byte)(32)), ((System.Byte)(0)), "P_APTO", DataRowVersion.Current, 0);
                cmm.Parameters.Add(p15);

                // The lot code is the only text output besides P_ERRO, sized to 30 characters.
                OleDbParameter p16 = new OleDbParameter("p_codlote", OleDbType.VarChar, 30, ParameterDirection.Output, false, ((System.Byte)(0)), ((System.Byte)(0)), "p_codlote", DataRowVersion.Current, 0);
                cmm.Parameters.Add(p16);

                OleDbParameter p20 = new OleDbParameter("p_validade", OleDbType.Numeric, 10, ParameterDirection.Output, false, ((System.Byte)(32)), ((System.Byte)(0)), "p_validade", DataRowVersion.Current, 0);
                cmm.Parameters.Add(p20);

                OleDbParameter p21 = new OleDbParameter("p_tipoend", OleDbType.Numeric, 10, ParameterDirection.Output, false, ((System.Byte)(32)), ((System.Byte)(0)), "p_tipoend", DataRowVersion.Current, 0);
                cmm.Parameters.Add(p21);

                OleDbParameter p22 = new OleDbParameter("p_nlote", OleDbType.Numeric, 10, ParameterDirection.Output, false, ((System.Byte)(32)), ((System.Byte)(0)), "p_nlote", DataRowVersion.Current, 0);
                cmm.Parameters.Add(p22);

                OleDbParameter p23 = new OleDbParameter("p_secao", OleDbType.Numeric, 10, ParameterDirection.Output, false, ((System.Byte)(32)), ((System.Byte)(0)), "p_secao", DataRowVersion.Current, 0);
                cmm.Parameters.Add(p23);


                // P_ERRO is added last and carries the procedure's status text, up to 260
                // characters.
                OleDbParameter p = new OleDbParameter("P_ERRO", OleDbType.VarChar, 260, ParameterDirection.Output, false, ((System.Byte)(0)), ((System.Byte)(0)), "P_ERRO", DataRowVersion.Current, 0);
                cmm.Parameters.Add(p);

                cmm.CommandText = "PC_SOLRITRA_RF_INV.PROC_PROXIMO_ENDERECO_PEND";

                conn.Open();
                // ExecuteNonQuery fills the Value of each output parameter, so none of them is
                // read before this call.
                cmm.ExecuteNonQuery();

                // Status rules: empty text (a database null also turns empty through ToString) or
                // -1 are not errors. Any other text is logged and thrown as the exception message,
                // after which the catch logs it again.
                if (!p.Value.ToString().Trim().Equals("") && !p.Value.ToString().Trim().Equals("-1"))
                {
                    str = DateTime.Now.TimeOfDay.ToString();
                    str = str + " - LOG_INVC/ProxEndereco retorno erro: ";
                    str = str + p.Value.ToString();
                    common.Log(str);
                    throw new System.Exception(p.Value.ToString());
                }

                // Slot order of the returned array: 0 sequence, 1 galpao, 2 rua, 3 predio, 4
                // nivel, 5 apto, 6 lot code, 7 validade, 8 tipoend, 9 nlote, 10 secao.
                object[] vRet = new object[11];
                if (p.Value.ToString().Trim().Equals("-1"))
                {
                    // With status -1 the array is filled with text: -1 in slot 0, an empty lot
                    // code in slot 6 and 0 in every other slot.
                    vRet[0] = "-1";
                    vRet[1] = "0";
                    vRet[2] = "0";
                    vRet[3] = "0";
                    vRet[4] = "0";
                    vRet[5] = "0";
                    vRet[6] = "";
                    vRet[7] = "0";
                    vRet[8] = "0";
                    vRet[9] = "0";
                    vRet[10] = "0";
                }
                else
                {
                    // Otherwise the raw output values are copied, so their runtime types come from
                    // the provider: decimals for numeric outputs, a string for the lot code, or
                    // DBNull where the procedure left a null.
                    vRet[0] = p2.Value;
                    vRet[1] = p11.Value;
                    vRet[2] = p12.Value;
                    vRet[3] = p13.Value;
                    vRet[4] = p14.Value;
                    vRet[5] = p15.Value;
                    vRet[6] = p16.Value;
                    vRet[7] = p20.Value;
                    vRet[8] = p21.Value;
                    vRet[9] = p22.Value;
                    vRet[10] = p23.Value;
                }

                // Each slot is logged through ToString, which also works for DBNull and then gives
                // an empty field in the log line.
                str = DateTime.Now.TimeOfDay.ToString();
                str = str + " - LOG_INVC/ProxEndereco retorno: ";
                str = str + vRet[0].ToString() + ", ";
                str = str + vRet[1].ToString() + ", ";
                str = str + vRet[2].ToString() + ", ";
                str = str + vRet[3].ToString() + ", ";
                str = str + vRet[4].ToString() + ", ";
                str = str + vRet[5].ToString() + ", ";
                str = str + vRet[6].ToString() + ", ";
                str = str + vRet[7].ToString() + ", ";
                str = str + vRet[8].ToString() + ", ";
                str = str + vRet[9].ToString() + ", ";
                str = str + vRet[10].ToString();
                common.Log(str);

                // The command and connection are released here on the success path. If an exception
                // is thrown above, the connection is closed in the finally block.
                cmm.Dispose();
                conn.Close();

                return vRet;
            }
            catch (Exception ex)
            {
                // Failures from opening, executing or the P_ERRO check are logged under the same
                // retorno label as the success line and rethrown.
                str = DateTime.Now.TimeOfDay.ToString();
                str = str + " - LOG_INVC/ProxEndereco retorno: ";
                str = str + ex.Message.ToString();
                common.Log(str);
                throw ex;
            }
            finally
            {
                if (conn != null) conn.Close();
            }
        }

        /// <summary>
        /// Sends one counted entry to proc_confirma_captura_parcial. The entry holds the inventory,
        /// store, user, lot data, product code, the five parts of the address, pallet, quantities
        /// and validade. Nothing is returned, so failure is signalled only by an exception.
        /// </summary>
        public void Grava_invent(decimal NumInv, decimal Store, string SystemUser, decimal Prod, string endereco, decimal Pallet, decimal qtdemb, decimal qtduni, decimal validade, string Lote, string Lote_Anterior, decimal NLote, decimal Secao)
        {
            string str = "";
            try
            {
                OleDbCommand cmm = new OleDbCommand();
                OleDbConnection conn = new OleDbConnection(common.ConnectionString());

                cmm.Connection = conn;
                // Positional binding again: these seventeen inputs, followed by P_ERRO, must keep
                // the procedure's parameter order.
                cmm.Parameters.Add("P_LOJA", OleDbType.Numeric);
                cmm.Parameters.Add("P_USUARIO", OleDbType.VarChar);
                cmm.Parameters.Add("p_nlote", OleDbType.Numeric);
                cmm.Parameters.Add("p_secao", OleDbType.Numeric);
                cmm.Parameters.Add("P_INVENT", OleDbType.Numeric);
                cmm.Parameters.Add("P_PRODUTO", OleDbType.Numeric);
                cmm.Parameters.Add("p_codlote", OleDbType.VarChar);
                cmm.Parameters.Add("p_codloteant", OleDbType.VarChar);
                cmm.Parameters.Add("P_GALPAO", OleDbType.Numeric);
                cmm.Parameters.Add("P_RUA", OleDbType.Numeric);
                cmm.Parameters.Add("P_PREDIO", OleDbType.Numeric);
                cmm.Parameters.Add("P_NIVEL", OleDbType.Numeric);
                cmm.Parameters.Add("P_APTO", OleDbType.Numeric);
                cmm.Parameters.Add("P_PALETE", OleDbType.Numeric);
                cmm.Parameters.Add("P_QTDEMB", OleDbType.Numeric);
                cmm.Parameters.Add("P_QTDUNI", OleDbType.Numeric);
                cmm.Parameters.Add("P_VALIDADE", OleDbType.Numeric);

                str = DateTime.Now.TimeOfDay.ToString();
                str = str + " - LOG_INVC/Grava_invent: ";
                // SystemUser, Lote and Lote_Anterior are dereferenced by ToString while this log
                // line is built, so a null in any of them throws here, before the database is
                // contacted.
                str = str + Store.ToString() + ", ";
                str = str + SystemUser.ToString() + ", ";
                str = str + NLote.ToString() + ", ";
                str = str + Secao.ToString() + ", ";
                str = str + NumInv.ToString() + ", ";
                str = str + common.GetCode(Prod).ToString() + ", ";
                str = str + Lote.ToString() + ", ";
                str = str + Lote_Anterior.ToString() + ", ";
                str = str + common.getGalpao(endereco).ToString() + ", ";
                str = str + common.getRua(endereco).ToString() + ", ";
                str = str + common.getPredio(endereco).ToString() + ", ";
                str = str + common.getNivel(endereco).ToString() + ", ";
                str = str + common.getApto(endereco).ToString() + ", ";
                str = str + Pallet.ToString() + ", ";
                str = str + qtdemb.ToString() + ", ";
                str = str + qtduni.ToString() + ", ";
                str = str + validade.ToString();
                common.Log(str);

                // Store goes to P_LOJA unchanged, while the product is reduced by common.GetCode.
                // The address string is split into galpao, rua, predio, nivel and apto by the
                // common helpers, each called once for the log and again here.
                cmm.Parameters["P_LOJA"].Value = Store;
                cmm.Parameters["P_USUARIO"].Value = SystemUser;
                cmm.Parameters["p_nlote"].Value = NLote;
                cmm.Parameters["p_secao"].Value = Secao;
                cmm.Parameters["P_INVENT"].Value = NumInv;
                cmm.Parameters["P_PRODUTO"].Value = common.GetCode(Prod);
                cmm.Parameters["p_codlote"].Value = Lote;
                cmm.Parameters["p_codloteant"].Value = Lote_Anterior;
                cmm.Parameters["P_GALPAO"].Value = common.getGalpao(endereco);
                cmm.Parameters["P_RUA"].Value = common.getRua(endereco);
                cmm.Parameters["P_PREDIO"].Value = common.getPredio(endereco);
                cmm.Parameters["P_NIVEL"].Value = common.getNivel(endereco);
                cmm.Parameters["P_APTO"].Value = common.getApto(endereco);
                cmm.Parameters["P_PALETE"].Value = Pallet;
                cmm.Parameters["P_QTDEMB"].Value = qtdemb;
                cmm.Parameters["P_QTDUNI"].Value = qtduni;
                cmm.Parameters["P_VALIDADE"].Value = validade;

                cmm.CommandType = System.Data.CommandType.StoredProcedure;

                OleDbParameter p = new OleDbParameter("P_ERRO", OleDbType.VarChar, 260, ParameterDirection.Output, false, ((System.Byte)(0)), ((System.Byte)(0)), "P_ERRO", DataRowVersion.Current, 0);
                cmm.Parameters.Add(p);

                cmm.CommandText = "PC_SOLRITRA_RF_INV.proc_confirma_captura_parcial";

                conn.Open();
                // The inner try/finally disposes the command and closes the connection whether the
                // call fails, P_ERRO reports an error, or it succeeds.
                try
                {
                cmm.ExecuteNonQuery();

                // Unlike ProxEndereco, any non-empty status, -1 included, is an error here. The
                // exception raised is caught by the outer catch and logged a second time.
                if (!p.Value.ToString().Trim().Equals(""))
                {
                    str = DateTime.Now.TimeOfDay.ToString();
                    str = str + " - LOG_INVB/Grava_invent: ";
                    str = str + p.Value.ToString();
                    common.Log(str);
                    throw new System.Exception(p.Value.ToString());
                }

                }
                finally
                {
                cmm.Dispose();
                conn.Close();
                }
            }
            catch (Exception ex)
            {
                str = DateTime.Now.TimeOfDay.ToString();
                str = str + " - LOG_INVB/Grava_invent: ";
                str = str + ex.Message.ToString();
                common.Log(str);
                throw ex;
            }
        }

        /// <summary>
        /// Ends capture for one rua and lado of inventory NumInv by calling proc_finaliza_captura.
        /// As in ProxEndereco, the store passes through common.GetCode both in the log and in
        /// P_LOJA.
        /// </summary>
        public void Finaliza_invent(decimal NumInv, decimal Store, decimal Rua, decimal lado, string SystemUser)
        {
            string str = "";
            try
            {
                OleDbCommand cmm = new OleDbCommand();
                OleDbConnection conn = new OleDbConnection(common.ConnectionString());

                cmm.Connection = conn;
                // Five inputs in procedure order, with P_ERRO added after them.
                cmm.Parameters.Add("P_LOJA", OleDbType.Numeric);
                cmm.Parameters.Add("P_USUARIO", OleDbType.VarChar);
                cmm.Parameters.Add("P_INVENT", OleDbType.Numeric);
                cmm.Parameters.Add("P_RUA", OleDbType.Numeric);
                cmm.Parameters.Add("P_LADO", OleDbType.Numeric);

                str = DateTime.Now.TimeOfDay.ToString();
                str = str + " - LOG_INVC/Finaliza_invent: ";
                str = str + common.GetCode(Store).ToString() + ", ";
                str = str + SystemUser.ToString() + ", ";
                str = str + NumInv.ToString() + ", ";
                str = str + Rua.ToString() + ", ";
                str = str + lado.ToString();
                common.Log(str);

                cmm.Parameters["P_LOJA"].Value = common.GetCode(Store);
                cmm.Parameters["P_USUARIO"].Value = SystemUser;
                cmm.Parameters["P_INVENT"].Value = NumInv;
                cmm.Parameters["P_RUA"].Value = Rua;
                cmm.Parameters["P_LADO"].Value = lado;

                cmm.CommandType = System.Data.CommandType.StoredProcedure;

                OleDbParameter p = new OleDbParameter("P_ERRO", OleDbType.VarChar, 260, ParameterDirection.Output, false, ((System.Byte)(0)), ((System.Byte)(0)), "P_ERRO", DataRowVersion.Current, 0);
                cmm.Parameters.Add(p);

                cmm.CommandText = "PC_SOLRITRA_RF_INV.proc_finaliza_captura"; 

                conn.Open();
                try
                {
                cmm.ExecuteNonQuery();

                // Any non-empty status text is thrown; a null status reads as empty and counts as
                // success.
                if (!(p.Value.ToString().Trim().Equals("")))
                {
                    str = DateTime.Now.TimeOfDay.ToString();
                    str = str + " - LOG_INVC/Finaliza_invent retorno erro: ";
                    str = str + p.Value.ToString(); ;
                    common.Log(str);
                    throw new System.Exception(p.Value.ToString());
                }

                }
                finally
                {
                cmm.Dispose();
                conn.Close();
                }
            }
            catch (Exception ex)
            {
                str = DateTime.Now.TimeOfDay.ToString();
                str = str + " - LOG_INVC/Finaliza_invent retorno erro: ";
                str = str + ex.Message.ToString();
                common.Log(str);
                throw ex;
            }
        }  
  
        /// <summary>
        /// Lists the lot rows recorded for one product at one address in inventory CodInv, ordered
        /// by inv_validade ascending. There is no catch here, so query errors reach the caller
        /// without being logged by this method.
        /// </summary>
        public DataSet ConsultaLotes(decimal CodInv, decimal Store, decimal CodProd, string Endereco)
        {
            string str = "";
            string sql = "";
            // Rebuilds the address as one digit string for inv_locfisica: rua and predio are
            // padded to three digits, nivel to two, and galpao and apto are used as they come. For
            // galpao 1, rua 5, predio 12, nivel 3 and apto 4 the value is 1005012034, inserted
            // into the SQL unquoted.
            string Endereco_1 = common.getGalpao(Endereco)
              + common.getRua(Endereco).ToString().PadLeft(3, '0')
              + common.getPredio(Endereco).ToString().PadLeft(3, '0')
              + common.getNivel(Endereco).ToString().PadLeft(2, '0')
              + common.getApto(Endereco).ToString();

            sql += " SELECT inv_sequencia, inv_loteorig, inv_qtdemb, inv_validade ";
            sql += " FROM AG2WCINV ";
            sql = sql + " WHERE INV_NUMERO     = " + CodInv.ToString();
            sql = sql + " and   inv_loja	      = " + Store.ToString();
            // The product number is split by common.GetCode and common.GetDigit into the
            // inv_codprod and inv_digprod columns.
            sql = sql + " and   inv_codprod    = " + common.GetCode(CodProd);
            sql = sql + " and   inv_digprod    = " + common.GetDigit(CodProd);
            sql = sql + " AND   inv_locfisica  = " + Endereco_1;
            sql += " ORDER BY inv_validade ";

            str = DateTime.Now.TimeOfDay.ToString();
            str = str + " - inventario_invc/ConsultaLotes: ";
            str = str + sql.ToString(); 
            common.Log(str, true);

            DataSet vDataSet = new DataSet();
            vDataSet = common.ExecuteDataSet(sql);

            str = DateTime.Now.TimeOfDay.ToString();
            str = str + " - inventario_invc/ConsultaLotes: ";
            // The row count is read from the first table, so this line expects ExecuteDataSet to
            // return at least one table.
            str = str + vDataSet.Tables[0].Rows.Count.ToString();
            common.Log(str);

            return vDataSet;
        }

        /// <summary>
        /// Returns the item list of inventory CodInv, joined to aa3citem for the short description;
        /// only CodInv restricts the query.
        /// </summary>
        public DataSet ConsultaItens(decimal CodInv, decimal Store, string SystemUser)
        {
            string str = "";
            string sql = "";
            try
            {
                sql += " SELECT itv_item, itv_digito,itv_digitado,git_desc_reduz ";
                sql += " FROM AG5ITINV,aa3citem  ";
                sql = sql + " WHERE itv_num_invent = " + CodInv.ToString();
                sql += " and git_cod_item = itv_item ";

                str = DateTime.Now.TimeOfDay.ToString();
                str = str + " - inventario_invc/ConsultaItens: ";
                str = str + sql.ToString(); 
                common.Log(str, true);

                DataSet vDataSet = new DataSet();
                vDataSet = common.ExecuteDataSet(sql);

                str = DateTime.Now.TimeOfDay.ToString();
                str = str + " - inventario_invc/ConsultaItens: ";
                str = str + vDataSet.Tables[0].Rows.Count.ToString();
                common.Log(str);

                return vDataSet;
            }
            catch (Exception ex)
            {
                str = DateTime.Now.TimeOfDay.ToString();
                str = str + " - LOG_INVC/ConsultaItens erro: ";
                str = str + ex.Message.ToString();
                common.Log(str);
                throw ex;
            }
        }

        /// <summary>
        /// Resolves lot sequence CodLote in the store's deposit to its main product and lot number,
        /// returned as two trimmed strings.
        /// </summary>
        public object[] valida_CodLote(decimal Store, decimal CodLote)
        {
            string str = ""; string sql = "";
            // Both slots start as empty strings, which is also the result when no row matches.
            object[] vRet = new object[2];
            vRet[0] = ""; vRet[1] = "";

            try
            {
                // The product column is returned with the value of DAC(lote_prod_princ) appended
                // to it as text.
                sql += " select lote_prod_princ || DAC(lote_prod_princ) AS lote_prod_princ, lote_num_lote ";
                sql += " from  ag5clote, aa1ditem ";
                sql = sql + " where lote_deposito    = " + common.GetCode(Store);
                sql = sql + " and   lote_numseq_lote = " + CodLote.ToString();
                sql += " and   det_cod_item     = lote_prod_princ ";
                // Only products whose det_controle_lote_serie is '1' qualify, so a lot of a
                // product with any other value comes back like a missing lot.
                sql += " and   det_controle_lote_serie  = '1' ";


                str = DateTime.Now.TimeOfDay.ToString();
                str = str + " - inventario_invc/valida_CodLote: ";
                str = str + sql.ToString();
                common.Log(str, true);

                DataSet vDataSet = new DataSet();
                vDataSet = common.ExecuteDataSet(sql);

                str = DateTime.Now.TimeOfDay.ToString();
                str = str + " - inventario_invc/valida_CodLote: ";
                str = str + vDataSet.Tables[0].Rows.Count.ToString();
                common.Log(str);

                if (vDataSet.Tables[0].Rows.Count > 0)
                {
                    vRet[0] = vDataSet.Tables[0].Rows[0]["lote_prod_princ"].ToString().Trim();
                    vRet[1] = vDataSet.Tables[0].Rows[0]["lote_num_lote"].ToString().Trim();
                }
            }
            catch (Exception ex)
            {
                // Errors are logged but not rethrown, so the caller receives the two empty strings
                // exactly as for an unknown lot.
                str = DateTime.Now.TimeOfDay.ToString();
                str = str + " - LOG_INVC/valida_CodLote erro: ";
                str = str + ex.Message.ToString();
                common.Log(str);
            }

            return vRet;
        }

        /// <summary>
        /// Returns ees_tipo_endereco_1 of the address in the store's deposit, or 0 when the address
        /// does not exist.
        /// </summary>
        public decimal valida_Endereco(decimal Store, string Endereco)
        {
            string str = "";
            string sql = "";
            
            try
            {
                sql += " select ees_tipo_endereco_1  ";
                sql += " from ag3ceest ";
                // Unlike validaPicking, only ees_deposito is filtered, not ees_cod_entidade, and
                // the address type is not restricted.
                sql = sql + " where ees_deposito = " + Store.ToString();
                sql = sql + " and   ees_galpao   = " + common.getGalpao(Endereco);
                sql = sql + " and   ees_rua      = " + common.getRua(Endereco);
                sql = sql + " and   ees_nro      = " + common.getPredio(Endereco);                
                sql = sql + " and   ees_apt      = " + common.getNivel(Endereco) + common.getApto(Endereco);

                str = DateTime.Now.TimeOfDay.ToString();
                str = str + " - inventario_invc/valida_Endereco: ";
                str = str + sql.ToString(); 
                common.Log(str, true);

                DataSet vDataSet = new DataSet();
                vDataSet = common.ExecuteDataSet(sql);

                str = DateTime.Now.TimeOfDay.ToString();
                str = str + " - inventario_invc/valida_Endereco: ";
                str = str + vDataSet.Tables[0].Rows.Count.ToString();
                common.Log(str);

                decimal ret = 0;
                if (vDataSet.Tables[0].Rows.Count > 0)
                    ret = Convert.ToDecimal(vDataSet.Tables[0].Rows[0][0].ToString());

                return ret;
            }
            catch (Exception ex)
            {
                str = DateTime.Now.TimeOfDay.ToString();
                str = str + " - LOG_INVC/valida_Endereco erro: ";
                str = str + ex.Message.ToString();
                common.Log(str);
                // Every failure, including a query error, reaches the caller as the same Endereço
                // Inválido message; the original message is kept only in the log.
                throw new Exception("Endereço Inválido");
            }
        }

        /// <summary>
        /// Answers 1 when the product, split into code and digit, appears in the item list of
        /// inventory CodInv, and 0 otherwise. itv_contagem is selected, but only the row count
        /// decides the result.
        /// </summary>
        public decimal valida_ProdInvent(decimal Store, decimal CodInv, decimal CodProd)
        {
            string str = "";
            string sql = "";
            try
            {
                sql += " select itv_contagem ";
                sql += " from   ag5itinv ";
                sql = sql + " where itv_num_invent = " + CodInv.ToString();
                sql = sql + " and   itv_item       = " + common.GetCode(CodProd);
                sql = sql + " and   itv_digito     = " + common.GetDigit(CodProd);

                str = DateTime.Now.TimeOfDay.ToString();
                str = str + " - inventario_invc/valida_ProdInvent: ";
                str = str + sql.ToString(); 
                common.Log(str, true);

                DataSet vDataSet = new DataSet();
                vDataSet = common.ExecuteDataSet(sql);

                str = DateTime.Now.TimeOfDay.ToString();
                str = str + " - inventario_invc/valida_ProdInvent: ";
                str = str + vDataSet.Tables[0].Rows.Count.ToString();
                common.Log(str);

                if (vDataSet.Tables[0].Rows.Count > 0)
                    return 1;
                else
                    return 0;
            }
            catch (Exception ex)
            {
                str = DateTime.Now.TimeOfDay.ToString();
                str = str + " - LOG_INVC/valida_Endereco erro: ";
                str = str + ex.Message.ToString();
                common.Log(str);
                // Any error is logged and replaced by a fixed message for the caller.
                throw new Exception("Erro ao consultar produto no inventário.");
            }
        }

        /// <summary>
        /// </summary>
        /// <param name="NumInv"></param>
        /// <param name="CodItem"></param>
        /// <param name="SystemUser"></param>
        /// <param name="Store"></param>
        /// <returns></returns>
        public DataSet GetProductInvent(decimal NumInv, decimal CodItem, string SystemUser, decimal Store)
        {
            // Loads user SystemUser's inventory lines for inventory NumInv in this store. For
            // CodItem > 0 it loads the lines of one product; for CodItem <= 0 it loads every line
            // whose INV_DATACARGA is 0. The product details from Product.detProdutos also serve as
            // a fallback result.
            try
            {
                string str = "";
                string sql = "";
                DataSet vDataSet = new DataSet();
                // With a product given, its details must exist. Their COD_ITEM column, not CodItem
                // itself, supplies the code and digit used in the filter and in the procedure call
                // below.
                if (CodItem > 0)
                {
                    /*Consulta tb_itens para retornar a descrição do produto*/
                    Product p = new Product();
                    vDataSet = p.detProdutos(CodItem, Store);
                    if (vDataSet.Tables[0].Rows.Count == 0)
                        throw new Exception("Produto não cadastrado");
                }

                sql += " SELECT INV_DATACARGA, INV_EAN AS EAN, GIT_COD_ITEM || GIT_DIGITO AS COD_ITEM, git_referencia, ";
                sql += " GIT_DESCRICAO, GIT_TPO_EMB_FOR, GIT_EMB_FOR, INV_QTDEUN, INV_QTDEMB, 'TRUE' AS ALTERACAO, ITV_DIGITADO, ITV_CONTAGEM, 'FALSE' AS ALTERACAO ";
                sql += " FROM AG2WCINV, AA3CITEM, AG5ITINV ";
                sql = sql + " WHERE INV_NUMERO      = " + NumInv.ToString();
                sql = sql + " AND   INV_LOJA        = " + Store.ToString();
                // Without a product, only lines still at INV_DATACARGA = 0 are listed.
                if (CodItem <= 0)
                {
                    sql += " AND   INV_DATACARGA   = 0";
                }
                sql += " AND   GIT_COD_ITEM    = INV_CODPROD";
                sql += " AND   inv_codprod     = GIT_COD_ITEM ";
                sql += " AND   itv_num_invent  = INV_NUMERO ";
                sql += " AND   itv_item        = INV_CODPROD ";
                // The user name is quoted with single quotes doubled and compared with the text
                // padded to 20 characters by rpad, so ab'c becomes rpad('ab''c',20,' '). A null
                // SystemUser is treated as an empty string.
                sql = sql +   " AND   INV_USUARIO     = rpad('" + (SystemUser ?? "").Replace("'", "''") + "',20,' ')";
                if (CodItem > 0)
                {
                    sql = sql + " AND   inv_codprod        = " + common.GetCode(Convert.ToDecimal(vDataSet.Tables[0].Rows[0]["COD_ITEM"].ToString()));
                    sql = sql + " AND   inv_digprod        = " + common.GetDigit(Convert.ToDecimal(vDataSet.Tables[0].Rows[0]["COD_ITEM"].ToString()));
                }
                // Grouping on every selected non-constant column folds identical lines into a
                // single row.
                sql += " GROUP BY INV_DATACARGA, INV_EAN, GIT_COD_ITEM || GIT_DIGITO, ";
                sql += " git_referencia,  GIT_DESCRICAO, GIT_TPO_EMB_FOR, GIT_EMB_FOR, INV_QTDEUN, INV_QTDEMB, ITV_DIGITADO, ITV_CONTAGEM ";

                str = DateTime.Now.TimeOfDay.ToString();
                str = str + " - Product/GetProductInvent: ";
                str = str + sql.ToString(); 
                common.Log(str, true);

                DataSet ret = common.ExecuteDataSet(sql);

                str = DateTime.Now.TimeOfDay.ToString();
                str = str + " - Product/GetProductInvent retorno: ";
                str = str + ret.Tables[0].Rows.Count.ToString();
                common.Log(str);

                if (CodItem > 0)
                {
                    // A single line whose INV_DATACARGA is not the text 0 is logged as already
                    // finalized, and proc_zera_lancamento_anterior is run for it. The method then
                    // returns the product details from detProdutos rather than the inventory line.
                    if (ret.Tables[0].Rows.Count == 1)
                    {
                        if (ret.Tables[0].Rows[0]["INV_DATACARGA"].ToString() != "0")
                        {
                            str = DateTime.Now.TimeOfDay.ToString();
                            str = str + " - Product/GetProductInvent retorno: ";
                            str = str + "Item já finalizado neste inventário. - ";
                            str = str + ret.Tables[0].Rows[0]["INV_DATACARGA"].ToString();
                            common.Log(str);

                            // This branch opens its own connection; the finally disposes the
                            // command and closes the connection even if the procedure fails, and
                            // the error then reaches the outer catch.
                            OleDbConnection conn = new OleDbConnection(common.ConnectionString());
                            OleDbCommand cmm = new OleDbCommand();
                            conn.Open();
                            try
                            {

                            cmm.Connection = conn;
                            cmm.CommandType = System.Data.CommandType.StoredProcedure;
                            // Four inputs bound by position. No P_ERRO output is declared, so this
                            // procedure can only report failure through an exception.
                            cmm.Parameters.Add("pNroInvent", OleDbType.Numeric);
                            cmm.Parameters.Add("pFilial", OleDbType.Numeric);
                            cmm.Parameters.Add("pProduto", OleDbType.Numeric);
                            cmm.Parameters.Add("pUsuario", OleDbType.VarChar);

                            str = DateTime.Now.TimeOfDay.ToString();
                            str = str + " - product/GetProductInvent: ";
                            str = str + NumInv.ToString() + ", ";
                            str = str + Store.ToString() + ", ";
                            str = str + common.GetCode(Convert.ToDecimal(vDataSet.Tables[0].Rows[0]["COD_ITEM"].ToString())) + ", ";
                            str = str + SystemUser.ToString();
                            common.Log(str);

                            cmm.Parameters["pNroInvent"].Value = NumInv;
                            // The store passes through common.GetCode here, while the WHERE clause
                            // above compared INV_LOJA with Store unchanged.
                            cmm.Parameters["pFilial"].Value = common.GetCode(Store);
                            cmm.Parameters["pProduto"].Value = common.GetCode(Convert.ToDecimal(vDataSet.Tables[0].Rows[0]["COD_ITEM"].ToString()));
                            cmm.Parameters["pUsuario"].Value = SystemUser;
                            cmm.CommandType = System.Data.CommandType.StoredProcedure;

                            cmm.CommandText = "PC_COLETA_INVENT.proc_zera_lancamento_anterior";

                            cmm.ExecuteNonQuery();
                            }
                            finally
                            {
                            cmm.Dispose();
                            conn.Close();
                            }
                            return vDataSet;
                        }                        
                    }
                }

                // Final choice: the inventory lines are returned when there are any, or when
                // CodItem is exactly 0; otherwise the product details are returned. For CodItem
                // -5, detProdutos is never called, so the DataSet returned when no lines match has
                // no tables.
                if (ret.Tables[0].Rows.Count > 0 || CodItem == 0)
                    return ret;
                else
                    return vDataSet;
            }
            catch (Exception ex)
            {
                // Any error, including Produto não cadastrado, is wrapped in a new exception that
                // keeps only the message; nothing is logged here.
                throw new Exception(ex.Message);
            }
        }        
        /// <summary>
        /// Finds the product stored at one address in this store, with its git_codigo_ean13 value,
        /// description, and packaging type and size joined into one text.
        /// </summary>
        public DataSet getProduto(decimal Store, string Endereco)
        {
            string str = "";
            string sql = "";
            try
            {
                sql =  "select les_produto, git_codigo_ean13, git_descricao, (git_tpo_emb_for||git_emb_for) as git_emb_for from   ag3clest , aa3citem ";
                // Store is appended through its default string form and used for both the deposit
                // and the entity column.
                sql = sql +   "where  les_deposito     = " + Store;
                sql = sql +   " and    les_cod_entidade = " + Store;
                sql = sql +   " and    les_galpao       = " + common.getGalpao(Endereco);
                sql = sql +   " and    les_rua          = " + common.getRua(Endereco);
                sql = sql +   " and    les_nro          = " + common.getPredio(Endereco);
                sql = sql +   " and    les_apt          = " + common.getNivel(Endereco) + common.getApto(Endereco);
                // Only positive les_produto values are kept. Each is joined to the item whose code
                // equals les_produto divided by 10 and truncated, so 12345 matches item 1234.
                sql = sql +   " and    les_produto      > 0";
                sql = sql +   " and    git_cod_item     = trunc(les_produto /10)";

                str = DateTime.Now.TimeOfDay.ToString();
                str = str + " - inventario_invc/GetProduto: ";
                str = str + sql.ToString(); 
                common.Log(str, true);

                DataSet vDataSet = new DataSet();
                vDataSet = common.ExecuteDataSet(sql);

                str = DateTime.Now.TimeOfDay.ToString();
                str = str + " - inventario_invc/GetProduto: ";
                str = str + vDataSet.Tables[0].Rows.Count.ToString();
                common.Log(str);

                return vDataSet;
            }
            catch (Exception ex)
            {
                str = DateTime.Now.TimeOfDay.ToString();
                str = str + " - LOG_INVC/GetProduto: ";
                str = str + ex.Message.ToString();
                common.Log(str);
                // The original message stays in the log, and callers see only this fixed text.
                throw new Exception("Erro ao consultar produto no endereço.");
            }
        }

        /// <summary>
        /// Recupera os parametros do APP
        /// </summary>
        /// <param name="SystemUser"></param>
        /// <param name="Store"></param>
        /// <returns></returns>
        public object[] Parametros(string SystemUser, decimal Store)
        {
            // Returns a one-slot array holding PAR_CONTEUDO of the aa2cpara row with PAR_CODIGO 30
            // and trimmed PAR_ACESSO equal to CLIENTE.
            object[] vRet = new object[1];
            /**
             * Recupera o parametro CLIENTE
             */            
            try
            {
                string sql = "select nvl(PAR_CONTEUDO,'NULL') AS CLIENTE from aa2cpara where PAR_CODIGO = 30 AND LTRIM(RTRIM(PAR_ACESSO)) = 'CLIENTE'";
                // nvl turns a null content into the text NULL. A missing row makes Rows[0] throw,
                // and the catch below maps that and any other failure to the same text, so NULL
                // stands for all three cases.
                vRet[0] = common.ExecuteDataSet(sql).Tables[0].Rows[0]["CLIENTE"].ToString();
            }
            catch
            {
                vRet[0] = "NULL";
            }            
            return vRet;
        }
    }
}

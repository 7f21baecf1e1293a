/*
 * Reads and writes store inventory counts through OleDb, using Oracle SQL (NVL, RPAD, ROWNUM and
 * (+) outer joins) against count rows in AG2WCINV, lot allocations in AG1GELOT, inventory headers
 * in AG2ICNTR and item data in AA3CITEM. Queries go either through common.ExecuteDataSet or
 * through the private ExecutaConsulta, which binds the user name to a positional ? placeholder.
 * Writes go through stored procedures in PC_COLETA_INVENT, and each call opens its own connection.
 * The class keeps no fields, so every method stands alone and the caller decides the order of
 * validation, listing and recording. Most methods log through common and pass failures on as
 * exceptions, often with a new message.
 */
using System;
using System.Data;
using System.Data.OleDb;
using QuaraRel.Core.EAN.Model;

namespace SOLRITRA.QuaraRel.wsQuaraRel.DAL
{
    /// <summary>
    /// Holds no fields, so one instance can serve many calls; each method fetches the connection
    /// string and builds its own connection.
    /// </summary>
    public class inventario_lojb
    {
        #region '--> construtor <--'
        /// <summary>
        /// Nothing to initialise, because all state lives inside each method call.
        /// </summary>
        public inventario_lojb()
        {

        }
        #endregion

        #region ExecutaConsulta
        /// <summary>
        /// Runs a query whose ? placeholders are filled from valores in order. OleDb binds by
        /// position, so the names "p0" and "p1" are only labels, and the values must be listed in
        /// the same order as the ? marks; validaLoteInventarioAberto, for example, passes one value
        /// for its one ?. A null value is sent as DBNull.Value.
        /// </summary>
        private DataSet ExecutaConsulta(string sql, params object[] valores)
        {
            DataSet ds = new DataSet();
            // The connection and command are disposed when the block ends; the returned DataSet is
            // disconnected and stays readable afterwards.
            using (OleDbConnection conexao = new OleDbConnection(common.ConnectionString()))
            using (OleDbCommand comando = new OleDbCommand(sql, conexao))
            {
                for (int i = 0; i < valores.Length; i++)
                    comando.Parameters.AddWithValue("p" + i, valores[i] ?? (object)DBNull.Value);

                // Fill opens the closed connection by itself and closes it again, so there is no
                // explicit Open; a single SELECT lands in Tables[0].
                using (OleDbDataAdapter adaptador = new OleDbDataAdapter(comando))
                    adaptador.Fill(ds);
            }
            return ds;
        }
        #endregion

        #region atualizaInventario
        /// <summary>
        /// Records one count line by calling PC_COLETA_INVENT.proc_grava_rf_coleta_Loja with the
        /// eleven values passed in, with store and item sent as given. Any failure, including a
        /// failed Open, is logged with its original message and replaced by the fixed text 'Erro ao
        /// atualizar o Inventário'. The FIM log line is written only after the procedure returns.
        /// </summary>
        public void atualizaInventario(decimal pNumeroInventario, string pSystemUser, decimal pStore, decimal pCodigoItem, string pEmbalagem, string pOperador, decimal pQuantidade, decimal pEAN, decimal pColeta, string pLocalizacaoFisica, decimal pNumeroLote)
		{
            // All arguments are joined with '; ' and logged before any work, so the entry appears
            // even when the call later fails.
            common.WriteSystemLog("inventario_lojb", "atualizaInventario", "atualizaInventario", "INICIO: " + pNumeroInventario + "; " + pSystemUser + "; " + pStore + "; " + pCodigoItem + "; " + pEmbalagem + "; " + pOperador + "; " + pQuantidade + "; " + pEAN + "; " + pColeta + "; " + pLocalizacaoFisica + "; " + pNumeroLote + ";");

            try
            {
                Funcoes funcoes = new Funcoes();
                OleDbConnection conexao = new OleDbConnection(common.ConnectionString());
                OleDbCommand comando = new OleDbCommand();
                // Open comes before the inner try, so the finally below runs only once a
                // connection exists.
                conexao.Open();
                try
                {

                comando.Connection = conexao;
                comando.CommandType = CommandType.StoredProcedure;

                // OleDb passes procedure parameters by position, so the order of these Add calls
                // is the order the procedure receives them; the names serve only as keys for the
                // assignments below. FechaInventario builds the same list and must stay in step
                // with it.
                comando.Parameters.Add("pNroInvent", OleDbType.Decimal);
                comando.Parameters.Add("pFilial", OleDbType.Decimal);
                comando.Parameters.Add("pOper", OleDbType.VarChar);
                comando.Parameters.Add("pProduto", OleDbType.Decimal);
                comando.Parameters.Add("pEmb", OleDbType.VarChar);
                comando.Parameters.Add("pQtde", OleDbType.Decimal);
                comando.Parameters.Add("pUsuario", OleDbType.VarChar);
                comando.Parameters.Add("pEAN", OleDbType.VarChar);
                comando.Parameters.Add("pContagem", OleDbType.Decimal);
                comando.Parameters.Add("pLocFisica", OleDbType.VarChar);
                comando.Parameters.Add("pLote", OleDbType.Decimal);

                comando.Parameters["pNroInvent"].Value = pNumeroInventario;
                comando.Parameters["pFilial"].Value = pStore;
                comando.Parameters["pOper"].Value = pOperador;
                comando.Parameters["pProduto"].Value = pCodigoItem;
                comando.Parameters["pEmb"].Value = pEmbalagem;
                comando.Parameters["pQtde"].Value = pQuantidade;
                comando.Parameters["pUsuario"].Value = pSystemUser;
                comando.Parameters["pEAN"].Value = pEAN;
                comando.Parameters["pContagem"].Value = pColeta;
                comando.Parameters["pLocFisica"].Value = pLocalizacaoFisica;
                comando.Parameters["pLote"].Value = pNumeroLote;

                comando.CommandText = "PC_COLETA_INVENT.proc_grava_rf_coleta_Loja";
                comando.ExecuteNonQuery();
                }
                finally
                {
                // Dispose and Close run whether or not the procedure throws, before the outer
                // catch handles the error.
                comando.Dispose();

                conexao.Close();
                }
            }
            catch (Exception err)
            {
                common.WriteSystemLog("inventario_lojb", "atualizaInventario", "ERRO ***", err.Message);
                // Callers see only this fixed message; the original text is kept only in the
                // system log.
                throw new Exception("Erro ao atualizar o Inventário");
            }
            common.WriteSystemLog("inventario_lojb", "atualizaInventario", "atualizaInventario", "FIM");
		}
        #endregion

        #region validaLoteInventario
        /// <summary>
        /// Returns true when AG2WCINV has at least one count row for this inventory, lot and store,
        /// and false when it has none. pSystemUser appears only in the log. A failing query does
        /// not return false: it is logged and raised as 'Lote não encontrado!'.
        /// </summary>
        public bool validaLoteInventario(decimal pNumeroInventario, decimal pNumeroLote, string pSystemUser, decimal pStore)
        {
            common.WriteSystemLog("inventario_lojb", "validaLoteInventario", "validaLoteInventario", "INICIO: " + pNumeroInventario + "; " + pNumeroLote + "; " + pSystemUser + "; " + pStore + ";");

            bool valido = false;
            string sql = string.Empty;
            // Values are written into the text with ToString; for example, inventory 120, lot 3
            // and store 15 give WHERE INV_NUMERO = 120 AND INV_NLOTE = 3 AND INV_LOJA = 15.
            sql = sql + " SELECT * FROM AG2WCINV ";
            sql = sql + " WHERE INV_NUMERO = " + pNumeroInventario.ToString();
            sql = sql + " AND INV_NLOTE = " + pNumeroLote.ToString();
            sql = sql + " AND INV_LOJA = " + pStore;

            try
            {
                DataSet ds = common.ExecuteDataSet(sql);
                // Any matching row is enough; the row contents are never read.
                if (ds.Tables[0].Rows.Count == 0)
                    valido = false;
                else
                    valido = true;
            }
            catch (Exception err)
            {
                common.WriteSystemLog("inventario_lojb", "validaLoteInventario", "ERRO ***", err.Message);
                throw new Exception("Lote não encontrado!");
            }

            common.WriteSystemLog("inventario_lojb", "validaLoteInventario", "validaLoteInventario", "FIM: " + valido + ";");

            return valido;
        }
        #endregion

        #region validaLoteInventarioAberto
        /// <summary>
        /// Tells whether the lot is held by someone other than pSystemUser. Both checks must find
        /// rows: first AG2WCINV count rows of this inventory and lot whose trimmed INV_USUARIO
        /// differs from the user, then AG1GELOT allocations whose trimmed LOT_USUARIO differs. Only
        /// when both exist is the result true. The store is not part of either filter, and errors
        /// are logged and rethrown.
        /// </summary>
        public bool validaLoteInventarioAberto(decimal pNumeroInventario, decimal pNumeroLote, string pSystemUser)
        {
            common.WriteSystemLog("inventario_lojb", "validaLoteInventarioAberto", "validaLoteInventarioAberto", "INICIO: " + pNumeroInventario + "; " + pNumeroLote + "; " + pSystemUser + ";");

            string sql = string.Empty;
            bool aberto;
            try
            {
                // Only the column side is trimmed; the bound user is compared as passed in.
                sql = "SELECT *  FROM ag2wcinv WHERE INV_NUMERO = " + pNumeroInventario + " AND INV_NLOTE = " + pNumeroLote + " AND trim(INV_USUARIO) != ?";
                DataSet ds = ExecutaConsulta(sql, pSystemUser);
                if (ds.Tables[0].Rows.Count == 0)
                    aberto = false;
                else
                {
                    // Reached only when the first query found rows; this check looks at the
                    // allocation table with the same inventory and lot numbers.
                    sql = " select *   from ag1gelot WHERE lot_inv = " + pNumeroInventario + " AND lot_lote = " + pNumeroLote + " AND trim(LOT_USUARIO) != ?";
                    ds = ExecutaConsulta(sql, pSystemUser);
                    if (ds.Tables[0].Rows.Count == 0)
                        aberto = false;
                    else
                        aberto = true;
                }
            }
            catch (Exception err)
            {
                common.WriteSystemLog("inventario_lojb", "validaLoteInventarioAberto", "ERRO ***", err.Message);
                throw err;
            }

            common.WriteSystemLog("inventario_lojb", "validaLoteInventarioAberto", "validaLoteInventarioAberto", "FIM: " + aberto + ";");

            return aberto;
        }
        #endregion

        #region validaInventario
        /// <summary>
        /// Checks the inventory header in AG2ICNTR and returns its CNI_DESCRICAO when the store may
        /// count in it. It throws when no header exists, when CNI_ATUALIZACAO is 'A', or when the
        /// store is not among the header's store columns. There is no try block, so database errors
        /// reach the caller without a log entry from this method.
        /// </summary>
        public string validaInventario(decimal pNumeroInventario, string pSystemUser, decimal pStore)
        {
            common.WriteSystemLog("inventario_lojb", "validaInventario", "validaInventario", "INICIO: " + pNumeroInventario + "; " + pSystemUser + "; " + pStore + ";");

            string descricao = string.Empty;
            string sql = string.Empty;
            sql = sql + " SELECT * FROM AG2ICNTR ";
            sql = sql + " WHERE CNI_SEQUEN = " + pNumeroInventario.ToString();

            DataSet ds = common.ExecuteDataSet(sql);

            if (ds.Tables[0].Rows.Count == 0)
            {
                common.WriteSystemLog("inventario_lojb", "validaInventario", "ERRO ***", "Número de inventário inválido;");
                throw new Exception("Número de inventário inválido");
            }

            // Only the first header row is read; if CNI_SEQUEN matches more than one row, the rest
            // are ignored.
            string atualizacao = ds.Tables[0].Rows[0]["CNI_ATUALIZACAO"].ToString();
            if (atualizacao.Equals("A"))
            {
                common.WriteSystemLog("inventario_lojb", "validaInventario", "ERRO ***", "Inventário já atualizado;");
                throw new Exception("Inventário já atualizado");
            }
            string primeiraLoja = ds.Tables[0].Rows[0]["CNI_LOJA_1"].ToString();
            bool lojaAberta = false;
            // When the first store column holds 99999999, the store list is not checked and any
            // pStore is accepted.
            if (primeiraLoja.Equals("99999999"))
            {
                lojaAberta = true;
            }
            else
            {
                // Scans CNI_LOJA_1 through CNI_LOJA_50 without stopping at a match, so the row
                // must have all fifty columns or the indexer throws. The match is textual: a
                // stored '15' matches pStore 15, and a null column reads as empty and never
                // matches.
                for (int i = 1; i <= 50; i++) //max 50
                {
                    string loja = ds.Tables[0].Rows[0]["CNI_LOJA_" + i].ToString();
                    if (loja.Equals(pStore.ToString()))
                        lojaAberta = true;
                }
            }
            // When the store is not found, the method throws with the store in the message instead
            // of returning a description.
            if (lojaAberta)
                descricao = ds.Tables[0].Rows[0]["CNI_DESCRICAO"].ToString();
            else
            {
                descricao = "Inventário não foi aberto para a loja " + pStore.ToString();
                throw new Exception("Inventário não foi aberto para a loja " + pStore.ToString());
            }
            common.WriteSystemLog("inventario_lojb", "validaInventario", "validaInventario", "FIM: " + descricao);

            return descricao;
        }
        #endregion

        #region FechaInventario
        /// <summary>
        /// Closes the store's count by calling the same procedure as atualizaInventario, with
        /// operation "T" and zeros in every item field. Here the store goes through common.GetCode
        /// first. Errors are logged and then passed on to the caller.
        /// </summary>
        public void FechaInventario(decimal pNumeroInventario, decimal pStore, string pSystemUser)
        {
            common.WriteSystemLog("inventario_lojb", "FechaInventario", "FechaInventario", "INICIO: " + pNumeroInventario + "; " + pStore + "; " + pSystemUser + ";");

            string mensagem = "";

            try
            {
                OleDbConnection conexao = new OleDbConnection(common.ConnectionString());
                OleDbCommand comando = new OleDbCommand();

                Funcoes funcoes = new Funcoes();
                // As in atualizaInventario, Open precedes the inner try, so its finally runs only
                // after the connection is open.
                conexao.Open();
                try
                {

                comando.Connection = conexao;
                comando.CommandType = CommandType.StoredProcedure;

                // The same eleven parameters in the same order as atualizaInventario, because
                // OleDb passes them by position to the same procedure.
                comando.Parameters.Add("pNroInvent", OleDbType.Decimal);
                comando.Parameters.Add("pFilial", OleDbType.Decimal);
                comando.Parameters.Add("pOper", OleDbType.VarChar);
                comando.Parameters.Add("pProduto", OleDbType.Decimal);
                comando.Parameters.Add("pEmb", OleDbType.VarChar);
                comando.Parameters.Add("pQtde", OleDbType.Decimal);
                comando.Parameters.Add("pUsuario", OleDbType.VarChar);
                comando.Parameters.Add("pEAN", OleDbType.VarChar);
                comando.Parameters.Add("pContagem", OleDbType.Decimal);
                comando.Parameters.Add("pLocFisica", OleDbType.VarChar);
                comando.Parameters.Add("pLote", OleDbType.Decimal);

                comando.Parameters["pNroInvent"].Value = pNumeroInventario;
                comando.Parameters["pFilial"].Value = common.GetCode(pStore);
                // Operation 'T' with zeroed item fields marks this as the closing call; the zeros
                // are also assigned to the VarChar parameters pEmb and pLocFisica.
                comando.Parameters["pOper"].Value = "T";
                comando.Parameters["pProduto"].Value = 0;
                comando.Parameters["pEmb"].Value = 0;
                comando.Parameters["pQtde"].Value = 0;
                comando.Parameters["pUsuario"].Value = pSystemUser;
                comando.Parameters["pEAN"].Value = 0;
                comando.Parameters["pContagem"].Value = 0;
                comando.Parameters["pLocFisica"].Value = 0;
                comando.Parameters["pLote"].Value = 0;
                // The log line records the raw pStore, not the GetCode value sent in pFilial.
                mensagem = System.DateTime.Now.TimeOfDay.ToString();
                mensagem = mensagem + " - INV_LOJA/FechaInventario: ";
                mensagem = mensagem + pNumeroInventario.ToString() + ", ";
                mensagem = mensagem + pStore.ToString() + ", ";
                mensagem = mensagem + "T, ";
                mensagem = mensagem + "0, ";
                mensagem = mensagem + "0, ";
                mensagem = mensagem + "0, ";
                mensagem = mensagem + pSystemUser.ToString() + ", 0, 0 ";
                common.Log(mensagem);
                comando.CommandText = "PC_COLETA_INVENT.proc_grava_rf_coleta_Loja";
                comando.ExecuteNonQuery();
                }
                finally
                {
                comando.Dispose();

                conexao.Close();
                }


            }
            catch (Exception err)
            {
                // The error gets a time-of-day prefix in common.Log, and the bare throw passes the
                // original exception and its stack on to the caller.
                mensagem = System.DateTime.Now.TimeOfDay.ToString();
                mensagem = mensagem + " - INV_LOJA/FechaInventario: ";
                mensagem = mensagem + err.Message.ToString();
                common.Log(mensagem);
                throw;
            }
        }
        #endregion

        #region ListaProdutos
        /// <summary>
        /// Lists each product this user counted in the inventory for the store, with the summed
        /// unit quantity and item data from AA3CITEM. The SQL adds placeholder columns: ean starts
        /// empty and Alternativo starts as 'N', and a second query fills both for each product.
        /// ALTERACAO is always the text 'TRUE'.
        /// </summary>
        public DataSet ListaProdutos(decimal NumInv, string SystemUser, decimal Store)
        {
            string mensagem = "";
            string sql = "";
            try
            {
                sql += " select INV_CODPROD, SUM(INV_QTDEUN) as INV_QTDEUN, '' as ean, 'N' as Alternativo, GIT_DIGITO, git_descricao, GIT_TPO_EMB_FOR, GIT_EMB_FOR, 'TRUE' AS ALTERACAO  ";
                sql += " from AG2WCINV, AA3CITEM ";
                sql += " where INV_NUMERO      = " + NumInv.ToString() + "";
                sql += " AND   INV_LOJA        = " + Store.ToString() + "";
                // RPAD pads the bound user with spaces to 20 characters, so 'ANA' is compared as
                // 'ANA' plus 17 spaces; a user longer than 20 characters is cut to 20.
                sql += " AND   INV_USUARIO     = rpad(?,20,' ') ";
                sql += " AND   GIT_COD_ITEM    = INV_CODPROD ";
                // Grouping by product and its item columns gives one row per product, with
                // INV_QTDEUN summed over all of that product's count rows.
                sql += " group by INV_CODPROD, GIT_DIGITO, git_descricao, GIT_TPO_EMB_FOR, GIT_EMB_FOR ";

                mensagem = System.DateTime.Now.TimeOfDay.ToString();
                mensagem = mensagem + " - inventario/ListaProdutos: ";
                mensagem = mensagem + sql.ToString();
                common.Log(mensagem, true);

                // The single bound value fills the one ? in the statement.
                DataSet ds = ExecutaConsulta(sql, SystemUser);

                mensagem = System.DateTime.Now.TimeOfDay.ToString();
                mensagem = mensagem + " - inventario/ListaProdutos retorno: ";
                mensagem = mensagem + ds.Tables[0].Rows.Count.ToString();
                common.Log(mensagem, true);

                // Runs one extra query per listed product, so the number of round trips grows with
                // the row count.
                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                {

                    sql = " select inv_ean  from AG2WCINV ";
                    sql = sql + " where INV_NUMERO      = " + NumInv.ToString() + "";
                    sql = sql + " AND   INV_LOJA        = " + Store.ToString() + "";
                    sql = sql + " AND   INV_USUARIO     = rpad(?,20,' ') ";
                    sql = sql + " AND   INV_CODPROD     = " + ds.Tables[0].Rows[i]["INV_CODPROD"].ToString() + "";

                    DataSet ds2 = ExecutaConsulta(sql, SystemUser);
                    // Takes the EAN of the first row returned. This query repeats the filters of
                    // the grouped query and adds the product, so at the time of the first query
                    // each listed product had at least one row here.
                    ds.Tables[0].Rows[i]["ean"] = ds2.Tables[0].Rows[0][0].ToString();
                    // More than one count row marks the product 'S'. Rows are counted, not
                    // distinct EANs, so two lines with the same EAN still give 'S'.
                    if (ds2.Tables[0].Rows.Count > 1) ds.Tables[0].Rows[i]["Alternativo"] = "S";
                }

                return ds;
            }
            catch (Exception err)
            {
                mensagem = System.DateTime.Now.TimeOfDay.ToString();
                mensagem = mensagem + " - inventario/ListaProdutos erro: ";
                mensagem = mensagem + err.Message;
                throw err;
            }
        }
        #endregion

        #region ValidaProduto
        /// <summary>
        /// Looks up items in AG5ITINV for this inventory and store whose git_codigo_ean13 equals
        /// cod_item, so the value passed is matched as an EAN-13, not as an item code. The DataSet
        /// is returned as is, with an empty Tables[0] when nothing matches. The store is used as
        /// given, without common.GetCode.
        /// </summary>
        public DataSet ValidaProduto(decimal NumInv, decimal cod_item, decimal Store)
        {
            string mensagem = "";
            string sql = "";
            try
            {
                sql = "select git_cod_item,git_digito,git_codigo_ean13 from aa3citem,ag5itinv where  itv_num_invent= " + NumInv.ToString() + " and  itv_loja= " + Store.ToString() + " and git_cod_item = itv_item and  git_codigo_ean13= " + cod_item.ToString() + "";
                mensagem = System.DateTime.Now.TimeOfDay.ToString();
                mensagem = mensagem + " - inventario/ValidaProduto: ";
                mensagem = mensagem + sql.ToString();
                common.Log(mensagem, true);

                DataSet ds = common.ExecuteDataSet(sql);

                mensagem = System.DateTime.Now.TimeOfDay.ToString();
                mensagem = mensagem + " - inventario/ValidaProduto retorno: ";
                mensagem = mensagem + ds.Tables[0].Rows.Count.ToString();

                return ds;
            }
            catch (Exception err)
            {
                mensagem = System.DateTime.Now.TimeOfDay.ToString();
                mensagem = mensagem + " - inventario/ValidaProduto erro: ";
                mensagem = mensagem + err.Message;
                throw err;
            }
        }
        #endregion

        #region NovaListaProdutos
        /// <summary>
        /// Lists the products allocated to this user in AG1GELOT for one inventory, store and lot
        /// that are not yet accepted (LOT_ACEITE = 0), split by pCapturados into checked and
        /// unchecked ones. It runs only when the store's allocation parameter is enabled. Failures,
        /// including the disabled-parameter case, are logged and rethrown.
        /// </summary>
        public DataSet NovaListaProdutos(decimal pNumeroInventario, string pSystemUser, decimal pStore, string pCapturados, decimal pLote)
        {
            string sql = string.Empty;

            try
            {
                string alocacao = "N";
                try
                {
                    // The parameter key is INVALOC followed by the GetCode store value left-padded
                    // to three digits; a code of 7 gives INVALOC007. A lookup that throws is
                    // treated like the value 'N'.
                    alocacao = common.GetParameter(3, "INVALOC" + common.GetCode(pStore).ToString().PadLeft(3, '0'));
                }
                catch
                {
                    throw new Exception("Parâmetro de alocação desativado.");
                }

                // Only a trimmed 'N' blocks the call; any other value lets the listing run.
                if (alocacao.Trim().Equals("N"))
                    throw new Exception("Parâmetro de alocação desativado.");


                sql += " SELECT distinct(LOT_PRODUTO) AS CODITEM, LOT_CONFERIDO AS ITV_DIGITADO, GIT_DESCRICAO ";
                sql += " FROM AG1GELOT, AA3CITEM ";
                sql += " WHERE LOT_INV                    = " + pNumeroInventario.ToString();
                sql += " AND   LOT_FILIAL                 = " + common.GetCode(pStore);
                // The user is trimmed on both sides here, unlike the RPAD comparison used against
                // AG2WCINV.
                sql += " AND   LTRIM(RTRIM(LOT_USUARIO))  =  LTRIM(RTRIM(?)) ";
                sql += " AND   GIT_COD_ITEM               =  LOT_PRODUTO ";
                sql += " AND   LOT_ACEITE                 =  0 ";
                sql = sql + " and Lot_Lote= " + pLote.ToString() + "";

                // Exactly 'S' selects checked lines (LOT_CONFERIDO = 1); any other value, null
                // included, selects unchecked ones.
                if (pCapturados == "S")
                    sql += " AND LOT_CONFERIDO = 1 ";
                else
                    sql += " AND LOT_CONFERIDO = 0 ";

                DataSet ds = ExecutaConsulta(sql, pSystemUser);
                return ds;
            }
            catch (Exception err)
            {
                common.WriteSystemLog("inventario_lojb", "NovaListaProdutos", "ERRO ***", err.Message);
                throw err;
            }
        }
        #endregion

        #region GetProductInvent
        /// <summary>
        /// Finds the latest count line of an item, or of any item when CodItem is not positive, in
        /// an inventory lot, and applies the rules for counting it again. It picks the row with the
        /// highest INV_SEQUENCIA, then checks allocation and acceptance. When that row has a
        /// non-zero INV_DATACARGA, it clears the earlier entry through
        /// proc_zera_lancamento_anterior. The result has two shapes: after that reset it is the
        /// product details plus three lot columns, otherwise the inventory row itself.
        /// </summary>
        public DataSet GetProductInvent(decimal NumInv, decimal NumLote, decimal CodItem, string SystemUser, decimal Store, string localizacao)
        {
            try
            {
                string mensagem = "";
				string sql = "";
                DataSet ds = new DataSet();
                EANProdPesado oeanp = null;

                // CodItem is tested as text; when it passes, EANProdPesado.Code replaces it for
                // every later step, including the catalogue lookup and the product filter.
                if (EANProdPesado.IsValid(CodItem.ToString()))
                {
                    oeanp = new EANProdPesado(CodItem.ToString(), "XYZ");

                    CodItem = oeanp.Code;
                }

                // A zero or negative code skips the catalogue lookup, the product filter, the
                // allocation check and the acceptance checks. ds then stays an empty DataSet, and
                // the method returns the top row of the lot.
                if (CodItem > 0)
                {
                    Product op = new Product();

                    // ds keeps the product details; its COD_ITEM in row 0 is later passed through
                    // common.GetCode to filter lot_produto.
                    ds = op.detProdutos(CodItem, Store);
                    if (ds.Tables[0].Rows.Count == 0) throw new Exception("Produto não cadastrado");
                }

                // NVL turns missing count values into 0 and falls back to the catalogue EAN; the
                // load-date check below compares against this 0 default.
                sql += " SELECT NVL(INV_DATACARGA,0) AS INV_DATACARGA, NVL(INV_EAN,git_codigo_ean13) AS EAN, GIT_COD_ITEM || GIT_DIGITO AS COD_ITEM, git_referencia,  GIT_DESCRICAO, GIT_TPO_EMB_FOR, GIT_EMB_FOR, NVL(INV_QTDEUN,0) AS INV_QTDEUN, NVL(INV_QTDEMB,0) AS INV_QTDEMB, 'TRUE' AS ALTERACAO, LOT_CONFERIDO AS ITV_DIGITADO, lot_contagem AS ITV_CONTAGEM, lot_aceite AS ITV_ACEITE , lot_localizacao  as itv_localizacao, INV_SEQUENCIA ";
                sql += " FROM AG2WCINV, AA3CITEM, AG1GELOT ";
                sql += " WHERE lot_inv            = " + NumInv.ToString();
                sql += " AND   lot_filial         = " + common.GetCode(Store);
                sql += " AND   GIT_COD_ITEM       = lot_produto ";
                sql += " AND   git_digito         = DAC(LOT_PRODUTO) ";
                // (+) marks AG2WCINV as the optional side of Oracle outer joins to the lot. Its
                // store is matched as LOT_FILIAL with DAC(LOT_FILIAL) appended, and a null user
                // becomes a single space before being padded to 20 characters.
                sql += " AND   inv_numero      (+)= lot_inv ";
                sql += " AND   inv_loja        (+)= lot_filial || DAC(LOT_FILIAL) ";
                sql += " AND   INV_CODPROD     (+)= lot_produto ";
                sql += " AND   INV_NLOTE       (+)= LOT_LOTE ";
                sql += " AND   INV_USUARIO     (+)= RPAD(NVL(?, ' '),20,' ') ";
                // This condition and the location match below have no (+), so they also apply to
                // the count table: only rows in lot NumLote whose inv_locfisica equals the lot's
                // location remain.
                sql += " AND   INV_NLOTE          = " + NumLote + "";

                sql += " and inv_locfisica = lot_localizacao";

                if (CodItem > 0)
                    sql += " AND   lot_produto        = " + common.GetCode(System.Convert.ToDecimal(ds.Tables[0].Rows[0]["COD_ITEM"].ToString()));

                sql += " GROUP BY INV_DATACARGA, NVL(INV_EAN,git_codigo_ean13), GIT_COD_ITEM || GIT_DIGITO,   git_referencia,  GIT_DESCRICAO, GIT_TPO_EMB_FOR, GIT_EMB_FOR, INV_QTDEUN, INV_QTDEMB, LOT_CONFERIDO, lot_contagem, lot_aceite ,lot_localizacao, INV_SEQUENCIA order by inv_sequencia desc ";
                // Oracle assigns ROWNUM before ORDER BY within one query, so the sorted query is
                // wrapped, and the outer ROWNUM <= 1 keeps the row with the highest INV_SEQUENCIA.
                sql = "SELECT * FROM (" + sql + ") WHERE rownum <= 1";

                mensagem = System.DateTime.Now.TimeOfDay.ToString();
                mensagem = mensagem + " - Product/GetProductInvent: ";
                mensagem = mensagem + sql.ToString();
                common.Log(mensagem, true);

                DataSet ds2 = ExecutaConsulta(sql, SystemUser);

                mensagem = System.DateTime.Now.TimeOfDay.ToString();
                mensagem = mensagem + " - Product/GetProductInvent retorno: ";
                mensagem = mensagem + ds2.Tables[0].Rows.Count.ToString();
                common.Log(mensagem);

                // No row means the item has no count line in this lot and location, and the call
                // ends with an error.
                if (ds2.Tables[0].Rows.Count <= 0)
                    throw new Exception("Produto não se encontra no inventário.");

                if (CodItem > 0)
                {
                    string alocacao = "N";
                    try
                    {
                        // Uses the same INVALOC key as NovaListaProdutos, but here a failed lookup
                        // counts as 'N', and only a trimmed 'S' turns the check on.
                        alocacao = common.GetParameter(3, "INVALOC" + common.GetCode(Store).ToString().PadLeft(3, '0'));
                    }
                    catch
                    {
                        alocacao = "N";
                    }
                    if (alocacao.Trim().Equals("S"))
                    {
                        //verifica se o item está alocado para este usuário ******************

                        string sqlAlocacao = " SELECT * FROM AG1GELOT ";
                        sqlAlocacao = sqlAlocacao + " WHERE LOT_INV      = " + NumInv.ToString();
                        sqlAlocacao = sqlAlocacao + " AND   LOT_FILIAL   = " + common.GetCode(Store) + "";
                        sqlAlocacao = sqlAlocacao + " AND   LOT_PRODUTO  = " + common.GetCode(System.Convert.ToDecimal(ds.Tables[0].Rows[0]["COD_ITEM"].ToString())) + "";
                        // Both the column and the passed user are trimmed. The allocation is
                        // checked by inventory, store and product only, not by lot.
                        sqlAlocacao = sqlAlocacao + " AND LTRIM(RTRIM(LOT_USUARIO)) = ? ";

                        DataSet dsAlocacao = ExecutaConsulta(sqlAlocacao, SystemUser.Trim());

                        if (dsAlocacao.Tables[0].Rows.Count <= 0)
                            throw new Exception("Item não alocado para este usuário.");
                    }

                    if (ds2.Tables[0].Rows.Count == 1)
                    {
                        // A positive lot_aceite means the item was already accepted, and the
                        // recount stops.
                        if (System.Convert.ToDecimal(ds2.Tables[0].Rows[0]["itv_aceite"]) > 0)
                            throw new Exception("Item já finalizado");

                        // INV_DATACARGA was mapped to 0 when null, so any other text triggers
                        // proc_zera_lancamento_anterior for this inventory, store, product and
                        // user before returning.
                        if (ds2.Tables[0].Rows[0]["INV_DATACARGA"].ToString() != "0")
                        {
                            mensagem = System.DateTime.Now.TimeOfDay.ToString();
                            mensagem = mensagem + " - INV_LOJB/GetProductInvent retorno: ";
                            mensagem = mensagem + "Item já finalizado neste inventário. - ";
                            mensagem = mensagem + ds2.Tables[0].Rows[0]["INV_DATACARGA"].ToString();
                            common.Log(mensagem);

                            OleDbConnection conexao = new OleDbConnection(common.ConnectionString());
                            OleDbCommand comando = new OleDbCommand();

                            conexao.Open();
                            try
                            {

                            comando.Connection = conexao;
                            comando.CommandType = CommandType.StoredProcedure;

                            // Four parameters are bound by position: store and product go through
                            // common.GetCode, while the inventory number and user are sent
                            // unchanged.
                            comando.Parameters.Add("pNroInvent", OleDbType.Numeric);
                            comando.Parameters.Add("pFilial", OleDbType.Numeric);
                            comando.Parameters.Add("pProduto", OleDbType.Numeric);
                            comando.Parameters.Add("pUsuario", OleDbType.VarChar);

                            mensagem = System.DateTime.Now.TimeOfDay.ToString();
                            mensagem = mensagem + " - INV_LOJB/GetProductInvent: ";
                            mensagem = mensagem + NumInv.ToString() + ", ";
                            mensagem = mensagem + Store.ToString() + ", ";
                            mensagem = mensagem + common.GetCode(System.Convert.ToDecimal(ds.Tables[0].Rows[0]["COD_ITEM"].ToString())) + ", ";
                            mensagem = mensagem + SystemUser.ToString();
                            common.Log(mensagem);

                            comando.Parameters["pNroInvent"].Value = NumInv;
                            comando.Parameters["pFilial"].Value = common.GetCode(Store);
                            comando.Parameters["pProduto"].Value = common.GetCode(System.Convert.ToDecimal(ds.Tables[0].Rows[0]["COD_ITEM"].ToString()));
                            comando.Parameters["pUsuario"].Value = SystemUser;
                            comando.CommandType = CommandType.StoredProcedure;
                            comando.CommandText = "PC_COLETA_INVENT.proc_zera_lancamento_anterior";
                            comando.ExecuteNonQuery();
                            }
                            finally
                            {
                            comando.Dispose();

                            conexao.Close();
                            }

                            // Only row 0 of the product-detail table gets the lot's checked flag,
                            // count and location copied from the inventory row. That table is
                            // returned instead of ds2, so callers must handle both shapes.
                            ds.Tables[0].Columns.Add("ITV_DIGITADO");
                            ds.Tables[0].Rows[0]["ITV_DIGITADO"] = ds2.Tables[0].Rows[0]["ITV_DIGITADO"];
                            ds.Tables[0].Columns.Add("ITV_CONTAGEM");
                            ds.Tables[0].Rows[0]["ITV_CONTAGEM"] = ds2.Tables[0].Rows[0]["ITV_CONTAGEM"];
                            ds.Tables[0].Columns.Add("itv_localizacao");
                            ds.Tables[0].Rows[0]["itv_localizacao"] = ds2.Tables[0].Rows[0]["itv_localizacao"];
                            return ds;
                        }
                    }
                }

                return ds2;
            }
            catch (Exception err)
            {
                // Rethrows as a new Exception carrying only the message, so every failure above,
                // validation messages included, arrives as a plain Exception with the same text.
                throw new Exception(err.Message);
            }
        }
        #endregion

        #region ProximoEndereco
        /// <summary>
        /// Returns the count rows of the lot for this store that are still unchecked (inv_conferido
        /// = 0), ordered by INV_SEQUENCIA so that Rows[0] holds the lowest sequence. When the first
        /// query finds nothing, a second single-row query with the same filters is tried. An empty
        /// table comes back when no address is left, and errors are logged and rethrown.
        /// </summary>
        public DataSet ProximoEndereco(decimal pNumInv, decimal pNumLote, string pSystemUser, decimal pStore)
        {
            try
            {
                // DISTINCT covers loc_fisica, sequencia and every AG2WCINV column together, so it
                // removes only fully identical rows, not repeated locations.
                string sql = "select * from ( select distinct (inv_locfisica) as loc_fisica,  inv_sequencia as sequencia,  ag2wcinv.*  from ag2wcinv  where inv_numero = " + pNumInv + " and inv_loja = " + pStore + " and INV_NLOTE =  " + pNumLote + " and inv_conferido = 0  order by inv_sequencia asc ) ";
                DataSet ds = common.ExecuteDataSet(sql); //Provisoriamente muda a pesquisa, fizemos um Select Distinct

                if (ds.Tables[0].Rows.Count == 0)
                {
                    sql = "SELECT * FROM ag2wcinv WHERE INV_NUMERO = " + pNumInv + " AND INV_NLOTE = " + pNumLote + " AND INV_LOJA = " + pStore + " AND INV_CONFERIDO = 0  AND ROWNUM = 1 ORDER BY INV_SEQUENCIA ASC";
                    ds = common.ExecuteDataSet(sql);
                }

                // The logged address is inv_locfisica of row 0.
                if (ds.Tables[0].Rows.Count > 0)
                    common.WriteSystemLog("Inventario_lojb", "ProximoEndereco", "ProximoEndereco", "Endereço:" + ds.Tables[0].Rows[0]["inv_locfisica"].ToString() + ";");

                return ds;
            }
            catch (Exception err)
            {
                common.WriteSystemLog("Inventario_lojb", "ProximoEndereco", "ERRO ***", err.Message);
                throw err;
            }
        }
        #endregion

        #region Paramentros
        /// <summary>
        /// Returns a one-element array holding the store's INVLOF parameter, keyed by the raw Store
        /// left-padded to four digits; Store 12 reads INVLOF0012. Unlike the INVALOC lookups, the
        /// store does not pass through common.GetCode. A lookup that throws yields 'N', and
        /// SystemUser does not affect the result.
        /// </summary>
        public System.Object[] Parametros(decimal Store, string SystemUser)
        {
            object[] parametros = new object[1];

            try
            {

                parametros[0] = common.GetParameter(3, "INVLOF" + Store.ToString().PadLeft(4, '0'));
            }
            catch (Exception)
            {
                parametros[0] = "N";
            }

            return parametros;
        }
        #endregion

        #region ListaEndProdutos
        /// <summary>
        /// Lists the locations where this user's lot has checked (LOT_CONFERIDO = 1) and not yet
        /// accepted lines of one product. Each row holds the product code with DAC appended, its
        /// description and Lot_Localizacao, and DISTINCT keeps one row per location. Errors are
        /// logged and rethrown.
        /// </summary>
        public DataSet ListaEndProdutos(decimal pNumeroInventario, string pSystemUser, decimal pStore, decimal pCodigoProduto, decimal pLote)
        {
            try
            {
                // The store loses its last character before use, so pStore 123 is sent as
                // LOT_FILIAL = 12. pCodigoProduto is compared to LOT_PRODUTO as given, without
                // that cut.
                string sql = "SELECT distinct (LOT_PRODUTO || DAC(LOT_PRODUTO)) AS CODITEM, GIT_DESCRICAO, Lot_Localizacao as localizacao FROM AG1GELOT, AA3CITEM WHERE LOT_INV = " + pNumeroInventario.ToString()
                    + " AND LOT_FILIAL = " + pStore.ToString().Substring(0, pStore.ToString().Length-1)  // iremos utilizar somente o codigo
                    + " AND LTRIM(RTRIM(LOT_USUARIO)) = LTRIM(RTRIM(?))" +
                    "AND GIT_COD_ITEM = LOT_PRODUTO and LOT_PRODUTO = " + pCodigoProduto.ToString() +
                    " AND LOT_ACEITE = 0  and Lot_Lote = " + pLote.ToString() +
                    " AND LOT_CONFERIDO = 1 ";

                DataSet ds = ExecutaConsulta(sql, pSystemUser);
                return ds;
            }
            catch (Exception err)
            {
                common.WriteSystemLog("inventario_lojb", "ListaEndProdutos", "ERRO ***", err.Message);
                throw err;
            }
        }
        #endregion

        #region ObterEndereco
        /// <summary>
        /// Reads the gondola, side and sequence from AA2CLOFI for an item of the store.
        /// trunc(code/10) drops the last digit before matching LOF_COD_ITEM_ALT_1, so 12345 becomes
        /// 1234. Errors are only logged: the caller then gets the DataSet created at the start,
        /// which has no tables, so Tables[0] is not available.
        /// </summary>
        public DataSet ObterEndereco(decimal pStore, decimal pCodigoItem)
        {
            DataSet ds = new DataSet();
            try
            {

                string sql = "SELECT LOF_GONDOLA,LOF_LADO,LOF_SEQUENCIA FROM AA2CLOFI WHERE LOF_LOJA = " + pStore +
                    " AND LOF_COD_ITEM_ALT_1 = trunc(" + pCodigoItem + "/10)";

                ds = common.ExecuteDataSet(sql);
            }
            catch (Exception err)
            {
                common.WriteSystemLog("inventario_lojb", "ObterEndereco", "ERRO ***", err.Message);
            }
            return ds;
        }
        #endregion
    }
}

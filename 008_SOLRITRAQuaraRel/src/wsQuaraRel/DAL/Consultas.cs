/*
 * Reads warehouse address, pallet, product and stock-movement data from an Oracle database and
 * returns it as DataSets. Each public method builds one or more SQL strings, logs them through
 * common.Log, runs them with common.ExecuteDataSet and sometimes adds columns to the result.
 * Select_Endereco and Select_Pallet add three columns per row: a change permission from
 * Perm_AlteraEndereco, an entry figure from Entrada and an exit figure from Saidas. Entrada calls
 * Movimentacoes, which reads the address type first and then picks the movement queries for
 * picking (type 1) or reserve (type 2) addresses. Address parts are split by common helpers and
 * checked by Numerico before they are put into SQL text.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using SOLRITRA.QuaraRel.wsQuaraRel;
namespace SOLRITRA.QuaraRel.wsQuaraRel.DAL
{
    /// <summary>
    /// Holds no fields, so instances have no state. Every call builds its SQL from its arguments
    /// alone, and callers can create a new instance for each request.
    /// </summary>
    public class Consultas
	{
        #region Constructors:
		public Consultas()
		{
		}

        /// <summary>
        /// Returns the text form of an address part only if it is a non-empty run of ASCII digits;
        /// any other value throws ArgumentException. This way only digits from an address reach the
        /// concatenated SQL. For example "012" passes unchanged, while "12a", "-1", " 5" and "" all
        /// throw.
        /// </summary>
        private static string Numerico(object valor)
        {
            // Convert.ToString turns a null object into an empty string, so a null part fails the
            // IsNullOrEmpty check rather than throwing NullReferenceException.
            string texto = Convert.ToString(valor);
            if (string.IsNullOrEmpty(texto))
                throw new ArgumentException("Endereço inválido.");
            // Compares each char against the '0'..'9' range, so Unicode digits from other scripts
            // and decimal separators are rejected as well.
            foreach (char c in texto)
                if (c < '0' || c > '9')
                    throw new ArgumentException("Endereço inválido.");
            return texto;
        }

        #endregion

        #region Verificação Se POde Alterar

        /// <summary>
        /// Verificar Permissão de Alteração
        /// Parametro Store - Loja/Unidade do DataBase
        /// Parametro SystemUser - Usuario de Rede
        /// Retorna String contendo Permissão de Alteração:
        /// "S" -> Permissão de Alteração
        /// "N" -> Sem Permissão de Alteração
        /// </summary>
        /// <param name="Store"></param>
        /// <param name="SystemUser"></param>
        /// <returns></returns>
        private string Perm_AlteraEndereco(decimal Store, string SystemUser)
        {
            string sWrk = "";
            string sLog = "";
            try {           

                // Reads the permission column for one user, restricted to a fixed program and
                // field name. UPPER on both columns lets rows stored in any letter case match the
                // upper-case literals.
                sWrk  = "select usr_permissao from aa1adusr";
                // A null user becomes an empty string, and each single quote is doubled so the
                // name stays inside the SQL literal. For example ab'c is sent as 'ab''c'.
                sWrk += " where usr_usuario = '" + (SystemUser ?? "").Replace("'", "''") + "'";
                sWrk += " and UPPER(usr_programa) = 'VGRFOPER' ";
                sWrk += " and UPPER(usr_campo) = 'TXTPERM_AJUSTENDERECO' ";
                // The store number goes through common.GetCode here, while the other queries in
                // this class put Store into the SQL directly.
                sWrk += " AND    usr_loja = " + common.GetCode(Store);

                sLog = System.DateTime.Now.TimeOfDay.ToString() + " - LOG_CONE/Perm_AlteraEndereco: " + sWrk.ToString();
                common.Log(sLog,true);

                DataSet Ds = common.ExecuteDataSet(sWrk);

                sLog = System.DateTime.Now.TimeOfDay.ToString() + " - LOG_CONE/Perm_AlteraEndereco retorno: " + Ds.Tables[0].Rows.Count.ToString();
                common.Log(sLog, true);

                // Only the first column of the first row counts, trimmed of padding. No row means
                // "N".
                if (Ds.Tables[0].Rows.Count > 0)
                    return Ds.Tables[0].Rows[0][0].ToString().Trim();
                else
                    return "N";
            } 
            catch (Exception ex)
            {
                // Any failure, whether in the query or in reading the result, is logged and turned
                // into "N". A caller cannot tell a denied user from a failed lookup.
                sLog = System.DateTime.Now.TimeOfDay.ToString() + " - LOG_CONE/Perm_AlteraEndereco Erro: " + ex.Message;
                common.Log(sLog, true);
                return "N";
            }
        }

        #endregion

        #region Consultas Diversas

        #region Consulta Endereço
        /// <summary>
        /// Consultar detalhes do Endereço
        /// Parametros 
        /// Store - Loja/Unidade do Database
        /// Endereco - A.B.C.DE-F
        /// CodProd - Produto caso se o endereço de Picking, verificar se ainda esta liberado
        /// SystemUser - Usuario da Rede, utilizado para consulta se permitido ajuste de espaço
        /// </summary>
        /// <param name="Store"></param>
        /// <param name="Endereco"></param>
        /// <param name="CodProd"></param>
        /// <param name="SystemUser"></param>
        /// <returns></returns>
        public DataSet Select_Endereco(decimal Store, string Endereco, decimal CodProd, string SystemUser)
        {
            string sWrk = "";
            string sLog = "";
            try {
                // CodProd chooses the mode. Zero looks up one physical address from Endereco. Any
                // other value lists the addresses reserved for that product and ignores Endereco
                // in the query.
                if (CodProd == 0) {
                    // Address mode. Every column is wrapped in nvl with a blank or zero default,
                    // so a valid but empty address still gives one row with usable values instead
                    // of nulls.
                    sWrk += " select nvl(tabz.tab_conteudo,' ') as nome_zona, ";
                    sWrk += " nvl(tabg.tab_conteudo,' ') as nome_galpao, ";
                    sWrk += " ende.ees_galpao ||'.'|| ";
                    sWrk += " to_char(ende.ees_rua,'fm000') ||'.'|| ";
                    sWrk += " to_char(ende.ees_nro,'fm000') ||'.'|| ";
                    sWrk += " substr(to_char(ende.ees_apt,'fm000'),1,2) ||'-'|| ";
                    sWrk += " substr(to_char(ende.ees_apt,'fm000'),3,1)as endereco, ";
                    // Shows the product found in stock at the address, or the product reserved for
                    // the address when no stock row joined.
                    sWrk += " nvl(lest.les_produto,ende.ees_prod_rese) as codprod, ";
                    // The tprod alias is the item of the stock product and prod_ende is the item
                    // of the reserved product. The stock product's data wins wherever both exist.
                    sWrk += " nvl(tprod.git_codigo_ean13, prod_ende.git_codigo_ean13) as ean, ";
                     sWrk += " nvl(nvl(tprod.git_descricao, prod_ende.git_descricao),' ') as descprod, ";
                     sWrk += " nvl(nvl(tprod.git_tpo_emb_for, prod_ende.Git_Tpo_Emb_For), ' ') as tipoemb, ";
                    sWrk += " nvl(nvl(tprod.git_emb_for, prod_ende.git_emb_for),0) as embal, ";
                    // Units divided by the pack size, rounded to two places. When neither item
                    // gives a size the divisor falls back to 1. For example 30 units with a pack
                    // of 12 gives 2.5.
                    sWrk += " round(nvl(lest.les_qtd_estq_un,0) / nvl(nvl(tprod.git_emb_for, prod_ende.git_emb_for),1),2) as qtdemb, ";
                    sWrk += " nvl(lest.les_qtd_estq_un,0) as qtdund, ";
                    sWrk += " nvl(lest.les_nro_pallet_3,0) as palete, ";
                    sWrk += " nvl(lest.les_dta_agenda,0) as dtaentrada,";
                    sWrk += " nvl(lest.les_validade,0) as dtavalidade, ";
                    sWrk += " nvl(ende.ees_tipo_endereco_1,0) as tipoend,";
                    sWrk += " nvl(ende.ees_flag_ocupado,0) as ocupacao, ";
                    sWrk += " nvl(lest.les_status,0) as status, ";
                    // Picking address of the stock product. Each part falls back to the queried
                    // address itself when no picking address joined.
                    sWrk += " nvl(endp.ees_galpao,ende.ees_galpao) ||'.'|| ";
                    sWrk += " to_char(nvl(endp.ees_rua,ende.ees_rua),'fm000') ||'.'|| ";
                    sWrk += " to_char(nvl(endp.ees_nro,ende.ees_nro),'fm000') ||'.'|| ";
                    sWrk += " substr(to_char(nvl(endp.ees_apt,ende.ees_apt),'fm000'),1,2) ||'-'|| ";
                    sWrk += " substr(to_char(nvl(endp.ees_apt,ende.ees_apt),'fm000'),3,1) as endpick, ende.ees_bloqueio, ende.ees_aleatorio ";
                    // ag3ceest appears twice: ende is the queried address and endp is the picking
                    // address of the product. aa2ctabe also appears twice, for the galpao name and
                    // the zona name.
                    sWrk += " from   ag3clest lest, ag3ceest ende, ag3ceest endp, aa3citem tprod, aa3citem prod_ende, aa2ctabe tabg, aa2ctabe tabz ";
                    sWrk += " where  ende.ees_deposito = " + Store.ToString();
                    // Each part of Endereco is split by common and passed through Numerico, so a
                    // malformed address throws before the query runs. The catch block then logs
                    // and rethrows it.
                    sWrk += " and    ende.ees_galpao = " + Numerico(common.getGalpao(Endereco));
                    sWrk += " and    ende.ees_rua = " + Numerico(common.getRua(Endereco));
                    sWrk += " and    ende.ees_nro = " + Numerico(common.getPredio(Endereco));
                    // The nivel and apto parts are joined in the SQL with Oracle's || operator,
                    // and ees_apt is compared with the result. This matches the stored layout,
                    // where the last digit of apt is the apartment.
                    sWrk += " and    ende.ees_apt = " + Numerico(common.getNivel(Endereco)) + " || " + Numerico(common.getApto(Endereco));
                    // The (+) outer joins keep the address row when there is no stock, no item or
                    // no table entry. The missing columns then take the nvl defaults above.
                    sWrk += " and    lest.les_deposito (+)= ende.ees_deposito ";
                    sWrk += " and    lest.les_galpao (+)= ende.ees_galpao ";
                    sWrk += " and    lest.les_rua (+)= ende.ees_rua ";
                    sWrk += " and    lest.les_nro (+)= ende.ees_nro ";
                    sWrk += " and    lest.les_apt (+)= ende.ees_apt ";
                    sWrk += " and    tabg.tab_codigo (+)= 32";
                    // Table code 32 holds names keyed by a 10-character access code. The galpao
                    // number as text is right-padded with spaces to that width, so galpao 1 is
                    // looked up as "1" followed by nine spaces.
                    sWrk += " and    tabg.tab_acesso (+)= rpad(to_char(ende.ees_galpao),10,' ') ";
                    sWrk += " and    tabz.tab_codigo (+)= 32 ";
                    // The zona key is "ZONA" and the zona number padded to three digits, padded to
                    // ten characters. Zona 7 becomes "ZONA007" followed by three spaces, and a
                    // null zona becomes "ZONA000".
                    sWrk += " and    tabz.tab_acesso (+)=rpad('ZONA' || to_char(nvl(ende.ees_zona,0),'fm000'),10,' ') ";                 
                    // Product codes carry a check digit as their last decimal digit.
                    // trunc(code/10) drops it to get the item code, and git_digito must equal
                    // dac() of that item code. For example 123456 matches item 12345.
                    sWrk += " and    prod_ende.git_cod_item  (+) = trunc(nvl(ende.ees_prod_rese, 0) / 10) ";
                    sWrk += " and    prod_ende.git_digito    (+) = dac(trunc(ende.ees_prod_rese / 10))  ";
                    sWrk += " and    tprod.git_cod_item    (+) = trunc(lest.les_produto / 10)  ";
                    sWrk += " and    tprod.git_digito      (+) = dac(trunc(lest.les_produto / 10)) ";
                    // Finds the type-1 address in the same deposit whose reserved product is the
                    // stock product. When there is no stock, nvl makes the key 0.
                    sWrk += " and  endp.ees_deposito (+)= nvl(les_deposito,0) ";
                    sWrk += " and  endp.ees_tipo_endereco_1 (+)= 1 ";
                    sWrk += " and  endp.ees_prod_rese       (+)= nvl(les_produto ,0) ";
                } else {
                    // Product mode. Stock columns are constants, endereco is a single space and
                    // there is no nome_galpao column. What varies per row is the reserved address
                    // shown in endpick, its type, occupancy, lock flags and the status of any
                    // stock there.
                    sWrk += " select ' '  as nome_zona, ";
                    sWrk += " ' ' as endereco, ";
                    sWrk += CodProd.ToString() + " as codprod, ";
                    sWrk += " nvl(git_codigo_ean13,0) as ean, ";
                    sWrk += " nvl(git_descricao,' ') as descprod, ";
                    sWrk += " 0 as tipoemb, ";
                    sWrk += " 0 as embal, ";
                    sWrk += " 0 as qtdemb, ";
                    sWrk += " 0 as qtdund, ";
                    sWrk += " 0 as palete, ";
                    sWrk += " 0 as dtaentrada, ";
                    sWrk += " 0 as dtavalidade, ";
                    sWrk += " nvl(ende.ees_tipo_endereco_1,0) as tipoend, ";
                    sWrk += " nvl(ende.ees_flag_ocupado,0) as ocupacao, ";
                    sWrk += " nvl(lest.les_status,0) as status, ";
                    sWrk += " nvl(ende.ees_galpao,0) ||'.'|| ";
                    sWrk += " to_char(nvl(ende.ees_rua,0),'fm000') ||'.'|| ";
                    sWrk += " to_char(nvl(ende.ees_nro,0),'fm000') ||'.'|| ";
                    sWrk += " substr(to_char(nvl(ende.ees_apt,0),'fm000'),1,2) ||'-'|| ";
                    sWrk += " substr(to_char(nvl(ende.ees_apt,0),'fm000'),3,1) as endpick, ende.ees_bloqueio, ende.ees_aleatorio ";
                    sWrk += " from ag3clest lest, ag3ceest ende, aa3citem item ";
                    // Returns one row for each address in the store whose reserved product equals
                    // CodProd.
                    sWrk += " where  ende.ees_prod_rese   = " + CodProd.ToString();
                    sWrk += " and    ende.ees_deposito  = " + Store.ToString();
                    sWrk += " and    les_deposito (+) = ende.ees_deposito ";
                    sWrk += " and    les_galpao (+) = ende.ees_galpao ";
                    sWrk += " and    les_rua (+) = ende.ees_rua ";
                    sWrk += " and    les_nro (+) = ende.ees_nro ";
                    sWrk += " and    les_apt (+) = ende.ees_apt ";
                    // The item is joined as an inner join on the item code alone, without the
                    // digit check used elsewhere, so no rows come back when the item is missing.
                    sWrk += " and    git_cod_item = trunc(" + CodProd.ToString() + "/10) ";
                }

                sLog = System.DateTime.Now.TimeOfDay.ToString()+" - LOG_CONE/Select_Endereco: " + sWrk.ToString();                
                common.Log(sLog,true);
                
                DataSet Ds = common.ExecuteDataSet(sWrk);

                // Extra columns are added only when the query returned rows. An empty result keeps
                // the bare query schema.
                if (Ds.Tables[0].Rows.Count > 0) {                   
                    // Fetched once per call and copied into every row, because it depends only on
                    // store and user.
                    string Permissao_Alt = Perm_AlteraEndereco(Store, SystemUser);

                    // The three added columns are not part of the SQL, so later code can fill them
                    // row by row.
                    Ds.Tables[0].Columns.Add("Permissao_Alteracao", System.Type.GetType("System.String"));
                    Ds.Tables[0].Columns.Add("Entrada", System.Type.GetType("System.Decimal"));
                    Ds.Tables[0].Columns.Add("Saida", System.Type.GetType("System.Decimal"));

                    for (int i = 0; i < Ds.Tables[0].Rows.Count; i++){                        
                        Ds.Tables[0].Rows[i]["Permissao_Alteracao"] = Permissao_Alt.Trim();
                        // Entrada gets the formatted endereco text of each row and must split it
                        // into parts again. A part that Numerico rejects is handled inside
                        // Entrada, which returns 0.
                        Ds.Tables[0].Rows[i]["Entrada"] = Entrada(Store, Ds.Tables[0].Rows[i]["endereco"].ToString());
                        // Saida uses the row's product code. A null codprod is passed as 0,
                        // which matches no item.
                        Ds.Tables[0].Rows[i]["Saida"] = Saidas(Store, Ds.Tables[0].Rows[i].IsNull("codprod") ? 0 : Convert.ToDecimal(Ds.Tables[0].Rows[i]["codprod"]));                       
                    }
                }

                sLog = System.DateTime.Now.TimeOfDay.ToString()+" - LOG_CONE/Select_Endereco retorno: " + Ds.Tables[0].Rows.Count.ToString();
                common.Log(sLog);
                
                return Ds;
            } catch (Exception ex) {
                sLog = System.DateTime.Now.TimeOfDay.ToString()+" - LOG_CONE/Select_Endereco erro: " + ex.Message.ToString();
                common.Log(sLog);                
                // The error is logged first and then rethrown, so the caller gets the exception
                // after it is recorded.
                throw ex;
            }
        }
        #endregion

        #region Busca Endereco Atual Pallet tbMovimentacoes
        /// <summary>
        /// Pesquisar os endereços nos quais o Pallet esta localizado
        /// </summary>
        /// <param name="Store"></param>
        /// <param name="Pallet"></param>
        /// <param name="SystemUser"></param>
        /// <returns></returns>
        public DataSet Select_Pallet(decimal Store, decimal Pallet, string SystemUser){
            string sWrk = "";
            string sLog = "";
            try {                           
                // Lists every stock row holding the given pallet number in the store, with its
                // address, product, quantities and the product's picking address.
                sWrk += " select nvl(tabz.tab_conteudo,' ') as nome_zona, ";
                sWrk += " nvl(tabg.tab_conteudo,' ') as nome_galpao, ";
                sWrk += " nvl(lest.les_produto,ende.ees_prod_rese) as codprod, ";
                sWrk += " nvl(git_codigo_ean13, 0) as ean, ";
                // The address comes from the stock row (lest), not from ende, because stock rows
                // drive this query. It uses the same dotted format as Select_Endereco.
                sWrk += " lest.les_galpao ||'.'|| ";
                sWrk += " to_char(lest.les_rua,'fm000') ||'.'|| ";
                sWrk += " to_char(lest.les_nro,'fm000') ||'.'|| ";
                sWrk += " substr(to_char(lest.les_apt,'fm000'),1,2) ||'-'|| ";
                sWrk += " substr(to_char(lest.les_apt,'fm000'),3,1) as endereco, ";
                sWrk += " lest.les_produto as codprod,";
                sWrk += " nvl(git_descricao,' ') as descprod, ";
                sWrk += " nvl(git_tpo_emb_for,' ') as tipoemb, ";
                sWrk += " nvl(git_emb_for,0) as embal, ";
                sWrk += " round(lest.les_qtd_estq_un / git_emb_for,2) as qtdemb, ";
                sWrk += " lest.les_qtd_estq_un as qtdund, ";
                sWrk += " lest.les_nro_pallet_3 as palete, ";
                sWrk += " lest.les_dta_agenda as dtaentrada, ";
                sWrk += " lest.les_validade as dtavalidade, ";
                sWrk += " nvl(ende.ees_tipo_endereco_1,0) as tipoend, ";
                sWrk += " nvl(ende.ees_flag_ocupado,0) as ocupacao, ";
                sWrk += " lest.les_status as status, ";
                sWrk += " nvl(endp.ees_galpao,0) ||'.'|| ";
                sWrk += " to_char(nvl(endp.ees_rua,0),'fm000') ||'.'|| ";
                sWrk += " to_char(nvl(endp.ees_nro,0),'fm000') ||'.'|| ";
                sWrk += " substr(to_char(nvl(endp.ees_apt,0),'fm000'),1,2) ||'-'|| ";
                sWrk += " substr(to_char(nvl(endp.ees_apt,0),'fm000'),3,1) as endpick, ende.ees_bloqueio, ende.ees_aleatorio ";
                sWrk += " from ag3clest lest, ag3ceest ende, ag3ceest endp, aa3citem, aa2ctabe tabg, aa2ctabe tabz ";
                // Stock is the driving table: pallet number and deposit are plain filters on lest,
                // and the address and table joins are outer joins.
                sWrk += " where  lest.les_nro_pallet_3 = " + Pallet.ToString();
                sWrk += " and    lest.les_deposito     = " + Store.ToString();                
                sWrk += " and    ende.ees_deposito (+) = les_deposito ";
                sWrk += " and    ende.ees_galpao   (+) = les_galpao ";
                sWrk += " and    ende.ees_rua      (+) = les_rua ";
                sWrk += " and    ende.ees_nro      (+) = les_nro ";
                sWrk += " and    ende.ees_apt      (+) = les_apt ";
                sWrk += " and    tabg.tab_codigo   (+)= 32";
                sWrk += " and    tabg.tab_acesso   (+)= rpad(to_char(les_galpao),10,' ')";
                sWrk += " and    tabz.tab_codigo   (+)= 32";
                sWrk += " and    tabz.tab_acesso   (+)=rpad( 'ZONA' || to_char(nvl(ende.ees_zona,0),'fm000'),10,' ')";
                // The item join here is an inner join with the check-digit test, so stock rows
                // whose product has no matching item are left out.
                sWrk += " and    git_cod_item         = trunc(les_produto/10)";
                sWrk += " and    git_digito           = dac(trunc(les_produto/10))";
                sWrk += " and  endp.ees_deposito   (+)= les_deposito ";
                sWrk += " and  endp.ees_tipo_endereco_1 (+)= 1 ";
                sWrk += " and  endp.ees_prod_rese       (+)= les_produto ";

                sLog = System.DateTime.Now.TimeOfDay.ToString()+" - LOG_CONE/Select_Pallet: " + sWrk.ToString();                
                common.Log(sLog,true);

                DataSet Ds = common.ExecuteDataSet(sWrk);
                // Unlike Select_Endereco, only the first row gets permission, entry and exit
                // values. Any further rows keep DBNull in the three added columns.
                if (Ds.Tables[0].Rows.Count > 0) {                   
                    string Permissao_Alt = Perm_AlteraEndereco(Store, SystemUser);

                    Ds.Tables[0].Columns.Add("Permissao_Alteracao", System.Type.GetType("System.String"));
                    Ds.Tables[0].Columns.Add("Entrada", System.Type.GetType("System.Decimal"));
                    Ds.Tables[0].Columns.Add("Saida", System.Type.GetType("System.Decimal"));
                    
                    Ds.Tables[0].Rows[0]["Permissao_Alteracao"] = Permissao_Alt.Trim();
                    Ds.Tables[0].Rows[0]["Entrada"] = Entrada(Store, Ds.Tables[0].Rows[0]["endereco"].ToString());
                    // The exit figure comes from the first row's product code, converted to
                    // decimal for Saidas.
                    Ds.Tables[0].Rows[0]["Saida"] = Saidas(Store, Convert.ToDecimal(Ds.Tables[0].Rows[0]["codprod"]));
                }

                sLog = System.DateTime.Now.TimeOfDay.ToString()+" - LOG_CONE/Select_Pallet retorno: " + Ds.Tables[0].Rows.Count.ToString();
                common.Log(sLog);
                
                return Ds;
            } catch (Exception ex) {
                sLog = System.DateTime.Now.TimeOfDay.ToString()+" - LOG_CONE/Select_Pallet erro: " + ex.Message.ToString();
                common.Log(sLog);              
                throw ex;
            }
        }
        #endregion

        #region Busca Endereco/Produto por Unidade de armazenagem
        /// <summary>
        /// Consulta a localização de um produto em seu estoque
        /// </summary>
        /// <param name="Store"></param>
        /// <param name="CodProd"></param>
        /// <returns></returns>
        public DataSet Select_EndProd(decimal Store, decimal CodProd) {
            string sWrk = "";
            string sLog = "";
            try {
                // Lists every stock position of one product in a store, with address, quantity in
                // packs, expiry date and address type.
                sWrk += " select lest.les_galpao ||'.'|| ";
                sWrk += " to_char(lest.les_rua,'fm000') ||'.'|| ";
                sWrk += " to_char(lest.les_nro,'fm000') ||'.'|| ";
                sWrk += " substr(to_char(lest.les_apt,'fm000'),1,2) ||'-'|| ";
                sWrk += " substr(to_char(lest.les_apt,'fm000'),3,1) as endereco, ";
                // trunc cuts to two places instead of rounding, so the value is never rounded up.
                // For example 29 units with a pack of 12 gives 2.41 here, where round would give
                // 2.42.
                sWrk += " trunc((lest.les_qtd_estq_un / git_emb_for),2) as qtdemb, ";
                sWrk += " lest.les_validade as dtavalidade, ";
                sWrk += " nvl(ende.ees_tipo_endereco_1,0) as tipoend, ende.ees_bloqueio, ende.ees_aleatorio ";
                sWrk += " from ag3clest lest, ag3ceest ende, aa3citem ";
                // The full product code, check digit included, is matched against les_produto. The
                // item row is found by dropping the last digit.
                sWrk += " where  lest.les_produto  = " + CodProd.ToString();
                sWrk += " and    lest.les_deposito = " + Store.ToString();
                sWrk += " and    ende.ees_deposito (+) = les_deposito ";
                sWrk += " and    ende.ees_galpao   (+) = les_galpao ";
                sWrk += " and    ende.ees_rua      (+) = les_rua ";
                sWrk += " and    ende.ees_nro      (+) = les_nro ";
                sWrk += " and    ende.ees_apt      (+) = les_apt ";
                sWrk += " and    git_cod_item          = trunc(les_produto/10) ";
                sWrk += " and    git_digito            = dac(trunc(les_produto/10)) ";
                // Rows are sorted by address and then by pallet, so positions on the same address
                // stay together.
                sWrk += " order by les_galpao, les_rua, les_nro, les_apt, les_nro_pallet_3";

                sLog = System.DateTime.Now.TimeOfDay.ToString()+" - LOG_CONE/Select_EndProd: " + sWrk.ToString();                
                common.Log(sLog,true);
                
                DataSet Ds = common.ExecuteDataSet(sWrk);

                sLog = System.DateTime.Now.TimeOfDay.ToString()+" - LOG_CONE/Select_EndProd retorno: " + Ds.Tables[0].Rows.Count.ToString();
                common.Log(sLog);
                
                return Ds;
            } catch (Exception ex) {
                sLog = System.DateTime.Now.TimeOfDay.ToString()+" - LOG_CONE/Select_EndProd erro: " + ex.Message.ToString();
                common.Log(sLog);                
                throw ex;
            }
        }
        #endregion

        #region Busca Detalhes do Produto
        /// <summary>
        /// Consultar detalhes do produto (quantidades embalag , peso, altura)
        /// Endereço Atual do Produto
        /// </summary>
        /// <param name="Store"></param>
        /// <param name="CodProd"></param>
        /// <param name="Endereco"></param>
        /// <returns></returns>
        public DataSet Select_DetProd(decimal Store, decimal CodProd, string Endereco) {
            string sWrk = "";
            string sLog = "";
            try {
                // First query: item details for the product, its picking address in the store, and
                // two names from table 32.
                sWrk += " Select git_descricao, ";
                // Each pack type is followed by its size padded to five digits. Type "CX" with
                // size 12 gives "CX00012".
                sWrk += " git_tpo_emb_for || to_char(git_emb_for,'fm00000') embfor, ";
                sWrk += " git_tpo_emb_transf  || to_char(git_emb_transf,'fm00000') embtransf, ";
                sWrk += " git_tpo_emb_venda  || to_char(git_emb_venda,'fm00000') embvda, ";
                sWrk += " git_altura_emb altura, ";
                sWrk += " git_largura_emb largura, ";
                sWrk += " git_comprimento_emb comprimento, ";
                sWrk += " git_peso peso, ";
                sWrk += " git_base_pallet base_palete, ";
                sWrk += " git_altura_pallet altura_palete, ";
                sWrk += " git_tipo_pallet || '-' || armz.tab_conteudo tipo_galpao, ";
                sWrk += " git_sis_abast sistematica, ";
                sWrk += " git_empil_max empil_max, ";
                sWrk += " git_tipo_end || '-' || tend.tab_conteudo tipo_armaz, ";
                sWrk += " to_char(endp.ees_galpao, 'fm0') || '.' || ";
                sWrk += " to_char(endp.ees_rua, 'fm000') || '.' || ";
                sWrk += " to_char(endp.ees_nro, 'fm000') || '.' || ";
                sWrk += " substr(to_char(endp.ees_apt, 'fm000'),1,2) || '-' || ";
                sWrk += " substr(to_char(endp.ees_apt, 'fm000'),3,1) as ender_picking ";
                sWrk += " from aa3citem, ag3ceest endp, aa2ctabe armz,aa2ctabe tend ";
                // Item code and check digit come from the full product code through common.GetCode
                // and common.GetDigit.
                sWrk += " where git_cod_item = " + common.GetCode(CodProd).ToString();
                sWrk += " and git_digito = " + common.GetDigit(CodProd).ToString();
                sWrk += " and endp.ees_deposito (+)= " + Store.ToString();
                sWrk += " and endp.ees_cod_entidade (+)= " + Store.ToString();
                // The picking address is matched by rebuilding the full product code, item code
                // followed by its digit. Item 12345 with digit 6 gives 123456, the same form
                // stored in ees_prod_rese.
                sWrk += " and endp.ees_prod_rese (+)= git_cod_item || git_digito ";
                sWrk += " and endp.ees_tipo_endereco_1 (+)= 1 ";
                sWrk += " and armz.tab_codigo (+)= 32 ";
                sWrk += " and armz.tab_acesso (+)= rpad(git_tipo_pallet,10, ' ') ";
                sWrk += " and tend.tab_codigo (+)= 32 ";
                // The storage type key is "BLOCAGEM" followed by git_tipo_end, padded to ten
                // characters with spaces, and looked up in table 32.
                sWrk += " and tend.tab_acesso (+)= rpad('BLOCAGEM'||git_tipo_end,10, ' ') ";

                sLog = System.DateTime.Now.TimeOfDay.ToString()+" - LOG_CONE/Select_DetProd1: " + sWrk.ToString();                
                common.Log(sLog,true);
                
                DataSet Ds = common.ExecuteDataSet(sWrk);

                sLog = System.DateTime.Now.TimeOfDay.ToString()+" - LOG_CONE/Select_EndProd retorno: " + Ds.Tables[0].Rows.Count.ToString();
                common.Log(sLog);
                
                // The six address and supplier columns are always added, even to an empty result.
                // Callers get the same schema whether or not a row was found.
                Ds.Tables[0].Columns.Add("endereco", typeof(string));
                Ds.Tables[0].Columns.Add("fornecedor", typeof(string));
                Ds.Tables[0].Columns.Add("nomefor", typeof(string));
                Ds.Tables[0].Columns.Add("nota", typeof(string));
                Ds.Tables[0].Columns.Add("agenda", typeof(string));
                Ds.Tables[0].Columns.Add("serie", typeof(string));
                
                if (Ds.Tables[0].Rows.Count > 0)
                {
                    // The first row starts with empty strings instead of DBNull, so these fields
                    // are blank when no address is given or the second query finds nothing.
                    Ds.Tables[0].Rows[0]["endereco"] = "";
                    Ds.Tables[0].Rows[0]["fornecedor"] = "";
                    Ds.Tables[0].Rows[0]["nomefor"] = "";
                    Ds.Tables[0].Rows[0]["nota"] = "";
                    Ds.Tables[0].Rows[0]["agenda"] = "";
                    Ds.Tables[0].Rows[0]["serie"] = "";
                }
                
                // The second query runs only when the product exists and an address was given. A
                // null Endereco throws NullReferenceException here, which is logged and rethrown.
                if (Ds.Tables[0].Rows.Count > 0 && !Endereco.Equals(""))
                {
                    // sWrk is reused, so it is cleared before the second query text is built.
                    sWrk = "";
                    // Second query: the address in dotted form plus supplier, invoice, schedule
                    // and series of any stock at that address. The supplier name comes from
                    // aa2ctipo.
                    sWrk += " select to_char(enda.ees_galpao, 'fm0')||'.'|| ";
                    sWrk += " to_char(enda.ees_rua, 'fm000')||'.'|| ";
                    sWrk += " to_char(enda.ees_nro, 'fm000')||'.'|| ";
                    sWrk += " substr(to_char(enda.ees_apt, 'fm000'),1,2)||'-'|| ";
                    sWrk += " substr(to_char(enda.ees_apt, 'fm000'),3,1) as endereco, ";
                    sWrk += " nvl(les_cod_org_1,0) fornecedor, ";
                    sWrk += " nvl(tip_razao_social,' ') nomefor, ";
                    sWrk += " nvl(les_nro_nota,0) nota, ";
                    sWrk += " nvl(les_agenda,0) agenda, ";
                    sWrk += " nvl(les_serie,'   ') serie ";
                    sWrk += " from  ag3ceest enda, ag3clest, aa2ctipo ";
                    sWrk += " where enda.ees_deposito = " + Store.ToString();
                    sWrk += " and enda.ees_cod_entidade = " + Store.ToString();
                    sWrk += " and enda.ees_galpao = " + Numerico(common.getGalpao(Endereco));
                    sWrk += " and enda.ees_rua = " + Numerico(common.getRua(Endereco));
                    sWrk += " and enda.ees_nro = " + Numerico(common.getPredio(Endereco));
                    // Here nivel and apto are joined in C# before the query, so their digits form
                    // one number literal. If they were "12" and "3" the clause would read ees_apt
                    // = 123.
                    sWrk += " and enda.ees_apt = " + Numerico(common.getNivel(Endereco)) + Numerico(common.getApto(Endereco));
                    sWrk += " and les_deposito (+)= ees_deposito ";
                    sWrk += " and les_cod_entidade (+)= ees_cod_entidade ";
                    sWrk += " and les_galpao (+)= ees_galpao ";
                    sWrk += " and les_rua (+)= ees_rua ";
                    sWrk += " and les_nro (+)= ees_nro ";
                    sWrk += " and les_apt (+)= ees_apt ";
                    // The supplier code has the same trailing check digit as product codes.
                    // trunc(code/10) gives tip_codigo and dac of it must equal tip_digito.
                    sWrk += " and tip_codigo (+)= trunc(les_cod_org_1/10) ";
                    sWrk += " and tip_digito (+)= dac(trunc(les_cod_org_1/10)) ";

                    sLog = System.DateTime.Now.TimeOfDay.ToString()+" - LOG_CONE/Select_DetProd2: " + sWrk.ToString();                    
                    common.Log(sLog,true);
                    
                    DataSet Ds2 = common.ExecuteDataSet(sWrk);

                    sLog = System.DateTime.Now.TimeOfDay.ToString()+" - LOG_CONE/Select_DetProd2 retorno: " + Ds2.Tables[0].Rows.Count.ToString();
                    common.Log(sLog);
                    
                    // Only the first row of the second query is copied. When several stock rows
                    // share the address, the others are ignored.
                    if (Ds2.Tables[0].Rows.Count > 0) 
                    {
                        Ds.Tables[0].Rows[0]["endereco"] = Ds2.Tables[0].Rows[0]["endereco"].ToString();
                        Ds.Tables[0].Rows[0]["fornecedor"] = Ds2.Tables[0].Rows[0]["fornecedor"].ToString();
                        Ds.Tables[0].Rows[0]["nomefor"] = Ds2.Tables[0].Rows[0]["nomefor"].ToString();
                        Ds.Tables[0].Rows[0]["nota"] = Ds2.Tables[0].Rows[0]["nota"].ToString();
                        Ds.Tables[0].Rows[0]["agenda"] = Ds2.Tables[0].Rows[0]["agenda"].ToString();
                        Ds.Tables[0].Rows[0]["serie"] = Ds2.Tables[0].Rows[0]["serie"].ToString();
                    }                    
                }                

                return Ds;
            } catch (Exception ex) {
                sLog = System.DateTime.Now.TimeOfDay.ToString()+" - LOG_CONE/Select_EndProd erro: " + ex.Message.ToString();
                common.Log(sLog);                
                throw ex;
            }
        }
        #endregion

        #region Consultas de Movimentacoes
        /// <summary>
        /// Adds up units sold and invoiced for one product in a store. It multiplies invoiced
        /// quantity by pack quantity over the invoice detail lines tied to picking lists and
        /// invoice headers flagged 'S'.
        /// </summary>
        public decimal Saidas(decimal Store, decimal CodProd) 
        {
            string sWrk = "";
            string sLog = "";
            try 
            {
                // Each line counts as invoiced packs times units per pack. Two lines of 3 x 12 and
                // 1 x 6 give 42.
                sWrk += " select nvl(sum(dix_qtd_fat * dix_qtd_emb),0) ";
                sWrk += " from ag1pickl, ag4cgfat, ag4cdfat ";
                // The decimal Store is appended to the SQL by string concatenation, which calls
                // its ToString.
                sWrk += " where gfx_loja_2 = " + Store;
                sWrk += " and gfx_tbc_intg_07 = 'S' ";
                sWrk += " and pln_loja = gfx_loja_2 ";
                sWrk += " and pln_rota = gfx_rota_1 ";
                sWrk += " and pln_subrota = gfx_subrota_1 ";
                sWrk += " and pln_localidade = gfx_localidade_1 ";
                sWrk += " and pln_numero_1 = gfx_romaneio_1 ";
                sWrk += " and dix_romaneio = gfx_romaneio";
                sWrk += " and dix_loja = gfx_loja ";
                sWrk += " and dix_rota = gfx_rota_1 ";
                sWrk += " and dix_subrota = gfx_subrota_1 ";
                sWrk += " and dix_localidade = gfx_localidade_1 ";
                sWrk += " and dix_pedido = gfx_pedido ";
                // Only the item code from common.GetCode is matched, so the product's check digit
                // plays no part in this sum.
                sWrk += " and dix_cod_item = " + common.GetCode(CodProd);

                sLog = System.DateTime.Now.TimeOfDay.ToString()+" - LOG_CONE/Saidas: " + sWrk.ToString();                
                common.Log(sLog,true);
                
                DataSet Ds = common.ExecuteDataSet(sWrk);

                sLog = System.DateTime.Now.TimeOfDay.ToString()+" - LOG_CONE/Saidas retorno: " + Ds.Tables[0].Rows[0][0].ToString();
                common.Log(sLog);
                
                // Aggregate sum without GROUP BY, so the query always returns exactly one row.
                // With nvl, no matching lines gives 0 instead of null.
                return Convert.ToDecimal(Ds.Tables[0].Rows[0][0]);
            }
            catch (Exception ex) 
            {
                // Any failure is logged and reported as 0 exits, so callers cannot tell an error
                // from no movement.
                sLog = System.DateTime.Now.TimeOfDay.ToString()+" - LOG_CONE/Saidas erro: " + ex.Message;
                common.Log(sLog);           
                return 0;
            }
        }

        public decimal Entrada(decimal Store, string endereco) 
        {
            string sWrk = "";
            string sLog = "";
            try {
                sLog = System.DateTime.Now.TimeOfDay.ToString()+" - LOG_CONE/Entradas: " + sWrk.ToString();                
                common.Log(sLog,true);
                
                // Movimentacoes does the address lookups. Its first table's first cell is read
                // only for the log line.
                DataSet Ds = Movimentacoes(Store, endereco);

                sLog = System.DateTime.Now.TimeOfDay.ToString()+" - LOG_CONE/Entradas retorno: " + Ds.Tables[0].Rows[0][0].ToString();
                common.Log(sLog);
                
                return 0;
            } catch (Exception ex) 
            {
                // Errors are logged and 0 is returned without rethrowing. This includes an address
                // that Numerico rejects and an address with no movement rows, where Rows[0] does
                // not exist.
                sLog = System.DateTime.Now.TimeOfDay.ToString()+" - LOG_CONE/Entradas erro: " + ex.Message;
                common.Log(sLog);                
                return 0;
            }
        }
        #endregion
        /// <summary>
        /// Returns a DataSet with four tables for one address: entries from storage, entries from
        /// replenishment, exits from separation and exits from replenishment. Each table has at
        /// most one row of total quantity and pack type.
        /// </summary>
        public DataSet Movimentacoes(decimal Store, string Endereco) {
            string sWrk = "";
            string sLog = "";
            try 
            {
                DataSet Movimentacoes = new DataSet();
                // The four tables and their two columns are created before any query. The result
                // has the same shape even when the address is unknown and no rows are added.
                Movimentacoes.Tables.Add("Entr_Armaz");
                Movimentacoes.Tables.Add("Entr_Ressup");
                Movimentacoes.Tables.Add("Said_Separ");
                Movimentacoes.Tables.Add("Said_Ressup");

                Movimentacoes.Tables["Entr_Armaz"].Columns.Add("Qtde", typeof(decimal));
                Movimentacoes.Tables["Entr_Armaz"].Columns.Add("TPO_EMB", System.Type.GetType("System.String"));

                Movimentacoes.Tables["Entr_Ressup"].Columns.Add("Qtde", typeof(decimal));
                Movimentacoes.Tables["Entr_Ressup"].Columns.Add("TPO_EMB", System.Type.GetType("System.String"));

                Movimentacoes.Tables["Said_Separ"].Columns.Add("Qtde", typeof(decimal));
                Movimentacoes.Tables["Said_Separ"].Columns.Add("TPO_EMB", System.Type.GetType("System.String"));

                Movimentacoes.Tables["Said_Ressup"].Columns.Add("Qtde", typeof(decimal));
                Movimentacoes.Tables["Said_Ressup"].Columns.Add("TPO_EMB", System.Type.GetType("System.String"));

                //Verificando se o Endereco eh Picking (1)
                sWrk  = " SELECT EES_TIPO_ENDERECO_1 ";
                // Reads the address type first, because it decides which movement sources apply: 1
                // is a picking address and 2 is a reserve address.
                sWrk += " FROM   AG3CEEST ";
                sWrk += " WHERE  EES_DEPOSITO = " + Store.ToString();
                sWrk += " AND    EES_GALPAO   = " + Numerico(common.getGalpao(Endereco));
                sWrk += " AND    EES_RUA      = " + Numerico(common.getRua(Endereco));
                sWrk += " AND    EES_NRO      = " + Numerico(common.getPredio(Endereco));
                sWrk += " AND    EES_APT      = " + Numerico(common.getNivel(Endereco)) + Numerico(common.getApto(Endereco));

                sLog = System.DateTime.Now.TimeOfDay.ToString()+" - LOG_CONE/Movimentacoes 1: " + sWrk.ToString();                
                common.Log(sLog,true);
                
                // An address not found in AG3CEEST, or a type other than 1 or 2, leaves all four
                // tables empty.
                DataSet TP = common.ExecuteDataSet(sWrk);

                if (TP.Tables[0].Rows.Count > 0) 
                {
                    //Endereco de Picking
                    if (TP.Tables[0].Rows[0][0].ToString().Equals("1"))
                    {
                        //Entradas no Armazenamento
                        sWrk  = " SELECT NVL(SUM(MIT_QUANT_SOL),0) AS Qtde, GIT_TPO_EMB_FOR AS TPO_EMB ";
                        // Picking branch, storage entries: sum of requested quantities of 'DK'
                        // movements in status 'AA' whose destination is this address.
                        sWrk += " FROM   AG5MOVDT, AA3CITEM ";
                        sWrk += " WHERE  MIT_FILIAL       = " + common.GetCode(Store);
                        sWrk += " AND    MIT_GALPAO_DEST  = " + Numerico(common.getGalpao(Endereco));
                        sWrk += " AND    MIT_RUA_DEST     = " + Numerico(common.getRua(Endereco));
                        sWrk += " AND    MIT_PREDIO_DEST  = " + Numerico(common.getPredio(Endereco));
                        // AG5MOVDT keeps nivel and apto in separate columns, so the two parts are
                        // compared one by one. The other sources compare their concatenation with
                        // one apt column.
                        sWrk += " AND    MIT_NIVEL_DEST   = " + Numerico(common.getNivel(Endereco));
                        sWrk += " AND    MIT_APTO_DEST    = " + Numerico(common.getApto(Endereco));
                        sWrk += " AND    MIT_TIP_MOVIM    = 'DK' ";
                        sWrk += " AND    MIT_STA_MOVIM    = 'AA' ";
                        // MIT_COD_PROD is matched directly to the item code, while REPP_PRODUTO
                        // below first has its last digit dropped.
                        sWrk += " AND    GIT_COD_ITEM = MIT_COD_PROD";
                        sWrk += " GROUP BY MIT_FILIAL, MIT_GALPAO_DEST, MIT_RUA_DEST, MIT_PREDIO_DEST, MIT_NIVEL_DEST, MIT_APTO_DEST, GIT_TPO_EMB_FOR ";

                        sLog = System.DateTime.Now.TimeOfDay.ToString()+" - LOG_CONE/Movimentacoes 2: " + sWrk.ToString();                        
                        common.Log(sLog,true);
                        
                        // With GROUP BY, no matching movement means no row at all, so the nvl
                        // default never shows up. The else branch adds a "0" row instead. If
                        // several pack types match, only the first group is used.
                        DataSet En_Ar = common.ExecuteDataSet(sWrk);
                        if (En_Ar.Tables[0].Rows.Count > 0)
                         Movimentacoes.Tables["Entr_Armaz"].Rows.Add(En_Ar.Tables[0].Rows[0][0].ToString(),En_Ar.Tables[0].Rows[0][1].ToString());
                        else
                         Movimentacoes.Tables["Entr_Armaz"].Rows.Add("0"," ");
                         
                        //Entradas No Ressuprimento
                        sWrk  = " SELECT  NVL(SUM(REPP_QTDE),0) AS QTDE, GIT_TPO_EMB_FOR AS TPO_EMB ";
                        // Replenishment entries: sum of quantities of active ('A') replenishments
                        // whose destination is this address.
                        sWrk += " FROM    AA3REPIC, AA3CITEM ";
                        sWrk += " WHERE   REPP_DEPOSITO    = " + Store.ToString();
                        sWrk += " AND     REPP_GALPAO_DST  = " + Numerico(common.getGalpao(Endereco));
                        sWrk += " AND     REPP_RUA_DST     = " + Numerico(common.getRua(Endereco));
                        sWrk += " AND     REPP_NRO_DST     = " + Numerico(common.getPredio(Endereco));
                        sWrk += " AND     REPP_APT_DST     = " + Numerico(common.getNivel(Endereco)) + Numerico(common.getApto(Endereco));
                        sWrk += " AND     REPP_SITUACAO    = 'A' ";
                        // The item is found by dropping the last digit of the replenishment's
                        // product code.
                        sWrk += " AND     GIT_COD_ITEM = TRUNC(REPP_PRODUTO/10) ";
                        sWrk += " GROUP BY REPP_DEPOSITO, REPP_GALPAO_DST, REPP_RUA_DST, REPP_NRO_DST, REPP_APT_DST, GIT_TPO_EMB_FOR ";

                        sLog = System.DateTime.Now.TimeOfDay.ToString()+" - LOG_CONE/Movimentacoes 3: " + sWrk.ToString();                        
                        common.Log(sLog,true);
                        
                        DataSet En_R = common.ExecuteDataSet(sWrk);
                        if (En_R.Tables[0].Rows.Count > 0)
                         Movimentacoes.Tables["Entr_Ressup"].Rows.Add(En_R.Tables[0].Rows[0][0].ToString(),En_R.Tables[0].Rows[0][1].ToString());
                        else
                         Movimentacoes.Tables["Entr_Ressup"].Rows.Add("0"," ");

                        //Saidas da Separação
                        sWrk  = " SELECT NVL(SUM(DIX_QTD_FAT),0) AS Qtde, DIX_TPO_EMB AS TPO_EMB ";
                        // Separation exits: sum of invoiced quantities picked from this address.
                        // Romaneio, pedido and cliente must all be positive, and the line must
                        // match an invoice header, a picking list and a pallet record.
                        sWrk += " FROM   AG4CDFAT, AG1PICKL, AG4CGFAT, AG1CPALL ";
                        sWrk += " WHERE  DIX_LOJA      = " + Store.ToString();
                        sWrk += " AND    DIX_ROMANEIO  > 0 ";
                        sWrk += " AND    DIX_PEDIDO    > 0 ";
                        sWrk += " AND    DIX_CLIENTE   > 0 ";
                        sWrk += " AND    DIX_GALPAO    = " + Numerico(common.getGalpao(Endereco));
                        sWrk += " AND    DIX_RUA       = " + Numerico(common.getRua(Endereco));
                        sWrk += " AND    DIX_NRO       = " + Numerico(common.getPredio(Endereco));
                        sWrk += " AND    DIX_APT       = " + Numerico(common.getNivel(Endereco)) + Numerico(common.getApto(Endereco));
                        sWrk += " AND    GFX_ROMANEIO  = DIX_ROMANEIO ";
                        sWrk += " AND    GFX_LOJA      = DIX_LOJA ";
                        sWrk += " AND    GFX_LOJA_VDA  = DIX_LOJA_VDA ";
                        sWrk += " AND    GFX_CLIENTE   = DIX_CLIENTE ";
                        sWrk += " AND    GFX_PEDIDO    = DIX_PEDIDO ";
                        sWrk += " AND    PLN_NUMERO_1  = DIX_ROMANEIO ";
                        sWrk += " AND    PALL_ROMANEIO = DIX_ROMANEIO ";
                        sWrk += " AND    PALL_DEPOSITO = DIX_LOJA ";
                        sWrk += " AND    PALL_CLIENTE  = DIX_CLIENTE ";
                        sWrk += " AND    PALL_PEDIDO   = DIX_PEDIDO ";
                        sWrk += " AND    PALL_PALLET   = DIX_PALLET ";
                        // Grouped by address and the line's pack type. The first group gives this
                        // table's single row.
                        sWrk += " GROUP BY DIX_GALPAO, DIX_RUA, DIX_NRO, DIX_APT, DIX_TPO_EMB ";

                        sLog = System.DateTime.Now.TimeOfDay.ToString()+" - LOG_CONE/Movimentacoes 4: " + sWrk.ToString();                        
                        common.Log(sLog,true);
                        
                        DataSet Sd_Sp = common.ExecuteDataSet(sWrk);
                        if (Sd_Sp.Tables[0].Rows.Count > 0)
                         Movimentacoes.Tables["Said_Separ"].Rows.Add(Sd_Sp.Tables[0].Rows[0][0].ToString(),Sd_Sp.Tables[0].Rows[0][1].ToString());
                        else
                            Movimentacoes.Tables["Said_Separ"].Rows.Add("0"," ");

                        //Saidas do Ressuprimento
                        Movimentacoes.Tables["Said_Ressup"].Rows.Add("0"," ");
                    }
                    else 
                    {
                        //Endereco de Reserva
                        if (TP.Tables[0].Rows[0][0].ToString().Equals("2"))
                        {
                            //Entradas no Armazenamento
                            sWrk  = " SELECT NVL(SUM(MIT_QUANT_SOL),0) AS Qtde, GIT_TPO_EMB_FOR AS TPO_EMB ";
                            // Reserve branch, storage entries: the same query as for picking but
                            // with movement type 'DR'. Replenishment entries are then set to zero.
                            sWrk += " FROM   AG5MOVDT, AA3CITEM ";
                            sWrk += " WHERE  MIT_FILIAL       = " + common.GetCode(Store);
                            sWrk += " AND    MIT_GALPAO_DEST  = " + Numerico(common.getGalpao(Endereco));
                            sWrk += " AND    MIT_RUA_DEST     = " + Numerico(common.getRua(Endereco));
                            sWrk += " AND    MIT_PREDIO_DEST  = " + Numerico(common.getPredio(Endereco));
                            sWrk += " AND    MIT_NIVEL_DEST   = " + Numerico(common.getNivel(Endereco));
                            sWrk += " AND    MIT_APTO_DEST    = " + Numerico(common.getApto(Endereco));
                            sWrk += " AND    MIT_TIP_MOVIM    = 'DR' ";
                            sWrk += " AND    MIT_STA_MOVIM    = 'AA' ";
                            sWrk += " AND    GIT_COD_ITEM = MIT_COD_PROD";
                            sWrk += " GROUP BY MIT_FILIAL, MIT_GALPAO_DEST, MIT_RUA_DEST, MIT_PREDIO_DEST, MIT_NIVEL_DEST, MIT_APTO_DEST, GIT_TPO_EMB_FOR ";

                            sLog = System.DateTime.Now.TimeOfDay.ToString() + " - LOG_CONE/Movimentacoes 5: " + sWrk.ToString();
                            common.Log(sLog, true);

                            DataSet En_Ar = common.ExecuteDataSet(sWrk);
                            if (En_Ar.Tables[0].Rows.Count > 0)
                                Movimentacoes.Tables["Entr_Armaz"].Rows.Add(En_Ar.Tables[0].Rows[0][0].ToString(), En_Ar.Tables[0].Rows[0][1].ToString());
                            else
                                Movimentacoes.Tables["Entr_Armaz"].Rows.Add("0", " ");

                            //Entradas No Ressuprimento
                            Movimentacoes.Tables["Entr_Ressup"].Rows.Add("0"," ");

                            //Saidas da Separação
                            sWrk  = " SELECT NVL(SUM(DIX_QTD_FAT),0) AS Qtde, DIX_TPO_EMB AS TPO_EMB ";
                            sWrk += " FROM   AG4CDFAT, AG1PICKL, AG4CGFAT, AG1CPALL ";
                            sWrk += " WHERE  DIX_LOJA      = " + Store.ToString();
                            sWrk += " AND    DIX_ROMANEIO  > 0 ";
                            sWrk += " AND    DIX_PEDIDO    > 0 ";
                            sWrk += " AND    DIX_CLIENTE   > 0 ";
                            sWrk += " AND    DIX_GALPAO    = " + Numerico(common.getGalpao(Endereco));
                            sWrk += " AND    DIX_RUA       = " + Numerico(common.getRua(Endereco));
                            sWrk += " AND    DIX_NRO       = " + Numerico(common.getPredio(Endereco));
                            sWrk += " AND    DIX_APT       = " + Numerico(common.getNivel(Endereco)) + Numerico(common.getApto(Endereco));
                            sWrk += " AND    GFX_ROMANEIO  = DIX_ROMANEIO ";
                            sWrk += " AND    GFX_LOJA      = DIX_LOJA ";
                            sWrk += " AND    GFX_LOJA_VDA  = DIX_LOJA_VDA ";
                            sWrk += " AND    GFX_CLIENTE   = DIX_CLIENTE ";
                            sWrk += " AND    GFX_PEDIDO    = DIX_PEDIDO ";
                            sWrk += " AND    PLN_NUMERO_1  = DIX_ROMANEIO ";
                            sWrk += " AND    PALL_ROMANEIO = DIX_ROMANEIO ";
                            sWrk += " AND    PALL_DEPOSITO = DIX_LOJA ";
                            sWrk += " AND    PALL_CLIENTE  = DIX_CLIENTE ";
                            sWrk += " AND    PALL_PEDIDO   = DIX_PEDIDO ";
                            sWrk += " AND    PALL_PALLET   = DIX_PALLET ";
                            sWrk += " GROUP BY DIX_GALPAO, DIX_RUA, DIX_NRO, DIX_APT, DIX_TPO_EMB ";

                            sLog = System.DateTime.Now.TimeOfDay.ToString() + " - LOG_CONE/Movimentacoes 6: " + sWrk.ToString();
                            common.Log(sLog, true);

                            DataSet Sd_Sp = common.ExecuteDataSet(sWrk);
                            if (Sd_Sp.Tables[0].Rows.Count > 0)
                                Movimentacoes.Tables["Said_Separ"].Rows.Add(Sd_Sp.Tables[0].Rows[0][0].ToString(), Sd_Sp.Tables[0].Rows[0][1].ToString());
                            else
                                Movimentacoes.Tables["Said_Separ"].Rows.Add("0", " ");

                            //Saidas do Ressuprimento
                            sWrk  = " SELECT NVL(SUM(REPP_QTDE),0) AS QTDE, GIT_TPO_EMB_FOR AS TPO_EMB ";
                            // Replenishment exits: active replenishments whose origin, not
                            // destination, is this address. This is why the reserve branch fills
                            // Said_Ressup from a query and sets Entr_Ressup to zero.
                            sWrk += " FROM   AA3REPIC, AA3CITEM ";
                            sWrk += " WHERE  REPP_DEPOSITO    = " + Store.ToString();
                            sWrk += " AND    REPP_GALPAO_ORG  = " + Numerico(common.getGalpao(Endereco));
                            sWrk += " AND    REPP_RUA_ORG     = " + Numerico(common.getRua(Endereco));
                            sWrk += " AND    REPP_NRO_ORG     = " + Numerico(common.getPredio(Endereco));
                            sWrk += " AND    REPP_APT_ORG     = " + Numerico(common.getNivel(Endereco)) + Numerico(common.getApto(Endereco));
                            sWrk += " AND    REPP_SITUACAO    = 'A' ";
                            sWrk += " AND    GIT_COD_ITEM = TRUNC(REPP_PRODUTO/10) ";
                            sWrk += " GROUP BY REPP_DEPOSITO, REPP_GALPAO_ORG, REPP_RUA_ORG, REPP_NRO_ORG, REPP_APT_ORG, GIT_TPO_EMB_FOR ";

                            sLog = System.DateTime.Now.TimeOfDay.ToString() + " - LOG_CONE/Movimentacoes 7: " + sWrk.ToString();
                            common.Log(sLog, true);

                            DataSet S_R = common.ExecuteDataSet(sWrk);
                            if (S_R.Tables[0].Rows.Count > 0)
                                Movimentacoes.Tables["Said_Ressup"].Rows.Add(S_R.Tables[0].Rows[0][0].ToString(), S_R.Tables[0].Rows[0][1].ToString());
                            else
                                Movimentacoes.Tables["Said_Ressup"].Rows.Add("0", " ");
                        }
                    }
                }
                // Returns four one-row tables when the type is 1 or 2, or four empty tables
                // otherwise.
                return Movimentacoes;
            } catch (Exception ex) {
                sLog = System.DateTime.Now.TimeOfDay.ToString()+" - LOG_CONE/Select_Pallet erro: " + ex.Message.ToString();
                common.Log(sLog);                
                throw ex;
            }
        }
        #endregion
	}		
}

/*
 * Reads supplier data with SQL strings built here and run through common.ExecuteDataSet, writing
 * each statement and its row count to common.Log. GetAA2CFORN loads one supplier row into
 * [ThreadStatic] static fields that the static properties expose, so it must run on the same
 * thread before those properties are read. ListaForn_DistCompras and ListaForn_DistTroca build
 * filtered supplier lists joined with AG1CDCNF, reject results of 60 or more rows and turn any
 * failure into a plain Exception carrying only the message. detForn returns TIP_RAZAO_SOCIAL and
 * TIP_CGC_CPF for one supplier code and digit.
 */
using System;
using System.Data;
using System.Security.Cryptography;

namespace SOLRITRA.QuaraRel.wsQuaraRel.DAL
{
    /// <summary>
    /// Summary description for Supplier.
    /// </summary>
    public class Supplier
    {
        /// <summary>
        /// Returns the value stored by the last successful GetAA2CFORN on the current thread, or 0
        /// if none has run on it.
        /// </summary>
        public static decimal FOR_CODIGO
        {
            get { return for_codigo; }
        }

        public static int FOR_DIG_FOR
        {
            get { return for_dig_for; }
        }

        public static int FOR_DTA_FLNHA
        {
            get { return for_dta_flnha; }
        }

        public static int FOR_DIA_VISITA
        {
            get { return for_dia_visita; }
        }

        public Supplier()
        {
        }

        public static void GetAA2CFORN(decimal code)
        {
            // A digit of -1 fails the digit >= 0 test, so this overload filters on the code alone.
            GetAA2CFORN(code, -1);
        }

        [Obsolete("Implementar campos do select conforme necessidade e revisar ordenação dos gets", false)]
        public static void GetAA2CFORN(decimal code, int digit)
        {
            string log = "";
            String s = "SELECT FOR_CODIGO,FOR_DIG_FOR,FOR_DTA_FLNHA,FOR_DIA_VISITA FROM AA2CFORN";

            // With code 0 no WHERE is added and the query reads every row, of which only the first
            // is used. Example: code 1234 with digit 5 gives ... FROM AA2CFORN WHERE FOR_CODIGO =
            // 1234 AND FOR_DIG_FOR = 5.
            if (code != 0) s += " WHERE FOR_CODIGO = " + code.ToString();
            if (digit >= 0) s += " AND   FOR_DIG_FOR = " + digit.ToString();

            //'LOG - SUPPLIER - INICIO
            log = System.DateTime.Now.TimeOfDay.ToString();
            log = log + " - supplier/GetAA2CFORN: ";
            log = log + s.ToString();
            common.Log(log, true);
            //'LOG - SUPPLIER - FINAL

            DataSet ds = common.ExecuteDataSet(s);

            //'LOG - SUPPLIER - INICIO
            log = System.DateTime.Now.TimeOfDay.ToString();
            log = log + " - supplier/GetAA2CFORN retorno: ";
            // Assumes the result holds at least one table. The row count is logged before it is
            // checked.
            log = log + ds.Tables[0].Rows.Count.ToString();
            common.Log(log, true);
            //'LOG - SUPPLIER - FINAL

            if (ds.Tables[0].Rows.Count > 0)
            {
                DataRow row = ds.Tables[0].Rows[0];
                decimal value = 0;

                // A null FOR_CODIGO leaves for_codigo at whatever an earlier call on this thread
                // stored. The other three fields fall back to 0 instead.
                if (!row.IsNull(0)) for_codigo = Convert.ToDecimal(ds.Tables[0].Rows[0][0]);

                // Casting the decimal to int drops any fraction (7.9 becomes 7) and throws
                // OverflowException if the value is outside the int range.
                value = row.IsNull(1) ? 0 : Convert.ToDecimal(ds.Tables[0].Rows[0][1]);
                for_dig_for = (int)value;

                value = row.IsNull(2) ? 0 : Convert.ToDecimal(ds.Tables[0].Rows[0][2]);
                for_dta_flnha = (int)value;

                value = row.IsNull(3) ? 0 : Convert.ToDecimal(ds.Tables[0].Rows[0][3]);
                for_dia_visita = (int)value;
            }
            else
            {
                // The fields are not reset on this path, so after this exception the properties
                // still show the last supplier loaded on this thread.
                throw new Exception("Fornecedor não encontrado");
            }
        }

        public DataSet ListaForn_DistCompras(bool tipo, string nome, string cnpj, decimal CodProd)
        {
            string log = "";

            try
            {
                // When tipo is true the TIP_RAZAO_SOCIAL column is used, otherwise
                // TIP_NOME_FANTASIA. Either way it is aliased RAZAO_SOCIAL and reused in the name
                // filter and GROUP BY, so callers always read the same column name.
                string strNomeFant = "TIP_NOME_FANTASIA";
                if (tipo == true)
                {
                    strNomeFant = "TIP_RAZAO_SOCIAL";
                }

                string strSql = "";
                // Joins AA2CTIPO to AA2CFORN on code and digit, and to AG1CDCNF rows of CNF_TIPO
                // '1' on the code. A supplier with several cnf_cod_cnf values therefore yields one
                // row per value.
                strSql = " SELECT TIP_CODIGO AS CODIGO, TIP_DIGITO AS DIGITO, " + strNomeFant + " AS RAZAO_SOCIAL, TIP_CGC_CPF AS CNPJ, cnf_cod_cnf ";
                strSql += " FROM AA2CTIPO, AA2CFORN, AG1CDCNF  ";
                strSql += " WHERE TIP_CODIGO > 0 ";
                strSql += " AND   FOR_CODIGO = TIP_CODIGO  ";
                strSql += " AND   FOR_DIG_FOR = TIP_DIGITO ";
                strSql += " AND   CNF_TIPO    = '1' ";
                strSql += " AND   cnf_codigo  = tip_codigo  ";

                if (!nome.Equals(""))
                {
                    // Prefix match with single quotes doubled, so a name of A'B becomes LIKE
                    // 'A''B%'.
                    strSql = strSql + " AND " + strNomeFant + " LIKE '" + nome.Replace("'", "''") + "%'";
                }

                if (!cnpj.Equals(""))
                {
                    // For BRA the prefix is matched against TIP_CGC_CPF, and for MEX and POR it is
                    // matched against CNF_COD_CNF through a subquery. For any other
                    // Language.Country value the cnpj argument is ignored.
                    switch (Language.Country)
                    {
                        case "BRA": //Brasil
                            strSql = strSql + " AND TIP_CGC_CPF LIKE '" + cnpj.Replace("'", "''") + "%' ";
                            break;
                        case "MEX": //Mexico
                        case "POR": //Portugal
                            strSql += " AND TIP_CODIGO IN (SELECT CNF_CODIGO FROM AG1CDCNF WHERE ";
                            strSql = strSql + " CNF_TIPO = '1' AND CNF_COD_CNF LIKE '" + cnpj.Replace("'", "''") + "%') ";
                            break;
                    }
                }

                // CodProd, after common.GetCode, is compared with the supplier code itself.
                if (CodProd != 0)
                    strSql = strSql + " AND TIP_CODIGO = " + common.GetCode(CodProd);

                // Grouping on every selected column collapses identical rows produced by the join.
                strSql = strSql + " GROUP BY TIP_CODIGO, TIP_DIGITO," + strNomeFant + ", TIP_CGC_CPF, cnf_cod_cnf ";

                log = System.DateTime.Now.TimeOfDay.ToString();
                log = log + " - supplier/ListaForn_Dist: ";
                log = log + strSql.ToString();
                common.Log(log, true);

                DataSet dtList = common.ExecuteDataSet(strSql);

                log = System.DateTime.Now.TimeOfDay.ToString();
                log = log + " - supplier/ListaForn_Dist retorno: ";
                log = log + dtList.Tables[0].Rows.Count.ToString();
                common.Log(log, true);

                // Results of 60 or more rows are rejected, so a successful call returns at most 59
                // rows. The exception is caught just below and rethrown.
                if (dtList.Tables[0].Rows.Count >= 60)
                    throw new Exception("A consulta retornou excesso de registros. Tente novamente.");

                return dtList;
            }
            catch (Exception erro)
            {
                log = System.DateTime.Now.TimeOfDay.ToString();
                log = log + " - supplier/ListaForn_Dist: ";
                log = log + erro.Message;
                common.Log(log, true);

                // Every failure, the 60-row limit included, is rethrown as a new plain Exception
                // with only the message, so the original type and inner exception do not reach the
                // caller.
                throw new Exception(erro.Message);
            }
        }

        public DataSet ListaForn_DistTroca(bool tipo, string nome, string cnpj, decimal CodProd)
        {
            string log = "";

            try
            {
                string strNomeFant = "TIP_NOME_FANTASIA";
                if (tipo == true)
                {
                    strNomeFant = "TIP_RAZAO_SOCIAL";
                }

                string strSql = "";
                strSql = " SELECT TIP_CODIGO AS CODIGO, TIP_DIGITO AS DIGITO, " + strNomeFant + " AS RAZAO_SOCIAL, TIP_CGC_CPF AS CNPJ, cnf_cod_cnf ";
                // Adds aa1forit and takes the supplier code from forite_cod_forn, with the digit
                // matched through the database function DAC. The remaining joins follow
                // ListaForn_DistCompras.
                strSql += " FROM AA2CTIPO, AA2CFORN, AG1CDCNF, aa1forit ";
                strSql += " WHERE forite_cod_forn > 0 ";
                strSql += " AND   TIP_CODIGO = forite_cod_forn ";
                strSql += " AND   TIP_DIGITO = DAC(forite_cod_forn) ";
                strSql += " AND   FOR_CODIGO = TIP_CODIGO  ";
                strSql += " AND   FOR_DIG_FOR = TIP_DIGITO ";
                strSql += " AND   CNF_TIPO    = '1' ";
                strSql += " AND   cnf_codigo  = tip_codigo  ";

                if (!nome.Equals(""))
                {
                    strSql = strSql + " AND " + strNomeFant + " LIKE '" + nome.Replace("'", "''") + "%'";
                }

                if (!cnpj.Equals(""))
                {
                    switch (Language.Country)
                    {
                        case "BRA": //Brasil
                            strSql = strSql + " AND TIP_CGC_CPF LIKE '" + cnpj.Replace("'", "''") + "%' ";
                            break;
                        case "MEX": //Mexico
                        case "POR": //Portugal
                            strSql += " AND TIP_CODIGO IN (SELECT CNF_CODIGO FROM AG1CDCNF WHERE ";
                            strSql = strSql + " CNF_TIPO = '1' AND CNF_COD_CNF LIKE '" + cnpj.Replace("'", "''") + "%') ";
                            break;
                    }
                }

                // Here CodProd filters forite_cod_item, which lists suppliers linked to that item.
                // ListaForn_DistCompras instead compares CodProd with TIP_CODIGO.
                if (CodProd != 0)
                    strSql = strSql + " AND forite_cod_item = " + common.GetCode(CodProd);

                strSql = strSql + " GROUP BY TIP_CODIGO, TIP_DIGITO," + strNomeFant + ", TIP_CGC_CPF, cnf_cod_cnf ";

                log = System.DateTime.Now.TimeOfDay.ToString();
                // These log labels are the same as in ListaForn_DistCompras, so entries from the
                // two methods cannot be told apart by label.
                log = log + " - supplier/ListaForn_Dist: ";
                log = log + strSql.ToString();
                common.Log(log, true);

                DataSet dtList = common.ExecuteDataSet(strSql);

                log = System.DateTime.Now.TimeOfDay.ToString();
                log = log + " - supplier/ListaForn_Dist retorno: ";
                log = log + dtList.Tables[0].Rows.Count.ToString();
                common.Log(log, true);

                // Same 60-row limit as ListaForn_DistCompras; the catch below wraps it like any
                // other error.
                if (dtList.Tables[0].Rows.Count >= 60)
                    throw new Exception("A consulta retornou excesso de registros. Tente novamente.");

                return dtList;
            }
            catch (Exception erro)
            {
                log = System.DateTime.Now.TimeOfDay.ToString();
                log = log + " - supplier/ListaForn_Dist: ";
                log = log + erro.Message;
                common.Log(log, true);

                throw new Exception(erro.Message);
            }
        }

        public DataSet detForn(decimal CodForn, decimal Store)
        {
            string log = "";
            string strSql = "";

            strSql = " SELECT TIP_RAZAO_SOCIAL as RAZAO_SOCIAL, TIP_CGC_CPF AS CNPJ ";
            strSql += " FROM AA2CTIPO ";

            // Both the code and the digit are derived from the single CodForn value, through
            // common.GetCode and common.GetDigit.
            strSql = strSql + " WHERE tip_codigo = " + common.GetCode(CodForn) + "";
            strSql = strSql + " AND tip_digito = " + common.GetDigit(CodForn) + "";

            log = System.DateTime.Now.TimeOfDay.ToString();
            log = log + " - supplier/detForn: ";
            log = log + strSql.ToString();
            common.Log(log, true);

            // There is no try block in this method, so a failed query propagates as thrown and
            // without the error log the list methods write.
            DataSet dtList = common.ExecuteDataSet(strSql);

            log = System.DateTime.Now.TimeOfDay.ToString();
            log = log + " - supplier/detForn retorno: ";
            log = log + dtList.Tables[0].Rows.Count.ToString();
            common.Log(log);

            return dtList;
        }

        /// <summary>
        /// ThreadStatic gives each thread its own copy of these fields. A value loaded by
        /// GetAA2CFORN is visible only on that thread and stays there until a later successful call
        /// on the same thread overwrites it, so on pooled request threads it can outlive the
        /// request that loaded it.
        /// </summary>
        [ThreadStatic]
        private static decimal for_codigo = 0;
        [ThreadStatic]
        private static int for_dig_for = 0;
        [ThreadStatic]
        private static int for_dta_flnha = 0;
        [ThreadStatic]
        private static int for_dia_visita = 0;
    }
}

/*
 * Runs the data access for product exchanges against an Oracle database. Most methods build SQL
 * text in a StringBuilder, run it through common.ExecuteDataSet, and log start and end through
 * common.WriteSystemLog. The exchange itself is written by calling a stored procedure over OleDb.
 * Error handling differs between methods: some log and return a default (an empty or partial
 * DataSet, -1, false, or fallback strings), while EstoqueReceita and registraTroca log and then
 * rethrow.
 */
using System;
using System.Text;
using System.Data;
using System.Web;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Data.OleDb;


namespace SOLRITRA.QuaraRel.wsQuaraRel.DAL
{
	public class troca
	{

		public troca()
		{
		}

                /// <summary>
                /// Reads the store's cost mode and, when an EAN is given, resolves it to an item
                /// code. It then lists the user's pending exchange rows for the store. If a
                /// specific item has no rows, it builds one row from the item master instead. Last,
                /// it adds the ACORDO value from a database function. Any failure is logged and
                /// swallowed, and whatever dataset was built so far is returned.
                /// </summary>
                public DataSet ListaItens(string pSystemUser, decimal pStore, decimal pCodigoEan)
                {
                    common.WriteSystemLog("Troca", "ListaItens", "ListaItens", "INICIO: " + pSystemUser + "; " + pStore + "; " + pCodigoEan + ";");
                    DataSet l_DataSet_Consulta = new DataSet();
                    StringBuilder l_StringBuilder_Sql = new StringBuilder();
                    try
                    {
                        int l_int_codigo_item = 0;
                        int l_forma_custo = 0; // 1 - CUSTO MEDIO
                                          // 2 - CUSTO ULTIMA ENTRADA
                                          // 3 - CUSTO DE REPOSICAO
                                          // 4 - CUSTO DO FORNECEDOR
                                          // 5 - CUSTO MEDIO COM IMPOSTO
                        decimal l_codigo_fornecedor = 0;
                        decimal l_codigo_produto = 0;
                        decimal l_store = 0;
                        DataSet l_custo = new DataSet();
                        // NVL makes a null EMP_VD_CUSTO count as mode 2. The query joins the
                        // store's AA2CTIPO row to its company in AA2CEMPR.
                        l_StringBuilder_Sql.Append("SELECT NVL(EMP_VD_CUSTO,2) AS EMP_VD_CUSTO ");
                        l_StringBuilder_Sql.Append("FROM AA2CTIPO, ");
                        l_StringBuilder_Sql.Append("AA2CEMPR ");
                        l_StringBuilder_Sql.Append("WHERE TIP_CODIGO = " + common.GetCode(pStore) + " ");
                        l_StringBuilder_Sql.Append("AND TIP_EMPRESA = EMP_CODIGO");
                        System.Data.DataSet Result = common.ExecuteDataSet(l_StringBuilder_Sql.ToString());
                        // This throw is caught by the method's own catch, so the caller gets an
                        // empty DataSet with no tables.
                        if (Result.Tables[0].Rows.Count == 0)
                            throw new Exception("Forma de utilização de custo não cadastrada para a filial");
                        l_forma_custo = Convert.ToInt32(Result.Tables[0].Rows[0][0]);
                        // Skips the EAN lookup when pCodigoEan is zero or negative, so the query
                        // below is not narrowed to one item.
                        if (pCodigoEan > 0)
                        {
                            Product produto2 = new Product();
                            DataSet l_Result = produto2.detProdutos(pCodigoEan, pStore);
                            // Returns the product lookup's empty result directly; this return
                            // skips the closing "FIM" log.
                            if (l_Result.Tables[0].Rows.Count == 0)
                                return l_Result;
                            l_int_codigo_item = Convert.ToInt32(l_Result.Tables[0].Rows[0]["COD_ITEM"]);
                        }
                        // Clears the builder so the same instance can hold the next query.
                        l_StringBuilder_Sql.Remove(0, l_StringBuilder_Sql.Length);
                        l_StringBuilder_Sql.Append("SELECT T2.GIT_TIPO_PRO AS TIPO_PRODUTO, ");
                        l_StringBuilder_Sql.Append("T2.GIT_CODIGO_EAN13, ");
                        l_StringBuilder_Sql.Append("(T2.GIT_COD_ITEM || T2.GIT_DIGITO) COD_PRODUTO, ");
                        l_StringBuilder_Sql.Append("T2.GIT_DESCRICAO, ");
                        l_StringBuilder_Sql.Append("T1.OBSERVACAO, ");
                        l_StringBuilder_Sql.Append("T1.QTDE_MVTO, ");
                        l_StringBuilder_Sql.Append("T1.CD_MOTIVO, ");
                        // ALTERACAO is 1 on rows read from exchange records and 0 on the
                        // item-master row built further down.
                        l_StringBuilder_Sql.Append("1 AS ALTERACAO, ");
                        l_StringBuilder_Sql.Append("NVL(T3.GET_ESTOQUE,0) GET_ESTOQUE, ");
                        l_StringBuilder_Sql.Append("(T1.CD_FORNEC_FAT || T4.TIP_DIGITO) AS GIT_COD_FOR, ");
                        l_StringBuilder_Sql.Append("T4.TIP_RAZAO_SOCIAL, ");
                        l_StringBuilder_Sql.Append("T2.GIT_SIS_ABAST AS SISTEMATICA, ");
                        // Picks the cost column by store mode. For example, mode 2 appends
                        // NVL(GET_CUS_ULT_ENT,0), which becomes CUSTO. Any value outside 1 to 5
                        // throws, and that throw is logged and swallowed below.
                        switch (l_forma_custo)
                        {
                            case 1:
                                l_StringBuilder_Sql.Append("NVL(GET_CUS_MED,0) ");
                                break;
                            case 2:
                                l_StringBuilder_Sql.Append("NVL(GET_CUS_ULT_ENT,0) ");
                                break;
                            case 3:
                                l_StringBuilder_Sql.Append("NVL(GIT_CUS_REP,0) ");
                                break;
                            case 4:
                                l_StringBuilder_Sql.Append("NVL(GIT_CUS_FOR,0) ");
                                break;
                            case 5:
                                l_StringBuilder_Sql.Append("NVL(GET_CUS_MED_C,0) ");
                                break;
                            default:
                                throw new Exception("Forma de utilização de custo inválida (" + l_forma_custo.ToString() + ") para a filial");
                        }
                        l_StringBuilder_Sql.Append("AS CUSTO, ");
                        l_StringBuilder_Sql.Append("GIT_TPO_EMB_VENDA, ");
                        l_StringBuilder_Sql.Append("'' AS LOTE_FABR, ");
                        l_StringBuilder_Sql.Append("T1.STS_ATU ");
                        l_StringBuilder_Sql.Append("FROM AG3TTRDV T1, ");
                        l_StringBuilder_Sql.Append("AA3CITEM T2, ");
                        l_StringBuilder_Sql.Append("AA2CESTQ T3, ");
                        l_StringBuilder_Sql.Append("AA2CTIPO T4 ");
                        l_StringBuilder_Sql.Append("WHERE 1 = 1 ");
                        l_StringBuilder_Sql.Append("AND T1.CD_PROD = T2.GIT_COD_ITEM ");
                        l_StringBuilder_Sql.Append("AND T1.CD_ENT_ESTQ = " + common.GetCode(pStore) + " ");
                        l_StringBuilder_Sql.Append("AND T1.STS_ATU IN (-1,400, -3) ");
                        // The (+) marks Oracle outer joins: items with no AA2CESTQ row at pStore
                        // are still listed, and NVL turns their stock into 0.
                        l_StringBuilder_Sql.Append("AND T3.GET_COD_LOCAL (+) =  " + pStore.ToString() + " ");
                        l_StringBuilder_Sql.Append("AND T3.GET_COD_PRODUTO (+) = T2.GIT_COD_ITEM || T2.GIT_DIGITO ");
                        // Pads the user code on the right to 10 characters and doubles any
                        // apostrophes so the value stays inside the quoted SQL literal.
                        l_StringBuilder_Sql.Append("AND T1.CD_USR_NTF =  '" + pSystemUser.PadRight(10, ' ').Replace("'", "''") + "' ");
                        l_StringBuilder_Sql.Append("AND T4.TIP_CODIGO = T1.CD_FORNEC_FAT ");
                        // The filter applies only when the EAN lookup above found an item.
                        if (l_int_codigo_item > 0)
                            l_StringBuilder_Sql.Append("AND T1.CD_PROD = " + common.GetCode(l_int_codigo_item));
                        l_DataSet_Consulta = common.ExecuteDataSet(l_StringBuilder_Sql.ToString());

                        // Runs only when a specific item was requested and has no exchange rows.
                        // It builds one row from the item master, with empty observation, zero
                        // quantity and reason, STS_ATU -3, and the supplier taken from
                        // GIT_COD_FOR.
                        if (l_DataSet_Consulta.Tables[0].Rows.Count == 0 && l_int_codigo_item > 0)
                        {
                            l_StringBuilder_Sql.Remove(0, l_StringBuilder_Sql.Length);
                            l_StringBuilder_Sql.Append("SELECT  T2.GIT_TIPO_PRO AS TIPO_PRODUTO, ");
                            l_StringBuilder_Sql.Append("T2.GIT_CODIGO_EAN13, ");
                            l_StringBuilder_Sql.Append("(T2.GIT_COD_ITEM || T2.GIT_DIGITO) COD_PRODUTO, ");
                            l_StringBuilder_Sql.Append("T2.GIT_DESCRICAO, ");
                            l_StringBuilder_Sql.Append("'' AS OBSERVACAO, ");
                            l_StringBuilder_Sql.Append("0 AS QTDE_MVTO, ");
                            l_StringBuilder_Sql.Append("0 AS CD_MOTIVO, ");
                            l_StringBuilder_Sql.Append("0 AS ALTERACAO, ");
                            l_StringBuilder_Sql.Append("NVL(T3.GET_ESTOQUE,0) GET_ESTOQUE, ");
                            l_StringBuilder_Sql.Append("(T4.TIP_CODIGO || T4.TIP_DIGITO) AS GIT_COD_FOR, ");
                            l_StringBuilder_Sql.Append("T4.TIP_RAZAO_SOCIAL, ");
                            l_StringBuilder_Sql.Append("'' AS LOTE_FABR, ");
                            // Uses the same cost mode mapping as the first query, so both result
                            // shapes carry CUSTO from the same column.
                            switch (l_forma_custo)
                            {
                                case 1:
                                    l_StringBuilder_Sql.Append("NVL(GET_CUS_MED,0) ");
                                    break;
                                case 2:
                                    l_StringBuilder_Sql.Append("NVL(GET_CUS_ULT_ENT,0) ");
                                    break;
                                case 3:
                                    l_StringBuilder_Sql.Append("NVL(GIT_CUS_REP,0) ");
                                    break;
                                case 4:
                                    l_StringBuilder_Sql.Append("NVL(GIT_CUS_FOR,0) ");
                                    break;
                                case 5:
                                    l_StringBuilder_Sql.Append("NVL(GET_CUS_MED_C,0) ");
                                    break;
                                default:
                                    throw new Exception("Forma de utilização de custo inválida (" + l_forma_custo.ToString() + ") para a filial");
                            }
                            l_StringBuilder_Sql.Append("AS CUSTO, ");
                            l_StringBuilder_Sql.Append("GIT_TPO_EMB_VENDA, ");
                            l_StringBuilder_Sql.Append("-3 AS STS_ATU, ");
                            l_StringBuilder_Sql.Append("T2.GIT_SIS_ABAST AS SISTEMATICA ");
                            l_StringBuilder_Sql.Append("FROM AA3CITEM T2, ");
                            l_StringBuilder_Sql.Append("AA2CESTQ T3, ");
                            l_StringBuilder_Sql.Append("AA2CTIPO T4 ");
                            l_StringBuilder_Sql.Append("WHERE 1 = 1 ");
                            l_StringBuilder_Sql.Append("AND T2.GIT_COD_ITEM = " + common.GetCode(l_int_codigo_item) + " ");
                            l_StringBuilder_Sql.Append("AND T4.TIP_CODIGO = T2.GIT_COD_FOR ");
                            l_StringBuilder_Sql.Append("AND GET_COD_LOCAL (+) = " + pStore.ToString() + " ");
                            l_StringBuilder_Sql.Append("AND GET_COD_PRODUTO (+) = GIT_COD_ITEM || GIT_DIGITO ");
                            l_StringBuilder_Sql.Append("AND T2.GIT_COD_FOR = T4.TIP_CODIGO");
                            l_DataSet_Consulta = common.ExecuteDataSet(l_StringBuilder_Sql.ToString());
                        }
                        // Takes the supplier, product and store codes from the first row through
                        // common.GetCode. With no rows they stay 0, and the agreement function
                        // below is still called with zeros.
                        if (l_DataSet_Consulta.Tables[0].Rows.Count > 0)
                        {
                            l_codigo_fornecedor = common.GetCode(Convert.ToDecimal(l_DataSet_Consulta.Tables[0].Rows[0]["GIT_COD_FOR"]));
                            l_codigo_produto = common.GetCode(Convert.ToDecimal(l_DataSet_Consulta.Tables[0].Rows[0]["COD_PRODUTO"]));
                            l_store = common.GetCode(pStore);
                        }

                        l_StringBuilder_Sql.Remove(0, l_StringBuilder_Sql.Length);

                        // Calls PC_APR_FIS.F_APR_TRC through DUAL, passing today's date in the
                        // form common.GetSOLRITRADate produces; its result comes back as column
                        // ACORDO.
                        l_StringBuilder_Sql.Append("SELECT PC_APR_FIS.F_APR_TRC(" + l_codigo_fornecedor + ", " + l_codigo_produto + ", " + common.GetSOLRITRADate(DateTime.Now) + ", " + l_store + ") AS ACORDO FROM DUAL");

                        l_custo = common.ExecuteDataSet(l_StringBuilder_Sql.ToString());
                        // Adds ACORDO as a string column to the result table so the function's
                        // value can be stored on a row.
                        l_DataSet_Consulta.Tables[0].Columns.Add("ACORDO", Type.GetType("System.String"));
                        // Only the first row gets ACORDO. When the table is empty, the value goes
                        // into this detached new row, which is never added to the table.
                        DataRow row = l_DataSet_Consulta.Tables[0].NewRow();
                        if (l_DataSet_Consulta.Tables[0].Rows.Count > 0)
                            row = l_DataSet_Consulta.Tables[0].Rows[0];
                        row["ACORDO"] = l_custo.Tables[0].Rows[0]["ACORDO"];
                    }
                    catch (Exception Ex)
                    {
                        // Logs and swallows the error. If it happened before the first query
                        // returned, the caller gets a DataSet with no tables.
                        common.WriteSystemLog("Troca", "ListaItens", "ERRO ***", Ex.Message + ";");
                    }
                    common.WriteSystemLog("Troca", "ListaItens", "ListaItens", "FIM");
                    return l_DataSet_Consulta;
                }

                /// <summary>
                /// Returns GIT_TIPO_PRO for a product stocked at a store, or -1 when nothing
                /// matches or the query fails. The product code is split into item and digit: for
                /// example, 12345 gives item TRUNC(12345/10) = 1234, and GIT_DIGITO must equal
                /// DAC(1234). An AA3CCEAN row must also have EAN_COD_PRO_ALT equal to the same
                /// product code.
                /// </summary>
                public int ConsultaTipoProduto(decimal pCodigoProduto, decimal pStore)
                {
                    common.WriteSystemLog("Troca", "ConsultaTipoProduto", "ConsultaTipoProduto", "INICIO: " + pCodigoProduto + "; " + pStore + ";");
                    int l_TipoProduto = -1;
                    DataSet Result = new DataSet();
                    StringBuilder l_StringBuilder_Sql = new StringBuilder();
                    try
                    {
                        l_StringBuilder_Sql.Append("SELECT GIT_TIPO_PRO ");
                        l_StringBuilder_Sql.Append("FROM AA3CITEM, ");
                        l_StringBuilder_Sql.Append("AA2CESTQ, ");
                        l_StringBuilder_Sql.Append("AA3CCEAN ");
                        l_StringBuilder_Sql.Append("WHERE GIT_COD_ITEM = TRUNC(GET_COD_PRODUTO/10) ");
                        l_StringBuilder_Sql.Append("AND GIT_DIGITO = DAC(TRUNC(GET_COD_PRODUTO/10)) ");
                        l_StringBuilder_Sql.Append("AND EAN_COD_PRO_ALT = GET_COD_PRODUTO ");
                        l_StringBuilder_Sql.Append("AND GET_COD_PRODUTO = " + pCodigoProduto + " ");
                        l_StringBuilder_Sql.Append("AND GET_COD_LOCAL = " + pStore);
                        Result = common.ExecuteDataSet(l_StringBuilder_Sql.ToString());

                        // Only the first row is read; any further matches are ignored.
                        if (Result.Tables[0].Rows.Count > 0)
                            l_TipoProduto = Convert.ToInt32(Result.Tables[0].Rows[0][0]);
                    }
                    catch (Exception Ex)
                    {
                        common.WriteSystemLog("Troca", "ConsultaTipoProduto", "ERRO ***", Ex.Message + ";");
                    }
                    common.WriteSystemLog("Troca", "ConsultaTipoProduto", "ConsultaTipoProduto", "FIM: " + l_TipoProduto + ";");
                    return l_TipoProduto;
                }

                /// <summary>
                /// Lists the components of recipe pCodigoProduto, with each component's quantity
                /// and stock at pStore. The item digit is the 8th character of the component code
                /// padded to 8 digits. For example, 1234567 becomes "01234567", giving digit "7"
                /// and item TRUNC(1234567/10) = 123456.
                /// </summary>
                public DataSet EstoqueReceita(decimal pCodigoProduto, decimal pStore)
                {
                    common.WriteSystemLog("Troca", "EstoqueReceita", "EstoqueReceita", "INICIO: " + pCodigoProduto + "; " + pStore + ";");
                    StringBuilder l_StringBuilder_Sql = new StringBuilder();
                    DataSet Result = new DataSet();
                    try
                    {
                        l_StringBuilder_Sql.Append("SELECT GIT_COD_ITEM, ");
                        l_StringBuilder_Sql.Append("GIT_DIGITO, ");
                        l_StringBuilder_Sql.Append("GIT_TIPO_PRO, ");
                        l_StringBuilder_Sql.Append("RECE_COMPONENTE, ");
                        l_StringBuilder_Sql.Append("RECE_QUANTIDADE, ");
                        l_StringBuilder_Sql.Append("GET_ESTOQUE ");
                        l_StringBuilder_Sql.Append("FROM AA3CITEM, ");
                        l_StringBuilder_Sql.Append("AA2CESTQ, ");
                        l_StringBuilder_Sql.Append("AA1CRECE ");
                        l_StringBuilder_Sql.Append("WHERE GIT_COD_ITEM = TRUNC(GET_COD_PRODUTO / 10) ");
                        l_StringBuilder_Sql.Append("AND GIT_DIGITO = SUBSTR(TO_CHAR(GET_COD_PRODUTO,'FM00000000'),8,1) ");
                        l_StringBuilder_Sql.Append("AND GET_COD_PRODUTO = RECE_COMPONENTE ");
                        // TRUNC drops any fractional part of pCodigoProduto before the comparison.
                        l_StringBuilder_Sql.Append("AND RECE_PRODUTO = TRUNC(" + pCodigoProduto + ") ");
                        l_StringBuilder_Sql.Append("AND GET_COD_LOCAL = " + pStore);
                        Result = common.ExecuteDataSet(l_StringBuilder_Sql.ToString());
                    }
                    catch (Exception Ex)
                    {
                        common.WriteSystemLog("Troca", "EstoqueReceita", "ERRO ***", Ex.Message + ";");
                        // Rethrows as a new Exception that carries only the original message.
                        throw new Exception(Ex.Message);
                    }
                    common.WriteSystemLog("Troca", "EstoqueReceita", "EstoqueReceita", "FIM");
                    return Result;
                }

                /// <summary>
                /// Records an exchange through PROC_GRAVA_TROCA; failures are logged and rethrown
                /// to the caller.
                /// </summary>
                public void registraTroca(string pSystemUser, decimal pStore, decimal pCodigoProduto, decimal pQuantidade, decimal pMotivo, String pObservacao, int pOperacao, decimal pFornecedor, String pLote, String pDataValidade)
                {
                    common.WriteSystemLog("Troca", "RegistraTroca", "RegistraTroca", "INICIO: " + pSystemUser + "; " + pStore + "; " + pCodigoProduto + "; " + pQuantidade + "; " + pMotivo + "; " + pObservacao + "; " + pOperacao + "; " + pFornecedor + "; " + pLote + "; " + pDataValidade + ";");

                    OleDbConnection l_OleDbConnection_Sql = null;
                    OleDbCommand l_OleDbCommand_Insert;
                    int l_int_Resultado;

                    try
                    {
                        l_OleDbConnection_Sql = new OleDbConnection(common.ConnectionString());
                        l_OleDbCommand_Insert = new OleDbCommand();
                        l_OleDbConnection_Sql.Open();
                        l_OleDbCommand_Insert.Connection = l_OleDbConnection_Sql;
                        l_OleDbCommand_Insert.CommandType = CommandType.StoredProcedure;
                        // OleDb binds stored-procedure parameters by position, not by name, so the
                        // order of these Add calls must match PROC_GRAVA_TROCA's parameter order.
                        l_OleDbCommand_Insert.Parameters.Add("cod_prod", OleDbType.Numeric);
                        l_OleDbCommand_Insert.Parameters.Add("qtde", OleDbType.Numeric);
                        l_OleDbCommand_Insert.Parameters.Add("p_lote", OleDbType.VarChar);
                        l_OleDbCommand_Insert.Parameters.Add("motivo", OleDbType.Numeric);
                        l_OleDbCommand_Insert.Parameters.Add("store", OleDbType.Numeric);
                        l_OleDbCommand_Insert.Parameters.Add("SystemUser", OleDbType.VarChar);
                        l_OleDbCommand_Insert.Parameters.Add("p_observacao", OleDbType.VarChar);
                        l_OleDbCommand_Insert.Parameters.Add("p_operacao", OleDbType.Numeric);
                        l_OleDbCommand_Insert.Parameters.Add("p_fornec", OleDbType.Numeric);

                        // Product and store are passed through common.GetCode; quantity, reason,
                        // user, observation and operation are passed as given.
                        l_OleDbCommand_Insert.Parameters["cod_prod"].Value = common.GetCode(pCodigoProduto);
                        l_OleDbCommand_Insert.Parameters["qtde"].Value = pQuantidade;
                        // A null pLote throws here, and that error is logged and rethrown by the
                        // catch below.
                        l_OleDbCommand_Insert.Parameters["p_lote"].Value = pLote.ToString();
                        l_OleDbCommand_Insert.Parameters["motivo"].Value = pMotivo;
                        l_OleDbCommand_Insert.Parameters["store"].Value = common.GetCode(pStore);
                        l_OleDbCommand_Insert.Parameters["SystemUser"].Value = pSystemUser;
                        l_OleDbCommand_Insert.Parameters["p_observacao"].Value = pObservacao;
                        l_OleDbCommand_Insert.Parameters["p_operacao"].Value = pOperacao;
                        // A supplier of zero or less is sent as 0; a positive supplier is reduced
                        // with common.GetCode.
                        if (pFornecedor > 0)
                        {
                            l_OleDbCommand_Insert.Parameters["p_fornec"].Value = common.GetCode(pFornecedor);
                        }
                        else
                        {
                            l_OleDbCommand_Insert.Parameters["p_fornec"].Value = 0;
                        }
                        l_OleDbCommand_Insert.CommandText = "PROC_GRAVA_TROCA";
                        // The row count returned by ExecuteNonQuery is only logged and is not used
                        // in any other way.
                        l_int_Resultado = l_OleDbCommand_Insert.ExecuteNonQuery();
                        common.WriteSystemLog("Troca", "RegistraTroca", "RegistraTroca", "PROC_GRAVA_TROCA: " + l_int_Resultado + ";");
                        // Dispose and Close run here on success; when an exception is thrown the
                        // connection is closed in the finally block.
                        l_OleDbCommand_Insert.Dispose();
                        l_OleDbConnection_Sql.Close();
                    }
                    catch (Exception Ex)
                    {
                        common.WriteSystemLog("Troca", "RegistraTroca", "ERRO ***", Ex.Message + ";");
                        // A bare throw keeps the original exception and stack trace. The closing
                        // "FIM" log runs only on success.
                        throw;
                    }
                    finally
                    {
                        if (l_OleDbConnection_Sql != null) l_OleDbConnection_Sql.Close();
                    }
                    common.WriteSystemLog("Troca", "RegistraTroca", "RegistraTroca", "FIM");
                }

                /// <summary>
                /// Returns true when AA2CTIPO has a row whose code and digit match the supplier
                /// number, split by common.GetCode and common.GetDigit. Returns false when there is
                /// no match or the query fails.
                /// </summary>
                public bool validaForn(decimal pCodigoFornecedor, decimal pCodigoProduto)
                {
                    common.WriteSystemLog("Troca", "ValidaForn", "ValidaForn", "INICIO: " + pCodigoFornecedor + "; " + pCodigoProduto + ";");
                    bool l_existe = false;
                    StringBuilder l_StringBuilder_Sql = new StringBuilder();
                    DataSet l_DataSet_Consulta = new DataSet();

                    try
                    {
                        l_StringBuilder_Sql.Append("SELECT * FROM AA2CTIPO ");
                        l_StringBuilder_Sql.Append("WHERE TIP_CODIGO = " + common.GetCode(pCodigoFornecedor) + " ");
                        l_StringBuilder_Sql.Append("AND TIP_DIGITO = " + common.GetDigit(pCodigoFornecedor));

                        l_DataSet_Consulta = common.ExecuteDataSet(l_StringBuilder_Sql.ToString());
                        if (l_DataSet_Consulta.Tables[0].Rows.Count > 0)
                            l_existe = true;
                    }
                    catch (Exception Ex)
                    {
                        common.WriteSystemLog("Troca", "ValidaForn", "ERRO ***", Ex.Message + ";");
                    }
                    common.WriteSystemLog("Troca", "ValidaForn", "ValidaForn", "FIM: " + l_existe + ";");
                    return l_existe;
                }
		/// <summary>
		/// Returns three strings: [0] parameter 30 "ITNACRTV", defaulting to "N"; [1] the CLIENTE
		/// content from AA2CPARA code 30, defaulting to "NULL"; [2] parameter 30 "TRCBLOQREC",
		/// defaulting to "N". Each read has its own try, so one failure does not change the others.
		/// </summary>
		public object[] Parametros()
		{
			common.WriteSystemLog("Troca", "Parametros", "Parametros", "INICIO");
			object[] l_parametro = new object[3];
			StringBuilder l_StringBuilder_Sql = new StringBuilder();

			try
			{
				l_parametro[0] = common.GetParameter(30, "ITNACRTV");
			}
			catch(Exception)
			{
				l_parametro[0] = "N";
			}
			try
			{	
				// NVL turns a null PAR_CONTEUDO into the text 'NULL', matching the fallback used
				// when the row is missing.
				l_StringBuilder_Sql.Append("SELECT NVL(PAR_CONTEUDO,'NULL') AS CLIENTE "); 
				l_StringBuilder_Sql.Append("FROM AA2CPARA "); 
				l_StringBuilder_Sql.Append("WHERE PAR_CODIGO = 30 ");
				l_StringBuilder_Sql.Append("AND LTRIM(RTRIM(PAR_ACESSO)) = 'CLIENTE'");
				// When no row exists, Rows[0] throws, and the catch below sets "NULL".
				l_parametro[1] = common.ExecuteDataSet(l_StringBuilder_Sql.ToString()).Tables[0].Rows[0]["CLIENTE"].ToString();
			}
			catch
			{
				 l_parametro[1] = "NULL";
			}

			try
			{
				l_parametro[2] = common.GetParameter(30,"TRCBLOQREC");
			}
			catch(Exception)
			{
				l_parametro[2] = "N";
			}
			// The closing log shows the three values in array order, separated by semicolons.
			common.WriteSystemLog("Troca", "Parametros", "Parametros", "FIM: "+ l_parametro[0].ToString() + "; " + l_parametro[1].ToString() + ";"+ l_parametro[2].ToString() + ";");
			return l_parametro;		
		}
    }
}

/*
 * Drives the wsCompras service through Host against the seeded database. Each fact sends
 * name/value argument arrays to one or more service methods and checks the rows, plain values or
 * fault messages that come back. Suggestion and Terms build the argument arrays for the suggestion
 * and payment-term calls, so each call passes only the fields that vary. Fields, together with
 * DatabaseTests.Rows, turns a DataSet answer into rows and picks out column values. Two facts
 * write to the database, and later reads in those facts rely on the earlier writes:
 * ManualSuggestionIsWrittenToTodaysOrder and ProductDetailsAddTheProductToTheOrder.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace Backend.Tests
{
    // wsCompras: purchase suggestions of OPERADOR1 at store 1015 (proc_grava_sug_manual; seed.sql: buyers 050-052,
    // suppliers 1406, 1414, 1422, 1430, items 14010 and 14028, open order 1401, payment terms 1401 and 1402).
    public class ComprasTests
    {
        /// <summary>
        /// Service name passed as the first argument of every Host call in this class.
        /// </summary>
        const string Ws = "wsCompras";

        /// <summary>
        /// Returns the text of each named child element of row, in the order of columns, so a whole
        /// row can be compared with one Assert.Equal. A missing column makes row.Element return
        /// null, and reading Value then throws NullReferenceException.
        /// </summary>
        internal static string[] Fields(XElement row, params string[] columns)
        {
            return columns.Select(c => row.Element(c).Value).ToArray();
        }

        /// <summary>
        /// Builds the CallProcGravaSugManual arguments with buyer, store, supplier, cost, bonus,
        /// payment term and lot fixed, so both suggestions of a fact land on the same order line.
        /// The cost 12.75 sent here is the 12.7500 read back as CUSTO.
        /// </summary>
        static string[] Suggestion(string product, string quantity, string discount, string alteracao)
        {
            return new[] { "user", "OPERADOR1", "purchaser", "50", "store", "1015", "supplier", "1406", "product", product,
                "quantity", quantity, "discount", discount, "cost", "12.75", "bonus", "0", "condicao_pgto", "1401",
                "alteracao", alteracao, "lote", "0" };
        }

        /// <summary>
        /// Builds the ValidaPrazoPagamento arguments: the original and new payment term codes, with
        /// each of the five flag fields sent as false.
        /// </summary>
        static string[] Terms(string original, string nova)
        {
            return new[] { "condicao_original", original, "nova_condicao", nova, "PMEDIO_PGTO", "false", "DESC_PGTO", "false",
                "ACRES_PGTO", "false", "DESC_PGTO_COM", "false", "ACRES_PGTO_COM", "false" };
        }

        [Fact]
        public void OpenOrdersOfTheUser()
        {
            // Picks the seeded order with lot 1401 from the user's open orders; Single throws if
            // that order is missing or listed twice.
            XElement order = DatabaseTests.Rows(Host.Call(Ws, "ListaEncomendas", "SystemUser", "OPERADOR1", "Store", "1015"))
                .Single(r => r.Element("lote").Value == "1401");
            Assert.Equal(new[] { "01/12/25", "1414", "DIST COMPRAS", "51", "25.00" }, Fields(order, "data", "fornec", "razao_social", "comp", "valor"));
            // Buyer 51 with supplier 1414 matches open order 1401, so this check faults. Buyer 52
            // with supplier 1406, on the next call, has no open order and must return without a
            // fault.
            Assert.Contains("Existe outra ordem de compra gerada", Host.Fault(Ws, "validaExistePedidoAberto",
                "SystemUser", "OPERADOR1", "Store", "1015", "Purchaser", "51", "Supplier", "1414"));
            Host.Run(Ws, "validaExistePedidoAberto", "SystemUser", "OPERADOR1", "Store", "1015", "Purchaser", "52", "Supplier", "1406");
            // an order line with no supplier pack is valued per unit
            Assert.Equal("45.00", DatabaseTests.Rows(Host.Call(Ws, "ListaEncomendas", "SystemUser", "SUGNULA", "Store", "1015")).Single().Element("valor").Value);
        }

        [Fact]
        public void ManualSuggestionIsWrittenToTodaysOrder()
        {
            // The first call records 30 units with no discount. The second, with alteracao 1,
            // sends 40 units and a discount of 5 for the same product. The listing must show 40
            // and 5, not a sum of 70.
            Host.Run(Ws, "CallProcGravaSugManual", Suggestion("14010", "30", "0", "0"));
            Host.Run(Ws, "CallProcGravaSugManual", Suggestion("14010", "40", "5", "1"));
            // Reads the order back using the lot, store, supplier and buyer that Suggestion uses,
            // and today's date formatted as yyyy-MM-dd, so the rows just written are found.
            XElement row = DatabaseTests.Rows(Host.Call(Ws, "ListaProdutos", "Lot", "0", "Store", "1015", "Supplier", "1406",
                "Date", DateTime.Today.ToString("yyyy-MM-dd"), "Purchaser", "50")).Single(r => r.Element("COD_PROD").Value == "14010");
            // Values are compared exactly as the service formats them: three decimals for
            // quantity, discount and stock, and four for cost.
            Assert.Equal(new[] { "40.000", "12.7500", "5.000", "10", "200.000" }, Fields(row, "QTD", "CUSTO", "DESCONTO", "EMBALAGEM", "ESTOQUE"));
            // An unknown product code makes the procedure fault instead of adding an order line.
            Assert.Contains("Produto nao cadastrado", Host.Fault(Ws, "CallProcGravaSugManual", Suggestion("99999", "1", "0", "0")));
        }

        [Fact]
        public void ProductDetailsAddTheProductToTheOrder()
        {
            // Argument pairs for ListaDetalhesProduto; index 9 holds the CodItem value, which the
            // fact later overwrites to test an invalid code.
            string[] details = { "Lot", "0", "Supplier", "1406", "Date", DateTime.Today.ToString("yyyy-MM-dd"), "Purchaser", "50",
                "CodItem", "7890000014021", "SystemUser", "OPERADOR1", "Store", "1015" };
            XElement row = DatabaseTests.Rows(Host.Call(Ws, "ListaDetalhesProduto", details)).Single();
            // Item code 7890000014021 resolves to product 14028, added with zero quantity and cost
            // 9.80.
            Assert.Equal(new[] { "14028", "0.000", "9.8000" }, Fields(row, "COD_PROD", "QTD", "CUSTO"));
            // Exactly one order row must exist after the lookup, which shows the lookup also
            // inserted it. The table stores codes without their final digit: supplier 1406 is code
            // 140 with digit 6, as SuppliersAndDistributors shows, and item 14028 is stored as
            // 1402.
            Assert.Equal("1", Host.Db("SELECT COUNT(*) FROM AG4SPEDL WHERE MOV_COD_ITEM = 1402 AND MOV_COMPRADOR = 50 AND MOV_COD_FOR = 140"));
            details[9] = "999";
            Assert.Contains("Produto inválido: 999", Host.Fault(Ws, "ListaDetalhesProduto", details));
        }

        [Fact]
        public void BuyersOfTheUser()
        {
            // The names are sorted before comparing, so the order in which the service returns
            // them does not matter.
            Assert.Equal(new[] { "COMPRADOR BEBIDAS", "COMPRADOR MERCEARIA" }, DatabaseTests.Rows(Host.Call(Ws, "ListaCompradores",
                "texto", "COMPRADOR", "user", "OPERADOR1")).Select(r => r.Element("NOME").Value).OrderBy(n => n));
            // An empty filter text returns every buyer of COMPRA214.
            Assert.Equal(new[] { "COMPRADOR LIMPEZA", "COMPRADOR MERCEARIA" }, DatabaseTests.Rows(Host.Call(Ws, "ListaCompradores",
                "texto", "", "user", "COMPRA214")).Select(r => r.Element("NOME").Value).OrderBy(n => n));
            Assert.Contains("Código de comprador não cadastrado", Host.Fault(Ws, "ListaCompradores", "texto", "COMPRADOR", "user", "SEMCOMPRA"));
            // the last of 20 codes counts too
            Assert.Equal(new[] { "COMPRADOR LIMPEZA" }, DatabaseTests.Rows(Host.Call(Ws, "ListaCompradores",
                "texto", "COMPRADOR", "user", "COMPRA20")).Select(r => r.Element("NOME").Value));
            // GetPurchaser answers a name only when the buyer code belongs to the user. Buyer 52
            // belongs to COMPRA20 but not to OPERADOR1, so the same code faults for OPERADOR1.
            Assert.Equal("COMPRADOR LIMPEZA", Host.Call(Ws, "GetPurchaser", "purchaser", "52", "user", "COMPRA20").Value);
            Assert.Equal("COMPRADOR MERCEARIA", Host.Call(Ws, "GetPurchaser", "purchaser", "50", "user", "OPERADOR1").Value);
            Assert.Contains("Comprador não cadastrado para este usuário", Host.Fault(Ws, "GetPurchaser", "purchaser", "52", "user", "OPERADOR1"));
            // ValidaComprador takes no user, so it checks the buyer code alone.
            Assert.Equal("COMPRADOR BEBIDAS", Host.Call(Ws, "ValidaComprador", "purchaser", "51").Value);
            Assert.Contains("Código de comprador não cadastrado", Host.Fault(Ws, "ValidaComprador", "purchaser", "99"));
        }

        [Fact]
        public void SuppliersAndDistributors()
        {
            // The two calls differ in tipo and in whether the name or the CNPJ filter is filled.
            // The first finds the supplier and the second the distributor, and each must match
            // exactly one row.
            XElement byName = DatabaseTests.Rows(Host.Call(Ws, "ListaForn_Dist", "tipo", "true", "nome", "FORNECEDOR COMPRAS", "cnpj", "")).Single();
            Assert.Equal(new[] { "140", "6", "FORNECEDOR COMPRAS SA" }, Fields(byName, "CODIGO", "DIGITO", "RAZAO_SOCIAL"));
            XElement byCnpj = DatabaseTests.Rows(Host.Call(Ws, "ListaForn_Dist", "tipo", "false", "nome", "", "cnpj", "141141")).Single();
            Assert.Equal(new[] { "141", "DIST COMPRAS" }, Fields(byCnpj, "CODIGO", "RAZAO_SOCIAL"));

            // GetSupplier takes the code with its final digit, 1406, while the listing above shows
            // CODIGO 140 and DIGITO 6.
            Assert.Equal("FORNECEDOR COMPRAS SA", Host.Call(Ws, "GetSupplier", "supplier", "1406").Value);
            // Suspended and out-of-line suppliers fault with different messages. Suppliers 21512
            // and 21520 sit on either side of today, so those two results depend on the current
            // date.
            Assert.Contains("Fornecedor suspenso", Host.Fault(Ws, "GetSupplier", "supplier", "1422"));
            Assert.Contains("Fornecedor fora de linha", Host.Fault(Ws, "GetSupplier", "supplier", "1430"));
            Assert.Contains("Fornecedor fora de linha", Host.Fault(Ws, "GetSupplier", "supplier", "21512")); // since 31/12 of last year
            Assert.Equal("FORNECEDOR SAI DE LINHA LTDA", Host.Call(Ws, "GetSupplier", "supplier", "21520").Value); // from 1/1 of next year
            Assert.Contains("Fornecedor não encontrado", Host.Fault(Ws, "GetSupplier", "supplier", "9990"));
            // an empty out-of-line date or visit day is not taken from the column before it
            Assert.Equal("FORNECEDOR SEM DATA LTDA", Host.Call(Ws, "GetSupplier", "supplier", "1449").Value);
            Assert.Contains("Fornecedor suspenso", Host.Fault(Ws, "GetSupplier", "supplier", "1457"));
        }

        [Fact]
        public void PurchasePermissionsOfTheUser()
        {
            // Host.Values gives the answer's values in order. The first four flags and the one at
            // index 14 are the ones checked for OPERADOR1.
            string[] allowed = Host.Values(Host.Call(Ws, "ParametrosCompras", "SystemUser", "OPERADOR1"));
            Assert.Equal(new[] { "true", "false", "true", "false" }, allowed.Take(4));
            Assert.Equal("true", allowed[14]);
            // SEMCOMPRA, which ListaCompradores also rejects, faults here as well.
            Assert.Contains("Usuário sem permissão", Host.Fault(Ws, "ParametrosCompras", "SystemUser", "SEMCOMPRA"));
        }

        [Fact]
        public void NewPaymentTermsNoWorseThanTheOriginal()
        {
            // Changing from term 1401 to 1402 is accepted. The reverse faults because, as its
            // message shows, 1401 is 30 days and 1402 is 60, and the new term may not be shorter
            // than the original.
            Host.Run(Ws, "ValidaPrazoPagamento", Terms("1401", "1402"));
            Assert.Contains("Novo prazo (30) menor do que o prazo original (60)", Host.Fault(Ws, "ValidaPrazoPagamento", Terms("1402", "1401")));
            // An unknown new payment term code is rejected.
            Assert.Contains("Condição de pagamento inválida", Host.Fault(Ws, "ValidaPrazoPagamento", Terms("1401", "9999")));
        }

        [Fact]
        public void CountryOfTheStore()
        {
            // Store 1015 answers with the three-letter country code BRA.
            Assert.Equal("BRA", Host.Call(Ws, "country", "Store", "1015").Value);
        }
    }
}

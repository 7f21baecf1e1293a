/*
 * Drives the checking service end to end over HTTP: each test posts form fields through Host,
 * reads answers as rows through DatabaseTests.Rows, and asserts on load statuses, counted
 * quantities and fault texts. The tests that change rows each work on their own load or checking
 * (load 8001, checking 7002, checking 7003). Within a test the calls must run in the order shown,
 * because each assertion depends on the status the previous call left.
 */
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace Backend.Tests
{
    // wsConferencia: checking of picked orders (PC_SOLRITRA_RF_EXP), on its seed rows (seed.sql)
    // (items 35815 and 46922, customer 7404, load 8001 picked at dock 4, checkings 7002 and 7003 at dock 3).
    public class ConferenciaTests
    {
        /// <summary>
        /// Service name for every call in this class; Host turns it into the wsConferencia.asmx
        /// path.
        /// </summary>
        const string S = "wsConferencia";

        /// <summary>
        /// Rows of the loads for one customer code and dock, as the service lists them.
        /// </summary>
        static XElement[] Cargas(string cliente, string doca)
        {
            return DatabaseTests.Rows(Host.Call(S, "SelectCargas", "Cliente", cliente, "doca", doca));
        }

        [Fact]
        public void GenerateAndStartACheckingOfAPickedLoad()
        {
            // A load with nothing picked is refused before any checking exists; load 8001 is then
            // generated for customer 7404 with pedido and palete 0.
            Assert.Contains("Nenhum item separado para a carga 8099", Host.Fault(S, "Gera_Conferencia",
                "Store", "1015", "SystemUser", "OPERADOR1", "carga", "8099", "pedido", "0", "destino", "7404", "palete", "0"));
            Host.Run(S, "Gera_Conferencia", "Store", "1015", "SystemUser", "OPERADOR1", "carga", "8001", "pedido", "0", "destino", "7404", "palete", "0");

            // Single both finds the generated checking and requires that load 8001 has exactly one
            // row at dock 4.
            XElement carga = Cargas("7404", "4").Single(r => r.Element("CEX_CARGA").Value == "8001");
            // AB is the status right after generation, and the count 2 matches the two seeded
            // items of the load.
            Assert.Equal("AB", carga.Element("CEX_STA_CONFER").Value);
            Assert.Equal("2", carga.Element("CEX_QTD_ITENS").Value);
            // A customer code beyond the Int32 range makes the service fault with a conversion
            // message instead of answering no rows.
            Assert.Contains("Int32", Host.Fault(S, "SelectCargas", "Cliente", "99999999999", "doca", "4"));
            // The activity code is generated by the service, so the later calls use the value read
            // back here.
            string ordem = carga.Element("CEX_COD_ATIV").Value;

            Host.Run(S, "Inicia_Conferencia", "Store", "1015", "SystemUser", "OPERADOR1", "ordem", ordem);
            // Starting moves the checking from AB to EC; an order that does not exist faults
            // instead.
            Assert.Equal("EC", Cargas("0", "4").Single(r => r.Element("CEX_COD_ATIV").Value == ordem).Element("CEX_STA_CONFER").Value);
            Assert.Contains("inexistente", Host.Fault(S, "Inicia_Conferencia", "Store", "1015", "SystemUser", "OPERADOR1", "ordem", "6999"));

            XElement[] produtos = DatabaseTests.Rows(Host.Call(S, "SelectProdutos", "Store", "1015", "CodAtiv", ordem));
            // Codes are sorted first, so the order in which the service returns rows does not
            // matter.
            Assert.Equal(new[] { "35815", "46922" }, produtos.Select(p => p.Element("CodProd").Value).OrderBy(c => c));
            // The quantity is parsed with the invariant culture, which reads the dot as the
            // decimal separator.
            Assert.Equal(40m, decimal.Parse(produtos.Single(p => p.Element("CodProd").Value == "46922").Element("CIT_QTD_FAT").Value,
                System.Globalization.CultureInfo.InvariantCulture));
        }

        [Fact]
        public void CountingAsksForARecountOfADivergentQuantity()
        {
            // The EAN is resolved within checking 7002; an EAN of an item outside that load
            // faults.
            XElement item = DatabaseTests.Rows(Host.Call(S, "ValidaEAN", "EAN", "7890000035811", "CodAtiv", "7002", "Store", "1015")).Single();
            Assert.Equal("35815", item.Element("COD_PROD").Value);
            Assert.Contains("não pertence a Carga", Host.Fault(S, "ValidaEAN", "EAN", "7890000012348", "CodAtiv", "7002", "Store", "1015"));

            // Name and value pairs for one count; index 9 holds the qtdecx value, so the recount
            // changes only the number of packs.
            string[] conta = { "Store", "1015", "SystemUser", "OPERADOR1", "ordem", "7002", "produto", "35815", "qtdecx", "1",
                "qtdeun", "0", "Lote", "L3581A", "Lote_Anterior", "", "Validade", "1261231" };
            // One pack is refused as divergent and leaves cit_confirma at 0, so a failed count
            // does not mark the item as checked.
            Assert.Contains("Quantidade divergente", Host.Fault(S, "Confirma_Conferencia", conta));
            Assert.Equal("0", Host.Call(S, "Qtd_Conferida", "Store", "1015", "CodAtiv", "7002").Descendants("cit_confirma").Single().Value);

            conta[9] = "2"; // the recount: 2 packs of 12 = the 24 to check
            Host.Run(S, "Confirma_Conferencia", conta);
            Assert.Equal("1", Host.Call(S, "Qtd_Conferida", "Store", "1015", "CodAtiv", "7002").Descendants("cit_confirma").Single().Value);
        }

        [Fact]
        public void FinishingListsDivergencesUntilReleased()
        {
            string[] ordem = { "Store", "1015", "SystemUser", "OPERADOR1", "ordem", "7003" };
            // Finishing answers the divergent items instead of closing: only 46922 differs, and
            // the load's status becomes DV.
            XElement divergente = DatabaseTests.Rows(Host.Call(S, "Finaliza_Conferencia", ordem)).Single();
            Assert.Equal("46922", divergente.Element("COD_PROD").Value);
            Assert.Single(DatabaseTests.Rows(Host.Call(S, "Lista_Divergencias", ordem)));
            Assert.Equal("DV", Cargas("7404", "3").Single(r => r.Element("CEX_COD_ATIV").Value == "7003").Element("CEX_STA_CONFER").Value);

            // Releasing needs a divergent product, so 35815 is refused and 46922 is released.
            Assert.Contains("não está divergente", Host.Fault(S, "Libera_Conferencia", ordem.Concat(new[] { "produto", "35815" }).ToArray()));
            Host.Run(S, "Libera_Conferencia", ordem.Concat(new[] { "produto", "46922" }).ToArray());
            // With no divergence left, finishing answers no rows and checking 7003 leaves dock 3's
            // list.
            Assert.Empty(DatabaseTests.Rows(Host.Call(S, "Finaliza_Conferencia", ordem)));
            Assert.DoesNotContain(Cargas("7404", "3"), r => r.Element("CEX_COD_ATIV").Value == "7003");
        }

        [Fact]
        public void LotOfTheProduct()
        {
            // Controle_Lote answers 1 for a lot-controlled item and 0 otherwise; valida_lote
            // accepts L3581A for manufacturer 5002 and faults on an unknown lot.
            Assert.Equal("1", Host.Call(S, "Controle_Lote", "CodItem", "35815").Value);
            Assert.Equal("0", Host.Call(S, "Controle_Lote", "CodItem", "46922").Value);
            Host.Run(S, "valida_lote", "Store", "1015", "fabricante", "5002", "produto", "35815", "lote", "L3581A");
            Assert.Contains("Lote L9 inválido", Host.Fault(S, "valida_lote", "Store", "1015", "fabricante", "5002", "produto", "35815", "lote", "L9"));
        }
    }
}

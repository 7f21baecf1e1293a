/*
 * Exercises the replenishment service for store 1015: a picking list, returns to and sends from
 * the warehouse, replenishment orders and gondola slots. The tests read SalesFloor before and
 * after their calls and check the change in ESTQ_DEP and REAR_QTD_VENDIDA. Those checks are
 * deltas, except in the picking test, which uses the seeded values. The field arrays are changed
 * by index between calls, so each fault case inherits every value set before it.
 */
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace Backend.Tests
{
    // wsReabastecimento (store shelf replenishment, gondola slots) on items 3691-9 and 4812-7 of seed.sql,
    // through PC_SOLRITRA_REAB_GONDOLA.
    public class ReabastecimentoTests
    {
        /// <summary>
        /// X is a barcode no item has, and each call given it faults; E is the seeded barcode
        /// shared by the send, return, order and slot tests.
        /// </summary>
        const string R = "wsReabastecimento", U = "OPERADOR1", E = "7890000048125", X = "7890000099999";

        static XElement[] Rows(string method, params string[] fields) { return DatabaseTests.Rows(Host.Call(R, method, fields)); }

        /// <summary>
        /// Throws if the column is absent or not a number.
        /// </summary>
        static decimal Num(XElement row, string column) { return decimal.Parse(row.Element(column).Value, CultureInfo.InvariantCulture); }

        // the item's warehouse stock (ESTQ_DEP) and what the sales floor waits for (REAR_QTD_VENDIDA)
        static XElement SalesFloor(string ean) { return Rows("Select_RetornoAreaVenda", "Store", "1015", "EAN", ean).Single(); }

        [Fact]
        public void ProductDetailTakesTheCodeThenTheStore()
        {
            Assert.Equal("36919", Rows("Det_Produto", "Store", "1015", "Prod", "7890000036917").Single().Element("COD_ITEM").Value);
            Assert.Contains("Item não cadastrado", Host.Fault(R, "Det_Produto", "Store", "1015", "Prod", X));
        }

        [Fact]
        public void PickingListIsPickedAndClosed()
        {
            // Separa_Produtos answers how many lines it built, which must match the rows
            // Select_Separacao lists.
            decimal n = decimal.Parse(Host.Call(R, "Separa_Produtos", "Store", "1015", "SystemUser", U).Value, CultureInfo.InvariantCulture);
            XElement[] list = Rows("Select_Separacao", "Store", "1015", "SystemUser", U);
            Assert.Equal(n, list.Length);
            XElement row = list.Single(r => r.Element("REAP_PRODUTO").Value == "3691");
            // Seeded item 3691 waits for 30 on the sales floor with 50 in stock.
            Assert.Equal(30m, Num(row, "REAR_QTD_VENDIDA"));
            Assert.Equal(50m, Num(row, "DGET_ESTOQUE"));

            string[] pick = { "Store", "1015", "SystemUser", U, "Operacao", "I", "EAN", "7890000036917", "qtde", "10" };
            Host.Run(R, "Grava_Separacao", pick);
            pick[9] = "2";
            Host.Run(R, "Grava_Separacao", pick);
            // Operation A with 81 is refused against total stock; the two checks that follow keep
            // A and 81 and change only the EAN.
            pick[5] = "A"; pick[9] = "81";
            Assert.Contains("Quantidade maior que estoque total", Host.Fault(R, "Grava_Separacao", pick));
            pick[7] = "7890000012348";
            Assert.Contains("EAN não é para ser coletado", Host.Fault(R, "Grava_Separacao", pick));
            pick[7] = X;
            Assert.Contains("EAN não cadastrado", Host.Fault(R, "Grava_Separacao", pick));
            // The refused calls leave the collected quantity at 12.
            Assert.Equal(12m, Num(Rows("Select_Separacao", "Store", "1015", "SystemUser", U)
                .Single(r => r.Element("REAP_PRODUTO").Value == "3691"), "REAP_QTD_COLETADA"));

            // Closing empties the list and moves the 12: stock 50 − 12 = 38 and waiting 30 − 12 =
            // 18.
            Host.Run(R, "Finaliza_Coleta", "Store", "1015", "SystemUser", U);
            Assert.Empty(Rows("Select_Separacao", "Store", "1015", "SystemUser", U));
            XElement floor = SalesFloor("7890000036917");
            Assert.Equal(38m, Num(floor, "ESTQ_DEP"));
            Assert.Equal(18m, Num(floor, "REAR_QTD_VENDIDA"));
        }

        [Fact]
        public void ReturnFromTheSalesFloorEntersTheWarehouseWhenClosed()
        {
            // A recorded return leaves warehouse stock unchanged; its 4 units enter only when the
            // return is closed.
            decimal dep = Num(SalesFloor(E), "ESTQ_DEP");
            Host.Run(R, "Grava_Coleta_Retorno", "Store", "1015", "SystemUser", U, "EAN", E, "Qtde", "4");
            Assert.Equal(dep, Num(SalesFloor(E), "ESTQ_DEP"));
            Host.Run(R, "Finaliza_Coleta_Retorno", "Store", "1015", "SystemUser", U);
            Assert.Equal(dep + 4, Num(SalesFloor(E), "ESTQ_DEP"));
            Assert.Contains("Produto não cadastrado", Host.Fault(R, "Grava_Coleta_Retorno", "Store", "1015", "SystemUser", U, "EAN", X, "Qtde", "4"));
        }

        [Fact]
        public void SendingToTheSalesFloorAndOrdersChangeWhatItWaitsFor()
        {
            XElement before = SalesFloor(E);
            // Sending 3 takes 3 both from stock and from what the floor waits for; an order of 10
            // then adds 10 to the waiting quantity.
            Host.Run(R, "Grava_Coleta_Envio", "Store", "1015", "SystemUser", U, "EAN", E, "Qtde", "3");
            XElement after = SalesFloor(E);
            Assert.Equal(Num(before, "ESTQ_DEP") - 3, Num(after, "ESTQ_DEP"));
            Assert.Equal(Num(before, "REAR_QTD_VENDIDA") - 3, Num(after, "REAR_QTD_VENDIDA"));
            string[] order = { "Store", "1015", "SystemUser", U, "TipoReab", "1", "EAN", E, "Qtde", "10" };
            Host.Run(R, "Grava_Ordem_Reabastecimento", order);
            Assert.Equal(Num(after, "REAR_QTD_VENDIDA") + 10, Num(SalesFloor(E), "REAR_QTD_VENDIDA"));

            order[7] = X;
            Assert.Contains("Erro durante a gravação", Host.Fault(R, "Grava_Ordem_Reabastecimento", order));
            Assert.Contains("Produto não cadastrado", Host.Fault(R, "Grava_Coleta_Envio", "Store", "1015", "SystemUser", U, "EAN", X, "Qtde", "3"));
        }

        [Fact]
        public void GondolaSlotsAreWrittenListedAndRemoved()
        {
            // Index 15 is CodItem; the first 12 entries, up to Sequencia, form the slot key used
            // for removal.
            string[] slot = { "Store", "1015", "SystemUser", U, "Area", "1", "Gondola", "30", "Lado", "1", "Sequencia", "2",
                "EAN", E, "CodItem", "48127", "Cap_Min", "4", "Cap_Max", "12" };
            // Lado and Sequencia 0 list the whole of gondola 30 in area 1, which already holds
            // 36919, so after the write the new slot is the second of two rows.
            string[] gondola = { "Store", "1015", "Area", "1", "Gondola", "30", "Lado", "0", "Sequencia", "0" };
            Host.Run(R, "Grava_Cad_Gondola", slot);
            XElement[] rows = Rows("Select_Gondola", gondola);
            Assert.Equal(new[] { "36919", "48127" }, rows.Select(r => r.Element("CODITEM").Value));
            Assert.Equal(12m, Num(rows[1], "LOF_CAP_MAX"));
            slot[15] = "99995";
            Assert.Contains("Produto não cadastrado", Host.Fault(R, "Grava_Cad_Gondola", slot));

            string[] key = slot.Take(12).ToArray();
            // Removing the slot leaves only the seeded row, and removing it again faults as an
            // unregistered address.
            Host.Run(R, "Exclui_Gondola", key);
            Assert.Equal("36919", Rows("Select_Gondola", gondola).Single().Element("CODITEM").Value);
            Assert.Contains("Endereço de gôndola não cadastrado", Host.Fault(R, "Exclui_Gondola", key));
        }
    }
}

/*
 * Tests the picking service against the seeded loads: loads, orders and destinations, manual
 * picking onto new pallets, pending picking by picker, customer store addresses and lot checks.
 * Pallet reads a pallet's contents through the movement service's Quant_Pallet, and the manual
 * test uses it to check what GravaMov and Fecha_Coleta left on the pallet. The manual test depends
 * on order: draw a pallet number, start the picking to get an activity, open a second pallet and
 * pick the lines. Closing is refused while a line is still pending.
 */
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace Backend.Tests
{
    // wsSeparacao: picking of the loads of seed.sql through PC_SOLRITRA_RF_MOV.
    public class SeparacaoTests
    {
        const string S = "wsSeparacao";

        /// <summary>
        /// Invariant culture, so a dot is always the decimal separator.
        /// </summary>
        static decimal Num(XElement e) { return decimal.Parse(e.Value, CultureInfo.InvariantCulture); }

        static XElement[] Pallet(string pallet, string item)
        {
            return DatabaseTests.Rows(Host.Call("wsMovimentacao", "Quant_Pallet", "pallet", pallet, "produto", item));
        }

        [Fact]
        public void LoadsOrdersAndDestinationsToPick()
        {
            // Load 9101 is offered for picking and 9103 is not; 9101 has a single order, 55001,
            // for customer 7005.
            string[] loads = DatabaseTests.Rows(Host.Call(S, "SelectCargas", "Store", "1015")).Select(r => r.Element("PLN_NUMERO_1").Value).ToArray();
            Assert.Contains("9101", loads);
            Assert.DoesNotContain("9103", loads);
            XElement order = DatabaseTests.Rows(Host.Call(S, "SelectPedidos", "Store", "1015", "carga", "9101")).Single();
            Assert.Equal("55001", order.Element("GFX_PEDIDO").Value);
            Assert.Equal("MERCADO BAIRRO NOVO", order.Element("TIP_NOME_FANTASIA").Value);
            Assert.Equal("7005", DatabaseTests.Rows(Host.Call(S, "SelectDestinos", "Store", "1015", "carga", "9101")).Single().Element("GFX_CLIENTE").Value);
            Assert.Equal("false", Host.Call(S, "Parametro_PalletpreDefinido", "Store", "1015").Value);
            Assert.Equal("STD", Host.Call(S, "Cliente").Value);
        }

        [Fact]
        public void ManualPickingOfALoadOntoANewPallet()
        {
            // Novo_Pallet returns a pallet number; the first is used to start the picking and the
            // second, opened with Abre_Novo_Pallet, then carries every line.
            string first = Host.Call(S, "Novo_Pallet").Value;
            string ativ = Host.Call(S, "Inicia_Coleta_Manual", "Store", "1015", "SystemUser", "OPERADOR1", "carga", "9101", "pedido", "55001",
                "cliente_destino", "7005", "nro_pallet", first, "galpao", "2", "rua_ini", "1", "rua_fim", "1", "crossdocking", "N").Value;
            // A second start of the same order finds nothing left to pick.
            Assert.Contains("Não há itens a separar", Host.Fault(S, "Inicia_Coleta_Manual", "Store", "1015", "SystemUser", "OPERADOR1", "carga", "9101",
                "pedido", "55001", "cliente_destino", "7005", "nro_pallet", first, "galpao", "2", "rua_ini", "1", "rua_fim", "1", "crossdocking", "N"));
            // The destination dock returned here, 5, is the DocaDestino sent with each pick.
            Assert.Equal("5", Host.Call(S, "Seleciona_DocaDestino", "Store", "1015", "CodAtiv", ativ).Value);

            string pallet = Host.Call(S, "Novo_Pallet").Value;
            Host.Run(S, "Abre_Novo_Pallet", "Store", "1015", "SystemUser", "OPERADOR1", "Pallet", pallet, "Atividade", ativ, "destino", "7005");
            XElement[] lines = DatabaseTests.Rows(Host.Call(S, "SelectMovimentos", "SystemUser", "OPERADOR1", "Store", "1015", "Atividade_Escolhida", ativ));
            Assert.Equal(new[] { "13579", "24686" }, lines.Select(l => l.Element("CODPRO").Value).OrderBy(c => c));
            Assert.All(lines, l => Assert.Equal(pallet, l.Element("MIT_PALLET_EAN").Value));

            // Index 9 is the origin address, 17 boxes, 19 units, 21 product and 23 lot.
            string[] pick = { "Store", "1015", "SystemUser", "OPERADOR1", "CodMov", ativ, "Pallet_Prod", pallet, "Origem", "2.001.001.02-1",
                "DocaOrigem", "0", "Destino", "", "DocaDestino", "5", "QtdeEmb", "2", "QtdeUnid", "0", "produto", "24686", "Lote", "L2468A", "Validade", "0" };
            // 24686 is refused from address 02-1 and accepted from 01-1 as 2 boxes of lot L2468A;
            // closing with 13579 still open faults.
            Assert.Contains("Endereço de origem incorreto", Host.Fault(S, "GravaMov", pick));
            pick[9] = "2.001.001.01-1";
            Host.Run(S, "GravaMov", pick);
            Assert.Contains("itens pendentes", Host.Fault(S, "Fecha_Coleta", "Store", "1015", "CodMov", ativ));
            // The second line is 13579 from 02-1, 1 box and 5 units, with no lot.
            pick[9] = "2.001.001.02-1"; pick[17] = "1"; pick[19] = "5"; pick[21] = "13579"; pick[23] = "";
            Host.Run(S, "GravaMov", pick);
            Host.Run(S, "Fecha_Coleta", "Store", "1015", "CodMov", ativ);

            // The pallet holds 24 of the 2-box line, tagged with load 9101, and 15 of the
            // 1-box-and-5-unit line; a second close faults.
            XElement oil = Pallet(pallet, "2468").Single();
            Assert.Equal(24m, Num(oil.Element("quant")));
            Assert.Equal("9101", oil.Element("pali_carga").Value);
            Assert.Equal(15m, Num(Pallet(pallet, "1357").Single().Element("quant")));
            Assert.Contains("já finalizada", Host.Fault(S, "Fecha_Coleta", "Store", "1015", "CodMov", ativ));

            // A load invoiced in boxes of 6 of an item boxed in 12 (seed.sql): 12 units asked, 2 boxes of 6.
            string box6 = Host.Call(S, "Novo_Pallet").Value;
            string ativ6 = Host.Call(S, "Inicia_Coleta_Manual", "Store", "1015", "SystemUser", "OPERADOR1", "carga", "9229", "pedido", "55229",
                "cliente_destino", "7005", "nro_pallet", box6, "galpao", "2", "rua_ini", "29", "rua_fim", "29", "crossdocking", "N").Value;
            // 18 units exceed the 12 asked and are refused; 2 boxes of 6 give the 12, and stock of
            // 22918 is left at 36.000.
            string[] pick6 = { "Store", "1015", "SystemUser", "OPERADOR1", "CodMov", ativ6, "Pallet_Prod", box6, "Origem", "2.029.001.01-1",
                "DocaOrigem", "0", "Destino", "", "DocaDestino", "5", "QtdeEmb", "0", "QtdeUnid", "18", "produto", "22918", "Lote", "", "Validade", "0" };
            Assert.Contains("Quantidade maior que a solicitada", Host.Fault(S, "GravaMov", pick6));
            pick6[17] = "2"; pick6[19] = "0";
            Host.Run(S, "GravaMov", pick6);
            Host.Run(S, "Fecha_Coleta", "Store", "1015", "CodMov", ativ6);
            Assert.Equal(12m, Num(Pallet(box6, "2291").Single().Element("quant")));
            Assert.Equal("36.000", Host.Db("SELECT LES_QTD_ESTQ_UN FROM AG3CLEST WHERE LES_PRODUTO = 22918"));
        }

        [Fact]
        public void PendingPickingIsStartedAndItsProductChecked()
        {
            // With activity 0, picker SEPARADOR2 gets the single pending line, activity 9401 for
            // customer 7005.
            XElement line = DatabaseTests.Rows(Host.Call(S, "SelectMovimentos", "SystemUser", "SEPARADOR2", "Store", "1015", "Atividade_Escolhida", "0")).Single();
            Assert.Equal("9401", line.Element("MIT_COD_ATIV").Value);
            Assert.Equal("7005", line.Element("MIT_CLIENTE").Value);

            // Index 7 is the scanned barcode: a load item gives 24686, an item outside the load
            // and an unknown barcode both fault.
            string[] scan = { "SystemUser", "SEPARADOR2", "Store", "1015", "Atividade_Escolhida", "9401", "CodProd", "7890000024686", "EndOrigem", "2.001.001.01-1" };
            Assert.Equal("24686", DatabaseTests.Rows(Host.Call(S, "ValidaProd_SepCross", scan)).Single().Element("CODPRO").Value);
            scan[7] = "7890000013574";
            Assert.Contains("Produto não pertencente à carga", Host.Fault(S, "ValidaProd_SepCross", scan));
            scan[7] = "7890000099999";
            Assert.Contains("Item não cadastrado", Host.Fault(S, "ValidaProd_SepCross", scan));

            // an item the load's invoice does not hold is picked in the item's own transfer pack
            XElement notInvoiced = DatabaseTests.Rows(Host.Call(S, "SelectMovimentos", "SystemUser", "SEPARADOR3", "Store", "1015", "Atividade_Escolhida", "9403")).Single();
            Assert.Equal(new[] { "22918", "12", "CX" }, new[] { "CODPRO", "GIT_EMB_TRANSF", "GIT_TPO_EMB_TRANSF" }.Select(c => notInvoiced.Element(c).Value));
        }

        [Fact]
        public void StoreAddressOfACustomer()
        {
            // A picking address returns its customer 7005; index 5 is the address, and a
            // non-picking, a blocked and an unknown address each fault.
            string[] end = { "Store", "1015", "SystemUser", "OPERADOR1", "endereco", "2.002.001.01-1" };
            Assert.Equal("7005", Host.Call(S, "Seleciona_TipoEnd", end).Value);
            end[5] = "2.001.001.01-1";
            Assert.Contains("não corresponde a um picking", Host.Fault(S, "Seleciona_TipoEnd", end));
            end[5] = "2.001.003.01-1";
            Assert.Contains("Endereço bloqueado", Host.Fault(S, "Seleciona_TipoEnd", end));
            end[5] = "2.009.009.09-9";
            Assert.Contains("Endereço inválido", Host.Fault(S, "Seleciona_TipoEnd", end));
        }

        [Fact]
        public void LotsOfAnAddress()
        {
            // Item 24686 is lot controlled; address 01-1 of street 005 holds 24 of lot L2468A, lot
            // L2468B passes validation and XX is refused.
            Assert.Equal("1", Host.Call(S, "Controle_Lote", "CodItem", "24686").Value);
            XElement lot = DatabaseTests.Rows(Host.Call(S, "ConsultaLotes", "Store", "1015", "CodItem", "24686", "Endereco", "2.001.005.01-1")).Single();
            Assert.Equal("L2468A", lot.Element("ELT_LOTE").Value);
            Assert.Equal(24m, Num(lot.Element("ELT_QUANTIDADE")));
            Host.Run(S, "valida_lote", "Store", "1015", "fabricante", "0", "produto", "24686", "lote", "L2468B");
            Assert.Contains("Lote XX inválido", Host.Fault(S, "valida_lote", "Store", "1015", "fabricante", "0", "produto", "24686", "lote", "XX"));
        }
    }
}

/*
 * Drives the three inventory-count services through the test host with name/value argument lists,
 * and checks their answers and fault messages against the seed rows. Two helper builders assemble
 * the arguments for a count, so each call only varies the inventory, product, address and lot.
 * Each counting test follows the same pattern: read the next pending address or item, record a
 * count, check that the next answer has moved on, then finish and confirm that a further count
 * faults. Counts change the seed rows, so the order of calls within a test matters.
 */
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace Backend.Tests
{
    // DC inventory counts (wsInventario_inva by street and side, _invb by product then its addresses, _invc by address;
    // PC_SOLRITRA_RF_INV) on the seed rows: items 88013 (lots L8801A, L8801B) and 88021, street 8 of deposit
    // 1015 (1.008.001.01-1 .. 1.008.005.01-1), inventories 801 (general, street 8), 803 and 804 (partial, by product)
    // and 805 (by address, inventory lots 1 and 2). Each test that counts has an inventory of its own.
    public class InventarioCDTests
    {
        /// <summary>
        /// Short names keep the calls readable: every Host call passes one of these as the service
        /// it addresses.
        /// </summary>
        private const string A = "wsInventario_inva", B = "wsInventario_invb", C = "wsInventario_invc";

        // The form of a count: inva by sequence of street 8 side 1 of inventory 801; invb/invc by address.
        private static string[] Rua(string seq, string prod, string lote)
        {
            // The values are name/value pairs in the order the host receives them. Only the
            // sequence, product and lot vary, so every count built here is a street 8 side 1 count
            // of inventory 801 with 1 box and 20 units, and Lote_Anterior is sent equal to Lote.
            return new[] { "NumInv", "801", "Store", "1015", "Rua", "8", "lado", "1", "SystemUser", "OPERADOR1", "Seq", seq,
                "Prod", prod, "Pallet", "0", "qtdemb", "1", "qtduni", "20", "validade", "1271231", "Lote", lote, "Lote_Anterior", lote };
        }

        /// <summary>
        /// These are the same pairs, keyed by address string rather than street, side and sequence,
        /// with 2 boxes and 40 units. That 2 is the inv_qtdemb read back in the by-address test.
        /// </summary>
        private static string[] Endereco(string inv, string prod, string endereco, string lote, params string[] more)
        {
            // The `more` pairs go at the end, so the by-address service can get its NLote and
            // Secao; by-product calls pass none.
            return new[] { "NumInv", inv, "Store", "1015", "SystemUser", "OPERADOR1", "Prod", prod, "endereco", endereco,
                "Pallet", "0", "qtdemb", "2", "qtduni", "40", "validade", "1271231", "Lote", lote, "Lote_Anterior", lote }.Concat(more).ToArray();
        }

        /// <summary>
        /// The tests read the first value of this answer as the address sequence, and -1 once every
        /// address of the product is counted.
        /// </summary>
        private static string[] ProxEnderecoB(string inv, string prod)
        {
            return Host.Values(Host.Call(B, "ProxEndereco", "NumInv", inv, "Store", "1015", "SystemUser", "OPERADOR1", "Prod", prod));
        }

        /// <summary>
        /// This returns the next product still to count, taken from the first value. It is "0" once
        /// none is left, as after the last address of 88021 in 804.
        /// </summary>
        private static string ProxItem(string inv)
        {
            return Host.Values(Host.Call(B, "ProxItem", "NumInv", inv, "Store", "1015", "SystemUser", "OPERADOR1"))[0];
        }

        [Fact]
        public void InventoryNumberAndKind()
        {
            // Each service accepts only its own kind of inventory: 803 faults on the general
            // service and 801 on the partial one, instead of being described.
            Assert.Equal("INVENTARIO GERAL RUA 8", Host.Call(A, "validaInventario", "NumInv", "801").Value);
            Assert.Contains("não é Geral", Host.Fault(A, "validaInventario", "NumInv", "803"));
            Assert.Equal("INVENTARIO OLEO E ACUCAR", Host.Call(B, "validaInventario", "NumInv", "803").Value);
            Assert.Contains("não é parcial", Host.Fault(B, "validaInventario", "NumInv", "801"));
            Assert.Equal("INVENTARIO POR ENDERECO RUA 8", Host.Call(C, "validaInventario", "NumInv", "805").Value);
            // An inventory number not in the seed rows, 899, faults rather than answering empty.
            Assert.Contains("Número de inventário inválido", Host.Fault(C, "validaInventario", "NumInv", "899"));
        }

        [Fact]
        public void StreetSideIsCountedAddressByAddressThenFinished()
        {
            // This street-side key serves both the next-address and finish calls; a count extends
            // it through Rua with Seq and item fields.
            string[] side = { "NumInv", "801", "Store", "1015", "Rua", "8", "lado", "1", "SystemUser", "OPERADOR1" };
            Assert.Equal(new[] { "1", "1", "8", "1", "1", "1", "L8801A", "1271231" }, Host.Values(Host.Call(A, "ProxEndereco", side)));
            // Counting sequence 1 takes it out of the pending addresses, so the next call moves
            // past it.
            Host.Run(A, "Grava_invent", Rua("1", "88013", "L8801A"));
            // the next odd building of street 8: 1.008.003.01-1, a product without lot
            Assert.Equal(new[] { "3", "1", "8", "3", "1", "1", "", "1270331" }, Host.Values(Host.Call(A, "ProxEndereco", side)));

            // Sequence 2 is not among the side-1 addresses handed out (1, then 3), so a count
            // there is refused.
            Assert.Contains("Endereço não pertence ao inventário", Host.Fault(A, "Grava_invent", Rua("2", "88013", "L8801B")));
            // A lot unknown for the item is refused, and the message names the lot.
            Assert.Contains("Lote XX inválido", Host.Fault(A, "Grava_invent", Rua("3", "88013", "XX")));
            // A street with nothing pending answers a fault, not an empty address.
            Assert.Contains("Não há endereços pendentes na rua 9", Host.Fault(A, "ProxEndereco",
                "NumInv", "801", "Store", "1015", "Rua", "9", "lado", "1", "SystemUser", "OPERADOR1"));

            // Finishing closes the side's counts. A second finish finds none, and a further count
            // on the same address faults as already finished.
            Host.Run(A, "Finaliza_invent", side);
            Assert.Contains("Não há contagens a finalizar", Host.Fault(A, "Finaliza_invent", side));
            Assert.Contains("já finalizada", Host.Fault(A, "Grava_invent", Rua("1", "88013", "L8801A")));
        }

        [Fact]
        public void ProductIsCountedAtEachOfItsAddressesThenTheNextProduct()
        {
            // Inventory 803 hands out 88013 first. Its addresses come in sequence 1 then 2, each
            // with its own lot, then -1, and only then does the next item become 88021.
            Assert.Equal("88013", ProxItem("803"));
            Assert.Equal(new[] { "1", "1", "8", "1", "1", "1", "L8801A", "1271231" }, ProxEnderecoB("803", "88013"));
            Host.Run(B, "Grava_invent", Endereco("803", "88013", "1.008.001.01-1", "L8801A"));
            Assert.Equal(new[] { "2", "1", "8", "2", "1", "1", "L8801B", "1280630" }, ProxEnderecoB("803", "88013"));
            Host.Run(B, "Grava_invent", Endereco("803", "88013", "1.008.002.01-1", "L8801B"));
            Assert.Equal("-1", ProxEnderecoB("803", "88013")[0]);
            Assert.Equal("88021", ProxItem("803"));

            // A product the host cannot look up, 12343, faults before any count is recorded.
            Assert.Contains("Erro ao consultar a dados do produto", Host.Fault(B, "Grava_invent", Endereco("803", "12343", "1.008.001.01-1", "")));
            // Rua and lado are sent as 0 to finish the by-product inventory. A second finish has
            // no counts left.
            string[] all = { "NumInv", "803", "Store", "1015", "Rua", "0", "lado", "0", "SystemUser", "OPERADOR1" };
            Host.Run(B, "Finaliza_invent", all);
            Assert.Contains("Não há contagens a finalizar", Host.Fault(B, "Finaliza_invent", all));
        }

        [Fact]
        public void AddressesOfAProductAreExcludedAndCleared()
        {
            string[] exclui = { "NumInv", "804", "Store", "1015", "SystemUser", "OPERADOR1", "Prod", "88021", "endereco", "1.008.003.01-1" };
            Host.Run(B, "ExcluiEndereco", exclui);
            Assert.Equal(new[] { "2", "1", "8", "4", "1", "1", "", "1270331" }, ProxEnderecoB("804", "88021"));
            Assert.Contains("Endereço não pertence ao inventário", Host.Fault(B, "ExcluiEndereco", exclui));

            // The lot is a single space, for a product whose Controle_Lote answers 0. Counting
            // this last address leaves no address (-1) and no item ("0").
            Host.Run(B, "Grava_invent", Endereco("804", "88021", "1.008.004.01-1", " "));
            Assert.Equal("-1", ProxEnderecoB("804", "88021")[0]);
            Assert.Equal("0", ProxItem("804"));

            // Clearing the product's addresses makes it pending again: the next address returns to
            // sequence 2, and 88021 is the next item once more.
            Host.Run(B, "LimparEnderecos", "NumInv", "804", "Store", "1015", "SystemUser", "OPERADOR1", "Prod", "88021");
            Assert.Equal("2", ProxEnderecoB("804", "88021")[0]);
            Assert.Equal("88021", ProxItem("804"));
        }

        [Fact]
        public void AddressesAreCountedByInventoryLot()
        {
            // No street or side is sent, because this service walks the inventory by address.
            string[] inv = { "NumInv", "805", "Store", "1015", "SystemUser", "OPERADOR1" };
            // This answer has eleven values, three more than the by-street one.
            Assert.Equal(new[] { "1", "1", "8", "1", "1", "1", "L8801A", "1271231", "1", "1", "1" }, Host.Values(Host.Call(C, "ProxEndereco", inv)));
            // NLote and Secao travel through the `more` pairs of Endereco.
            Host.Run(C, "Grava_invent", Endereco("805", "88013", "1.008.001.01-1", "L8801A", "NLote", "1", "Secao", "1"));
            // The recorded count is read back: the lot given is kept as inv_loteorig, and the 2
            // boxes from Endereco as inv_qtdemb.
            XElement lote = DatabaseTests.Rows(Host.Call(C, "ConsultaLotes", "CodInv", "805", "Store", "1015", "CodProd", "88013",
                "Endereco", "1.008.001.01-1")).Single();
            Assert.Equal("L8801A", lote.Element("inv_loteorig").Value);
            // Parsing with the invariant culture reads the decimal point the same under any
            // locale.
            Assert.Equal(2m, decimal.Parse(lote.Element("inv_qtdemb").Value, System.Globalization.CultureInfo.InvariantCulture));
            // next: 1.008.003.01-1, a storage address (type 2) of the same inventory lot
            Assert.Equal(new[] { "2", "1", "8", "3", "1", "1", "", "1270331", "2", "1", "1" }, Host.Values(Host.Call(C, "ProxEndereco", inv)));

            Assert.Contains("Endereço fora do lote 1", Host.Fault(C, "Grava_invent", Endereco("805", "88013", "1.008.002.01-1", "L8801B", "NLote", "1", "Secao", "1")));
            Assert.Contains("Lote XX inválido", Host.Fault(C, "Grava_invent", Endereco("805", "88013", "1.008.002.01-1", "XX", "NLote", "2", "Secao", "1")));
            // After these counts the next-address call answers -1, and every item of 805 reads
            // itv_digitado 1.
            Host.Run(C, "Grava_invent", Endereco("805", "88021", "1.008.003.01-1", " ", "NLote", "1", "Secao", "1"));
            Host.Run(C, "Grava_invent", Endereco("805", "88013", "1.008.002.01-1", "L8801B", "NLote", "2", "Secao", "1"));
            Assert.Equal("-1", Host.Values(Host.Call(C, "ProxEndereco", inv))[0]);
            Assert.All(DatabaseTests.Rows(Host.Call(C, "ConsultaItens", "CodInv", "805", "Store", "1015", "SystemUser", "OPERADOR1")),
                item => Assert.Equal("1", item.Element("itv_digitado").Value));

            // After finishing 805, counting an address of it again faults as already finished.
            Host.Run(C, "Finaliza_invent", "NumInv", "805", "Store", "1015", "Rua", "0", "lado", "0", "SystemUser", "OPERADOR1");
            Assert.Contains("já finalizada", Host.Fault(C, "Grava_invent", Endereco("805", "88013", "1.008.001.01-1", "L8801A", "NLote", "1", "Secao", "1")));
        }

        [Fact]
        public void PickingAddressAndProductOfAnAddress()
        {
            // 1.008.001.01-1 is the picking reserved for 88013: 1; for another product the addresses reserved for it, -1 if none; not a picking -1
            Assert.Equal("1", DatabaseTests.Rows(Host.Call(C, "validaPicking", "endereco", "1.008.001.01-1", "Store", "1015", "produto", "88013")).Single().Value);
            // For a product other than the picking's own, the answer is a row carrying the address
            // reserved for that product, not a number.
            XElement picking = Host.Call(C, "validaPicking", "endereco", "1.008.001.01-1", "Store", "1015", "produto", "12343");
            Assert.Equal("1.001.002.011", DatabaseTests.Rows(picking).Single().Element("ENDERECO").Value);
            // 88021 at the picking of 88013, and 88013 at an address that is no picking, both
            // answer -1.
            Assert.Equal("-1", DatabaseTests.Rows(Host.Call(C, "validaPicking", "endereco", "1.008.001.01-1", "Store", "1015", "produto", "88021")).Single().Value);
            Assert.Equal("-1", DatabaseTests.Rows(Host.Call(C, "validaPicking", "endereco", "1.008.002.01-1", "Store", "1015", "produto", "88013")).Single().Value);

            // valida_Endereco answers 2 for an address of street 8 and 0 for an unknown one. The
            // by-product Valida_endereco gives the same 2 but faults on the unknown address.
            Assert.Equal("2", Host.Call(C, "valida_Endereco", "Store", "1015", "Endereco", "1.008.002.01-1").Value);
            Assert.Equal("0", Host.Call(C, "valida_Endereco", "Store", "1015", "Endereco", "1.009.009.01-1").Value);
            Assert.Equal("2", Host.Call(B, "Valida_endereco", "NumInv", "803", "Store", "1015", "SystemUser", "OPERADOR1", "endereco", "1.008.002.01-1").Value);
            Assert.Contains("Endereço Inválido", Host.Fault(B, "Valida_endereco", "NumInv", "803", "Store", "1015", "SystemUser", "OPERADOR1", "endereco", "1.009.009.01-1"));

            XElement produto = DatabaseTests.Rows(Host.Call(C, "getProduto", "Store", "1015", "Endereco", "1.008.003.01-1")).Single();
            Assert.Equal("88021", produto.Element("les_produto").Value);
            Assert.Equal("FD10", produto.Element("git_emb_for").Value);
            // The answer is 1 for a product in inventory 805 and 0 for one that is not.
            Assert.Equal("1", Host.Call(C, "valida_ProdInvent", "Store", "1015", "CodInv", "805", "CodProd", "88013").Value);
            Assert.Equal("0", Host.Call(C, "valida_ProdInvent", "Store", "1015", "CodInv", "805", "CodProd", "12343").Value);
            Assert.Equal("STD", Host.Values(Host.Call(C, "Parametros", "SystemUser", "OPERADOR1", "Store", "1015")).Single());
        }

        [Fact]
        public void ProductAndLotChecks()
        {
            // Each of the three services must answer these product and lot checks identically for
            // the same arguments.
            foreach (string service in new[] { A, B, C })
            {
                Assert.Equal("OLEO DE SOJA 900ML", DatabaseTests.Rows(Host.Call(service, "Valida_Prod", "CodItem", "88013", "Store", "1015")).Single().Element("GIT_DESCRICAO").Value);
                Assert.Equal("1", Host.Call(service, "Controle_Lote", "CodItem", "88013").Value);
                Assert.Equal("0", Host.Call(service, "Controle_Lote", "CodItem", "88021").Value);
                // Run with the valid lot L8801B expects no fault, while an unknown lot faults and
                // names the product.
                Host.Run(service, "valida_lote", "Store", "1015", "fabricante", "500", "produto", "88013", "lote", "L8801B");
                Assert.Contains("Lote XX inválido para o produto", Host.Fault(service, "valida_lote", "Store", "1015", "fabricante", "500", "produto", "88013", "lote", "XX"));
            }
            // An item code not in the seed rows faults instead of returning an empty row.
            Assert.Contains("Item não cadastrado", Host.Fault(A, "Valida_Prod", "CodItem", "99990", "Store", "1015"));

            // This is the lot stock of building 2: L8801B, with 120, parsed with the invariant
            // culture.
            XElement lote = DatabaseTests.Rows(Host.Call(A, "ConsultaLotes", "Store", "1015", "CodItem", "88013", "Endereco", "1.008.002.01-1")).Single();
            Assert.Equal("L8801B", lote.Element("ELT_LOTE").Value);
            Assert.Equal(120m, decimal.Parse(lote.Element("ELT_QUANTIDADE").Value, System.Globalization.CultureInfo.InvariantCulture));

            // The answer is a boolean per store: true for 1015, false for 3018.
            Assert.True(bool.Parse(Host.Call(C, "Digitar_Lote", "Store", "1015").Value));
            Assert.False(bool.Parse(Host.Call(C, "Digitar_Lote", "Store", "3018").Value));
            // A lot code maps to its product and lot, and an unknown code gives two empty strings
            // rather than a fault.
            Assert.Equal(new[] { "88013", "L8801A" }, Host.Values(Host.Call(C, "valida_CodLote", "Store", "1015", "CodLote", "88001")));
            Assert.Equal(new[] { "", "" }, Host.Values(Host.Call(C, "valida_CodLote", "Store", "1015", "CodLote", "99999")));
        }
    }
}

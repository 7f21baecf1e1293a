/*
 * Drives the store inventory services over HTTP the way a terminal would, through Host.Call,
 * Host.Run and Host.Fault, so every check sees only XML rows or error text. Counting tests write
 * with atualizaInventario and then read the result back through ListaDetalhesProduto or
 * ListaProdutos, so each assertion depends on the write before it in the same test. All tests
 * share one database, and xUnit does not fix their order. Keeping each test on its own inventory,
 * lot and user keeps their results independent of that order.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace Backend.Tests
{
    // Store inventory counts (wsInventario, wsInventario_lojb; PC_COLETA_INVENT) on the seed rows:
    // inventories 701 (lists, frozen), 702 (updated), 703 (other store), 704 (counting), 706 (closing), 707 (store
    // 2011 in Portugal), 705 by lots at 1015 (lot 1 read only, lot 2 counting, lot 3 closing). Each test has its own
    // inventory or lot and user.
    public class InventarioLojaTests
    {
        /// <summary>
        /// The plain and the lot-based service share method names such as validaInventario,
        /// NovaListaProdutos, ListaDetalhesProduto and FechaInventario, but the lot service takes
        /// extra fields such as NumLote, Lote or Capturados.
        /// </summary>
        private const string Inv = "wsInventario", Lojb = "wsInventario_lojb";

        /// <summary>
        /// Posts a call that must succeed and passes its XML answer to DatabaseTests.Rows. Callers
        /// then read each row's columns as child elements by name.
        /// </summary>
        private static XElement[] Rows(string service, string method, params string[] fields)
        {
            return DatabaseTests.Rows(Host.Call(service, method, fields));
        }

        /// <summary>
        /// Parses with the invariant culture, so a posted 1.5 reads back as 1.5 on any machine. A
        /// missing column throws before the parse.
        /// </summary>
        private static decimal Num(XElement row, string column)
        {
            return decimal.Parse(row.Element(column).Value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Posts one count line. pOperador + adds and - subtracts, and pEmbalagem is the package
        /// the quantity is counted in. Lot L1 and validity 31/12/27 are fixed because these tests
        /// check only quantities.
        /// </summary>
        private static void Conta(string inv, string user, string store, string item, string emb, string oper, string qtde, string ean)
        {
            Host.Run(Inv, "atualizaInventario", "pNumeroInventario", inv, "pSystemUser", user, "pStore", store, "pCodigoItem", item,
                "pEmbalagem", emb, "pOperador", oper, "pQuantidade", qtde, "pEAN", ean, "pLoteFabricacao", "L1", "pDataValidade", "31/12/27");
        }

        /// <summary>
        /// Form of one lot count in inventory 705 at store 1015, package 1, adding. Callers change
        /// entries by position: index 1 is the inventory and index 17 the Coleta value, as the
        /// recount in CountInALot does.
        /// </summary>
        private static string[] ContaLote(string user, string item, string qtde, string ean, string loc, string lote)
        {
            return new[] { "NumInv", "705", "SystemUser", user, "Store", "1015", "CodItem", item, "pEMB", "1", "pOPER", "+",
                "qtde", qtde, "EAN", ean, "Coleta", "1", "locFisica", loc, "NumLote", lote };
        }

        /// <summary>
        /// Single throws unless the service answers exactly one row for the item and user.
        /// </summary>
        private static XElement Detalhe(string inv, string item, string user, string store)
        {
            return Rows(Inv, "ListaDetalhesProduto", "NumInv", inv, "CodItem", item, "SystemUser", user, "Store", store).Single();
        }

        [Fact]
        public void InventoryIsCheckedForTheStore()
        {
            Assert.Equal("INVENTARIO GERAL MERCEARIA", Host.Call(Inv, "validaInventario", "NumInv", "701", "SystemUser", "INVLISTA", "Store", "1015").Value);
            Assert.Contains("Número de inventário inválido", Host.Fault(Inv, "validaInventario", "NumInv", "799", "SystemUser", "INVLISTA", "Store", "1015"));
            Assert.Contains("Inventário já atualizado", Host.Fault(Inv, "validaInventario", "NumInv", "702", "SystemUser", "INVLISTA", "Store", "1015"));
            Assert.Contains("não foi aberto para a loja 1015", Host.Fault(Inv, "validaInventario", "NumInv", "703", "SystemUser", "INVLISTA", "Store", "1015"));
            // The answer is the text true or false, not a fault: 701 is frozen and 704 is not.
            Assert.Equal("true", Host.Call(Inv, "VerificaInvCongelado", "pNumeroInventario", "701", "pStore", "1015").Value);
            Assert.Equal("false", Host.Call(Inv, "VerificaInvCongelado", "pNumeroInventario", "704", "pStore", "1015").Value);
            // This message has no accents, unlike validaInventario's, so the expected texts differ
            // for the same case.
            Assert.Contains("Inventario ja atualizado", Host.Fault(Inv, "FechaInventario", "NumInv", "702", "Store", "1015", "SystemUser", "INVLISTA"));
        }

        [Fact]
        public void ParametersOfTheStore()
        {
            // The three parameters are compared by position. The lot service's Parametros answers
            // a single value.
            Assert.Equal(new[] { "STD", "S", "N" }, Host.Call(Inv, "Parametros", "SystemUser", "INVLISTA", "Store", "1015").Elements().Select(e => e.Value));
            Assert.Equal("S", Host.Call(Lojb, "ParamAloc", "Store", "1015").Value);
            Assert.Equal("S", Host.Call(Lojb, "Parametros", "Store", "1015", "SystemUser", "LOJB1").Elements().Single().Value);
        }

        [Fact]
        public void ItemsOfTheInventory()
        {
            XElement[] nova = Rows(Inv, "NovaListaProdutos", "NumInv", "701", "SystemUser", "INVLISTA", "Store", "1015");
            // Codes are sorted before comparing, so the order of the answer does not matter.
            Assert.Equal(new[] { "12343", "56782" }, nova.Select(r => r.Element("CODITEM").Value).OrderBy(c => c));
            // A fresh list has nothing typed yet, so every ITV_DIGITADO is 0 and every quantity is
            // 0.
            Assert.All(nova, r => Assert.Equal("0", r.Element("ITV_DIGITADO").Value));
            Assert.Equal(2, Rows(Inv, "ListaProdutos", "NumInv", "701", "SystemUser", "INVLISTA", "Store", "1015").Count(r => Num(r, "INV_QTDEUN") == 0));

            XElement item = Detalhe("701", "12343", "INVLISTA", "1015");
            Assert.Equal("ARROZ TIPO 1 5KG", item.Element("GIT_DESCRICAO").Value);
            Assert.Equal("TRUE", item.Element("ALTERACAO").Value);
            Assert.Equal("FALSE", Detalhe("701", "43214", "INVLISTA", "1015").Element("ALTERACAO").Value); // not in the inventory
            // detProduto looks a product up by code and store only, with no inventory number.
            Assert.Equal("FEIJAO CARIOCA 1KG", Rows(Inv, "detProduto", "Prod", "56782", "Store", "1015").Single().Element("GIT_DESCRICAO").Value);

            // An unknown weighed-product label.
            Assert.Contains("Item não cadastrado", Host.Fault(Inv, "ListaDetalhesProduto", "NumInv", "701", "CodItem", "2999990001000", "SystemUser", "INVLISTA", "Store", "1015"));
            Assert.Contains("Item não cadastrado", Host.Fault(Inv, "detProduto", "Prod", "2999990001000", "Store", "1015"));
        }

        [Fact]
        public void CountsAddUpPerUserAndPackage()
        {
            Conta("704", "INVCONT", "1015", "12343", "6", "+", "3", "7890000012348");
            Conta("704", "INVCONT", "1015", "12343", "6", "-", "1", "7890000012348");
            // A weighed item is counted in KG with a fractional quantity posted with a dot.
            Conta("704", "INVCONT", "1015", "43214", "KG", "+", "1.5", "2432140001500");

            // Worked count: package 6, +3 then -1 leaves 2 packages, which is INV_QTDEMB, and 2 ×
            // 6 = 12 units, which is INV_QTDEUN.
            XElement row = Detalhe("704", "12343", "INVCONT", "1015");
            Assert.Equal(12m, Num(row, "INV_QTDEUN"));
            Assert.Equal(2m, Num(row, "INV_QTDEMB"));
            Assert.Equal("INVCONT", row.Element("USUARIO").Value);
            // ITV_DIGITADO turns to 1 once the user has counted the item.
            Assert.Equal("1", row.Element("ITV_DIGITADO").Value);
            Assert.Equal(1.5m, Num(Rows(Inv, "ListaProdutos", "NumInv", "704", "SystemUser", "INVCONT", "Store", "1015")
                .Single(r => r.Element("COD_ITEM").Value == "43214"), "INV_QTDEUN"));

            // Reused form: index 1 is the inventory and index 7 the item, both changed below. Lot
            // and validity are left empty.
            string[] fora = { "pNumeroInventario", "704", "pSystemUser", "INVCONT", "pStore", "1015", "pCodigoItem", "56782", "pEmbalagem", "1",
                "pOperador", "+", "pQuantidade", "1", "pEAN", "7890000056786", "pLoteFabricacao", "", "pDataValidade", "" };
            Assert.Contains("Erro ao atualizar o Inventário", Host.Fault(Inv, "atualizaInventario", fora)); // not in the inventory
            // The second case posts item 12343, which is counted in 704, against 702, which is
            // already updated. Both cases give the same message, so only the setup tells them
            // apart.
            fora[1] = "702";
            fora[7] = "12343";
            Assert.Contains("Erro ao atualizar o Inventário", Host.Fault(Inv, "atualizaInventario", fora)); // already updated
        }

        /// <summary>
        /// Runs once per store. Count and close use the same user, and the close must leave that
        /// user's row with today's load date.
        /// </summary>
        [Theory]
        [InlineData("706", "INVFECHA", "1015", "12343", "7890000012348")] // Brazil
        [InlineData("707", "INVEUROPA", "2011", "56782", "7890000056786")] // Portugal: the *_europa procedures
        public void CloseLoadsTheUsersCount(string inv, string user, string store, string item, string ean)
        {
            // Counts 4 units in package 1, so the row has a known quantity before the close.
            Conta(inv, user, store, item, "1", "+", "4", ean);
            Assert.Equal(4m, Num(Detalhe(inv, item, user, store), "INV_QTDEUN"));

            Host.Run(Inv, "FechaInventario", "NumInv", inv, "Store", store, "SystemUser", user);
            XElement row = Detalhe(inv, item, user, store);
            // Trimmed before comparing, so spaces padding USUARIO do not fail the check.
            Assert.Equal(user, row.Element("USUARIO").Value.Trim());
            // INV_DATACARGA holds the load day as a ddMMyy number. For example, the text 050325
            // parses to 50325, so a leading zero drops out on both sides of the comparison.
            Assert.Equal(decimal.Parse(DateTime.Now.ToString("ddMMyy")), Num(row, "INV_DATACARGA"));
        }

        [Fact]
        public void LotsOfTheInventory()
        {
            Assert.Equal("INVENTARIO POR LOTES", Host.Call(Lojb, "validaInventario", "NumInv", "705", "SystemUser", "LOJB1", "Store", "1015").Value);
            Assert.Contains("Número de inventário inválido", Host.Fault(Lojb, "validaInventario", "NumInv", "799", "SystemUser", "LOJB1", "Store", "1015"));
            // Lot 1 exists and lot 9 does not. The answer is true or false text, not a fault.
            Assert.Equal("true", Host.Call(Lojb, "validaLoteInventario", "NumInv", "705", "NumLote", "1", "SystemUser", "LOJB1", "Store", "1015").Value);
            Assert.Equal("false", Host.Call(Lojb, "validaLoteInventario", "NumInv", "705", "NumLote", "9", "SystemUser", "LOJB1", "Store", "1015").Value);
            // Taken by another user than the one asking.
            Assert.Equal("false", Host.Call(Lojb, "validaLoteInventarioAberto", "NumInv", "705", "NumLote", "1", "SystemUser", "LOJB1").Value);
            // Same inventory and lot: only the user asking changes the answer.
            Assert.Equal("true", Host.Call(Lojb, "validaLoteInventarioAberto", "NumInv", "705", "NumLote", "1", "SystemUser", "OUTRO").Value);
        }

        [Fact]
        public void LocationsAndItemsOfALot()
        {
            // The lot's locations still to count, compared in the order the service answers them.
            XElement[] enderecos = Rows(Lojb, "ProximoEndereco", "NumInv", "705", "NumLote", "1", "SystemUser", "LOJB1", "Store", "1015");
            Assert.Equal(new[] { "G01-L1", "G01-L2", "G01-L3" }, enderecos.Select(r => r.Element("loc_fisica").Value));
            // The item's gondola place comes as three separate values, compared in element order.
            XElement gondola = Rows(Lojb, "ObterEndereco", "pStore", "1015", "pCodigoItem", "12343").Single();
            Assert.Equal(new[] { "12", "1", "3" }, gondola.Elements().Select(e => e.Value));

            // Capturados N lists the items of lot 1 not yet captured. The S list is expected empty
            // because lot 1 is read only.
            Assert.Equal(new[] { "1234", "4321", "5678" }, Rows(Lojb, "NovaListaProdutos", "NumInv", "705", "SystemUser", "LOJB1", "Store", "1015",
                "Capturados", "N", "Lote", "1").Select(r => r.Element("CODITEM").Value).OrderBy(c => c));
            Assert.Empty(Rows(Lojb, "NovaListaProdutos", "NumInv", "705", "SystemUser", "LOJB1", "Store", "1015", "Capturados", "S", "Lote", "1"));

            // Reused form: index 3 is the lot and index 5 the item code. An empty localizacao
            // still finds the row.
            string[] detalhe = { "NumInv", "705", "NumLote", "1", "CodItem", "12343", "SystemUser", "LOJB1", "Store", "1015", "localizacao", "" };
            Assert.Equal("G01-L1", Rows(Lojb, "ListaDetalhesProduto", detalhe).Single().Element("itv_localizacao").Value);
            detalhe[5] = "2432140001500"; // weighed product 4321-4, 1.5 kg
            Assert.Equal("G01-L3", Rows(Lojb, "ListaDetalhesProduto", detalhe).Single().Element("itv_localizacao").Value);
            detalhe[5] = "2999990001000";
            Assert.Contains("Item não cadastrado", Host.Fault(Lojb, "ListaDetalhesProduto", detalhe));
            // In lot 2, an item outside that lot gives its own message, distinct from the one for
            // an unknown item.
            detalhe[3] = "2";
            detalhe[5] = "56782";
            Assert.Contains("Produto não se encontra no inventário", Host.Fault(Lojb, "ListaDetalhesProduto", detalhe));
            // Here detProduto answers the code under COD_ITEM, while the lists answer CODITEM.
            Assert.Equal("12343", Rows(Lojb, "detProduto", "Prod", "12343", "Store", "1015").Single().Element("COD_ITEM").Value);
        }

        [Fact]
        public void CountInALot()
        {
            // Counts 7 units of 12343 at G02-L1 in lot 2 for LOJB2. Every read below looks at that
            // one line.
            Host.Run(Lojb, "atualizaInventario", ContaLote("LOJB2", "12343", "7", "7890000012348", "G02-L1", "2"));

            XElement row = Rows(Lojb, "ListaProdutos", "NumInv", "705", "SystemUser", "LOJB2", "Store", "1015").Single();
            Assert.Equal(7m, Num(row, "INV_QTDEUN"));
            Assert.Equal("1", row.Element("ITV_DIGITADO").Value);
            // The lot lists name this item 1234, so the location query uses that code together
            // with lot 2.
            Assert.Equal("G02-L1", Rows(Lojb, "ListaEndProdutos", "NumInv", "705", "SystemUser", "LOJB2", "Store", "1015", "cod_produto", "1234", "lote", "2")
                .Single().Element("localizacao").Value);
            Assert.Equal("1234", Rows(Lojb, "NovaListaProdutos", "NumInv", "705", "SystemUser", "LOJB2", "Store", "1015", "Capturados", "S", "Lote", "2")
                .Single().Element("CODITEM").Value);
            // After the count, lot 2 has no location left to visit.
            Assert.Empty(Rows(Lojb, "ProximoEndereco", "NumInv", "705", "NumLote", "2", "SystemUser", "LOJB2", "Store", "1015"));

            // 56782 is not in lot 2, so its count fails with the same message as the plain
            // service.
            Assert.Contains("Erro ao atualizar o Inventário", Host.Fault(Lojb, "atualizaInventario", ContaLote("LOJB2", "56782", "1", "7890000056786", "G02-L1", "2")));

            // A recount (Coleta 2) in inventory 722 (seed.sql) is listed at its count number.
            string[] recontagem = ContaLote("LOJB722", "12343", "5", "7890000012348", "G72-L1", "1");
            // Index 1 moves the count to inventory 722, and index 17 sets Coleta to 2.
            recontagem[1] = "722"; recontagem[17] = "2";
            Host.Run(Lojb, "atualizaInventario", recontagem);
            XElement recontado = Rows(Lojb, "ListaProdutos", "NumInv", "722", "SystemUser", "LOJB722", "Store", "1015").Single();
            Assert.Equal(5m, Num(recontado, "INV_QTDEUN"));
            Assert.Equal("2", recontado.Element("ITV_CONTAGEM").Value);
        }

        [Fact]
        public void CloseOfALotThenCountAgain()
        {
            // Order matters in this test: count, read back, close, then scan the item again. Only
            // the rescan after FechaInventario brings the item back for counting.
            Host.Run(Lojb, "atualizaInventario", ContaLote("LOJB3", "12343", "3", "7890000012348", "G03-L1", "3"));
            string[] detalhe = { "NumInv", "705", "NumLote", "3", "CodItem", "12343", "SystemUser", "LOJB3", "Store", "1015", "localizacao", "G03-L1" };
            Assert.Equal(3m, Num(Rows(Lojb, "ListaDetalhesProduto", detalhe).Single(), "INV_QTDEUN"));
            // Before the close, lot 3 has no location left to count.
            Assert.Empty(Rows(Lojb, "ProximoEndereco", "NumInv", "705", "NumLote", "3", "SystemUser", "LOJB3", "Store", "1015"));

            Host.Run(Lojb, "FechaInventario", "NumInv", "705", "Store", "1015", "SystemUser", "LOJB3");
            // An unknown inventory on close gives a message without accents.
            Assert.Contains("Inventario nao cadastrado", Host.Fault(Lojb, "FechaInventario", "NumInv", "799", "Store", "1015", "SystemUser", "LOJB3"));
            // A closed item scanned again: its count is cleared (proc_zera_lancamento_anterior) and the product details come back.
            XElement again = Rows(Lojb, "ListaDetalhesProduto", detalhe).Single();
            // GET_ESTOQUE shows the full product details are answered again, and the location
            // comes back in ProximoEndereco.
            Assert.NotNull(again.Element("GET_ESTOQUE"));
            Assert.Equal("G03-L1", again.Element("itv_localizacao").Value);
            Assert.Equal("G03-L1", Rows(Lojb, "ProximoEndereco", "NumInv", "705", "NumLote", "3", "SystemUser", "LOJB3", "Store", "1015").Single().Element("loc_fisica").Value);
        }
    }
}

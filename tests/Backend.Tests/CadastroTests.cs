/*
 * Checks the product, address, packaging and translation services through Host against seeded
 * items, comparing reply fields and, for writes, the table columns that Host.Db reads back.
 * Item1404 gathers several columns of item 1404 into one space-separated string, so each packaging
 * test states a whole expected line. Every packaging write targets codProd 14044 and is checked
 * right after its own call, so the run order of those tests does not change what each one reads.
 */
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace Backend.Tests
{
    // wsProduto, wsConsultas, wsEmbalagem, wsTraducao: product, address and packaging master data (PC_CAD_PRODUTO,
    // PROC_CALCSTPR_CAMP, GRAVA_PALAVRA_TRAD; seed.sql: item 14010 with campaign 1401, item 14036 on street 14
    // of 1015 with pallet 140001, item 14044 whose packaging the tests rewrite).
    public class CadastroTests
    {
        static XElement[] Rows(string service, string method, params string[] fields)
        {
            return DatabaseTests.Rows(Host.Call(service, method, fields));
        }

        /// <summary>
        /// Joins the given columns of the matching AA3CITEM and AA1DITEM rows with single spaces;
        /// both filters use 1404.
        /// </summary>
        static string Item1404(string columns)
        {
            return Host.Db("SELECT CONCAT_WS(' ', " + columns + ") FROM AA3CITEM, AA1DITEM WHERE GIT_COD_ITEM = 1404 AND DET_COD_ITEM = 1404");
        }

        [Fact]
        public void ProductDetailsWithTheCampaignPrice()
        {
            // detProdutos finds the item by EAN 7890000014014 at store 1015. PRECO_NOR and
            // PRECO_PROMO hold the normal and campaign prices, parsed with the invariant culture
            // because the reply uses a dot.
            XElement row = Rows("wsProduto", "detProdutos", "codigo", "7890000014014", "filial", "1015").Single();
            Assert.Equal("14010", row.Element("COD_ITEM").Value);
            Assert.Equal(21.9m, decimal.Parse(row.Element("PRECO_NOR").Value, CultureInfo.InvariantCulture));
            Assert.Equal(19.9m, decimal.Parse(row.Element("PRECO_PROMO").Value, CultureInfo.InvariantCulture));
            // StartsWith compares only the start of DTINI, so any time suffix in the reply doesn't
            // matter.
            Assert.StartsWith("2025-01-01", row.Element("DTINI").Value);
            Assert.Contains("Item não cadastrado", Host.Fault("wsProduto", "detProdutos", "codigo", "99999", "filial", "1015"));
        }

        [Fact]
        public void LastEntryAtTheStoreAndStockOfTheDeposit()
        {
            XElement row = Rows("wsProduto", "RetornaUltEntEstqCD", "pItem", "14010", "pStore", "3018").Single();
            // The expected values are ULT_ENT and then ESTQ_CD, in the order the names are passed.
            Assert.Equal(new[] { "1251201", "200.000" }, ComprasTests.Fields(row, "ULT_ENT", "ESTQ_CD"));
            // An item that never entered the store (seed.sql): no last entry there, the deposit's stock.
            XElement never = Rows("wsProduto", "RetornaUltEntEstqCD", "pItem", "21610", "pStore", "3018").Single();
            // The element is absent, not empty, so Assert.Null checks for the missing entry.
            Assert.Null(never.Element("ULT_ENT"));
            Assert.Equal("30.000", never.Element("ESTQ_CD").Value);
            // An unknown item gives no row at all: the result element carries nil="true" in the
            // XML Schema instance namespace.
            Assert.Equal("true", (string)Host.Call("wsProduto", "RetornaUltEntEstqCD", "pItem", "99999", "pStore", "3018")
                .Attribute(XName.Get("nil", "http://www.w3.org/2001/XMLSchema-instance")));
        }

        [Fact]
        public void ProductCodeAndStorageZone()
        {
            // GetProduct accepts either an EAN or the internal code, and answers 0 for an unknown
            // item.
            Assert.Equal("14010", Host.Call("wsProduto", "GetProduct", "CodItem", "7890000014014").Value);
            Assert.Equal("14010", Host.Call("wsProduto", "GetProduct", "CodItem", "14010").Value);
            Assert.Equal("0", Host.Call("wsProduto", "GetProduct", "CodItem", "99999").Value);
            XElement zone = Rows("wsProduto", "ZonaArmazenagem", "Store", "1015", "CodItem", "14036").Single();
            Assert.Equal(new[] { "14", "ZONA LATICINIOS" }, ComprasTests.Fields(zone, "ZONA", "Nome_Zona"));
            // An item with no zone faults, and the test pins that fault text.
            Assert.Contains("no row at position 0", Host.Fault("wsProduto", "ZonaArmazenagem", "Store", "1015", "CodItem", "99999"));
        }

        [Fact]
        public void PalletAndTheAddressesOfAProduct()
        {
            XElement pallet = Rows("wsConsultas", "Select_Pallet", "Store", "1015", "Pallet", "140001", "SystemUser", "OPERADOR1").Single();
            // The pallet row joins its storage address, the product, its unit quantity and its
            // picking address.
            Assert.Equal(new[] { "1.014.001.02-1", "14036", "120.000", "1.014.001.01-1", "ZONA LATICINIOS" },
                ComprasTests.Fields(pallet, "endereco", "codprod", "qtdund", "endpick", "nome_zona"));
            Assert.Empty(Rows("wsConsultas", "Select_Pallet", "Store", "1015", "Pallet", "999999", "SystemUser", "OPERADOR1"));
            // Assert.Equal on sequences compares order, so the picking address with 2 packs must
            // come before the storage address with 10.
            Assert.Equal(new[] { "1.014.001.01-1 2.00", "1.014.001.02-1 10.00" }, Rows("wsConsultas", "Select_EndProd", "Store", "1015",
                "CodProd", "14036").Select(r => r.Element("endereco").Value + " " + r.Element("qtdemb").Value));
        }

        [Fact]
        public void ProductDetailsAtAnAddress()
        {
            XElement row = Rows("wsConsultas", "Select_DetProd", "Store", "1015", "CodProd", "14036", "Endereco", "1.014.001.02-1").Single();
            // The same product at its storage address gives the supplier's pack code, both
            // addresses, supplier 1406 and note 1401.
            Assert.Equal(new[] { "CX00012", "1.014.001.01-1", "1.014.001.02-1", "1406", "FORNECEDOR COMPRAS SA", "1401" },
                ComprasTests.Fields(row, "embfor", "ender_picking", "endereco", "fornecedor", "nomefor", "nota"));
        }

        [Fact]
        public void MovesIntoAndOutOfAnAddress()
        {
            // The picking address awaits 24 units put away and 12 replenished from the storage address.
            XElement[] picking = Rows("wsConsultas", "Movimentacoes", "Store", "1015", "Endereco", "1.014.001.01-1");
            // Each address gives four rows in a fixed order. The picking address has 24 and 12 in
            // the first two; the storage address has 12 in the fourth, matching the 12 units
            // replenished from it.
            Assert.Equal(new[] { "24.000", "12.000", "0", "0" }, picking.Select(t => t.Element("Qtde").Value));
            XElement[] storage = Rows("wsConsultas", "Movimentacoes", "Store", "1015", "Endereco", "1.014.001.02-1");
            Assert.Equal(new[] { "0", "0", "0", "12.000" }, storage.Select(t => t.Element("Qtde").Value));
        }

        [Fact]
        public void LotControlAndTheLotsAtAnAddress()
        {
            // The answer is 1 for 14036, whose lots are listed next, and 0 for 14010.
            Assert.Equal("1", Host.Call("wsConsultas", "Controle_Lote", "CodItem", "14036").Value);
            Assert.Equal("0", Host.Call("wsConsultas", "Controle_Lote", "CodItem", "14010").Value);
            // Two lots sit at the storage address, in the order L1403A then L1403B.
            Assert.Equal(new[] { "L1403A 80.000", "L1403B 40.000" }, Rows("wsConsultas", "ConsultaLotes", "Store", "1015", "CodItem", "14036",
                "Endereco", "1.014.001.02-1").Select(r => r.Element("ELT_LOTE").Value + " " + r.Element("ELT_QUANTIDADE").Value));
        }

        [Fact]
        public void PackagingByEanAndTypeAndDun14Checks()
        {
            XElement row = Rows("wsEmbalagem", "valida_ean", "lote", "7890000014014").Single();
            // Here the EAN resolves to item code 1401, not the 14010 that detProdutos gave, with a
            // supplier pack of FD 10.
            Assert.Equal(new[] { "1401", "FD", "10" }, ComprasTests.Fields(row, "GIT_COD_ITEM", "git_tpo_emb_for", "git_emb_for"));
            Assert.Empty(Rows("wsEmbalagem", "valida_ean", "lote", "7890000099999"));

            // Type CX with DUN-14 17890000014011 is accepted. Each fault below changes one thing:
            // an unknown type, a code already registered (the EAN above), and a DUN-14 that
            // differs from the accepted one only in its last digit.
            Host.Run("wsEmbalagem", "valida_tipo_emb", "tipo", "CX", "dun14", "17890000014011");
            Assert.Contains("Tipo de embalagem não cadastrada", Host.Fault("wsEmbalagem", "valida_tipo_emb", "tipo", "ZZ", "dun14", "0"));
            Assert.Contains("Código DUN14 já cadastrado", Host.Fault("wsEmbalagem", "valida_tipo_emb", "tipo", "CX", "dun14", "7890000014014"));
            Assert.Contains("Número de Dun14 inválido", Host.Fault("wsEmbalagem", "valida_tipo_emb", "tipo", "CX", "dun14", "17890000014012"));
        }

        [Fact]
        public void SupplierPackagingWithItsDun14()
        {
            // Writes the supplier pack of 14044. The read-back on item 1404 shows the weight and
            // dimensions with three decimals, and the supplier DUN-14 stored as an EAN of type D.
            Host.Run("wsEmbalagem", "grava_Fornec_emb", "SystemUser", "OPERADOR1", "codProd", "14044", "Dun14", "17890000014042",
                "tipo_emb_for", "CX", "tipo_emb_tra", "FD", "tipo_emb_vnd", "UN", "qtd_emb_for", "12", "qtd_emb_tra", "24",
                "qtd_emb_vnd", "1", "peso_for", "6.5", "altura_for", "20", "largura_for", "30", "comprimento_for", "40");
            Assert.Equal("17890000014042 CX 12 FD 24 6.500 20.000 30.000 40.000", Item1404("GIT_EAN_EMB_FOR, GIT_TPO_EMB_FOR, " +
                "GIT_EMB_FOR, GIT_TPO_EMB_TRANSF, GIT_EMB_TRANSF, GIT_PESO, GIT_ALTURA_EMB, GIT_LARGURA_EMB, GIT_COMPRIMENTO_EMB"));
            Assert.Equal("D", Host.Db("SELECT EAN_TIPO_EAN FROM AA3CCEAN WHERE EAN_COD_EAN = 17890000014042 AND EAN_COD_PRO_ALT = 14044"));

            // A new supplier pack FD 24 of item 22926 (FD 6, seed.sql): its new DUN-14 row carries the new pack.
            Host.Run("wsEmbalagem", "grava_Fornec_emb", "SystemUser", "OPERADOR1", "codProd", "22926", "Dun14", "17890000022924",
                "tipo_emb_for", "FD", "tipo_emb_tra", "FD", "tipo_emb_vnd", "UN", "qtd_emb_for", "24", "qtd_emb_tra", "24",
                "qtd_emb_vnd", "1", "peso_for", "5", "altura_for", "20", "largura_for", "30", "comprimento_for", "40");
            // EAN_EMB_VENDA of the new code holds 24, the quantity of the new pack.
            Assert.Equal("24", Host.Db("SELECT EAN_EMB_VENDA FROM AA3CCEAN WHERE EAN_COD_EAN = 17890000022924 AND EAN_COD_PRO_ALT = 22926"));
        }

        [Fact]
        public void TransferPackaging()
        {
            Host.Run("wsEmbalagem", "grava_Transf_emb", "SystemUser", "OPERADOR1", "codProd", "14044", "Dun14", "27890000014049",
                "tipo_emb_for", "CX", "tipo_emb_tra", "FD", "tipo_emb_vnd", "UN", "qtd_emb_for", "12", "qtd_emb_tra", "48",
                "qtd_emb_vnd", "1", "peso_tra", "13.25", "altura_tra", "25", "largura_tra", "35", "comprimento_tra", "45");
            // The transfer DUN-14 is read back from GIT_EAN_EMB_FOR, the same column the supplier
            // write fills.
            Assert.Equal("27890000014049 FD 48 13.250 25.000 35.000 45.000", Item1404("GIT_EAN_EMB_FOR, GIT_TPO_EMB_TRANSF, " +
                "GIT_EMB_TRANSF, GIT_PESO_TRF, GIT_ALTURA_EMB_TRF, GIT_LARGURA_EMB_TRF, GIT_COMPR_EMB_TRF"));
        }

        [Fact]
        public void SalesPackaging()
        {
            Host.Run("wsEmbalagem", "grava_venda_emb", "SystemUser", "OPERADOR1", "codProd", "14044", "tipo_emb_for", "CX",
                "tipo_emb_tra", "FD", "tipo_emb_vnd", "UN", "qtd_emb_for", "12", "qtd_emb_tra", "48", "qtd_emb_vnd", "2",
                "peso_vnd", "0.5", "altura_vnd", "10", "largura_vnd", "5", "comprimento_vnd", "15");
            // Only the sales type, the quantity 2 and the sales weight and dimensions are checked.
            Assert.Equal("UN 2 0.500 10.000 5.000 15.000", Item1404("GIT_TPO_EMB_VENDA, GIT_EMB_VENDA, GIT_PESO_VND, " +
                "GIT_ALTURA_EMB_VND, GIT_LARGURA_EMB_VND, GIT_COMPR_EMB_VND"));
        }

        [Fact]
        public void PalletOfTheProduct()
        {
            string[] pallet = { "SystemUser", "OPERADOR1", "Cod_prod", "14044", "qtd_base", "10", "qtd_altura", "5", "empil_max", "4",
                "tipo_Pallet", "1", "tipo_End", "2", "normatizacao", "N14" };
            Host.Run("wsEmbalagem", "grava_Pallet", pallet);
            // empil_max 4 lands in both GIT_EMPIL_MAX and DET_EMPIL_MAX. Index 3 then swaps in an
            // unknown product, which faults.
            Assert.Equal("10 5.000 4 1 2 N14 4", Item1404("GIT_BASE_PALLET, GIT_ALTURA_PALLET, GIT_EMPIL_MAX, GIT_TIPO_PALLET, " +
                "GIT_TIPO_END, DET_NORMATIZACAO, DET_EMPIL_MAX"));
            pallet[3] = "99999";
            Assert.Contains("Produto nao cadastrado", Host.Fault("wsEmbalagem", "grava_Pallet", pallet));
        }

        [Fact]
        public void WordToTranslateIsRecordedOnce()
        {
            Host.Run("wsTraducao", "Grava_palavra", "palavra", "ENDERECO");
            Host.Run("wsTraducao", "Grava_palavra", "palavra", "ENDERECO");
            // Two identical calls leave a single row for the word.
            Assert.Equal("1", Host.Db("SELECT COUNT(*) FROM AG5TRADU WHERE TRA_PALAVRA = 'ENDERECO'"));
        }
    }
}

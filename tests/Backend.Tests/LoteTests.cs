/*
 * Tests the receiving-batch service over HTTP. A test opens a batch with NewBatch, adds lines with
 * Item and reads the state back through wsLote's own query methods. Each batch number comes fresh
 * from geraLote, so tests do not share a batch. Answers are compared by position in their arrays,
 * so a change in the order of values a method returns breaks these checks.
 */
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace Backend.Tests
{
    // wsLote: store receiving batch of supplier 500-2 with item 6101-8 (PC_RCP_RF_LOTE; seed.sql).
    public class LoteTests
    {

        /// <summary>
        /// Opens a batch in two steps: geraLote hands out a number, then grava_Lote ties it to
        /// supplier 5002, invoice 123 and the user.
        /// </summary>
        static string NewBatch()
        {
            string lote = Host.Call("wsLote", "geraLote").Value;
            Host.Run("wsLote", "grava_Lote", "lote", lote, "cod_for", "5002", "fatura", "123", "SystemUser", "OPERADOR1");
            return lote;
        }

        /// <summary>
        /// Posts one line of item 61018 with cost 4.5, boxes of 20 and validity in yyyy-MM-dd form.
        /// Only the quantity varies.
        /// </summary>
        static void Item(string lote, string quantidade)
        {
            Host.Run("wsLote", "grava_item", "usuario", "OPERADOR1", "lote", lote, "fornecedor", "5002", "cod_produto", "61018",
                "ean", "7890000061018", "custo", "4.5", "desconto", "0", "tip_produto", "0", "quantidade", quantidade,
                "validade", "2026-12-31", "descricao", "OLEO", "qtde_embalagem", "20");
        }

        [Fact]
        public void BatchIsOpenedFilledAndClosed()
        {
            string lote = NewBatch();
            // Two calls to geraLote in a row must not return the same number.
            Assert.NotEqual(lote, Host.Call("wsLote", "geraLote").Value);
            // While the batch is open, lote_Fechado answers a flag 1 and the supplier. Once
            // closed, or for an unknown batch, both values come back empty.
            Assert.Equal(new[] { "1", "5002" }, Host.Values(Host.Call("wsLote", "lote_Fechado", "lote", lote)));

            // Before any line is written the status is I. Take(4) and Skip(7) leave indices 4 to 6
            // unchecked.
            string[] novo = Host.Values(Host.Call("wsLote", "valida_Produto", "Cod_ean", "7890000061018", "lote", lote, "forn", "5002", "Store", "1015"));
            Assert.Equal(new[] { "I", "OLEO DE SOJA 900ML", "0", "4.5" }, novo.Take(4));
            Assert.Equal(new[] { "61018", "0", "7890000061018", "CX", "20" }, novo.Skip(7));

            Item(lote, "10");
            XElement row = DatabaseTests.Rows(Host.Call("wsLote", "ListaProdutos", "lote", lote)).Single();
            Assert.Equal("61018", row.Element("COD_PRODUTO").Value);
            Assert.Equal(10m, decimal.Parse(row.Element("RIT_QTD_REC").Value, System.Globalization.CultureInfo.InvariantCulture));
            // The date posted as 2026-12-31 reads back as dd/MM/yy here, but as dd/MM/yyyy from
            // valida_Produto below.
            Assert.Equal("31/12/26", row.Element("RIT_DT_VALID").Value);
            // Looked up by code 61018 instead of the EAN, the product now shows status A, the
            // received 10 at index 2 and the validity at index 6.
            string[] gravado = Host.Values(Host.Call("wsLote", "valida_Produto", "Cod_ean", "61018", "lote", lote, "forn", "5002", "Store", "1015"));
            Assert.Equal(new[] { "A", "10", "31/12/2026" }, new[] { gravado[0], gravado[2], gravado[6] });

            Host.Run("wsLote", "fechaLote", "lote", lote);
            Assert.Equal(new[] { "", "" }, Host.Values(Host.Call("wsLote", "lote_Fechado", "lote", lote)));
            // After fechaLote, each write method shown refuses the batch with the same message.
            Assert.Contains("Lote ja fechado", Host.Fault("wsLote", "fechaLote", "lote", lote));
            Assert.Contains("Lote ja fechado", Host.Fault("wsLote", "grava_Lote", "lote", lote, "cod_for", "5002", "fatura", "123", "SystemUser", "OPERADOR1"));
            Assert.Contains("Lote ja fechado", Host.Fault("wsLote", "grava_item", "usuario", "OPERADOR1", "lote", lote, "fornecedor", "5002",
                "cod_produto", "61018", "ean", "7890000061018", "custo", "4.5", "desconto", "0", "tip_produto", "0", "quantidade", "1",
                "validade", "2026-12-31", "descricao", "OLEO", "qtde_embalagem", "20"));
        }

        [Fact]
        public void UnknownBatchAndUnknownEan()
        {
            // In lote_Fechado an unknown batch reads like a closed one. Only valida_Produto tells
            // them apart, with a fault.
            Assert.Equal(new[] { "", "" }, Host.Values(Host.Call("wsLote", "lote_Fechado", "lote", "999999")));
            Assert.Contains("Lote invalido", Host.Fault("wsLote", "valida_Produto", "Cod_ean", "7890000061018", "lote", "999999", "forn", "5002", "Store", "1015"));
            // The unknown EAN is checked against a real batch, so the fault concerns the product
            // and not the batch.
            Assert.Contains("Produto nao cadastrado", Host.Fault("wsLote", "valida_Produto", "Cod_ean", "7890000099999", "lote", NewBatch(), "forn", "5002", "Store", "1015"));
        }

        [Fact]
        public void DamageOfAReceivedProduct()
        {
            string lote = NewBatch();
            Item(lote, "2");
            // Damage form: index 11 is the quantity, changed below. The product here is 6101,
            // while the item line used 61018.
            string[] avaria = { "data_lote", "1250301", "lote", lote, "fornecedor", "5002", "cod_produto", "6101", "ean", "7890000061018", "quantidade", "5", "flag", "2", "Descr", "AMASSADO" };
            // The damage quantity is compared as text, 0 before and 5.000 after, so its formatting
            // is part of the check.
            Assert.Equal("0", DatabaseTests.Rows(Host.Call("wsLote", "VerificaProdutosAvaria", "lote", lote, "ean", "7890000061018", "Store", "1015")).Single().Element("vav_qtd_ava").Value);
            Host.Run("wsLote", "registraAvaria", avaria);
            Assert.Equal("5.000", DatabaseTests.Rows(Host.Call("wsLote", "VerificaProdutosAvaria", "lote", lote, "ean", "7890000061018", "Store", "1015")).Single().Element("vav_qtd_ava").Value);

            avaria[11] = "36"; // 5 + 36 > 2 boxes of 20
            Assert.Contains("Total Avaria maior que a quantidade recebida", Host.Fault("wsLote", "registraAvaria", avaria));
            // An EAN that was not received in this batch faults, as opposed to answering a zero
            // row.
            Assert.Contains("Produto nao encontrado no lote", Host.Fault("wsLote", "VerificaProdutosAvaria", "lote", lote, "ean", "7890000062015", "Store", "1015"));
        }
    }
}

/*
 * Drives the wsAuditoria service through Host on seeded audits, checking its answers, its fault
 * messages and, through Host.Db, the rows it writes. Calls take alternating field names and
 * values, built by Audit and Capture around store 1015 and lot 1. Writes touch only audits 7302
 * and 7303, so reads of 7301 see its seed rows in any run order.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Xml.Linq;
using Xunit;

namespace Backend.Tests
{
    // wsAuditoria: the address audit (PC_SOLRITRA_RF_AUD) and the stock localisation list, on its seed rows (seed.sql)
    // (stubs/oracle/seed.sql: audits 7301-7303 over addresses 1.073.001.01-1 / 02-1, items 7301-7303, section 73).
    public class AuditoriaTests
    {
        const string Ws = "wsAuditoria";

        /// <summary>
        /// The user defaults to OPERADOR1, which the capture test later finds in AUDD_USUARIO.
        /// </summary>
        static string[] Audit(string audit, string user = "OPERADOR1")
        {
            return new[] { "NumAuditoria", audit, "Store", "1015", "Lote", "1", "SystemUser", user };
        }

        /// <summary>
        /// Address, lot, pallet and type stay fixed, so callers vary only the sequence, product and
        /// unit quantity.
        /// </summary>
        static string[] Capture(string audit, string seq, string prod, string qtduni)
        {
            return Audit(audit).Concat(new[] { "Seq", seq, "Prod", prod, "Pallet", "0", "qtdemb", "1", "qtduni", qtduni,
                "validade", "1261231", "endereco", "1.073.001.01-1", "tipo", "E", "Lote_Frabricacao", "L7301A" }).ToArray();
        }

        [Fact]
        public void OpenAuditGivesItsDescription()
        {
            Assert.Equal("AUDITORIA RUA 73", Host.Call(Ws, "validaAuditoria", "Store", "1015", "NumAuditoria", "7301").Value);
            Assert.Contains("Número inválido de Auditoria", Host.Fault(Ws, "validaAuditoria", "Store", "1015", "NumAuditoria", "9999"));
        }

        [Fact]
        public void NextAddressIsTheFirstPendingOneWithWhatItHolds()
        {
            // sequence, type, reserved product, galpao, rua, predio, nivel, apto, lot, stocked product, address type, zone, occupied, random
            Assert.Equal(new[] { "1", "E", "73016", "1", "73", "1", "1", "1", "L7301A", "73016", "1", "1", "1", "N" },
                Host.Values(Host.Call(Ws, "ProxEndereco", Audit("7301"))));
            Assert.Contains("Auditoria 9999 inexistente ou finalizada", Host.Fault(Ws, "ProxEndereco", Audit("9999")));
        }

        [Fact]
        public void RandomAddressCheckAddsTheAddressFlagsToTheProduct()
        {
            // Single() also asserts that exactly one row comes back; the booleans arrive as the
            // text false.
            XElement row = DatabaseTests.Rows(Host.Call(Ws, "validaEndAleatorio", Audit("7301").Concat(new[] { "CodItem", "73016" }).ToArray())).Single();
            Assert.Equal("73016", row.Element("COD_ITEM").Value);
            Assert.Equal("1", row.Element("zona").Value);
            Assert.Equal("false", row.Element("livre").Value);
            Assert.Equal("false", row.Element("aleatorio").Value);
            // An audit that ProxEndereco refuses gives its message, not an index error.
            Assert.Contains("Auditoria 9999 inexistente ou finalizada",
                Host.Fault(Ws, "validaEndAleatorio", Audit("9999").Concat(new[] { "CodItem", "73016" }).ToArray()));
        }

        [Fact]
        public void CaptureRecordsTheCountAndMovesToTheNextAddress()
        {
            // Counts 29.5 units at sequence 1 of audit 7302. The read-back shows the quantity with
            // three decimals (29.500) and the product stored as 7301, though 73016 was sent.
            Host.Run(Ws, "Grava_Auditoria", Capture("7302", "1", "73016", "29.5"));
            Assert.Equal("1|7301|29.500|L7301A|OPERADOR1|73|11", Host.Db("SELECT AUDD_STATUS || '|' || AUDD_PRODUTO || '|' || AUDD_QTD_UN || '|' ||"
                + " AUDD_COD_LOTE || '|' || AUDD_USUARIO || '|' || AUDD_RUA_DST || '|' || AUDD_APT_DST FROM AG3AUDID WHERE AUDD_CODIGO = 7302 AND AUDD_SEQUENCIA = 1"));
            // With sequence 1 counted, the next pending address of the same audit is sequence 2.
            Assert.Equal("2", Host.Values(Host.Call(Ws, "ProxEndereco", Audit("7302")))[0]);

            Assert.Contains("Sequência 9 não pertence à auditoria", Host.Fault(Ws, "Grava_Auditoria", Capture("7302", "9", "73016", "1")));
            Assert.Contains("Produto 9999 não cadastrado", Host.Fault(Ws, "Grava_Auditoria", Capture("7302", "2", "99990", "1")));
        }

        [Fact]
        public void FinishingClosesTheAuditOnceEveryAddressIsCounted()
        {
            // Audit 7303 has one uncounted address, so finishing first fails. Counting it with
            // product 0 and quantity 0 is enough to let Finaliza_Auditoria succeed.
            Assert.Contains("Existem 1 endereços não auditados", Host.Fault(Ws, "Finaliza_Auditoria", Audit("7303")));
            Host.Run(Ws, "Grava_Auditoria", Capture("7303", "1", "0", "0"));
            Host.Run(Ws, "Finaliza_Auditoria", Audit("7303"));
            // The header status then reads 7, and validaAuditoria refuses the audit just as it
            // refuses an unknown number.
            Assert.Equal("7", Host.Db("SELECT AUDC_STATUS FROM AG3AUDIC WHERE AUDC_CODIGO = 7303"));
            Assert.Contains("Número inválido de Auditoria", Host.Fault(Ws, "validaAuditoria", "Store", "1015", "NumAuditoria", "7303"));
        }

        [Fact]
        public void ProductDetailAndLots()
        {
            // Asked for 7301, detProduto answers with 73016 as its first value.
            Assert.Equal(new[] { "73016", "MACA GALA KG", "CX18", "500" }, Host.Values(Host.Call(Ws, "detProduto", "CodItem", "7301")));
            Assert.Contains("Produto Inválido", Host.Fault(Ws, "detProduto", "CodItem", "9999"));

            Assert.Equal("1", Host.Call(Ws, "Controle_Lote", "CodItem", "73016").Value);
            Assert.Equal("0", Host.Call(Ws, "Controle_Lote", "CodItem", "73024").Value);

            // The seeded lot L7301A passes for 73016; lot XX faults, and the message names the
            // lot.
            Host.Run(Ws, "valida_lote", "Store", "1015", "fabricante", "0", "produto", "73016", "lote", "L7301A");
            Assert.Contains("Lote XX inválido para o produto", Host.Fault(Ws, "valida_lote", "Store", "1015", "fabricante", "0", "produto", "73016", "lote", "XX"));
        }

        [Fact]
        public void AuditFileParameterOfTheStore()
        {
            // The answer depends on the store: 1015 gives S, 9990 gives N.
            Assert.Equal("S", Host.Values(Host.Call(Ws, "Parametros", "SystemUser", "OPERADOR1", "Store", "1015")).Single());
            Assert.Equal("N", Host.Values(Host.Call(Ws, "Parametros", "SystemUser", "OPERADOR1", "Store", "9990")).Single());
        }

        [Fact]
        public void StockLocalisationListOfTodayBySection()
        {
            // With pCheckNaoLocalizado false, only pending items come back: 7301 has status PEND
            // and 7302 is left out. With true, 7302 appears with status N.
            XElement[] pending = DatabaseTests.Rows(Host.Call(Ws, "ListaProdutosEstoque", "pLoja", "1015", "pCodigoSecao", "73", "pCheckNaoLocalizado", "false"));
            Assert.Equal("PEND", pending.Single(r => r.Element("Codigo").Value == "7301").Element("Status").Value);
            Assert.DoesNotContain(pending, r => r.Element("Codigo").Value == "7302");

            XElement[] all = DatabaseTests.Rows(Host.Call(Ws, "ListaProdutosEstoque", "pLoja", "1015", "pCodigoSecao", "73", "pCheckNaoLocalizado", "true"));
            Assert.Equal("N", all.Single(r => r.Element("Codigo").Value == "7302").Element("Status").Value);
        }

        [Fact]
        public void StockLocalisationItem()
        {
            XElement row = DatabaseTests.Rows(Host.Call(Ws, "CarregaProdutosEstoque", "pCodigoItem", "7301", "pLoja", "1015")).Single();
            Assert.Equal("MACA GALA KG", row.Element("DESCRICAO").Value);
            // Numbers are parsed with the invariant culture because the reply uses a dot as its
            // decimal separator, whatever the machine's culture.
            Assert.Equal(8.99m, decimal.Parse(row.Element("PRECO").Value, CultureInfo.InvariantCulture));
            Assert.Equal(30m, decimal.Parse(row.Element("ESTOQUE").Value, CultureInfo.InvariantCulture));
            Assert.Empty(DatabaseTests.Rows(Host.Call(Ws, "CarregaProdutosEstoque", "pCodigoItem", "9999", "pLoja", "1015")));
        }

        [Fact]
        public void BarcodeGivesTheInternalCode()
        {
            Assert.Equal("7301", DatabaseTests.Rows(Host.Call(Ws, "ValidaCodigoBarra", "pCodigoItem", "7890000073011")).Single().Element("CODIGO_INTERNO").Value);
            // a scale label: 2 + item code + weight/price
            Assert.Equal("7890000073011", DatabaseTests.Rows(Host.Call(Ws, "ValidaCodigoBarra", "pCodigoItem", "2730100012345")).Single().Element("EAN").Value);
            // The scale label resolves to 7890000073011 through 7301, the digits after its leading
            // 2. An EAN without an item returns no rows.
            Assert.Empty(DatabaseTests.Rows(Host.Call(Ws, "ValidaCodigoBarra", "pCodigoItem", "7890000099990")));
        }

        [Fact]
        public void LocalisationIsStored()
        {
            // The update returns the text true. The check reads the row under AUDPR_FILIAL 101 for
            // the call's store 1015.
            Assert.Equal("true", Host.Call(Ws, "AtualizaLocalizacao", "pCodigoItem", "7303", "pLocaliacao", "S", "pLoja", "1015").Value);
            Assert.Equal("S", Host.Db("SELECT AUDPR_LOCALIZADO FROM AG1AUDPR WHERE AUDPR_COD_ITEM = 7303 AND AUDPR_FILIAL = 101"));
        }

        [Fact]
        public void SectionName()
        {
            // An unknown section code yields an empty string rather than a fault.
            Assert.Equal("HORTIFRUTI", Host.Call(Ws, "BuscaNomeSecao", "pCodigoItem", "73").Value);
            Assert.Equal("", Host.Call(Ws, "BuscaNomeSecao", "pCodigoItem", "987").Value);
        }
    }
}

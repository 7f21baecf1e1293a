/*
 * Exercises the wsDevolucao customer-return service end to end against the seed rows. It covers
 * lookups of representatives, customers, reasons and prices, turning a receipt into a return and
 * releasing it, validating a product against a receipt, and adding, changing and removing items
 * before cancelling a return. Dev and Item build the name/value arguments most calls share. Totals
 * reads a return's quantity and value directly from DEV_CLI_CP, so the service's bookkeeping is
 * checked against the table. SelecionarCupom or GravaItem creates each return, and the number it
 * answers is passed to every later call in that fact.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Xml.Linq;
using Xunit;

namespace Backend.Tests
{
    // wsDevolucao: customer returns at the store (PC_SOLRITRA_RF_DEVCLI) on the seed rows (stubs/oracle/seed.sql:
    // receipts 1301 and 1302 of store 101 on 1250310 at PDV 3, items 1301-1303 of line L13, reason 131).
    public class DevolucaoTests
    {
        const string Ws = "wsDevolucao";

        /// <summary>
        /// Calls a method of this service and turns its DataSet answer into rows.
        /// </summary>
        static XElement[] Rows(string method, params string[] fields) { return DatabaseTests.Rows(Host.Call(Ws, method, fields)); }
        /// <summary>
        /// Store, user and return number come first, and any further name/value pairs are appended
        /// after them.
        /// </summary>
        static string[] Dev(string dev, params string[] more) { return new[] { "Store", "1015", "SystemUser", "OPERADOR1", "CodDev", dev }.Concat(more).ToArray(); }
        /// <summary>
        /// Reads the quantity and value, joined by '|', of the return row with CD_LOJ_EMTT 101. dev
        /// is concatenated into the SQL text, so it must be the numeric string the service
        /// answered.
        /// </summary>
        static string Totals(string dev) { return Host.Db("SELECT QTDE_DEV || '|' || VLR_TTL_DEV FROM DEV_CLI_CP WHERE CD_LOJ_EMTT = 101 AND NR_SEQ_DEV = " + dev); }

        static string[] Item(string op, string dev, string prod, string qtde, string preco)
        {
            return Dev(dev, "Operacao", op, "CpfCnpj", "98765432100", "caixa", "0", "cupom", "0", "dtVenda", "0", "prod", prod, "qtde", qtde,
                "preco", preco, "preco_conc", "0", "natFiscal", "5", "motivo", "131", "obs", "EMBALAGEM VIOLADA");
        }

        [Fact]
        public void LookupsAnswerFromTheTables()
        {
            Assert.Equal("CARLOS VENDEDOR", Rows("SelecionarRepresentante", "Store", "1015", "CodigoRE", "130").Single().Element("tip_nome_fantasia").Value);
            Assert.Equal("MARIA DEVOLUCAO SOUZA", Rows("SelecionarCLIENTE_VAREJO", "Store", "1015", "CpfCnpj", "98765432100").Single().Element("clv_razao_social").Value);
            Assert.Equal("98765432100", Rows("ConsultaCliente", "Store", "1015", "Nome", "MARIA DEV").Single().Element("clv_cgc_cpf").Value);
            // Reason 131 is listed under access key 0131, padded to four digits.
            Assert.Contains(Rows("SelecionarMotivos"), r => r.Element("TAB_ACESSO").Value == "0131" && r.Element("TAB_CONTEUDO").Value == "PRODUTO COM DEFEITO");
            Assert.Equal("true", Host.Call(Ws, "Obriga_Cpm_Caixa").Value);
            Host.Run(Ws, "ValidaParametros");
            // The unit price of product 13013 for reason 131 is 9.9, the same price as on the
            // receipt lines.
            Assert.Equal("9.9", Host.Call(Ws, "Preco_Unitario", "Store", "1015", "CodPro", "13013", "Motivo", "131").Value);
        }

        [Fact]
        public void ReceiptBecomesAReturnThatIsReleased()
        {
            // SelecionarCupom builds a return from receipt 1301 and answers its number, which
            // every later call in this fact uses.
            string dev = Host.Call(Ws, "SelecionarCupom", "Store", "1015", "SystemUser", "OPERADOR1", "Data", "1250310", "Caixa", "3",
                "Cupom", "1301", "CpfCnpj", "98765432100", "Motivo", "131").Value;
            // one row per item of the receipt (1301: 2 + 1 at 9.90, 1302: 1 at 5.50), with the return's totals
            XElement[] rows = Rows("SelecionarRegistros", "Store", "1015", "CodMov", dev);
            Assert.Equal(new[] { "13013|3.000|9.90", "13021|1.000|5.50" }, rows.Select(r => r.Element("cd_prod").Value + "|"
                + r.Element("qtde_dev").Value + "|" + r.Element("vlr_prc_unit").Value).OrderBy(s => s));
            // Each row carries the totals of the whole return, so reading them from the first row
            // is enough: 3 + 1 = 4 units, and 3 × 9.90 + 5.50 = 35.20.
            Assert.Equal("4.000|35.20", rows[0].Element("QtdeItens").Value + "|" + rows[0].Element("ValorTotal").Value);
            Assert.Equal("3.000", Rows("VerificaProdutoDevolucao", "CodDev", dev, "CodLoja", "101", "Cupom", "1301", "CodProd", "7890000013017")
                .Single().Element("QTDE").Value);

            // Removing 13021 leaves 3 units at 9.90, which is 29.70. Finalising then gives the
            // return a voucher number, checked only by its sign being 1.
            Host.Run(Ws, "ExcluirItem", Dev(dev, "CodProd", "13021"));
            Host.Run(Ws, "FinalizaDevolucao", Dev(dev));
            Assert.Equal("3.000|29.70|1", Totals(dev) + "|" + Host.Db("SELECT SIGN(NRO_VALECOMPRA) FROM DEV_CLI_CP WHERE CD_LOJ_EMTT = 101 AND NR_SEQ_DEV = " + dev));
            // The two receipt lines of item 1301 are marked S as returned, while item 1302,
            // removed from the return, stays N.
            Assert.Equal("1301S,1301S,1302N", Host.Db("SELECT GROUP_CONCAT(DET_COD_ITEM || DET_DEVOLUCAO ORDER BY DET_COD_ITEM) FROM DETCUPOM WHERE DET_NR_CUPOM = 1301"));
            // A released return can no longer be cancelled.
            Assert.Contains("já liberada", Host.Fault(Ws, "CancelaDevolucao", Dev(dev)));
        }

        [Fact]
        public void ProductMustBeOnTheReceipt()
        {
            // With Obriga_Cmp_Caixa true, the product must be on receipt 1302 of PDV 3: 13021 is
            // on it and 13030 is not.
            string[] cupom = { "Store", "1015", "CodDev", "0", "Obriga_Cmp_Caixa", "true", "Data", "1250310", "Caixa", "3", "Cupom", "1302" };
            Assert.Equal("13021", Rows("ValidaProduto", cupom.Concat(new[] { "CodPro", "13021" }).ToArray()).Single().Element("COD_ITEM").Value);
            Assert.Contains("Produto inexistente no cupom", Host.Fault(Ws, "ValidaProduto", cupom.Concat(new[] { "CodPro", "13030" }).ToArray()));
        }

        [Fact]
        public void ItemsAreAddedChangedRemovedAndTheReturnCancelled()
        {
            // CodDev 0 makes GravaItem start a new return and answer its number. Passing that
            // number adds the next item to the same return, which answers the same number again.
            string dev = Host.Call(Ws, "GravaItem", Item("I", "0", "13030", "1.5", "3")).Value;
            Assert.Equal(dev, Host.Call(Ws, "GravaItem", Item("I", dev, "13013", "1", "9.9")).Value);
            // Operation A changes 13030 to 2 units at 3, replacing the first 1.5. The totals
            // become 2 + 1 = 3 units and 6.00 + 9.90 = 15.90.
            Host.Call(Ws, "GravaItem", Item("A", dev, "13030", "2", "3"));
            Assert.Equal("3.000|15.90", Totals(dev));
            // Adding a product that is already in the return faults.
            Assert.Contains("já está na devolução", Host.Fault(Ws, "GravaItem", Item("I", dev, "13013", "1", "9.9")));

            Host.Run(Ws, "ExcluirItem", Dev(dev, "CodProd", "13013"));
            Assert.Equal("2.000|6.00", Totals(dev));
            // Cancelling deletes the return's item rows, and a second cancel then faults because
            // the return no longer exists.
            Host.Run(Ws, "CancelaDevolucao", Dev(dev));
            Assert.Equal("0", Host.Db("SELECT COUNT(*) FROM DEV_CLI_PROD WHERE CD_LOJ_EMTT = 101 AND NR_SEQ_DEV = " + dev));
            Assert.Contains("Devolução " + dev + " não encontrada", Host.Fault(Ws, "CancelaDevolucao", Dev(dev)));
        }

        [Fact]
        public void CustomerIsRegistered()
        {
            string[] cliente = { "Store", "1015", "SystemUser", "OPERADOR1", "CpfCnpj", "11144477735", "CEP", "13000000", "DDD", "19", "Telefone", "33334444" };
            // The name is stored in upper case, and the DDD and phone are stored as sent.
            Host.Run(Ws, "Cadastra_Cliente", cliente.Concat(new[] { "Nome", "Joao Novo Cliente" }).ToArray());
            Assert.Equal("JOAO NOVO CLIENTE|19|33334444", Host.Db("SELECT CLV_RAZAO_SOCIAL || '|' || CLV_DDD || '|' || CLV_TELEFONE FROM AA1CCVAR WHERE CLV_CGC_CPF = 11144477735"));
            Assert.Contains("Nome do cliente não informado", Host.Fault(Ws, "Cadastra_Cliente", cliente.Concat(new[] { "Nome", "" }).ToArray()));
        }
    }
}

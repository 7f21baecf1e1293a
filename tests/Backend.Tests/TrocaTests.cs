/*
 * Drives wsTroca through Host against the seed rows. It covers supplier lookup, reasons,
 * parameters, lot control and recipe stock, then an exchange posted by registraTroca, changed,
 * read back from AG3TTRDV and listed by EAN. Rows wraps a call whose reply is a row set. Troca
 * posts one exchange for user TROCA13 at store 1015 and expects HTTP 200. Codes go in with a
 * trailing check digit, as in supplier 6106 and item 13110, and come back without it where the
 * tables store them (610, 1311).
 */
using System;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Xml.Linq;
using Xunit;

namespace Backend.Tests
{
    // wsTroca: damaged-goods exchanges with suppliers (PROC_GRAVA_TROCA, PC_APR_FIS) on its seed rows (seed.sql)
    // (stubs/oracle/seed.sql: supplier 610-6 of items 1310 and 1311, reason 8131, recipe 1310-2 made of 2 x 1311-0).
    public class TrocaTests
    {
        const string Ws = "wsTroca";

        static XElement[] Rows(string method, params string[] fields) { return DatabaseTests.Rows(Host.Call(Ws, method, fields)); }

        static void Troca(string qtde, string operacao, string fornecedor)
        {
            Assert.Equal(HttpStatusCode.OK, Host.Post(Ws, "registraTroca", "pSystemUser", "TROCA13", "pStore", "1015", "pCodigoProduto", "13110", "pQuantidade", qtde,
                "pMotivo", "8131", "pObservacao", "CAIXA RASGADA", "pOperacao", operacao, "pFornecedor", fornecedor, "pLote", "L1311", "pDataValidade", "").StatusCode);
        }

        [Fact]
        public void SupplierIsFoundAndAnUnknownOneRefused()
        {
            Assert.Equal("DISTRIBUIDORA TROCA FACIL LTDA", Rows("detForn", "CodForn", "6106", "Store", "1015").Single().Element("RAZAO_SOCIAL").Value);
            // ListaForn_Dist finds the supplier by part of its name and answers the code without
            // its check digit, 610.
            Assert.Equal("610", Rows("ListaForn_Dist", "nome", "DISTRIBUIDORA TROCA", "CodProd", "13110").Single().Element("CODIGO").Value);
            Assert.Equal("true", Host.Call(Ws, "validaForn", "CodForn", "6106", "CodProd", "13110").Value);
            Assert.Equal("false", Host.Call(Ws, "validaForn", "CodForn", "9990", "CodProd", "13110").Value);
            // An unknown supplier gives no rows rather than a fault.
            Assert.Empty(Rows("detForn", "CodForn", "9990", "Store", "1015"));
        }

        [Fact]
        public void ReasonsParametersLotControlAndRecipe()
        {
            Assert.Contains(Rows("listaMotivos"), r => r.Element("cod_motivo").Value == "8131");
            Assert.Equal(new[] { "S", "STD", "N" }, Host.Call(Ws, "Parametros").Elements().Select(e => e.Value));
            Assert.Equal("1", Host.Call(Ws, "Controle_Lote", "CodItem", "13110").Value);
            Assert.Equal("3", Host.Call(Ws, "ConsultaTipoProduto", "cod_produto", "13102", "Store", "1015").Value);
            XElement comp = Rows("EstoqueReceita", "pCodigoInternoItem", "13102", "pCodigoLoja", "1015").Single();
            // Compared as text: one component, item 13110, used twice per recipe unit, with 40 in
            // stock, each value with three decimals.
            Assert.Equal("13110|2.000|40.000", comp.Element("RECE_COMPONENTE").Value + "|" + comp.Element("RECE_QUANTIDADE").Value + "|" + comp.Element("GET_ESTOQUE").Value);
        }

        [Fact]
        public void ExchangeIsRecordedChangedAndListedWithItsAgreement()
        {
            Troca("3", "0", "6106");
            // Operation 1 changes the quantity just recorded with operation 0.
            Troca("2.5", "1", "6106");
            // The fault drops the check digit from 9990 and names supplier 999.
            Assert.Contains("Fornecedor 999 não cadastrado", Host.Fault(Ws, "registraTroca", "pSystemUser", "TROCA13", "pStore", "1015", "pCodigoProduto", "13110",
                "pQuantidade", "4", "pMotivo", "8131", "pObservacao", "CAIXA RASGADA", "pOperacao", "0", "pFornecedor", "9990", "pLote", "L1311", "pDataValidade", ""));
            // GROUP_CONCAT over a single row has no separator. This also proves the change
            // replaced the 3 rather than adding a second row.
            Assert.Equal("101|610|1311|8131|2.500|-1|L1311", Host.Db("SELECT GROUP_CONCAT(CD_ENT_ESTQ || '|' || CD_FORNEC_FAT || '|' || CD_PROD || '|' || CD_MOTIVO"
                + " || '|' || QTDE_MVTO || '|' || STS_ATU || '|' || NR_LOTE) FROM AG3TTRDV WHERE CD_USR_NTF = 'TROCA13'"));

            XElement row = Rows("ListaItens", "SystemUser", "TROCA13", "Store", "1015", "CodEan", "7890000013116").Single();
            Assert.Equal("13110|2.500|8131|6106|1|-1|S", string.Join("|", new[] { "COD_PRODUTO", "QTDE_MVTO", "CD_MOTIVO", "GIT_COD_FOR",
                "ALTERACAO", "STS_ATU", "ACORDO" }.Select(c => row.Element(c).Value)));
            // another user has no pending exchange of the item: it comes from the catalogue, to start one
            row = Rows("ListaItens", "SystemUser", "OUTRO", "Store", "1015", "CodEan", "7890000013116").Single();
            // ALTERACAO 0 and STS_ATU -3 mark a catalogue row, where the pending row above had 1
            // and -1.
            Assert.Equal("0|-3", row.Element("ALTERACAO").Value + "|" + row.Element("STS_ATU").Value);
        }
    }
}

/*
 * Drives the production-order service for store 1015 end to end. Each method is called through
 * Host, and its answer is read as rows, as a single value or as the fault text that the assertions
 * search. Rows turns a call into row elements, Column takes one child value per row, and Number
 * parses invariant decimals. Products and Pick fill in the fixed store and requisition 1501
 * fields. Each test changes seeded data and later asserts on that change, so its steps must run in
 * the written order: pick, check readiness, close, then look for the requisition in the other
 * list.
 */
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace Backend.Tests
{
    // wsOrdemProducao: requisitions of production orders at store 1015, their delivery and production posting
    // (PC_SOLRITRA_RF_ORDE, PC_SOLRITRA_RF_REQU; seed.sql: requisitions 1501 open and 1502 closed, orders 15001 and 15002).
    public class OrdemProducaoTests
    {
        const string Ws = "wsOrdemProducao";

        /// <summary>
        /// Fields are name/value pairs in that order, and method names the operation inside the
        /// wsOrdemProducao service.
        /// </summary>
        static XElement[] Rows(string method, params string[] fields) { return DatabaseTests.Rows(Host.Call(Ws, method, fields)); }

        /// <summary>
        /// Element(name) yields null when the column is absent, so a missing column ends the test
        /// with a NullReferenceException rather than an assertion message.
        /// </summary>
        static string[] Column(XElement[] rows, string name) { return rows.Select(r => r.Element(name).Value).ToArray(); }

        /// <summary>
        /// Invariant culture makes "30.5" read as thirty and a half whatever the machine's culture,
        /// where a comma-decimal culture would parse it differently or fail.
        /// </summary>
        static decimal Number(string text) { return decimal.Parse(text, CultureInfo.InvariantCulture); }


        /// <summary>
        /// Lists requisition 1501's lines; separados and nSeparados switch picked and unpicked
        /// lines in or out, and with prod and secao "0" the test expects every line of the
        /// requisition.
        /// </summary>
        static XElement[] Products(string prod, string separados, string nSeparados, string secao)
        {
            return Rows("ConsultaProdutos", "store", "1015", "Prod", prod, "CodOP", "1501", "Separados", separados, "N_Separados", nSeparados, "Secao", secao);
        }

        /// <summary>
        /// Fields for an insert (acao I) of a picked quantity by OPERADOR1 on requisition 1501;
        /// qtde is sent as the text given.
        /// </summary>
        static string[] Pick(string codprod, string qtde) { return new[] { "store", "1015", "SystemUser", "OPERADOR1", "num_req", "1501", "acao", "I", "codprod", codprod, "qtde", qtde }; }

        [Fact]
        public void SectionProductAndNextRequisitionNumber()
        {
            // NumSecao 15 is a direct lookup and 99 faults; NumSecao 0 switches to a search on the
            // description, which finds both V76 sections, sorted here because the service's order
            // is not asserted.
            Assert.Equal("PADARIA", Rows("Secao", "store", "1015", "NumSecao", "15", "descricao", "").Single().Element("ncc_descricao").Value);
            Assert.Contains("Número inválido de Seção", Host.Fault(Ws, "Secao", "store", "1015", "NumSecao", "99", "descricao", ""));
            Assert.Equal(new[] { "V76 BAZAR", "V76 UTILIDADES" }, Column(Rows("Secao", "store", "1015", "NumSecao", "0", "descricao", "V76"), "ncc_descricao").OrderBy(d => d));

            // Info_Prod finds the item by barcode, detProduto by code; stock comes back as text
            // with three decimals, so it is compared as a string.
            Assert.Equal("FARINHA DE TRIGO 5KG", Rows("Info_Prod", "codigo", "7890000015028", "store", "1015").Single().Element("GIT_DESCRICAO").Value);
            Assert.Equal("40.000", Rows("detProduto", "codprod", "15024", "store", "1015").Single().Element("GET_ESTOQUE").Value);
            Assert.Contains("Item não cadastrado", Host.Fault(Ws, "Info_Prod", "codigo", "7890000099999", "store", "1015"));

            // The next requisition number only has to exceed 1502, the highest seeded one, since
            // earlier calls may already have drawn numbers.
            Assert.True(Number(Host.Call(Ws, "Rec_Requisicao", "store", "1015", "SystemUser", "OPERADOR1").Value) > 1502);
            Assert.Contains("Filial 999 inválida", Host.Fault(Ws, "Rec_Requisicao", "store", "9990", "SystemUser", "OPERADOR1"));
        }

        [Fact]
        public void RequisitionIsPickedAndClosed()
        {
            XElement doc = Rows("ConsultaDocumentos", "store", "1015").Single(r => r.Element("Romaneio").Value == "1501");
            // Open requisition 1501 has two component lines in two sections; filtering by section
            // 15 leaves 15032 alone, and barcode 7890000015035 brings back its 2.000 units asked.
            Assert.Equal("2", doc.Element("Componentes").Value);
            Assert.Equal(new[] { "MERCEARIA", "PADARIA" }, Column(Rows("ConsultaSecao", "store", "1015", "CodOP", "1501"), "ncc_descricao"));
            Assert.Equal(new[] { "15024", "15032" }, Column(Products("0", "S", "S", "0"), "COLE_PRODUTO"));
            Assert.Equal(new[] { "15032" }, Column(Products("0", "S", "S", "15"), "COLE_PRODUTO"));
            Assert.Equal("2.000", Products("7890000015035", "S", "S", "0").Single().Element("COLE_QTD_UN").Value);
            // Product 12343 is not in the document, so both the query and a pick of it are
            // refused.
            Assert.Contains("Produto não encontrado no documento 1501", Host.Fault(Ws, "ConsultaProdutos", "store", "1015", "Prod", "12343",
                "CodOP", "1501", "Separados", "S", "N_Separados", "S", "Secao", "0"));
            Assert.Contains("não pertence à requisição 1501", Host.Fault(Ws, "Grava_Requisicao", Pick("12343", "1")));

            // After 10 of 15024 and 0 of 15032, the first picked line is 15024 with 10.000 and
            // status AO; the readiness check answers 1 while 15032 stands at zero and 0 once it
            // has its 2 units.
            Host.Run(Ws, "Grava_Requisicao", Pick("15024", "10"));
            Host.Run(Ws, "Grava_Requisicao", Pick("15032", "0"));
            XElement picked = Products("0", "S", "N", "0").First();
            Assert.Equal(new[] { "15024", "10.000", "AO" }, new[] { picked.Element("COLE_PRODUTO").Value, picked.Element("COLE_QTD_UN_SEP").Value, picked.Element("COLE_STA_SEP").Value });
            Assert.Equal("1", Host.Call(Ws, "Valida_FechaColeta", "store", "1015", "CodOP", "1501").Value);
            Host.Run(Ws, "Grava_Requisicao", Pick("15032", "2"));
            Assert.Equal("0", Host.Call(Ws, "Valida_FechaColeta", "store", "1015", "CodOP", "1501").Value);

            // Closing sets both lines to FC and moves the requisition from the picking list to the
            // delivery list; a second close and any later pick are refused.
            Host.Run(Ws, "Fechar_Requisicao", "store", "1015", "SystemUser", "OPERADOR1", "CodOP", "1501");
            Assert.Equal(new[] { "FC", "FC" }, Column(Products("0", "N", "N", "0"), "COLE_STA_SEP"));
            Assert.DoesNotContain("1501", Column(Rows("ConsultaDocumentos", "store", "1015"), "Romaneio"));
            Assert.Contains("1501", Column(Rows("ConsultaDocumentos_Entrega", "store", "1015"), "Romaneio"));
            Assert.Contains("não encontrada ou já fechada", Host.Fault(Ws, "Fechar_Requisicao", "store", "1015", "SystemUser", "OPERADOR1", "CodOP", "1501"));
            Assert.Contains("Requisição 1501 já fechada", Host.Fault(Ws, "Grava_Requisicao", Pick("15024", "9")));
        }

        [Fact]
        public void CollectedProductsAreDeliveredToTheSection()
        {
            // pending and delivered differ only in the Entregue/Pendentes flags; deliver is
            // changed in place below, index 7 being the section and 9 the product.
            string[] pending = { "store", "1015", "CodOP", "1502", "Secao", "15", "Entregue", "N", "Pendentes", "S" };
            string[] delivered = { "store", "1015", "CodOP", "1502", "Secao", "15", "Entregue", "S", "Pendentes", "N" };
            string[] deliver = { "store", "1015", "SystemUser", "OPERADOR1", "num_req", "1502", "secao", "15", "codprod", "15024" };
            XElement doc = Rows("ConsultaDocumentos_Entrega", "store", "1015").Single(r => r.Element("Romaneio").Value == "1502");
            Assert.Equal("2", doc.Element("Componentes").Value);
            Assert.Equal("PADARIA", Rows("ConsultaSecao_Entrega", "store", "1015", "CodOP", "1502").Single().Element("ncc_descricao").Value);
            // Pending lines come in the order 15024 then 15032, with Associado C and A and 3 and 1
            // units to deliver.
            XElement[] rows = Rows("ConsultaProdutos_Entrega", pending);
            Assert.Equal(new[] { "15024", "15032" }, Column(rows, "CodProduto"));
            Assert.Equal(new[] { "C", "A" }, Column(rows, "Associado"));
            Assert.Equal(new[] { "3.000", "1.000" }, Column(rows, "qtdeEntrega"));

            // Delivering 15024 moves it from the pending query to the delivered one and drops
            // Componentes from 2 to 1; repeating the delivery faults.
            Host.Run(Ws, "Grava_Entrega", deliver);
            Assert.Equal(new[] { "15032" }, Column(Rows("ConsultaProdutos_Entrega", pending), "CodProduto"));
            Assert.Equal(new[] { "15024" }, Column(Rows("ConsultaProdutos_Entrega", delivered), "CodProduto"));
            Assert.Equal("1", Rows("ConsultaDocumentos_Entrega", "store", "1015").Single(r => r.Element("Romaneio").Value == "1502").Element("Componentes").Value);
            Assert.Contains("já entregue", Host.Fault(Ws, "Grava_Entrega", deliver));
            // With section 1 the same product is not found for delivery.
            deliver[7] = "1";
            Assert.Contains("não encontrado para entrega", Host.Fault(Ws, "Grava_Entrega", deliver));

            deliver[7] = "15";
            // Delivering the last pending line, 15032, takes requisition 1502 off the delivery
            // list.
            deliver[9] = "15032";
            Host.Run(Ws, "Grava_Entrega", deliver);
            Assert.DoesNotContain("1502", Column(Rows("ConsultaDocumentos_Entrega", "store", "1015"), "Romaneio"));
        }

        [Fact]
        public void ProductionIsCountedAndReset()
        {
            // Index 3 is the order number, 5 the section and 9 the product; post appends qtde and
            // returns the service's running total as text.
            string[] order = { "store", "1015", "num_Romaneio", "15001", "secao", "15", "data", "1250310", "codprod", "15016" };
            System.Func<string, XElement[]> orders = (coletados) => Rows("ConsultaProdutos_lprod", "Store", "1015", "DataProducao", "1250310",
                "Secao", "15", "Coletados", coletados, "NColetados", "N");
            System.Func<string, string> post = (qtde) => Host.Call(Ws, "Lancar_Contagem_lpro", order.Concat(new[] { "qtde", qtde }).ToArray()).Value;

            Assert.Equal("PADARIA", Rows("ConsultaSecao_lpro", "Store", "1015", "DataProducao", "1250310").Single().Element("ncc_descricao").Value);
            XElement row = orders("N").Single();
            Assert.Equal(new[] { "15001", "15016", "50.000" }, new[] { row.Element("orpro_num_romaneio").Value, row.Element("orpro_cod_receita").Value, row.Element("orpro_qtde_receita").Value });

            // Counts add up: 30.5 and then 19.5 gives 50, the order's 50.000, after which
            // orpro_rfcolprod is S and the order leaves the uncollected list; a zero count is
            // refused.
            Assert.Equal(30.5m, Number(post("30.5")));
            Assert.Equal(50m, Number(post("19.5")));
            Assert.Equal("S", orders("S").Single().Element("orpro_rfcolprod").Value);
            Assert.Empty(orders("N"));
            Assert.Contains("Quantidade inválida", Host.Fault(Ws, "Lancar_Contagem_lpro", order.Concat(new[] { "qtde", "0" }).ToArray()));

            // Resetting returns the order to the uncollected list and clears its total, so posting
            // 5 now answers 5 rather than 55.
            Host.Run(Ws, "Zerar_Contagem_lpro", order);
            Assert.Equal("15001", orders("N").Single().Element("orpro_num_romaneio").Value);
            Assert.Equal(5m, Number(post("5")));

            // Order 15002 with product 15040 is already posted, so both posting and resetting
            // refuse it; with section 1 the same order is not found.
            order[3] = "15002"; order[9] = "15040"; // posted
            Assert.Contains("Ordem de produção já atualizada", Host.Fault(Ws, "Lancar_Contagem_lpro", order.Concat(new[] { "qtde", "1" }).ToArray()));
            Assert.Contains("Ordem de produção já atualizada", Host.Fault(Ws, "Zerar_Contagem_lpro", order));
            order[5] = "1";
            Assert.Contains("Ordem de produção não encontrada", Host.Fault(Ws, "Zerar_Contagem_lpro", order));
        }
    }
}

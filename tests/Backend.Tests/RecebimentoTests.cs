/*
 * Covers DC receiving of the two seeded receipts at store 1015: product and validity lookups,
 * truck capture with damage and error lines, and the divergence, recount, release and put-away of
 * receipt 6002. Most calls go through Host with name/value fields. The two methods that take a
 * DataSet are posted as raw SOAP by Soap, and Table builds the one-row DataSet they receive. The
 * 6002 test depends on its order: short counts make put-away fail, finishing lists the divergent
 * item, and the recount and release come before EnderecarCarga can return addresses.
 */
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Xml.Linq;
using Xunit;

namespace Backend.Tests
{
    // wsRecebimento: DC receiving of receipts 6001 (truck RCP6001, dock 3) and 6002 (RCP6002, dock 4) of supplier 500-2,
    // items 6201-4 (DUN-14, components) and 6202-2 (weighed) (PC_SOLRITRA_RF; seed.sql).
    public class RecebimentoTests
    {
        /// <summary>
        /// Namespace of the SOAP body elements and of the SOAPAction header.
        /// </summary>
        static readonly XNamespace ns = "http://localhost/wsRecebimento/";
        static XElement Call(string method, params string[] fields) { return Host.Call("wsRecebimento", method, fields); }
        static string Fault(string method, params string[] fields) { return Host.Fault("wsRecebimento", method, fields); }
        static XElement[] Rows(string method, params string[] fields) { return DatabaseTests.Rows(Call(method, fields)); }

        // Methods with a DataSet parameter answer only SOAP: the DataSet goes as its schema and diffgram.
        static HttpResponseMessage Soap(string method, DataSet ds, params string[] fields)
        {
            // Schema first and diffgram second, both parsed back into elements under the parameter
            // named by fields[0]. The remaining fields are name/value pairs, so fields must have
            // odd length or fields[i + 1] runs past the end.
            var schema = new StringWriter(); ds.WriteXmlSchema(schema);
            var diff = new StringWriter(); ds.WriteXml(diff, XmlWriteMode.DiffGram);
            var args = new XElement(ns + method, new XElement(ns + fields[0], XElement.Parse(schema.ToString()), XElement.Parse(diff.ToString())));
            for (int i = 1; i < fields.Length; i += 2) args.Add(new XElement(ns + fields[i], fields[i + 1]));
            XNamespace soap = "http://schemas.xmlsoap.org/soap/envelope/";
            // A SOAP 1.1 envelope sent as text/xml, with SOAPAction set to the namespace followed
            // by the method name, in quotes.
            var content = new StringContent(new XElement(soap + "Envelope", new XElement(soap + "Body", args)).ToString(), Encoding.UTF8, "text/xml");
            content.Headers.Add("SOAPAction", "\"" + ns + method + "\"");
            // The base URL comes from BACKEND_URL when set; .Result blocks until the reply
            // arrives, which is returned whatever its status, so callers check StatusCode or read
            // the body.
            return new HttpClient().PostAsync((System.Environment.GetEnvironmentVariable("BACKEND_URL") ?? "http://127.0.0.1:8080/") + "wsRecebimento.asmx", content).Result;
        }

        /// <summary>
        /// Arguments alternate column name and value and need an even count; each column takes the
        /// runtime type of its value, so 6002m makes a decimal column, and a null value would throw
        /// at GetType.
        /// </summary>
        static DataSet Table(params object[] columnsAndValues)
        {
            var t = new DataTable("Table");
            for (int i = 0; i < columnsAndValues.Length; i += 2) t.Columns.Add((string)columnsAndValues[i], columnsAndValues[i + 1].GetType());
            t.Rows.Add(Enumerable.Range(0, columnsAndValues.Length / 2).Select(i => columnsAndValues[2 * i + 1]).ToArray());
            var ds = new DataSet(); ds.Tables.Add(t); return ds;
        }

        /// <summary>
        /// Everything but truck, dock, activity, item, boxes and pallets is fixed: pallets of base
        /// 2 and height 2, lot L1, the same validity, pallet EAN 900001 and product EAN; pallets
        /// default to none.
        /// </summary>
        static string[] Grava(string placa, string doca, string ativ, string item, string caixas, string pallets = "0")
        {
            return new[] { "SystemUser", "OPERADOR1", "Store", "1015", "Doca", doca, "Placa", placa, "CodItem", item, "QtdePallet", pallets,
                "BasePallet", "2", "AlturaPallet", "2", "QtdeCaixas", caixas, "Lote", "L1", "Validade", "1271231", "Ean_Pallet", "900001",
                "Cod_Unit", "1", "Atividade", ativ, "Referencia", "", "EAN_Prod", "7890000062015" };
        }

        [Fact]
        public void SetUpAndProductLookups()
        {
            // Only the first three Parametros values are checked; country just has to be
            // non-empty.
            Assert.Equal("PALETE PBR", Rows("DsUnitizacao")[0].Element("UNI_DESCRICAO").Value);
            Assert.Equal(new[] { "N", "S", "STD" }, Host.Values(Call("Parametros", "SystemUser", "OPERADOR1", "Store", "1015")).Take(3));
            Assert.NotEqual("", Call("country", "Store", "1015").Value);
            Assert.Contains(Rows("MotivosAvarias"), r => r.Element("tab_conteudo").Value == "EMBALAGEM AMASSADA");
            // ValidaDUN14 answers 0, 1 and 2 for the three inputs; the code answering 0 is the one
            // RetornaEAN resolves to item EAN 7890000062015.
            Assert.Equal(new[] { "0", "1", "2" }, new[] { "17890000062012", "17890000062029", "0" }.Select(d => Call("ValidaDUN14", "dun14", d).Value));
            Assert.Equal("7890000062015", Rows("RetornaEAN", "dun14", "17890000062012").Single().Element("git_codigo_ean13").Value);
            Assert.Equal("62014", Call("GetProduct", "CodItem", "7890000062015").Value);
            Assert.Equal(new[] { "S", "62014", "0" }, Host.Values(Call("ValidaProdNCad", "EAN", "7890000062015", "Atividade", "6001")));
            Assert.Contains("Produto nao encontrado na carga", Fault("ValidaProdNCad", "EAN", "7890000099999", "Atividade", "6001"));

            // 6201 needs 30 days left at receipt; without a product the given term counts.
            Host.Run("wsRecebimento", "valida_vida_util", "Validade", "1991231", "Prazo", "10", "codProd", "62014");
            // Each date gives the same outcome with product 62014 and with product 0: 1991231
            // passes and 1250101 is refused.
            Host.Run("wsRecebimento", "valida_vida_util", "Validade", "1991231", "Prazo", "10", "codProd", "0");
            Assert.Contains("Validade inferior ao limite", Fault("valida_vida_util", "Validade", "1250101", "Prazo", "10", "codProd", "62014"));
            Assert.Contains("Validade inferior ao limite", Fault("valida_vida_util", "Validade", "1250101", "Prazo", "10", "codProd", "0"));
        }

        [Fact]
        public void TruckCaptureAndDamage()
        {
            // The truck on dock 3 resolves to receipt 6001, status EC and its operator; an unknown
            // plate has no pending receipt.
            Assert.Equal(new[] { "6001", "EC", "OPERADOR1" }, Host.Values(Call("ValidaVeiculo", "SystemUser", "OPERADOR1", "Store", "1015", "Doca", "3", "Placa", "RCP6001", "CodAtiv", "0")));
            Assert.Contains("Veiculo sem recebimento pendente", Fault("ValidaVeiculo", "SystemUser", "OPERADOR1", "Store", "1015", "Doca", "3", "Placa", "NADA", "CodAtiv", "0"));
            Assert.Contains(Rows("ListaConf", "Store", "1015", "SystemUser", "OPERADOR1", "finalizacao", "false"), r => r.Element("rcp_pla_veic").Value == "RCP6001");

            // Item 62014 comes back with DUN14 flag S and its address; barcode 2620220001500
            // resolves to the weighed item 62022, and 7890000012348 is known but not in this load.
            XElement ean = Rows("ValidaEAN", "EAN", "7890000062015", "CodRec", "6001", "Store", "1015", "SystemUser", "OPERADOR1", "Doca", "3", "Placa", "RCP6001").Single();
            Assert.Equal(new[] { "62014", "6001", "S", "1.006.001.01-1" }, new[] { "COD_ITEM", "Status", "DUN14", "Endereco" }.Select(c => ean.Element(c).Value));
            Assert.Equal("62022", Rows("ValidaEAN", "EAN", "2620220001500", "CodRec", "6001", "Store", "1015", "SystemUser", "OPERADOR1", "Doca", "3", "Placa", "RCP6001").Single().Element("COD_ITEM").Value);
            Assert.Contains("Item não cadastrado", Fault("ValidaEAN", "EAN", "7890000099999", "CodRec", "6001", "Store", "1015", "SystemUser", "OPERADOR1", "Doca", "3", "Placa", "RCP6001"));
            Assert.Contains("Item não pertence à carga", Fault("ValidaEAN", "EAN", "7890000012348", "CodRec", "6001", "Store", "1015", "SystemUser", "OPERADOR1", "Doca", "3", "Placa", "RCP6001"));

            // After 60 received, 6 more boxes (72 at 12 a box) exceed the quantity asked for.
            Host.Run("wsRecebimento", "Grava_Recebimento", Grava("RCP6001", "3", "6001", "62014", "1", "1")); // 1 pallet of 2 x 2 boxes + 1 box of 12 = 60
            Assert.Contains("Quantidade maior que a pedida", Fault("Grava_Recebimento", Grava("RCP6001", "3", "6001", "62014", "6")));
            // Pallet 900001 carries the 60.000 received, and exactly one item of the load is still
            // uncounted.
            XElement pallet = Rows("ListarPallets", "SystemUser", "OPERADOR1", "Store", "1015", "CodAtiv", "6001", "CodItem", "62014").Single();
            Assert.Equal(new[] { "900001", "60.000" }, new[] { pallet.Element("ltv_palete").Value, pallet.Element("ltv_qtd_rec").Value });
            Assert.Equal("QUEIJO MUSSARELA KG", Rows("ListaItensNaoColetados", "CodAtiv", "6001").Single().Element("GIT_DESCRICAO").Value);

            string[] item = { "SystemUser", "OPERADOR1", "Store", "1015", "Doca", "3", "Placa", "RCP6001", "CodItem", "62014", "CodAtiv", "6001" };
            Host.Run("wsRecebimento", "ValidaItemAvaria", item);
            // Index 9 is CodItem, so the damage check is repeated for an item outside the load.
            item[9] = "12343";
            Assert.Contains("Item nao pertence a carga", Fault("ValidaItemAvaria", item));
            string[] avaria = { "SystemUser", "OPERADOR1", "Store", "1015", "Doca", "3", "Placa", "RCP6001", "CodItem", "62014", "Qtde", "50",
                "Motivo", "801", "Validade", "1271231", "Lote", "L1", "Atividade", "6001" };
            // The first damage of 50 fits within the 60 received.
            Host.Run("wsRecebimento", "Grava_Avaria", avaria);
            Assert.Contains("Quantidade avariada maior que a recebida", Fault("Grava_Avaria", avaria)); // 100 > 60

            // GravaErro marks 62014 on receipt 6001; its divergent line then reads status CO,
            // 60.000 received and type 9.
            Host.Run("wsRecebimento", "GravaErro", "pFilial", "1015", "pPlaca", "RCP6001", "pAtividade", "6001", "pItem", "62014");
            Assert.Contains("Item nao pertence a carga", Fault("GravaErro", "pFilial", "1015", "pPlaca", "RCP6001", "pAtividade", "6001", "pItem", "12343"));
            XElement linha = Rows("Busca_Item_Divergente", "SystemUser", "OPERADOR1", "Store", "1015", "Atividade", "6001", "CodItem", "62014", "Placa", "RCP6001", "Doca", "3").Single();
            Assert.Equal(new[] { "CO", "60.000", "9" }, new[] { "RIT_STA_RECEPCAO", "RIT_QTD_REC1", "RIT_TIPO" }.Select(c => linha.Element(c).Value));
        }

        [Fact]
        public void DivergenceRecountReleaseAndPutAway()
        {
            // Reused for the vehicle check, finishing and cancelling, which all take the same
            // truck fields.
            string[] truck = { "SystemUser", "OPERADOR1", "Store", "1015", "Doca", "4", "Placa", "RCP6002", "CodAtiv", "6002" };
            Call("ValidaVeiculo", truck);
            Host.Run("wsRecebimento", "Grava_Recebimento", Grava("RCP6002", "4", "6002", "62014", "1"));  // 12 of 24
            Host.Run("wsRecebimento", "Grava_Recebimento", Grava("RCP6002", "4", "6002", "62022", "10")); // 10 kg of 10
            // With 62014 counted at 12 of 24, put-away of the load is refused.
            Assert.Contains("não foi possível endereçar a carga", Fault("EnderecarCarga", "Store", "1015", "SystemUser", "OPERADOR1", "Placa", "RCP6002", "Doca", "4", "CodAtiv", "6002"));

            Assert.Equal("62014", Rows("Fin_Recebimento", truck).Single().Element("RIT_COD_PROD").Value);
            Assert.Contains(Rows("ListaConf", "Store", "1015", "SystemUser", "OPERADOR1", "finalizacao", "true"), r => r.Element("rcp_cod_ativ").Value == "6002");
            // Cancelling reopens the receipt; a second cancel faults, and finishing again lists
            // 62014 once more.
            Host.Run("wsRecebimento", "Cancela_Finalizacao", truck);
            Assert.Contains("Recebimento nao esta finalizado", Fault("Cancela_Finalizacao", truck));
            Assert.Equal("62014", Rows("Fin_Recebimento", truck).Single().Element("RIT_COD_PROD").Value);

            // The divergent line goes to recount; the recount (12 again) keeps it divergent; then it is released.
            Assert.Equal(HttpStatusCode.OK, Soap("CriticaItens", Table("RIT_COD_ATIV", 6002m, "RIT_COD_PROD", 62014m),
                "itens", "SystemUser", "OPERADOR1", "Store", "1015", "Placa", "RCP6002", "Doca", "4").StatusCode);
            Assert.Equal("6201", Rows("VerificaContagens", "SystemUser", "OPERADOR1", "Store", "1015", "CodAtiv", "6002").Single().Element("RIT_COD_PROD").Value);
            // The recount is one more box of 12, the same short quantity as before.
            Host.Run("wsRecebimento", "Grava_Recebimento", Grava("RCP6002", "4", "6002", "62014", "1"));
            string[] item = { "SystemUser", "OPERADOR1", "Store", "1015", "Atividade", "6002", "CodItem", "62014", "Placa", "RCP6002", "Doca", "4" };
            Assert.Contains("Recontagem diverge do pedido", Fault("Busca_Item_Divergente", item));
            string[] libera = { "SystemUser", "OPERADOR1", "Store", "1015", "Placa", "RCP6002", "Doca", "4", "CodAtiv", "6002", "CodItem", "62014" };
            // Releasing clears the divergence, so a second release faults.
            Host.Run("wsRecebimento", "LiberarItem", libera);
            Assert.Contains("Item sem divergencia na carga", Fault("LiberarItem", libera));

            // Put-away now returns two rows; the row for barcode 7890000062015 carries its
            // address, pack CX0012, quantity 1 and validity. A further call on the same load
            // faults.
            XElement[] enderecos = Rows("EnderecarCarga", "Store", "1015", "SystemUser", "OPERADOR1", "Placa", "RCP6002", "Doca", "4", "CodAtiv", "6002");
            XElement macarrao = enderecos.Single(r => r.Element("EAN").Value == "7890000062015");
            Assert.Equal(new[] { "1006.001.01.1", "CX0012", "1", "31/12/27" }, new[] { "endereco", "embalagem", "quantidade", "VALIDADE" }.Select(c => macarrao.Element(c).Value));
            Assert.Equal(2, enderecos.Length);
            Assert.Contains("não foi possível endereçar a carga", Fault("EnderecarCarga", "Store", "1015", "SystemUser", "OPERADOR1", "Placa", "RCP6002", "Doca", "4", "CodAtiv", "6002"));
        }

        [Fact]
        public void ComponentsToReturn()
        {
            // Component barcode 7890000062039 belongs to item 62014 on receipt 6001; returning 2
            // of component 62030 then shows as 2.000 to return.
            Assert.Contains(Rows("ListarComponentes", "CodProd", "62014", "CodAtiv", "6001"), r => r.Element("git_codigo_ean13").Value == "7890000062039");
            Assert.Equal(HttpStatusCode.OK, Soap("GravaProdutosDevolucao", Table("Produto", 62014m, "Componente", 62030m, "Atividade", 6001m,
                "Filial", 1015m, "Quantidade", 2m), "ds").StatusCode);
            Assert.Contains(Rows("RetornaProdutosDevolucao", "atividade", "6001", "filial", "1015"), r => r.Element("rdv_qtd_dev").Value == "2.000");
            // Receipts 2121 and 2131 are seeded: the first lists a component with 100.000 asked,
            // the second has a return with pack 10 and 2.000 units.
            Assert.Equal("100.000", Rows("ListarComponentes", "CodProd", "62014", "CodAtiv", "2121").Single().Element("rit_qtd_ped").Value);
            XElement devolvido = Rows("RetornaProdutosDevolucao", "atividade", "2131", "filial", "1015").Single();
            Assert.Equal(new[] { "10", "2.000" }, new[] { devolvido.Element("rit_emb_ped").Value, devolvido.Element("rdv_qtd_dev").Value });
            // The status code is not checked here; the refusal text for a component outside the
            // product is read from the response body.
            HttpResponseMessage bad = Soap("GravaProdutosDevolucao", Table("Produto", 62014m, "Componente", 12343m, "Atividade", 6001m,
                "Filial", 1015m, "Quantidade", 2m), "ds");
            Assert.Contains("Componente nao pertence ao produto", bad.Content.ReadAsStringAsync().Result);
        }
    }
}

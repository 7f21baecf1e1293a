/*
 * Moves the seeded loads through label check, load check and dispatch, using the wsEtiquetagem,
 * wsConfEmbarque and wsConfEmbarque_Final services. Each service's SelCarga lists the loads at its
 * stage, and Carga looks one up, so a fact can watch a load leave one list and appear in the next
 * with a new pale_status. Facts confirm labels, pallets or product counts, then check the status
 * the load reaches: 5 after labels and 6 after the load check. After dispatch the load is gone
 * from the list. Wrong-load, duplicate and invalid-driver cases are checked through their fault
 * messages.
 */
using System.Linq;
using System.Net;
using System.Xml.Linq;
using Xunit;

namespace Backend.Tests
{
    // wsEtiquetagem, wsConfEmbarque and wsConfEmbarque_Final: label check, load check and dispatch of the seed's
    // loads (PC_SOLRITRA_RF_EXP, PC_SOLRITRA_RF_EMB): 8002 labels to check, 8003 and 8004 in the load check, 8005 checked.
    public class EmbarqueTests
    {
        // The row of the load in a SelCarga answer, or null.
        static XElement Carga(string service, string carga)
        {
            // SingleOrDefault returns null when the load is not listed and throws if it is listed
            // twice.
            return DatabaseTests.Rows(Host.Call(service, "SelCarga")).SingleOrDefault(r => r.Element("pale_carga").Value == carga);
        }

        [Fact]
        public void LabelCheckOfALoad()
        {
            const string S = "wsEtiquetagem";
            Assert.Equal("ROTA CENTRO", Carga(S, "8002").Element("Descr_rota").Value);
            // Label 800211 belongs to load 8002 and carries its destination and item; label 800311
            // belongs to 8003 and is refused for 8002.
            XElement etiqueta = DatabaseTests.Rows(Host.Call(S, "Valida_Etiqueta", "Store", "1015", "carga", "8002", "etiqueta", "800211", "SystemUser", "OPERADOR1")).Single();
            Assert.Equal("SUPER ESTRELA", etiqueta.Element("destino").Value);
            Assert.Equal("3581", etiqueta.Element("GIT_COD_ITEM").Value);
            Assert.Contains("pertence à carga 8003", Host.Fault(S, "Valida_Etiqueta", "Store", "1015", "carga", "8002", "etiqueta", "800311", "SystemUser", "OPERADOR1"));

            // Confirming the same label twice faults. Load 8002 stays in the label list until
            // 800212 is confirmed as well, then it leaves the list and appears in the load check
            // with status 5.
            Host.Run(S, "ConfirmaEtiq", "Store", "1015", "carga", "8002", "etiqueta", "800211", "SystemUser", "OPERADOR1");
            Assert.Contains("já conferida", Host.Fault(S, "ConfirmaEtiq", "Store", "1015", "carga", "8002", "etiqueta", "800211", "SystemUser", "OPERADOR1"));
            Assert.NotNull(Carga(S, "8002"));
            Host.Run(S, "ConfirmaEtiq", "Store", "1015", "carga", "8002", "etiqueta", "800212", "SystemUser", "OPERADOR1");
            Assert.Null(Carga(S, "8002"));
            Assert.Equal("5", Carga("wsConfEmbarque", "8002").Element("pale_status").Value);
        }

        [Fact]
        public void LoadCheckByPallet()
        {
            const string S = "wsConfEmbarque";
            // Load 8003 starts at status 5, the status the label check leaves a load in.
            Assert.Equal("5", Carga(S, "8003").Element("pale_status").Value);
            XElement palete = DatabaseTests.Rows(Host.Call(S, "Embarque", "carga", "8003", "Pallet", "80031")).Single();
            Assert.Equal("SUPERMERCADO ESTRELA LTDA", palete.Element("TIP_RAZAO_SOCIAL").Value);
            Assert.Contains("pertence à carga 8004", Host.Fault(S, "ValidaPallet", "Store", "1015", "carga", "8003", "Pallet", "80041", "SystemUser", "OPERADOR1"));

            // After pallet 80031 is validated and 80032 confirmed, the load moves to status 6 with
            // 2 pallets counted.
            Host.Run(S, "ValidaPallet", "Store", "1015", "carga", "8003", "Pallet", "80031", "SystemUser", "OPERADOR1");
            Assert.Equal("3581", DatabaseTests.Rows(Host.Call(S, "DetalhePallet", "Store", "1015", "Pallet", "80031", "Carga", "8003")).Single().Element("PALI_PRODUTO").Value);
            Host.Run(S, "ConfirmaPallet", "Store", "1015", "carga", "8003", "Pallet", "80032", "SystemUser", "OPERADOR1");
            XElement carga = Carga(S, "8003");
            Assert.Equal("6", carga.Element("pale_status").Value);
            Assert.Equal("2", carga.Element("qtd_paletes").Value);
        }

        [Fact]
        public void LoadCheckByProduct()
        {
            const string S = "wsConfEmbarque";
            string[] produto = { "Store", "1015", "SystemUser", "OPERADOR1", "EAN", "7890000035811", "Carga", "8004" };
            // The first four values ValidaProd answers are the product code, description, pack and
            // a count. The count is 0 before confirmation and 2 after it.
            Assert.Equal(new[] { "35815", "CAFE TORRADO 500G", "CX12", "0" }, Host.Values(Host.Call(S, "ValidaProd", produto)).Take(4));
            Assert.Contains("não pertence à carga 8004", Host.Fault(S, "ValidaProd", "Store", "1015", "SystemUser", "OPERADOR1", "EAN", "7890000046923", "Carga", "8004"));

            // Index 9 holds qtde_cx and index 11 holds qtde_unid. Three boxes are more than was
            // separated and fault. One box plus 12 units of a CX12 pack, 24 units, is accepted.
            string[] conta = { "Store", "1015", "carga", "8004", "produto", "35815", "SystemUser", "OPERADOR1", "qtde_cx", "3", "qtde_unid", "0", "tipo", "CX", "embalagem", "CX12" };
            Assert.Contains("maior que a separada", Host.Fault(S, "ConfirmaProduto", conta));
            conta[9] = "1";
            conta[11] = "12";
            Host.Run(S, "ConfirmaProduto", conta);
            Assert.Equal("2", Host.Values(Host.Call(S, "ValidaProd", produto))[3]);
            // Confirming the product moves load 8004 to status 6, the same result as the pallet
            // path.
            Assert.Equal("6", Carga(S, "8004").Element("pale_status").Value);
        }

        [Fact]
        public void DriversAndVehicles()
        {
            const string S = "wsConfEmbarque_Final";
            // Searching for the lower-case text silva finds the driver stored as JOSE DA SILVA.
            Assert.Equal("JOSE DA SILVA", DatabaseTests.Rows(Host.Call(S, "SelMotoristas", "Nome", "silva")).Single().Element("TIP_RAZAO_SOCIAL").Value);
            Assert.Contains(DatabaseTests.Rows(Host.Call(S, "SelVeiculos")), r => r.Element("FROT_PLACA").Value == "ABC1D23");
            Host.Run(S, "ValidaMotorista", "CodMotorista", "9008");
            Assert.Contains("Motorista Inválido", Host.Fault(S, "ValidaMotorista", "CodMotorista", "9016"));
        }

        [Fact]
        public void DispatchAfterTheDivergentItemIsCancelled()
        {
            const string S = "wsConfEmbarque_Final";
            Assert.Equal("2", Carga(S, "8005").Element("qtd_paletes").Value);
            string[] carga = { "Store", "1015", "carga", "8005", "SystemUser", "OPERADOR1" };
            // RecuperaItem answers the load's divergent item: product 46922 and the two quantities
            // 20.000 and 40.000.
            Assert.Equal(new[] { "46922", "20.000", "40.000" }, Host.Values(Host.Call(S, "RecuperaItem", carga)));
            XElement linha = DatabaseTests.Rows(Host.Call(S, "DetItem", "Codigo", "46922")).Single(r => r.Element("pali_carga").Value == "8005");
            Assert.Equal("80052", linha.Element("PALE_PALETE").Value);

            // Arguments for Finalizar; index 9 holds the driver, which is switched to 9016 and
            // back to test the driver check.
            string[] finaliza = { "Store", "1015", "SystemUser", "OPERADOR1", "Doca", "6", "Carga", "8005", "Motorista", "9008", "Veiculo", "ABC1D23" };
            // Dispatch faults while a divergent item is pending. Cancelling that item leaves
            // RecuperaItem answering 0.
            Assert.Contains("item divergente", Host.Fault(S, "Finalizar", finaliza));
            Host.Run(S, "Cancelar", "Store", "1015", "carga", "8005", "produto", "46922", "SystemUser", "OPERADOR1");
            Assert.Equal("0", Host.Values(Host.Call(S, "RecuperaItem", carga))[0]);

            finaliza[9] = "9016";
            // Once the divergent item is cleared, the driver check still refuses 9016, the driver
            // ValidaMotorista rejects.
            Assert.Contains("Motorista 9016 inválido", Host.Fault(S, "Finalizar", finaliza));
            finaliza[9] = "9008";
            // With a valid driver, dispatch succeeds and the load leaves the dispatch list.
            Host.Run(S, "Finalizar", finaliza);
            Assert.Null(Carga(S, "8005"));
        }
    }
}

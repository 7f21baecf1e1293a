using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace Backend.Tests
{
    // wsCadPicking and wsOrcamento (picking-slot assignment) on the galpao 3 addresses and items 3691-9 and 4812-7 of
    // seed.sql, through PC_SOLRITRA_RF_MOV.
    public class CadPickingTests
    {
        const string P = "wsCadPicking";

        static XElement[] Rows(string method, params string[] fields) { return DatabaseTests.Rows(Host.Call(P, method, fields)); }

        static string PickingOf(string item) { return Host.Call(P, "Info_EnderecoAnterior", "Store", "1015", "Prod", item).Value; }

        [Fact]
        public void AddressIsCheckedForZoneAndPendingProcesses()
        {
            // A valid address returns one row, whose zone is 2.
            Assert.Equal("2", Rows("Valida_Cadastro", "Store", "1015", "endereco", "3.001.003.01-1", "prod", "36919").Single().Element("ees_zona").Value);
            // an address that does not exist lists the product's slots
            XElement slot = Rows("Valida_Cadastro", "Store", "1015", "endereco", "3.009.009.01-1", "prod", "36919").Single();
            Assert.Equal("36919", slot.Element("ees_prod_rese").Value);
            // The (string) cast gives null for a missing element, so an absent description fails
            // the assertion instead of throwing.
            Assert.Equal("REFRIGERANTE COLA 2L", (string)slot.Element("Git_Descricao"));
            Assert.Contains("Produto não pertence a esta zona", Host.Fault(P, "Valida_Cadastro", "Store", "1015", "endereco", "3.001.001.02-1", "prod", "36919"));
            Assert.Contains("Existem processos pendentes", Host.Fault(P, "Valida_Cadastro", "Store", "1015", "endereco", "3.001.001.02-1", "prod", "48127"));
            Assert.Contains("Endereço Inválido", Host.Fault(P, "Valida_Cadastro", "Store", "1015", "endereco", "3.001", "prod", "36919"));
        }

        [Fact]
        public void SlotAndProductInformation()
        {
            Assert.Equal("003 - GALPAO LOJA", Rows("Info_Endereco", "Store", "1015", "EnderecoAtual", "3.001.001.02-1").Single().Element("Zona").Value);
            // 1.2 m3 holds 50 boxes of 30 x 20 x 40 cm, of 6 units
            string[] slot = { "Store", "1015", "SystemUser", "OPERADOR1", "endereco", "3.001.001.02-1", "prod", "36919" };
            // Worked as in the comment above: a box is 0.3 x 0.2 x 0.4 = 0.024 m3, 1.2 / 0.024 =
            // 50 boxes, and 50 x 6 = 300 units.
            Assert.Equal("300", Host.Call(P, "Calcula_Ocupacao", slot).Value);
            slot[5] = "3.009.009.01-1";
            Assert.Contains("Endereço inválido", Host.Fault(P, "Calcula_Ocupacao", slot));
            Assert.Equal("ZONA BEBIDAS", Rows("ZonaArmazenagem", "Store", "1015", "CodItem", "36919").Single().Element("Nome_Zona").Value);
            Assert.Equal("true", Rows("Info_Prod", "codigo", "36919", "store", "1015").Single().Element("tem_picking").Value);
        }

        [Fact]
        public void PickingSlotMovesToTheNewAddress()
        {
            Assert.Equal("3.001.001.01-1", PickingOf("36919"));
            string[] move = { "Store", "1015", "SystemUser", "OPERADOR1", "Prod", "48127", "EnderecoAnt", "", "EnderecoAtual", "3.001.001.01-1",
                "Reposicao", "12", "CapMax", "3", "CapPdr", "150", "Aleatorio", "N" };
            Assert.Contains("Endereço reservado para o produto 36919", Host.Fault(P, "GravaEndPicking", move));
            move[5] = "36919"; move[7] = "3.001.001.01-1"; move[9] = "3.001.002.01-1";
            Host.Run(P, "GravaEndPicking", move);
            Assert.Equal("3.001.002.01-1", PickingOf("36919"));
            XElement slot = Rows("Info_Endereco", "Store", "1015", "EnderecoAtual", "3.001.002.01-1").Single();
            Assert.Equal(150m, decimal.Parse(slot.Element("capacidade_padrao").Value, CultureInfo.InvariantCulture));
            Assert.Equal(12m, decimal.Parse(slot.Element("reposicao").Value, CultureInfo.InvariantCulture));
            // the slot's maximum is kept apart from its volume: 2 m3 holds 83 boxes of 30 x 20 x 40 cm, of 6 units
            Assert.Equal(3m, decimal.Parse(slot.Element("capacidade_maxima").Value, CultureInfo.InvariantCulture));
            // 2 / 0.024 = 83.3, which gives 83 whole boxes, and 83 x 6 = 498; the stored maximum
            // of 3 plays no part.
            Assert.Equal("498", Host.Call(P, "Calcula_Ocupacao", "Store", "1015", "SystemUser", "OPERADOR1", "endereco", "3.001.002.01-1", "prod", "36919").Value);
        }

        [Fact]
        public void QuoteServiceAssignsAPickingSlotToo()
        {
            string[] slot = { "Store", "1015", "SystemUser", "OPERADOR1", "Prod", "48127", "EnderecoAnt", "", "EnderecoAtual", "3.009.009.01-1",
                "Reposicao", "6", "CapMax", "1", "CapPdr", "60", "Aleatorio", "S" };
            Assert.Contains("Endereço inválido", Host.Fault("wsOrcamento", "ConsultaCliente", slot));
            slot[9] = "3.001.002.02-1";
            Host.Run("wsOrcamento", "ConsultaCliente", slot);
            Assert.Equal("3.001.002.02-1", PickingOf("48127"));
        }
    }
}

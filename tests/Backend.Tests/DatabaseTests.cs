using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace Backend.Tests
{
    // Jobs answered from the database stand-in's seed rows (stubs/oracle/seed.sql), through the started host.
    public class DatabaseTests
    {
        // The rows of a DataSet answer.
        public static XElement[] Rows(XElement dataSet)
        {
            return dataSet.Descendants().Where(e => e.Name.LocalName == "NewDataSet").Take(1).Elements().ToArray();
        }

        [Fact]
        public void ParameterFromTheParameterTable()
        {
            Assert.Equal("STD", Host.Call("wsQuaraRel", "GetParameter", "code", "30", "access", "CLIENTE").Value);
            Assert.Contains("nao encontrado", Host.Fault("wsQuaraRel", "GetParameter", "code", "30", "access", "NADA"));
        }

        [Fact]
        public void StoreName()
        {
            Assert.Equal("CD CENTRAL", Host.Call("wsQuaraRel", "GetStore", "store", "1015").Value.Trim());
            Assert.Contains("Filial inválida", Host.Fault("wsQuaraRel", "GetStore", "store", "9990"));
        }

        [Fact]
        public void PriceInForceTimesTheSalesPack()
        {
            Assert.Equal(24.9m, decimal.Parse(Host.Call("wsProduto", "RetornaPrecoVigente", "Ean", "7890000012348", "Loja", "1015").Value,
                System.Globalization.CultureInfo.InvariantCulture));
        }

        [Fact]
        public void ProgramVersionsOfTheUpdateFolder()
        {
            // The version table is in the schema, module column included (006 WMUpdate.LoadTable): the first run works.
            Assert.Equal("Atualização executada com sucesso!", Host.Call("wsAtualizacao", "AtualizarVersoesProgramas").Value);

            XElement row = Rows(Host.Call("wsAtualizacao", "ListarVersoesProgramas")).Single();
            Assert.Equal("LEIAME.txt", row.Element("VRF_OBJETO").Value);
            Assert.Equal("A", row.Element("VRF_STATUS").Value);
            Assert.Equal("WMS", row.Element("VRF_MODULO").Value);

            // On a database without the table, the first run creates it, module column included.
            Host.Db("DROP TABLE AG5RFVER");
            Assert.Equal("Atualização executada com sucesso!", Host.Call("wsAtualizacao", "AtualizarVersoesProgramas").Value);
            Assert.Equal("WMS", Rows(Host.Call("wsAtualizacao", "ListarVersoesProgramas")).Single().Element("VRF_MODULO").Value);
        }

        [Fact]
        public void AddressLookupJoinsStockProductAndNames()
        {
            XElement row = Rows(Host.Call("wsConsultas", "Select_Endereco",
                "Store", "1015", "Endereco", "1.001.002.01-1", "CodProd", "0", "SystemUser", "OPERADOR1")).Single();
            Assert.Equal("1.001.002.01-1", row.Element("endereco").Value);
            Assert.Equal("ZONA MERCEARIA", row.Element("nome_zona").Value);
            Assert.Equal("12343", row.Element("codprod").Value);
            Assert.Equal("7890000012348", row.Element("ean").Value);
            Assert.Equal(60m, decimal.Parse(row.Element("qtdund").Value, System.Globalization.CultureInfo.InvariantCulture));

            // A storage address: the stocked pallet's product, with the picking address of that product.
            XElement storage = Rows(Host.Call("wsConsultas", "Select_Endereco",
                "Store", "1015", "Endereco", "1.001.002.02-1", "CodProd", "0", "SystemUser", "OPERADOR1")).Single();
            Assert.Equal("56782", storage.Element("codprod").Value);
            Assert.Equal("100001", storage.Element("palete").Value);

            // A reserve address with nothing reserved, 120 units of a product in CX 12, and a product's addresses at
            // the given deposit (seed.sql).
            XElement reserve = Rows(Host.Call("wsConsultas", "Select_Endereco",
                "Store", "1015", "Endereco", "1.021.062.02-1", "CodProd", "0", "SystemUser", "OPERADOR1")).Single();
            Assert.Equal(new[] { "21628", "12", "10.00" }, ComprasTests.Fields(reserve, "codprod", "embal", "qtdemb"));
            // Reserved for 21610 but holding 21628: every product field is the stocked product's; an empty address with
            // nothing reserved has no product.
            XElement other = Rows(Host.Call("wsConsultas", "Select_Endereco",
                "Store", "1015", "Endereco", "1.021.062.03-1", "CodProd", "0", "SystemUser", "OPERADOR1")).Single();
            Assert.Equal(new[] { "21628", "7890000021623", "OLEO DE SOJA 900ML", "12", "2.00" }, ComprasTests.Fields(other, "codprod", "ean", "descprod", "embal", "qtdemb"));
            XElement empty = Rows(Host.Call("wsConsultas", "Select_Endereco",
                "Store", "1015", "Endereco", "1.021.062.04-1", "CodProd", "0", "SystemUser", "OPERADOR1")).Single();
            Assert.Equal(new[] { null, "0.000" }, new[] { empty.Element("codprod")?.Value, empty.Element("Saida").Value });
            Assert.Equal(new[] { "1.021.063.02-1" }, Rows(Host.Call("wsConsultas", "Select_Endereco",
                "Store", "770000", "Endereco", "", "CodProd", "21636", "SystemUser", "OPERADOR1")).Select(r => r.Element("endpick").Value));
        }
    }
}

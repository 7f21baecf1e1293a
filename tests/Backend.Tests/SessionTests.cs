/*
 * Drives wsQuaraRel methods through Host and checks the replies against the seed rows. It covers
 * equipment lookups, sessions opened by Grava_Equipamentos and closed by Logoff or
 * Logoff_Inesperado, active tasking, user rights and menu, store type, country, customers, label
 * formats and database object checks. The database is the only state the tests share, so each test
 * that opens a session uses its own user name. Within a test the order of calls matters: equipment
 * is recorded before any logoff, and a task is pinged for before it is refused or accepted.
 */
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace Backend.Tests
{
    // wsQuaraRel's session, equipment, active tasking, user and store jobs (DAL.Funcoes), on the seed rows:
    // deposit 1015 (active tasking on), store 3018 (active tasking off), equipment 1 COLETOR01 and 2 ZEBRA01, tasks 501/502.
    // Tests that open sessions use users of their own, so that they don't see each other's rows.
    public class SessionTests
    {
        /// <summary>
        /// Records equipment for a user with Motivo 1. Only the first two of the ten slots vary;
        /// slots 3 to 10 always get "0", the same value a caller passes for an unused second slot.
        /// </summary>
        private static void Grava_Equipamentos(string store, string user, string equip1, string equip2)
        {
            Host.Run("wsQuaraRel", "Grava_Equipamentos", "Store", store, "SystemUser", user, "Motivo", "1", "Equip1", equip1, "Equip2", equip2,
                "Equip3", "0", "Equip4", "0", "Equip5", "0", "Equip6", "0", "Equip7", "0", "Equip8", "0", "Equip9", "0", "Equip10", "0");
        }

        /// <summary>
        /// Parses the reply's Value with bool.Parse, so any text other than True or False (in any
        /// case) throws FormatException and fails the test. The tests read true as equipment that
        /// was still in use and got closed.
        /// </summary>
        private static bool Logoff_Inesperado(string store, string user)
        {
            return bool.Parse(Host.Call("wsQuaraRel", "Logoff_Inesperado", "Store", store, "SystemUser", user).Value);
        }

        [Fact]
        public void EquipmentOfTheStore()
        {
            XElement row = DatabaseTests.Rows(Host.Call("wsQuaraRel", "Valida_Equipamento", "Equipamento", "1", "Store", "1015")).Single();
            Assert.Equal("COLETOR01", row.Element("EQP_NOME").Value);
            Assert.Equal("COLETOR", row.Element("EQP_TIPO").Value);
            Assert.Contains("Equipamento não cadastrado", Host.Fault("wsQuaraRel", "Valida_Equipamento", "Equipamento", "9", "Store", "1015"));

            Assert.Equal("2", Host.Call("wsQuaraRel", "Rec_CodEquipamento", "Store", "1015", "Equip", "ZEBRA01").Value);
            Assert.Equal("0", Host.Call("wsQuaraRel", "Rec_CodEquipamento", "Store", "1015", "Equip", "NADA").Value);

            // ValidaEqpto checks the equipment only where active tasking is on.
            Host.Run("wsQuaraRel", "ValidaEqpto", "Store", "1015", "Eqto", "COLETOR01");
            // At deposit 1015 the unknown name faults, yet the same name passes at store 3018,
            // where active tasking is off.
            Assert.Contains("NADA não cadastrado", Host.Fault("wsQuaraRel", "ValidaEqpto", "Store", "1015", "Eqto", "NADA"));
            Host.Run("wsQuaraRel", "ValidaEqpto", "Store", "3018", "Eqto", "NADA");
        }

        [Fact]
        public void EquipmentInUseIsClosedByAnUnexpectedLogoff()
        {
            // With two pieces of equipment in use, the first unexpected logoff closes them and
            // answers true. The second finds nothing open and answers false, so the close happens
            // only once.
            Grava_Equipamentos("1015", "SESSAO1", "1", "2");
            Assert.True(Logoff_Inesperado("1015", "SESSAO1"));
            Assert.False(Logoff_Inesperado("1015", "SESSAO1"));
        }

        [Fact]
        public void LogoffClosesTheDepositsEquipmentAndControlMap()
        {
            // The licence stand-in answers 0 at logoff: at a deposit ('D') the equipment in use is closed, and with
            // active tasking on the control map opened by the ping too.
            Grava_Equipamentos("1015", "SESSAO2", "1", "0");
            // The reply isn't checked; the ping is made so that the logoff has a control map to
            // close.
            Host.Call("wsQuaraRel", "Convocacao_Ativa", "Store", "1015", "SystemUser", "SESSAO2", "Equip", "COLETOR01", "Modulo", "5");
            Host.Run("wsQuaraRel", "Logoff", "servidor", "127.0.0.1", "sessao", "1", "Store", "1015", "User", "SESSAO2", "Equip", "COLETOR01");
            // False shows the logoff left nothing in use for an unexpected logoff to close.
            Assert.False(Logoff_Inesperado("1015", "SESSAO2"));

            // At a store ('L') with active tasking off, the logoff leaves the equipment in use.
            Grava_Equipamentos("3018", "SESSAO2", "1", "0");
            Host.Run("wsQuaraRel", "Logoff", "servidor", "127.0.0.1", "sessao", "1", "Store", "3018", "User", "SESSAO2", "Equip", "COLETOR01");
            // True shows the equipment stayed in use after this logoff, and this call also closes
            // it.
            Assert.True(Logoff_Inesperado("3018", "SESSAO2"));
        }

        [Fact]
        public void ActiveTaskingSettingsPerStore()
        {
            Assert.Equal("S", Host.Call("wsQuaraRel", "Utiliza_Convocacao_Ativa", "Store", "1015").Value);
            Assert.Equal("N", Host.Call("wsQuaraRel", "Utiliza_Convocacao_Ativa", "Store", "3018").Value);
            // Compared as text, so the ten-digit zero padding is part of what is checked.
            Assert.Equal("0000000030", Host.Call("wsQuaraRel", "Parametro_Tempo_Pooling").Value);
        }

        [Fact]
        public void ActiveTaskingHandsOutTheNextTaskUntilAnswered()
        {
            // Every ping below uses the same user, equipment and module, so each reply depends
            // only on the answers given in between.
            string[] ping = { "Store", "1015", "SystemUser", "OPERADOR1", "Equip", "COLETOR01", "Modulo", "5" };
            // The reply's values are the task code, the module and the description, in that order.
            Assert.Equal(new[] { "502", "5", "MOVIMENTAR PALETE 100001" }, Host.Values(Host.Call("wsQuaraRel", "Convocacao_Ativa", ping)));
            // Task 502 is OPERADOR1's alone; another user gets the task for anyone.
            Assert.Equal("501", Host.Values(Host.Call("wsQuaraRel", "Convocacao_Ativa",
                "Store", "1015", "SystemUser", "SESSAO3", "Equip", "COLETOR02", "Modulo", "5"))[0]);

            // A refused task doesn't come back to who refused it; an accepted one goes to no one else.
            Host.Run("wsQuaraRel", "Aceita_Tarefa_Convocada", "TarefaAceita", "N", "Store", "1015", "SystemUser", "OPERADOR1", "Equip", "COLETOR01", "Tarefa", "502");
            // After refusing 502, OPERADOR1 gets 501 even though SESSAO3 was just handed it, so
            // handing a task out doesn't reserve it.
            Assert.Equal("501", Host.Values(Host.Call("wsQuaraRel", "Convocacao_Ativa", ping))[0]);
            Host.Run("wsQuaraRel", "Aceita_Tarefa_Convocada", "TarefaAceita", "S", "Store", "1015", "SystemUser", "OPERADOR1", "Equip", "COLETOR01", "Tarefa", "501");
            // With 502 refused and 501 accepted, the first value is "0": no task is left for this
            // user.
            Assert.Equal("0", Host.Values(Host.Call("wsQuaraRel", "Convocacao_Ativa", ping))[0]);
        }

        [Fact]
        public void UserPermissionsAndMenu()
        {
            XElement[] rights = DatabaseTests.Rows(Host.Call("wsQuaraRel", "Dados_Usuario", "SystemUser", "OPERADOR1", "Store", "1015"));
            // Each right is a USR_PROGRAMA and USR_CAMPO pair, and both values must be on the same
            // row.
            Assert.Contains(rights, r => r.Element("USR_PROGRAMA").Value == "VGRFOPER" && r.Element("USR_CAMPO").Value == "TXTPERM_MOVIMENTACAO");
            Assert.Contains(rights, r => r.Element("USR_PROGRAMA").Value == "VGRFMENU" && r.Element("USR_CAMPO").Value == "MNU_INVENTARIO");

            string[] menu = DatabaseTests.Rows(Host.Call("wsQuaraRel", "Menu_Usuario", "SystemUser", "OPERADOR1")).Select(r => r.Element("OPCAO").Value).ToArray();
            // Assert.Equal on arrays checks count and order, so the menu must hold exactly these
            // two options, in this order.
            Assert.Equal(new[] { "MNU_MOVIMENTACAO", "MNU_RECEBIMENTO" }, menu);

            // The store argument is named "store" in lower case for this method. An unknown user
            // answers N rather than a fault.
            Assert.Equal("S", Host.Call("wsQuaraRel", "ParametrosPermissao", "SystemUser", "OPERADOR1", "store", "1015").Value);
            Assert.Equal("N", Host.Call("wsQuaraRel", "ParametrosPermissao", "SystemUser", "NINGUEM", "store", "1015").Value);
        }

        [Fact]
        public void StoreTypeAndCountry()
        {
            Assert.Equal("D", Host.Call("wsQuaraRel", "Tipo_Loja", "Store", "1015").Value);
            Assert.Equal("L", Host.Call("wsQuaraRel", "Tipo_Loja", "Store", "3018").Value);
            Assert.Equal("BRA", Host.Call("wsQuaraRel", "Pais", "Store", "1015").Value);
            // No PAIS0301: the default country.
            Assert.Equal("BRA", Host.Call("wsQuaraRel", "Pais", "Store", "3018").Value);
        }

        [Fact]
        public void RetailCustomerByCpf()
        {
            XElement row = DatabaseTests.Rows(Host.Call("wsQuaraRel", "Clientes_Varejo", "Store", "1015", "CpfCnpj", "12345678909")).Single();
            Assert.Equal("CLIENTE VAREJO MODELO", row.Element("clv_razao_social").Value);
            // A value with punctuation and too few digits faults instead of returning no rows.
            Assert.Contains("CPF/CNPJ inválido", Host.Fault("wsQuaraRel", "Clientes_Varejo", "Store", "1015", "CpfCnpj", "123.456"));
        }

        [Fact]
        public void LabelFormats()
        {
            XElement[] rows = DatabaseTests.Rows(Host.Call("wsQuaraRel", "Formatos_Etiqueta"));
            Assert.Contains(rows, r => r.Element("FORMATO").Value == "GONDOLA" && r.Element("DESCRICAO").Value == "ETIQUETA DE GONDOLA");
            Assert.Contains(rows, r => r.Element("FORMATO").Value == "PRODUTO");
        }

        [Fact]
        public void DatabaseObjectsAreChecked()
        {
            // The list mixes ';' and ',' separators and a leading space, and the call is still
            // accepted.
            Host.Run("wsQuaraRel", "VerificarObjetos", "strObjetos", "AG5CEQPT;dac, USER_OBJECTS");
            string fault = Host.Fault("wsQuaraRel", "VerificarObjetos", "strObjetos", "AG5CEQPT;NAOEXISTE");
            // Only the missing object follows the colon; AG5CEQPT, which exists, isn't named.
            Assert.Contains("Objetos não encontrados no banco de dados: NAOEXISTE", fault);
        }
    }
}

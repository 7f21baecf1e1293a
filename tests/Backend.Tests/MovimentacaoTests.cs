/*
 * Exercises warehouse moves through wsMovimentacao and wsMovimentacaoLivre. Stock is read back
 * with SelectInfo and ConsultaLotes, and tasks with MovPendente, BuscaAtividade and
 * ListaMovimentacoes. Forms are arrays of name, value pairs, so each odd index holds the value of
 * the name before it. Tests change those values by index between a failing and a succeeding call.
 * Each test keeps to its own tasks, pallets and addresses because they share one database.
 */
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace Backend.Tests
{
    // wsMovimentacao (directed moves, put-away, picked pallets) and wsMovimentacaoLivre (free moves) on the tasks and
    // stock of seed.sql, through PC_SOLRITRA_RF_MOV and PC_SOLRITRA_RF_SEP.
    public class MovimentacaoTests
    {
        const string M = "wsMovimentacao", L = "wsMovimentacaoLivre";

        /// <summary>
        /// Invariant culture, so a decimal point reads the same on any machine.
        /// </summary>
        static decimal Num(XElement e) { return decimal.Parse(e.Value, CultureInfo.InvariantCulture); }

        static XElement[] Rows(string service, string method, params string[] fields)
        {
            return DatabaseTests.Rows(Host.Call(service, method, fields));
        }

        // units of the product on the pallet at the address
        static decimal Stock(string item, string address, string pallet)
        {
            // Single needs exactly one row for item, address and pallet, and throws once the
            // location is emptied. That is why FreeMoveOfAPallet checks the emptied origin with
            // Assert.Empty.
            return Num(Rows(L, "SelectInfo", "SystemUser", "OPERADOR1", "Store", "1015", "Prod", item, "endereco", address, "Pallet", pallet)
                .Single().Element("QtdUnd"));
        }

        /// <summary>
        /// Collects one column from every row, for membership checks on task codes.
        /// </summary>
        static string[] Activities(XElement[] rows, string column)
        {
            return rows.Select(r => r.Element(column).Value).ToArray();
        }

        [Fact]
        public void PendingTasksAreListedAndStarted()
        {
            // With enderecamento true the put-away tasks are listed, and 9301 must be among them.
            Assert.Contains("9301", Activities(Rows(M, "MovPendente", "SystemUser", "OPERADOR1", "Store", "1015", "enderecamento", "true"), "MIT_COD_ATIV"));
            Assert.Equal("S", Host.Call(M, "ParametrosPermissao", "SystemUser", "OPERADOR1", "store", "1015").Elements().Single().Value);
            // Index 5 is the product or pallet code and index 7 says whether it is a pallet.
            // Pallet 200002 leads to task 9301 for product 13579.
            string[] start = { "SystemUser", "OPERADOR1", "Store", "1015", "Produto_ou_Pallet", "200002", "Tipo_Pallet", "true",
                "Atividade_Escolhida", "0", "enderecamento", "true", "tipoMov", "DR" };
            XElement line = Rows(M, "SelectMovimentos", start).Single();
            Assert.Equal("9301", line.Element("MIT_COD_ATIV").Value);
            Assert.Equal("13579", line.Element("CODPRO").Value);
            // Switching to an unknown EAN looked up as a product, not a pallet, gives the
            // not-registered fault.
            start[5] = "7890000099999"; start[7] = "false";
            Assert.Contains("Produto não cadastrado", Host.Fault(M, "SelectMovimentos", start));

            XElement rr = Rows(M, "ListaMovimentacoes", "SystemUser", "OPERADOR1", "Store", "1015", "tipoMovimentacao", "RR")
                .Single(r => r.Element("ATIVIDADE").Value == "9304");
            // The last column of the 9304 line is an address, answered in the dotted form, while
            // forms post addresses with a dash before the last digit.
            Assert.Equal("2.001.003.02.1", rr.Elements().Last().Value);
            XElement task = Rows(M, "BuscaAtividade", "SystemUser", "OPERADOR1", "codAtiv", "9302", "tipoMovimentacao", "RP").Single();
            Assert.Equal("2.001.002.01.1", task.Element("mit_end_origem").Value);
            Assert.Equal("2.001.001.01.1", task.Element("mit_end_destino").Value);
        }

        [Fact]
        public void DirectedMoveTakesStockAndLotToTheDestination()
        {
            // Index 13 is the destination. The first try posts an address other than the task's
            // and is refused; the second posts the right one.
            string[] move = { "Store", "1015", "SystemUser", "OPERADOR1", "CodMov", "9302", "Pallet_Prod", "200001", "Origem", "2.001.002.01-1",
                "DocaOrigem", "0", "Destino", "2.001.001.02-1", "DocaDestino", "0", "Qtde", "1", "Lote", "L2468A", "validade", "1261231",
                "pCodigoAgregacao", "", "pDataFabricacao", "01/03/25" };
            Assert.Contains("Endereço de destino incorreto", Host.Fault(M, "GravaMov", move));
            move[13] = "2.001.001.01-1";
            Host.Run(M, "GravaMov", move);
            // After moving 1 unit, 108 remain on pallet 200001 at the origin, and the lot row
            // agrees.
            Assert.Equal(108m, Stock("24686", "2.001.002.01-1", "200001"));
            Assert.Equal(108m, Num(Rows(L, "ConsultaLotes", "Store", "1015", "CodItem", "24686", "Endereco", "2.001.002.01-1").Single().Element("ELT_QUANTIDADE")));
            // The completed task no longer shows in the pending list.
            Assert.DoesNotContain("9302", Activities(Rows(M, "MovPendente", "SystemUser", "OPERADOR1", "Store", "1015", "enderecamento", "false"), "MIT_COD_ATIV"));
        }

        [Fact]
        public void SavedMoveWithTheShortList()
        {
            // Index 17 is the quantity. 5 is more than the task asks, while 2 is accepted and
            // leaves 40 at the origin.
            string[] move = { "Store", "1015", "SystemUser", "OPERADOR1", "CodMov", "9303", "Pallet_Prod", "200003", "Origem", "2.001.003.02-1",
                "DocaOrigem", "0", "Destino", "2.001.001.02-1", "DocaDestino", "0", "Qtde", "5", "Lote", "" };
            Assert.Contains("Quantidade maior que a solicitada", Host.Fault(M, "SalvaMovimentacao", move));
            move[17] = "2";
            Host.Run(M, "SalvaMovimentacao", move);
            Assert.Equal(40m, Stock("13579", "2.001.003.02-1", "200003"));
        }

        [Fact]
        public void ReleasedTaskIsOpenToOthers()
        {
            // While OPERADOR1 holds 9304, OUTRO finds nothing. After the release OUTRO sees it,
            // and a second release faults.
            string[] other = { "SystemUser", "OUTRO", "codAtiv", "9304", "tipoMovimentacao", "RR" };
            Assert.Empty(Rows(M, "BuscaAtividade", other));
            Host.Run(M, "DesalocaTarefa", "SystemUser", "OPERADOR1", "Store", "1015", "Atividade_Escolhida", "9304");
            Assert.Equal("200003", Rows(M, "BuscaAtividade", other).Single().Element("mit_pallet_ean").Value);
            Assert.Contains("não está alocada", Host.Fault(M, "DesalocaTarefa", "SystemUser", "OPERADOR1", "Store", "1015", "Atividade_Escolhida", "9304"));
        }

        [Fact]
        public void CollectPalletTask()
        {
            // Creates a collect task from task 9302's origin. The RE list then ends with the first
            // three parts of that origin. Task 1 does not exist and faults.
            Host.Run(M, "GeraAtividadeRecolhePallet", "Store", "1015", "CodMov", "9302", "Origem", "2.001.002.01-1");
            Assert.Equal("2.001.002", Rows(M, "ListaMovimentacoes", "SystemUser", "OPERADOR1", "Store", "1015", "tipoMovimentacao", "RE")
                .Single().Elements().Last().Value);
            Assert.Contains("Atividade não encontrada", Host.Fault(M, "GeraAtividadeRecolhePallet", "Store", "1015", "CodMov", "1", "Origem", "2.001.002.01-1"));
        }

        [Fact]
        public void AddressCorrection()
        {
            string[] fix = { "Store", "1015", "SystemUser", "OPERADOR1", "Produto", "24686", "Endereco", "2.001.001.02-1", "Tipo", "1",
                "Qtde", "5", "Validade", "1261231", "Patele", "0" };
            Assert.Contains("Produto Reservado no endereço 2.001.001.01-1", Host.Fault(M, "Corrige_Endereco", fix));
            fix[7] = "2.001.003.01-1"; fix[9] = "2";
            Assert.Contains("Endereço bloqueado", Host.Fault(M, "Corrige_Endereco", fix));
            fix[7] = "2.001.005.01-1"; fix[11] = "30"; fix[15] = "200005";
            Host.Run(M, "Corrige_Endereco", fix);
            Assert.Equal(30m, Stock("24686", "2.001.005.01-1", "200005"));
        }

        [Fact]
        public void AdjustmentReasonsAndLog()
        {
            // cod_motivo is trimmed before matching, so padding does not hide code 01.
            Assert.Equal("AVARIA", Rows(M, "Motivos_Ajuste").Single(r => r.Element("cod_motivo").Value.Trim() == "01").Element("tab_conteudo").Value);
            // the log (PC_SOLRITRA_RF_EXP) is read by no method
            Host.Run(M, "GravaLog_Ajuste", "Store", "1015", "Transacao", "SEP", "atividade", "9401", "CodProd", "24686", "qtdeIni", "12",
                "qtdeAj", "10", "SystemUser", "OPERADOR1", "Motivo", "2", "Observ", "FALTA", "Mapa", "9102");
        }

        [Fact]
        public void PickedPalletsAreJoined()
        {
            // Load 9102 and client 7005 of pallet 200011 are the values the join form then posts.
            XElement load = Rows(M, "Carga_Cliente", "pallet", "200011").Single();
            Assert.Equal("9102", load.Element("pall_romaneio").Value);
            Assert.Equal("7005", load.Element("pall_cliente").Value);
            // Index 13 is the quantity. 50 exceeds the origin pallet, while 5 succeeds and leaves
            // 7 on the origin and 5 on the destination.
            string[] join = { "Store", "1015", "Cliente", "7005", "Carga", "9102", "PaleteOri", "200011", "PaleteDest", "200012", "Prod", "2468",
                "Quant", "50", "Usuario", "OPERADOR1" };
            Assert.Contains("Quantidade maior que a do palete de origem", Host.Fault(M, "JuntaPallet", join));
            join[13] = "5";
            Host.Run(M, "JuntaPallet", join);
            Assert.Equal(7m, Num(Rows(M, "Quant_Pallet", "pallet", "200011", "produto", "2468").Single().Element("quant")));
            Assert.Equal(5m, Num(Rows(M, "Quant_Pallet", "pallet", "200012", "produto", "2468").Single().Element("quant")));
        }

        [Fact]
        public void FreeMoveOfAPallet()
        {
            string[] check = { "SystemUser", "OPERADOR1", "Store", "1015", "Prod", "24686", "endereco", "2.001.004.01-1", "Pallet", "200004", "Tipo", "O" };
            // Six values compared in order, the pallet first. Index 7 then swaps the origin for a
            // blocked address.
            string[] answer = Host.Call(L, "Valida_Movimentacao", check).Elements().Select(e => e.Value).ToArray();
            Assert.Equal(new[] { "200004", "1", "1", "2", "0", "002 - GALPAO CROSS" }, answer);
            check[7] = "2.001.003.01-1";
            Assert.Contains("Endereço bloqueado", Host.Fault(L, "Valida_Movimentacao", check));
            // Continua_mov follows the validation before the move itself is written.
            Host.Run(L, "Continua_mov", "Store", "1015", "SystemUser", "OPERADOR1", "Prod", "24686", "Pallet", "200004", "EndOrigem", "2.001.004.01-1", "Tipo", "O");

            string[] move = { "Store", "1015", "SystemUser", "OPERADOR1", "Prod", "24686", "Pallet", "200004", "EndOrigem", "2.001.004.01-1",
                "EndDestino", "2.009.009.09-9", "Lote", "L2468B", "Validade", "1270331", "QtdeMov", "96" };
            Assert.Contains("Endereço de destino inválido", Host.Fault(L, "GravaMov", move));
            move[11] = "2.001.004.02-1";
            Assert.Equal("200004", Host.Call(L, "GravaMov", move).Value);
            Assert.Equal(96m, Stock("24686", "2.001.004.02-1", "200004"));
            Assert.Equal("L2468B", Rows(L, "ConsultaLotes", "Store", "1015", "CodItem", "24686", "Endereco", "2.001.004.02-1").Single().Element("ELT_LOTE").Value);
            Assert.Empty(Rows(L, "SelectInfo", "SystemUser", "OPERADOR1", "Store", "1015", "Prod", "24686", "endereco", "2.001.004.01-1", "Pallet", "200004"));
        }

        [Fact]
        public void RedZoneAddressesAndLotControl()
        {
            // Exactly one address is answered for the item, with its pallet in les_nro_pallet_3.
            XElement row = Rows(L, "SelectNEnderecos", "SystemUser", "OPERADOR1", "Store", "1015", "Prod", "24686").Single();
            Assert.Equal("9.001.001.01-1", row.Element("endereco").Value);
            Assert.Equal("200009", row.Element("les_nro_pallet_3").Value);
            // Controle_Lote answers the text 0 for item 13579.
            Assert.Equal("0", Host.Call(L, "Controle_Lote", "CodItem", "13579").Value);
        }
    }
}

/*
 * Prints labels, shelf tags, vouchers and label files through the host's services and checks what
 * actually came out. PDF output is found as a new file in the user's PDF folder and read back with
 * pdftotext; for barcodes it is rendered with pdftoppm and decoded with ZXing. ZPL output is read
 * from the file the ZEBRA01 queue overwrites for each job. Pdf and Zpl each start the print
 * themselves and then wait for the expected text. Pdf stores the file it matched in a static
 * field, and Barcode and pdfinfo read that field, so they must come right after the Pdf call that
 * made the file.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using SOLRITRAMobi.Print;
using Xunit;

namespace Backend.Tests
{
    // Printing through the printers' stand-in, Debian's CUPS (start.sh): LASER01 is a cups-pdf queue, whose PDFs land in
    // ~/PDF of the user who prints (the host's, the tests'), ZEBRA01 takes raw ZPL and writes each job over
    // /var/spool/zebra/ZEBRA01. Label formats: web/etqs. Item 1601-2, receipt 1601, return 1601 (seed.sql).
    public class ImpressaoTests
    {
        /// <summary>
        /// The PDF folder under the profile of the user running the tests.
        /// </summary>
        static readonly string pdfs = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "PDF");
        /// <summary>
        /// Resolved from the test output folder by climbing five levels, so it depends on the build
        /// output staying at that depth.
        /// </summary>
        static readonly string etqs = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../008_SOLRITRAQuaraRel/web/etqs"));
        const string zebra = "/var/spool/zebra/ZEBRA01";
        static string pdf; // the file that Pdf found last

        static string[] Files(string folder, string pattern)
        {
            // A missing folder counts as empty, so the snapshot taken before the first print, when
            // the folder may not exist yet, is still valid.
            return Directory.Exists(folder) ? Directory.GetFiles(folder, pattern) : new string[0];
        }

        // The text of the PDF that `print` made: a new file of ~/PDF (shared by every stack) holding `expected`,
        // polled for up to a minute while CUPS converts the job.
        static string Pdf(Action print, string expected)
        {
            // Snapshot of the existing PDFs; any older file holding the same text is excluded and
            // cannot be matched.
            string[] before = Files(pdfs, "*.pdf");
            print();
            // Sleep sits in the loop's iterator and runs after each pass, so 120 passes of 500 ms
            // give about a minute.
            for (int i = 0; i < 120; i++, Thread.Sleep(500))
                foreach (string file in Files(pdfs, "*.pdf").Except(before))
                {
                    // With -layout the text keeps the page's columns, and - sends it to standard
                    // output, which is read in full before WaitForExit.
                    Process p = Process.Start(new ProcessStartInfo("pdftotext", "-layout \"" + file + "\" -") { UseShellExecute = false, RedirectStandardOutput = true });
                    string text = p.StandardOutput.ReadToEnd();
                    p.WaitForExit();
                    // A new PDF without the expected text, such as another job's, is skipped and
                    // read again on later passes, since the snapshot is not updated.
                    if (text.Contains(expected)) { pdf = file; return text; }
                }
            throw new TimeoutException("no PDF holds " + expected);
        }

        // The barcode on the first page of a PDF, rendered at 300 dpi and read by ZXing (trying harder: the whole page).
        static string Barcode(string file)
        {
            // The image name is the PDF's name inside the temp folder; with -singlefile pdftoppm
            // only appends .png to it.
            string png = Path.Combine(Path.GetTempPath(), Path.GetFileNameWithoutExtension(file));
            Process.Start(new ProcessStartInfo("pdftoppm", "-singlefile -r 300 -png \"" + file + "\" \"" + png + "\"") { UseShellExecute = false }).WaitForExit();
            string text;
            // The bitmap is disposed before the image is deleted; when Decode finds no barcode it
            // gives null, and so does this method.
            using (Bitmap page = new Bitmap(png + ".png"))
                text = new ZXing.BarcodeReader { Options = { TryHarder = true } }.Decode(page)?.Text;
            File.Delete(png + ".png");
            return text;
        }

        // The ZPL that `print` sent to ZEBRA01, once the queue has written it (up to a minute).
        static string Zpl(Action print, string expected)
        {
            // The start time is set one second before printing, so a write whose file time is
            // slightly behind the clock still counts as new, while a file left by an earlier job
            // does not.
            DateTime start = DateTime.UtcNow.AddSeconds(-1);
            print();
            for (int i = 0; i < 120; i++, Thread.Sleep(500))
                if (File.Exists(zebra) && File.GetLastWriteTimeUtc(zebra) >= start && File.ReadAllText(zebra).Contains(expected))
                    return File.ReadAllText(zebra);
            throw new TimeoutException("ZEBRA01 printed no " + expected);
        }

        [Fact]
        public void PrinterListsNameTheQueues()
        {
            // Both printers of the equipment table, in that order, must also appear in the host's
            // installed list as a name followed by a bar, and among the printers
            // Printer.ListPrinters finds on this machine.
            string[] equipment = DatabaseTests.Rows(Host.Call("wsRecebimento", "ListaImpressoras", "loja", "1015", "usuario", "OPERADOR1"))
                .Select(r => r.Element("EQP_NOME").Value).ToArray();
            Assert.Equal(new[] { "ZEBRA01", "LASER01" }, equipment);
            string installed = Host.Call("wsQuaraRel", "Impressoras").Value;
            Assert.All(equipment, name => Assert.Contains(name + "|", installed));
            Assert.Subset(Printer.ListPrinters().ToHashSet(), equipment.ToHashSet());
        }

        [Fact]
        public void PalletLabelOfTheReceipt()
        {
            // The wait text is looked for in the pallet label of receipt 1601; an unknown receipt
            // faults with a message.
            string text = Pdf(() => Host.Run("wsRecebimento", "ImprimirEtiqueta", "Store", "1015", "User", "OPERADOR1", "CodRec", "1601",
                "Impressora", "LASER01"), "0000000160001");
            Assert.Contains("CAFE TORRADO E MOIDO 500G", text);
            Assert.Contains("01/06/26", text);
            Assert.Contains("CX/10", text);
            Assert.Contains("Não foi possível carregar os dados do pallet", Host.Fault("wsRecebimento", "ImprimirEtiqueta",
                "Store", "1015", "User", "OPERADOR1", "CodRec", "9999", "Impressora", "LASER01"));
        }

        [Fact]
        public void GondolaLabelOnPaperAndOnTheZebra()
        {
            // The store's label format is read first and passed back as pCodigoEtiqueta, so the
            // same format drives both the paper and the Zebra print.
            string format = Host.Call("wsAuditoria", "Etiquetas", "Store", "1015").Value;
            string text = Pdf(() => Host.Run("wsAuditoria", "ImpressaoDinamico", "pStore", "1015", "pPrintName", "LASER01",
                "pCodigoEtiqueta", format, "pEAN", "7890000016018", "pZebra", "false"), "CAFE TORRADO E MOIDO PACOTE 500G");
            Assert.Contains("CD CENTRAL", text);
            Assert.Contains("Cod. 16012", text);
            Assert.Contains("R$ 18.90", text);
            Assert.Contains("CAFE 500G", text);
            Assert.Contains("Loja 1015", text);
            // The barcode must decode to the EAN itself, which proves it was drawn and not only
            // printed as text.
            Assert.Equal("7890000016018", Barcode(pdf));

            // With pZebra true the same label goes to ZEBRA01 as ZPL, where ^FD and ^FS enclose
            // each field's data and ^XA opens the label.
            string zpl = Zpl(() => Host.Run("wsAuditoria", "ImpressaoDinamico", "pStore", "1015", "pPrintName", "ZEBRA01",
                "pCodigoEtiqueta", format, "pEAN", "7890000016018", "pZebra", "true"), "^FDCAFE TORRADO E MOIDO 500G^FS");
            Assert.StartsWith("^XA", zpl);
            Assert.Contains("^FDR$ 18.90^FS", zpl);
            Assert.Contains("^FD7890000016018^FS", zpl);
            // A second product checks the unit price field, which only this label carries.
            Assert.Contains("^FDP/UN:R$6,50^FS", Zpl(() => Host.Run("wsAuditoria", "ImpressaoDinamico", "pStore", "1015", "pPrintName", "ZEBRA01",
                "pCodigoEtiqueta", format, "pEAN", "7890000015042", "pZebra", "true"), "^FDBOLO DE FUBA UN^FS"));

            // An unknown store faults instead of printing.
            Assert.Contains("Dados não encontrados", Host.Fault("wsAuditoria", "ImpressaoDinamico", "pStore", "9990", "pPrintName", "LASER01",
                "pCodigoEtiqueta", format, "pEAN", "7890000016018", "pZebra", "false"));
        }

        [Fact]
        public void ShelfLabelOfTheFixedLayout()
        {
            string text = Pdf(() => Host.Run("wsAuditoria", "Impressao", "loja", "1015", "PrintName", "LASER01", "codigo", "16012",
                "EAN", "7890000016018", "Descricao1", "CAFE EM OFERTA", "Descricao2", "", "Descricao3", "", "Descricao4", "", "Descricao5", "",
                "Descricao6", "", "Descricao7", "", "Descricao8", "", "Descricao9", "", "Valor", "18.90"), "CAFE EM OFERTA");
            Assert.Contains("16012", text);
            Assert.Contains("18.90", text);
            Assert.Contains("7890000016018", text);
            // Equal first and last positions mean the description is printed once, and the empty
            // descriptions add nothing.
            Assert.Equal(text.IndexOf("CAFE EM OFERTA"), text.LastIndexOf("CAFE EM OFERTA"));
            Assert.Equal("7890000016018", Barcode(pdf));
            // Store 700's format PAISAGEM prints across the page.
            Pdf(() => Host.Run("wsAuditoria", "Impressao", "loja", "7005", "PrintName", "LASER01", "codigo", "16012",
                "EAN", "7890000016018", "Descricao1", "CAFE DEITADO", "Descricao2", "", "Descricao3", "", "Descricao4", "", "Descricao5", "",
                "Descricao6", "", "Descricao7", "", "Descricao8", "", "Descricao9", "", "Valor", "18.90"), "CAFE DEITADO");
            // pdfinfo reports the page size in points; 841 wide by 595 high is a landscape page.
            Process info = Process.Start(new ProcessStartInfo("pdfinfo", "\"" + pdf + "\"") { UseShellExecute = false, RedirectStandardOutput = true });
            Assert.Contains("841 x 595", info.StandardOutput.ReadToEnd());
        }

        [Fact]
        public void LabelSettingsAndPrice()
        {
            Assert.Equal("GONDOLA", Host.Call("wsAuditoria", "Etiquetas", "Store", "1015").Value);
            // A store without a configured format answers an empty string instead of a fault.
            Assert.Equal("", Host.Call("wsAuditoria", "Etiquetas", "Store", "3018").Value);
            Assert.Equal("PRODUTO", Host.Call("wsDevolucao", "Impressao_Etiquetas", "loja", "1015").Value);
            Assert.Equal("", Host.Call("wsDevolucao", "Impressao_Etiquetas", "loja", "3018").Value);
            // The price comes back as 18.9 with no trailing zero; an unknown EAN answers 0.
            Assert.Equal("18.9", Host.Call("wsAuditoria", "GetPrecoImpressao", "EAN", "7890000016018", "loja", "1015").Value);
            Assert.Equal("0", Host.Call("wsAuditoria", "GetPrecoImpressao", "EAN", "7890000099999", "loja", "1015").Value);
            // Nine layout lines, each a field name followed by three numbers separated by
            // semicolons.
            string[] config = Host.Values(Host.Call("wsAuditoria", "GetEtqGonConfig"));
            Assert.Equal(9, config.Length);
            Assert.Equal("DESCRICAO;10;5;10", config[0]);
        }

        [Fact]
        public void ReturnVoucher()
        {
            string text = Pdf(() => Host.Run("wsDevolucao", "Impressao", "loja", "1015", "PrintName", "LASER01", "TipoEtiqueta", "PRODUTO",
                "codigo", "1601"), "Devolucao 1601");
            // Its one item, once; return 1601 of store 301 is another store's, and none of its items is printed.
            Assert.Single(text.Split(new[] { "CAFE 500G" }, StringSplitOptions.None).Skip(1));
            // The other store's item must not appear, and the quantity and total come from this
            // return's only item.
            Assert.DoesNotContain("FEIJAO", text);
            Assert.Contains("2.000", text);
            Assert.Contains("Total R$ 37.80", text);
            Assert.Contains("Dados não encontrados", Host.Fault("wsDevolucao", "Impressao", "loja", "1015", "PrintName", "LASER01",
                "TipoEtiqueta", "PRODUTO", "codigo", "9999"));
        }

        [Fact]
        public void GondolaFileForTheStoreSystem()
        {
            // Files already there are excluded, and Single fails if a run writes anything but
            // exactly one new file.
            string[] before = Files(etqs, "etqGondola_1015_*.etq");
            Host.Run("wsAuditoria", "ImpressaoArquivo", "loja", "1015", "Produtos", "16012", "Produtos", "0", "Produtos", "0");
            string file = Files(etqs, "etqGondola_1015_*.etq").Except(before).Single();
            string line = File.ReadAllText(file).TrimEnd();
            // A further batch takes the next number, keeping the first file.
            Host.Run("wsAuditoria", "ImpressaoArquivo", "loja", "1015", "Produtos", "16012", "Produtos", "0", "Produtos", "0");
            // The second batch must write a file other than the first, so a new number is taken
            // instead of overwriting.
            string next = Files(etqs, "etqGondola_1015_*.etq").Except(before).Single(f => f != file);
            // A code that is not in the item table is skipped, and the batch still ends.
            Host.Run("wsAuditoria", "ImpressaoArquivo", "loja", "1015", "Produtos", "16012", "Produtos", "99990", "Produtos", "0", "Produtos", "0");
            string skipping = Files(etqs, "etqGondola_1015_*.etq").Except(before).Single(f => f != file && f != next);
            string skippingLine = File.ReadAllText(skipping).TrimEnd();
            // The files are deleted before the asserts, so a failed assert does not leave them in
            // the label folder.
            File.Delete(file);
            File.Delete(next);
            File.Delete(skipping);
            // Skipping code 99990 leaves the line equal to the first batch's, so the unknown code
            // adds nothing.
            Assert.Equal(line, skippingLine);
            // The record is fixed-width: the short description is padded to 25 characters, and the
            // price 18.90 is written as 00001890.
            Assert.StartsWith("I00016012" + "7890000016018" + "CAFE 500G".PadRight(25) + "00" + "00001890" + "01" + "0000500", line);
            Assert.Contains("CAFE TORRADO E MOIDO 500G", line);
            // ISSPED begins with the same line followed by further fields, and is read where the
            // host leaves it.
            string iss = File.ReadAllText(Path.Combine(etqs, "ISSPED"));
            Assert.StartsWith(line + "00016UN00001" + "1800", iss);
        }

        [Fact]
        public void LabelRequestedFromTheTerminal()
        {
            // The terminal's request only queues a row in AG5ETQRF with status P, which the query
            // reads back directly.
            Host.Run("wsProduto", "Impressao", "filial", "1015", "CodItem", "16012");
            Assert.Equal("16012|7890000016018|18.90|P", Host.Db("SELECT ETQ_COD_ITEM || '|' || ETQ_EAN || '|' || ETQ_PRECO || '|' || ETQ_STATUS "
                + "FROM AG5ETQRF WHERE ETQ_FILIAL = 1015"));
            // An item code that is not registered faults instead of queueing.
            Assert.Contains("Produto nao cadastrado", Host.Fault("wsProduto", "Impressao", "filial", "1015", "CodItem", "99990"));
        }
    }
}

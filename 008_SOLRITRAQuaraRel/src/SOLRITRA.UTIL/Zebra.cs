using System.Diagnostics;

namespace SOLRITRA.UTIL
{
    /// <summary>
    /// Envia texto cru (ZPL) para a impressora pelo nome, sem passar pelo driver (fila "raw" do CUPS).
    /// </summary>
    public static class Zebra
    {
        public static bool SendStringToPrinter(string szPrinterName, string szString)
        {
            ProcessStartInfo info = new ProcessStartInfo("lp", "-d \"" + szPrinterName + "\" -o raw");
            info.UseShellExecute = false;
            info.RedirectStandardInput = true;
            using (Process lp = Process.Start(info))
            {
                lp.StandardInput.Write(szString);
                lp.StandardInput.Close();
                lp.WaitForExit();
                return lp.ExitCode == 0;
            }
        }
    }
}

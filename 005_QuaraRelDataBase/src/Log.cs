using System;
using System.IO;
using System.Text;

namespace QuaraRel.Server.Log
{
    /// <summary>
    /// Log do servidor: uma linha por chamada, no arquivo do dia da pasta da configuracao "dir".
    /// </summary>
    public static class Log
    {
        public static void Write(string pClasse, string pMetodo, string pRotina, string pMensagem)
        {
            try
            {
                string logDir = System.Configuration.ConfigurationSettings.AppSettings["dir"];

                if (!Directory.Exists(logDir))
                    Directory.CreateDirectory(logDir);

                StringBuilder sLog = new StringBuilder();
                sLog.Append(DateTime.Now.ToString("HH:mm:ss:fff") + " == ");
                sLog.Append("Classe: " + pClasse.PadRight(30));
                sLog.Append("Método: " + pMetodo.PadRight(40));
                sLog.Append("Rotina: " + pRotina.PadRight(50));
                sLog.Append("Mensagem: " + (pMensagem ?? "").Replace("\r", "").Replace("\n", "") + "\r\n");

                File.AppendAllText(Path.Combine(logDir, "log_" + DateTime.Now.ToString("yyyyMMdd") + ".log"), sLog.ToString());
            }
            catch (IOException)
            {
                //Nao esta conseguindo gravar o log, deixa sem fazer nada
            }
        }
    }
}

/*
 * Checks the web services' answers against values the test can work out itself: the .asmx files on
 * disk, the local clock, the file version of the service assembly, and the files a login writes in
 * the web folder. Login calls come from other client addresses through FaultFrom, so the
 * connection and log files they touch are not those of the other calls. The login test puts
 * folders where files would be written and removes them in finally, so a later run starts without
 * them.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using Xunit;

namespace Backend.Tests
{
    // 008 through the started host: the jobs that need no database.
    public class ServerTests
    {
        /// <summary>
        /// The version is read once from the file version of the assembly holding wsQuaraRel's
        /// common type. Both version calls and a successful version check at login must match it.
        /// </summary>
        private static readonly string version =
            FileVersionInfo.GetVersionInfo(typeof(SOLRITRA.QuaraRel.wsQuaraRel.common).Assembly.Location).FileVersion;

        [Fact]
        public void EveryServiceOfTheWebApplicationAnswersItsWsdl()
        {
            // The web folder is found five levels up from the test output directory.
            string web = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../008_SOLRITRAQuaraRel/web");
            string[] services = Directory.GetFiles(web, "*.asmx");
            // The count fails whenever an .asmx is added or removed, so it must follow the
            // services.
            Assert.Equal(28, services.Length);
            foreach (string service in services)
                Assert.Contains("wsdl:definitions", Host.Get(Path.GetFileName(service) + "?wsdl"));
        }

        [Fact]
        public void ServerTimeIsNow()
        {
            // Both clock methods must answer a time that parses with the invariant culture.
            foreach (string method in new[] { "SyncDateTime", "DateTimeServer" })
            {
                DateTime server = DateTime.Parse(Host.Call("wsQuaraRel", method).Value, CultureInfo.InvariantCulture);
                // One minute either way leaves room for the call itself.
                Assert.InRange(server, DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
            }
        }

        [Fact]
        public void VersionsAreTheServiceFileVersion()
        {
            Assert.Equal(version, Host.Call("wsQuaraRel", "GetVersao_WMS").Value);
            Assert.Equal(version, Host.Call("wsQuaraRel", "GetVersao_Store").Value);
        }

        [Fact]
        public void AmountInWords()
        {
            // The value 1234.56 is sent with "." as its decimal point.
            Assert.Equal("Um Mil, Duzentos e Trinta e Quatro Reais e Cinquenta e Seis Centavos",
                Host.Call("wsQuaraRel", "GetValExtenso", "valor", "1234.56").Value);
        }

        [Fact]
        public void LoginRefusesAWrongVersionAndTheLicence()
        {
            // From an address of its own: a login rewrites its address's connection file, which the other jobs' calls read.
            string[] login = { "user", "wms", "password", "x", "contexto", "1", "servidor", "127.0.0.1", "versao", "0.0", "programa", "WMS" };
            // versao 0.0 differs from the file version, so the login stops there, before the
            // licence check.
            Assert.Contains("Versão incompatível no servidor", Host.FaultFrom("127.0.0.2", "wsQuaraRel", "GetLogin", login));

            // Index 9 holds the versao value of the name/value array. With the right version, the
            // login gets as far as the licence refusal.
            login[9] = version;
            string web = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../008_SOLRITRAQuaraRel/web"));
            // The loop runs twice, so a repeated refusal must also leave no login_ file.
            for (int i = 0; i < 2; i++)
            {
                Assert.Contains("Licença Expirada", Host.FaultFrom("127.0.0.2", "wsQuaraRel", "GetLogin", login));
                // A refused login opens no session, so it records none to be logged off later.
                Assert.Empty(Directory.GetFiles(web, "login_*.txt"));
            }

            // Files that can't be written, here as folders stand in their place: a log is done without,
            // but a connection file that isn't written fails the login.
            string log = Path.Combine(web, "log", "log_127.0.0.3_" + DateTime.Now.ToString("yyyyMMdd") + ".log");
            string connection = Path.Combine(web, "Conn_127_0_0_3.con");
            // A folder at the day's log path cannot be written as a file, yet the login still
            // reaches the licence refusal.
            Directory.CreateDirectory(log);
            try
            {
                Assert.Contains("Licença Expirada", Host.FaultFrom("127.0.0.3", "wsQuaraRel", "GetLogin", login));
                // The connection file the previous login wrote is removed so a folder can take its
                // name. The fault then names that file.
                File.Delete(connection);
                Directory.CreateDirectory(connection);
                Assert.Contains("Conn_127_0_0_3.con", Host.FaultFrom("127.0.0.3", "wsQuaraRel", "GetLogin", login));
            }
            finally
            {
                Directory.Delete(log);
                // The connection folder exists only if the test got that far.
                if (Directory.Exists(connection))
                    Directory.Delete(connection);
            }
        }

        [Fact]
        public void CompareReleaseAgainstTheReleaseFolderAndPing()
        {
            // Files are reported as upper-cased name:action pairs joined by semicolons: old.exe as
            // DELETE, LEIAME.TXT as ADD.
            Assert.Equal("OLD.EXE:DELETE;LEIAME.TXT:ADD",
                Host.Call("wsAtualizacao", "CompareRelease", "strMobileRelease", "old.exe:1.0.0.0").Value);
            Assert.Equal("true", Host.Call("wsAtualizacao", "Ping").Value);
        }
    }
}

/*
 * Exercises the update side on disk. It covers ServerSync.CompareRelease against the files in a
 * res folder, WMUpdate.GetVersionFiles on a program folder under update, and XmlLoader saving a
 * label template and reading it back. Stamp writes a file, sets its write time and returns that
 * time as yyyyMMddHHmmss, the form the version lists use for plain files.
 */
using System;
using System.Collections;
using System.IO;
using QuaraRel.Server.Update;
using QuaraRel.Sync;
using SOLRITRAMobi.Print;
using Xunit;

namespace Backend.Tests
{
    // 006, 007 and 002: update folders and label templates on disk.
    public class UpdateTests
    {
        private static string Stamp(string file, DateTime time)
        {
            File.WriteAllText(file, "x");
            // Set after writing, since the write itself would move the time.
            File.SetLastWriteTime(file, time);
            return time.ToString("yyyyMMddHHmmss");
        }

        [Fact]
        public void CompareReleaseListsDeleteUpdateAndAdd()
        {
            string res = AppDomain.CurrentDomain.BaseDirectory + "res";
            // Recreated empty so files left by an earlier run don't turn up as ADD.
            if (Directory.Exists(res)) Directory.Delete(res, true);
            Directory.CreateDirectory(res);
            string same = Stamp(Path.Combine(res, "same.txt"), new DateTime(2024, 1, 2, 3, 4, 5));
            Stamp(Path.Combine(res, "changed.txt"), new DateTime(2024, 2, 2, 3, 4, 5));
            Stamp(Path.Combine(res, "new.txt"), new DateTime(2024, 3, 2, 3, 4, 5));
            Stamp(Path.Combine(res, "app.exe.config"), new DateTime(2024, 4, 2, 3, 4, 5));

            string result = new ServerSync().CompareRelease(
                "same.txt:" + same + ";changed.txt:1;old.dll:1.0.0.0;APP.EXE.CONFIG:1;gone.exe.config:1");

            // Names come back in upper case. same.txt matches its stamp and is left out,
            // changed.txt differs (UPDATE), old.dll is gone from disk (DELETE) and new.txt isn't
            // in the list (ADD). Neither .exe.config entry appears, though one is stale and the
            // other missing.
            Assert.Equal("CHANGED.TXT:UPDATE;OLD.DLL:DELETE;NEW.TXT:ADD", result);
        }

        [Fact]
        public void GetVersionFilesListsAProgramFolderAndRefusesToLeaveIt()
        {
            string folder = Path.Combine("update", "coletor");
            Directory.CreateDirectory(folder);
            // Cleared first, since File.Copy below fails on an existing file.
            foreach (string file in Directory.GetFiles(folder)) File.Delete(file);
            string version = Stamp(Path.Combine(folder, "menu.txt"), new DateTime(2024, 5, 6, 7, 8, 9));
            File.Copy(typeof(ServerSync).Assembly.Location, Path.Combine(folder, "QuaraRel.Sync.dll"));

            string list = new WMUpdate().GetVersionFiles("coletor");

            // Entries are split on '#' and read name;extension;version, with a dll's version taken
            // from its assembly.
            Assert.Contains("menu.txt;.txt;" + version, list.Split('#'));
            Assert.Contains("QuaraRel.Sync.dll;.dll;" + typeof(ServerSync).Assembly.GetName().Version, list.Split('#'));
            Assert.Throws<ArgumentException>(() => new WMUpdate().GetVersionFiles("../.."));
        }

        [Fact]
        public void LabelTemplateSavesAndLoadsBack()
        {
            PrintField paper = new PrintField { name = "Paper", width = 100, height = 50 };
            PrintField lote = new PrintField { name = "Lote" };
            lote.label = new SDados { Text = "Lote:", MLeft = 5, MTop = 10, FSize = 12, Visible = true };
            lote.value = new SDados { MLeft = 60, MTop = 10, FSize = 0, Visible = true, BarCode = true };
            Hashtable table = new Hashtable { { "filename", "PalletEntrada" }, { "Paper", paper }, { "Lote", lote } };
            string file = Path.GetTempFileName();

            XmlLoader.SaveTicketFile_NEW(table, file);
            Hashtable loaded = XmlLoader.ReadTicketFile_NEW(file);

            // The filename entry isn't read back, only the two fields.
            Assert.Equal(2, loaded.Count);
            Assert.Equal(100f, ((PrintField)loaded["Paper"]).width);
            Assert.Equal(50f, ((PrintField)loaded["Paper"]).height);
            PrintField back = (PrintField)loaded["Lote"];
            Assert.Equal("Lote:", back.label.Text);
            Assert.Equal(5, back.label.MLeft);
            Assert.Equal(12, back.label.FSize);
            Assert.Equal(60, back.value.MLeft);
            // Saved as 0, the value's font size comes back as 10.
            Assert.Equal(10, back.value.FSize);
            Assert.True(back.value.BarCode);
        }
    }
}

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using EnvDTE;
using Extensibility;
using StandInHost;
using Xunit;

// The jobs share the add-in's settings file and one WinForms display: one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace C1.Tests
{
    // 001 C1WebSpell: the Visual Studio add-in, loaded and run by the stand-in host.
    public class AddInTests
    {
        [Fact]
        public void SetUpPutsBothCommandsOnTheToolsBarAndAnswersTheirStatus()
        {
            VisualStudio vs = Jobs.SetUp();

            Assert.Equal(new[] { Jobs.SpellCommand, Jobs.OptionsCommand }, vs.NamedCommands);
            Assert.Equal(new[] { Jobs.SpellCommand + " on Tools at 1", Jobs.OptionsCommand + " on Tools at 2" }, vs.ToolsBarControls);
            vsCommandStatus supportedAndEnabled = vsCommandStatus.vsCommandStatusSupported | vsCommandStatus.vsCommandStatusEnabled;
            Assert.Equal(supportedAndEnabled, vs.QueryStatus(Jobs.SpellCommand));
            Assert.Equal(supportedAndEnabled, vs.QueryStatus(Jobs.OptionsCommand));
            Assert.Equal(vsCommandStatus.vsCommandStatusUnsupported, vs.QueryStatus("C1WebSpell.Connect.Other"));
        }

        [Fact]
        public void OptionsAreSavedToTheSettingsFileAndReadBackOnTheNextLoad()
        {
            Dialogs dialogs = new Dialogs();
            List<string> shown = Jobs.Options(dialogs);

            Assert.Empty(dialogs.Problems);
            Assert.Equal(new[] { "ignore upper case False, attributes []", "ignore upper case True, attributes [alt]" }, shown);
            XmlDocument settings = new XmlDocument();
            settings.Load(Jobs.SettingsFile);
            Assert.Equal("true", settings.SelectSingleNode("Settings/Options/IgnoreUpperCase").InnerText);
            Assert.Equal("alt", settings.SelectSingleNode("Settings/Attributes").InnerText);

            // A settings file that can't be read is shown, and the options open as with none.
            File.WriteAllText(Jobs.SettingsFile, "<Settings><Options>");
            Dialogs unread = new Dialogs().On("OptionsForm", form => form.DialogResult = DialogResult.Cancel);
            VisualStudio vs = new VisualStudio();
            vs.Load(ext_ConnectMode.ext_cm_AfterStartup);
            unread.Run(delegate { vs.Exec(Jobs.OptionsCommand); });
            Assert.StartsWith("OptionsForm", unread.Shown[1]);
        }

        [Fact]
        public void CheckingTheCurrentDocumentIsRefusedByTheLicence()
        {
            AssertRefusedByTheLicence(false);
        }

        [Fact]
        public void CheckingTheProjectIsRefusedByTheLicence()
        {
            AssertRefusedByTheLicence(true);
        }

        // The spell engine's licence provider grants nothing here: the command ends in the
        // refusal before any dialog, and no document of the project is touched.
        private static void AssertRefusedByTheLicence(bool wholeProject)
        {
            File.Delete(Jobs.SettingsFile);
            VisualStudio vs = new VisualStudio();
            Dialogs dialogs = new Dialogs();

            Exception end = Jobs.Check(vs, dialogs, wholeProject);

            LicenseException refusal = Assert.IsType<LicenseException>(end);
            Assert.Equal("C1.Web.C1WebSpell.SpellEngine", refusal.LicensedType.FullName);
            Assert.Empty(dialogs.Shown);
            Assert.Equal(new VisualStudio().ProjectFiles, vs.ProjectFiles);
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Extensibility;
using C1.Web.C1WebSpell;

namespace StandInHost
{
	/// <summary>The add-in's jobs, each run from Connect through the stand-in Visual Studio.</summary>
	public static class Jobs
	{
		public const string SpellCommand = "C1WebSpell.Connect.C1WebSpell";
		public const string OptionsCommand = "C1WebSpell.Connect.C1WebSpellOptions";

		/// <summary>C1WebSpell.xml, where the add-in keeps its settings: beside its assembly.</summary>
		public static string SettingsFile
		{
			get { return Path.Combine(Path.GetDirectoryName(typeof(Connect).Assembly.Location), "C1WebSpell.xml"); }
		}

		/// <summary>Set-up: VS loads the add-in in UI set-up mode, which adds its commands to the Tools bar.</summary>
		public static VisualStudio SetUp()
		{
			VisualStudio vs = new VisualStudio();
			vs.Load(ext_ConnectMode.ext_cm_UISetup);
			return vs;
		}

		/// <summary>
		/// Options, from no settings file: the options command opens OptionsForm, where "Ignore words
		/// in upper case" is ticked, the attribute "alt" added and OK pressed; then the command runs
		/// again and Cancel is pressed. Returns what the form showed at each opening, the second read
		/// back from C1WebSpell.xml.
		/// </summary>
		public static List<string> Options(Dialogs dialogs)
		{
			File.Delete(SettingsFile);
			List<string> shown = new List<string>();
			dialogs.On("OptionsForm", delegate(Form form)
			{
				CheckBox ignoreUpperCase = Dialogs.Get<CheckBox>(form, "chkNoUpper");
				ListBox attributes = Dialogs.Get<ListBox>(form, "lstAttributes");
				shown.Add("ignore upper case " + ignoreUpperCase.Checked + ", attributes [" + string.Join(" ", attributes.Items.Cast<string>()) + "]");
				if (shown.Count > 1)
				{
					form.DialogResult = DialogResult.Cancel;
					return;
				}
				ignoreUpperCase.Checked = true;			// its CheckedChanged handler sets the option
				Dialogs.Get<TextBox>(form, "txtAttribute").Text = "alt";
				Dialogs.Call(form, "btnAdd_Click");
				Dialogs.Call(form, "btnOK_Click");		// saves the settings and closes
			});
			VisualStudio vs = new VisualStudio();
			vs.Load(ext_ConnectMode.ext_cm_AfterStartup);
			dialogs.Run(delegate { vs.Exec(OptionsCommand); });
			dialogs.Run(delegate { vs.Exec(OptionsCommand); });
			return shown;
		}

		/// <summary>
		/// Check the current document (the page, Default.aspx) or the whole project: the spell-check
		/// command, where CheckOptionsForm asks which, then the spell engine. Returns the exception
		/// the command ended in, or null.
		/// </summary>
		public static Exception Check(VisualStudio vs, Dialogs dialogs, bool wholeProject)
		{
			dialogs.On("CheckOptionsForm", delegate(Form form)
			{
				Dialogs.Get<RadioButton>(form, wholeProject ? "rCurrProj" : "rCurrDoc").Checked = true;
				Dialogs.Call(form, "btnOK_Click");
				form.DialogResult = DialogResult.OK;
			});
			vs.Load(ext_ConnectMode.ext_cm_AfterStartup);
			try
			{
				dialogs.Run(delegate { vs.Exec(SpellCommand); });
			}
			catch (Exception e)
			{
				return e;
			}
			return null;
		}
	}
}

using System;
using System.Collections.Generic;
using EnvDTE;
using Extensibility;
using Microsoft.Office.Core;
using C1.Web.C1WebSpell;

namespace StandInHost
{
	/// <summary>
	/// Plays Visual Studio for the add-in: its automation objects as stand-ins (only the members
	/// the add-in calls), one open web project, the add-in loaded as VS loads it and its commands
	/// run as the Tools menu runs them.
	/// </summary>
	public class VisualStudio
	{
		public readonly Connect AddIn = new Connect();
		public readonly List<string> NamedCommands = new List<string>();		// full names, "C1WebSpell.Connect.<name>"
		public readonly List<string> ToolsBarControls = new List<string>();	// "<full name> at <position>"
		public readonly CommandBar ToolsBar = StandIn.Of<CommandBar>();
		public readonly SortedDictionary<string, string> ProjectFiles = new SortedDictionary<string, string>();	// name, text
		public string ActiveDocument;
		private readonly _DTE dte;

		public VisualStudio()
		{
			_CommandBars commandBars = StandIn.Of<_CommandBars>(
				"get_Item", (Func<object[], object>)(a => (string)a[0] == "Tools" ? ToolsBar : null));
			Commands commands = StandIn.Of<Commands>(
				"AddNamedCommand", (Func<object[], object>)(a => AddNamedCommand((string)a[1])));
			Project project = StandIn.Of<Project>(
				"get_ProjectItems", (Func<object[], object>)(a => StandIn.Of<ProjectItems>(
					"GetEnumerator", (Func<object[], object>)(b => ProjectItems().GetEnumerator()))));
			dte = StandIn.Of<_DTE>(
				"get_Commands", (Func<object[], object>)(a => commands),
				"get_CommandBars", (Func<object[], object>)(a => commandBars),
				"get_ActiveSolutionProjects", (Func<object[], object>)(a => new object[] { project }));

			// A C# web project: a page, its code-behind (opened by name, as VS nests it under the
			// page) and a class; one misspelt word in the page's text, one in a checked attribute
			// (alt) and one in each string constant.
			ProjectFiles["Default.aspx"] = "<%@ Page Language=\"C#\" CodeBehind=\"Default.aspx.cs\" %>\r\n<html><body>\r\n"
				+ "<p>Welcome to our new store. We recieve new products every week.</p>\r\n"
				+ "<img src=\"shop.png\" alt=\"Our shop window at nigth\">\r\n</body></html>\r\n";
			ProjectFiles["Default.aspx.cs"] = "public class DefaultPage\r\n{\r\n\tconst string Greeting = \"Thank you for your ordre\";\r\n}\r\n";
			ProjectFiles["Prices.cs"] = "public class Prices\r\n{\r\n\tconst string Note = \"Every prise is in the list\";\r\n}\r\n";
			ActiveDocument = "Default.aspx";
		}

		/// <summary>VS loads the add-in: OnConnection with the application object and the add-in's own object.</summary>
		public void Load(ext_ConnectMode mode)
		{
			Array custom = new object[0];
			AddIn.OnConnection(dte, mode, StandIn.Of<EnvDTE.AddIn>(), ref custom);
		}

		/// <summary>What the add-in answers when VS asks about a command's state.</summary>
		public vsCommandStatus QueryStatus(string command)
		{
			vsCommandStatus status = vsCommandStatus.vsCommandStatusUnsupported;
			object text = null;
			AddIn.QueryStatus(command, vsCommandStatusTextWanted.vsCommandStatusTextWantedNone, ref status, ref text);
			return status;
		}

		/// <summary>Runs a command as its menu entry does; true when the add-in handled it.</summary>
		public bool Exec(string command)
		{
			object varIn = null, varOut = null;
			bool handled = false;
			AddIn.Exec(command, vsCommandExecOption.vsCommandExecOptionDoDefault, ref varIn, ref varOut, ref handled);
			return handled;
		}

		private Command AddNamedCommand(string name)
		{
			string fullName = "C1WebSpell.Connect." + name;
			NamedCommands.Add(fullName);
			return StandIn.Of<Command>("AddControl", (Func<object[], object>)(a =>
			{
				ToolsBarControls.Add(fullName + (a[0] == (object)ToolsBar ? " on Tools" : " elsewhere") + " at " + a[1]);
				return null;
			}));
		}

		// The project's top-level items: the pages and classes, not the code-behind files.
		private List<ProjectItem> ProjectItems()
		{
			List<ProjectItem> items = new List<ProjectItem>();
			foreach (string name in ProjectFiles.Keys)
			{
				if (name.EndsWith(".aspx.cs"))
					continue;
				string itemName = name;
				items.Add(StandIn.Of<ProjectItem>("get_Name", (Func<object[], object>)(a => itemName)));
			}
			return items;
		}
	}
}

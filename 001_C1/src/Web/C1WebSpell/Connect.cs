using System;
using Extensibility;
using EnvDTE;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using C1.Win.C1Spell.C1SpellBase;
using C1.Win.C1Spell;

namespace C1.Web.C1WebSpell{
	/// <summary>
	///   The object for implementing an Add-in.
	/// </summary>
	/// <seealso class='IDTExtensibility2' />
	[GuidAttribute("B09D1BCB-6983-4B80-B6D2-2C98A8532B53"), ProgId("C1WebSpell.Connect")]
	public class Connect : Extensibility.IDTExtensibility2, IDTCommandTarget		
	{
		private _DTE applicationObject;
		private AddIn addInInstance;
		internal SpellEngine Engine;
		internal TextDocument ActiveText; 
		internal DocumentKind CurrentKind;
		internal bool Finished;
		private Settings.SettingsBase settings;

		/// <summary>
		///		Implements the constructor for the Add-in object.
		/// </summary>
		public Connect()
		{
		}

		/// <summary>
		///      Implements the OnConnection method of the IDTExtensibility2 interface.
		///      Receives notification that the Add-in is being loaded.
		/// </summary>
		/// <param term='application'>
		///      Root object of the host application.
		/// </param>
		/// <param term='connectMode'>
		///      Describes how the Add-in is being loaded.
		/// </param>
		/// <param term='addInInst'>
		///      Object representing this Add-in.
		/// </param>
		/// <seealso class='IDTExtensibility2' />
		public void OnConnection(object application, Extensibility.ext_ConnectMode connectMode, object addInInst, ref System.Array custom)
		{
			applicationObject = (_DTE)application;
			addInInstance = (AddIn)addInInst;

			// Commands and Tools menu controls are only created in the UI setup load mode; other
			// load modes just keep the application and add-in references.
			if(connectMode == ext_ConnectMode.ext_cm_UISetup)
			{
				object []contextGUIDS = new object[] { };
				Commands commands = applicationObject.Commands;
				Microsoft.Office.Core._CommandBars commandBars = (Microsoft.Office.Core._CommandBars)applicationObject.CommandBars;

				// Any failure while adding commands or controls is shown to the user and not
				// rethrown, so the add-in still loads.
				try
				{
					//Add a command to the Commands collection:
					Command wordCommand = commands.AddNamedCommand(addInInstance, "C1WebSpell", 
						"Spell Check...", "VelteNor Spell Checker for HTML", true, 0, ref contextGUIDS, 
						(int)vsCommandStatus.vsCommandStatusSupported+(int)vsCommandStatus.vsCommandStatusEnabled);

					//Add a control for the command to the tools menu:
					Microsoft.Office.Core.CommandBar toolsCommandBar = (Microsoft.Office.Core.CommandBar)commandBars["Tools"];
					// Position 1 puts the spell-check entry first on the Tools menu; the options
					// entry goes to position 2 just below it.
					wordCommand.AddControl(toolsCommandBar, 1);

					Command optionsCommand = commands.AddNamedCommand(addInInstance, "C1WebSpellOptions", 
						"C1WebSpell options...", "Executes the command for C1WebSpellOptions", true, 0, ref contextGUIDS, 
						(int)vsCommandStatus.vsCommandStatusSupported+(int)vsCommandStatus.vsCommandStatusEnabled);

					optionsCommand.AddControl(toolsCommandBar, 2);

				}
				catch(System.Exception e)
				{
					MessageBox.Show(e.Message);
				}
			}
		}

		/// <summary>
		///     Implements the OnDisconnection method of the IDTExtensibility2 interface.
		///     Receives notification that the Add-in is being unloaded.
		/// </summary>
		/// <param term='disconnectMode'>
		///      Describes how the Add-in is being unloaded.
		/// </param>
		/// <param term='custom'>
		///      Array of parameters that are host application specific.
		/// </param>
		/// <seealso class='IDTExtensibility2' />
		public void OnDisconnection(Extensibility.ext_DisconnectMode disconnectMode, ref System.Array custom)
		{
		}
		
		/// <summary>
		///      Implements the OnAddInsUpdate method of the IDTExtensibility2 interface.
		///      Receives notification when the collection of Add-ins has changed.
		/// </summary>
		/// <param term='custom'>
		///      Array of parameters that are host application specific.
		/// </param>
		/// <seealso class='IDTExtensibility2' />		
		public void OnAddInsUpdate(ref System.Array custom)
		{
		}

		/// <summary>
		///      Implements the OnStartupComplete method of the IDTExtensibility2 interface.
		///      Receives notification that the host application has completed loading.
		/// </summary>
		/// <param term='custom'>
		///      Array of parameters that are host application specific.
		/// </param>
		/// <seealso class='IDTExtensibility2' />
		public void OnStartupComplete(ref System.Array custom)
		{
		}

		/// <summary>
		///      Implements the OnBeginShutdown method of the IDTExtensibility2 interface.
		///      Receives notification that the host application is being unloaded.
		/// </summary>
		/// <param term='custom'>
		///      Array of parameters that are host application specific.
		/// </param>
		/// <seealso class='IDTExtensibility2' />
		public void OnBeginShutdown(ref System.Array custom)
		{
		}
		
		/// <summary>
		///      Implements the QueryStatus method of the IDTCommandTarget interface.
		///      This is called when the command's availability is updated
		/// </summary>
		/// <param term='commandName'>
		///      The name of the command to determine state for.
		/// </param>
		/// <param term='neededText'>
		///      Text that is needed for the command.
		/// </param>
		/// <param term='status'>
		///      The state of the command in the user interface.
		/// </param>
		/// <param term='commandText'>
		///      Text requested by the neededText parameter.
		/// </param>
		/// <seealso class='Exec' />
		public void QueryStatus(string commandName, vsCommandStatusTextWanted neededText, ref vsCommandStatus status, ref object commandText)
		{
			if(neededText == vsCommandStatusTextWanted.vsCommandStatusTextWantedNone)
			{
				// The names here are the ProgId "C1WebSpell.Connect" followed by the short names
				// registered in OnConnection; renaming either side breaks this match and the one
				// in Exec.
				if(commandName == "C1WebSpell.Connect.C1WebSpell" || commandName == "C1WebSpell.Connect.C1WebSpellOptions")
				{
					status = vsCommandStatus.vsCommandStatusSupported | vsCommandStatus.vsCommandStatusEnabled;
				}
			}
		}

		/// <summary>
		///      Implements the Exec method of the IDTCommandTarget interface.
		///      This is called when the command is invoked.
		/// </summary>
		/// <param term='commandName'>
		///      The name of the command to execute.
		/// </param>
		/// <param term='executeOption'>
		///      Describes how the command should be run.
		/// </param>
		/// <param term='varIn'>
		///      Parameters passed from the caller to the command handler.
		/// </param>
		/// <param term='varOut'>
		///      Parameters passed from the command handler to the caller.
		/// </param>
		/// <param term='handled'>
		///      Informs the caller if the command was handled or not.
		/// </param>
		/// <seealso class='Exec' />
		public void Exec(string commandName, vsCommandExecOption executeOption, ref object varIn, ref object varOut, ref bool handled)
		{
			// Finished is cleared on every invocation, so a stop from an earlier run never blocks
			// the next one.
			Finished = false;
			handled = false;

			if(executeOption == vsCommandExecOption.vsCommandExecOptionDoDefault)
			{
				//********************Load Settings****************************
				
				settings = new Settings.XmlSettings(C1.Win.C1Spell.C1SpellBase.SpellUtils.GetAssemblyDirectory(this)+@"\C1WebSpell.xml");
				// Settings are read from the XML file in the assembly directory on every
				// invocation, so edits from the options dialog take effect on the next command.
				settings.Load();

				//********************Spell Check Command****************************
				if(commandName == "C1WebSpell.Connect.C1WebSpell")
				{
					CurrentKind = SpellUtils.GetProjectKind(applicationObject);
					Engine = new SpellEngine(settings);

					// The option dialog and the check only run for a project kind other than None
					// or Document; otherwise the command is still reported as handled and nothing
					// happens.
					if(CurrentKind != DocumentKind.VB && CurrentKind != DocumentKind.CS)
					{
						CheckOptionsForm dialog = new CheckOptionsForm();
						dialog.Scope = settings.CheckObject;

						DialogResult result = dialog.ShowDialog();
						
						//if the person pressed cancel, don't check spelling
						if (result == DialogResult.OK && Engine.ValidateDictionaries())
						{
							//assign the dialog settings to the settings
							settings.CheckObject = dialog.Scope;

							switch (settings.CheckObject)
							{
								case C1.Web.C1WebSpell.Settings.CheckMode.CurrentDocument:
									acceptClicked(out Finished);
									break;
								
								case C1.Web.C1WebSpell.Settings.CheckMode.CurrentProject:
									acceptClickedAll(); 
									break;
								default:
									break;
							}
						}
					}
					handled = true;
					return;
				}
				//********************Options Button****************************
				else if(commandName == "C1WebSpell.Connect.C1WebSpellOptions")
				{
					OptionsForm optionsDialog = new OptionsForm(settings);
					optionsDialog.ShowDialog();
					handled = true;
					return;
				}
			}
		}

		/// <summary>
		/// Spell-checks the active document by its extension (aspx, vb or cs); Blocked comes back
		/// true when the engine reports the check was stopped, which ends a whole-project run.
		/// </summary>
		private void acceptClicked(out bool Blocked)
		{
			Blocked = false;

			EnvDTE.Document doc = applicationObject.ActiveDocument;

			if (doc==null)
			{
				MessageBox.Show("There is no selected document.", "Error");
				return;
			}

			// HTML windows are switched to the source tab so the text document holds markup rather
			// than the design view.
			if (applicationObject.ActiveWindow.Object is HTMLWindow)
				((HTMLWindow)applicationObject.ActiveWindow.Object).CurrentTab = vsHTMLTabs.vsHTMLTabsSource;

			// The GUID is the text editor view kind; the document is checked only if it is open in
			// that view.
			if(doc.ProjectItem.get_IsOpen("{7651A703-06E5-11D1-8EBD-00A0C90F26EA}")) //Text Editor Constant
			{	

				string type = SpellUtils.GetExtension(doc.FullName);

				// "nbsp" is added as an exception word on every call because HTML entity names
				// would otherwise be flagged.
				Engine.customWords.Add("nbsp");

				this.ActiveText = (TextDocument)applicationObject.ActiveDocument.Object("TextDocument");
				// The whole text from start point to end point is read once and passed to the
				// engine along with the extracted words.
				string oText = this.ActiveText.StartPoint.CreateEditPoint().GetText(this.ActiveText.EndPoint);		
				Engine.SetDocument(this.ActiveText);

				switch(type)
				{
					case "aspx":
						Engine.CheckText(Engine.ParseHtmlWithSettings(oText),oText, out Blocked);
						break;
					case "vb":
						Engine.CheckText(Engine.ExtractStringConstants(oText, type),oText, out Blocked);
						break;
					case "cs":
						Engine.CheckText(Engine.ExtractStringConstants(oText, type),oText, out Blocked);
						break;
					default:
						break;
				}
			}
		}


		/// <summary>
		/// Walks the items of the first active solution project, checking aspx, cs and vb files and
		/// each page's code-behind, until a check reports Finished.
		/// </summary>
		private void acceptClickedAll()
		{
			Array projects = (Array)applicationObject.ActiveSolutionProjects;
			// Only the first selected project is checked; an empty selection makes GetValue(0)
			// throw.
			Project p = (Project) projects.GetValue(0); 

			foreach(ProjectItem pi in p.ProjectItems)
			{
				if(Finished == true){return;}

				string fileName = SpellUtils.GetExtension(pi.Name);
				if(CurrentKind == DocumentKind.ASPVB || CurrentKind == DocumentKind.ASPCS)
				{
					if(fileName == "aspx" || fileName == "cs" || fileName == "vb")
					{
						pi.Open("{7651A703-06E5-11D1-8EBD-00A0C90F26EA}");
						
						if(pi.get_IsOpen("{7651A703-06E5-11D1-8EBD-00A0C90F26EA}"))
						{
							pi.Document.Activate();
							acceptClicked(out Finished);
						}

						//check for codebehind

						if(!Finished && fileName == "aspx")
						{
							Window window = null;
							// The code-behind name is the page's full name plus an extension
							// chosen by project kind, e.g. "Default.aspx" becomes
							// "Default.aspx.cs" for DLL and "Default.aspx.vb" otherwise.
							string extension = (CurrentKind == DocumentKind.ASPCS) ? ".cs" : ".vb";
							try
							{
								window = applicationObject.OpenFile("{7651A703-06E5-11D1-8EBD-00A0C90F26EA}", 
									pi.Document.FullName + extension);
							}
							catch
							{
								// A missing code-behind file is reported and skipped; the loop
								// carries on with the next item.
								MessageBox.Show("Cannot open codebehind file \"" + pi.Document.FullName + extension + "\"");
							}

							if(window != null)
							{
								window.Document.Activate();
								acceptClicked(out Finished);
							}
						}
					}
				}
			}
		}

	}
}

/*
 * Runs the chosen jobs in a fixed order: set-up, options, check-document, check-project. Each job
 * builds its own Dialogs, and each check gets a new VisualStudio, so the dialogs and problems
 * printed under a job's name come from that job alone.
 */
using System;
using System.Collections.Generic;
using System.IO;
using EnvDTE;

namespace StandInHost
{
	/// <summary>
	/// Runs the add-in's jobs through the stand-in Visual Studio and prints what happened:
	/// StandInHost.exe [setup|options|check-document|check-project] (all when none is named).
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			// With no argument every job runs; a name that matches no job runs nothing and still
			// returns 0.
			string job = args.Length > 0 ? args[0] : "all";
			if (job == "setup" || job == "all")
			{
				VisualStudio vs = Jobs.SetUp();
				Console.WriteLine("set-up: commands " + string.Join(", ", vs.NamedCommands));
				Console.WriteLine("set-up: controls " + string.Join(", ", vs.ToolsBarControls));
				foreach (string command in vs.NamedCommands)
				{
					// The status is a set of flags, so supported and enabled are each tested with
					// a bitwise and.
					vsCommandStatus status = vs.QueryStatus(command);
					Console.WriteLine("set-up: QueryStatus " + command + ": supported " + ((status & vsCommandStatus.vsCommandStatusSupported) != 0)
						+ ", enabled " + ((status & vsCommandStatus.vsCommandStatusEnabled) != 0));
				}
			}
			if (job == "options" || job == "all")
			{
				Dialogs dialogs = new Dialogs();
				List<string> shown = Jobs.Options(dialogs);
				Print("options", dialogs);
				Console.WriteLine("options: OptionsForm showed " + string.Join(", then ", shown));
				// Options deletes the settings file first, so the text printed here is what that
				// run saved.
				Console.WriteLine(File.ReadAllText(Jobs.SettingsFile));
			}
			if (job == "check-document" || job == "all")
				Check("check-document", false);
			if (job == "check-project" || job == "all")
				Check("check-project", true);
			return 0;
		}

		private static void Check(string name, bool wholeProject)
		{
			Dialogs dialogs = new Dialogs();
			Exception end = Jobs.Check(new VisualStudio(), dialogs, wholeProject);
			Print(name, dialogs);
			// A null end means the command returned normally; otherwise only the exception's type
			// name and message are printed.
			Console.WriteLine(name + ": " + (end == null ? "done" : "ended in " + end.GetType().Name + ": " + end.Message));
		}

		private static void Print(string job, Dialogs dialogs)
		{
			// All of a job's dialogs are printed first, then all its problems, not interleaved.
			foreach (string dialog in dialogs.Shown)
				Console.WriteLine(job + ": dialog " + dialog);
			foreach (string problem in dialogs.Problems)
				Console.WriteLine(job + ": PROBLEM " + problem);
		}
	}
}

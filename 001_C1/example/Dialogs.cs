using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;

namespace StandInHost
{
	/// <summary>
	/// Plays the user at the add-in's modal dialogs: while a job runs, each dialog that shows is
	/// answered by the handler given for its type, through the dialog's own controls and handlers;
	/// a dialog without a handler (a message box, say) is noted and closed.
	/// </summary>
	public class Dialogs
	{
		public readonly List<string> Shown = new List<string>();		// "<type>: <title>", in order
		public readonly List<string> Problems = new List<string>();	// dialogs nobody expected, handler failures
		private readonly Dictionary<string, Action<Form>> handlers = new Dictionary<string, Action<Form>>();

		public Dialogs On(string formType, Action<Form> handler)
		{
			handlers[formType] = handler;
			return this;
		}

		public void Run(Action job)
		{
			List<Form> answered = new List<Form>();
			Timer timer = new Timer();
			timer.Interval = 50;
			timer.Tick += delegate
			{
				foreach (Form form in ToArray(Application.OpenForms))
				{
					if (!form.Visible || !form.Modal || answered.Contains(form))
						continue;
					answered.Add(form);
					string name = form.GetType().Name;
					Shown.Add(name + ": " + form.Text);
					Action<Form> handler;
					try
					{
						if (handlers.TryGetValue(name, out handler))
						{
							handler(form);
							continue;
						}
						Problems.Add("unexpected " + name + ": " + form.Text + " " + Texts(form));
					}
					catch (Exception e)
					{
						Problems.Add(name + ": " + e);
					}
					form.Close();
				}
			};
			timer.Start();
			try
			{
				job();
			}
			finally
			{
				timer.Stop();
				timer.Dispose();
			}
		}

		/// <summary>A private control or field of a dialog, by its name in the dialog's class.</summary>
		public static T Get<T>(Form form, string field)
		{
			return (T)form.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(form);
		}

		/// <summary>Calls one of a dialog's own event handlers, e.g. a button's Click handler.</summary>
		public static void Call(Form form, string handler)
		{
			form.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { form, EventArgs.Empty });
		}

		private static Form[] ToArray(FormCollection forms)
		{
			Form[] result = new Form[forms.Count];
			((System.Collections.ICollection)forms).CopyTo(result, 0);
			return result;
		}

		private static string Texts(Control control)
		{
			string texts = "";
			foreach (Control child in control.Controls)
				texts += "[" + child.Text + "]" + Texts(child);
			return texts;
		}
	}
}

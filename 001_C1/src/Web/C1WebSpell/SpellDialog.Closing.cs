using System;
using System.ComponentModel;

namespace C1.Web.C1WebSpell
{
	internal partial class SpellDialog
	{
		/// <summary>
		/// Keeps the dialog's place for the next word. A close that no action button made (Cancel,
		/// the close box) stops the check of this document; Cancel All also ends the whole run.
		/// </summary>
		private void OnClosing(object sender, CancelEventArgs e)
		{
			m_wsChecker.m_DlgPos = Location;

			if (_bClosingByButton)
				m_wsChecker.IsCancelled = true;

			if (_bCancelAll)
				m_wsChecker.FinishedChecking = true;
		}
	}
}

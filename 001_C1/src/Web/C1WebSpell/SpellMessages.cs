/*
 * Holds fixed user-facing message text for the HTML spell checker.
 */
using System.Windows.Forms;

namespace C1.Web.C1WebSpell
{
	sealed class SpellMessages
	{
		internal static readonly string NoHtmlViewMessage = "Please open a HTML view of the page before spell checking.";

		public SpellMessages()
		{
		}
	}
}

using System;
using System.Globalization;


namespace C1.Win.C1Spell.C1SpellBase
{
	internal sealed class WordComparer 
	{
		private static CompareInfo ci = CultureInfo.InvariantCulture.CompareInfo;

		//Compares two words with the invariant culture, ignoring case
		public static int CompareWords(Object word1, Object word2)
		{
			// Comparison ignores case and uses string sort, so hyphens and apostrophes count as
			// characters; the dictionary order relies on this.
			return ci.Compare( (string) word1, (string) word2, CompareOptions.IgnoreCase | CompareOptions.StringSort);
		}
	}
}

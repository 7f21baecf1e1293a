/*
 * Event data carrying a suggestion index and a cancel flag. The parameterless constructor starts
 * them at -1 and false.
 */
using System;

namespace C1.Win.C1Spell
{
	public class SuggestionEventArgs : System.EventArgs
	{
		private int index;
		private bool cancel;

		public SuggestionEventArgs()
		{
			index = -1;
			cancel = false;
		}

		public SuggestionEventArgs(int index, bool cancel)
		{
			this.index = index;
			this.cancel = cancel;
		}

		public bool Cancel
		{
			get
			{
				return cancel;
			}
			set
			{
				cancel = value;
			}
		}

		public int Index
		{
			get
			{
				return index;
			}
			set
			{
				index = value;
			}
		}
	}
}

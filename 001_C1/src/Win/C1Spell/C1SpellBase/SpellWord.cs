using System;

namespace C1.Win.C1Spell.C1SpellBase
{
	/// <summary>
	/// This file contains the definition class SpellWord.
	/// </summary>
	internal class SpellWord : IComparable
	{
		/// <summary>
		/// Positions default to 0 whenever none are given.
		/// </summary>
		public SpellWord()
		{
			word = "";
			startPos = 0;
			endPos = 0;
		}

		public SpellWord(string word)
		{
			this.word = word;
			startPos = 0;
			endPos = 0;
		}

		public SpellWord(string word, long startPos)
		{
			if(startPos < 0)
				throw(new ArgumentException("Augument Out of Range"));
			
			this.word = word;
			this.startPos = startPos;
			endPos = 0;
		}

		public SpellWord(string word, long startPos, long endPos)
		{
			// Only negative positions are rejected. EndPos may be less than StartPos.
			if(startPos < 0 || endPos < 0)
				throw(new ArgumentException("Augument Out of Range"));
			
			this.word = word;
			this.startPos = startPos;
			this.endPos = endPos;
		}

		/// <summary>
		/// Gets or sets the words in SpellWord.
		/// </summary>
		public string Word
		{ 
			get
			{
				return word;
			}
			set
			{
				word = value;
			}
		}

		/// <summary>
		/// Gets or sets the starting position in SpellWord.
		/// </summary>
		public long StartPos
		{ 
			get
			{
				return startPos;
			}
			set
			{
				if(value < 0)
					throw(new ArgumentException("Augument Out of Range"));
				startPos = value;
			}
		}
		
		/// <summary>
		/// Gets or sets the end position in SpellWord.
		/// </summary>
		public long EndPos
		{ 
			get
			{
				return endPos;
			}
			set
			{
				if(value < 0)
					throw(new ArgumentException("Augument Out of Range"));
				endPos = value;
			}
		}

		/// <summary>
		/// Compare two SpellWord using their strings.
		/// </summary>
		/// <param name="wd">the second SpellWord</param>
		/// <returns>negative, if current SpellWord is small</returns>
		public int CompareWith(SpellWord wd)
		{
			// Only the text is compared and positions are ignored, so two entries with the same
			// word but different offsets compare equal.
			return WordComparer.CompareWords(Word, wd.Word);
		}

		/// <summary>
		/// Array.BinarySearch in OffsetIndex relies on this. Any object that is not a SpellWord
		/// causes an InvalidCastException.
		/// </summary>
		int IComparable.CompareTo (object obj) 
		{
			return CompareWith((SpellWord)obj);
		}

		protected string word;
		protected long startPos;
		protected long endPos;
	}
}

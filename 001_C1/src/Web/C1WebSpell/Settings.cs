/*
 * Holds data types for the HTML spell checker: word and offset pairs in a list searchable by both,
 * user word rules in a list, and an options object. SpellOptions owns its UserWordCollection, and
 * its duplicate method returns a copy whose rule list is separate from the original's.
 */
using System;
using System.Windows.Forms;
using System.Collections;

namespace C1.Web.C1WebSpell
{
	class WordPosition
	{
		/// <summary>
		/// An instance made with the parameterless constructor keeps an empty word and position -1
		/// until both are set.
		/// </summary>
		private string word = string.Empty;
		private int location = -1;

		public WordPosition()
		{
		}

		public WordPosition(string str, int num)
		{
			word = str;
			location = num;
		}

		public string Word
		{
			get
			{
				return this.word;
			}
			set
			{
				this.word = value;
			}
		}

		public int Position
		{
			get
			{
				return this.location;
			}
			set
			{
				this.location = value;
			}
		}
	}

	class WordPositionList : System.Collections.CollectionBase
	{
		public void AddEntry(WordPosition NewWord)
		{
			List.Add(NewWord);
		}

		public void AddWord(string str, int num)
		{
			WordPosition word = new WordPosition(str, num);
			List.Add(word);
		}

		/// <summary>
		/// Any index outside 0..Count-1 throws a general Exception; for example, with Count 3 only
		/// 0, 1 and 2 are accepted.
		/// </summary>
		public void RemoveEntry(int index)
		{
			if(index > Count - 1 || index < 0)		
				throw new Exception("Argument is out of range.");
			else
				List.RemoveAt(index);

		}

		public void ClearEntries()
		{
			List.Clear();
		}

		/// <summary>
		/// Out-of-range indexes are tolerated here: the getter returns null and the setter does
		/// nothing.
		/// </summary>
		public WordPosition this[int index]
		{
			get	
			{
				if(index < 0 || index >= List.Count)	// out of range
					return null;
				else
					return (WordPosition)List[index];	// else, return what was asked
			}
			set
			{
				if(index >= 0 && index < List.Count)
					List[index] = value;

			}
		}

		/// <summary>
		/// Returns the first index whose word matches ignoring case and whose position is equal.
		/// For example, ("The", 5) matches ("the", 5) but not ("the", 6); the result is -1 when
		/// nothing matches.
		/// </summary>
		public int FindEntry(string matchWord, int location)
		{
			for (int i = 0; i < List.Count; i++)
			{
				if(String.Compare(matchWord, this[i].Word, true) == 0)
				{
					if(location == this[i].Position)
						return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Writes one "position:word" line per entry, for example "5:the\n".
		/// </summary>
		public override String ToString()
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			for(int f = 0; f < List.Count; f++)
				sb.Append(this[f].Position.ToString() + ":" + this[f].Word + "\n");
			return sb.ToString();
		}

	}

	/// <summary>
	/// A value type, so the list stores copies and each indexer read returns a copy.
	/// </summary>
	struct UserWord
	{
		private string word;
		private string replacement;
		private bool matchCase;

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

		public string Replacement
		{
			get
			{
				return replacement;
			}
			set
			{
				replacement = value;
			}
		}

		public bool IsActive
		{
			get
			{
				return matchCase;
			}
			set
			{
				matchCase = value;
			}
		}
	}

	/// <summary>
	/// Indexes are passed straight to the underlying list, which throws when they are out of range.
	/// </summary>
	class UserWordCollection : System.Collections.CollectionBase
	{
		public void AddRule(UserWord word)
		{
			List.Add(word);
		}

		public UserWord this[int index]
		{
			get
			{
				return (UserWord)List[index];
			}
		}

		public void InsertRule(int index, UserWord word)
		{
			List.Insert(index, word);
		}

		public void RemoveRule(int index)
		{
			List.RemoveAt(index);
		}

		public void ClearRules()
		{
			List.Clear();
		}
	}

	class SpellOptions
	{
		private bool checkCSharp;
		private bool checkAspx;
		private bool ignoreContents;
		private bool ignoreAllCaps;
		private UserWordCollection correctWords;
		private string mainDictionary;

		public SpellOptions()
		{
			correctWords = new UserWordCollection();
			checkCSharp = true;
			checkAspx   = false;
			ignoreContents = false;
			ignoreAllCaps = false;
			mainDictionary = Environment.SystemDirectory + @"\C1SP_AE.dct";
		}

		/// <summary>
		/// Copies each flag and the path through the public properties, then adds every rule to the
		/// copy's own collection, so later additions or removals on one object leave the other
		/// unchanged.
		/// </summary>
		public SpellOptions duplicate()
		{
			SpellOptions x = new SpellOptions();
			x.IgnoreUppercase = checkAspx;
			x.IgnoreNumbers = ignoreAllCaps;
			x.IgnoreMixedCase = ignoreContents;
			x.UseSystemDictionary = checkCSharp;
			x.DictionaryPath = mainDictionary;

			foreach(UserWord word in UserWords)
			{
				x.UserWords.AddRule(word);
			}

			return x;
			
		}

		public UserWordCollection UserWords
		{
			get
			{
				return correctWords;
			}
			set
			{
				correctWords = value;
			}
		}
		public bool UseSystemDictionary
		{
			get
			{
				return checkCSharp;
			}
			set
			{
				checkCSharp = value;
			}
		}

		public bool IgnoreUppercase
		{
			get
			{
				return checkAspx;
			}
			set
			{
				checkAspx = value;
			}
		}

		public bool IgnoreMixedCase
		{
			get
			{
				return ignoreContents;
			}
			set
			{
				ignoreContents = value;
			}
		}
		public bool IgnoreNumbers
		{
			get
			{
				return ignoreAllCaps;
			}
			set
			{
				ignoreAllCaps = value;
			}
		}
		public string DictionaryPath
		{
			get
			{
				return mainDictionary;
			}
			set
			{
				mainDictionary = value;
			}
		}
	}
}

using System;
using System.Security;
using System.Security.Permissions;
using System.Security.Principal;
using System.Collections.Specialized;
using System.Windows.Forms;

namespace C1.Win.C1Spell.C1SpellBase
{
	/// <summary>
	///     Provides file I/O functionality with the dictionary file.
	/// </summary>
	internal class FileSpellChecker : SpellBase
	{
		private System.Collections.Specialized.StringCollection m_strIgnoreCache;

		/// <summary>
		///     Initialize a new instance of the FileSpellChecker class, using the specified filename
		///     for reading from and writing to.
		/// </summary>
		public FileSpellChecker(string filePath) : base(filePath)
		{
			m_strIgnoreCache = null;
		}

		/// <summary>
		///     Opens the dictionary file and resets the word cache.
		/// </summary>
		public bool CheckSpelling()
		{
			// The cache is recreated on each open, so GetUniqueWords must be called only after
			// CheckSpelling or CheckSpellingWithFlag or it dereferences null.
			m_strIgnoreCache = new System.Collections.Specialized.StringCollection();

			SpellResult smUserMode = OpenSpellFile(false);	// open dictionary file for reading

			// Success is signalled only by read-write mode; any other result, including read-only,
			// returns false.
			if (smUserMode != SpellResult.SpellModeReadWrite) {	// check if opened OK
				return false;
			}
			return true;
		}

		/// <summary>
		///     Opens the dictionary file for writing and resets the word cache.
		/// </summary>
		public bool CheckSpellingWithFlag()
		{
			m_strIgnoreCache = new System.Collections.Specialized.StringCollection();

			SpellResult smUserMode = OpenSpellFileForWrite(false);	// open dictionary file for writing

			if (smUserMode != SpellResult.SpellModeReadWrite) {	// check if opened OK
				return false;
			}
			return true;
		}

		/// <summary>
		///     Reads all words of the dictionary file into a sorted collection without duplicates.
		/// </summary>
		public StringCollection GetUniqueWords()
		{
			m_strIgnoreCache.Clear();

			ReadDictWordsAnsi();					// read all words into word cache
			ResetDictWords();

			// Words are trimmed and placed at the sorted insertion position the search returns, so
			// the cache stays ordered and free of duplicates.
			while (ReadDictNextWord())
			{									// enumerate word cache
				string word = ReadDictLastWord();
				word = word.Trim();

				int position;
				// check to ensure that the word is not already present in the cache
				if(!SpellUtils.FindWord(m_strIgnoreCache, word, true, out position))
					m_strIgnoreCache.Insert(position, word);
			}
			ReadDictWordsEnd();

			return m_strIgnoreCache;
		}

		/// <summary>
		///     Adds a word to the dictionary file.
		/// </summary>
		/// <param name="newWord">Word to be added</param>
		public bool AddWord(string newWord)
		{
			newWord = newWord.Trim();

			// Words that are empty after trimming are rejected before anything is written.
			if(newWord.Length == 0)	
				return false;		// bad word, don't add
			else
			{
				WriteBeginDictWords();		// prepare to write words to the cache

				WriteDictWord(newWord);		// add the word in any position

				WriteDictWordsEnd();		// write the cache to the temp file
			}

			return true;				// word added OK
		}
	}
}

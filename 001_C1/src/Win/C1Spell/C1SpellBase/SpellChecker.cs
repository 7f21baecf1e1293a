/*
 * Checks single words against a built-in common-word list, up to five user word lists and a main
 * indexed dictionary, and builds correction suggestions. Initialize opens the main dictionary and
 * loads the user lists into memory; it must succeed before CheckWord, because lookups fall through
 * to the main dictionary. CheckWord trims the word, may skip it based on its flags and the ignore
 * options, then tries IsKnownWord and, if allowed, Suggest. Suggest runs four edit passes (swaps,
 * replacements, insertions and deletions), tests each candidate with IsKnownWord, and adds new
 * ones through AddSuggestion, which raises the Suggestion event. The passes stop early once
 * SuggestionsCancelled is set.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Specialized;

namespace C1.Win.C1Spell.C1SpellBase
{
	#region Class SpellChecker
	
	internal class SpellChecker
	{
		#region local vars

		/// <summary>
		/// Selects which built-in common-word list IsKnownWord consults first; any other value
		/// consults none.
		/// </summary>
		private CommonWordCacheEnum			_commonCache;
		private	SuggestionEventHandler		_suggestionHandler;

		/// <summary>
		/// Paths of the user word lists; only the first five are used, one for each slot of
		/// _ramDCTcaches.
		/// </summary>
		private string[]							_userCaches					= null;
		/// <summary>
		/// In-memory copies of the user lists, searched with SpellUtils.FindWord. A slot stays null
		/// when its path is blank or its file fails to load.
		/// </summary>
		private StringCollection[]					_ramDCTcaches				= new StringCollection[5];

		private	string						_dictFile					= String.Empty;
		private	IndexedDictionary			_mainDictionary				= null;
		private	bool						_suggestionsEnabled			= true;
		private	bool						_ignoreUpperCase			= false;
		private	bool						_ignoreMixedCase			= false;
		private bool						_ignoreWithNumbers			= false;
		private bool						_suggestionCanceled			= false;
		/// <summary>
		/// Candidate characters for replacement and insertion: the codes of A to Z and the
		/// apostrophe, 27 in all, so each position costs 27 lookups.
		/// </summary>
		private	int[]						_aToZProper					= new int[26+1]{65, 66, 67, 68, 69, 70, 71, 72, 73, 74, 75,
			76, 77, 78, 79, 80, 81, 82, 83, 84, 85, 86, 87, 88, 89, 90, 39};
		/// <summary>
		/// Uppercase letters of the system ANSI code page above the ASCII letters. The constructor
		/// fills the list once, and only non-English dictionaries try them.
		/// </summary>
		private ArrayList					_extendedUTF				= new ArrayList(); 
		private int							_extendedUTFCount			= 0;

		#endregion	

		#region constructors
		internal SpellChecker()
		{
			//Following code added to handle UTF-8/16 in spell check.
			//It has no value if text is in only ANSI/ASCII characters.
			byte b;
			char c;
			// Each byte from 123 to 254 is decoded with the default code page, so the resulting
			// list depends on the machine's settings.
			for(b=123; b<255; b++)
			{
				c = System.Text.Encoding.Default.GetChars(new byte[] {b})[0];
				if(char.GetUnicodeCategory(c)==System.Globalization.UnicodeCategory.UppercaseLetter )
				{
					this._extendedUTF.Add(c);
				}
			}
			this._extendedUTFCount = this._extendedUTF.Count;
		}
		#endregion

		#region public event suggestion

		public event SuggestionEventHandler Suggestion
		{ 
			add{ _suggestionHandler += value; }
			remove{ _suggestionHandler -=value; }
		}

		private void OnSuggestion(SuggestionEventArgs e)
		{
			if(_suggestionHandler != null)
			{
				_suggestionHandler(this, e);
			}
		}

		#endregion

		#region properties

		internal CommonWordCacheEnum CommonWordCache
		{
			get { return _commonCache; }
			set { _commonCache = value; }
		}

		internal string[] UserDictionaryPaths
		{
			get { return _userCaches;}
			set { _userCaches = value;}
		}
		internal bool DictionaryLoaded
		{
			// True only when a dictionary object exists and reports IsCompact.
			get { return (_mainDictionary!=null && _mainDictionary.IsCompact );}
		}

		internal LanguageEnum Language
		{
			get
			{
				return ( _mainDictionary!=null ) ?  _mainDictionary.Language : LanguageEnum.LangEnglish;
			}
		}

		internal int DictionaryVersion
		{
			get
			{
				// Without a dictionary this reports 2, the only version Initialize accepts.
				return ( _mainDictionary != null ) ?  _mainDictionary.Version : 2;
			}
		}

		internal bool SuggestionsEnabled
		{
			get { return _suggestionsEnabled;}
			set { _suggestionsEnabled = value;}
		}

		internal bool IgnoreMixedCase
		{
			get { return _ignoreMixedCase;}
			set { _ignoreMixedCase = value;}
		}

		internal bool IgnoreWithNumbers
		{
			get { return _ignoreWithNumbers;}
			set { _ignoreWithNumbers = value;}
		}

		internal bool IgnoreUpperCase
		{
			get { return _ignoreUpperCase;}
			set { _ignoreUpperCase = value;}
		}

		internal string MainDictionaryPath
		{
			get { return _dictFile ;}
			set { _dictFile = value;}
		}

		internal bool SuggestionsCancelled
		{
			get { return _suggestionCanceled;}
			set { _suggestionCanceled = value;}
		}
		#endregion

		#region methods

		internal void CloseDictionary()
		{
			if(_mainDictionary != null)
				_mainDictionary.Close();
		}

		internal ErrorTypeEnum Initialize()
		{

			ErrorTypeEnum erTypeVal = ErrorTypeEnum.NoErrors;

			// A blank or whitespace-only path falls back to the default dictionary file name.
			if( _dictFile.Trim().Length>0 )
				_mainDictionary = new IndexedDictionary(_dictFile);
			else
				_mainDictionary = new IndexedDictionary("C1SP_AE.dct");

			SpellResult loadError = _mainDictionary.CheckAndLoadIndex();
			switch(loadError)
			{
				case SpellResult.MainDictNotFoundError:
					erTypeVal = ErrorTypeEnum.CanNotFindMainDict;
					break;
				case SpellResult.MainDictLoadError:
					erTypeVal = ErrorTypeEnum.CanNotOpenMainDict;
					break;
			}

			// On a load error the dictionary is closed and dropped, so DictionaryLoaded is false.
			// A wrong version keeps the dictionary open but skips loading the user lists.
			if(erTypeVal == ErrorTypeEnum.NoErrors)
			{
				if(_mainDictionary.Version != 2)
				{
					erTypeVal = ErrorTypeEnum.WrongDictVersion;
				}
				else 
				{
					LoadUserWordLists();
				}
			} 
			else 
			{
				_mainDictionary.Close();
				_mainDictionary = null;
			}
			return erTypeVal ;		
		}

		internal bool AddUserWord(int usrCache, string word)
		{

			// Only slots 0 to 4 with a non-blank path are written; any other slot returns true
			// without storing the word.
			if( usrCache >=0 && usrCache <5  && _userCaches != null && usrCache < _userCaches.Length && _userCaches[usrCache] != null && _userCaches[usrCache].Trim().Length > 0 )
			{
		
				// The slot is loaded on first use if it is still empty, and a file that fails its
				// check makes the call return false.
				if( _ramDCTcaches[usrCache] == null )
				{
					FileSpellChecker  cacheRead = new FileSpellChecker( _userCaches[usrCache].Trim() );

					if ( cacheRead.CheckSpelling() == false )
						return false;

					_ramDCTcaches[usrCache] = cacheRead.GetUniqueWords( );

					cacheRead.Close();
				}

				int matchIndex;
				// When the word is absent, matchIndex is the insertion point. The in-memory list
				// changes before the file is opened, so a false return from the file check still
				// leaves the word in memory. A word already present returns true without touching
				// the file.
				if( ! SpellUtils.FindWord(_ramDCTcaches[usrCache], word, true, out matchIndex) )
				{
					_ramDCTcaches[usrCache].Insert(matchIndex, word);

					FileSpellChecker cacheUpd = new FileSpellChecker( _userCaches[usrCache].Trim() );
		
					if ( cacheUpd.CheckSpellingWithFlag() == false )
						return false;

					cacheUpd.AddWord(word) ;	
			
					cacheUpd.Close();
				}


			}
			return true;
		}

		internal void LoadUserWordLists() 
		{
			// Resets all five slots, so lists from earlier paths are dropped even when _userCaches
			// is null.
			_ramDCTcaches = new StringCollection[5];

			if(_userCaches!=null) 
			{
				for(int i=0; i< _userCaches.GetLength(0) && i<5; i++) 
				{ 
					if( _userCaches[i] != null && _userCaches[i].Trim().Length > 0 ) 
					{
						FileSpellChecker cacheReader = new FileSpellChecker (_userCaches[i].Trim()) ;
				
						if (cacheReader.CheckSpelling() )
							_ramDCTcaches[i] = cacheReader.GetUniqueWords();

						cacheReader.Close();
					}
				}
			}
		}

		internal bool CheckWord(string word, StringCollection subTbl, bool fsugg)
		{
			// A null table is replaced by a local one, so the caller then receives no suggestions;
			// otherwise the caller's table is emptied first.
			word = word.Trim();
			if (subTbl == null )
				subTbl = new StringCollection();
			else
				subTbl.Clear();

			AccessFlags type = SpellUtils.GetWordFlags(word);

			// Words are accepted without lookup based on the flags from SpellUtils.GetWordFlags:
			// always when Write is set, and under the matching ignore option when Read is set,
			// Execute is clear, or Hidden is set.
			if ((type & AccessFlags.Write) != 0
				|| (_ignoreWithNumbers && (type & AccessFlags.Read) != 0)
				|| (_ignoreUpperCase && (type & AccessFlags.Execute) == 0)
				|| (_ignoreMixedCase && (type & AccessFlags.Hidden) != 0)
				)
				return true;

			if( IsKnownWord(word) )							
				return true;		

			// Suggestions are built only when the caller asks for them, suggestions are enabled
			// and no cancel is pending; the result is false either way.
			if( fsugg && _suggestionsEnabled && _suggestionCanceled == false )
				Suggest(word,subTbl);

			return false;
		}

		internal bool IsKnownWord(string word)	
		{
			// Empty text counts as known, which also covers words that trim to nothing.
			if(word.Length == 0)
				return true;

			switch ( _commonCache ) 
			{
				case CommonWordCacheEnum.EnglishCommonCache:
					// A hit in the selected common-word list returns at once, before the user
					// lists and the main dictionary are searched.
					if ( SpellUtils.ContainsSorted( CommonWords.English, 1284, word ) )
						return true;
					break;
				case CommonWordCacheEnum.SpanishCommonCache:
					if ( SpellUtils.ContainsSorted( CommonWords.Spanish, 26, word ) )
						return true;
					break;
				default:
					break;
			}
		
			bool inUserCache = false;
			int tempIndex;
			foreach (StringCollection userCache in _ramDCTcaches)
			{
				if ( SpellUtils.FindWord(userCache, word, true, out tempIndex) )
				{
					inUserCache = true;
					break;
				}										
			}
									
			if(inUserCache ) 
			{
				return true;				
			} 
			else 
			{
				// The main dictionary is searched last, so _mainDictionary must have been set by a
				// successful Initialize.
				return _mainDictionary.ContainsWord(word);
			}
		}

		private void Suggest(string w, StringCollection sugTbl)				 
		{ 
			// The cancel flag is checked between passes as well as inside each pass, so a handler
			// that sets SuggestionsCancelled stops generation promptly.
			if ( _suggestionCanceled == false )
				SuggestTranspositions(w, sugTbl ); 

			if ( _suggestionCanceled == false )
				SuggestReplacements(w, sugTbl ); 

			if ( _suggestionCanceled == false )
				SuggestInsertions(w, sugTbl );

			if ( _suggestionCanceled == false )
				SuggestDeletions(w, sugTbl );
		}

		private void AddSuggestion(StringCollection sugTbl, string ns)
		{	
			// Blank candidates and candidates already in the table are skipped. The event carries
			// the index of the new entry (Count - 1) and false.
			if ( ns.Trim().Length > 0 && SpellUtils.AddIfMissing(sugTbl, ns, true) )
			{		
					bool dataTypeSuggest = false;

					SuggestionEventArgs eveSugg = 
						new SuggestionEventArgs(sugTbl.Count - 1 , dataTypeSuggest );

					this.OnSuggestion(eveSugg);
			}
		}

		private void SuggestTranspositions(string word, StringCollection sugTbl)
		{
			int length = word.Length;	
			string ns;
			char[] tempArray = new char[length];

			// For example, "teh" gives "eth" at i = 0 and "the" at i = 1.
			for(int i=0; i<(length-1) && this._suggestionCanceled == false; i++)
			{
				word.CopyTo(0, tempArray, 0, length);
				//swap
				char cTemp = tempArray[i];
				tempArray[i] = tempArray[i+1];
				tempArray[i+1] = cTemp;

				ns = new string(tempArray);
				if ( IsKnownWord(ns) )
				{
					ns = SpellUtils.MatchCase(ns,word);
					this.AddSuggestion(sugTbl, ns);
				}
				// From i = 2 onward the word is also split in two. For example, "inthe" at i = 2
				// tests "in" and "the" and may suggest "in the", with each part case-matched to
				// the whole word.
				if( i > 1 ) 
				{
					string ns1 = word.Substring(0,i);
					string ns2 = word.Substring(i,(length-i));
					if (this.IsKnownWord(ns1) && 
						this.IsKnownWord(ns2))
					{
						this.AddSuggestion(sugTbl, SpellUtils.MatchCase(ns1, word)
							+ " " + SpellUtils.MatchCase(ns2, word));
					}
				}
			}
		}

		private void SuggestReplacements(string word, StringCollection sugTbl)
		{
			int ie,wi;
			int wordLen = word.Length-1;
			int lengthPlusOne = word.Length;
			char[] tempArray = new char[wordLen+1];
			string ns = "";
			int successSize = this._aToZProper.Length;
			// Positions are tried from last to first, so "cat" costs 3 × 27 lookups, plus the
			// extended letters for non-English dictionaries.
			for(int i=wordLen; i>=0 && this._suggestionCanceled == false; i--)
			{
				// The word is copied back at each position, so every candidate differs from it in
				// exactly one character.
				word.CopyTo(0, tempArray, 0, lengthPlusOne);
				for(ie=0; ie<successSize && this._suggestionCanceled == false; ie++)
				{
					tempArray[i] = (char)_aToZProper[ie];
					ns = new string(tempArray);
					if (this.IsKnownWord(ns))
					{
						ns = SpellUtils.MatchCase(ns, word);
						this.AddSuggestion(sugTbl, ns);
					}
				}
				//This spell engine can work outside the main english latin based dictionaries
				//for UTF8/16 chars active dictionaries
				if(this._mainDictionary.Language != LanguageEnum.LangEnglish)
				{
					for(wi=0; wi<this._extendedUTFCount && this._suggestionCanceled == false; wi++)
					{
						tempArray[i] = (char)this._extendedUTF[wi];
						ns = new string(tempArray);
						if (this.IsKnownWord(ns))
						{

							ns = SpellUtils.MatchCase(ns, word);
							this.AddSuggestion(sugTbl, ns);
						}

					}
				}
			}
		}

		private void SuggestInsertions(string word, StringCollection sugTbl)
		{
			int i;
			int ie;
			int wordLen = word.Length;
			int ia = _aToZProper.Length;
			char[] tempArray = new char[wordLen+1];
			string ns;

			int si;

			for(i=0; (i<=wordLen) && this._suggestionCanceled == false; i++) 
			{
				// The word is copied around a one-character gap at i, so "ct" at i = 1 becomes
				// "c?t" with the gap filled by each candidate. Over all three gaps that gives 3 ×
				// 27 candidates.
				word.CopyTo(0, tempArray, 0, i);
				word.CopyTo(i, tempArray, i+1, (wordLen-i));

				for(ie=0; (ie<ia) && this._suggestionCanceled == false; ie++)
				{
					si = _aToZProper[ie];

					tempArray[i] = (char) si;
					ns = new string(tempArray);
					if (this.IsKnownWord(ns))
					{
						ns = SpellUtils.MatchCase(ns, word);
						this.AddSuggestion(sugTbl, ns);
					}

				}
				//This spell engine can work outside the main english latin based dictionaries
				//for UTF8/16 chars active dictionaries
				if(this._mainDictionary.Language != LanguageEnum.LangEnglish)
				{
					for(int wi=0; wi<this._extendedUTFCount && this._suggestionCanceled == false; wi++)
					{
						tempArray[i] = (char)this._extendedUTF[wi];
						ns = new string(tempArray);
						if (this.IsKnownWord(ns))
						{
							ns = SpellUtils.MatchCase(ns, word);
							this.AddSuggestion(sugTbl, ns);
						}
					}
				}
			}
		}

		private void SuggestDeletions(string word, StringCollection suggTbl)
		{
			string ns;
			int wordLen = word.Length;
			
			// Words shorter than three characters get no deletion suggestions.
			if(wordLen <3)
				return;

			for(int i=wordLen-1; (i>=0) && this._suggestionCanceled == false; i--)
			{
				// Suffixes of different lengths always differ, so comparing against s1 drops
				// exactly the character at i; for "catt" at i = 3, s1 is "t" and the result is
				// "cat".
				string s1 = word.Substring(i);
				char[] tempArray = new char[wordLen-1];
				int j=0;
				for(int cnt=0; (cnt<wordLen) && this._suggestionCanceled == false; cnt++)
				{
					ns = word.Substring(cnt);
					if(ns != s1)
					{
						tempArray[j]=word[cnt];
						j++;
					}
				}

				ns = new string(tempArray, 0, tempArray.Length);

				if (this.IsKnownWord(ns))
				{
					ns = SpellUtils.MatchCase(ns, word);
					this.AddSuggestion(suggTbl, ns);
				}
			}
		}
		#endregion
	}
	#endregion
}

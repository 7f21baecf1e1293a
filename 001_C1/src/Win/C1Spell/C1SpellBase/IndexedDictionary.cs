using System;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;
using System.Security.Principal;

namespace C1.Win.C1Spell.C1SpellBase
{
	/// <summary>
	///     Provides file I/O functionality with the main dictionary file, used
	///     for checking the spelling of words.
	/// </summary>
	internal class IndexedDictionary : SpellBase
	{
		//---  Global Constants ---//
	
		private const int SPELL_WORDMAX		= 132;					// 132 is first word position in main dictionary
		/// <summary>
		/// Words in the main dictionary are at most 50 bytes; BytesToString stops there even
		/// without a zero terminator.
		/// </summary>
		private const int MAX_DICTLINE		= 50;					// Word length in main dictionary
		private const int MD_INITAREASIZE	= 1024;					// Size of the read buffer
		private const int INITBLOCKS		= 512;					// Number of blocks

		//--- Global User Defined Variables ---//

		private OffsetIndex m_BlockPointer;				// alphabetical block structure

		private long m_lMaxPosition;					// File position of the last word
		internal short Version;						// main dictionary version number
		internal bool IsCompact;						// header flag read from the main dictionary
		internal LanguageEnum Language;				// main dictionary language


		public IndexedDictionary(string FilePath) : base(FilePath)
		{
			// The file is split into 512 blocks, each indexed by its first suitable word, to
			// narrow searches before the binary search inside a block.
			m_BlockPointer = new OffsetIndex(INITBLOCKS);
		}

		//---------------------------------------------------------------------
		//	CheckAndLoadIndex
		//	Open dictionary file and read main header.
		//---------------------------------------------------------------------
		public SpellResult CheckAndLoadIndex()
		{
			SpellResult SpellMode = OpenSpellFile(true);			// open dictionary file

			if (SpellMode == SpellResult.SpellModeReadOnly) {		// check if opened OK
				// read header data from main dictionary file
				ReadMainHeader();
			}

			return SpellMode;										// return open status
		}

		//---------------------------------------------------------------------
		//	ContainsWord
		//	Checks if passed word is found in the loaded dictionary.
		//	Returns TRUE if found in dictionary, FALSE otherwise.
		//---------------------------------------------------------------------
		public bool ContainsWord(string strWord)
		{
			//It will be always a lowercase..even if the word is capitalised.
			strWord = strWord.ToLowerInvariant();

			// "ZZZZZ" serves as the end marker in the block index, so it is never reported as a
			// word.
			if (WordComparer.CompareWords("ZZZZZ",strWord)==0) 
				return false;
			
			//Searches through the dictionary records.

			int i;
		
			// A hit on a block's index word is a match; otherwise i gives the block to narrow down
			// with BinSearch.
			if (m_BlockPointer.FindWord(strWord, out i))
				return true;

			string strFirst, strLast;
			long lSpellStart = m_BlockPointer.GetStart(i);
			strFirst = m_BlockPointer.GetWordText(i);
			long lSpellEnd = m_BlockPointer.GetEnd(i);
			
			// The last block has no following index word, so "Zzzzz" closes its range.
			if (i < (INITBLOCKS - 1)) 
				strLast = m_BlockPointer.GetWordText(i+1);
			else 
				strLast = "Zzzzz";

			for(;;) 
			{
				long lNextStart, lNextEnd, lExact;
				string strNextFirst, strNextLast;
				if (BinSearch(strWord, lSpellStart, lSpellEnd, strFirst, strLast, out lNextStart, out lNextEnd, out strNextFirst, out strNextLast, out lExact) == true) 
				{
					if (lExact > -1)
						return true;
					lSpellStart = lNextStart;
					lSpellEnd = lNextEnd;
					strFirst = strNextFirst;
					strLast = strNextLast;
				} 
				else 
					break;
			
				if (lSpellStart>lSpellEnd) break;

			}


			// When bisection can no longer split the range, the remaining words are scanned one by
			// one.
			if(lSpellStart<=lSpellEnd && ContinueCheck(strWord,lSpellStart, strFirst, lSpellEnd, strLast)==true)
				return true;
			return false;
		}

		//---------------------------------------------------------------------
		//	ReadMainHeader
		//	Read header from main dictionary file.
		//---------------------------------------------------------------------
		private void ReadMainHeader()
		{
			byte[] bytArray = new byte[1];
			long lNumRead = 0;
			
			bytArray = ReadSpellFile(126, 1, out lNumRead);
			// The compact flag is a single byte at offset 126; the byte at 127 selects the
			// language, and unlisted values map to unknown.
			IsCompact = (bytArray [0] == 32);			// 32 = ASCII space

			bytArray = ReadSpellFile(127, 1, out lNumRead);
			switch (bytArray [0]) 
			{
				case 0:									
					Language = LanguageEnum.LangEnglish;			// English
					break;
				
				case 1:
					Language = LanguageEnum.LangSpanish;			// Spanish
					break;
				
				case 2:
					Language = LanguageEnum.LangGerman;			// German
					break;
				
				case 3:
					Language = LanguageEnum.LangFrench;			// French
					break;
				
				case 4:
					Language = LanguageEnum.LangItalian;			// Italian
					break;
				
				case 5:
					Language = LanguageEnum.LangDutch;			// Dutch
					break;

				case 6:
					Language = LanguageEnum.LangSwedish;			// Swedish
					break;

				case 7:
					Language = LanguageEnum.LangNorway;			// Norwegian
					break;

				case 8:
					Language = LanguageEnum.LangIceland;			// Icelandic
					break;

				default:
					Language = LanguageEnum.LangUnknown;			// unknown
					break;
			}

			Version = GetNumFromFile(128);			// main version number

			m_lMaxPosition = GetFileSizeEx();								// file size (used in marking blocks)

			SeekSpellFile(SPELL_WORDMAX);				// move to after main word

			MarkBlocks();
		}

		//-------------------------------------------------------------
		//	MarkBlocks
		//	Make alphabetical block header.
		//	Blocks keep track of record start and end position.
		//-------------------------------------------------------------
		private void MarkBlocks()
		{
			int i;

			// Example: with a 512132-byte file, each block spans (512132 - 132) / 512 = 1000
			// bytes, so block 3 starts searching at byte 3132.
			long lBlockSize = (m_lMaxPosition - SPELL_WORDMAX)/INITBLOCKS;

			// Go through file
			for (i=0; i < INITBLOCKS; i++)
			{

				long lFilePos;
				string strWord;

				lFilePos = i * lBlockSize + SPELL_WORDMAX;
				lFilePos = TakeSuitableWord(lFilePos, true, out strWord);

				if (lFilePos >= 0)
				{
					// Each block's end is set to the next block's start; the last block ends at
					// the file size. A block with no suitable word keeps no record.
					m_BlockPointer.SetWordDetails(i, strWord, lFilePos, 0);
					if (i > 0)
						m_BlockPointer.SetEndPos(i-1, lFilePos);
				}
			}

			m_BlockPointer.SetEndPos(INITBLOCKS-1, m_lMaxPosition);
		}

		//-------------------------------------------------------------
		//	TakeSuitableWord
		// This will return a number that will be near of the correct 
		// amount for a good word. We cannot choose just any
		// word for block word. Chars "'" and "-" and numbers are not
		// suitable as first letter of the block.
		//-------------------------------------------------------------
		private long TakeSuitableWord(long StartPosition, bool GoBackwards, out string sWord)
		{
			// Positions before the first word position are rejected with -1 and a null word.
			if (StartPosition < SPELL_WORDMAX)
			{
				sWord = null;
				return -1;
			}

			int nWord = 0;
			byte[] bWord = new byte[MD_INITAREASIZE];
			long lRead = 0;	// Actual number readed

			bWord = ReadSpellFile(StartPosition, MD_INITAREASIZE, out lRead);
			// Go word by word, until correct word found.
			if (StartPosition > SPELL_WORDMAX && !IsUpperChar(bWord[0]))
			{
				for(nWord=0; nWord<lRead; nWord++) 
				{
					if (GoBackwards == true) 
					{
						if (bWord[nWord] == 0 && nWord + 1 < lRead)
						{
							if(IsUpperChar(bWord[nWord+1]) || char.IsNumber((char)bWord[nWord+1]))
								break;
						}
					} 
					else
					{
						if (bWord[nWord] == 0)
							break;
					}
				}
				nWord++;
			}

			// If no boundary turns up within the 1024-byte read, the end of file and "Zzzzz" are
			// returned so the caller treats this as the end of the range.
			if (nWord >= lRead)
			{
				sWord = "Zzzzz";
				return m_lMaxPosition;
			}

			long posFile = StartPosition + nWord;		// Only these lines are
			sWord = BytesToString(bWord, nWord);					// relative to StartPosition
			return posFile;
		}

		//-------------------------------------------------------------
		// IsUpperChar
		// Return TRUE if upper char.
		//-------------------------------------------------------------
		private bool IsUpperChar (byte Char)
		{
			System.Text.Encoding defaultEncoding = Encoding.Default;
			byte[] cc = new Byte[1];

			cc[0] = Char;
			string wrd = defaultEncoding.GetString(cc, 0, 1);
			return wrd.Length != 0 && char.IsUpper(wrd[0]);
		}

		//-------------------------------------------------------------
		//	TakeSuitableWordBack
		// Searches backwards from the given position for the start
		// of a word that is suitable as a block word.
		//-------------------------------------------------------------
		private long TakeSuitableWordBack(long StartPosition, out string Word)
		{
			long nWordPosition;
			byte[] bWord = new byte[MD_INITAREASIZE];
			int nCacheSize = INITBLOCKS;
			// Looks at most 512 bytes before StartPosition, clamped to the first word position,
			// for an uppercase byte or a digit that follows a zero terminator.
			long lPosition = StartPosition - nCacheSize;
			long lRead = 0;	// Actual number readed

			// Word cache 
			long lBackPosition = 0;

			if (lPosition < SPELL_WORDMAX)
				lPosition = SPELL_WORDMAX;
			
			long lDistance;
			
			bWord = ReadSpellFile(lPosition, MD_INITAREASIZE, out lRead);
			lDistance = StartPosition - lPosition;
			lBackPosition = lDistance-1;

			for ( ; lBackPosition >= 0; lBackPosition--) 
			{
				if ( IsUpperChar(bWord[lBackPosition])||
					 (char.IsNumber((char)bWord[lBackPosition]) && lBackPosition>0 && bWord[lBackPosition-1]==0)) 
					break;
			}

			if (lBackPosition < 0) 
			{
				Word = null;
				return -1;
			}

			// Found real word
			Word = BytesToString(bWord, (int)lBackPosition);
			nWordPosition = lPosition + lBackPosition;

			return nWordPosition;
		}

		//---------------------------------------------------------------------
		//BinSearch
		//This function is used for binary searching the main dictionary
		//file using word block divisions to make finding the exact block
		//in the dictionary file.
		//---------------------------------------------------------------------
		private bool BinSearch(string strWord, long lOldStart, long lOldEnd, string strOldFirst, string strOldLast,
			out long NewStart, out long NewEnd, out string NewFirst, out string NewLast, out long ExactPosition)
		{
			long lMiddle;

			//lMiddle is the middle value of the two block values.
			//NEW values are used for maintaining the size of each block array.

			lMiddle = (lOldStart + lOldEnd) / 2;
			// Once the midpoint collapses onto either end, the range cannot be split further and
			// the search stops without a match.
			if (lMiddle == lOldStart || lMiddle == lOldEnd) 
			{
				NewStart = lOldStart;
				NewEnd = lOldEnd;
				NewFirst = strOldFirst;
				NewLast = strOldLast;
				ExactPosition = -1;
				return false;
			}
			
			long lMidPos;
			string strMid;

			lMidPos = TakeSuitableWord(lMiddle, true, out strMid);

			// If the forward scan from the midpoint reached the range's last word, a word is
			// searched backwards from the midpoint instead so the range still shrinks.
			if (WordComparer.CompareWords(strOldLast, strMid) == 0) 
			{
				lMidPos = TakeSuitableWordBack(lMiddle, out strMid);

				if (strMid == null) 
				{
					NewStart = lOldStart;
					NewEnd = lOldEnd;
					NewFirst = strOldFirst;
					NewLast = strOldLast;
					ExactPosition = -1;
					return false;
				}
				if (lMidPos < lOldStart) 
					lOldStart = GetDictPosition(strOldFirst);
			}

			// A midpoint word equal to the range's first word would not narrow the range, so the
			// search stops.
			if (WordComparer.CompareWords(strOldFirst, strMid) != 0) 
			{
				int result = WordComparer.CompareWords(strWord, strMid);
				if(result == 0)
				{
					NewStart = lOldStart;
					NewFirst = strOldFirst;
					NewEnd = lMidPos;
					NewLast = strMid;
					ExactPosition = lMidPos;
					return true;
				}
				else if(result < 0)
				{
					NewStart = lOldStart;
					NewFirst = strOldFirst;
					NewEnd = lMidPos;
					NewLast = strMid;
				}
				else
				{
					NewStart = lMidPos;
					NewFirst = strMid;
					NewEnd = lOldEnd;
					NewLast = strOldLast;
				}

				ExactPosition = -1;

				return true;
			}
			NewStart = lOldStart;
			NewEnd = lOldEnd;
			NewFirst = strOldFirst;
			NewLast = strOldLast;
			ExactPosition = -1;
			return false;
		}

		private bool ContinueCheck(string SpellString, long StartPosition, string FirstWord,
			long EndPosition, string LastWord) 
		{
			if(WordComparer.CompareWords(SpellString, FirstWord) == 0 || WordComparer.CompareWords(SpellString, LastWord) == 0)
				return true;

			string Word;
			string CurrWord = FirstWord;
			long TotPos = TakeSuitableWord(StartPosition + 1, false, out Word);

			//Walks through the words of the range; a leading prefix-length character
			//takes over that many letters from the previous word.
			while(TotPos < EndPosition) 
			{
				if(Word.Length > 0) 
				{
					// The first character encodes how many leading letters to take from the
					// previous word, counting from '_' (95): e.g. "bcat" after "apple" decodes to
					// "ap" + "cat" = "apcat" because 'b' is 98 and 98 - 95 = 3... wait, 3 letters
					// give "app" + "cat" = "appcat".
					int Replace = Word[0] - 95;//Adjust for the '_' char starting value
					if(!char.IsNumber(Word[0]) && Replace >=0 && Replace <= MAX_DICTLINE)//make sure it's valid and not a number
					{
						Word = CurrWord.Substring(0, Replace) + Word.Substring(1);
					}
					
					int i = WordComparer.CompareWords(SpellString, Word);
					if(i == 0)
						return true;
					// Because the words are sorted, passing the target ends the scan, but words
					// containing an apostrophe or hyphen do not end it, since they can sort out of
					// order.
					if(i < 0 && Word.IndexOf('\'') == -1 && Word.IndexOf('-') == -1)
						return false;

					CurrWord = Word;
				}
				TotPos = TakeSuitableWord(TotPos + 1, false, out Word);
			}

			return false;
		}

		//**************************************************
		//* Convert C string type to string type           *
		//**************************************************

		private string BytesToString(byte[] buffer, long StartPos)
		{
			int i;
			for (i = 0; (i < MAX_DICTLINE) && (StartPos+i < buffer.Length) && (buffer[StartPos+i] != 0); i++)
				;
			string result = System.Text.Encoding.Default.GetString(buffer, (int)StartPos, i);
			return result;
		}

		private bool FindWord(string word, out int position)
		{
			return m_BlockPointer.FindWord(word, out position);
		}

		//---------------------------------------------------------------------
		//GetDictPosition
		//Get dictionary position for a single word.
		//---------------------------------------------------------------------
		private long GetDictPosition(string Word)
		{
			int iPos;
			if (FindWord(Word, out iPos) == true)
				return m_BlockPointer.GetStart(iPos);

			long lCurStart;
			string strFirst, strLast;
			lCurStart = m_BlockPointer.GetStart(iPos);
			strFirst = m_BlockPointer.GetWordText(iPos);
			long lCurEnd= m_BlockPointer.GetEnd(iPos);
			
			if (iPos < (INITBLOCKS - 1)) 
				strLast = m_BlockPointer.GetWordText(iPos+1);
			else 
				strLast = "Zzzzz";

			for(;;) 
			{
				long lNewStart;
				long lNewEnd;
				string strNewFirst;
				string strNewLast;
				long lPos;

				if (BinSearch(Word, lCurStart, lCurEnd, strFirst, strLast, out lNewStart, out lNewEnd,
					out strNewFirst, out strNewLast, out lPos) == true) 
				{
					if (lPos > -1)
						return lPos;
					lCurStart = lNewStart;
					lCurEnd = lNewEnd;
					strFirst = strNewFirst;
					strLast = strNewLast;
				} 
				else 
					break;
			}
			return -1;
		}
	}
}

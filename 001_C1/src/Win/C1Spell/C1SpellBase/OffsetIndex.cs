using System;

namespace C1.Win.C1Spell.C1SpellBase
{
	/// <summary>
	/// This file contains the implementation of class OffsetIndex.
	/// </summary>
	internal class OffsetIndex
	{
		/// <summary>
		/// With size 0, Count is 0 and every indexed accessor throws ArgumentException.
		/// </summary>
		public OffsetIndex()
		{
			size = 0;
			words = null;
		}
		
		/// <summary>
		/// Each slot gets its own empty SpellWord, so the Set* methods can change slots in place
		/// right after construction.
		/// </summary>
		public OffsetIndex(int iSize)
		{
			if(iSize < 0)
				throw(new ArgumentException("Augument Out of Range"));
			size = iSize;
			words = new SpellWord[size];
            
			for(int i=0; i<size; i++)
			{
				words[i] = new SpellWord();
			}
		}

		/// <summary>
		/// Gets the size of an OffsetIndex.
		/// </summary>
		public int Count
		{ 
			get
			{
				return size;
			}
		}

		/// <summary>
		/// Gets an element in an OffsetIndex.
		/// </summary>
		public SpellWord GetWord(int iIndex)
		{ 
			if(iIndex<0 || iIndex>=size) 
				throw(new ArgumentException("Augument Out of Range"));
			return words[iIndex];
		}

		/// <summary>
		/// Gets an element in an OffsetIndex.
		/// </summary>
		public string GetWordText(int iIndex)
		{ 
			if(iIndex<0 || iIndex>=size) 
				throw(new ArgumentException("Augument Out of Range"));
			return words[iIndex].Word;
		}

		/// <summary>
		/// Gets a StartPos in an OffsetIndex.
		/// </summary>
		public long GetStart(int iIndex)
		{ 
			if(iIndex<0 || iIndex>=size) 
				throw(new ArgumentException("Augument Out of Range"));
			return words[iIndex].StartPos;
		}

		/// <summary>
		/// Gets a EndPos in an OffsetIndex.
		/// </summary>
		public long GetEnd(int iIndex)
		{ 
			if(iIndex<0 || iIndex>=size) 
				throw(new ArgumentException("Augument Out of Range"));
			return words[iIndex].EndPos;
		}

		/// <summary>
		/// Sets elements in an OffsetIndex.
		/// </summary>
		public void SetWord(int iIndex, SpellWord newWord)
		{ 
			if(iIndex<0 || iIndex>=size) 
				throw(new ArgumentException("Augument Out of Range"));
			// The reference is stored rather than copied, so later SetWordText, SetStartPos or
			// SetEndPos calls change the caller's object.
			words[iIndex] = newWord;
		}
		
		/// <summary>
		/// Sets a word and its StartPos in an OffsetIndex.
		/// </summary>
		public void SetWordDetails(int iIndex, string word, long StartPos, long EndPos)
		{ 
			if(iIndex<0 || iIndex>=size) 
				throw(new ArgumentException("Augument Out of Range"));

			// If a position is negative, its setter throws after Word has already changed, which
			// leaves the slot partly updated.
			words[iIndex].Word = word;
			words[iIndex].StartPos = StartPos;
			words[iIndex].EndPos = EndPos;
		}
		
		/// <summary>
		/// Sets a word in an OffsetIndex.
		/// </summary>
		public void SetWordText(int iIndex, string word)
		{
			if(iIndex<0 || iIndex>=size) 
				throw(new ArgumentException("Augument Out of Range"));
			words[iIndex].Word = word;
		}

		/// <summary>
		/// Sets a word in an OffsetIndex.
		/// </summary>
		public void SetStartPos(int iIndex, long StartPos)
		{ 
			if(iIndex<0 || iIndex>=size) 
				throw(new ArgumentException("Augument Out of Range"));
			words[iIndex].StartPos = StartPos;
		}
		
		/// <summary>
		/// Sets a word in an OffsetIndex.
		/// </summary>
		public void SetEndPos(int iIndex, long EndPos)
		{ 
			if(iIndex<0 || iIndex>=size) 
				throw(new ArgumentException("Augument Out of Range"));
			words[iIndex].EndPos = EndPos;
		}
		
		/// <summary>
		/// Find a word in an OffsetIndex by binary search.
		/// </summary>
		public bool FindWord(string wd, out int index)
		{
			SpellWord myWord = new SpellWord(wd);
			return(FindWordIndex(myWord, out index));
		}
       	
		/// <summary>
		/// Find a word in an OffsetIndex by binary search.
		/// </summary>
		public bool FindWordIndex(SpellWord wd, out int index)
		{
			int iMiddle;
			int iBegin = 0;
			int iEnd = size;

			while(true)
			{
				iMiddle = (iBegin+iEnd)/2; // at the beginning of loop the Begin arguement <= middle arguement < end arguement

				int value = wd.CompareWith(words[iMiddle]);
				if(value == 0) 
				{
					index = iMiddle;
					return true;
				}
				else if(iBegin + 1 >= iEnd)//the array cannot be devided into two parts
				{
					index = iMiddle;
					return false;
				}
				else//continue search, devide the array into two parts
				{
					// iBegin moves to iMiddle rather than iMiddle+1. This keeps iBegin <= iMiddle
					// < iEnd, and the loop stops once iBegin+1 >= iEnd.
					if(value > 0)
						iBegin = iMiddle;
					if(value < 0) 
						iEnd = iMiddle;
				}
			}
		}

		/// <summary>
		/// Find a wd in an OffsetIndex.
		/// 
		/// Use system provided binary search
		/// </summary>
		/// <param name="wd">The given wd</param>
		/// <returns>position(index) of the given wd</returns>
		public int IndexOfWord(SpellWord wd)
		{
			// This needs the same sort order as FindWordIndex. A miss gives a negative value, the
			// bitwise complement of the insertion point.
			return Array.BinarySearch(words, wd);
		}

		/// <summary>
		/// Find a wd in an OffsetIndex.
		/// 
		/// Use system provided binary search
		/// </summary>
		/// <param name="wd">The given wd</param>
		/// <returns>position(index) of the given wd</returns>
		public int IndexOfWordText(string wd)
		{
			SpellWord myWord = new SpellWord(wd);
			return IndexOfWord(myWord);
		}
		
		public bool ContainsWord(string wd)
		{
			int tmp = IndexOfWordText(wd);
			// Any index 0 or above counts as found.
			if(tmp < 0)
				return false;
			else
				return true;
		}

		/// <summary>
		/// the size of dictionary
		/// </summary>
		protected int size;
		/// <summary>
		/// the array representing dictionary
		/// </summary>
		protected SpellWord[] words;
	}
}

/*
 * Plain holders for pairs of strings and pairs of characters, each with a CollectionBase
 * collection. String pairs hold word replacements, looked up by their first string. Character
 * pairs give the opening and closing characters that tokenizing treats as one span. Matching in
 * both collections ignores case, using the invariant culture.
 */
namespace C1.Win.C1Spell
{
	using System;
	using System.Globalization;

	#region StringPair
	public class StringPair
	{
		private string first = string.Empty;
		private string second = string.Empty;
		public StringPair(string str1, string str2)
		{
			first = str1;
			second = str2;
		}
		public string String1
		{
			get
			{
				return first;
			}
			set
			{
				first = value;
			}
		}
		public string String2
		{
			get
			{
				return second;
			}
			set
			{
				second = value;
			}
		}
	}
	#endregion
	#region StringPairCollection
	public class StringPairCollection : System.Collections.CollectionBase
	{
		/// <summary>
		/// An index at or past Count yields null instead of an exception.
		/// </summary>
		public StringPair this[int index]
		{
			get
			{
				if (index < InnerList.Count)
				{
					return ((StringPair)(InnerList[index]));
				}
				return null;
			}
		}
		/// <summary>
		/// Refuses a pair only when both strings match an existing pair, so one first string may
		/// hold several replacements; IndexOfStr1 and IndexOfStr2 return the first match.
		/// </summary>
		public bool Add(string str1, string str2)
		{
			if (IndexOf(str1, str2) == -1)
			{
				StringPair item = new StringPair(str1, str2);
				InnerList.Add(item);
				return true;
			}
			return false;
		}
		public bool Add(StringPair item)
		{
			if (item != null && IndexOf(item) == -1)
			{
				InnerList.Add(item);
				return true;
			}

			return false;
		}
		public void Clear()
		{
			InnerList.Clear();
		}
		public int IndexOf(string str1, string str2)
		{
			for (int n = 0; n < InnerList.Count; n++)
			{
				if (string.Compare(this[n].String1, str1, true, CultureInfo.InvariantCulture) == 0 &&
					string.Compare(this[n].String2, str2, true, CultureInfo.InvariantCulture) == 0)
				{
					return n;
				}
			}
			return -1;
		}
		public int IndexOf(StringPair item)
		{
			if (item == null)
			{
				return -1;
			}
			return IndexOf(item.String1, item.String2);
		}
		public int IndexOfStr1(string str1)
		{
			for (int n = 0; n < InnerList.Count; n++)
			{
				if (string.Compare(this[n].String1, str1, true, CultureInfo.InvariantCulture) == 0)
				{
					return n;
				}
			}
			return -1;
		}
		public int IndexOfStr2(string str2)
		{
			for (int n = 0; n < InnerList.Count; n++)
			{
				if (string.Compare(this[n].String2, str2, true, CultureInfo.InvariantCulture) == 0)
				{
					return n;
				}
			}
			return -1;
		}
	}
	#endregion

	#region CharPair
	public class CharPair
	{
		private char first;
		private char second;
		public CharPair(char char1, char char2)
		{
			first = char1;
			second = char2;
		}
		public char Char1
		{
			get
			{
				return first;
			}
			set
			{
				first = value;
			}
		}
		public char Char2
		{
			get
			{
				return second;
			}
			set
			{
				second = value;
			}
		}
	}
	#endregion
	#region CharPairCollection
	/// <summary>
	/// Add refuses a pair whose two characters both match an existing pair ignoring case, and
	/// returns false. Unlike StringPairCollection, the indexer does not guard the index.
	/// </summary>
	public class CharPairCollection : System.Collections.CollectionBase
	{
		public bool Add(char char1, char char2)
		{
			return Add(new CharPair(char1, char2));
		}
		public bool Add(CharPair item)
		{
			bool found = IndexOf(item) >= 0;
			if (!found)
			{
				InnerList.Add(item);
			}
			return !found;
		}
		public CharPair this[int index]
		{
			get
			{
				return (CharPair)InnerList[index];
			}
		}
		public void Clear()
		{
			InnerList.Clear();
		}
		public int IndexOf(char char1, char char2)
		{
			int found = -1;
			for (int i = 0; i < InnerList.Count && found < 0; i++)
			{
				CharPair cp = InnerList[i] as CharPair;
				if (Char.ToLower(cp.Char1, CultureInfo.InvariantCulture) == Char.ToLower(char1, CultureInfo.InvariantCulture) &&
					Char.ToLower(cp.Char2, CultureInfo.InvariantCulture) == Char.ToLower(char2, CultureInfo.InvariantCulture))
				{
					found = i;
				}
			}
			return found;
		}
		public int IndexOf(CharPair item)
		{
			if (item == null) return -1;

			return IndexOf(item.Char1, item.Char2);
		}
	}
	#endregion
}

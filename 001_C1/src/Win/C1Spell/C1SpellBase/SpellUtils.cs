/*
 * Stateless string helpers for the spell checkers. They tokenize by delimiter sets with optional
 * opening and closing character pairs, find characters outside quotes, classify a word by digits
 * and letter case, match a replacement to a word's case, replace eligible occurrences of a word in
 * plain text or HTML, and look words up in string collections. SkipDelimiters and FindTokenEnd
 * work as a pair: the first finds where a token starts and whether it opens a pair, the second
 * finds where it ends. Both Replace methods drive that pair in a loop over the text, testing
 * matches with GetWordFlags against their ignore options.
 */
using C1.Win;
using System;
using System.Text;
using System.Globalization;
using System.Collections.Specialized;

namespace C1.Win.C1Spell.C1SpellBase
{
	internal sealed class SpellUtils
	{
		#region ' Helper Methods'
		/// <summary>
		/// Only tab, line feed, carriage return and space count; other Unicode spaces do not.
		/// </summary>
		public static bool IsWhitespace(char value)
		{
			return (value == '\t' || value == '\n' || value == '\r' || value == ' ');
		}
		/// <summary>
		/// Turns the typographic right single quote (U+2019) into an ASCII apostrophe so both
		/// spellings compare alike; null stays null.
		/// </summary>
		public static string NormalizeQuotes(string text)
		{
            if (text == null)
            {
                return null;
            }
            return text.Replace('\u2019', '\'');
		}
		/// <summary>
		/// Returns the index of the first character at or after start that is not a delimiter, or
		/// -1 when none remains, including when start is at or past the end. With pairs, an opening
		/// character is tested first and wins even if it is also a delimiter: the result is the
		/// index after it, and pairIndex names the pair. Example: in "  (ab)" with space as the
		/// delimiter and the pair ( ), the result is 3 with pairIndex 0.
		/// </summary>
		public static int SkipDelimiters(string text, int start, char[] delimiters, CharPairCollection pairs, out int pairIndex)
		{
			pairIndex = -1;
			int length = text.Length;
			for (int i = start; i < length; i = (i + 1))
			{
				if (pairs != null)
				{
					for (int j = 0; j < pairs.Count; j = (j + 1))
					{
						if (pairs[j].Char1 == text[i])
						{
							pairIndex = j;
							return (i + 1);
						}
					}
				}
				if (ContainsChar(delimiters, text[i]) == false)
				{
					return i;
				}
			}
			return -1;
		}
		/// <summary>
		/// With a pair, returns the index of its closing character from start. If that character is
		/// absent, other pairs sharing the opening character are tried, and -1 means none closes.
		/// Without a pair, returns the index of the first delimiter, or text.Length if there is
		/// none. Continuing the example, from 3 the closing ) is found at 5.
		/// </summary>
		public static int FindTokenEnd(string text, int start, char[] delimiters, CharPairCollection pairs, int pairIndex)
		{
			int end = 0;
			if (pairIndex != -1)
			{
				end = text.IndexOf(pairs[pairIndex].Char2, start);
				if (end == -1)
				{
					for (int i = 0; i < pairs.Count; i = (i + 1))
					{
						if ((true && ((i == pairIndex) == false)) && (pairs[i].Char1 == pairs[pairIndex].Char1))
						{
							end = text.IndexOf(pairs[i].Char2, start);
							if (end != -1)
							{
								break;
							}
						}
					}
				}
			}
			else
			{
				int length = text.Length;
				for (end = start; (end < length); end = (end + 1))
				{
					if (ContainsChar(delimiters, text[end]) == true)
					{
						break;
					}
				}
			}
			return end;
		}
		/// <summary>
		/// Returns the first index of target at or after start that lies outside a quoted span, or
		/// -1. A span closes only on the same quote character that opened it, and an unclosed quote
		/// hides the rest of the text. The target is tested first, so a target that is itself a
		/// quote character is still found. Example: in a="x&gt;y"&gt; with both quote kinds, the
		/// first &gt; is quoted and the result is 7.
		/// </summary>
		public static int IndexOfOutsideQuotes(string text, int start, char target, char[] quotes)
		{
			bool inQuotes = false;
			char openQuote = '\x0000';
			for (int length = text.Length; (start < length); start = (start + 1))
			{
				if (inQuotes)
				{
					if (text[start] == openQuote)
					{
						inQuotes = false;
					}
				}
				else
				{
					if (text[start] == target)
					{
						return start;
					}
					if (ContainsChar(quotes, text[start]))
					{
						inQuotes = true;
						openQuote = text[start];
					}
				}
			}
			return -1;
		}
		/// <summary>
		/// Sets Read for any digit and Write when every character is a digit. Sets HasUpper for any
		/// capital and Execute for any lowercase letter. Sets Hidden for mixed case: more than one
		/// capital with some lowercase, or any capital after a lowercase first character. Hello
		/// gets HasUpper and Execute only, while hEllo and CamelCase also get Hidden. An empty word
		/// gets only Write, since its zero digits equal its length.
		/// </summary>
		public static AccessFlags GetWordFlags(string word)
		{
			AccessFlags flags = AccessFlags.None;
			int digits = 0;
			int upper = 0;
			int lower = 0;
			int length = word.Length;
			for (int i = 0; (i < length); i = (i + 1))
			{
				if (char.IsDigit(word[i]) == true)
				{
					digits = (digits + 1);
				}
				if (char.IsLower(word[i]))
				{
					lower = (lower + 1);
				}
				if (char.IsUpper(word[i]))
				{
					upper = (upper + 1);
				}
			}
			if (digits > 0)
			{
				flags = (flags | AccessFlags.Read);
			}
			if (digits == length)
			{
				flags = (flags | AccessFlags.Write);
			}
			if (upper > 0)
			{
				flags = (flags | AccessFlags.HasUpper);
			}
			if (lower > 0)
			{
				flags = (flags | AccessFlags.Execute);
			}
			if (((upper > 1) && (lower > 0)) || ((upper > 0) && char.IsLower(word[0])))
			{
				flags = (flags | AccessFlags.Hidden);
			}
			return flags;
		}
		/// <summary>
		/// Lower-cases the whole word and capitalizes its first character, so wORD becomes Word.
		/// </summary>
		public static string ToCapitalized(string word)
		{
			word = word.ToLower(CultureInfo.InvariantCulture);
			int length = word.Length;
			char[] chars = new char[length];
			word.CopyTo(0, chars, 0, length);
			chars[0] = char.ToUpper(chars[0]);
			return new string(chars);
		}
		/// <summary>
		/// Gives word the case pattern of pattern. A lowercase start gives all lowercase, all
		/// capitals give all capitals, and a capital followed by anything else gives a capitalized
		/// word; a non-letter start leaves word unchanged. Examples: pattern Teh turns the into
		/// The; AB1 also gives the capitalized form, since 1 is not a capital; a single A gives all
		/// capitals.
		/// </summary>
		public static string MatchCase(string word, string pattern)
		{
			char first = pattern[0];
			if (char.IsLower(first))
			{
				return word.ToLower();
			}
			else
			{
				if (char.IsUpper(first))
				{
					bool allUpper = true;
					int length = pattern.Length;
					int i = 1;
					while (((i < length) && (allUpper != false)))
					{
						allUpper = char.IsUpper(pattern[i]);
						i = (i + 1);
					}
					if ((allUpper == false))
					{
						return ToCapitalized(word);
					}
					else
					{
						return word.ToUpper();
					}
				}
			}
			return word;
		}
		public static string ReplaceAt(string text, int index, string oldWord, string newWord)
		{
			return text.Remove(index, oldWord.Length).Insert(index, newWord);
		}
		/// <summary>
		/// Copies text before start unchanged, then rebuilds the rest token by token. Delimiter
		/// runs and paired spans are copied as they are. A token right after '&lt;' is a tag,
		/// copied through its '&gt;'; a script tag is copied through its closing tag, so script
		/// content is never changed. Other tokens equal to word, ignoring case, are replaced unless
		/// the ignore options exclude them, and all-digit tokens are always excluded. The
		/// replacement is inserted as given. An opening script tag with no closing tag throws.
		/// </summary>
		public static string ReplaceInHtml(char[] delimiters, string text, int start, string word, string replacement, CharPairCollection pairs, bool ignoreMixedCase, bool ignoreUpperCase, bool ignoreWithNumbers)
		{
			StringBuilder result = new StringBuilder();
			result.Append(text.Substring(0, start));
			int tokenEnd = 0;
			bool done = false;
			string token = string.Empty;
			while (((start < text.Length) 
						&& ((start != -1) 
						&& (done == false))))
			{
				int previous = start;
				int pairIndex = 0;
				start = SkipDelimiters(text, start, delimiters, pairs, out pairIndex);
				if ((start != -1))
				{
					result.Append(text.Substring(previous, (start - previous)));
					tokenEnd = FindTokenEnd(text, start, delimiters, pairs, pairIndex);
					if ((tokenEnd == -1))
					{
						result.Append(text.Substring(start, (text.Length - start)));
						start = -1;
					}
					else
					{
						if ((pairIndex != -1))
						{
							result.Append(text.Substring(start, ((tokenEnd + 1) 
											- start)));
							start = (tokenEnd + 1);
						}
						else
						{
							token = text.Substring(start, (tokenEnd - start));
							if (((start != 0) 
										&& (text[(start - 1)] == '<')))
							{
								previous = start;
								if ((token.ToUpper(CultureInfo.InvariantCulture) == "SCRIPT"))
								{
									// The search is case-insensitive and starts inside the tag
									// name; copying then ends after the '>' of the closing tag, or
									// at the end of the text.
									int scriptEnd = text.ToUpper(CultureInfo.InvariantCulture).IndexOf("</SCRIPT", (start + 5));
									if ((scriptEnd != -1))
									{
										scriptEnd = text.IndexOf('>', (scriptEnd + 7));
										if ((scriptEnd != -1))
										{
											start = (scriptEnd + 1);
										}
										else
										{
											start = text.Length;
											done = true;
										}
									}
									else
									{
										throw new Exception("Invalid HTML string");
									}
								}
								else
								{
									// A tag with no '>' makes IndexOf return -1, which becomes 0
									// here; the rest of the text is then copied and the loop ends.
									start = (text.IndexOf('>', start) + 1);
									if ((start == 0))
									{
										start = text.Length;
										done = true;
									}
								}
								result.Append(text.Substring(previous, (start - previous)));
							}
							else
							{
								bool isMatch = (string.Compare(token, word, true, CultureInfo.InvariantCulture) == 0);
								if (isMatch == true)
								{
									AccessFlags flags = GetWordFlags(token);
									if ((((flags & AccessFlags.Write) != 0) 
												|| ((ignoreWithNumbers == true) 
												&& ((flags & AccessFlags.Read) != 0)) 
												|| ((ignoreUpperCase == true) 
												&& ((flags & AccessFlags.Execute) == 0)) 
												|| ((ignoreMixedCase == true) 
												&& ((flags & AccessFlags.Hidden) != 0))))
									{
										isMatch = false;
									}
								}
								if (isMatch == true)
								{
									result.Append(replacement);
								}
								else
								{
									result.Append(token);
								}
								start = (start + token.Length);
							}
						}
					}
				}
			}
			return result.ToString();
		}
		/// <summary>
		/// Same token walk, without tag handling. Example: text "teh cat, Teh dog" with space and
		/// comma as delimiters, word teh and replacement the gives "the cat, the dog", because the
		/// replacement is not case-matched.
		/// </summary>
		public static string ReplaceInText(char[] delimiters, string text, int start, string word, string replacement, CharPairCollection pairs, bool ignoreMixedCase, bool ignoreUpperCase, bool ignoreWithNumbers)
		{
			StringBuilder result = new StringBuilder();
			result.Append(text.Substring(0, start));
			int tokenEnd = 0;
			string token = string.Empty;
			while (((start < text.Length) 
						&& (start != -1)))
			{
				int previous = start;
				int pairIndex = 0;
				start = SkipDelimiters(text, start, delimiters, pairs, out pairIndex);
				if ((start != -1))
				{
					result.Append(text.Substring(previous, (start - previous)));
					tokenEnd = FindTokenEnd(text, start, delimiters, pairs, pairIndex);
					if ((tokenEnd == -1))
					{
						result.Append(text.Substring(start, (text.Length - start)));
						start = -1;
					}
					else
					{
						if ((pairIndex != -1))
						{
							result.Append(text.Substring(start, ((tokenEnd + 1) 
											- start)));
							start = (tokenEnd + 1);
						}
						else
						{
							token = text.Substring(start, (tokenEnd - start));
							bool isMatch = (string.Compare(token, word, true, CultureInfo.InvariantCulture) == 0);
							if ((isMatch == true))
							{
								AccessFlags flags = GetWordFlags(token);
								if ((((flags & AccessFlags.Write) != 0) 
												|| ((ignoreWithNumbers == true) 
												&& ((flags & AccessFlags.Read) != 0)) 
												|| ((ignoreUpperCase == true) 
												&& ((flags & AccessFlags.Execute) == 0)) 
												|| ((ignoreMixedCase == true) 
												&& ((flags & AccessFlags.Hidden) != 0))))
								{
									isMatch = false;
								}
							}
							if ((isMatch == true))
							{
								result.Append(replacement);
							}
							else
							{
								result.Append(token);
							}
							start = (start + token.Length);
						}
					}
				}
			}
			return result.ToString();
		}
		/// <summary>
		/// Returns true only when the word was absent and has been appended; with ignoreCase the
		/// scan compares in the invariant culture.
		/// </summary>
		public static bool AddIfMissing(StringCollection list, string word, bool ignoreCase)
		{
			bool found = false;
			if (ignoreCase)
			{
				string item;
				StringEnumerator enumerator = list.GetEnumerator();
				for (; enumerator.MoveNext(); )
				{
					item = enumerator.Current;
					if (string.Compare(item, word, true, new CultureInfo("")) == 0)
					{
						found = true;
						break;
					}
				}
			}
			else
			{
				found = list.Contains(word);
			}
			if ((found == false))
			{
				list.Add(word);
			}
			return (found == false);
		}
		/// <summary>
		/// Upper-cases word and binary-searches the first count entries with the default comparer.
		/// sortedWords must therefore hold uppercase words sorted in that comparer's order.
		/// </summary>
		public static bool ContainsSorted(string[] sortedWords, int count, string word)
		{
			word = word.ToUpper(new CultureInfo(""));
			if (Array.BinarySearch(sortedWords, 0, count, word, null) < 0)
			{
				return false;
			}
			return true;
		}
		/// <summary>
		/// On a miss, index is where word would be inserted to keep the list sorted; a null list
		/// gives index 0. Example: looking up banana in [apple, cherry] returns false with index 1.
		/// </summary>
		public static bool FindWord(StringCollection sortedList, string word, bool ignoreCase, out int index)
		{
			bool found = false;
			int low = 0;
			if ((sortedList != null))
			{
				int high = (sortedList.Count - 1);
				while ((low <= high))
				{
					int middle = ((low + high) >> 1);
					int comparison = string.Compare(word, sortedList[middle], ignoreCase, CultureInfo.InvariantCulture);
					if ((comparison < 0))
					{
						high = (middle - 1);
					}
					else
					{
						if ((comparison > 0))
						{
							low = (middle + 1);
						}
						else
						{
							found = true;
							low = middle;
							break;
						}
					}
				}
			}
			index = low;
			return found;
		}
		/// <summary>
		/// The third parameter chooses between a case-insensitive scan and an exact Contains; a
		/// null list gives false.
		/// </summary>
		public static bool ContainsIgnoreCase(StringCollection list, string word, bool ignoreCase)
		{
			if ((list != null))
			{
				if (ignoreCase)
				{
					StringEnumerator enumerator = list.GetEnumerator();
					for (; enumerator.MoveNext(); )
					{
						string item = enumerator.Current;
						if (string.Compare(item, word, true, new CultureInfo("")) == 0)
						{
							return true;
						}
					}
				}
				else
				{
					return list.Contains(word);
				}
			}
			return false;
		}
		/// <summary>
		/// Text after the last backslash, or the whole path when there is none.
		/// </summary>
		public static string GetFileName(string path)
		{
			int index = path.LastIndexOf('\\');
			return path.Substring((index + 1));
		}
		/// <summary>
		/// Returns the word that contains or ends at the character before position, with its start
		/// and length. It finds the next delimiter from there, walks back to the previous delimiter
		/// and steps past it. Example: in "red fox", position 5 gives fox with start 4 and length
		/// 3; position 4, whose previous character is a space, gives an empty string.
		/// </summary>
		public static string GetWordAt(string text, int position, char[] delimiters, out int wordStart, out int wordLength)
		{
			wordStart = position;
			wordLength = 0;
			if ((wordStart > 0))
			{
				wordStart = (wordStart - 1);
			}
			int wordEnd = text.IndexOfAny(delimiters, wordStart);
			wordEnd = ((wordEnd < 0) 
						? text.Length 
						: wordEnd);
			for (
			; ((wordStart > 0) 
						&& (ContainsChar(delimiters, text[wordStart]) == false)); 
			wordStart = (wordStart - 1))
			{
			}
			if ((wordStart < text.Length) && (ContainsChar(delimiters, text[wordStart]) == true))
			{
				wordStart = (wordStart + 1);
			}
			wordLength = (wordEnd - wordStart);
			if ((wordLength < 0))
			{
				wordLength = 0;
			}
			return text.Substring(wordStart, wordLength);
		}
		public static bool ContainsChar(char[] chars, char value)
		{
			int length = chars.Length;
			for (int i = 0; (i < length); i = (i + 1))
			{
				if ((chars[i] == value))
				{
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Text before the last directory separator.
		/// </summary>
		public static string GetDirectory(string path)
		{
			int index = path.LastIndexOf(System.IO.Path.DirectorySeparatorChar);
			return path.Substring(0, index);
		}
		/// <summary>
		/// Directory of the file that the component's type was loaded from.
		/// </summary>
		public static string GetAssemblyDirectory(object component)
		{
			System.Reflection.Assembly assembly = System.Reflection.Assembly.GetAssembly(component.GetType());
			return GetDirectory(assembly.Location);
		}
		#endregion
	}
}

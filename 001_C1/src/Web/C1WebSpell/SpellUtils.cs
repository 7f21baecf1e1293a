/*
 * Static helpers for the web spell checker: classifying characters as part of a word, reading file
 * extensions, choosing the document kind of the active Visual Studio project through the EnvDTE
 * automation model, and substring search with optional case folding.
 */
using System;
using EnvDTE;

namespace C1.Web.C1WebSpell
{
	internal class SpellUtils
	{
		/// <summary>
		/// Letters, digits, combining marks, connector punctuation such as the underscore, letter
		/// numbers and format characters count as word characters; spaces and other punctuation do
		/// not.
		/// </summary>
		public static bool IsWordChar(char ch) 
		{
			System.Globalization.UnicodeCategory	CategoryNumber;
			CategoryNumber = char.GetUnicodeCategory(ch);
			
			if (CategoryNumber == System.Globalization.UnicodeCategory.UppercaseLetter
				|| CategoryNumber == System.Globalization.UnicodeCategory.LowercaseLetter
				|| CategoryNumber == System.Globalization.UnicodeCategory.TitlecaseLetter
				|| CategoryNumber == System.Globalization.UnicodeCategory.OtherLetter
				|| CategoryNumber == System.Globalization.UnicodeCategory.ModifierLetter
				|| CategoryNumber == System.Globalization.UnicodeCategory.NonSpacingMark
				|| CategoryNumber == System.Globalization.UnicodeCategory.DecimalDigitNumber
				|| CategoryNumber == System.Globalization.UnicodeCategory.ConnectorPunctuation
				|| CategoryNumber == System.Globalization.UnicodeCategory.LetterNumber
				|| CategoryNumber == System.Globalization.UnicodeCategory.SpacingCombiningMark
				|| CategoryNumber == System.Globalization.UnicodeCategory.Format)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		public static string GetExtension(string item)
		{
			// Returns the text after the last dot. With no dot, LastIndexOf gives -1, so the whole
			// string is returned; "Default.aspx" gives "aspx".
			return item.Substring(item.Trim().LastIndexOf('.') + 1);
		}

		public static DocumentKind GetProjectKind(_DTE application)
		{
			// Only the first active solution project is examined.
			Array _prj = (Array) application.ActiveSolutionProjects;
			
			Project _project = (Project) _prj.GetValue(0);
			bool _isAspx		= false;
			bool _isVb			= false;
			bool _isCs		= false;
			
			foreach(EnvDTE.ProjectItem item in _project.ProjectItems)
			{
				string _extension = SpellUtils.GetExtension(item.Name);
				if(string.Compare(_extension, "vb", true) == 0)
					_isVb = true;
				if(string.Compare(_extension, "aspx", true) == 0)
					_isAspx = true;
				if(string.Compare(_extension, "cs", true) == 0)
					_isCs = true;
			}
			
			// ASPX pages together with VB files give ASPVB, which is checked before C#, so a
			// project with both languages and pages reports ASPVB. Without ASPX, VB wins over C#,
			// and VB is also the fallback.
			if(_isVb)
			{
				if(_isAspx)
					return DocumentKind.ASPVB;
			}
			if(_isCs)
			{
				if(_isAspx)
					return DocumentKind.ASPCS;
			}

			if(_isVb && !_isAspx)
				return DocumentKind.VB;

			if(_isCs && !_isAspx)
				return DocumentKind.CS;

			return DocumentKind.VB;
		}

		/// <summary>
		/// The short form of a file path shown in lists: its file name, e.g. "user.txt" for a custom
		/// dictionary file of that name.
		/// </summary>
		public static string ShortFileName(string path)
		{
			return System.IO.Path.GetFileName(path);
		}

		public static int IndexOfFrom(string source, string search, int start, bool caseSensitive)
		{
			// A start of -1, as a failed earlier search returns, passes straight through so
			// chained searches stop.
			if (start == -1) 
			{
				return -1;
			}
			if (caseSensitive == false) 
			{
				// The case-insensitive path lowercases both strings with the current culture.
				return source.ToLower().IndexOf(search.ToLower(),start);
			} 
			else 
			{
				return source.IndexOf(search,start); 
			}	
		}
	}
}

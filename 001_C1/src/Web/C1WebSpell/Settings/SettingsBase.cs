/*
 * Declares the settings contract for the web spell checker: root and main dictionary paths, the
 * check scope, ignore and suggestion flags, an indexed list of custom dictionaries with active
 * flags, an indexed word list, and Load and Save for persistence. CheckMode names the two scopes.
 */
using System.Collections.Specialized;

namespace C1.Web.C1WebSpell.Settings
{
	/// <summary>
	/// Custom dictionaries and attribute words are addressed by index. CustomDictionaryCount and
	/// WordCount give the valid counts.
	/// </summary>
	internal interface SettingsBase
	{
		string Root{get;set;}
		string MainDictionary{get;set;}
		CheckMode CheckObject{get;set;}
		bool IgnoreUpperCase{get;set;}
		bool IgnoreWithNumbers{get;set;}
		bool IgnoreMixedCase{get;set;}
		bool HasSuggestion{get;set;}
		bool AddWord(string word);
		string GetCustomDictionaryPath(int custDictIndex);
		void RemoveCustomDictionaryAt(int custDictIndex);
		void ClearCustomDictionaries();
		int CustomDictionaryCount();
		bool AddCustomDictionary(string dictionary, bool active);
		DictionaryItem GetCustomDictionary(int index);
		string GetWord(int index); 
		void SetCustomDictionary(int index, string path, bool active);
		void Save();
		void RemoveWordAt(int index);
		int WordCount();
		void Load();
	}
	internal enum	CheckMode{CurrentDocument, CurrentProject}	
}

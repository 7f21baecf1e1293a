using System.Collections.Specialized;

namespace C1.Web.C1WebSpell.Settings
{
	/// <summary>
	/// Custom dictionaries and suggestions are addressed by index. GetCustomDictionaryCount and
	/// GetSuggestionCount give the valid counts.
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
		bool ContainsWord(string word);
		string GetCustomDictionaryPath(int custDictIndex);
		int FindCustomDictionary(string dictionary);
		void AddCustomDictionary(string dictionary);
		void RemoveCustomDictionary(int custDictIndex);
		void ClearCustomDictionaries();
		int GetCustomDictionaryCount();
		StringCollection GetAllCustomDictionariesPath();
		bool IsWordPresent(string word, bool ignoreCase);
		DictionaryItem GetSuggestion(int index);
		string GetSuggestionText(int index); 
		void UpdateSuggestion(int index, string word, bool ignoreMixedCase);
		void SaveSettings();
		void RemoveSuggestion(int index);
		void AddToMainDictionary(string word);
		int GetSuggestionCount();
		void ReloadSettings();
		void ApplySettings();
	}
	/// <summary>
	/// CurrentDocument is 0, so any unset CheckMode field reads as CurrentDocument.
	/// </summary>
	internal enum	CheckMode{CurrentDocument, CurrentProject}	
}

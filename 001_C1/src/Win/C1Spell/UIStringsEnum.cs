/*
 * Keys for user-interface strings, in an S-prefixed group and an O-prefixed group.
 */
namespace C1.Win.C1Spell
{
	public enum UIStringsEnum
	{
		SSpellingCheck,
		SNotInDictionary,
		SIgnore,
		SIgnoreAll,
		SAdd,
		SSuggestions,
		SChange,
		SChangeAll,
		SCancel,
		SAddWordsTo,
		SOptions,
		SHelp,
		OOptions,
		OSpellSetting,
		OCustomDictionaries,
		OSuggestCorrections,
		OIgnoreWordsInUpperCase,
		OIgnoreWordsWithNumbers,
		OIgnoreWordsInMixedCase,
		OOk,
		OCancel,
		OAdd,
		ORemove,
		OFullPath
	}

	internal enum Priority
	{
		/// <summary>
		/// Numbering starts at one, so Normal is two, High three and Urgent four.
		/// </summary>
		Low = 1,
		Normal,
		High,
		Urgent
	}
}

namespace C1.Win.C1Spell.C1SpellBase
{
	/// <summary>
	/// Idle is 0, so a default SpellResult reads as Idle.
	/// </summary>
	internal enum SpellResult
	{
		Idle,
		Checking,
		Done,
		SpellModeReadOnly,
		SpellModeReadWrite,
		MainDictNotFoundError,
		MainDictLoadError
	}
}

namespace C1.Win.C1Spell
{
	/// <summary>
	///  Error codes that C1Spell can produce.
	/// </summary>
	/// <remarks>
	/// The possible error codes are:
	/// CHECKSPELL_NO_ERRORS    : There is no error.
	/// CHECKSPELL_CANNOT_FIND_MAIN_DICT : Cannot find a proper main dictionary.
	/// CHECKSPELL_CANNOT_OPEN_MAIN_DICT : Cannot open a proper main dictionary.
	/// CHECKSPELL_CANNOT_CREATE_CUST_DICT : Cannot create the custom dictionary.
	/// CHECKSPELL_ALREADY_CHECKING : C1SPELL.CheckText() cannot be called twice in
	///  a test.
	/// CHECKSPELL_WRONG_DICT_VERSION : Ganked for SM, this specifically is
	///  the main dictionary load error, when it reads an invalid header, or
	///  the right header but the wrong dictionary version(we have more than
	///  two main dictionary).
	/// CHECKSPELL_INVALID_WINDOW : This error code is set when either the main
	///  window or the edit window is invalid, when you call C1SPELL.CheckText().
	/// CHECKSPELL_WHICH_CUST_DICT_OUT_OF_RANGE : Whichever custom dictionary set
	///  on C1SPELL are out of range, as when the user changes the custom
	///  dictionary directory.
	/// </remarks>
	public enum ErrorTypeEnum
	{
		/// <summary>
		/// Values run from 0 in declaration order, and NoErrors is 0. Reordering or inserting
		/// members changes the numeric codes of this public enum.
		/// </summary>
		NoErrors, 
		CanNotFindMainDict, 
		CanNotOpenMainDict, 
		CanNotCreateCustDict, 
		AlreadyChecking,
		WrongDictVersion, 
		InvalidWnd, 
		WhichCustDictOutOfRange
	}
}

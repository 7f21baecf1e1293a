namespace C1.Win.C1Spell
{
    /// <summary>
    /// This enum encapsulates the info on whether the program asks user to 
    /// skip or replace unknown words. 
    /// </summary>
    /// <remarks>
    /// ShowSkipDialog = YES, ChangeAll = NO
    /// ShowChangeAllDialog = YES, ChangeAll = ?
    /// In SpellCheck, when the program encounter an unknown word,
    /// it asks user whether to skip all matches of that word, or
    /// to replace all matches of that word.
    /// </remarks>
	public enum BadWordDialogEnum
	{
	    /// <summary>
	    /// ShowSkipDialog = NO, ChangeAll = NO.
	    /// </summary>
		NoDialog = 0, 
	    /// <summary>
	    /// ShowSkipDialog = YES, ChangeAll = NO
	    /// </summary>
		EnglishDialog = 1, 
		/// <summary>
		/// ShowSkipDialog = NO, ChangeAll = YES when correction is made.
		/// </summary>
		SpanishDialog = 2,
		/// <summary>
		/// Available only in VCL
		/// </summary>
		GermanDialog = 3, 
		/// <summary>
		/// Available only in VCL
		/// </summary>
		FrenchDialog = 4, 
		/// <summary>
		/// Available only in VCL
		/// </summary>
		DutchDialog = 5
	}
}

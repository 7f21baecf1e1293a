namespace C1.Win.C1Spell
{
    /// <summary>
    /// This enum works with the UI to specifies what user want to do during spell check.
    /// </summary>
    /// <remarks>
    /// NoAction = 0;
    /// ChangeAll = 1;
    /// Change = 2;
    /// Ignore = 3;
    /// IgnoreAll = 4;
    /// Add = 5;
    /// Cancel = 6 
    /// </remarks>
	public enum DialogActionEnum
	{
	    /// <summary>
	    /// 0; The default action is NoAction.
	    /// </summary>
		NoAction = 0, 
		/// <summary>
	    /// 1; Replace all instances of this word with a suggested replacement.
	    /// </summary>
		ChangeAll = 1, 
		/// <summary>
	    /// 2; Replace one instances of this word with a suggested replacement.
	    /// </summary>
		Change = 2, 
		/// <summary>
        /// 3; Don't replace this instance of this word
		/// </summary>
		Ignore = 3, 
		/// <summary>
	    /// 4; Don't report any more instances of this word as an error
		/// </summary>
		IgnoreAll = 4, 
		/// <summary>
		/// 5; Add this word to the Additional dictionary; don't report it as an error anymore. 
		/// </summary>
		Add = 5, 
		/// <summary>
		/// 6; Gracefully stop and terminate spell check. 
		/// </summary>
		Cancel = 6
	}
}

namespace C1.Win.C1Spell
{
    /// <summary>
    /// Specifies the behavior of the typingErrorActionEnum property.
    /// </summary>
    /// <remarks>
    /// NoAction = 0, Beep = 1, Underline = 2, BeepAndUnderline = 3
    /// </remarks>
	public enum TypingErrorActionEnum
	{
	    /// <summary>
	    /// 0; No sound. No underline.
	    /// </summary>
		NoAction = 0, 
		/// <summary>
		/// 1; Beeps for each word that isn't in all relevant dictionaries.
		/// </summary>
		Beep = 1, 
		/// <summary>
		/// 2; Underlines each word that isn't in all relevant dictionaries.
		/// </summary>
		Underline = 2, 
		/// <summary>
		/// 3; Beeps and underlines each word that isn't in all relevant dictionaries.
		/// </summary>
		BeepAndUnderline = 3
	}
}

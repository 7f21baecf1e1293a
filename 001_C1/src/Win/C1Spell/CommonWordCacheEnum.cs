namespace C1.Win.C1Spell
{
    /// <summary>
    /// This class encapsulates the dictionary value.
    /// </summary>
    /// <remarks>
    /// English(US) = 1, Spanish = 2
    /// </remarks>
	public enum CommonWordCacheEnum
	{
	    /// <summary>
	    /// 0 = No Dictionary is used.
	    /// </summary>
		NoCommonCache = 0, 
		/// <summary>
		/// 1 = English Dictionary is used.
		/// </summary>
		EnglishCommonCache = 1, 
		/// <summary>
		/// 2 = Spanish Dictionary is used.
		/// </summary>
		SpanishCommonCache = 2
	}
}

namespace C1.Win.C1Spell
{
    /// <summary>
    /// This enum describes the language used by C1Spell.
    /// </summary>
    /// <remarks>
    /// LangEnglish = 0, LangSpanish = 1, LangGerman = 2
    /// LangFrench = 3, LangItalian = 4, LangDutch = 5
    /// </remarks>
public enum LanguageEnum
	{
	    /// <summary>
	    /// 0; English.
	    /// </summary>
		LangEnglish = 0, 
		/// <summary>
	    /// 1; Spanish.
	    /// </summary>
		LangSpanish = 1, 
		/// <summary>
	    /// 2; German.
	    /// </summary>
		LangGerman = 2, 
		/// <summary>
	    /// 3; French.
	    /// </summary>
		LangFrench = 3, 
		/// <summary>
	    /// 4; Italian.
	    /// </summary>
		LangItalian = 4,
		/// <summary>
	    /// 5; Dutch.
	    /// </summary>
		LangDutch = 5, 
		/// <summary>
		/// 6; Swedish. (Beta)
		/// </summary>
		LangSwedish = 6, 
		/// <summary>
		/// 7; Norway. (Beta)
		/// </summary>
		LangNorway = 7,
		/// <summary>
		/// 8; Iceland. (Beta)
		/// </summary>
		LangIceland = 8,
		/// <summary>
	    /// 9; Unknown.
	    /// </summary>
		LangUnknown = 9
	}
}

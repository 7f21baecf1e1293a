namespace C1.Win.C1Spell
{
    /// <summary>
    /// Specifies what kind of problem the current word is, when user is prompted. 
    /// </summary>
    /// <remarks>
    /// 0 = Not in Dictionary
    /// </remarks>
	public enum BadWordProblemEnum
	{
	    /// <summary>
	    /// 0 = Not in Dictionary
	    /// </summary>
		NotInDict = 0 
	}
}

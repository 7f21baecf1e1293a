namespace C1.Win.C1Spell
{
    /// <summary>
    /// Underline' style used by C1Spell to underline typings/syntax errors.
    /// </summary>
    /// <remarks>
    /// none = 0,invert = 1,single = 2,double = 3,wiggly = 4
    /// </remarks>
	public enum UnderlineStyleEnum
	{
	    /// <summary>
	    /// 0; no underline
	    /// </summary>
		ULNone = 0,
		/// <summary>
		/// 1; highlight words with typing error by inverting background and foreground color.
		/// </summary>
		ULInvert = 1, 
		/// <summary>
		/// 2; underline once cotton color line.
		/// </summary>
		ULSingle = 2, 
		/// <summary>
		/// 3; underline twice cotton color lines.
		/// </summary>
		ULDouble = 3, 
		/// <summary>
		/// 4; wiggly underline drawn with square width.
		/// </summary>
		ULWiggly = 4
	}
}

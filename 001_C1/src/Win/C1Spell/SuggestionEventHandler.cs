namespace C1.Win.C1Spell
{
	/// <summary>
	/// Represents the method that will handle the 
	/// <see cref="C1Spell.GetSuggestion"/> event of the C1Spell component.
	/// </summary>
	/// <remarks>
	/// When handling this event, you can obtain spelling Word (<see cref="SuggestionEventArgs.Word"/>), TypingError (<see cref="SuggestionEventArgs.TypingError"/>), and ReplacementWord (<see cref="SuggestionEventArgs.ReplacementWord"/>).
	/// property values created by C1Spell and return the new ReplacementWord value.
	/// </remarks>
	/// <example>
	/// <para>This example shows you how to correct any typing error in a selected Word passed to event handler.</para>
	/// <para>You can check entire source code in the TestDrive example.</para>
	/// <para>The component 'C1Spell' is declared by :</para>
	/// <code lang="CS">
	/// C1Spell c1Spell1;
	/// </code>
	/// <para><b>To correct any typing error in a selected Word by Using GetSuggestion event,</b></para>
	/// <code lang="CS">
	/// private void c1Spell1_GetSuggestion(object sender, SuggestionEventArgs e) {
	///		c1Spell1.SetReplacementWord(0, e.Word);
	/// }
	/// </code>
	/// </example>
	public delegate void SuggestionEventHandler(object sender, SuggestionEventArgs e);
}

/*
 * Ten sequential message codes, Code0 through Code9, valued zero to nine.
 */
namespace C1.Win.C1Spell.C1SpellBase
{
	internal enum MessageCode
	{
		Code0, Code1, Code2, Code3, Code4,
		Code5, Code6, Code7, Code8, Code9
	}
}

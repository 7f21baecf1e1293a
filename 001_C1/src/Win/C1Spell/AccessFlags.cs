/*
 * Combinable bit flags; each nonzero member is a distinct power of two.
 */
using System;
namespace C1.Win.C1Spell
{
	[Flags]
	internal enum AccessFlags
	{
		None = 0,
		Read = 1,
		Write = 2,
		Execute = 4,
		Hidden = 8,
		HasUpper = 16
	}
}

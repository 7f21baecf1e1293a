/*
 * Interface for objects that supply a display name string.
 */
namespace C1.Win
{
	internal interface IDisplayNameProvider
	{
		string GetDisplayName();
	}
}

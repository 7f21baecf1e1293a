// Stand-in for Office's command bars (office.dll, Microsoft.Office.Core), which NuGet does not serve:
// only what the add-in of 001 (Connect.cs) calls: the host's command bars, one looked up by name
// ("Tools") and handed to Command.AddControl.
namespace Microsoft.Office.Core
{
	public interface _CommandBars
	{
		CommandBar this[object Index] { get; }
	}

	public interface CommandBar
	{
	}
}

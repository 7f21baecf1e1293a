namespace Microsoft.Office.Core
{
	public interface _CommandBars { }
	public interface CommandBar { }
}

/*
 * Interface for receivers of message strings passed through ShowMessage.
 */
namespace C1.Win
{
	internal interface IMessageSink
	{
		void ShowMessage(string message);
	}
}

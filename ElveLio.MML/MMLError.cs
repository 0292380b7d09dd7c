/*
 * Pairs a command with an error message; both can be set after construction.
 */
namespace ElveLio.MML
{
	public class MMLError
	{
		public Command Command { get; set; }
		public string Message { get; set; }

		public MMLError() { }
		public MMLError(Command command, string message)
		{
			Command = command;
			Message = message;
		}
	}
}

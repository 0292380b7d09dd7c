/*
 * An exception that can carry the failing Command; the message-only constructor leaves Command
 * null.
 */
using System;

namespace ElveLio.MML
{
	class MMLException: Exception
	{
		internal Command Command { get; set; }

		internal MMLException(string mes)
			: base(mes)
		{ }

		internal MMLException(Command cmd, string mes)
			: base(mes)
		{
			Command = cmd;
		}
	}
}

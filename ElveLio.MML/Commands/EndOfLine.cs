/*
 * Marker command that adds no members over Command.
 */
namespace ElveLio.MML.Commands
{
    class EndOfLine : Command
    {
    }
}

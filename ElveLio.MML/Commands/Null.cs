/*
 * Placeholder command that adds no members over Command.
 */
namespace ElveLio.MML.Commands
{
    class Null : Command
    {
    }
}

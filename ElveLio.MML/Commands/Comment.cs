/*
 * Consumes the rest of the line and colours everything from where the command began to the line
 * end as a comment.
 */
namespace ElveLio.MML.Commands
{
    class Comment : Command
    {
        internal override void Parse(MMLBase mml)
        {
            var start = mml.Pointer;
            mml.SkipToEnd();
            mml.SetColor(HighlightColor.Comment, start, mml.Pointer);
        }
    }
}

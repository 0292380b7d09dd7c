/*
 * Switches the line mode to End and colours the rest of the line as a comment.
 */
namespace ElveLio.MML.Commands
{
    class End : Command
    {
        internal override void Parse(MMLBase mml)
        {
            mml.LineMode = new LineMode(LineModeA.End);
            var start = mml.Pointer;
            mml.SkipToEnd();
            mml.SetColor(HighlightColor.Comment, start, mml.Pointer);
        }
    }
}

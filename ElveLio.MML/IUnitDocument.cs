/*
 * Text document abstraction with line access, per-line HighlightColor arrays, error marking for a
 * Command, and a save notification. CreateDocument returns a new one.
 */
using System.Collections.Generic;

namespace ElveLio.MML
{
    public delegate IUnitDocument CreateDocument();

    public interface IUnitDocument
    {
        string Text { get; set; }
        int LineCount { get; }
        IEnumerable<string> GetLines();
        void SetLineHighlight(int index, HighlightColor[] colors);
        void MarkError(Command cmd);
        void Saved();
    }
}

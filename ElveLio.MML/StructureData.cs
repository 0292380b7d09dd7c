/*
 * Per-track state handed to each command's Pass2Deploy: the track id, the current parent Block, a
 * stack of enclosing blocks and a bookmark into a command list.
 */
using System.Collections.Generic;

namespace ElveLio.MML
{
    class StructureData
    {
        internal int TrackId;
        internal Block Parent;
        internal StructureBookMark BookMark;
        internal Stack<Block> Parents = new Stack<Block>();

        internal struct StructureBookMark
        {
            internal List<Command> Block;
            internal int Index;
        }
    }
}

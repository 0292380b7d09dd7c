/*
 * Working state used while analysing tuplets. Initialize resets the note count, note value,
 * timebase and repeat stack, but leaves MacroNest and Macros unchanged. TupletDataForStacking
 * pairs an array of divided note values with a position in it.
 */
using System.Collections.Generic;

namespace ElveLio.MML
{
    class TupletDataForAnalysis
    {
        internal int NoteCount;
        internal int NoteValue;
        internal int TimeBase;
        internal int MacroNest;
        /// <summary>
        /// Track.Pass2Compile replaces this with the global macro dictionary.
        /// </summary>
        internal Dictionary<string, Block> Macros = new Dictionary<string, Block>();
        internal Stack<bool> RepeatIsFinal = new Stack<bool>();

        internal void Initialize(int notevalue, int timebase)
        {
            this.NoteCount = 0;
            this.NoteValue = notevalue;
            this.TimeBase = timebase;
            this.RepeatIsFinal.Clear();
        }
    }

    struct TupletDataForStacking
    {
        public int[] DividedNoteValue;
        public int TupletNoteIndex;
        internal TupletDataForStacking(int[] div, int index)
        {
            this.DividedNoteValue = div;
            this.TupletNoteIndex = index;
        }
    }
}

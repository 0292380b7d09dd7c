/*
 * Holds the song-wide state that pass 2 shares across tracks: timing resolution, play range,
 * output file name, rehearsal marks, macros, time signature changes, and solo and mute track
 * lists. It converts an absolute tick into a bar, beat and tick position by walking the time
 * signature list in order. A new instance starts with a 4/4 signature at tick 0.
 */
using System;
using System.Collections.Generic;

namespace ElveLio.MML
{
    class Pass2GlobalData
    {

        /// <summary>
        /// Ticks per quarter note. The beat and bar lengths below are derived from it.
        /// </summary>
        internal int TimeBase { get; set; } = 480;
        internal long PlayFrom { get; set; }
        internal string SMFFileName { get; set; }
        internal RehearsalMarkList RehearsalMarks { get; } = new RehearsalMarkList();
        internal Dictionary<string, Block> Macros { get; } = new Dictionary<string, Block>();
        internal List<TimeSignatureData> TimeSignatures { get; } = new List<TimeSignatureData>();
        internal List<int> Solo { get; } = new List<int>();
        internal List<int> Mute { get; } = new List<int>();

        internal object PlayFromObj { get; } = new object();
        internal long PlayTo { get; set; } = long.MaxValue;
        internal object PlayToObj { get; } = new object();
        internal object SMFFileNameObj { get; } = new object();

        internal Pass2GlobalData()
        {
            // This entry at tick 0 guarantees that StepToBarBeatTick always finds a segment at
            // index 0. Later entries must be in ascending Tick order for that walk to work.
            TimeSignatures.Add(new TimeSignatureData(0, 4, 4));
        }

        /// <summary>
        /// Worked example with TimeBase 480 and 4/4 only: barTick is 1920, so step 4000 gives bar 2
        /// (zero-based), remainder 160, beatTick 480, and the result is (2, 0, 160).
        /// </summary>
        internal BarBeatTick StepToBarBeatTick(long step)
        {
            int beatTick, tick;

            int barIdx = 0;
            int i = 0;
            while (true)
            {
                long tsTick = TimeSignatures[i].Tick;
                long tsNextTick = (i + 1 == TimeSignatures.Count) ? long.MaxValue : TimeSignatures[i + 1].Tick;
                long barTick = TimeSignatures[i].GetBarTick(TimeBase);
                if (tsNextTick > step)
                {
                    long dtick = step - tsTick;
                    barIdx += (int)(dtick / barTick);
                    tick = (int)(dtick % barTick);
                    // Ticks per beat: 480 * 4 / 8 = 240 for an eighth-note beat.
                    beatTick = TimeBase * 4 / TimeSignatures[i].Denominator;
                    break;
                }

                // Counts whole bars up to the next signature change by integer division, so a
                // partial bar before a change adds nothing to the bar index.
                barIdx += (int)((tsNextTick - tsTick) / barTick);
                i++;
            }

            return new BarBeatTick(barIdx, tick / beatTick, tick % beatTick);
        }

        internal (bool, string) FindRehearsalMark(long step)
        {
            return RehearsalMarks.Find(step);
        }
    }

    struct TimeSignatureData
    {
        internal long Tick;
        internal int Numerator;
        internal int Denominator;
        internal TimeSignatureData(long tick, int numerator, int denominator)
        {
            Tick = tick;
            Numerator = numerator;
            Denominator = denominator;
        }
        /// <summary>
        /// For example, 6/8 at timebase 480 gives 480*4*6/8 = 1440 ticks per bar.
        /// </summary>
        internal int GetBarTick(int timebase)
        {
            return timebase * 4 * Numerator / Denominator;
        }
    }
}

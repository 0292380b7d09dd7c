/*
 * A per-track cursor over the shared rehearsal mark list. For each symbol it counts the
 * occurrences this track has consumed; a symbol not seen yet starts at 0 because TryGetValue
 * leaves index at 0.
 */
using System.Collections.Generic;

namespace ElveLio.MML
{
    internal class TrackRehearsalMarkList
    {
        private readonly RehearsalMarkList _rms;
        private readonly Dictionary<string, int> _indexes = new Dictionary<string, int>();

        internal TrackRehearsalMarkList(RehearsalMarkList rms)
        {
            _rms = rms;
        }

        internal long GetTick(string symbol)
        {
            // Reads the current occurrence without advancing it.
            _indexes.TryGetValue(symbol, out int index);
            return _rms.GetTick(symbol, index);
        }

        internal long GetIncTick(string symbol)
        {
            _indexes.TryGetValue(symbol, out int index);
            // The counter advances before the lookup, so it moves on even when GetTick throws.
            _indexes[symbol] = index + 1;
            return _rms.GetTick(symbol, index);
        }

        internal void SetIncTick(string symbol, long tick)
        {
            // Appends to the shared list, which all tracks read.
            _rms.SetIncTick(symbol, tick);
        }
    }
}

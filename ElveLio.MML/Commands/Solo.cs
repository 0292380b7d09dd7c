/*
 * Parses a comma-separated list of track numbers. At compile time it appends them to the shared
 * global solo list.
 */
using System.Collections.Generic;
using System.Linq;

namespace ElveLio.MML.Commands
{
    class Solo : Command
    {
        int[] _data;

        internal override void Parse(MMLBase mml)
        {
            var list = mml.Tmp.ListInt;
            list.Clear();
            // The do-while requires at least one number, and whitespace is allowed around each
            // comma.
            do
            {
                mml.SkipWhiteSpace();
                int v = mml.GetIntNotNull();
                list.Add(v);
                mml.SkipWhiteSpace();
            }
            while (mml.IsChar(','));
            _data = list.ToArray();
        }

        internal override bool Pass2Compile(Pass2TrackData track)
        {
            // Locked because Global.Solo is shared across tracks. Duplicates are appended as they
            // are.
            lock (track.Global.Solo)
            {
                track.Global.Solo.AddRange(_data);
            }
            return false;
        }
    }
}

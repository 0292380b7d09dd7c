/*
 * Playback bounds given as explicit tick values rather than the track position. Each reads a long
 * and merges it into the same lock-guarded global bounds that PlayFrom and PlayTo use.
 */
namespace ElveLio.MML.Commands
{
    class Sys_PlayFrom : Command
    {
        long _value;

        internal override void Parse(MMLBase mml)
        {
            mml.SkipWhiteSpace();
            _value = mml.GetLongNotNull();
        }

        internal override bool Pass2Compile(Pass2TrackData track)
        {
            lock (track.Global.PlayFromObj)
            {
                // The start only moves later. For example, values 480 and then 960 leave 960, and
                // a later 240 changes nothing.
                if (track.Global.PlayFrom < _value)
                    track.Global.PlayFrom = _value;
            }
            return false;
        }
    }

    class Sys_PlayTo : Command
    {
        long _value;

        internal override void Parse(MMLBase mml)
        {
            mml.SkipWhiteSpace();
            _value = mml.GetLongNotNull();
        }

        internal override bool Pass2Compile(Pass2TrackData track)
        {
            lock (track.Global.PlayToObj)
            {
                // The end only moves earlier, the mirror of Sys_PlayFrom.
                if (track.Global.PlayTo > _value)
                    track.Global.PlayTo = _value;
            }
            return false;
        }
    }
}

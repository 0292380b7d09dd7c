/*
 * Sets the global time base, accepted from 4 to 4800.
 */
namespace ElveLio.MML.Commands
{
    class TimeBase : Command
    {
        int _value;

        internal override void Parse(MMLBase mml)
        {
            mml.SkipWhiteSpace();
            _value = mml.GetIntRangeNotNull(4, 4800);
        }

        internal override bool Pass2Compile(Pass2TrackData track)
        {
            // IsSetTimeBase is a per-track flag, so a repeat on the same track throws.
            if (track.IsSetTimeBase)
                throw new MMLException(this, "TimeBaseが重複しています。");
            track.Global.TimeBase = _value;
            track.IsSetTimeBase = true;
            return false;
        }
    }
}

/*
 * Reads a level from 1 to 9 and stores it as the track's SPValue. No event is emitted.
 */
namespace ElveLio.MML.Commands
{
    class SyntonicLevel : Command
    {
        int _value;

        internal override void Parse(MMLBase mml)
        {
            mml.SkipWhiteSpace();
            _value = mml.GetIntRangeNotNull(1, 9);
        }

        internal override bool Pass2Compile(Pass2TrackData track)
        {
            track.SPValue = _value;
            return false;
        }
    }
}

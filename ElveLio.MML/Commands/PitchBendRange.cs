/*
 * Sets the pitch bend range (1 to 36). It emits a control event and also stores the range on the
 * track, for half-tone pitch bends compiled later.
 */
namespace ElveLio.MML.Commands
{
    class PitchBendRange : Command
    {
        int _value;

        internal override void Parse(MMLBase mml)
        {
            mml.SkipWhiteSpace();
            _value = mml.GetIntRangeNotNull(1, 36);
        }

        internal override bool Pass2Compile(Pass2TrackData track)
        {
            var (tick, adjust) = track.GetAdjustedTick();
            // The id passed is EventId minus 100000000, while EventId itself still advances by
            // one.
            var valvitia = MusicData.ValvitiaEvent_Control.Create(tick, track.EventId++ - 100000000, adjust, MusicData.ControlCode.PitchBendRange, _value);
            track.Valvitia.Add(ref valvitia);
            // Only commands compiled after this one on the same track see the new range.
            track.PitchBendRange = _value;
            return false;
        }
    }
}

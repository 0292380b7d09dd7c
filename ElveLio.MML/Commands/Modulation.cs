/*
 * Modulation control with a range of 0 to 127. Parse first tries the on-time form from the Control
 * base and otherwise reads a plain value. Compile emits an immediate modulation event in
 * Mode.None. In Mode.OnTime it emits an on-time event with _finalvalue and a length from
 * CalcNoteValue using the current note value and time base.
 */
namespace ElveLio.MML.Commands
{
    class Modulation : Control
    {
        int _value;

        internal override void Parse(MMLBase mml)
        {
            if (ParseOnTime(mml, 0, 127))
                return;

            mml.SkipWhiteSpace();
            _value = mml.GetIntRangeNotNull(0, 127);
        }

        internal override bool Pass2Compile(Pass2TrackData track)
        {
            var (tick, adjust) = track.GetAdjustedTick();

            switch (ControlMode)
            {
                case Mode.None:
                    // _value is used only in Mode.None; Mode.OnTime uses _finalvalue from the
                    // Control base.
                    var valvitia = MusicData.ValvitiaEvent_Control.Create(tick, track.EventId++, adjust, MusicData.ControlCode.Modulation, _value);
                    track.Valvitia.Add(ref valvitia);
                    break;
                case Mode.OnTime:
                    var valvitiaOnTime = MusicData.ValvitiaEvent_ControlOnTime.Create(tick, track.EventId++, adjust, MusicData.ControlCode.Modulation, _finalvalue, CalcNoteValue(track.NoteValue, track.Global.TimeBase));
                    track.Valvitia.Add(ref valvitiaOnTime);
                    break;
            }
            return false;
        }
    }
}

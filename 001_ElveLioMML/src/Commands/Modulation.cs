namespace ElveLio.MML.Commands
{
    /// <summary>
    /// Sends control change 1; with the on-time form the value ramps to the final value over a note
    /// length instead of being set at once.
    /// </summary>
    class Modulation : Control
    {
        int _value;

        internal override void Parse(MMLBase mml)
        {
            // The on-time form consumes its own parameters, so the plain value is parsed only when
            // it did not match.
            if (ParseOnTime(mml, 0, 127))
                return;

            mml.SkipWhiteSpace();
            _value = mml.GetIntRangeNotNull(0, 127);
        }

        internal override bool Pass2Compile(Pass2TrackData track)
        {
            var (tick, port) = track.GetAdjustedTick();

            switch (ControlMode)
            {
                case Mode.None:
                    var x = MusicData.ValvitiaEvent_Control.Create(tick, track.EventId++, port, 1, _value);
                    track.Valvitia.Add(ref x);
                    break;
                case Mode.OnTime:
                    var y = MusicData.ValvitiaEvent_ControlOnTime.Create(tick, track.EventId++, port, 1, _finalvalue, CalcNoteValue(track.NoteValue, track.Global.TimeBase));
                    track.Valvitia.Add(ref y);
                    break;
            }
            return false;
        }
    }
}

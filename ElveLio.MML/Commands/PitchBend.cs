/*
 * Pitch bend with three forms: 'h' plus a semitone amount from -36 to 36, the on-time form from
 * the Control base, or a raw value from -8192 to 8191. Semitone amounts are turned into raw values
 * at compile time using the track's current PitchBendRange.
 */
namespace ElveLio.MML.Commands
{
    class PitchBend : Control
    {
        bool isHalfToneMode;
        int _value;

        internal override void Parse(MMLBase mml)
        {
            if (ParseHalfTone(mml))
                return;
            if (ParseOnTime(mml, -8192, 8191))
                return;

            mml.SkipWhiteSpace();
            _value = mml.GetSignedIntRangeNotNull(-8192, 8191);
        }

        /// <summary>
        /// Returns false without consuming anything when the next character is not 'h', letting
        /// Parse try the other forms.
        /// </summary>
        internal bool ParseHalfTone(MMLBase mml)
        {
            if (!mml.IsChar('h'))
                return false;
            mml.SetColor(Color, mml.Pointer - 1, mml.Pointer);
            mml.SkipWhiteSpace();

            _value = mml.GetSignedIntRangeNotNull(-36, 36);

            isHalfToneMode = true;

            return true;
        }

        internal override bool Pass2Compile(Pass2TrackData track)
        {
            var (tick, adjust) = track.GetAdjustedTick();

            switch (ControlMode)
            {
                case Mode.None:
                    int value;
                    if (isHalfToneMode)
                    {
                        // Scales semitones by 8192 per bend range and clamps the result to
                        // -8192..8191. For example, +2 with range 2 gives 8192, which is clamped
                        // to 8191. -1 with range 12 gives -8192 / 12 = -682, since integer
                        // division truncates.
                        value = _value * (0x2000) / track.PitchBendRange;
                        if (value < -8192)
                            value = -8192;
                        else if (value > 8191)
                            value = 8191;
                    }
                    else
                        value = _value;
                    var valvitia = MusicData.ValvitiaEvent_Control.Create(tick, track.EventId++, adjust, MusicData.ControlCode.PitchBend, value);
                    track.Valvitia.Add(ref valvitia);
                    break;
                case Mode.OnTime:
                    // The on-time form uses _finalvalue as a raw value, and no semitone conversion
                    // is applied.
                    var valvitiaOnTime = MusicData.ValvitiaEvent_ControlOnTime.Create(tick, track.EventId++, adjust, MusicData.ControlCode.PitchBend, _finalvalue, CalcNoteValue(track.NoteValue, track.Global.TimeBase));
                    track.Valvitia.Add(ref valvitiaOnTime);
                    break;
            }
            return false;
        }
    }
}

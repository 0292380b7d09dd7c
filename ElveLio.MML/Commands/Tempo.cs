namespace ElveLio.MML.Commands
{
    /// <summary>
    /// Tempo in BPM, with decimals allowed in the range 5..500.
    /// </summary>
    class Tempo : Command
    {
        decimal _value;

        internal override void Parse(MMLBase mml)
        {
            mml.SkipWhiteSpace();
            _value = mml.GetDecimalRangeNotNull(5, 500);
        }

        internal override bool Pass2Compile(Pass2TrackData track)
        {
            // The event is placed at the raw tick, without the addition tick that control events
            // apply.
            var valvitia = MusicData.ValvitiaEvent_Tempo.Create(track.Tick, track.EventId++, _value);
            track.Valvitia.Add(ref valvitia);
            return false;
        }
    }
}

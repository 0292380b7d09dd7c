/*
 * Moves the track's current tick to a named rehearsal mark. A leading '*' selects GetTick instead
 * of the default GetIncTick lookup.
 */
namespace ElveLio.MML.Commands
{
    class JumpRehearsalMark : Command
    {
        string _symbol;
        bool _isCount = true;

        internal override void Parse(MMLBase mml)
        {
            if (mml.IsChar('*'))
            {
                _isCount = false;
                // IsChar has already moved past '*', so Pointer - 1 to Pointer colours just that
                // character.
                mml.SetColor(Color, mml.Pointer - 1, mml.Pointer);
            }
            _symbol = mml.GetSymbolNotNull();
        }

        internal override bool Pass2Compile(Pass2TrackData track)
        {
            try
            {
                var t = _isCount ? track.RehearsalMarks.GetIncTick(_symbol) : track.RehearsalMarks.GetTick(_symbol);
                track.Tick = t;
            }
            catch (RehearsalMarkException ex)
            {
                // Rewrapped so that the error is tied to this command rather than left as a
                // RehearsalMarkException.
                throw new MMLException(this, ex.Message);
            }
            return false;
        }
    }
}

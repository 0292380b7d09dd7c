/*
 * Records the current tick under a rehearsal-mark name with SetIncTick. JumpRehearsalMark reads it
 * back with GetIncTick or GetTick.
 */
namespace ElveLio.MML.Commands
{
    class SetRehearsalMark : Command
    {
        string _symbol;

        internal override void Parse(MMLBase mml)
        {
            _symbol = mml.GetSymbolNotNull();
        }

        internal override bool Pass2Compile(Pass2TrackData track)
        {
            track.RehearsalMarks.SetIncTick(_symbol, track.Tick);
            return false;
        }
    }
}

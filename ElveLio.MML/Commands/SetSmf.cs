/*
 * Names the SMF file. Parse reads a string, and compiling stores it in the global data under a
 * lock. A second SetSmf compiled anywhere throws, because the name is already non-empty.
 */
namespace ElveLio.MML.Commands
{
    class SetSmf : Command
    {
        string _name;

        internal override void Parse(MMLBase mml)
        {
            mml.SkipWhiteSpace();
            _name = mml.GetStringNotNull();
        }

        internal override bool Pass2Compile(Pass2TrackData track)
        {
            lock (track.Global.SMFFileNameObj)
            {
                if (!string.IsNullOrEmpty(track.Global.SMFFileName))
                    throw new MMLException(this, "SMF指定が重複しています。");
                track.Global.SMFFileName = _name;
            }
            return false;
        }
    }
}

/*
 * Marks the current tick as a playback end. Under a lock, the global end only moves earlier, so
 * the earliest mark across tracks wins.
 */
namespace ElveLio.MML.Commands
{
    class PlayTo : Command
    {
        internal override bool Pass2Compile(Pass2TrackData track)
        {
            lock(track.Global.PlayToObj)
            {
                if (track.Global.PlayTo > track.Tick)
                    track.Global.PlayTo = track.Tick;
            }
            return false;
        }
    }
}

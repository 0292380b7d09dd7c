/*
 * Marks the current tick as a playback start. Under a lock, the global start only moves later, so
 * the latest mark across tracks wins.
 */
namespace ElveLio.MML.Commands
{
    class PlayFrom : Command
    {
        internal override bool Pass2Compile(Pass2TrackData track)
        {
            lock (track.Global.PlayFromObj)
            {
                if (track.Global.PlayFrom < track.Tick)
                    track.Global.PlayFrom = track.Tick;
            }
            return false;
        }
    }
}

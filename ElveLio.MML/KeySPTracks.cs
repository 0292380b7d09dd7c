/*
 * Wraps an array of track ids so that it can act as a dictionary key: two keys are equal when
 * their arrays hold the same ids in the same order, whatever the array instances.
 */
namespace ElveLio.MML
{
    class KeySPTracks
    {
        public int[] Tracks { get; }

        public KeySPTracks(int[] tracks)
        {
            Tracks = tracks;
        }

        public override int GetHashCode()
        {
            // Combines only the length and the first id, so Tracks must hold at least one element.
            // Keys such as [3,4] and [3,9] share a hash and are told apart by Equals.
            return Tracks.Length.GetHashCode() ^ Tracks[0].GetHashCode();
        }

        public override bool Equals(object obj)
        {
            if (!(obj is KeySPTracks a))
            {
                return false;
            }
            else if (ReferenceEquals(this, a))
            {
                return true;
            }
            else if (Tracks.Length != a.Tracks.Length)
            {
                return false;
            }

            // The comparison depends on order: [1,2] and [2,1] are different keys.
            for (int i = 0; i < Tracks.Length; i++)
            {
                if (Tracks[i] != a.Tracks[i])
                {
                    return false;
                }
            }
            return true;
        }
    }
}

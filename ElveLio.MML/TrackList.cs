/*
 * Stores tracks by id in a SortedDictionary, so GetTracks yields them in ascending id order, with
 * the negative ids first. GetTrack and the indexer getter create an empty Track for an unknown id.
 * DeleteTrack does nothing for an id that is absent.
 */
using System.Collections.Generic;

namespace ElveLio.MML
{
    class TrackList
    {
        internal bool ContainsKey(int idx)
        {
            return this._dic.ContainsKey(idx);
        }

        internal void Clear()
        {
            this._dic.Clear();
        }

        internal Track this[int idx]
        {
            get
            {
                return GetTrack(idx);
            }
            set
            {
                // The setter replaces any track under idx. CompilePass2 uses it to share Track
                // instances between lists.
                this._dic[idx] = value;
            }
        }

        readonly SortedDictionary<int, Track> _dic = new SortedDictionary<int, Track>();

        internal Track GetTrack(int id)
        {
            if (this._dic.ContainsKey(id))
            {
                return this._dic[id];
            }
            Track tmp = new Track(id);
            this._dic[id] = tmp;
            return tmp;
        }

        internal IEnumerable<Track> GetTracks()
        {
            return this._dic.Values;
        }

        internal void DeleteTrack(int id)
        {
            this._dic.Remove(id);
        }
    }
}

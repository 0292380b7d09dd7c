/*
 * Groups notes by the set of tracks they may be played on, with each KeySPTracks key holding its
 * own list of notes. Pass1Allocate then assigns every note to one track of its group. It prefers a
 * track whose last note was the same SPNote, and otherwise takes the least recently used track.
 * Groups are independent, so they can be allocated in parallel.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace ElveLio.MML
{
    class SPTrackList
    {
        readonly Dictionary<KeySPTracks, List<ISPNote>> _dic = new Dictionary<KeySPTracks, List<ISPNote>>();

        public List<ISPNote> this[KeySPTracks key]
        {
            // Reading an absent key inserts an empty list, so any lookup adds a group and
            // increases Count.
            get
            {
                if (_dic.ContainsKey(key))
                {
                    return _dic[key];
                }
                else
                {
                    List<ISPNote> list = new List<ISPNote>();
                    _dic[key] = list;
                    return list;
                }
            }
        }

        public int Count
        {
            get { return _dic.Count; }
        }

        public void Pass1Allocate(bool multi)
        {
            // Parallel allocation is used only when there are at least two groups and multi is
            // set.
            if (this.Count > 1 & multi)
            {
                Parallel.ForEach(_dic, (kv) =>
                {
                    this.Allocate(kv);
                });
            }
            else
            {
                foreach (var kv in _dic)
                {
                    Allocate(kv);
                }
            }
        }

        struct AllocateData
        {
            internal int Track;
            internal SPNote Note;

            internal AllocateData(int track, SPNote note)
            {
                Track = track;
                this.Note = note;
            }
        }

        private void Allocate(KeyValuePair<KeySPTracks, List<ISPNote>> kv)
        {
            // The list is kept most-recently-used first, so alloc.Last is always the least
            // recently used track.
            LinkedList<AllocateData> alloc = new LinkedList<AllocateData>();

            LinkedListNode<AllocateData> find(SPNote spnote)
            {
                for (var i = alloc.First; i != null; i = i.Next)
                {
                    AllocateData data = i.Value;
                    if (data.Note.Equals(spnote))
                    {
                        // 同じ音はそこにアサイン
                        return i;
                    }
                }
                // 適当にLRUに入れる
                return alloc.Last;
            }

            // Every track starts with the same placeholder note, in key order, so the last listed
            // track is the first one chosen for a new note.
            foreach (int tr in kv.Key.Tracks)
            {
                // 初期化
                alloc.AddLast(new AllocateData(tr, new SPNote(255, 0)));
            }

            // Worked example with tracks [3,4] and the notes X, Y, X: X takes 4 (the LRU), Y takes
            // 3, and the second X matches track 4 again.
            foreach (var em in kv.Value)
            {
                // 同じ音のトラックか無ければLRUから選ぶ
                var node = find(em.SPNote);
                alloc.Remove(node);
                alloc.AddFirst(node);
                // 値の更新
                AllocateData el = node.Value;
                el.Note = em.SPNote;
                // AllocateData is a struct, so the changed copy must be written back into the
                // node.
                node.Value = el;

                em.HandlingTrack = el.Track;
            }
        }
    }

    /// <summary>
    /// Offset and Accidental overlay the low two bytes of Value, so Equals compares both fields in
    /// one int comparison. The this() call in the constructor zeroes the upper bytes, so they do
    /// not affect that comparison.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Pack = 4)]
    struct SPNote
    {
        [FieldOffset(0)]
        readonly int Value;
        [FieldOffset(0)]
        public byte Offset;
        [FieldOffset(1)]
        public sbyte Accidental;

        internal SPNote(int offset, int acc) : this()
        {
            // Values are truncated to fit byte and sbyte.
            Offset = (byte)offset;
            Accidental = (sbyte)acc;
        }

        internal bool Equals(SPNote a)
        {
            return Value == a.Value;
        }
    }
}

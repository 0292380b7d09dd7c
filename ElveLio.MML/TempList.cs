/*
 * Gives each thread its own scratch lists, keyed by managed thread id and created on first
 * request. The lists are reused by later calls on the same thread, and nothing here empties them,
 * so callers get whatever contents were left. Clear discards every thread's instance.
 */
using ElveLio.MusicData;

namespace ElveLio.MML
{
    internal class TempList
    {
        internal static void Clear()
        {
            _dic.Clear();
        }

        internal static TempList GetByThreadId()
        {
            int id = System.Threading.Thread.CurrentThread.ManagedThreadId;
            if (_dic.ContainsKey(id))
            {
                return _dic[id];
            }
            else
            {
                TempList tmp = new TempList();
                _dic[id] = tmp;
                return tmp;
            }
        }

        private static readonly System.Collections.Generic.Dictionary<int, TempList> _dic = new System.Collections.Generic.Dictionary<int, TempList>();

        internal System.Collections.Generic.List<int> ListInt { get; } = new System.Collections.Generic.List<int>();
        internal System.Collections.Generic.List<NoteValueData> ListNoteValue { get; } = new System.Collections.Generic.List<NoteValueData>();
    }
}

/*
 * Records, for each rehearsal mark symbol, the tick of every occurrence in the order they were
 * set. GetTick resolves the nth occurrence. Find answers "which mark is at or before this step"
 * using a tick-sorted array that is rebuilt lazily whenever SetIncTick has invalidated it.
 */
using System.Collections.Generic;
using System.Linq;

namespace ElveLio.MML
{
    internal class RehearsalMarkList
    {
        private readonly Dictionary<string, List<long>> _rms = new Dictionary<string, List<long>>();
        private RevRehearsalMarkData[] _revs;

        /// <summary>
        /// index is the zero-based occurrence. An unknown symbol, or an index beyond the recorded
        /// occurrences, throws RehearsalMarkException.
        /// </summary>
        internal long GetTick(string symbol, int index)
        {
            if (_rms.ContainsKey(symbol) == false)
            {
                throw new RehearsalMarkException("未定義のリハーサルマークです。");
            }
            var list = this._rms[symbol];
            if (index >= list.Count)
            {
                throw new RehearsalMarkException($"リハーサルマーク\"{symbol}\"は{index + 1}回目の呼び出しに対応してません。");
            }
            return list[index];
        }
        internal void SetIncTick(string symbol, long tick)
        {
            if (_rms.ContainsKey(symbol) == false)
            {
                _rms.Add(symbol, new List<long>());
            }
            _rms[symbol].Add(tick);
            // Drops the sorted cache so that the next Find rebuilds it with this tick.
            _revs = null;
        }

        /// <summary>
        /// Returns the latest mark at or before step, and whether it lies exactly on step. For
        /// marks A at 0 and B at 1920: step 1000 gives (false, "A"), step 1920 gives (true, "B"),
        /// and a step before every mark gives (false, null).
        /// </summary>
        internal (bool, string) Find(long step)
        {
            if (_revs == null)
            {
                CreateRevRehearsalMarkList();
            }
            bool exist = false;
            string label = null;
            foreach (var rm in _revs)
            {
                if (rm.Tick > step)
                {
                    break;
                }
                label = rm.Symbol;
                if (rm.Tick == step)
                {
                    exist = true;
                    break;
                }
            }
            return (exist, label);
        }

        private void CreateRevRehearsalMarkList()
        {
            List<RevRehearsalMarkData> list = new List<RevRehearsalMarkData>();
            foreach (var kv in _rms)
            {
                for (int i = 0; i < kv.Value.Count; i++)
                {
                    list.Add(new RevRehearsalMarkData(kv.Key, i, kv.Value[i]));
                }
            }
            _revs = list.ToArray();
            // Array.Sort is not stable, so marks that share a tick end up in no fixed order, and
            // Find reports whichever of them comes first.
            System.Array.Sort(_revs, (x, y) => x.Tick != y.Tick ? (x.Tick > y.Tick ? 1 : -1) : 0);
        }

        private struct RevRehearsalMarkData
        {
            public string Symbol;
            public int Index;
            public long Tick;

            public RevRehearsalMarkData(string symbol, int index, long tick)
            {
                Symbol = symbol;
                Index = index;
                Tick = tick;
            }
        }
    }
}

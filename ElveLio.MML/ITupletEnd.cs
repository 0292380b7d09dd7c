/*
 * Its one method takes the current note value and time base.
 */
namespace ElveLio.MML
{
    interface ITupletEnd
    {
        /// <summary>
        /// 長さを残り全体にしたときの長さを得る
        /// </summary>
        int GetNoteValue(int notevalue, int timebase);
    }
}

/*
 * Holds either one fixed value or a cycle of per-note values. GetValue returns the fixed value
 * unless SetOnNote has set a cycle; it then steps through that cycle and wraps, so [80,100] yields
 * 80, 100, 80. SetValue cancels the cycle.
 */
namespace ElveLio.MML
{
    abstract class TrackNoteControl
    {
        internal object Clone()
        {
            // The copy is shallow: the clone shares the cycle array but keeps its own position in
            // it.
            return MemberwiseClone();
        }

        private int _value;
        internal void SetValue(int value)
        {
            _value = value;
            _onNotes = null;
        }
        internal int GetValue()
        {
            if (_onNotes == null)
            {
                return _value;
            }

            int ret = this._onNotes[this._onNoteIndex];
            this._onNoteIndex++;
            // Wraps to the start after the last element.
            if (this._onNoteIndex == this._onNotes.Length)
            {
                this._onNoteIndex = 0;
            }
            return ret;
        }

        private int[] _onNotes;
        private int _onNoteIndex;
        internal void SetOnNote(int[] onnotes)
        {
            _onNotes = onnotes;
            _onNoteIndex = 0;
        }
    }

    sealed class TrackVelocity: TrackNoteControl
    {
    }

    sealed class TrackGateTime : TrackNoteControl
    {
    }
}

/*
 * Parses the two suffix forms a control command can take: 'n' with a comma-separated list of
 * integers, or 't' with a final value and an optional note value. ControlMode records which form
 * matched, and each helper returns false when its letter is absent.
 */
namespace ElveLio.MML.Commands
{
	internal abstract class Control : Command
	{
		protected Mode ControlMode;
		protected int[] _onnotes;
		protected int _finalvalue;

		protected bool ParseOnNote(MMLBase mml, int min, int max)
		{
			if (!mml.IsChar('n'))
			{
				return false;
			}

			ControlMode = Mode.OnNote;
			mml.SetColor(Color, mml.Pointer - 1, mml.Pointer);
			mml.SkipWhiteSpace();
			// This is shared scratch storage from mml.Tmp, so it is cleared before use and then
			// copied out with ToArray, which keeps later reuse from changing _onnotes.
			var list = mml.Tmp.ListInt;
			list.Clear();

			while (true)
			{
				int value = mml.GetIntRangeNotNull(min, max);
				list.Add(value);
				mml.SkipWhiteSpace();

				if (!mml.IsChar(','))
				{
					break;
				}
				mml.SkipWhiteSpace();
			}
			_onnotes = list.ToArray();
			return true;
		}

		protected bool ParseOnTime(MMLBase mml, int min, int max)
		{
			if (!mml.IsChar('t'))
			{
				return false;
			}

			ControlMode = Mode.OnTime;
			mml.SetColor(Color, mml.Pointer - 1, mml.Pointer);
			mml.SkipWhiteSpace();
			if (min < 0)
			{
				_finalvalue = mml.GetSignedIntRangeNotNull(min, max);
			}
			else
			{
				_finalvalue = mml.GetIntRangeNotNull(min, max);
			}

			mml.SkipWhiteSpace();
			if (mml.IsChar(','))
			{
				_noteValues = mml.GetNoteValue(false);
			}
			else
			{
				_noteValues = NoteValuesDefault;
			}
			return true;
		}

		protected enum Mode
		{
			None,
			OnNote,
			OnTime,
		}
	}
}

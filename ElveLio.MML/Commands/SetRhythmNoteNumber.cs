/*
 * Parses a rhythm-note symbol followed by a number from 0 to 127. At compile time it stores that
 * number in the track's rhythm table at the symbol's index, where RhythmNote reads it through its
 * Id.
 */
using ElveLio.MusicData;

namespace ElveLio.MML.Commands
{
	internal class SetRhythmNoteNumber : Command
	{
		private int _symbol;
		private int _value;

		internal override void Parse(MMLBase mml)
		{
			var symbols = MMLSymbols.Rhythm.RhythmNotes;
			int p = mml.Pointer;
			for (int i = 0; i < symbols.Length; i++)
			{
				if (mml.IsWord(symbols[i]))
				{
					mml.SetColor(Color, p, mml.Pointer);
					_symbol = i;
					mml.SkipWhiteSpace();
					_value = mml.GetIntRangeNotNull(0, 127);
					return;
				}
			}
			throw new MMLException("リズム音MMLが指定されてません。");
		}
		internal override bool Pass2Compile(Pass2TrackData track)
		{
			track.RhythmNotes[_symbol] = _value;
			return false;
		}
	}
}

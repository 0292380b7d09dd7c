using System;

namespace ElveLio.MusicData
{
	/// <summary>
	/// A pitch as written: letter 0..6 (C D E F G A B), accidental in semitones and octave, where
	/// octave 5 C is note number 60. Notes compare by pitch alone.
	/// </summary>
	public struct Note : IComparable<Note>
	{
		private static readonly int[] Semitones = { 0, 2, 4, 5, 7, 9, 11 };
		// The letter each pitch class is spelt with; the rest is a sharp.
		private static readonly int[] Letters = { 0, 0, 1, 1, 2, 3, 3, 4, 4, 5, 5, 6 };

		private readonly int _letter, _accidental, _octave;

		public int NoteNumber { get; }

		/// <summary>
		/// The MIDI note number, or 255 when the pitch lies outside 0..127 and cannot be played.
		/// </summary>
		public int Id => NoteNumber >= 0 && NoteNumber <= 127 ? NoteNumber : 255;

		public byte SPValue { get; set; }

		private Note(int letter, int accidental, int octave)
		{
			_letter = letter;
			_accidental = accidental;
			_octave = octave;
			NoteNumber = octave * 12 + Semitones[letter] + accidental;
			SPValue = 0;
		}

		/// <summary>
		/// The key shift counts as accidentals, so the spelling sums to the sounding pitch.
		/// </summary>
		public static Note Tone(int letter, int accidental, int octave, int keyShift)
		{
			return new Note(letter, accidental + keyShift, octave);
		}

		public static Note Rhythm(int noteNumber)
		{
			int pitchClass = noteNumber % 12;
			int letter = Letters[pitchClass];
			return new Note(letter, pitchClass - Semitones[letter], noteNumber / 12);
		}

		/// <summary>
		/// (letter, accidental, octave)
		/// </summary>
		public (int, int, int) GetValues()
		{
			return (_letter, _accidental, _octave);
		}

		public int CompareTo(Note other)
		{
			return NoteNumber.CompareTo(other.NoteNumber);
		}
	}
}

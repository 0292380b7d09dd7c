// Stand-in for the Azuki text editor's document (Sgry.Azuki), which no package registry serves:
// the members this program calls, written from how it calls them.
using System;
using System.Collections.Generic;
using System.Text;

namespace Sgry.Azuki
{
	/// <summary>
	/// The class of a character; ColorScheme gives each class its colours.
	/// </summary>
	public enum CharClass : byte
	{
		Normal = 0,
	}

	/// <summary>
	/// Text with one CharClass and one set of markings per character. "\r\n", "\r" and "\n" each
	/// end a line; an empty text has one line.
	/// </summary>
	public class Document
	{
		private readonly StringBuilder _text = new StringBuilder();
		private readonly List<CharClass> _classes = new List<CharClass>();
		// Bit n is set where the character is marked with marking id n.
		private readonly List<uint> _marks = new List<uint>();
		private List<int> _lineStarts = new List<int> { 0 };

		/// <summary>
		/// Raised after the text changes.
		/// </summary>
		internal event EventHandler ContentChanged;

		public string Text
		{
			get { return _text.ToString(); }
			set { Replace(0, Length, value ?? ""); }
		}

		public int Length => _text.Length;

		public int LineCount => _lineStarts.Count;

		public bool IsDirty { get; set; }

		internal char this[int index] => _text[index];

		/// <summary>
		/// This stand-in records no undo history, so there is none to clear.
		/// </summary>
		public void ClearHistory()
		{
		}

		public string GetLineContent(int line)
		{
			int start = _lineStarts[line];
			int end = line + 1 < _lineStarts.Count ? _lineStarts[line + 1] : Length;
			while (end > start && (_text[end - 1] == '\n' || _text[end - 1] == '\r')) end--;
			return _text.ToString(start, end - start);
		}

		public int GetCharIndexFromLineColumnIndex(int line, int column)
		{
			return _lineStarts[line] + column;
		}

		public void GetLineColumnIndexFromCharIndex(int index, out int line, out int column)
		{
			line = _lineStarts.BinarySearch(index);
			if (line < 0) line = ~line - 1;
			column = index - _lineStarts[line];
		}

		public void SetCharClass(int index, CharClass klass)
		{
			_classes[index] = klass;
		}

		internal CharClass GetCharClass(int index) => _classes[index];

		public void Mark(int begin, int end, int markingID)
		{
			for (int i = begin; i < end; i++) _marks[i] |= 1u << markingID;
		}

		public void Unmark(int begin, int end, int markingID)
		{
			for (int i = begin; i < end; i++) _marks[i] &= ~(1u << markingID);
		}

		internal bool IsMarked(int index, int markingID) => (_marks[index] & 1u << markingID) != 0;

		/// <summary>
		/// Replaces the characters from begin to end with text; the new characters are of class Normal
		/// and unmarked.
		/// </summary>
		internal void Replace(int begin, int end, string text)
		{
			_text.Remove(begin, end - begin).Insert(begin, text);
			_classes.RemoveRange(begin, end - begin);
			_classes.InsertRange(begin, new CharClass[text.Length]);
			_marks.RemoveRange(begin, end - begin);
			_marks.InsertRange(begin, new uint[text.Length]);

			var starts = new List<int> { 0 };
			for (int i = 0; i < _text.Length; i++)
			{
				if (_text[i] == '\r' && i + 1 < _text.Length && _text[i + 1] == '\n') i++;
				if (_text[i] == '\r' || _text[i] == '\n') starts.Add(i + 1);
			}
			_lineStarts = starts;
			IsDirty = true;
			ContentChanged?.Invoke(this, EventArgs.Empty);
		}
	}
}

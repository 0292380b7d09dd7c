/*
 * Holds one document's text and runs the first compile pass in order. Pass1a splits the text into
 * Line objects and carries the last track header forward. Pass1b finishes each line's parse, sets
 * highlighting and collects errors, either serially or in parallel. If no error was recorded,
 * Pass1c groups the commands by track and collects SP notes for allocation. Lines also serves
 * caret lookups and symbol registration for the second pass.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElveLio.MML
{
	public class Unit : ProjectItem
	{
		private readonly IUnitDocument _doc;

		public override bool CanCreateChild { get { return false; } } // ユニットはプロジェクトの子要素を作れない
		public override IUnitDocument Document { get { return _doc; } }

		public List<MMLError> ErrorsPass1 { get; } = new List<MMLError>();
		public bool IsErrorPass1 { get { return ErrorsPass1.Count > 0; } }
		public bool IsCompletePass1 { get; set; }
		internal TrackList Tracks { get; } = new TrackList();
		internal List<Line> Lines { get; } = new List<Line>();

		internal Unit(string name)
		{
			_doc = Project.CreateDocument();
			Name = name;
		}
		internal Unit(string name, string text) : this(name)
		{
			_doc.Text = text;
		}

		public Command GetCommandByCaret(int line, int column)
		{
			foreach (var command in Lines[line].Commands)
			{
				var info = command.Info;
				// The column must fall in the half-open range [Char, NextChar). Null is returned
				// when no command covers it.
				if (column >= info.Char && column < info.NextChar)
				{
					return command;
				}
			}
			return null;
		}

		internal void CompilePass1(bool multi)
		{
			Lines.Clear();
			TempList.Clear();
			ErrorsPass1.Clear();  // 先に Lines を Clear しないとParallel.Forしてる最中にIndexOutOfRangeになる可能性がある

			// 構文解析フェーズ
			Pass1a();

			// 解析フェーズ
			Pass1b(multi);
			IsCompletePass1 = true;

			// Pass1c is skipped here, so Tracks still holds whatever the last run that reached
			// Pass1c left in it.
			if (IsErrorPass1)
			{
				return;
			}

			// 音符抽出フェーズ
			var splist = new SPTrackList();
			Pass1c(splist);

			if (splist.Count > 0)
			{
				splist.Pass1Allocate(multi);
			}
		}

		private void Pass1a()
		{
			LineModeB lastTrackMode = LineModeB.None;
			int[] lastTracks = null;
			var info = new CommandInfo() { Unit = this };
			bool isComment = false;
			var tmpList = TempList.GetByThreadId();

			foreach (var line in _doc.GetLines())
			{
				var l = new Line(line);
				// Once an End line has been seen, every later line is stored as a whole-line
				// comment and is not parsed.
				if (isComment)
				{
					l.LineMode = new LineMode(LineModeA.Comment);
					l.SetColor(HighlightColor.Comment, 0, line.Length);
					Lines.Add(l);
					continue;
				}

				l.Tmp = tmpList;
				// A line without its own track header inherits the last main or sub track list and
				// its mode.
				l.LastTrackMode = lastTrackMode;
				l.LastTracks = lastTracks;
				l.Pass1ParseA(ref info);
				Lines.Add(l);
				info.Line++;

				switch (l.LineMode.A)
				{
					case LineModeA.MainTrack:
					case LineModeA.SubTrack:
						lastTracks = l.Tracks;
						lastTrackMode = l.LineMode.B;
						break;

					case LineModeA.End:
						isComment = true;
						break;
				}
			}
		}

		private void Pass1b(bool multi)
		{
			if (multi)
			{
				object locktmp = new object();
				object lockobj = new object();
				Parallel.For(0, Lines.Count, idx =>
				{
					var info = new CommandInfo() { Unit = this, Line = idx };
					var line = Lines[idx];
					lock (locktmp)
					{
						// Each parallel body takes the temp list for its own thread, and this call
						// is serialized with locktmp.
						line.Tmp = TempList.GetByThreadId();
					}
					line.Pass1ParseB(ref info);
					_doc.SetLineHighlight(idx, Lines[idx].HighlightColors);
					var p1err = Lines[idx].Pass1Error;
					if (p1err != null)
					{
						Document.MarkError(p1err.Command);
						// List<T>.Add is not safe under concurrent calls, so it is locked. In
						// parallel mode errors may be added out of line order.
						lock (lockobj)
						{
							ErrorsPass1.Add(p1err);
						}
					}
				});
			}
			else
			{
				var info = new CommandInfo() { Unit = this };
				for (int i = 0; i < Lines.Count; i++)
				{
					info.Line = i;
					Lines[i].Pass1ParseB(ref info);
					_doc.SetLineHighlight(i, Lines[i].HighlightColors);
					var p1err = Lines[i].Pass1Error;
					if (p1err != null)
					{
						Document.MarkError(p1err.Command);
						ErrorsPass1.Add(p1err);
					}
				}
			}
		}

		private void Pass1c(SPTrackList splist)
		{
			Tracks.Clear();
			KeySPTracks ksp = null;
			int[] lasttracks = null;

			foreach (var l in Lines)
			{
				var tracks = l.Tracks;
				if (tracks == null)
				{
					continue;
				}
				foreach (var t in tracks)
				{
					// A line that names several tracks adds its commands to each of them.
					Tracks.GetTrack(t).Commands.AddRange(l.Commands);
				}
				
				if (l.LineMode.IsSPToneTrack())
				{
					// The arrays are compared by reference, so a new KeySPTracks key is made only
					// when the track array instance changes.
					if (lasttracks != tracks)
					{
						lasttracks = tracks;
						ksp = new KeySPTracks(tracks);
					}
					splist[ksp].AddRange(l.SPNotes);
				}
			}
		}

		internal void Pass2RegistSymbol(Pass2GlobalData global)
		{
			foreach (var l in Lines)
			{
				if (l.RegistSymbolCommands.Count == 0)
				{
					continue;
				}
				foreach (var c in l.RegistSymbolCommands)
				{
					c.Pass2RegistSymbol(global);
				}
			}
		}
	}
}

/*
 * Defines the commands that place time on a track: pitched notes, rhythm notes, rests, ties, going
 * back, repeating the last note, and setting the default note value. During Pass2Compile each one
 * reads and advances shared track state (Tick, LastNote, LastDelta, LastNoteEventIndex,
 * LastNoteCommand), and the next command relies on that state. A note records the index of the
 * event it adds so a following Tie can lengthen it. RepeatNote replays whatever LastNoteCommand
 * holds. Pass2AccumulateTupletData counts time-taking commands, so a tuplet can divide its length
 * among them.
 */
using ElveLio.MusicData;

namespace ElveLio.MML.Commands
{
	internal abstract class Note : Command, IRepeatNote, ISPNote
	{
		/// <summary>
		/// Net count of '+' minus '-' signs before the note value, e.g. "++" gives 2 and "+-" gives
		/// 0.
		/// </summary>
		private int _accidental;

		public SPNote SPNote { get { return new SPNote(NoteOffset, _accidental); } }
		/// <summary>
		/// -9999 is the unset value. While it stays unset the note is emitted normally and SPValue
		/// is not copied.
		/// </summary>
		public int HandlingTrack { get; set; } = -9999;

		internal override void Parse(MMLBase mml)
		{
			while (true)
			{
				if (mml.IsChar('+')) { _accidental++; }
				else if (mml.IsChar('-')) { _accidental--; }
				else { break; }
			}

			_noteValues = mml.GetNoteValue(false);
			// The note is registered for SP processing only when the parser has an SPNotes list.
			mml.SPNotes?.Add(this);
		}
		internal override bool Pass2Compile(Pass2TrackData track)
		{
			track.LastNoteCommand = this;

			// 各パラメータ算出
			int octave = track.Octave + track.OctaveOnce;
			MusicData.Note note = MusicData.Note.Tone(NoteOffset, _accidental, octave, track.KeyShift);
			int delta = CalcNoteValueWithTuplet(track);

			// カレントトラックなら
			if (HandlingTrack != -9999)
			{
				note.SPValue = (byte)track.SPValue;
			}

			// Stored so RepeatNote and Tie can reuse the pitch and length without recomputing
			// them.
			track.LastNote = note;
			track.LastDelta = delta;

			// イベント追加
			if (!CheckHandlingTrack(track, delta))
			{
				Pass2a(track, note, delta);
			}

			// オクターブ移弦（ワンタイム）をリセット
			track.OctaveOnce = 0;

			return false;
		}
		public void RepeatNote(Pass2TrackData track)
		{
			// イベント追加
			if (!CheckHandlingTrack(track, track.LastDelta))
			{
				Pass2a(track, track.LastNote, track.LastDelta);
			}
		}

		/// <summary>
		/// カレントトラックの場合通常処理を行わず適切に補正、trueをかえす
		/// </summary>
		private bool CheckHandlingTrack(Pass2TrackData track, int delta)
		{
			// A note with no handling track, or one whose handling track is this track, is emitted
			// normally.
			if (HandlingTrack == -9999 || HandlingTrack == track.TrackId)
			{
				return false;
			}
			// These values are read and discarded so the gate time and velocity sequences stay in
			// step with tracks that do emit the note.
			track.GateTime.GetValue();
			track.Velocity.GetValue();
			// With -1 a following Tie has no event on this track to extend and only advances time.
			track.LastNoteEventIndex = -1;
			track.Tick += delta;
			return true;
		}

		protected void Pass2a(Pass2TrackData track, MusicData.Note note, int delta)
		{
			var tick = track.GetAdjustedTick();

			// EventId is post-incremented, so each note-on here gets a different id. The length is
			// the delta passed through the current gate time.
			var valvitia = ValvitiaEvent_NoteOn.Create(tick.Tick, track.EventId++ + 100000000, tick.Adjust, note, ApplyGateTime(delta, track.GateTime.GetValue()), track.Velocity.GetValue());
			track.Valvitia.Add(ref valvitia);
			// Remembered so a Tie that follows can lengthen this same event.
			track.LastNoteEventIndex = track.Valvitia.LastIndex;
			track.Tick += delta;
		}
		/// <summary>
		/// Each note counts as one unit when a tuplet divides its length.
		/// </summary>
		internal override bool Pass2AccumulateTupletData(TupletDataForAnalysis data)
		{
			data.NoteCount++;
			return false;
		}

		/// <summary>
		/// Scale step from C = 0 to B = 6. It is passed to MusicData.Note.Tone and to SPNote.
		/// </summary>
		protected abstract int NoteOffset { get; }
		protected abstract int NoteNumberPyth { get; }
	}

	internal sealed class NoteC : Note
	{
		protected sealed override int NoteOffset { get { return 0; } }
		protected sealed override int NoteNumberPyth { get { return -3; } }
	}

	internal sealed class NoteD : Note
	{
		protected sealed override int NoteOffset { get { return 1; } }
		protected sealed override int NoteNumberPyth { get { return -1; } }
	}

	internal sealed class NoteE : Note
	{
		protected sealed override int NoteOffset { get { return 2; } }
		protected sealed override int NoteNumberPyth { get { return 1; } }
	}

	internal sealed class NoteF : Note
	{
		protected sealed override int NoteOffset { get { return 3; } }
		protected sealed override int NoteNumberPyth { get { return -4; } }
	}

	internal sealed class NoteG : Note
	{
		protected sealed override int NoteOffset { get { return 4; } }
		protected sealed override int NoteNumberPyth { get { return -2; } }
	}
	internal sealed class NoteA : Note
	{
		protected sealed override int NoteOffset { get { return 5; } }
		protected sealed override int NoteNumberPyth { get { return 0; } }
	}
	internal sealed class NoteB : Note
	{
		protected sealed override int NoteOffset { get { return 6; } }
		protected sealed override int NoteNumberPyth { get { return 2; } }
	}

	/// <summary>
	/// A percussion hit. Parse reads no accidentals, the note is not added to SPNotes, and the
	/// handling-track check is skipped.
	/// </summary>
	internal class RhythmNote : Note
	{
		internal int Id { get; set; }
		protected sealed override int NoteOffset { get { return 0; } }
		protected sealed override int NoteNumberPyth { get { return 0; } }

		internal override void Parse(MMLBase mml)
		{
			_noteValues = mml.GetNoteValue(false);
		}
		internal override bool Pass2Compile(Pass2TrackData track)
		{
			track.LastNoteCommand = this;

			// パラメータ算出
			MusicData.Note note = MusicData.Note.Rhythm(track.RhythmNotes[Id]);
			int delta = CalcNoteValueWithTuplet(track);

			track.LastNote = note;
			track.LastDelta = delta;

			// イベント追加
			Pass2a(track, note, delta);

			return false;
		}
		internal override bool Pass2AccumulateTupletData(TupletDataForAnalysis data)
		{
			data.NoteCount++;
			return false;
		}
	}


	/// <summary>
	/// A rest advances time without adding an event, but it still counts as the last note for
	/// RepeatNote.
	/// </summary>
	internal class Rest : Command, IRepeatNote
	{
		internal override void Parse(MMLBase mml)
		{
			_noteValues = mml.GetNoteValue(false);
		}
		internal override bool Pass2Compile(Pass2TrackData track)
		{
			track.LastNoteEventIndex = -1;      // タイ対象外にするためにクリーン
			track.LastNoteCommand = this;

			// 音価取得
			int delta = CalcNoteValueWithTuplet(track);
			// Kept so a following RepeatNote repeats a rest of the same length.
			track.LastDelta = delta;

			// 経過時間追加
			track.Tick += delta;

			// オクターブ移弦（ワンタイム）をリセット
			track.OctaveOnce = 0;

			// ダミーでゲートタイムとベロシティを取得（次符を消費させるため）
			track.GateTime.GetValue();
			track.Velocity.GetValue();
			return false;
		}
		public void RepeatNote(Pass2TrackData track)
		{
			// 経過時間追加
			track.Tick += track.LastDelta;

			// ダミーでゲートタイムとベロシティを取得（次符を消費させるため）
			track.GateTime.GetValue();
			track.Velocity.GetValue();
		}
		internal override bool Pass2AccumulateTupletData(TupletDataForAnalysis data)
		{
			data.NoteCount++;
			return false;
		}
	}

	/// <summary>
	/// Moves the track's tick backwards by a note value, so later events can overlap earlier ones.
	/// </summary>
	internal class GoBack : Command
	{
		internal override void Parse(MMLBase mml)
		{
			_noteValues = mml.GetNoteValue(false);
		}

		internal override bool Pass2Compile(Pass2TrackData track)
		{
			track.LastNoteEventIndex = -1;      // タイ対象外にするためにクリーン

			// 音価取得
			int notevalue = CalcNoteValue(track.NoteValue, track.Global.TimeBase);    // TIPS: 逆行は連符を超えて後方ブロックに進めないのでWithTupletを使う必要がない

			// 経過時間追加
			track.Tick -= notevalue;
			// For example, Tick 96 minus a value of 192 gives -96, and that throws.
			if (track.Tick < 0)
			{
				throw new MMLException(this, "ステップ値が負の値になりました。");
			}
			return false;
		}
		internal override bool Pass2AccumulateTupletData(TupletDataForAnalysis data)
		{
			throw new MMLException(this, "連符内に逆行指定はできません。");
		}
	}

	internal class RepeatNote : Command
	{
		private int _value;

		internal override void Parse(MMLBase mml)
		{
			mml.SkipWhiteSpace();
			// N is the total number of plays, with 2 to 5000 allowed. Only N-1 plays are added
			// because the preceding note or rest has already played once. With no number, _value
			// is 1, so the previous note is doubled. For example, "3" stores 2 and replays twice.
			int? value = mml.GetIntRange(2, 5000);
			if (!value.HasValue)
			{
				_value = 1;
			}
			else
			{
				_value = value.Value - 1;   // 直前の音符指令を自動的に行うため
			}
		}
		internal override bool Pass2Compile(Pass2TrackData track)
		{
			// Throws when no note or rest has been compiled yet on this track.
			if (track.LastNoteCommand == null)
			{
				throw new MMLException(this, "リピートする音符/休符がありません。");
			}

			for (int i = 0; i < _value; i++)
			{
				track.LastNoteCommand.RepeatNote(track);
			}
			return false;
		}
		internal override bool Pass2AccumulateTupletData(TupletDataForAnalysis data)
		{
			// A tuplet counts every replay as one more note.
			data.NoteCount += _value;
			return false;
		}
	}

	internal class Tie : Command
	{
		internal override void Parse(MMLBase mml)
		{
			_noteValues = mml.GetNoteValue(false);
		}
		/// <summary>
		/// Lengthens the last note-on event by this note value and advances time by the same
		/// amount.
		/// </summary>
		internal override bool Pass2Compile(Pass2TrackData track)
		{
			int notevalue = CalcNoteValueWithTuplet(track);

			track.Tick += notevalue;

			int index = track.LastNoteEventIndex;
			// The index is -1 after a rest, a GoBack, or a note handled by another track. In that
			// case only time advances, and neither gate time nor velocity is read.
			if (index != -1)
			{
				// The event is changed on a local copy and written back to the same index.
				var valvitia = track.Valvitia[index];
				ValvitiaEvent_NoteOn.AddNoteValue(ref valvitia, ApplyGateTime(notevalue, track.GateTime.GetValue()));
				track.Velocity.GetValue();
				track.Valvitia[index] = valvitia;
			}
			return false;
		}
		internal override bool Pass2AccumulateTupletData(TupletDataForAnalysis data)
		{
			data.NoteCount++;
			return false;
		}
	}
	
	internal class NoteValue : Command
	{
		internal override void Parse(MMLBase mml)
		{
			_noteValues = mml.GetNoteValue(true);
		}

		internal override bool Pass2Compile(Pass2TrackData track)
		{
			// Changes the default note value used by later commands on this track and emits
			// nothing.
			track.NoteValue = CalcNoteValue(track.NoteValue, track.Global.TimeBase);
			return false;  // 次符指令は残す
		}
		internal override bool Pass2AccumulateTupletData(TupletDataForAnalysis data)
		{
			// HACK: 連符ブロック内では全体の音数を元に音価を補正する必要があり、その最終形を取得できないので、他のブロック命令とは異なり取得時にエラーチェックには行かない
			// 乗数値はNoteValuesで保持
			data.NoteValue = CalcNoteValue(data.NoteValue, data.TimeBase);
			return false;  // 次符指令は残す(extendTupletがあるとデバイジョンの値が異なるため指令残す必要がある)
		}
	}

	internal class AdditionTick : Command
	{
		private int _value;

		internal override void Parse(MMLBase mml)
		{
			mml.SkipWhiteSpace();
			// The offset is limited to -10000..10000 and stored on the track for the commands that
			// follow.
			_value = mml.GetSignedIntRangeNotNull(-10000, 10000);
		}

		internal override bool Pass2Compile(Pass2TrackData track)
		{
			track.AdditionTick = _value;
			return false;  // コマンドがすればされすでにステートが変わったので残指令扱い
		}

	}
}

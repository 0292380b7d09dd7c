/*
 * Holds the symbol tables that the line parser matches MML text against, and turns each match into
 * a fresh Command. MMLSymbols exposes one shared table per context (system, header, tone, tempo
 * and rhythm), and each starts empty. Entries are registered through Add, which maps a CommandId
 * to a generic factory, or through AddRhythmNotes, which also keeps the rhythm note names. Both
 * reset the cached array that Symbols returns. HighlightColorConverter turns each highlight colour
 * into a Japanese display label.
 */
using ElveLio.MML.Commands;
using System.Collections.Generic;
using System.Linq;

namespace ElveLio.MML
{
	/// <summary>
	/// 解析に使用するシンボルたち
	/// </summary>
	public static class MMLSymbols
	{
		/// <summary>
		/// Static and shared by every line, so a change to any table affects all later parsing
		/// until that table is cleared.
		/// </summary>
		public static MMLSymbolList System { get; } = new MMLSymbolList();
		public static MMLSymbolList Header { get; } = new MMLSymbolList();
		public static MMLSymbolList Tone { get; } = new MMLSymbolList();
		public static MMLSymbolList Tempo { get; } = new MMLSymbolList();
		/// <summary>
		/// Uses the rhythm subclass so this table can also carry the rhythm note names and their
		/// ids.
		/// </summary>
		public static MMLSymbolList_Rhythm Rhythm { get; } = new MMLSymbolList_Rhythm();
	}

	/// <summary>
	/// 解析に使用されるコマンドのシンボルテキストと参照型情報を渡したり
	/// </summary>
	public class MMLSymbolList
	{
		/// <summary>
		/// The array cache is rebuilt lazily and must be reset on every change to _list.
		/// </summary>
		protected readonly List<IMMLSymbol> _list = new List<IMMLSymbol>();
		/// <summary>
		/// Cache returned by Symbols; null means it must be rebuilt from _list.
		/// </summary>
		protected IMMLSymbol[] _array;
		public IMMLSymbol[] Symbols
		{
			get
			{
				// Rebuilt only on the first read after a change, so repeated lookups while parsing
				// reuse one array.
				if (_array == null)
				{
					_array = _list.ToArray();
				}
				// Callers receive the cached array itself, so every caller shares the same
				// instance.
				return _array;
			}
		}

		public virtual void Clear()
		{
			_list.Clear();
			// Dropping the cache keeps Symbols from returning entries that were cleared.
			_array = null;
		}

		/// <summary>
		/// Symbols are tried in insertion order and the first prefix match wins, so longer symbols
		/// sharing a prefix must be added earlier.
		/// </summary>
		public void Add(string symbol, CommandId id, HighlightColor color)
		{
			IMMLSymbol imms;
			// Each id is bound to one command type through MMLSymbol<T>, whose Create builds a new
			// instance of that type.
			switch (id)
			{
				case CommandId.NoteC: imms = new MMLSymbol<NoteC>(symbol, color); break;
				case CommandId.NoteD: imms = new MMLSymbol<NoteD>(symbol, color); break;
				case CommandId.NoteE: imms = new MMLSymbol<NoteE>(symbol, color); break;
				case CommandId.NoteF: imms = new MMLSymbol<NoteF>(symbol, color); break;
				case CommandId.NoteG: imms = new MMLSymbol<NoteG>(symbol, color); break;
				case CommandId.NoteA: imms = new MMLSymbol<NoteA>(symbol, color); break;
				case CommandId.NoteB: imms = new MMLSymbol<NoteB>(symbol, color); break;
				case CommandId.Rest: imms = new MMLSymbol<Rest>(symbol, color); break;

				case CommandId.GoBack: imms = new MMLSymbol<GoBack>(symbol, color); break;
				case CommandId.RepeatNote: imms = new MMLSymbol<RepeatNote>(symbol, color); break;
				case CommandId.Tie: imms = new MMLSymbol<Tie>(symbol, color); break;
				case CommandId.NoteValue: imms = new MMLSymbol<NoteValue>(symbol, color); break;
				case CommandId.GateTime: imms = new MMLSymbol<GateTime>(symbol, color); break;
				case CommandId.AdditionTick: imms = new MMLSymbol<AdditionTick>(symbol, color); break;

				// Some types are written with the Commands namespace so the name resolves to the
				// command class.
				case CommandId.Octave: imms = new MMLSymbol<Commands.Octave>(symbol, color); break;
				case CommandId.OctaveInc: imms = new MMLSymbol<OctaveInc>(symbol, color); break;
				case CommandId.OctaveDec: imms = new MMLSymbol<OctaveDec>(symbol, color); break;
				case CommandId.OctaveIncOnce: imms = new MMLSymbol<OctaveIncOnce>(symbol, color); break;
				case CommandId.OctaveDecOnce: imms = new MMLSymbol<OctaveDecOnce>(symbol, color); break;
				case CommandId.SetRhythmNoteNumber: imms = new MMLSymbol<SetRhythmNoteNumber>(symbol, color); break;

				case CommandId.Velocity: imms = new MMLSymbol<Commands.Velocity>(symbol, color); break;
				case CommandId.ProgramChange: imms = new MMLSymbol<Commands.ProgramChange>(symbol, color); break;
				case CommandId.PitchBend: imms = new MMLSymbol<Commands.PitchBend>(symbol, color); break;
				case CommandId.ControlChange: imms = new MMLSymbol<Commands.ControlChange>(symbol, color); break;
				case CommandId.Expression: imms = new MMLSymbol<Commands.Expression>(symbol, color); break;
				case CommandId.Volume: imms = new MMLSymbol<Commands.Volume>(symbol, color); break;
				case CommandId.Modulation: imms = new MMLSymbol<Commands.Modulation>(symbol, color); break;
				case CommandId.Pan: imms = new MMLSymbol<Commands.Pan>(symbol, color); break;

				case CommandId.PitchBendRange: imms = new MMLSymbol<Commands.PitchBendRange>(symbol, color); break;

				case CommandId.TupletStart: imms = new MMLSymbol<TupletStart>(symbol, color); break;
				case CommandId.InlineBlockEnd: imms = new MMLSymbol<InlineBlockEnd>(symbol, color); break;
				case CommandId.RepeatStart: imms = new MMLSymbol<RepeatStart>(symbol, color); break;
				case CommandId.RepeatEnd: imms = new MMLSymbol<RepeatEnd>(symbol, color); break;
				case CommandId.RepeatExit: imms = new MMLSymbol<RepeatExit>(symbol, color); break;

				case CommandId.Port: imms = new MMLSymbol<Port>(symbol, color); break;
				case CommandId.Channel: imms = new MMLSymbol<Channel>(symbol, color); break;
				case CommandId.KeyShift: imms = new MMLSymbol<KeyShift>(symbol, color); break;
				case CommandId.SetRehearsalMark: imms = new MMLSymbol<SetRehearsalMark>(symbol, color); break;
				case CommandId.JumpRehearsalMark: imms = new MMLSymbol<JumpRehearsalMark>(symbol, color); break;
				case CommandId.Comment: imms = new MMLSymbol<Comment>(symbol, color); break;

				case CommandId.PlayFrom: imms = new MMLSymbol<PlayFrom>(symbol, color); break;
				case CommandId.PlayTo: imms = new MMLSymbol<PlayTo>(symbol, color); break;
				case CommandId.Solo: imms = new MMLSymbol<Solo>(symbol, color); break;
				case CommandId.Mute: imms = new MMLSymbol<Mute>(symbol, color); break;
				case CommandId.TimeBase: imms = new MMLSymbol<TimeBase>(symbol, color); break;
				case CommandId.SetSmf: imms = new MMLSymbol<SetSmf>(symbol, color); break;
				case CommandId.End: imms = new MMLSymbol<End>(symbol, color); break;
				case CommandId.Sys_PlayFrom: imms = new MMLSymbol<Sys_PlayFrom>(symbol, color); break;
				case CommandId.Sys_PlayTo: imms = new MMLSymbol<Sys_PlayTo>(symbol, color); break;

				case CommandId.H_Default: imms = new MMLSymbol<H_Default>(symbol, color); break;
				case CommandId.H_Track: imms = new MMLSymbol<H_Track>(symbol, color); break;
				case CommandId.H_SubTrack: imms = new MMLSymbol<H_SubTrack>(symbol, color); break;
				case CommandId.H_SpecialTrack: imms = new MMLSymbol<H_SpecialTrack>(symbol, color); break;
				case CommandId.H_RhythmTrack: imms = new MMLSymbol<H_RhythmTrack>(symbol, color); break;
				case CommandId.ToneMacro: imms = new MMLSymbol<ToneMacro>(symbol, color); break;
				case CommandId.RhythmMacro: imms = new MMLSymbol<RhythmMacro>(symbol, color); break;
				case CommandId.DeployMacro: imms = new MMLSymbol<DeployMacro>(symbol, color); break;

				case CommandId.Tempo: imms = new MMLSymbol<Commands.Tempo>(symbol, color); break;
				case CommandId.TimeSignature: imms = new MMLSymbol<TimeSignature>(symbol, color); break;
				case CommandId.SyntonicLevel: imms = new MMLSymbol<SyntonicLevel>(symbol, color); break;

				// An unknown id adds a null entry, so this list must never receive ids outside the
				// switch.
				default: imms = null; break;
			}
			// The entry goes to the end of the list, so it is tried after all earlier entries.
			_list.Add(imms);
			_array = null;
		}
	}
	/// <summary>
	/// リズム音符のシンボルも保持する解析用シンボルリスト
	/// </summary>
	public class MMLSymbolList_Rhythm: MMLSymbolList
	{
		/// <summary>
		/// Rhythm note names in the order they were added, across all calls, kept alongside their
		/// symbols in _list.
		/// </summary>
		private readonly List<string> _rhythms = new List<string>();
		private string[] _rhythms_array;
		/// <summary>
		/// Like Symbols, returns a lazily rebuilt array that both AddRhythmNotes and Clear
		/// invalidate.
		/// </summary>
		public string[] RhythmNotes
		{
			get
			{
				if (_rhythms_array == null)
				{
					_rhythms_array = _rhythms.ToArray();
				}
				return _rhythms_array;
			}
		}

		/// <summary>
		/// Each rhythm note's Id is its index within this call's array, starting again at 0 on
		/// every call.
		/// </summary>
		public void AddRhythmNotes(string[] syms, HighlightColor color)
		{
			// Names are appended after any symbols already present, so earlier entries still win
			// on a shared prefix.
			for (int i = 0; i < syms.Length; i++)
			{
				// The same index picks the name, so RhythmNotes gains the names in the same order
				// as their symbols.
				var sym = new MMLSymbol_RhythmNote(i, syms[i], color);
				_list.Add(sym);
				_rhythms.Add(syms[i]);
			}
			// Both caches are dropped once after the loop, since both lists have changed.
			_array = null;
			_rhythms_array = null;
		}

		public override void Clear()
		{
			// Resets the symbol list and its cache first, then the rhythm names, so both views end
			// up empty together.
			base.Clear();
			_rhythms.Clear();
			_rhythms_array = null;
		}
	}

	/// <summary>
	/// Each Create returns a new command with the symbol's colour, so parsed commands never share
	/// state.
	/// </summary>
	public class MMLSymbol<T>: IMMLSymbol
		where T: Command, new()
	{
		public string Symbol { get; }
		public HighlightColor Color { get; }

		public virtual Command Create()
		{
			// new T() relies on the parameterless constructor required by the where clause.
			var ret = new T();
			ret.Color = Color;
			return ret;
		}

		public MMLSymbol(string symbol, HighlightColor color)
		{
			Symbol = symbol;
			Color = color;
		}
	}
	/// <summary>
	/// Creates rhythm notes that remember which rhythm symbol matched.
	/// </summary>
	class MMLSymbol_RhythmNote: MMLSymbol<RhythmNote>, IMMLRhythmNote
	{
		public int Id { get; }

		public MMLSymbol_RhythmNote(int id, string symbol, HighlightColor color)
			: base(symbol, color)
		{
			Id = id;
		}
		/// <summary>
		/// Overridden so each command also gets the Id of its symbol, which the base Create cannot
		/// set.
		/// </summary>
		public override Command Create()
		{
			return new RhythmNote
			{
				Color = this.Color,
				Id = this.Id
			};
		}
	}

	/// <summary>
	/// 色情報の値をテキスト化
	/// </summary>
	public static class HighlightColorConverter
	{
		/// <summary>
		/// An extension method, so it can be called as color.GetText().
		/// </summary>
		public static string GetText(this HighlightColor color)
		{
			switch (color)
			{
				// The labels are Japanese display names for each colour category.
				case HighlightColor.None: return "ノーマル";
				case HighlightColor.Error: return "処理不可";

				case HighlightColor.Comment: return "コメント";
				case HighlightColor.Int: return "整数";
				case HighlightColor.Float: return "実数";
				case HighlightColor.Symbol: return "シンボル";

				case HighlightColor.Note: return "音符";
				case HighlightColor.Rest: return "休符";
				case HighlightColor.NoteControl: return "音符コントロール";
				case HighlightColor.TrackControl: return "トラックコントロール";
				case HighlightColor.SystemControl: return "システムコントロール";

				case HighlightColor.Note_C: return "音名 ド";
				// The C and F black keys are labelled with sharps, while the Ds, Gs and As members
				// get the flat name of the next note up.
				case HighlightColor.Note_Cs: return "音名 ド♯";
				case HighlightColor.Note_D: return "音名 レ";
				case HighlightColor.Note_Ds: return "音名 ミ♭";
				case HighlightColor.Note_E: return "音名 ミ";
				case HighlightColor.Note_F: return "音名 ファ";
				case HighlightColor.Note_Fs: return "音名 ファ♯";
				case HighlightColor.Note_G: return "音名 ソ";
				case HighlightColor.Note_Gs: return "音名 ラ♭";
				case HighlightColor.Note_A: return "音名 ラ";
				case HighlightColor.Note_As: return "音名 シ♭";
				case HighlightColor.Note_B: return "音名 シ";

				// Colours without a label give null, so callers must handle a missing name.
				default: return null;
			}
		}
	}
}

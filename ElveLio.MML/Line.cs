/*
 * Breaks one line of MML text into Command objects in two passes over the shared MMLBase cursor.
 * Pass1ParseA decides what kind of line it is: it tries system commands first and, if none match,
 * reads a single header command. Pass1ParseB then runs only on track lines that had no earlier
 * error, choosing the symbol table from the line mode. ParseBy does the scanning for both passes
 * and records the first error in Pass1Error.
 */
using System;
using ElveLio.MML.Commands;

namespace ElveLio.MML
{
	class Line: MMLBase
	{
		internal bool IsError => Pass1Error != null;

		internal MMLError Pass1Error { get; private set; }

		internal Line(string text)
			: base(text)
		{
		}

		/// <summary>
		/// 字句解析 1-A
		/// <para>システムラインを解析</para>
		/// </summary>
		internal void Pass1ParseA(ref CommandInfo info)
		{
			// System commands are recorded against the first system-global track.
			InfoTrack = MMLTracks.SystemGlobal[0];
			ParseBy(MMLSymbols.System, ref info);
			if (LineMode.IsEnd())
			{
			}
			else if (Commands.Count > 0)
			{
				// システムライン(グローバルライン)
				LineMode = new LineMode(LineModeA.MainTrack);
				// Any matched system command turns the line into a main-track line that writes to
				// the system-global tracks.
				Tracks = MMLTracks.SystemGlobal;
			}
			else
			{
				// ヘッダライン
				ParseBy(MMLSymbols.Header, ref info);
			}
		}
		/// <summary>
		/// 字句解析 1-B
		/// <para>トラックラインを解析</para>
		/// <para>parse before: Pass1ParseA</para>
		/// </summary>
		internal void Pass1ParseB(ref CommandInfo info)
		{
			// Skipped after a first-pass error, so a broken line is not parsed any further.
			if (IsError || !LineMode.IsTrack())
				return;
			if (LineMode.IsEnd())
			{
			}
			else switch (LineMode.B)
				{
					case LineModeB.System:
						ParseBy(MMLSymbols.Tempo, ref info);
						break;
					case LineModeB.Tone:
						ParseBy(MMLSymbols.Tone, ref info);
						break;
					// Special tone lines share the tone symbol table.
					case LineModeB.SPTone:
						ParseBy(MMLSymbols.Tone, ref info);
						break;
					case LineModeB.Rhythm:
						ParseBy(MMLSymbols.Rhythm, ref info);
						break;
				}
		}

		void ParseBy(MMLSymbolList symbols, ref CommandInfo info)
		{
			Command cmd;
			// Also assigns the outer cmd, so after a call cmd holds the command just added.
			void addCommand(Command cmd2, ref CommandInfo info2)
			{
				cmd = cmd2;
				// Commands added here without parsing record one character past the pointer as
				// their end.
				info2.NextChar = Pointer + 1;
				cmd.ProcessTrack = InfoTrack;
				cmd.Info = info2;
				Commands.Add(cmd);
			}
			do
			{
				SkipWhiteSpace();
				info.Char = Pointer;

				if (IsEnd())
				{
					// System and header lines add no end-of-line marker; track lines end with a
					// sub-track end or EndOfLine.
					if (symbols == MMLSymbols.System || symbols == MMLSymbols.Header)
						return;

					if (LineMode.IsSubTrack())
					{
						addCommand(new H_SubTrackEnd(), ref info);
					}
					else
					{
						addCommand(new EndOfLine(), ref info);
					}
					return;
				}
				cmd = CheckCommand(symbols);

				// With system symbols a mismatch ends the scan without an error; Pass1ParseA then
				// tries the header table if nothing matched at all.
				if (cmd == null)
				{
					if (symbols == MMLSymbols.System)
						return;
					addCommand(new Null(), ref info);

					// cmd is null at this point, so the error carries no command.
					Pass1Error = new MMLError(cmd, "未定義もしくはここには書けないMMLです。");
					SetColor(HighlightColor.Error, Pointer, Text.Length);
					return;
				}
				try
				{
					cmd.Parse(this);
				}
				catch (MMLException e)
				{
					SetColor(HighlightColor.Error, Pointer, Text.Length);
					Pass1Error = new MMLError(cmd, e.Message);
					return;
				}
				catch (OverflowException)
				{
					SetColor(HighlightColor.Error, Pointer, Text.Length);
					Pass1Error = new MMLError(cmd, "数値がオーバーフローしました。");
					return;
				}
				finally
				{
					// Runs on success and on failure alike, so a command whose Parse threw is
					// still recorded with its end position.
					info.NextChar = Pointer;
					cmd.ProcessTrack = InfoTrack;
					cmd.Info = info;
					Commands.Add(cmd);
				}
			}
			while (symbols != MMLSymbols.Header);
		}

		Command CheckCommand(MMLSymbolList symbols)
		{
			int p = Pointer;

			foreach (var cmd in symbols.Symbols)
			{
				if (IsWord(cmd.Symbol))
				{
					SetColor(cmd.Color, p, Pointer);
					return cmd.Create();
				}
			}

			return null;
		}
	}
}

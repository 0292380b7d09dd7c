/*
 * Scans one MML text with a forward-only Pointer. Each reader consumes characters and paints the
 * consumed span in HighlightColors, which has one entry per character. Readers throw MMLException
 * on missing, out-of-range or overflowing input, and none of them moves the Pointer back.
 * GetNoteValue chains SkipWhiteSpace, the int readers and IsChar to read lengths joined by ^ or \
 * into NoteValueData terms.
 */
using System.Collections.Generic;
using ElveLio.MML.Commands;
using System.Linq;

namespace ElveLio.MML
{
	class MMLBase
	{
		/// <summary>
		/// コメントを含め、1文字ずつに染色状態が入る
		/// </summary>
		public HighlightColor[] HighlightColors { get; protected set; }

		/// <summary>
		/// コマンド解析でコマンドに注ぐ情報のトラック
		/// </summary>
		internal int InfoTrack { get; set; }

		/// <summary>
		/// 字句解析する文字列
		/// </summary>
		internal string Text { get; private set; }
		/// <summary>
		/// 字句解析する現在配置
		/// </summary>
		internal int Pointer { get; private set; }

		/// <summary>
		/// 行モード
		/// </summary>
		internal LineMode LineMode { get; set; }
		/// <summary>
		/// 書き込み先トラック
		/// <para>\n 区切り</para>
		/// </summary>
		internal int[] Tracks { get; set; }
		/// <summary>
		/// 前行のトラック情報保存用
		/// <para>最後に書き込んだ前行2つを保持</para>
		/// </summary>
		internal LineModeB LastTrackMode { get; set; }
		/// <summary>
		/// 前行のトラック情報保存用
		/// <para>最後に書き込んだ前行2つを保持</para>
		/// </summary>
		internal int[] LastTracks { get; set; }

		/// <summary>
		/// 今解析で抽出したコマンド
		/// </summary>
		internal List<Command> Commands { get; }
		/// <summary>
		/// うるさいので
		/// </summary>
		internal TempList Tmp { get; set; }
		/// <summary>
		/// システム状態としてではなく、行ごとに情報を保持
		/// <para>{} で確保する場合、 System だと parent 等々で X が起きる</para>
		/// </summary>
		internal List<ISPNote> SPNotes { get; set; }
		/// <summary>
		/// <para>SkipToEnd() されたら Builder の IReadOnlyList バッファに突っ込む</para>
		/// <para>通常 2-4 要素くらい</para>
		/// </summary>
		internal List<IRegistSymbol> RegistSymbolCommands { get; } = new List<IRegistSymbol>();

		internal MMLBase(string text)
		{
			Text = text;
			// Sized to the text so every character index can be colored; Commands is only given a
			// capacity.
			HighlightColors = new HighlightColor[text.Length];
			Commands = new List<Command>(text.Length);
		}

		internal void SetColor(HighlightColor color, int start, int next)
		{
			for (int i = start; i < next; i++)
			{
				HighlightColors[i] = color;
			}
		}

		char GetChar()
		{
			// Reaching the end gives '\0', and each reader here treats that as a stop.
			if (IsEnd())
				return '\0';
			return Text[Pointer];
		}
		int GetNumber()
		{
			var c = GetChar();
			if (c == '\0' || c < '0' || c > '9')
				return -1;
			// Only a digit 0-9 is consumed; anything else returns -1 and leaves Pointer where it
			// was.
			Pointer++;
			return c - '0';
		}
		/// <summary>
		/// 次に現れる数値または null を返す
		/// </summary>
		internal int? GetInt()
		{
			// A value checked against this bound can still take one more digit: 214748363 * 10 + 9
			// = 2147483639, which is below int.MaxValue.
			const int upperLimit = (int.MaxValue - (1 << 4)) / 10;
			var start = Pointer;
			int? ret = null;
			int n = GetNumber();
			while (n != -1)
			{
				// A lifted comparison with null is false, so the first digit always passes this
				// check.
				if (ret > upperLimit)
				{
					throw new MMLException("数値がオーバーフローしました。");
				}
				if (ret == null)
				{
					ret = n;
				}
				else
				{
					ret = ret * 10 + n;
				}

				n = GetNumber();
			}
			// The span is empty when there are no digits, so nothing is colored in that case.
			SetColor(HighlightColor.Int, start, Pointer);
			return ret;
		}
		/// <summary>
		/// 次に現れる数値または null を返す。範囲外はエラー
		/// </summary>
		internal int? GetIntRange(int min, int max)
		{
			var i = GetInt();
			// A null result compares false on both sides, so a missing number passes through as
			// null.
			if (i < min || i > max)
			{
				throw new MMLException("数値が範囲外です。");
			}
			return i;
		}
		/// <summary>
		/// 次に現れる数値を返す。null はエラー
		/// </summary>
		internal int GetIntNotNull()
		{
			var i = GetInt();
			if (i == null)
			{
				throw new MMLException("数値が指定されていません。");
			}
			return i.Value;
		}
		/// <summary>
		/// 次に現れる数値を返す。null, 範囲外はエラー
		/// </summary>
		internal int GetIntRangeNotNull(int min, int max)
		{
			var i = GetIntNotNull();
			if (i < min || i > max)
			{
				throw new MMLException("数値が範囲外です。");
			}
			return i;
		}
		/// <summary>
		/// 次に現れる数値を返す。null, 範囲外はエラー
		/// <para>範囲後に +- を付けることを許す</para>
		/// </summary>
		internal int GetSignedIntRangeNotNull(int min, int max)
		{
			var start = Pointer;
			var sign = 1;
			// IsChar consumes the sign only when it is there; at most one '-' or '+' is taken.
			if (IsChar('-'))
			{
				sign = -1;
			}
			else
			{
				IsChar('+');
			}
			if (start != Pointer)
			{
				SetColor(HighlightColor.Int, start, Pointer);
			}

			// The digits are read unsigned and the sign is applied before the range check, so "-5"
			// is accepted when min is -10 or lower.
			var n = GetIntNotNull() * sign;
			if (n < min || n > max)
			{
				throw new MMLException("数値が範囲外です。");
			}
			return n;
		}
		internal long GetLongNotNull()
		{
			// Same headroom rule as GetInt, applied to the long range.
			const long upperLimit = (long.MaxValue - (1 << 4)) / 10;
			var start = Pointer;
			long? ret = null;
			int n = GetNumber();
			while (n != -1)
			{
				if (ret > upperLimit)
				{
					throw new MMLException("数値がオーバーフローしました。");
				}
				if (ret == null)
				{
					ret = n;
				}
				else
				{
					ret = ret * 10 + n;
				}

				n = GetNumber();
			}
			if (ret == null)
			{
				throw new MMLException("数値が指定されていません。");
			}
			SetColor(HighlightColor.Int, start, Pointer);
			return ret.Value;
		}
		/// <summary>
		/// 小数取得
		/// </summary>
		internal decimal GetDecimalRangeNotNull(decimal min, decimal max)
		{
			var start = Pointer;
			bool dot = false;
			// The first character must be a digit, so ".5" is rejected; after that the loop
			// accepts digits and at most one '.'.
			if (GetNumber() == -1)
			{
				throw new MMLException("数値が指定されていません。");
			}
			while (true)
			{
				if (IsEnd())
				{
					break;
				}
				else if (GetNumber() != -1)
				{
				}
				else if (!dot && IsChar('.'))
				{
					dot = true;
				}
				else
				{
					break;
				}
			}
			// Read in the invariant culture, so the '.' is the decimal point whatever the machine's
			// culture.
			var ret = decimal.Parse(Text.Substring(start, Pointer - start), System.Globalization.CultureInfo.InvariantCulture);
			// The span is colored only after the range check passes.
			if (ret < min || ret > max)
			{
				throw new MMLException("数値が範囲外です。");
			}
			SetColor(HighlightColor.Float, start, Pointer);
			return ret;
		}
		internal string GetSymbolNotNull()
		{
			// A symbol runs until the end, ':', '*' or whitespace; "abc:1" yields "abc" and leaves
			// Pointer on ':'.
			bool isDelimiter(char x)
			{
				switch (x)
				{
					case '\0':
					case ':':
					case '*':
						return true;
				}
				return System.Char.IsWhiteSpace(x);
			}
			char c = GetChar();
			if (isDelimiter(c))
			{
				throw new MMLException("シンボルが指定されていません。");
			}
			int start = Pointer;
			do
			{
				Pointer++;
				c = GetChar();
			}
			while (!isDelimiter(c));
			SetColor(HighlightColor.Symbol, start, Pointer);
			return Text.Substring(start, Pointer - start);
		}
		internal string GetStringNotNull()
		{
			var start = Pointer;
			// The loop consumes up to and including the closing quote, so Pointer ends just past
			// it.
			if (!IsChar('\"'))
			{
				throw new MMLException("文字列が指定されていません。");
			}
			{
				char c;
				do
				{
					c = GetChar();
					if (c == '\0')
					{
						throw new MMLException("文字列が閉じられていません。");
					}
					Pointer++;
				}
				while (c != '\"');
			}
			SetColor(HighlightColor.Symbol, start, Pointer);
			// The length excludes both quotes: for "ab" in quotes, start 0 and Pointer 4 give 4 -
			// 0 - 2 = 2. An empty string is rejected after it has been colored.
			if (Pointer - start - 2 < 1)
			{
				throw new MMLException("文字列が指定されていません。");
			}
			return Text.Substring(start + 1, Pointer - start - 2);
		}

		internal bool IsWord(string word)
		{
			// Pointer moves only on a full match, and no word boundary is checked, so "ab" also
			// matches the start of "abc".
			if (Text.Length < Pointer + word.Length)
				return false;
			int pp = Pointer;
			for (int i = 0; i < word.Length; i++)
			{
				if (Text[pp++] != word[i])
				{
					return false;
				}
			}
			Pointer = pp;
			return true;
		}
		internal bool IsChar(char expected)
		{
			var c = GetChar();
			if (c == '\0')
				return false;
			// Only a matching character is consumed; a mismatch leaves Pointer unchanged.
			if (c == expected)
			{
				Pointer++;
			}
			return c == expected;
		}

		/// <summary>
		/// 文字列の終端に達したかどうか
		/// </summary>
		internal bool IsEnd()
		{
			return Text.Length == Pointer;
		}

		/// <summary>
		/// 空白をスキップ
		/// </summary>
		internal void SkipWhiteSpace()
		{
			bool isWhiteSpace(char i)
			{
				// Newlines are not skipped here, only space, tab and full-width space.
				return i == ' ' || i == '\t' || i == '　'; // 最後は全角スペース
			}
			for (var c = GetChar(); c != '\0' && isWhiteSpace(c); c = GetChar())
			{
				Pointer++;
			}
		}

		internal void SkipToEnd()
		{
			Pointer = Text.Length;
		}

		internal NoteValueData[] GetNoteValue(bool nullIsError)
		{
			// The list is the shared Tmp buffer and is cleared on each call; the result leaves as
			// a ToArray copy.
			var list = Tmp.ListNoteValue;
			list.Clear();
			bool add = true;

			while (true)
			{
				SkipWhiteSpace();
				NoteValueData nvd = new NoteValueData();

				// With nullIsError set, every term needs a number; otherwise a missing number
				// makes the term stand for the default length.
				if (nullIsError)
				{
					var value = GetIntRangeNotNull(1, 1920);
					nvd.Mode = add ? NoteValueDataMode.AddRelative : NoteValueDataMode.SubRelative;
					nvd.Value = value;
				}
				else
				{
					var value = GetIntRange(1, 1920);
					if (value == null)
					{
						nvd.Mode = add ? NoteValueDataMode.AddDefault : NoteValueDataMode.SubDefault;
					}
					else
					{
						nvd.Mode = add ? NoteValueDataMode.AddRelative : NoteValueDataMode.SubRelative;
						nvd.Value = value.Value;
					}
				}

				// Each trailing '.' adds one dot; "4.." gives Value 4 with Dot 2.
				while (IsChar('.'))
				{
					nvd.Dot++;
				}

				list.Add(nvd);

				SkipWhiteSpace();
				// '^' makes the next term add and '\' makes it subtract. For "4^8\16" the terms
				// are +4, +8 and -16.
				if (IsChar('^'))
				{
					add = true;
				}
				else if (IsChar('\\'))
				{
					add = false;
				}
				else
				{
					break;
				}
			}

			// 音符の音価情報を結合したとき、既定値がif文を抜ける
			if (list.Count == 1 && list[0].Mode == NoteValueDataMode.AddDefault && list[0].Dot == 0)
				return Command.NoteValuesDefault;

			return list.ToArray();
		}
	}
}

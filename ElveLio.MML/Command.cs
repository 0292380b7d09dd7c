using ElveLio.MusicData;
namespace ElveLio.MML
{
	/// <summary>
	/// MML コマンド
	/// </summary>
	public class Command
	{
		/// <summary>
		/// 簡略のため、常に処理側のバッファを使用します。
		/// </summary>
		public CommandInfo Info;

		/// <summary>
		/// コマンドが処理を行うトラック
		/// </summary>
		public int ProcessTrack { get; set; }

		/// <summary>
		/// テキスト分析時にこのコマンドの音符情報が設定されたかどうか
		/// </summary>
		public bool IsSetInfo { get; set; }

		/// <summary>
		/// 文字列の色
		/// </summary>
		public HighlightColor Color { get; set; }

		/// <summary>
		/// 音価 (初期化値 NoteValuesDefault)
		/// </summary>
		internal NoteValueData[] _noteValues;

		/// <summary>
		/// Zero-length sentinel compared by reference: only this instance means "use the default
		/// length", not any empty array.
		/// </summary>
		internal static readonly NoteValueData[] NoteValuesDefault = new NoteValueData[0];
		/// <summary>
		/// コマンドをパースします。
		/// </summary>
		/// <param name="mml">MML</param>
		internal virtual void Parse(MMLBase mml) { }
		/// <summary>
		/// MMLDeploy:: パースを行い子を生成
		/// 生成した子内で MMLCompile を呼ぶことを期待
		/// </summary>
		internal virtual void Pass2Deploy(StructureData sd)
		{
			sd.Parent.Child.Add(this);
		}
		/// <summary>
		/// MMLCompile:: 実際にコンパイルを行います
		/// </summary>
		/// <param name="track">局所的な一時的バッファ保持オブジェクト</param>
		internal virtual bool Pass2Compile(Pass2TrackData track)
		{
			// break を返すか否か
			return false;
		}
		/// <summary>
		/// タプレット全部データ分析時に以下を呼び出すデリゲート
		/// <para>音価集計</para>
		/// </summary>
		/// <returns>データコントロールコマンドかどうか</returns>
		internal virtual bool Pass2AccumulateTupletData(TupletDataForAnalysis data)
		{
			// DataControl かどうか
			return false;
		}



		/// <summary>
		/// 音価計算
		/// </summary>
		internal int CalcNoteValue(int def, int timebase)
		{
			// Sums each part's length, each dot adding half of the previous addition. With
			// timebase 480, "4." gives 480 + 240 = 720 and "8.." gives 240 + 120 + 60 = 420.
			if (_noteValues == NoteValuesDefault)
			{
				return def;
			}

			int ret = 0;
			foreach (var nvd in _noteValues)
			{
				int current = 0, withDots = 0;
				switch (nvd.Mode)
				{
					case NoteValueDataMode.AddDefault:
						current = def;
						break;
					case NoteValueDataMode.AddRelative:
						current = timebase * 4 / nvd.Value;
						break;
					case NoteValueDataMode.SubDefault:
						current = -def;
						break;
					case NoteValueDataMode.SubRelative:
						current = -timebase * 4 / nvd.Value;
						break;
				}
				withDots = current;
				for (int i = 0; i < nvd.Dot; i++)
				{
					// Halving is an integer shift, so odd values lose their remainder on each dot.
					current >>= 1;
					withDots += current;
				}
				ret += withDots;
			}
			// Subtracted parts may exceed the added ones; a negative total is an error, while zero
			// is allowed.
			if (ret < 0)
			{
				throw new MMLException(this, "音価が負の値になってます。");
			}
			return ret;
		}

		/// <summary>
		/// タプレット対応版
		/// </summary>
		internal int CalcNoteValueWithTuplet(Pass2TrackData track)
		{
			// 三連符とかだったら
			if (track.IsTuplet)
			{
				// Inside a tuplet the precomputed lengths are consumed in order and the index
				// advances on every call.
				return track.DividedNoteValue[track.TupletNoteIndex++];
			}
			// 違ければ普通に音価を返す
			return CalcNoteValue(track.NoteValue, track.Global.TimeBase);
		}

		/// <summary>
		/// ゲートタイムを適用させた長さを返す
		/// </summary>
		internal int ApplyGateTime(int delta, int gatetime)
		{
			// Scales by a percentage, e.g. 480 ticks at 80 gives 384; a result of 0 becomes 1 so a
			// note never has zero length.
			int ret = delta * gatetime / 100;
			if (ret == 0)
			{
				ret = 1;
			}
			return ret;
		}
	}
}

/*
 * Compiles tuplet blocks. First it counts the notes inside the block, then it splits the block's
 * total note value into per-note lengths, and then it compiles the children with those lengths on
 * the track. The total comes from the closing command, or from the outer tuplet's next slot when
 * the block is nested. In the nested case the outer split and index are pushed, and they are
 * restored afterwards.
 */
using System;

namespace ElveLio.MML.Commands
{
	/// <summary>
	/// A tuplet block: its whole note value is split evenly over the notes counted inside it.
	/// </summary>
	internal class TupletStart : Block
	{
		internal override BlockType Type { get { return BlockType.Tuplet; } }

		internal override bool Pass2Compile(Pass2TrackData track)
		{
			var data = track.TupletDataForAnalysis;
			// Analysis state is reset with the current note value and timebase before the children
			// add to NoteCount.
			data.Initialize(track.NoteValue, track.Global.TimeBase);

			foreach (Command c in Child)
			{
				c.Pass2AccumulateTupletData(data);
			}
			// ブロック開始、終端子以外の命令を検索、見つからなかったらコンパイル停止
			if (Child.Count == 0)
			{
				throw new MMLException(this, "連符が閉じられてません。");
			}
			// Only the last child is checked as the closing command.
			var end = Child[Child.Count - 1] as ITupletEnd;   // とりあえず末尾を終端子とする
			if (end == null)
			{
				throw new MMLException(this, "連符が閉じられてません。");
			}

			// 含まれる音符数が0の場合、コンパイル停止
			if (data.NoteCount == 0)
			{
				throw new MMLException(this, "連符内に音符がありません。");
			}


			// 全体の音価計算
			int notevalue;
			// When nested, this tuplet takes the outer tuplet's next slot as its total. The outer
			// index is advanced before it is pushed, so the outer tuplet resumes at its following
			// note.
			if (track.IsTuplet)
			{
				// HACK: 外部ブロックで施されてる連符は、terminaterを連符の外で検索して値を取得できないので、 
				//       外部の音価/命令から split index を使って直接値を出す
				//       ※ ただし、全体の音数を揃える de-virision はブロックの外では補正しない
				notevalue = track.DividedNoteValue[track.TupletNoteIndex++];

				// HACK: 現在のステートを切り替える関係でスタックしなければならない
				TupletDataForStacking td = new TupletDataForStacking(track.DividedNoteValue, track.TupletNoteIndex);
				track.TupletStack.Push(td);
			}
			else
			{
				notevalue = end.GetNoteValue(track.NoteValue, track.Global.TimeBase);    // 音価取得は連符ブロック単位のステートを使用する
			}

			// 連符ごとの音価確定
			int[] divided_notevalues = new int[data.NoteCount];
			// The remainder is spread one tick at a time from the front. For example, a total of
			// 100 over 3 notes gives 33 each, and the 1 left over makes the lengths 34, 33 and 33.
			int divided_notevalue = notevalue / data.NoteCount;
			for (int i = 0; i < divided_notevalues.Length; i++)
			{
				divided_notevalues[i] = divided_notevalue;
			}
			for (int i = 0; i < notevalue - divided_notevalue * data.NoteCount; i++)
			{
				divided_notevalues[i]++;
			}

			track.IsTuplet = true;
			track.DividedNoteValue = divided_notevalues;
			track.TupletNoteIndex = 0;
			base.Pass2Compile(track);

			// 状態を戻す
			if (track.TupletStack.Count > 0)
			{
				TupletDataForStacking td = track.TupletStack.Pop();
				track.DividedNoteValue = td.DividedNoteValue;
				track.TupletNoteIndex = td.TupletNoteIndex;
			}
			else
			{
				track.IsTuplet = false;
			}
			return false;
		}
		internal override bool Pass2AccumulateTupletData(TupletDataForAnalysis data)
		{
			// A nested tuplet counts as a single note of the enclosing tuplet.
			data.NoteCount++;
			return false;
		}
	}

	internal class InlineBlockEnd : BlockEnd, ITupletEnd
	{
		protected override bool IsMatchBlockMode(StructureData sd)
		{
			return sd.Parent.Type == BlockType.Tuplet;
		}
		internal override void Parse(MMLBase mml)
		{
			_noteValues = mml.GetNoteValue(false);
		}

		public int GetNoteValue(int notevalue, int timebase)
		{
			return CalcNoteValue(notevalue, timebase);
		}
	}
}

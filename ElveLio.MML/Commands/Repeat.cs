/*
 * Implements repeat blocks: RepeatStart compiles its children a set number of times, RepeatExit
 * marks the final pass, and RepeatEnd closes the block. A stack of flags tells RepeatExit whether
 * the innermost repeat is on its last pass, so each nested repeat sees its own flag.
 */
using System;

namespace ElveLio.MML.Commands
{
	internal class RepeatStart : Block
	{
		private int _value;
		internal override BlockType Type { get { return BlockType.Repeat; } }

		internal override void Parse(MMLBase mml)
		{
			mml.SkipWhiteSpace();
			// The count may be 1 to 1000, and it defaults to 2 when no number is given.
			var value = mml.GetIntRange(1, 1000);
			if (!value.HasValue)
			{
				_value = 2;
			}
			else
			{
				_value = value.Value;
			}
		}

		internal override bool Pass2Compile(Pass2TrackData track)
		{
			track.RepeatIsFinal.Push(false);
			for (int i = 0; i < _value; i++)
			{
				// The top flag becomes true just before the last pass. For example, a count of 3
				// gives false, false, true.
				if (i == _value - 1)
				{
					track.RepeatIsFinal.Pop();
					track.RepeatIsFinal.Push(true);
				}
				base.Pass2Compile(track);
			}
			track.RepeatIsFinal.Pop();
			return false;
		}

		internal override bool Pass2AccumulateTupletData(TupletDataForAnalysis data)
		{
			data.RepeatIsFinal.Push(false);
			for (int i = 0; i < _value; i++)
			{
				if (i == _value - 1)
				{
					data.RepeatIsFinal.Pop();
					data.RepeatIsFinal.Push(true);
				}
				foreach (Command c in Child)
				{
					// A child that returns true, such as RepeatExit on the final pass, ends that
					// pass early.
					if (c.Pass2AccumulateTupletData(data))
					{
						break;
					}
				}
			}
			data.RepeatIsFinal.Pop();
			return false;
		}
	}

	internal class RepeatExit : Command
	{
		internal override void Pass2Deploy(StructureData sd)
		{
			if (sd.Parent.Type != BlockType.Repeat)
			{
				throw new MMLException(this, "リピートブロック直下ではありません。");
			}
			base.Pass2Deploy(sd);
		}

		internal override bool Pass2Compile(Pass2TrackData track)
		{
			return track.RepeatIsFinal.Peek();
		}

		internal override bool Pass2AccumulateTupletData(TupletDataForAnalysis data)
		{
			return data.RepeatIsFinal.Peek();
		}
	}

	internal class RepeatEnd : BlockEnd
	{
		protected override bool IsMatchBlockMode(StructureData sd)
		{
			return sd.Parent.Type == BlockType.Repeat;
		}
	}
}

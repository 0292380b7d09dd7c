/*
 * Builds a block tree during the deploy pass, and walks it during the compile pass. A Block adds
 * itself or a copy under the current parent, pushes that parent on sd.Parents and becomes the new
 * parent. A BlockEnd adds itself and pops back one level. On compile, a Block gives each child of
 * this track its tick and octave once, then runs the child's compile step and stops early when the
 * child returns true.
 */
using ElveLio.MusicData;
using System.Collections.Generic;
using ElveLio.MML.Commands;
using System;
namespace ElveLio.MML
{
	/// <summary>
	/// {} で囲まれたブロック
	/// </summary>
	class Block: Command
	{
		internal List<Command> Child;

		internal virtual BlockType Type
		{
			get { return BlockType.None; }
		}

		/// <summary>
		/// Commands のリストを生成します
		/// </summary>
		internal void Initialize()
		{
			Child = new List<Command>();
		}
		internal override void Pass2Deploy(StructureData sd)
		{
			// パーサー AST 化

			// ブロック階層が 16 を超えたら我慢ならんね
			if (sd.Parents.Count == 16)
			{
				// The stack holds all enclosing parents, so sixteen entries mean this block would
				// sit seventeen deep.
				throw new MMLException(this, "ブロックのネストが深すぎます。");
			}

			Block sub;
			if (sd.TrackId == ProcessTrack)
			{
				sub = this;
			}
			else
			{
				// A block owned by another track is shallow-copied, so Initialize gives the copy
				// its own Child list and leaves the original's list alone.
				sub = this.MemberwiseClone() as Block;
			}

			// このブロックを子に登録
			sd.Parent.Child.Add(sub);
			// ブロック内要素のリストを生成
			sub.Initialize();

			// 親スタックに今のままの親を登録
			sd.Parents.Push(sd.Parent);
			// このブロックコマンドを親に設定
			sd.Parent = sub;
		}
		internal override bool Pass2Compile(Pass2TrackData track)
		{
			track.BlockNest++;

			foreach (var cmd in Child)
			{
				if (!cmd.IsSetInfo && cmd.ProcessTrack == track.TrackId)
				{
					cmd.Info.Tick = track.Tick;
					cmd.Info.Octave = track.Octave + track.OctaveOnce;
					cmd.IsSetInfo = true;
				}
				if (cmd.Pass2Compile(track))
				{
					break;
				}
			}

			track.BlockNest--;
			return false;
		}
	}
	abstract class BlockEnd: Command
	{
		/// <summary>
		/// ブロックの入れ子が正しいかどうか
		/// </summary>
		protected virtual bool IsMatchBlockMode(StructureData sd)
		{
			// The base end marker only closes plain blocks; subclasses override this for other
			// block types.
			return sd.Parent.Type == BlockType.None;
		}

		internal override void Pass2Deploy(StructureData sd)
		{
			if (sd.Parents.Count == 0)
			{
				throw new MMLException(this, "ブロックの始点がありません。");
			}
			if (!IsMatchBlockMode(sd))
			{
				throw new MMLException(this, "違う種類のブロックと交差しています。");
			}

			// このブロックを子に登録
			sd.Parent.Child.Add(this);

			// 親を一世代遡る
			sd.Parent = sd.Parents.Pop();
		}
	}
}

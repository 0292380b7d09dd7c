/*
 * Track header commands that decide which tracks the following commands go to, and in which mode.
 * H_Track and its special and rhythm variants read an explicit track list. H_Default and
 * H_SubTrack reuse the last main track list. Every header sets mml.LineMode, mml.Tracks and
 * mml.InfoTrack, and SP tone lines also get a fresh SPNotes list. H_SubTrack and H_SubTrackEnd
 * open and close a block whose compile backs up and restores the track state.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElveLio.MML.Commands
{
    abstract class MainTrack : Command
    {
        /// <summary>
        /// Reads a comma-separated track list starting from an already-parsed first number, then
        /// requires ':'. For example, "1, 3, 5:" with first = 1 adds 1, then 3, then 5, giving
        /// Tracks [1,3,5] and InfoTrack 1. The list is the shared mml.Tmp.ListInt, so it is cleared
        /// first and copied out with ToArray.
        /// </summary>
        protected void ParseTracks(MMLBase mml, int first, LineModeB mode)
        {
            var ts = mml.Tmp.ListInt;
            ts.Clear();

            var t = first;
            while (true)
            {
                ts.Add(t);
                mml.SkipWhiteSpace();
                if (!mml.IsChar(','))
                    break;
                mml.SkipWhiteSpace();
                t = mml.GetIntNotNull();
            }
            if (!mml.IsChar(':'))
                throw new MMLException(": が必要です。");
            mml.LineMode = new LineMode(LineModeA.MainTrack, mode);
            mml.InfoTrack = first;
            mml.Tracks = ts.ToArray();
        }

        /// <summary>
        /// Points the bookmark at the end of the current parent's children before the base handling
        /// runs.
        /// </summary>
        internal override void Pass2Deploy(StructureData sd)
        {
            sd.BookMark.Block = sd.Parent.Child;
            sd.BookMark.Index = sd.Parent.Child.Count;
            base.Pass2Deploy(sd);
        }
    }

    class H_Default : MainTrack
    {
        internal override void Parse(MMLBase mml)
        {
            // Requires an earlier main track header, because its mode and track list are reused.
            if (mml.LastTrackMode == LineModeB.None)
                throw new MMLException("メインとなるトラックがありません。");
            mml.LineMode = new LineMode(LineModeA.MainTrack, mml.LastTrackMode);
            mml.Tracks = mml.LastTracks;
            // The first track of the reused list becomes the info track.
            mml.InfoTrack = mml.Tracks[0];
            if (mml.LineMode.IsSPToneTrack())
                mml.SPNotes = new List<ISPNote>();
        }
    }

    class H_Track : MainTrack
    {
        internal override void Parse(MMLBase mml)
        {
            mml.SkipWhiteSpace();
            var first = mml.GetInt();
            // A header with no number selects the system line (MMLTracks.System, InfoTrack -1,
            // LineModeB.System) instead of a track list.
            if (first == null)
            {
                mml.SkipWhiteSpace();
                if (!mml.IsChar(':'))
                    throw new MMLException(": が必要です。");
                mml.Tracks = MMLTracks.System;
                mml.InfoTrack = -1;
                mml.LineMode = new LineMode(LineModeA.MainTrack, LineModeB.System);
            }
            else
                ParseTracks(mml, first.Value, LineModeB.Tone);
        }
    }

    class H_SpecialTrack : MainTrack
    {
        internal override void Parse(MMLBase mml)
        {
            mml.SkipWhiteSpace();
            var t = mml.GetIntNotNull();
            ParseTracks(mml, t, LineModeB.SPTone);
            // Assigned only after ParseTracks returns, so a failed header leaves the previous
            // SPNotes list in place.
            mml.SPNotes = new List<ISPNote>();
        }
    }

    class H_RhythmTrack : MainTrack
    {
        internal override void Parse(MMLBase mml)
        {
            mml.SkipWhiteSpace();
            var t = mml.GetIntNotNull();
            ParseTracks(mml, t, LineModeB.Rhythm);
        }
    }

    class H_SubTrack : Block
    {
        internal override BlockType Type => BlockType.SubTrack;

        internal override void Parse(MMLBase mml)
        {
            if (mml.LastTrackMode == LineModeB.None)
                throw new MMLException("メインとなるトラックがありません。");
            if (!mml.IsChar(':'))
                throw new MMLException(": が必要です。");
            mml.LineMode = new LineMode(LineModeA.SubTrack, mml.LastTrackMode);
            mml.Tracks = mml.LastTracks;
            mml.InfoTrack = mml.Tracks[0];
            if (mml.LineMode.IsSPToneTrack())
                mml.SPNotes = new List<ISPNote>();
        }

        /// <summary>
        /// Throws when 16 parents are already stacked. Only when sd.TrackId equals ProcessTrack is
        /// this instance inserted at the bookmark; otherwise a shallow MemberwiseClone copy is
        /// inserted. The current parent is then pushed, and the inserted block becomes the parent.
        /// </summary>
        internal override void Pass2Deploy(StructureData sd)
        {
            if (sd.Parents.Count == 16)
                throw new MMLException(this, "ブロックのネストが深すぎます。");
                
            Block append;
            if (sd.TrackId == ProcessTrack)
                append = this;
            else
                append = MemberwiseClone() as Block;
            var bookmark = sd.BookMark;
            bookmark.Block.Insert(bookmark.Index, append);
            append.Initialize();

            sd.Parents.Push(sd.Parent);
            sd.Parent = append;
        }

        internal override bool Pass2Compile(Pass2TrackData track)
        {
            // Backup here pairs with the Restore call in H_SubTrackEnd, so the two must stay
            // balanced.
            track.Backup();
            return base.Pass2Compile(track);
        }

        internal override bool Pass2AccumulateTupletData(TupletDataForAnalysis data)
        {
            // Sub tracks are rejected inside a tuplet.
            throw new MMLException(this, "連符内にサブトラックは指定できません。");
        }
    }

    class H_SubTrackEnd : BlockEnd
    {
        protected override bool IsMatchBlockMode(StructureData sd)
        {
            // Closes only a block whose parent is a SubTrack.
            return sd.Parent.Type == BlockType.SubTrack;
        }

        internal override bool Pass2Compile(Pass2TrackData track)
        {
            track.Restore();
            return false;
        }
    }
}

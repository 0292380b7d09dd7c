/*
 * Holds the mutable state of one track while pass 2 walks its commands: the current tick, note
 * length, octave, key shift, gate time, velocity, tuplet and repeat stacks, and the last note
 * written. Track.Pass2Compile creates a fresh instance per compile with its defaults and links it
 * to the Pass2GlobalData shared by every track. Backup pushes a snapshot of part of this state
 * onto a private stack and Restore pops it, so calls must nest in last-in, first-out order. The
 * rhythm note table is allocated only when first read.
 */
using System.Collections.Generic;
using System.Linq;
using ElveLio.MusicData;

namespace ElveLio.MML
{
    /// <summary>
    /// Running state of one track during pass 2 compilation.
    /// </summary>
    class Pass2TrackData
    {
        private int[] _rhythmNotes;

        internal Pass2GlobalData Global { get; set; }
        internal int TrackId { get; set; }
        internal ValvitiaTrack Valvitia { get; set; }
        internal int EventId { get; set; }
        internal int BlockNest { get; set; }
        internal int MacroNest { get; set; }
        internal long Tick { get; set; }
        /// <summary>
        /// Applies AdditionTick but clamps to 0. The second value is how far the clamped tick lies
        /// before Tick: Tick 10 and AdditionTick -30 give (0, 10).
        /// </summary>
        internal (long Tick, int Adjust) GetAdjustedTick()
        {
            long adjTick = Tick + AdditionTick;
            if (adjTick < 0)
            {
                adjTick = 0;
            }
            // Without clamping the second value is just -AdditionTick. With Tick 100, AdditionTick
            // -30 gives (70, 30), and AdditionTick 20 gives (120, -20). Only a clamp makes it
            // differ, and then it equals Tick.
            return (adjTick, (int)(Tick - adjTick));
        }
        internal int NoteValue { get; set; }
        internal int AdditionTick { get; set; }
        internal int Octave { get; set; }
        internal int OctaveOnce { get; set; }
        internal int KeyShift { get; set; }
        internal int PitchBendRange { get; set; }
        internal TrackRehearsalMarkList RehearsalMarks { get; set; }
        /// <summary>
        /// Created on first read, one entry per rhythm symbol, each starting at note 60.
        /// </summary>
        public int[] RhythmNotes
        {
            get
            {
                if (this._rhythmNotes == null)
                {
                    // Sized from the rhythm symbol table, so any index valid there is valid here.
                    // The array is kept once built, so values written into it last for the rest of
                    // this instance's compile.
                    int count = MMLSymbols.Rhythm.RhythmNotes.Length;
                    this._rhythmNotes = Enumerable.Repeat(60, count).ToArray();
                }
                return this._rhythmNotes;
            }
        }
        internal bool IsSetPort { get; set; }
        internal bool IsSetChannel { get; set; }
        internal bool IsSetTimeBase { get; set; }
        internal IRepeatNote LastNoteCommand { get; set; }
        internal ElveLio.MusicData.Note LastNote { get; set; }
        internal int LastDelta { get; set; }
        internal int LastNoteEventIndex { get; set; }
        internal int[] DividedNoteValue { get; set; }
        internal int TupletNoteIndex { get; set; }
        internal bool IsTuplet { get; set; }
        internal int SPValue { get; set; }

        /// <summary>
        /// Each instance starts with its own gate time and velocity objects. A restore can replace
        /// them with other objects, so a reference taken before a restore may no longer be the
        /// track's current one.
        /// </summary>
        internal TrackGateTime GateTime { get; set; } = new TrackGateTime();
        internal TrackVelocity Velocity { get; set; } = new TrackVelocity();
        /// <summary>
        /// Neither this stack nor TupletStack is part of BackupData, so Restore does not unwind
        /// them.
        /// </summary>
        internal Stack<bool> RepeatIsFinal { get; } = new Stack<bool>();
        internal TupletDataForAnalysis TupletDataForAnalysis { get; set; } = new TupletDataForAnalysis();
        internal Stack<TupletDataForStacking> TupletStack { get; set; } = new Stack<TupletDataForStacking>();

        /// <summary>
        /// Snapshot of the state that Restore puts back; the rest of the track state is left as it
        /// is.
        /// </summary>
        internal struct BackupData
        {
            internal long Tick;
            internal int NoteValue;
            internal TrackGateTime GateTime;
            internal int AdditionTick;
            internal TrackVelocity Velocity;
            internal int Octave;
            internal int OctaveOnce;
            internal int KeyShift;
            internal IRepeatNote LastNoteCommand;
            internal ElveLio.MusicData.Note LastNote;
            internal int LastDelta;
            internal int LastNoteEventIndex;
            internal int SPValue;
            internal BackupData(Pass2TrackData data)
            {
                Tick = data.Tick;
                NoteValue = data.NoteValue;
                // Cloned so changes made after the backup do not alter the saved values.
                GateTime = data.GateTime.Clone() as TrackGateTime;
                AdditionTick = data.AdditionTick;
                Velocity = data.Velocity.Clone() as TrackVelocity;
                Octave = data.Octave;
                OctaveOnce = data.OctaveOnce;
                KeyShift = data.KeyShift;
                LastNoteCommand = data.LastNoteCommand;
                LastNote = data.LastNote;
                LastDelta = data.LastDelta;
                LastNoteEventIndex = data.LastNoteEventIndex;
                SPValue = data.SPValue;
            }
            internal void RestoreTo(Pass2TrackData data)
            {
                data.Tick = Tick;
                data.NoteValue = NoteValue;
                // The clone made at backup time is handed over directly. Pop has already removed
                // the snapshot, so no other holder keeps a reference to it.
                data.GateTime = GateTime;
                data.AdditionTick = AdditionTick;
                data.Velocity = Velocity;
                data.Octave = Octave;
                data.OctaveOnce = OctaveOnce;
                data.KeyShift = KeyShift;
                data.LastNoteCommand = LastNoteCommand;
                data.LastNote = LastNote;
                data.LastDelta = LastDelta;
                data.LastNoteEventIndex = LastNoteEventIndex;
                data.SPValue = SPValue;
            }
        }
        /// <summary>
        /// A stack lets Backup and Restore pairs nest. For example, Backup A, then Backup B, then
        /// Restore returns B's state, and a second Restore returns A's.
        /// </summary>
        private readonly Stack<BackupData> _backup = new Stack<BackupData>();

        /// <summary>
        /// Backup and Restore must be paired; Restore on an empty stack throws.
        /// </summary>
        internal void Backup()
        {
            _backup.Push(new BackupData(this));
        }

        internal void Restore()
        {
            // Popping before restoring means each snapshot is used once. Fields left out of
            // BackupData keep whatever values they had at the moment of the call.
            _backup.Pop().RestoreTo(this);
        }
    }
}

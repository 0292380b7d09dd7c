/*
 * A single merged track: it holds the commands gathered from all units, a root Block, the
 * structure state and the output ValvitiaTrack. Pass2Deploy feeds each command into the structure
 * state, whose parent starts at the root block. Pass2Compile then compiles the root block with
 * fresh per-track defaults and appends an end event. In both methods the first MMLException stops
 * that track, and its error is added to the shared list under a lock.
 */
using System.Collections.Generic;
using ElveLio.MusicData;

namespace ElveLio.MML
{
    class Track
    {
        internal int Id { get; }
        internal List<Command> Commands { get; } = new List<Command>();
        internal ValvitiaTrack ValvitiaTrack { get; } = new ValvitiaTrack();

        private readonly Block _root = new Block();

        internal StructureData Structure { get; } = new StructureData();

        internal Track(int id)
        {
            this.Id = id;
            this._root.Initialize();
            this.Structure.Parent = this._root;
            this.Structure.TrackId = id;
            this.ValvitiaTrack.Id = id;
        }

        internal void Pass2Deploy(List<MMLError> errors)
        {
            try
            {
                // An exception from one command skips the remaining commands of this track.
                foreach (var c in this.Commands)
                {
                    c.Pass2Deploy(this.Structure);
                }
            }
            catch (MMLException e)
            {
                MMLError err = new MMLError(e.Command, e.Message);
                lock (errors)
                {
                    errors.Add(err);
                }
            }
        }

        internal void Pass2Compile(Pass2GlobalData global, List<MMLError> errors)
        {
            // A new data object is built on each compile. The default note length equals TimeBase
            // (a quarter note), octave 5, pitch bend range 2, and a rehearsal mark cursor over the
            // shared list.
            Pass2TrackData data = new Pass2TrackData
            {
                Global = global,
                TrackId = this.Id,
                Valvitia = this.ValvitiaTrack,
                NoteValue = global.TimeBase,
                Octave = 5,
                PitchBendRange = 2,
                LastNoteEventIndex = -1,
                SPValue = 5,
                RehearsalMarks = new TrackRehearsalMarkList(global.RehearsalMarks)
            };
            // Gate time and velocity both start at a fixed value of 100.
            data.GateTime.SetValue(100);
            data.Velocity.SetValue(100);
            // Replaces the analysis macro dictionary with the global one, so all tracks see the
            // same macros.
            data.TupletDataForAnalysis.Macros = global.Macros;

            try
            {
                this._root.Pass2Compile(data);
                // The end event is placed at the tick reached after the root has compiled.
                var end = ValvitiaEvent_End.Create(data.Tick, data.EventId + 1000000000);
                this.ValvitiaTrack.Add(ref end);
            }
            catch (MMLException e)
            {
                MMLError err = new MMLError(e.Command, e.Message);
                lock (errors)
                {
                    errors.Add(err);
                }
            }
        }
    }
}

/*
 * Drives compilation of a project in stages: CompilePass1 runs per unit, CompilePass2 merges all
 * units' commands into one TrackList keyed by track id, and CompileFinalize completes the
 * Sequence. Pass 2 registers symbols into a fresh Pass2GlobalData, deploys every track, then
 * compiles track -2 and track -1 before the rest. The stage reached is not stored;
 * GetCompileProgress derives it from the units' pass-1 flags, whether Sequence is null, the pass-2
 * error list and whether the Sequence is finalized. RequestPass2 clears Sequence so that pass 2
 * can run again. Queries such as StepToBarBeatTick read the global data left by the last pass 2.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using ElveLio.MusicData;
using CS = ElveLio.MML.CompileProgress;

namespace ElveLio.MML
{
    /// <summary>
    /// A project owns a tree of items whose Unit leaves are compiled in two passes into a
    /// ValvitiaSequence.
    /// </summary>
    public class Project
    {
        public static CreateDocument CreateDocument;

        /// <summary>
        /// The unit is added before ItemTree is assigned, because the setter takes the Units
        /// snapshot at that moment.
        /// </summary>
        public static Project CreateNewProject()
        {
            Project prj = new Project();
            IProjectItem root = ProjectItems.CreateRoot(prj);
            root.AddChild(ProjectItems.CreateUnit("unit1", null));

            prj.ItemTree = root;
            return prj;
        }

        public string FilePath { get; set; }
        public string Name
        {
            get
            {
                if (string.IsNullOrEmpty(FilePath))
                {
                    return "<New Project>";
                }
                return Path.GetFileNameWithoutExtension(FilePath);
            }
        }
        /// <summary>
        /// Prefers the SMF file name recorded during the last pass 2, then "NewFile" for an unsaved
        /// project, then the project file name.
        /// </summary>
        public string SMFName
        {
            get
            {
                if (_global != null && !string.IsNullOrEmpty(_global.SMFFileName))
                {
                    return _global.SMFFileName;
                }
                else if (string.IsNullOrEmpty(FilePath))
                {
                    return "NewFile";
                }
                else
                {
                    return Path.GetFileNameWithoutExtension(FilePath);
                }
            }
        }

        public Unit[] Units
        {
            get;
            private set;
        }
        public ValvitiaSequence Sequence
        {
            get;
            private set;
        }

        public List<MMLError> ErrorsPass2 { get; } = new List<MMLError>();

        public IEnumerable<MMLError> ErrorsPass1
        {
            get { return GetErrorsPass1(); }
        }

        public CompileProgress CompileProgress
        {
            get { return GetCompileProgress(); }
        }

        private RootItem _itemtree;
        private Pass2GlobalData _global;

        public IProjectItem ItemTree
        {
            get
            {
                return _itemtree;
            }
            set
            {
                // Units is recomputed only in this setter, so items added to the tree later are
                // not compiled until ItemTree is assigned again.
                if (value is RootItem == false)
                {
                    throw new Exception("RootItem以外をルートにはできません。");
                }
                _itemtree = value as RootItem;
                Units = ProjectItems.GetUnits(_itemtree);
            }
        }

        /// <summary>
        /// Depth-first pre-order search that returns the first Unit met, or null when the tree has
        /// none.
        /// </summary>
        public IProjectItem GetFirstUnit()
        {
            IProjectItem scan(IProjectItem parent)
            {
                foreach (IProjectItem c in parent.GetChildren())
                {
                    if (c is Unit)
                    {
                        return c;
                    }

                    IProjectItem u = scan(c);
                    if (u != null)
                    {
                        return u;
                    }
                }
                return null;
            }

            return scan(_itemtree);
        }

        public Unit FindUnitByName(string name)
        {
            // Searches inside each FolderItem before comparing that folder's own name. A matching
            // item that is not a Unit, such as a folder, is still returned, and the final cast
            // then turns it into null.
            IProjectItem scan(IProjectItem parent)
            {
                IProjectItem unit = null;
                foreach (IProjectItem c in parent.GetChildren())
                {
                    if (c is FolderItem)
                    {
                        unit = scan(c);
                        if (unit != null)
                        {
                            return unit;
                        }
                    }
                    if (c.Name == name)
                    {
                        return c;
                    }
                }
                return null;
            }
            return scan(_itemtree) as Unit;
        }

        public void CompilePass1(bool multi)
        {
            if (Units == null)
            {
                return;
            }
            // Units that already completed pass 1 are skipped, so calling this again recompiles
            // only the units that are not yet complete.
            foreach (var i in Units)
            {
                if (!i.IsCompletePass1)
                {
                    i.CompilePass1(multi);
                }
            }
        }

        public void CompilePass2(bool multi)
        {
            if (this.CompileProgress < CS.Pass1Done)
            {
                return;
            }

            if (this.CompileProgress >= CS.Pass2Done)
            {
                return;
            }
            // Each run starts with a new error list, sequence and global data. Once Sequence is
            // non-null, CompileProgress no longer reports Pass1Done.
            this.ErrorsPass2.Clear();
            this.Sequence = new ValvitiaSequence();
            this._global = new Pass2GlobalData();
            TrackList tracks = new TrackList();
            // Units are processed in Units order: each registers its symbols into the shared
            // global data, and then its tracks' commands are appended to the merged track with the
            // same id. Commands are merged even when symbol registration threw.
            foreach (var unit in this.Units)
            {
                try
                {
                    unit.Pass2RegistSymbol(this._global);
                }
                catch (MMLException ex)
                {
                    this.ErrorsPass2.Add(new MMLError(ex.Command, ex.Message));
                }
                foreach (var track in unit.Tracks.GetTracks())
                {
                    tracks.GetTrack(track.Id).Commands.AddRange(track.Commands);
                }
            }
            // After each stage, any error stops pass 2. Pass2CheckErrors also marks the failing
            // commands in their documents.
            if (this.Pass2CheckErrors())
            {
                return;
            }

            this.Pass2a(multi, tracks);
            if (this.Pass2CheckErrors())
            {
                return;
            }

            // Track -2 is compiled alone and first, and the Solo and Mute lists are read only
            // after it. Tracks -2 and -3 are then removed, so they never reach the sequence.
            tracks.GetTrack(-2).Pass2Compile(this._global, this.ErrorsPass2);
            if (this.Pass2CheckErrors())
            {
                return;
            }
            tracks.DeleteTrack(-2);
            tracks.DeleteTrack(-3);

            // When Solo is non-empty, only track -1 and the soloed ids that exist are kept; ids
            // with no track are ignored. Mute is applied afterwards, so a track that is both
            // soloed and muted is dropped.
            if (this._global.Solo.Count > 0)
            {
                TrackList solotracks = new TrackList();
                solotracks[-1] = tracks[-1];
                foreach (int j in this._global.Solo)
                {
                    if (tracks.ContainsKey(j))
                    {
                        solotracks[j] = tracks[j];
                    }
                }
                tracks = solotracks;
            }
            if (this._global.Mute.Count > 0)
            {
                foreach (int k in this._global.Mute)
                {
                    tracks.DeleteTrack(k);
                }
            }

            // Every remaining track, including -1, is added to the Sequence before it is compiled.
            // The ValvitiaTrack objects are filled in by the compiles that follow.
            foreach (var track in tracks.GetTracks())
            {
                this.Sequence.AddTrack(track.ValvitiaTrack);
            }

            // Track -1 is compiled before the others and then removed from the list, so Pass2b
            // does not compile it a second time. Its ValvitiaTrack stays in the Sequence.
            tracks.GetTrack(-1).Pass2Compile(this._global, this.ErrorsPass2);
            if (this.Pass2CheckErrors())
            {
                return;
            }
            tracks.DeleteTrack(-1);

            this.Pass2b(multi, tracks, this._global);
            // The result is ignored: the timing settings below are copied even when the last stage
            // reported errors.
            this.Pass2CheckErrors();

            this.Sequence.TimeBase = this._global.TimeBase;
            this.Sequence.PlayFrom = this._global.PlayFrom;
            this.Sequence.PlayTo = this._global.PlayTo;
        }

        private void Pass2a(bool multi, TrackList tracks)
        {
            if (multi)
            {
                // Track.Pass2Deploy takes a lock on the shared error list before adding to it,
                // which lets tracks be deployed concurrently.
                Parallel.ForEach(tracks.GetTracks(), (Track track) =>
                  {
                      track.Pass2Deploy(this.ErrorsPass2);
                  });
            }
            else
            {
                foreach (var track in tracks.GetTracks())
                {
                    track.Pass2Deploy(this.ErrorsPass2);
                }
            }
        }

        private void Pass2b(bool multi, TrackList tracks, Pass2GlobalData global)
        {
            if (multi)
            {
                // Track.Pass2Compile also locks the error list, while all tracks read the same
                // global data.
                Parallel.ForEach(tracks.GetTracks(), (Track track) =>
                  {
                      track.Pass2Compile(global, this.ErrorsPass2);
                  });
            }
            else
            {
                foreach (var track in tracks.GetTracks())
                {
                    track.Pass2Compile(global, this.ErrorsPass2);
                }
            }
        }

        private bool Pass2CheckErrors()
        {
            if (this.ErrorsPass2.Count == 0)
            {
                return false;
            }

            // Each error's command is marked in the document of the unit it came from. Returns
            // true when there was at least one error.
            foreach (var err in this.ErrorsPass2)
            {
                Command c = err.Command;
                c.Info.Unit.Document.MarkError(c);
            }
            return true;
        }

        public void CompileFinalize(bool multi)
        {
            // Finalizing requires a pass 2 that completed without errors and has not been
            // finalized yet.
            if (this.CompileProgress != CS.Pass2Done)
            {
                return;
            }
            this.Sequence.FinalizeData(multi);
        }

        public void RequestPass2()
        {
            // With Sequence null, GetCompileProgress reports Pass1Done again when pass 1 is clean,
            // which lets CompilePass2 pass its guards.
            this.Sequence = null;
        }

        private CompileProgress GetCompileProgress()
        {
            if (this.Units == null)
            {
                return CS.Unprocessed;
            }
            bool all = true;
            bool has_error = false;
            // Every unit is inspected. If any unit has not completed pass 1, the result is
            // Unprocessed even when other units already have errors.
            foreach (var item in this.Units)
            {
                has_error |= item.IsErrorPass1;
                all &= item.IsCompletePass1;
            }
            if (all == false)
            {
                return CS.Unprocessed;
            }
            if (has_error)
            {
                return CS.Pass1Error;
            }
            if (this.Sequence == null)
            {
                return CS.Pass1Done;
            }
            if (this.ErrorsPass2.Count > 0)
            {
                return CS.Pass2Error;
            }
            if (this.Sequence.FinalizedTracks == null)
            {
                return CS.Pass2Done;
            }
            return CS.AllDone;
        }

        private IEnumerable<MMLError> GetErrorsPass1()
        {
            List<MMLError> errlist = new List<MMLError>();
            foreach (var i in this.Units)
            {
                if (i.IsErrorPass1)
                {
                    errlist.AddRange(i.ErrorsPass1);
                }
            }
            return errlist;
        }

        /// <summary>
        /// Reads _global, which is set only once CompilePass2 gets past its progress guards.
        /// </summary>
        public BarBeatTick StepToBarBeatTick(long step)
        {
            return this._global.StepToBarBeatTick(step);
        }

        public (bool, string) FindRehearsalMark(long step)
        {
            return this._global.FindRehearsalMark(step);
        }

        public ElveLio.MusicData.Note[] CollectNotes(long step)
        {
            return this.Sequence.CollectNotes(step);
        }
    }
}

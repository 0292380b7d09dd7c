/*
 * Routes the menu commands and editor events of the application through one static facade that
 * keeps the shared objects in a private container keyed by type. MainForm registers the panels,
 * player, converter and other services first. Initialize then loads settings, applies colors,
 * opens the configured output devices and starts a new project. Edits mark work for pass 1 or pass
 * 2 and trigger a real-time compile, while play and SMF export compile further stages and stop if
 * pass 1 or pass 2 errors exist. Dispose saves the window layout and settings, then disposes the
 * registered objects.
 */
using System;
using System.Collections.Generic;
using Sgry.Azuki.WinForms;
using ElveLio.MML;
using ElveLio.MusicData;
using ElveLio.Player;

namespace ElveLio
{
    public static class Commander
    {
        /// <summary>
        /// Lets other classes register shared objects. Registering a type a second time replaces
        /// the earlier instance, and disposes it if it is IDisposable.
        /// </summary>
        public static void RegisterObject<T>(T obj)
        {
            Container.Register<T>(obj);
        }

        /// <summary>
        /// Must run after MainForm's constructor has registered the panels, player and managers
        /// resolved here, and before any other command. Setting is registered only by LoadSetting,
        /// and the first Project only by CreateNewProject.
        /// </summary>
        public static void Initialize()
        {
            // LoadSetting must come first: it registers the Setting resolved on the next line and
            // restores the saved window rectangle and splitter distances.
            LoadSetting();

            var setting = Container.Resolve<Setting>();
            var profile = Container.Resolve<Profile>();

            profile.MML.SetDefault();
            profile.Color.SetDefault();

            Container.Resolve<PanelEditor>().SetAzukiColorScheme(profile.Color.AzukiColorScheme);
            Container.Resolve<PanelConsole>().SetAzukiColorScheme(profile.Color.AzukiColorScheme);

            var manager = Container.Resolve<DeviceManager>();
            var player = Container.Resolve<WinMMPlayer>();

            player.Initialize();
            // Ports are opened from the saved device names; OpenOptionForm repeats this when the
            // names change.
            player.Ports = manager.Open(setting.Device.Names);

            // The project is created last, so its first compile reads the loaded settings,
            // including the compile mode.
            CreateNewProject();
        }

        /// <summary>
        /// Runs from MainForm's FormClosed handler. The form and panels are still readable here, so
        /// their final position, size and splitter distances are copied into the settings before
        /// saving.
        /// </summary>
        public static void Dispose()
        {
            var form = Container.Resolve<MainForm>();
            var panel = Container.Resolve<MainSplitPanels>();
            var setting = Container.Resolve<Setting>();

            setting.Form.SetRect(form.Left, form.Top, form.Width, form.Height);
            setting.Form.SetSplit(panel.Distance1, panel.Distance2);

            // The settings folder may not exist yet; CreateDirectory does nothing if it already
            // exists.
            System.IO.Directory.CreateDirectory(Util.SettingFolder);
            setting.Save(Util.SettingPath);
            // After this the container is empty, so any later Resolve throws KeyNotFoundException.
            Container.Dispose();
        }

        ///<summary>新規プロジェクトを作成する</summary>
        public static void CreateNewProject()
        {
            SetNewProject(Project.CreateNewProject());
        }

        ///<summary>プロジェクトを開く</summary>
        public static void OpenProject()
        {
            string initDir = Util.DefaultPath;

            System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog()
            {
                InitialDirectory = initDir,
                Filter = "プロジェクトファイル(*.umml)|*.umml",
                Title = "ファイルを開く",
            };

            // Cancelling leaves the current project as it was.
            if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }

            // If loading throws, SetNewProject is never reached, so the current project stays
            // registered and the error goes to a message box and the console.
            try
            {
                SetNewProject(ProjectFile.Load(dialog.FileName));
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("Load中に例外が発生しました。");
                Container.Resolve<PanelConsole>().SetText(ex.Message + Environment.NewLine + ex.StackTrace);
            }
        }

        ///<summary>新規プロジェクトで上書き保存する</summary>
        public static void SaveNewProject()
        {
            // true forces the save dialog even when the project already has a file path.
            SaveProject(true);
        }

        ///<summary>プロジェクトを上書き保存する</summary>
        public static void SaveProject()
        {
            // false shows the dialog only when the project has no file path yet.
            SaveProject(false);
        }

        /// <summary>
        /// Compiles through every stage and writes the converter's bytes as a .mid file named after
        /// SMFName, in an SMF subfolder of the document folder. Nothing is written if the compile
        /// throws or if pass 1 or pass 2 reported errors.
        /// </summary>
        public static void SaveSMF()
        {
            // Compile returns true only when it caught an exception.
            if (Compile(CompileMode.SMF)) { return; }
            if (ViewErrors()) { return; }

            var proj = Container.Resolve<Project>();
            var converter = Container.Resolve<SMFConverter>();

            string folder = Util.DefaultPath + @"\SMF";
            System.IO.Directory.CreateDirectory(folder);
            // For example, SMFName "song" gives the path <Documents>\ElveLio\SMF\song.mid.
            string path = folder + @"\" + proj.SMFName + ".mid";

            // FileMode.Create overwrites an existing file of the same name.
            using (var stream = new System.IO.FileStream(path, System.IO.FileMode.Create, System.IO.FileAccess.Write))
            {
                stream.Write(converter.SMFBinary, 0, converter.SMFBinary.Length);
            }

            converter.Clear();
        }

        /// <summary>
        /// Only Unit items open a tab; any other item, or null, is ignored. The cast expects the
        /// item's document to be a UnitDocumentAzuki, the type MainForm installs as
        /// Project.CreateDocument.
        /// </summary>
        public static void OpenUnit(IProjectItem item)
        {
            if (item is Unit unit)
            {
                var panel = Container.Resolve<PanelEditor>();
                var doc = (item.Document as UnitDocumentAzuki).Document;
                panel.AddTabEditor(item.Name, doc);
            }
        }

        /// <summary>
        /// Closes the tabs of the unit names returned for the deleted item. It then treats the tree
        /// as changed, so the project re-reads it and requests pass 2.
        /// </summary>
        public static void DeleteProjectItem(IProjectItem item)
        {
            string[] names = ProjectItems.GetUnitNames(item);
            Container.Resolve<PanelEditor>().CloseTabs(names);

            ChangedProjectTree();
        }

        public static void RenameProjectItem(string oldname, string newname)
        {
            // Only the tab title changes here; ChangedProjectTree then re-reads the renamed tree
            // from the panel.
            Container.Resolve<PanelEditor>().RenameTab(oldname, newname);

            ChangedProjectTree();
        }

        ///<summary>演奏開始</summary>
        public static void PlayMusic()
        {
            // Playable mode runs pass 1, pass 2 and finalize as needed, but no SMF conversion. If
            // the compile threw, playback does not start.
            if (Compile(CompileMode.Playable)) { return; }

            var proj = Container.Resolve<Project>();
            var player = Container.Resolve<WinMMPlayer>();

            // Pass 1 or pass 2 errors are listed in the console and block playback.
            if (ViewErrors()) { return; }

            player.Play(proj.Sequence);
        }

        ///<summary>演奏中止</summary>
        public static void StopMusic()
        {
            Container.Resolve<WinMMPlayer>().Stop();
        }

        /// <summary>
        /// Marks the project panel dirty, copies the panel's tree into the project and requests
        /// pass 2, without compiling anything yet.
        /// </summary>
        public static void ChangedProjectTree()
        {
            var panel = Container.Resolve<PanelProject>();
            panel.IsDirty = true;

            var proj = Container.Resolve<Project>();
            proj.ItemTree = panel.GetProjectTree();
            proj.RequestPass2();
        }

        /// <summary>
        /// Runs with the name of a unit whose text changed. Only that unit loses its pass 1 result,
        /// pass 2 is requested, and a real-time compile reruns what is needed and updates the
        /// status bar.
        /// </summary>
        public static void ChangedText(string name)
        {
            Container.Resolve<PanelProject>().IsDirty = true;

            var proj = Container.Resolve<Project>();
            proj.FindUnitByName(name).IsCompletePass1 = false;
            proj.RequestPass2();

            Compile(CompileMode.RealTime);
        }

        /// <summary>
        /// Shows in the console what the command under the caret resolves to: its tick, any
        /// rehearsal mark, bar:beat:tick, octave and the notes collected at that tick. Exceptions
        /// are caught and reported so they do not escape the caret event.
        /// </summary>
        public static void MovedCaret(AzukiControl azuki)
        {
            try
            {
                var proj = Container.Resolve<Project>();
                // Caret info is shown only once progress has reached Pass2Done; before that nothing
                // is displayed.
                if (proj.CompileProgress < CompileProgress.Pass2Done) { return; }

                // コマンド情報を引っ張ってくる

                int cpos = azuki.CaretIndex;
                azuki.GetLineColumnIndexFromCharIndex(cpos, out int line, out int column);

                // The editor tab's tag holds the unit name used to find the unit.
                var tag = azuki.Tag as EditorPageTag;

                var cmd = proj.FindUnitByName(tag.Name).GetCommandByCaret(line, column);
                // With no command at the caret, the console keeps its previous text.
                if (cmd == null) { return; }

                // コンソールパネルに表示する

                var info = cmd.Info;
                var panel = Container.Resolve<PanelConsole>();

                // A rehearsal mark found with isMatch false is still shown, but in comment color
                // instead of symbol color.
                var (isMatch, name) = proj.FindRehearsalMark(info.Tick);
                var barbeat = proj.StepToBarBeatTick(info.Tick);
                var collectedNotes = proj.CollectNotes(info.Tick);

                HighlightTextBuilder sb = new HighlightTextBuilder();

                // The tick is right-aligned in five columns: 480 prints as "  480 ".
                sb.Append(string.Format("{0,5} ", info.Tick), HighlightColor.None);
                if (name != null)
                {
                    sb.Append("_" + name, isMatch ? HighlightColor.Symbol : HighlightColor.Comment);
                }
                sb.Append(" ", HighlightColor.None);
                // Bar and beat arrive zero-based and are shown one-based, while the tick is only
                // zero-padded. Bar 0, beat 2, tick 5 prints as "  1:3:005".
                sb.Append(string.Format("{0,3}", barbeat.Bar + 1), HighlightColor.None);
                sb.Append(":", HighlightColor.Symbol);
                sb.Append($"{barbeat.Beat + 1}", HighlightColor.None);
                sb.Append(":", HighlightColor.Symbol);
                sb.Append($"{barbeat.Tick:000}", HighlightColor.None);
                sb.Append(@"  ", HighlightColor.None);
                sb.Append(@"o", HighlightColor.NoteControl);
                sb.Append($"{info.Octave}", HighlightColor.Int);
                sb.AppendNewLine();

                // The name comes from the letter (0..6 into name_table), but the color from the pitch
                // class NoteNumber % 12 over twelve chromatic entries. For example, note number 61
                // always uses Note_Cs.
                string[] name_table = new string[]{"C", "D", "E", "F", "G", "A", "B"};
                var notes_table = new HighlightColor[]{
                    HighlightColor.Note_C, HighlightColor.Note_Cs,
                    HighlightColor.Note_D, HighlightColor.Note_Ds,
                    HighlightColor.Note_E,
                    HighlightColor.Note_F, HighlightColor.Note_Fs,
                    HighlightColor.Note_G, HighlightColor.Note_Gs,
                    HighlightColor.Note_A, HighlightColor.Note_As,
                    HighlightColor.Note_B,
                };
                // Each collected note prints its letter and signs in its pitch-class color, then
                // its octave and a space, all on the line below the tick line.
                foreach (var n in collectedNotes)
                {
                    var (letter, accidental, octave) = n.GetValues();
                    int pitchClass = n.NoteNumber % 12;
                    string letterName = name_table[letter];
                    // accidental becomes repeated signs: 2 gives "++", -1 gives "-", 0 gives nothing.
                    string signs = (accidental > 0) ? new string('+', accidental) : new string('-', Math.Abs(accidental));
                    sb.Append(letterName + signs, notes_table[pitchClass]);
                    sb.Append($"{octave} ", HighlightColor.None);
                }

                panel.SetText(sb);
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("情報収集中に例外が発生しました。");
                Container.Resolve<PanelConsole>().SetText(ex.Message + Environment.NewLine + ex.StackTrace);
            }
        }

        /// <summary>
        /// Fills the option form from the current settings; Cancel changes nothing. On OK it copies
        /// back the ports and compile mode, replaces each font only when the form returned one and
        /// raises that font's event. It then stops playback and reopens the ports from the new
        /// device names.
        /// </summary>
        public static void OpenOptionForm()
        {
            var profile = Container.Resolve<Profile>();
            var setting = Container.Resolve<Setting>();

            OptionData data = new OptionData()
            {
                Ports = setting.Device.Names,
                CompileMode = setting.CompileMode,
                Fonts = setting.Fonts,
            };

            var form = Container.Resolve<OptionForm>();
            form.SetData(data);
            if (form.ShowDialog() != System.Windows.Forms.DialogResult.OK) { return; }

            setting.Device.Names = form.Result.Ports;
            setting.CompileMode = form.Result.CompileMode;

            if (form.Result.Fonts.General != null)
            {
                setting.Fonts.General = form.Result.Fonts.General;
                OnSetFontGeneral?.Invoke(setting.Fonts.General);
            }
            if (form.Result.Fonts.Editor != null)
            {
                setting.Fonts.Editor = form.Result.Fonts.Editor;
                OnSetFontEditor?.Invoke(setting.Fonts.Editor);
            }
            if (form.Result.Fonts.Console != null)
            {
                setting.Fonts.Console = form.Result.Fonts.Console;
                OnSetFontConsole?.Invoke(setting.Fonts.Console);
            }

            // 演奏オブジェクトにも反映

            var manager = Container.Resolve<DeviceManager>();
            var player = Container.Resolve<WinMMPlayer>();

            player.Stop();
            player.Ports = manager.Open(setting.Device.Names);
        }

        public static string[] GetDeviceNameList()
        {
            return Container.Resolve<DeviceManager>().GetDeviceNameList();
        }

        public static void Test()
        {
            System.Windows.Forms.ColorDialog dialog = new System.Windows.Forms.ColorDialog();
            dialog.ShowDialog();
        }

        ///<summary>編集ドキュメントにプロジェクトをセットする</summary>
        private static void SetNewProject(Project proj)
        {
            // Replaces the previous Project in the container, disposing it if it is IDisposable,
            // so every later Resolve<Project> sees the new one.
            RegisterObject<Project>(proj);

            Container.Resolve<PanelProject>().SetProject(proj.ItemTree);
            Container.Resolve<PanelEditor>().Clear();

            // Opens a tab for the first unit; a null or non-Unit result opens none.
            OpenUnit(proj.GetFirstUnit());

            // An immediate real-time compile runs pass 1 and pass 2, so MovedCaret, which needs
            // Pass2Done, can show caret info once those passes succeed.
            Compile(CompileMode.RealTime);
        }

        /// <summary>
        /// Runs the compile stages that the project's progress still needs, up to the stage the
        /// mode asks for: RealTime stops after pass 2, Playable after finalize, and SMF goes on to
        /// SMF conversion. Each stage is timed and the times go to the status bar. It returns true
        /// only when an exception was caught and reported. Compile errors return false and are read
        /// later by ViewErrors.
        /// </summary>
        private static bool Compile(CompileMode mode)
        {
            // Error marks from the previous compile are cleared before any stage runs.
            UnitDocumentAzuki.UnMarkAll();

            try
            {
                // ElveLio.CompileMode is the setting's enum; the unqualified CompileMode here is
                // the private one below.
                bool multiThread = Container.Resolve<Setting>().CompileMode == ElveLio.CompileMode.MultiThread;
                var proj = Container.Resolve<Project>();
                var status = Container.Resolve<MainStatusBar>();

                string timePass1, timePass2, timeFinalize, timeSMF;
                var sw = new System.Diagnostics.Stopwatch();

                // Pass 1 runs only while progress is below Pass1Done, and pass 2 only at exactly
                // Pass1Done. If pass 1 leaves progress at Pass1Error, pass 2 is skipped.
                if (proj.CompileProgress < CompileProgress.Pass1Done)
                {
                    sw.Start();
                    proj.CompilePass1(multiThread);
                    sw.Stop();
                    timePass1 = Util.TicksToMilliseconds(sw.ElapsedTicks) + "ms";
                }
                else
                {
                    timePass1 = "skip";
                }

                if (proj.CompileProgress == CompileProgress.Pass1Done)
                {
                    // Restart resets the count, so each reported time covers only its own stage.
                    sw.Restart();
                    proj.CompilePass2(multiThread);
                    sw.Stop();
                    timePass2 = Util.TicksToMilliseconds(sw.ElapsedTicks) + "ms";
                }
                else
                {
                    timePass2 = "skip";
                }

                if (mode == CompileMode.RealTime)
                {
                    // For example, a text edit with pass 1 already done shows "pass1>skip
                    // pass2>1.250ms".
                    status.SetText("pass1>" + timePass1 + "  pass2>" + timePass2);
                    return false;
                }

                // Finalize runs only at Pass2Done and conversion only at AllDone; a skipped stage
                // shows as "skip".
                if (proj.CompileProgress == CompileProgress.Pass2Done)
                {
                    sw.Restart();
                    proj.CompileFinalize(multiThread);
                    sw.Stop();
                    timeFinalize = Util.TicksToMilliseconds(sw.ElapsedTicks) + "ms";
                }
                else
                {
                    timeFinalize = "skip";
                }

                if (mode == CompileMode.Playable)
                {
                    status.SetText("pass1>" + timePass1 + "  pass2>" + timePass2 + "  finalize>" + timeFinalize);
                    return false;
                }

                if (proj.CompileProgress == CompileProgress.AllDone)
                {
                    var converter = Container.Resolve<SMFConverter>();
                    sw.Restart();
                    converter.Convert(proj.Sequence, multiThread);
                    sw.Stop();
                    timeSMF = Util.TicksToMilliseconds(sw.ElapsedTicks) + "ms";
                }
                else
                {
                    timeSMF = "skip";
                }

                status.SetText("pass1>" + timePass1 + "  pass2>" + timePass2 + "  finalize>" + timeFinalize + "  tosmf>" + timeSMF);
                return false;
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("コンパイル中に例外が発生しました。");
                Container.Resolve<PanelConsole>().SetText(ex.Message + Environment.NewLine + ex.StackTrace);
                return true;
            }
        }

        /// <summary>
        /// Prints one console line per error and returns true when errors exist; with none it
        /// returns false and leaves the console untouched. Pass 1 errors are detected by the
        /// Pass1Error progress and pass 2 errors by a non-empty list. Pass 1 is checked first, so
        /// the two lists are never shown together.
        /// </summary>
        private static bool ViewErrors()
        {
            var console = Container.Resolve<PanelConsole>();

            void viewErrors(IEnumerable<MMLError> errors)
            {
                var sb = new System.Text.StringBuilder();
                foreach (var error in errors)
                {
                    var info = error.Command.Info;
                    sb.AppendLine(string.Format("{0}: {1}行 {2}列: {3}", info.Unit, info.Line + 1, info.Char + 1, error.Message));
                }
                console.SetText(sb.ToString());
            }

            var proj = Container.Resolve<Project>();

            if (proj.CompileProgress == CompileProgress.Pass1Error)
            {
                viewErrors(proj.ErrorsPass1);
                return true;
            }
            if (proj.ErrorsPass2.Count > 0)
            {
                viewErrors(proj.ErrorsPass2);
                return true;
            }
            return false;
        }

        /// <summary>
        /// The dialog appears when forced or when the project has never been saved. Cancelling
        /// returns before anything is written. A chosen path is stored on the project, and the
        /// panel shows the project's name. After the save, the panel's dirty flag is cleared.
        /// </summary>
        private static void SaveProject(bool dialog)
        {
            string initDir = Util.DefaultPath;
            var proj = Container.Resolve<Project>();
            var panel = Container.Resolve<PanelProject>();

            // Creates the document folder if needed, so the dialog can start in it.
            System.IO.Directory.CreateDirectory(initDir);

            if (dialog || string.IsNullOrEmpty(proj.FilePath))
            {
                System.Windows.Forms.SaveFileDialog saveDialog = new System.Windows.Forms.SaveFileDialog()
                {
                    InitialDirectory = initDir,
                    Filter = "プロジェクトファイル(*.umml)|*.umml",
                    Title = "ファイルに保存する",
                };

                if (saveDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                {
                    return;
                }

                proj.FilePath = saveDialog.FileName;
                panel.SetProjectName(proj.Name);
            }

            ProjectFile.Save(proj);
            panel.IsDirty = false;
        }

        /// <summary>
        /// Reads settings from the settings file, or builds defaults when there is none, then calls
        /// Fix and replaces unusable fonts. It raises the three font events and restores the window
        /// and splitter layout, registering Setting last.
        /// </summary>
        private static void LoadSetting()
        {
            // A missing font, one with no name, or one smaller than 7 points is replaced by a copy
            // of the given system font; a size of 6.5 falls back, while 7 is kept.
            SettingFont checkFont(SettingFont font, System.Drawing.Font def)
            {
                if (font == null || string.IsNullOrEmpty(font.Name) || font.Size < 7f)
                {
                    return new SettingFont(def);
                }
                return font;
            }

            string path = Util.SettingPath;
            Setting setting;

            if (System.IO.File.Exists(path))
            {
                setting = Setting.Load(path);
            }
            else
            {
                setting = new Setting();
                setting.Initialize();
            }
            setting.Fix();

            setting.Fonts.General = checkFont(setting.Fonts.General, System.Drawing.SystemFonts.MenuFont);
            // The handlers subscribed in the MainForm, MainMenu and MainStatusBar constructors
            // receive the fonts here; those constructors have run because Initialize is called
            // from the form's Load event.
            OnSetFontGeneral?.Invoke(setting.Fonts.General);
            setting.Fonts.Editor = checkFont(setting.Fonts.Editor, System.Drawing.SystemFonts.DefaultFont);
            OnSetFontEditor?.Invoke(setting.Fonts.Editor);
            setting.Fonts.Console = checkFont(setting.Fonts.Console, System.Drawing.SystemFonts.DefaultFont);
            OnSetFontConsole?.Invoke(setting.Fonts.Console);

            var form = Container.Resolve<MainForm>();
            var panel = Container.Resolve<MainSplitPanels>();

            form.Location = new System.Drawing.Point(setting.Form.Left, setting.Form.Top);
            form.Size = new System.Drawing.Size(setting.Form.Width, setting.Form.Height);
            panel.Distance1 = setting.Form.Split1;
            panel.Distance2 = setting.Form.Split2;

            Container.Register<Setting>(setting);
        }

        /// <summary>
        /// Raised with the new font when settings load and when the option form returns a font for
        /// that area.
        /// </summary>
        public static event FontSetter OnSetFontGeneral;
        public static event FontSetter OnSetFontEditor;
        public static event FontSetter OnSetFontConsole;

        /// <summary>
        /// One container per process, shared by every static method of Commander.
        /// </summary>
        private static ObjectContainer Container { get; } = new ObjectContainer();

        /// <summary>
        /// Maps a type's full name to one instance. Registering the same type again disposes the
        /// earlier instance if it is IDisposable. Dispose disposes every IDisposable entry and
        /// empties the map.
        /// </summary>
        private class ObjectContainer : IDisposable
        {
            private readonly Dictionary<string, object> _dic = new Dictionary<string, object>();

            public void Dispose()
            {
                foreach (object obj in _dic.Values)
                {
                    if (obj is IDisposable disposable)
                    {
                        disposable.Dispose();
                    }
                }
                _dic.Clear();
            }

            internal void Register<T>(T obj)
            {
                // The key comes from the type argument, not the object's runtime type, so an
                // object registered under a base type cannot be resolved under its derived type.
                string key = typeof(T).FullName;
                if (_dic.ContainsKey(key))
                {
                    if (_dic[key] is IDisposable disposable)
                    {
                        disposable.Dispose();
                    }
                }
                _dic[key] = obj;
            }

            internal T Resolve<T>()
            {
                return (T)_dic[typeof(T).FullName];
            }

            internal void Test()
            {
                foreach (string key in _dic.Keys)
                {
                    Console.WriteLine(key);
                }
            }
        }

        /// <summary>
        /// Ordered by how far Compile goes: RealTime up to pass 2, Playable up to finalize, SMF up
        /// to SMF conversion.
        /// </summary>
        private enum CompileMode
        {
            RealTime = 0,
            Playable = 1,
            SMF = 2,
        }

        public delegate void FontSetter(SettingFont font);
    }
}

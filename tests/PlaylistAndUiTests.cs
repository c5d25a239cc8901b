using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ICSharpCode.SharpZipLib.Zip;
using Newtonsoft.Json.Linq;
using PlayNow;
using Un4seen.Bass;
using Xunit;

namespace PlayNow.Tests
{
    public class PlaylistAndUiTests : IDisposable
    {
        readonly List<string> files = new List<string>(), dirs = new List<string>();
        MainForm form;

        // The window with BASS started (MI:132) and tracks id0, id1... with the given "uŭɭ" values in the playlist (MI:372).
        MainForm Open(params string[] volumes)
        {
            Bass.BASS_Free();
            form = App.Open();
            App.Call(form, "InitializeAudio", true);
            App.Call(form, "FillTrackTable", volumes.Select((v, i) => (JToken)new JObject { { "kť", "id" + i }, { "qŭɷͮѤ", "song" + i }, { "uŭɭ", v }, { "gŰ", "eq" + i } }).ToArray(), false);
            return form;
        }

        public void Dispose()
        {
            form?.Dispose();
            files.ForEach(File.Delete);
            dirs.ForEach(d => Directory.Delete(d, true));
        }

        T Get<T>(string name) => App.Get<T>(form, name);
        ToolStripMenuItem Item(string name) => App.Get<ToolStripMenuItem>(form, name);
        JToken Setting(string key) => form.GeneralSettings[key];
        void Key(Keys keys) => App.Call(form, "OnKeyDown", new KeyEventArgs(keys));
        void SearchKey(Keys keys) => App.Call(Get<TextBox>("searchBox"), "OnPreviewKeyDown", new PreviewKeyDownEventArgs(keys));
        string Selected(string column) => (string)App.Call(form, "ReadSelectedValue", column);
        int Rows => Get<DataGridView>("playlistGrid").Rows.Cast<DataGridViewRow>().Count(r => !r.IsNewRow);

        string TempDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            dirs.Add(dir);
            return dir;
        }

        // A MainForm without a window, for rules that read only the fields they are given.
        static MainForm Bare(JObject settings = null)
        {
            var bare = App.Bare();
            GC.SuppressFinalize(bare);
            bare.GeneralSettings = settings;
            return bare;
        }

        // Runs the action, closing each message box it shows; returns their titles.
        static List<string> Answering(Action action)
        {
            var titles = new List<string>();
            using (var timer = new Timer { Interval = 50 })
            {
                timer.Tick += (s, e) => { foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToArray()) { titles.Add(box.Text); box.Close(); } };
                timer.Start();
                action();
            }
            return titles;
        }

        // F4 shows the lyrics file named by the track id; F4 off with the text emptied hides it and deletes the file;
        // leaving the box starts the hide timer, entering stops it (countdown 10), ticks stop it below 5.
        [Fact]
        public void F4ShowsTheLyricsFileAndOffWithEmptyTextDeletesIt()
        {
            Open("50");
            string dir = TempDir(), old = Environment.CurrentDirectory;
            File.WriteAllText(Path.Combine(dir, "id0"), "la la");
            var box = Get<TextBox>("LyricsTextBox");
            try
            {
                Environment.CurrentDirectory = dir;
                Key(Keys.F4);
                Assert.True(Get<CheckBox>("loadLyricsCheck").Checked && box.Visible);
                Assert.Equal("la la", box.Text);
                box.Text = "";
                Key(Keys.F4);
                Assert.False(box.Visible);
                Assert.False(File.Exists(Path.Combine(dir, "id0")));
            }
            finally { Environment.CurrentDirectory = old; }
            var timer = Get<Timer>("hideTimer");
            App.Call(box, "OnMouseLeave", EventArgs.Empty);
            Assert.True(timer.Enabled);
            App.Call(box, "OnMouseEnter", EventArgs.Empty);
            Assert.False(timer.Enabled);
            App.Call(box, "OnMouseLeave", EventArgs.Empty);
            for (int i = 0; i < 5; i++) App.Call(form, "OnHideTimerTick", timer, EventArgs.Empty);
            Assert.True(timer.Enabled);
            Assert.Equal(5, Get<int>("hideCountdown"));
            App.Call(form, "OnHideTimerTick", timer, EventArgs.Empty);
            Assert.False(timer.Enabled);
            Assert.Equal(0, Get<int>("hideCountdown"));
        }

        // AddPageRecord adds a row for a playable .wav (title, path, peak, new id); refuses unplayable or missing files.
        [Fact]
        public void AddPageRecordAddsAPlayableWavAndRefusesOthers()
        {
            Open();
            string wav = App.Wav(0.3), text = Path.Combine(TempDir(), "x.wav");
            files.Add(wav);
            File.WriteAllText(text, "not audio");
            Assert.Equal(wav, form.AddPageRecord(wav, "song"));
            Assert.Null(form.AddPageRecord(text, null));
            Assert.Null(form.AddPageRecord(text + ".missing", null));
            Assert.Equal(1, Rows);
            Assert.Equal("song", Selected("qŭɷͮѤ"));
            Assert.Equal(wav, Selected("tŢɶͩ"));
            Assert.InRange(int.Parse(Selected("tŦɣͪ")), 32000, 32767);
            Assert.Equal(32, Selected("kť").Length);
        }

        // resetMenu chooses mode 2 ("iűɠͩѸ" = 2); Enter then imports a folder with the pattern DS("+") (files named "+" only);
        // ReportImportResults reports 1/1.
        [Fact]
        public void FolderImportTakesOnlyFilesNamedPlusAndReportsTheCount()
        {
            Open();
            string dir = TempDir(), wav = App.Wav(0.2);
            File.Copy(wav, Path.Combine(dir, "a.wav"));
            File.Move(wav, Path.Combine(dir, "+"));
            Item("resetMenu").PerformClick();
            Assert.Equal(2, (int)Setting("iűɠͩѸ"));
            Get<TextBox>("searchBox").Text = dir;
            Assert.Equal(new[] { "1/1" }, Answering(() => SearchKey(Keys.Enter)));
            Assert.Equal(1, Rows);
            Assert.Equal("+", Selected("qŭɷͮѤ"));
            Assert.False(Get<Form>("importForm").Visible);
            Assert.True(Get<Panel>("HeaderPanel").Visible);
        }

        // Delete asks first (msg 26) and stops at the message table (a hidden file): no row goes. With the table start-up
        // would load, the answered question deletes the selected row 0 from grid and playlist table and the others stay; its file,
        // whose path (cell 14) has a "ʼ", moves into the folder of that name plus "ʼ". It then stops in DeleteGroup, whose
        // "column1" finds the hidden column 0 (auto-named Column1, track arrays).
        [Fact]
        public void DeleteKeyAsksFirstThenDeletesTheSelectedRow()
        {
            Open("50", "70", "90");
            string dir = TempDir(), track = Path.Combine(dir, "songʼ.wav");
            File.WriteAllText(track, "");
            dirs.Add(dir + "ʼ");
            Get<DataGridView>("playlistGrid").Rows[0].Cells[14].Value = track;
            Assert.Throws<ArgumentNullException>(() => Key(Keys.Delete));
            Assert.Equal(3, Rows);
            App.Set(form, "messageTable", new[] { "^026", "Delete?", "title", "200" });
            Assert.Contains("DeleteGroup", Assert.Throws<InvalidCastException>(() => Answering(() => Key(Keys.Delete))).StackTrace);
            Assert.True(File.Exists(Path.Combine(dir + "ʼ", "songʼ.wav")));
            Assert.Equal(new[] { "id1", "id2" }, Get<DataGridView>("playlistGrid").Rows.Cast<DataGridViewRow>().Select(r => r.Cells["kť"].Value));
            Assert.Equal(new[] { "id1", "id2" }, Get<DataTable>("PlaylistTable").Rows.Cast<DataRow>().Select(r => r["kť"]));
        }

        // Edit mode fixes the window at the compact size with multi-select; Done restores it.
        [Fact]
        public void EditModeNarrowsTheWindowAndDoneRestoresIt()
        {
            Open("50", "70");
            var grid = Get<DataGridView>("playlistGrid");
            Size normal = form.Size;
            Item("EditModeMenuItem").PerformClick();
            Assert.True(Get<bool>("IsEditMode") && grid.MultiSelect && Item("DoneMenuItem").Available);
            Assert.Equal(new Size(368, 600), form.MaximumSize);
            Assert.False(Get<Panel>("PlaylistPanel").Visible);
            Assert.Equal(Color.Crimson, Get<Panel>("HeaderPanel").BackColor);
            Item("DoneMenuItem").PerformClick();
            Assert.False(Get<bool>("IsEditMode") || grid.MultiSelect);
            Assert.Equal(normal, form.MaximumSize);
            Assert.True(Get<Panel>("PlaylistPanel").Visible && grid[0, 0].Selected);
        }

        // Sorting rebuilds the playlist as a copy and clears the search; "[column2]" finds the hidden Column2 (track arrays): order stays.
        [Fact]
        public void SortRebuildsThePlaylistAsACopyAndClearsTheSearch()
        {
            Open("50", "70");
            var before = Get<DataTable>("PlaylistTable");
            Get<TextBox>("searchBox").Text = "x";
            Item("EditMenuItem").DropDownItems.Cast<ToolStripItem>().First(i => i.Text == "Artist DESC").PerformClick();
            var after = Get<DataTable>("PlaylistTable");
            Assert.NotSame(before, after);
            Assert.Equal(new[] { "id0", "id1" }, after.Rows.Cast<DataRow>().Select(r => (string)r["kť"]));
            Assert.Same(after, Get<DataView>("PlaylistView").Table);
            Assert.Equal("", Get<TextBox>("searchBox").Text);
        }

        // A new display style is stored and rewrites each row's first grid cell ("kť": the grid shows no track arrays).
        [Fact]
        public void DisplayStyleRewritesTheFirstCellOfEachRow()
        {
            Open("50", "70");
            form.GeneralSettings["playerFavouritesVisibility"] = 0;
            Item("DisplayStyleOne").PerformClick();
            Assert.True(Item("DisplayStyleOne").Checked);
            Assert.Equal("id0", Get<DataGridView>("playlistGrid").Rows[0].Cells[0].Value);
            Item("DisplayStyleTwo").PerformClick();
            Assert.Equal(new[] { false, true }, new[] { "DisplayStyleOne", "DisplayStyleTwo" }.Select(n => Item(n).Checked));
            Assert.Equal(1, (int)Setting("playerFavouritesVisibility"));
            Assert.Equal(new[] { "•eq0\uFEFF50", "•eq1\uFEFF70" }, Get<DataTable>("PlaylistTable").Rows.Cast<DataRow>().Select(r => (string)r["kť"]));
            ((JObject)form.GeneralSettings).Remove("playerFavouritesVisibility");
            Assert.Throws<NullReferenceException>(() => Item("DisplayStyleThree").PerformClick());
        }

        // A group goes once into both menus; the row tag goes to the hidden column "" and is lost; removing stops in DeleteGroup.
        [Fact]
        public void GroupsFillTheMenusAndFilterButRowTagsCannotBeStored()
        {
            Open("50");
            form.AddToGroup("g1");
            form.AddToGroup("g1");
            var groups = Item("GroupsMenu").DropDownItems;
            Assert.Equal(new[] { "g1" }, groups.Cast<ToolStripItem>().Select(i => i.Text));
            Assert.Equal(new[] { "g1" }, Item("AddToGroupMenu").DropDownItems.Cast<ToolStripItem>().Select(i => i.Text));
            Assert.Equal("id0", Selected("kť"));
            groups[0].PerformClick();
            Assert.Equal("\uFEFFg1\u007F", Get<TextBox>("searchBox").Text);
            Assert.Throws<InvalidCastException>(() => App.Call(form, "RemoveFromGroup", "g1"));
            Assert.Equal(1, groups.Count);
        }

        // Enter searches the hidden column 0 and stops; Shift+Enter filters column 5; a saved search comes back as a preset.
        [Fact]
        public void SearchFiltersAndSavedSearchComesBackFromThePresetsMenu()
        {
            Open("5*0", "70");
            var saved = new DataTable();
            saved.Columns.Add("p");
            App.Set(form, "SavedLists", saved);
            var search = Get<TextBox>("searchBox");
            Item("rememberMenu").PerformClick();
            Assert.Equal(1, (int)Setting("iűɠͩѸ"));
            search.Text = "7";
            Assert.Throws<EvaluateException>(() => SearchKey(Keys.Enter));
            Assert.Equal(2, Rows);
            SearchKey(Keys.Shift | Keys.Enter);
            Assert.Equal(1, Rows);
            Assert.Equal("id1", Selected("kť"));
            App.Call(form, "OnSaveListClick", null, EventArgs.Empty);
            Assert.Equal("7", saved.Rows[0]["p"]);
            search.Text = "";
            Item("PresetsMenu").DropDownItems[0].PerformClick();
            Assert.Equal("7", search.Text);
            search.Text = "5*0";
            SearchKey(Keys.Shift | Keys.Enter);
            Assert.Equal("id0", Selected("kť"));
            search.Text = "[live]";
            SearchKey(Keys.Shift | Keys.Enter);
            Assert.Equal(0, Rows);
        }

        // Share/tool items named Format(DS(""),..) = "" stop at the empty link list / Name.Split('_')[1], before Process.Start.
        [Fact]
        public void ShareAndToolItemsStopAtTheirHiddenNames()
        {
            Open("50");
            Assert.Throws<ArgumentOutOfRangeException>(() => App.Call(form, "OnShareClick", new ToolStripMenuItem("x") { Name = "" }, EventArgs.Empty));
            Assert.Throws<IndexOutOfRangeException>(() => App.Call(form, "OnGroupMenuClick", new ToolStripMenuItem("x") { Name = "" }, EventArgs.Empty));
            Assert.Empty(Get<List<string>>("LinkTemplates"));
        }

        // Presets and Reset stop at ParseHexColor(DS("")); ApplyColors (where they lead) stores hex and recolours.
        [Fact]
        public void PresetsStopAtTheHiddenColourAndApplyColorsStoresHex()
        {
            Open();
            var view = Item("viewMenuItem").DropDownItems; // designer order: [15] Reset, [16] preset A
            Assert.Throws<FormatException>(() => view[16].PerformClick());
            Assert.Throws<FormatException>(() => view[15].PerformClick());
            Assert.Null(Setting("`Ū"));
            Color dark = Color.FromArgb(30, 30, 30);
            App.Call(form, "ApplyColors", (object)new[] { dark, Color.FromArgb(40, 40, 40), Color.FromArgb(1, 171, 255), Color.White });
            Assert.Equal(new[] { "1E-1E-1E", "28-28-28", "01-AB-FF", "FF-FF-FF", "FF-FF-FF" }, new[] { "`Ū", "dų", "pŷɣ", "`Šɹ", "gšɺ̳" }.Select(k => (string)Setting(k)));
            Assert.Equal(dark.ToArgb(), form.BackColor.ToArgb());
            Assert.Equal(Color.FromArgb(0xd9, 0xd9, 0xd9).ToArgb(), Get<CheckBox>("SaveSettingsCheckBox").ForeColor.ToArgb());
        }

        // languages buttons set user_type 1/4/5; a userTypeMenu item reads the last char of its Name, stores it, asks (msg 33) and stops.
        [Fact]
        public void LanguagesButtonsAndUserTypeMenuSetTheUserType()
        {
            Open();
            foreach (var pick in new[] { Tuple.Create("buttonR", 4), Tuple.Create("buttonO", 5), Tuple.Create("buttonJ", 1) })
            {
                var dialog = new languages { Master = form };
                dialog.Show();
                App.Get<Button>(dialog, pick.Item1).PerformClick();
                Assert.Equal(pick.Item2, form.user_type);
                Assert.True(dialog.IsDisposed);
            }
            var items = Item("userTypeMenu").DropDownItems.Cast<ToolStripMenuItem>().ToArray();
            Assert.Throws<ArgumentNullException>(() => items[1].PerformClick());
            Assert.Equal(4, form.user_type);
            Assert.Equal(4, (int)Setting("qŰɧͳ"));
            Assert.Equal(new[] { false, true, false }, items.Select(i => i.Checked));
            items[1].PerformClick();
        }

        // ApplyProfile paints the window, then stops at the hidden profile path Format(TR(""),n) = "".
        [Fact]
        public void ApplyProfileStopsAtTheHiddenProfilePath()
        {
            Open();
            form.bkColor = Color.FromArgb(20, 20, 20);
            Assert.Throws<ArgumentException>(() => App.Call(form, "ApplyProfile", 4));
            Assert.Equal(form.bkColor, form.BackColor);
            Assert.Null(form.elems);
            Assert.Empty(Get<List<CheckBox>>("checkBoxes"));
        }

        // Ctrl+I builds the key-info window (resources) and stops at the hidden keys file; given lines it shows 3 columns,
        // a value that holds the separator whole.
        [Fact]
        public void CtrlIStopsAtTheHiddenKeysFileAndTheWindowShowsThreeColumns()
        {
            Open();
            Assert.Throws<ArgumentException>(() => Key(Keys.I | Keys.Control));
            using (var keys = Get<Form_ShowKeysInfo>("keysInfoForm"))
            {
                Assert.False(keys.Visible);
                Assert.Equal("", App.Get<Label>(keys, "label_ParamValue").Text);
                keys.lines = Enumerable.Range(0, 64).Select(i => i == 1 ? "solo" : "n" + i + "：v" + i).ToArray();
                keys.copyStr = "c";
                keys.Show();
                Assert.StartsWith("n0\rsolo\rn2\r", App.Get<Label>(keys, "label_ParamName").Text);
                Assert.StartsWith("v0\r\rv2\r", App.Get<Label>(keys, "label_ParamValue").Text);
                Assert.Equal("n62\rn63\r", App.Get<Label>(keys, "label_ParamName3").Text);
                Assert.Equal("v62\rv63\r", App.Get<Label>(keys, "label_ParamValue3").Text);
                Assert.Equal("c", App.Get<Button>(keys, "button_Copy").Text);
                Assert.Equal(new[] { "a\r", "b：c\r" }, (string[])App.Call(keys, "divThreeLines", new[] { "a：b：c" }, 0, 1));
            }
        }

        // ShowImportProgress opens Form_Import centred, clears the search, hides the header; its hidden texts are "".
        [Fact]
        public void ImportProgressWindowOpensCentred()
        {
            Open();
            form.TopMost = true;
            Get<TextBox>("searchBox").Text = "x";
            App.Call(form, "ShowImportProgress", 3, 0, true, null);
            using (var import = Get<Form_Import>("importForm"))
            {
                Assert.True(import.Visible);
                Assert.Equal(form.Left + form.Width / 2 - import.Width / 2, import.Left);
                Assert.Equal("", import.progress);
                Assert.Equal("", Get<TextBox>("searchBox").Text);
                Assert.False(Get<Panel>("HeaderPanel").Visible || form.TopMost);
            }
            Assert.Equal("", App.Call(form, "PickRandomProgressMessage"));
        }

        // Ctrl+R stores "AutoPlayOnSave" (start-up reads ""), optionItem the collapsed key "", checkUpdatesItem off "vŲɥ" = 0.
        [Fact]
        public void CtrlRAndOptionMenusStoreTheirSettings()
        {
            Open("50");
            Key(Keys.R | Keys.Control);
            Assert.True(Get<CheckBox>("SaveSettingsCheckBox").Checked);
            Assert.Equal(1, (int)Setting("AutoPlayOnSave"));
            Key(Keys.R | Keys.Control);
            Assert.Equal(0, (int)Setting("AutoPlayOnSave"));
            Item("optionItem").PerformClick();
            Assert.Equal(1, (int)Setting(""));
            Assert.Equal(-1, Get<int>("seekDirection"));
            Item("optionItem").PerformClick();
            Assert.Equal(0, (int)Setting(""));
            Assert.Equal(1, Get<int>("seekDirection"));
            Item("checkUpdatesItem").Checked = true;
            Item("checkUpdatesItem").PerformClick();
            Assert.Equal(0, (int)Setting("vŲɥ"));
        }

        // The always-on-top, resume, boss-key and auto-save items toggle what start-up loads for them and write it back in the
        // form it reads ("wŭɱ", the collapsed key "", the boss key as "flag,a,b"); the auto-save tick saves as SaveProject
        // does (stopping at the hidden column); Ctrl+T on and off gives the window its compact height back on selectionTimer's tick.
        [Fact]
        public void OptionItemsToggleWhatStartUpLoadsAndTheLayoutAndAutoSaveTimersRun()
        {
            Open("50");
            Item("topMostMenuItem").PerformClick();
            Assert.True(form.TopMost);
            Assert.Equal(1, (int)Setting("wŭɱ"));
            Item("topMostMenuItem").PerformClick();
            Assert.False(form.TopMost);
            Assert.Equal(0, (int)Setting("wŭɱ"));
            Item("repeatItem").PerformClick();
            Assert.True(Get<bool>("IsRepeatEnabled"));
            Assert.Equal(1, (int)Setting(""));
            Item("bossKeyMenuItem").PerformClick();
            Assert.True(Get<bool>("IsBossKeyEnabled"));
            Assert.Equal("1,0,0", (string)Setting(""));
            Item("autoSaveMenuItem").PerformClick();
            Assert.True(Get<bool>("autoSaveEnabled"));
            Assert.Equal(1, (int)Setting(""));
            var error = Assert.Throws<ArgumentException>(() => App.Call(Get<Timer>("autoSaveTimer"), "OnTick", EventArgs.Empty));
            Assert.Contains("SaveProject", error.StackTrace);
            Assert.Contains("SaveAllSettings", error.StackTrace);

            Key(Keys.T | Keys.Control);
            Assert.Equal(760, form.Height);
            Key(Keys.T | Keys.Control);
            var selection = Get<Timer>("selectionTimer");
            App.Call(selection, "OnTick", EventArgs.Empty);
            Assert.False(selection.Enabled);
            Assert.Equal(600, form.Height);
        }

        // Closing stops repeat, timers and player; SaveAllSettings stops at Columns.Remove(DS("")): the project stays.
        [Fact]
        public void ClosingStopsThePlayerAndTheSaveStopsAtTheHiddenColumn()
        {
            Open("50");
            string project = Path.Combine(TempDir(), "project");
            File.WriteAllText(project, "{}");
            App.Set(form, "currentFilePath", project);
            Get<CheckBox>("RepeatCheck").Checked = true;
            var error = Assert.Throws<ArgumentException>(() => App.Call(form, "OnMainFormClosing", form, new FormClosingEventArgs(CloseReason.UserClosing, false)));
            Assert.Contains("SaveAllSettings", error.StackTrace);
            Assert.False(Get<CheckBox>("RepeatCheck").Checked || Get<Timer>("refreshTimer").Enabled || Get<Timer>("autoSaveTimer").Enabled);
            Assert.Equal("{}", File.ReadAllText(project));
        }

        // WriteFileWithRetry never gets its hidden encoding: 31 tries 100 ms apart, then msg(36) stops; file untouched.
        [Fact]
        public void WriteFileWithRetryWritesNothing()
        {
            Open();
            string path = Path.Combine(TempDir(), "f");
            File.WriteAllText(path, "old");
            var watch = System.Diagnostics.Stopwatch.StartNew();
            Assert.Throws<ArgumentNullException>(() => App.Call(form, "WriteFileWithRetry", "new", path));
            Assert.InRange(watch.ElapsedMilliseconds, 3000, 10000);
            Assert.Equal("old", File.ReadAllText(path));
        }

        // CreateArchive zips every file of the program folder (here the runner's) into "<folder>.zip" beside it.
        [Fact]
        public void CreateArchiveZipsTheProgramFolderBesideIt()
        {
            string dir = Application.StartupPath, zip = dir + ".zip";
            Assert.False(File.Exists(zip));
            try
            {
                App.Call(Bare(), "CreateArchive");
                using (var archive = new ZipFile(zip))
                    Assert.Equal(Directory.GetFiles(dir, "*", SearchOption.AllDirectories).Select(f => f.Substring(dir.Length + 1).Replace('\\', '/')).OrderBy(n => n),
                        archive.Cast<ZipEntry>().Select(e => e.Name).OrderBy(n => n));
            }
            finally { File.Delete(zip); }
        }

        // "vŲɥ" defaults to 1; checkUpdatesItem on stores 1 and stops at the version lookup in "C:\Windows\System32" (absent here);
        // CheckVersionAsync asks only WebsiteUrl ("") and ignores the failure.
        [Fact]
        public void VersionCheckStopsAtTheShellFolderAndIgnoresTheEmptyAddress()
        {
            Open();
            Assert.True((bool)App.Call(form, "LoadCheckUpdatesState"));
            Assert.Equal(1, (int)Setting("vŲɥ"));
            form.GeneralSettings["vŲɥ"] = 0;
            Item("checkUpdatesItem").Checked = false;
            var error = Assert.Throws<NullReferenceException>(() => Item("checkUpdatesItem").PerformClick());
            Assert.Contains("LoadColumnIndexes", error.StackTrace);
            Assert.Equal(1, (int)Setting("vŲɥ"));
            Assert.Equal("", Get<string>("WebsiteUrl"));
            App.Call(form, "CheckVersionAsync", "1003");
        }

        // Rules: GetGeneralSettingValueToString writes a non-null default for a missing key; GetIntSetting parses or throws;
        // GetTranslation picks by user type (to 3: the key; 4, 6+: DS(""); 5: third text).
        [Fact]
        public void SettingsAndTranslationRules()
        {
            var bare = Bare(new JObject { { "a", "7" } });
            Assert.Equal("7", bare.GetGeneralSettingValueToString("a", 1));
            Assert.Equal("", bare.GetGeneralSettingValueToString("b", null));
            Assert.Null(bare.GeneralSettings["b"]);
            Assert.Equal("-230", bare.GetGeneralSettingValueToString("", -230));
            Assert.Equal(-230, bare.GetIntSetting(""));
            Assert.Equal(7, bare.GetIntSetting("a"));
            Assert.Throws<NullReferenceException>(() => bare.GetIntSetting("b"));
            foreach (var pick in new[] { Tuple.Create(3, "グ㇖㋽"), Tuple.Create(4, ""), Tuple.Create(5, "夏匷"), Tuple.Create(7, "") })
            {
                bare.user_type = pick.Item1;
                Assert.Equal(pick.Item2, bare.GetTranslation("グ㇖㋽"));
            }
            Assert.Equal("other", bare.GetTranslation("other"));
        }

        // Rules: group names, "[column]" names of a tool command, pair labels and the text after '!'.
        [Fact]
        public void GroupAndLabelTextRules()
        {
            var bare = Bare();
            Assert.Equal(new[] { "a", "b" }, (string[])App.Call(bare, "SplitGroupNames", "b␇a␇b␇x"));
            Assert.Equal(new[] { "␛" }, (string[])App.Call(bare, "SplitGroupNames", "⍢x"));
            Assert.Throws<ArgumentOutOfRangeException>(() => App.Call(bare, "SplitGroupNames", ""));
            Assert.Equal(new[] { "kť", "qŭɷͮѤ", "", "[a" }, (List<string>)App.Call(bare, "MatchGroupValues", "run [kť] -t [qŭɷͮѤ][] [[a]]"));
            Assert.Equal(new[] { "/AB", "/CD" }, (string[])App.Call(bare, "BuildPairLabels", "ABCD"));
            Assert.Throws<IndexOutOfRangeException>(() => App.Call(bare, "BuildPairLabels", "ABC"));
            Assert.Equal("b!c", App.Call(bare, "GetTextAfterMarker", "a!b!c"));
            Assert.Equal("abc", App.Call(bare, "GetTextAfterMarker", "abc"));
        }

        // Rules: ColorToHex keeps '-' (no round trip); GetContrastForeColor keeps a colour 90+ apart, else #262626 / #D9D9D9.
        [Fact]
        public void ColourRules()
        {
            var bare = Bare();
            Assert.Equal("01-AB-FF", App.Call(bare, "ColorToHex", Color.FromArgb(1, 171, 255)));
            Assert.Throws<FormatException>(() => App.Call(bare, "ParseHexColor", "01-AB-FF"));
            Assert.Equal(Color.FromArgb(1, 171, 255), App.Call(bare, "ParseHexColor", "01ABFF"));
            Assert.Equal(Color.Black, bare.GetContrastForeColor(Color.White, Color.Black));
            Assert.Equal(Color.FromArgb(0x26, 0x26, 0x26), bare.GetContrastForeColor(Color.White, Color.FromArgb(200, 200, 200)));
            Assert.Equal(Color.FromArgb(0xd9, 0xd9, 0xd9), bare.GetContrastForeColor(Color.Black, Color.FromArgb(60, 60, 60)));
        }
    }
}

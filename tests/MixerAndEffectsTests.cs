using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Microsoft.CSharp.RuntimeBinder;
using Newtonsoft.Json.Linq;
using PlayNow;
using Un4seen.Bass;
using Un4seen.Bass.AddOn.Fx;
using Un4seen.Bass.AddOn.Mix;
using Xunit;
using Timer = System.Windows.Forms.Timer;

namespace PlayNow.Tests
{
    public class MixerAndEffectsTests
    {
        const string Max = "uuuuuuuuuuuuuuuuuuu", Min = "0000000000000000000";

        static T C<T>(MainForm form, string name) => App.Get<T>(form, name);
        static void Wheel(Control c, int notches) => App.Call(c, "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, 0, 0, 120 * notches));
        static void Click(Control c) => App.Call(c, "OnClick", EventArgs.Empty);
        static float Vol(int h) { float v = -1; Bass.BASS_ChannelGetAttribute(h, BASSAttribute.BASS_ATTRIB_VOL, ref v); return v; }
        static float[] Gains(MainForm form) => Enumerable.Range(0, 19).Select(b =>
        { var p = new BASS_BFX_PEAKEQ { lBand = b }; Bass.BASS_FXGetParameters(C<int>(form, "eqFxHandle"), p); return p.fGain; }).ToArray();

        static int Stream(string wav)
        {
            Bass.BASS_Init(-1, 44100, BASSInit.BASS_DEVICE_DEFAULT, IntPtr.Zero);
            return Bass.BASS_StreamCreateFile(wav, 0, 0, BASSFlag.BASS_STREAM_DECODE | BASSFlag.BASS_SAMPLE_FLOAT);
        }

        // Opens the window with the colours start-up reads from its settings, runs the test, disposes it, deletes the files.
        static void With(JObject settings, Action<MainForm> test, params string[] files)
        {
            var form = App.Open(settings);
            form.bkColor = System.Drawing.Color.Black; form.foreColor = System.Drawing.Color.White;
            form.checkBoxColor = System.Drawing.Color.Teal; form.subColor = System.Drawing.Color.Gray;
            try { test(form); } finally { form.Dispose(); foreach (string f in files) File.Delete(f); }
        }

        // An exception in a window's Load goes to Application.ThreadException (with no handler Mono exits).
        static Exception Caught(Action act)
        {
            Exception caught = null;
            ThreadExceptionEventHandler handler = (s, e) => caught = caught ?? e.Exception;
            Application.ThreadException += handler;
            try { act(); } finally { Application.ThreadException -= handler; }
            return caught;
        }

        // The state PlayTrack leaves for the EQ: a stream with 19 PEAKEQ bands, the preset table, a track row with its EQ.
        static void WithEq(string generalEq, Action<MainForm> test)
        {
            string wav = App.Wav(0.1);
            With(new JObject { { "gŰ", generalEq } }, form =>
            {
                form.EQTable = new DataTable();
                form.EQTable.Columns.Add("jŢɯͤ"); form.EQTable.Columns.Add("`Ţɶ͠");
                App.Call(form, "FillTrackTable", new JToken[] { new JObject { { "kť", "t1" }, { "gŰ", "^" + Min } } }, false);
                form.priv_eq = "^" + Min;
                App.Set(form, "channelHandle", Stream(wav));
                App.Call(form, "ApplyEqualizerBands", C<int>(form, "channelHandle"), 0.6f, new int[19], false);
                test(form);
            }, wav);
        }

        // eqButton turns the general EQ on (gains to the PEAKEQ bands) and opens FormEQ, whose Load stops at ApplyColors' hidden member name.
        [Fact]
        public void EqButtonAppliesTheGeneralEqAndFormEqLoadStopsAtApplyColors() => WithEq("^f0uf0uf0uf0uf0uf0uf", form =>
        {
            var error = Assert.IsType<RuntimeBinderException>(Caught(C<Button>(form, "eqButton").PerformClick));
            Assert.Contains("'JŢɯͤ'", error.Message);
            Assert.Contains("ApplyColors", error.StackTrace);
            int[] gains = Enumerable.Range(0, 19).Select(b => new[] { 0, -15, 15 }[b % 3]).ToArray();
            Assert.Equal(new[] { "10", "f0uf0uf0uf0uf0uf0uf" }, new[] { form.EQ_ButtonStatus.ToString(), form.GeneralSettings["gŰ"].ToString() });
            Assert.Equal(gains.Select(g => (float)g), Gains(form));
            var eqForm = C<FormEQ>(form, "eqForm");
            Assert.Equal("ヘㆺɇ͐", eqForm.Text);
            Assert.False(C<Button>(form, "eqButton").Visible || App.Get<bool>(eqForm, "isLoaded"));
            eqForm.Dispose();
        });

        // Off puts one '^' before the general setting / the track's cell; the bands follow the general EQ, else the track's, else 0.
        [Fact]
        public void EqSwitchesMarkTheirStringWithTheOffMarker() => WithEq("^" + Max, form =>
        {
            Func<object> cell = () => C<DataGridView>(form, "playlistGrid").SelectedRows[0].Cells["gŰ"].Value;
            form.BossEQButton(true, false);
            form.PrivateEQButton(true, false);
            Assert.Equal(new object[] { Max, Min, 11 }, new object[] { form.GeneralSettings["gŰ"].ToString(), cell(), form.EQ_ButtonStatus });
            Assert.All(Gains(form), g => Assert.Equal(15f, g));
            form.BossEQButton(false, false);
            form.BossEQButton(false, false);
            Assert.Equal(new object[] { "^" + Max, 1 }, new object[] { form.GeneralSettings["gŰ"].ToString(), form.EQ_ButtonStatus });
            Assert.All(Gains(form), g => Assert.Equal(-15f, g));
            form.PrivateEQButton(false, false);
            Assert.Equal(new object[] { "^" + Min, 0 }, new object[] { cell(), form.EQ_ButtonStatus });
            Assert.All(Gains(form), g => Assert.Equal(0f, g));
        });

        // The track's EQ window saves its gains into the row; Shift+F3 and F3 then build from the row, not from the copy taken
        // when the window opened (priv_eq): the general EQ off gives the saved gains back, the track's EQ off marks the saved string.
        [Fact]
        public void TracksEqSavedByItsWindowSurvivesF3AndShiftF3() => WithEq("^" + Min, form =>
        {
            Func<object> cell = () => C<DataGridView>(form, "playlistGrid").SelectedRows[0].Cells["gŰ"].Value;
            Action<Keys> key = k => App.Call(form, "HandleKeyDown", form, new KeyEventArgs(k));
            C<Panel>(form, "PlaylistPanel").Visible = true;
            Action<string> save = button =>
            {
                Assert.IsType<RuntimeBinderException>(Caught(C<Button>(form, "privateEqButton").PerformClick));
                var eqForm = C<FormEQ>(form, "eqForm");
                App.Call(eqForm, button, null, EventArgs.Empty);
                eqForm.Close();
            };
            save("buttonMax_Click");
            Assert.Equal(Max, cell());
            key(Keys.Shift | Keys.F3);
            key(Keys.Shift | Keys.F3);
            Assert.Equal(1, form.EQ_ButtonStatus);
            Assert.All(Gains(form), g => Assert.Equal(15f, g));
            save("buttonMin_Click");
            key(Keys.F3);
            Assert.Equal("^" + Min, cell());
        });

        // FormEQ's buttons set every band through UpdateEQ (clamped to ±15); closing saves the gains as base-36 characters.
        [Fact]
        public void FormEqButtonsSetTheBandsAndClosingSavesThem() => WithEq("^" + Min, form =>
        {
            Assert.IsType<RuntimeBinderException>(Caught(C<Button>(form, "eqButton").PerformClick));
            var eqForm = C<FormEQ>(form, "eqForm");
            foreach (string button in new[] { "buttonMax_Click", "buttonUp_Click", "buttonInvert_Click", "buttonUp_Click" })
                App.Call(eqForm, button, null, EventArgs.Empty);
            Assert.All(Gains(form), g => Assert.Equal(-14f, g));
            eqForm.Close();
            Assert.Equal("1111111111111111111", form.GeneralSettings["gŰ"].ToString());
            Assert.True(C<Button>(form, "eqButton").Visible);
        });

        // A right click on a preset row deletes that row, whatever name the name box holds.
        [Fact]
        public void RightClickDeletesTheClickedPreset() => WithEq("^" + Min, form =>
        {
            form.EQTable.Rows.Add("a", Min);
            form.EQTable.Rows.Add("b", Max);
            Assert.IsType<RuntimeBinderException>(Caught(C<Button>(form, "eqButton").PerformClick));
            var eqForm = C<FormEQ>(form, "eqForm");
            App.Get<TextBox>(eqForm, "textBoxName").Text = "a";
            App.Call(App.Get<DataGridView>(eqForm, "dataGridViewPreset"), "OnCellMouseUp",
                new DataGridViewCellMouseEventArgs(0, 1, 0, 0, new MouseEventArgs(MouseButtons.Right, 1, 0, 0, 0)));
            Assert.Equal(new object[] { "a" }, form.EQTable.Rows.Cast<DataRow>().Select(r => r["jŢɯͤ"]));
            eqForm.Dispose();
        });

        // Ticking recordCheckBox records from the saved device (recordTimer on); unticking frees it and restores the general EQ.
        [Fact]
        public void MicCheckBoxStartsAndStopsRecording() => With(new JObject { { "mv顮覘", "Default" }, { "gŰ", Max } }, form =>
        {
            App.Set(form, "clickEnabled", true);
            form.EQ_ButtonStatus = 10;
            var box = C<CheckBox>(form, "recordCheckBox");
            box.Checked = true;
            int rec = form.recChannel;
            Assert.Equal(BASSActive.BASS_ACTIVE_PLAYING, Bass.BASS_ChannelIsActive(rec));
            Assert.True(C<Timer>(form, "recordTimer").Enabled && !C<Button>(form, "eqButton").Visible);
            box.Checked = false;
            Assert.Equal(BASSActive.BASS_ACTIVE_STOPPED, Bass.BASS_ChannelIsActive(rec));
            Assert.False(C<Timer>(form, "recordTimer").Enabled);
            Assert.All(form.GainList, g => Assert.Equal(15, g));
        });

        // An unknown device stops StartRec before recording: the box is unticked, then msg(37) needs the hidden message table.
        [Fact]
        public void StartRecStopsAtAnUnknownDevice() => With(new JObject { { "mv顮覘", "none" }, { "gŰ", Max } }, form =>
        {
            App.Set(form, "clickEnabled", true);
            var box = C<CheckBox>(form, "recordCheckBox");
            Assert.Contains("msg", Assert.Throws<ArgumentNullException>(() => box.Checked = true).StackTrace);
            Assert.False(box.Checked);
            Assert.Equal(0, form.recChannel);
        });

        // fft_Hz maps the FFT2048 bins to 19 bands (fft_index), 0..15 each: a 1 kHz tone fills band 10; no data gives no bands.
        [Fact]
        public void FftHzMapsATone()
        {
            string wav = App.Wav(0.2, 44100, 1000);
            With(null, form =>
            {
                int[] bands = form.fft_Hz(Stream(wav));
                Assert.Equal(19, bands.Length);
                Assert.Equal(15, bands[10]);
                Assert.All(bands.Take(9).Concat(bands.Skip(12)), b => Assert.True(b < 15));
                Assert.Empty(form.fft_Hz(0));
            }, wav);
        }

        // UpdateProgressBar makes the width even, in 0..70; the record interval is levelTable[35 - width/2]; the wheel steps by 2.
        [Fact]
        public void ProgressBarSetsTheRecordInterval() => With(null, form =>
        {
            Label label = C<Label>(form, "progressLabel"); Timer timer = C<Timer>(form, "recordTimer");
            App.Call(label, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 3, 0, 0));
            Assert.Equal(new[] { 4, 320, 320 }, new[] { label.Width, timer.Interval, (int)form.GeneralSettings[""] });
            Wheel(label, -10);
            Assert.Equal(new[] { 0, 400 }, new[] { label.Width, timer.Interval });
            App.Call(label, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 71, 0, 0));
            Assert.Equal(new[] { 70, 1 }, new[] { label.Width, timer.Interval });
        });

        static JObject Stem(int slot, int vol, int state, string path) =>
            new JObject { { "o", slot.ToString() }, { "w", vol.ToString() }, { "r", state.ToString() }, { "u", "S" + slot }, { "tŢɶͩ", path } };
        static CheckBox Slot(MainForm form, int i) => C<CheckBox>(form, "SlotCheck" + i);
        static int Handle(MainForm form, int i) => C<List<int>>(form, "ChannelHandles")[i];
        static string W(MainForm form, int i) => C<JToken[]>(form, "Tracks")[i]["w"].ToString();

        // A multi-track song as PlayTrack leaves it: stems in slots 1, 3 (on) and 6 (off) mixed by InitAllBassPipes, Mode 1, running.
        static void WithMixer(Action<MainForm> test)
        {
            string[] wavs = { App.Wav(0.2), App.Wav(0.3), App.Wav(0.4) };
            With(new JObject { { "", 0 } }, form =>
            {
                Bass.BASS_Init(-1, 44100, BASSInit.BASS_DEVICE_DEFAULT, IntPtr.Zero);
                App.Set(form, "Tracks", new JToken[] { Stem(0, 80, 1, wavs[0]), Stem(2, 60, 1, wavs[1]), Stem(5, 50, 0, wavs[2]) });
                App.Set(form, "channelHandle", App.Call(form, "InitAllBassPipes", 0));
                App.Set(form, "Mode", 1); App.Set(form, "isRunning", true);
                test(form);
            }, wavs);
        }

        // InitAllBassPipes mixes each stem of the Tracks JSON with its volume, name and state; the slot boxes switch them.
        [Fact]
        public void StemsAreMixedAndSlotBoxesSwitchThem() => WithMixer(form =>
        {
            Assert.Equal(new[] { 0, 2, 5 }, C<List<int>>(form, "SlotIndices"));
            Assert.True(Slot(form, 1).Checked && Slot(form, 3).Checked && !Slot(form, 6).Checked);
            Assert.Equal(new[] { "S2", "60" }, new[] { Slot(form, 3).Text, C<Label>(form, "SlotLabel3").Text });
            Assert.Equal(new[] { 0.8f, 0.6f, 0f }, new[] { 0, 1, 2 }.Select(i => Vol(Handle(form, i))));
            Assert.All(new[] { 0, 1, 2 }, i => Assert.NotEqual((BASSFlag)(-1), BassMix.BASS_Mixer_ChannelFlags(Handle(form, i), 0, 0)));
            Slot(form, 6).Checked = true;
            Slot(form, 1).Checked = false;
            Assert.Equal(new[] { 0f, 0.5f }, new[] { Vol(Handle(form, 0)), Vol(Handle(form, 2)) });
            Assert.Equal(new[] { "1", "1", "0" }, C<JToken[]>(form, "Tracks").Select(t => t["r"].ToString()));
        });

        // The wheel on a ticked slot steps its volume by 5 % in 5..100; keys 1-9 toggle loaded slots only; the last one stays on.
        [Fact]
        public void SlotWheelKeysAndLastSlot() => WithMixer(form =>
        {
            Wheel(Slot(form, 3), 1);
            Assert.Equal(new[] { "65", "65" }, new[] { C<Label>(form, "SlotLabel3").Text, W(form, 1) });
            Assert.Equal(0.65f, Vol(Handle(form, 1)));
            Wheel(Slot(form, 3), -20);
            Wheel(Slot(form, 6), 1);
            Assert.Equal(new[] { "5", "50" }, new[] { W(form, 1), W(form, 2) });
            C<Control>(form, "PlaylistPanel").Visible = true;
            Action<Keys> key = k => App.Call(form, "OnKeyDown", new KeyEventArgs(k));
            foreach (Keys k in new[] { Keys.Escape, Keys.D6, Keys.D2 }) key(k);
            Assert.True(Slot(form, 6).Checked && !Slot(form, 2).Checked);
            key(Keys.D1);
            key(Keys.D3);
            Assert.Throws<ArgumentNullException>(() => Slot(form, 6).Checked = false);
            Assert.True(Slot(form, 6).Checked);
        });

        // SyncButton (OnInvertSlotsClick) inverts the loaded slots; MergeButton keeps the first of several ticked (CountBypass > 1)
        // or moves one to the next; ToggleButton (UpdateSlotPanelsVisibility) flips the "" setting and its text.
        [Fact]
        public void SlotButtons() => WithMixer(form =>
        {
            Func<bool[]> state = () => new[] { 1, 3, 6 }.Select(i => Slot(form, i).Checked).ToArray();
            Click(C<Button>(form, "SyncButton"));
            Assert.Equal(new[] { false, false, true }, state());
            Click(C<Button>(form, "MergeButton"));
            Assert.Equal(new[] { true, false, false }, state());
            Slot(form, 3).Checked = Slot(form, 6).Checked = true;
            Click(C<Button>(form, "MergeButton"));
            Assert.Equal(new[] { true, false, false }, state());
            var toggle = C<Button>(form, "ToggleButton");
            Click(toggle);
            Assert.Equal(new[] { "1", C<string[]>(form, "ButtonTexts")[1] }, new[] { form.GeneralSettings[""].ToString(), toggle.Text });
            Click(toggle);
            Assert.Equal(new[] { "0", C<string[]>(form, "ButtonTexts")[0] }, new[] { form.GeneralSettings[""].ToString(), toggle.Text });
        });

        // A missing stem file sends InitAllBassPipes to SearchSrcDir, which stops at its hidden Replace("", "");
        // a stem file that BASS cannot open is passed over and the others are mixed.
        [Fact]
        public void MissingStemStopsInSearchSrcDirAndAnUnreadableOneIsPassedOver()
        {
            string unreadable = Path.GetTempFileName(), wav = App.Wav(0.2);
            With(new JObject { { "", 0 } }, form =>
            {
                App.Set(form, "Tracks", new JToken[] { Stem(0, 80, 1, Path.Combine(Path.GetTempPath(), "missing_stem.wav")) });
                Assert.Contains("SearchSrcDir", Assert.Throws<ArgumentException>(() => App.Call(form, "InitAllBassPipes", 0)).StackTrace);
                Assert.Empty(C<List<int>>(form, "ChannelHandles"));
                Bass.BASS_Init(-1, 44100, BASSInit.BASS_DEVICE_DEFAULT, IntPtr.Zero);
                App.Set(form, "Tracks", new JToken[] { Stem(0, 80, 1, unreadable), Stem(2, 60, 1, wav) });
                Assert.NotEqual(0, App.Call(form, "InitAllBassPipes", 0));
                Assert.Equal(new[] { 2 }, C<List<int>>(form, "SlotIndices"));
            }, unreadable, wav);
        }

        // StartSeparation stops at the licence: IsUserVerified refuses, so it goes to msg(42) (hidden message table) and starts
        // no dialog. ValidateStoredKey and VerifyAndStore refuse too.
        [Fact]
        public void SeparationStopsAtTheLicenceAndLicenceChecksRefuse() => With(new JObject { { "SaveFilesPath", Path.GetTempPath() }, { "SeparationQuality", 1 },
            { "SeparationFormat", 0 }, { "SeparationStems", 2 }, { "SeparationPriority", 2 }, { "SeparationOverlap", "0.25" }, { "SeparationShifts", "1" }, { "SeparationSegment", "7" } }, form =>
        {
            var priority = Process.GetCurrentProcess().PriorityClass;
            Assert.Contains("msg", Assert.Throws<ArgumentNullException>(C<ToolStripMenuItem>(form, "featureActionMenuItem").PerformClick).StackTrace);
            Assert.Null(C<Form_Dialog>(form, "dialogForm"));
            Assert.Equal(priority, Process.GetCurrentProcess().PriorityClass);
            Assert.Null(form.GeneralSettings["SeparationRequested"]);
            Assert.False((bool)App.Call(form, "IsUserVerified") || (bool)App.Call(form, "ValidateStoredKey") || (bool)App.Call(form, "VerifyAndStore", new byte[] { 1, 2, 3 }));
        });

        // The model item chosen is the one the model menu shows checked when it is built again.
        [Fact]
        public void ModelMenuShowsTheChosenModelAgain() => With(null, form =>
        {
            C<ToolStripMenuItem>(form, "modelItemC").PerformClick();
            App.Call(form, "UpdateModelMenu");
            Assert.Equal(new[] { false, false, true }, new[] { "modelItemA", "modelItemB", "modelItemC" }.Select(n => C<ToolStripMenuItem>(form, n).Checked));
        });

        // FxCheckBox opens FormFX; an effect switched on writes "q" and sets its FX on the channel, a parameter writes "0"-"3" ×100,
        // off removes the FX; closing shows the button again.
        [Fact]
        public void FxWindowSwitchesEffectsOnTheChannel()
        {
            string wav = App.Wav(0.1);
            With(null, form =>
            {
                int channel = Stream(wav);
                App.Set(form, "channelHandle", channel);
                var button = C<CheckBox>(form, "FxCheckBox");
                Click(button);
                var fx = C<FormFX>(form, "EffectsForm");
                Assert.True(fx.Visible && form.IsFxShowing && !button.Visible);
                App.Get<CheckBox[]>(fx, "checkBox_Fx")[1].Checked = true;
                int phaser = form._fxPhaser;
                Assert.Equal(1, (int)form.FX_settings[1]["q"]);
                App.Get<NumericUpDown[,]>(fx, "num_Param")[1, 2].Value = 2.5m;
                Assert.Equal(250, (int)form.FX_settings[1]["2"]);
                var parameters = new BASS_BFX_PHASER();
                Assert.True(Bass.BASS_FXGetParameters(phaser, parameters));
                Assert.Equal(new[] { 0f, 0f, 2.5f, 0f }, new[] { parameters.fDryMix, parameters.fWetMix, parameters.fFeedback, parameters.fRate });
                App.Get<CheckBox[]>(fx, "checkBox_Fx")[1].Checked = false;
                Assert.Equal(0, (int)form.FX_settings[1]["q"]);
                Assert.False(Bass.BASS_ChannelRemoveFX(channel, phaser));
                fx.Close();
                Assert.True(button.Visible && !form.IsFxShowing);
            }, wav);
        }

        // ReadFxParameters gives "0"-"3" ÷ 100; HasActiveEffects sums |q|; ShowFXButton colours the button by it.
        [Fact]
        public void FxRules() => With(null, form =>
        {
            form.FX_settings[2] = new JObject { { "q", 0 }, { "0", 150 }, { "1", -25 }, { "2", 0 }, { "3", 1000 } };
            Assert.Equal(new float?[] { 1.5f, -0.25f, 0f, 10f }, (float?[])App.Call(form, "ReadFxParameters", 2));
            Assert.False((bool)App.Call(form, "HasActiveEffects"));
            form.ShowFXButton();
            Assert.Equal(form.bkColor, C<CheckBox>(form, "FxCheckBox").BackColor);
            form.FX_settings[3]["q"] = -2;
            Assert.True((bool)App.Call(form, "HasActiveEffects"));
            form.ShowFXButton();
            Assert.Equal(form.checkBoxColor, C<CheckBox>(form, "FxCheckBox").BackColor);
        });

        // Vocal-cut DSP: ApplyChannelMixPreset(attach: false) builds each preset's matrix and stores its level;
        // ApplyChannelMatrix mixes each frame of a pinned float buffer by it.
        [Fact]
        public void ChannelMatrixPerPreset() => With(null, form =>
        {
            var cases = new (int preset, float left, float right, string key)[] { (0, .5f, .25f, null), (1, .4f, .35f, "hŭɻ͝ѹ"), (2, .25f, .25f, null), (3, .5f, .5f, null),
                (-4, .2925f, .2925f, "hŭɻ͝Ѣ"), (4, .225f, .225f, "hŭɻ͝Ѣ"), (5, .2664f, .2331f, ""), (6, .03f, -.03f, ""), (555, .225f, .275f, "hŭɻ͝Ѣ") };
            foreach (var c in cases)
            {
                form.GeneralSettings = new JObject();
                App.Call(form, "ApplyChannelMixPreset", c.preset, 40, false);
                Assert.Equal(c.preset, (int)form.GeneralSettings["nūɹ"]);
                if (c.key != null) Assert.Equal(40, (int)form.GeneralSettings[c.key]);
                float[] frames = { .5f, .25f, .5f, .25f };
                var pin = GCHandle.Alloc(frames, GCHandleType.Pinned);
                try { App.Call(form, "ApplyChannelMatrix", 0, 0, pin.AddrOfPinnedObject(), 16, IntPtr.Zero); } finally { pin.Free(); }
                Assert.Equal(new[] { c.left, c.right, c.left, c.right }, frames, (a, b) => Math.Abs(a - b) < 1e-4);
            }
        });

        // Clicks a menu item that opens a modal dialog of the form, reads the dialog when it is up, and closes it.
        static T WhileDialog<T>(MainForm form, ToolStripItem item, Func<Form_Dialog, T> read)
        {
            T result = default(T);
            var timer = new Timer { Interval = 50 };
            timer.Tick += (o, e) => { var d = C<Form_Dialog>(form, "dialogForm"); if (d != null && d.Visible) { timer.Stop(); result = read(d); d.Close(); } };
            timer.Start();
            try { item.PerformClick(); } finally { timer.Dispose(); }
            return result;
        }

        // The song-info item shows the selected row's name (mode 0); the rows item lists the shown rows (mode 1).
        [Fact]
        public void SongInfoAndRowsDialogs() => With(null, form =>
        {
            App.Call(form, "FillTrackTable", new JToken[] { new JObject { { "kť", "t1" }, { "qŭɷͮѤ", "First" } }, new JObject { { "kť", "t2" }, { "qŭɷͮѤ", "Second" } } }, false);
            var info = WhileDialog(form, C<ToolStripMenuItem>(form, "FileMenuItem").DropDownItems[17],
                d => new[] { d.mode.ToString(), App.Get<Label>(d, "label_Name").Text, App.Get<ListBox>(d, "listBox_Rows").Visible.ToString() });
            Assert.Equal(new[] { "0", "First", "False" }, info);
            var rows = WhileDialog(form, C<ToolStripMenuItem>(form, "ExportMenuItem").DropDownItems[13], d => App.Get<ListBox>(d, "listBox_Rows").Items.Cast<string>().ToArray());
            Assert.Equal(2, rows.Length);
            Assert.Contains("\tSecond\t", rows[1]);
        });
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using PlayNow;
using Un4seen.Bass;
using Xunit;

namespace PlayNow.Tests
{
    public class LoopAndValueTests
    {
        // A track playing on the stand-in as PlayTrack leaves it: decode source stream, its tempo stream as channelHandle,
        // TrackLength, the track's row selected in the playlist, isRunning.
        sealed class Track : IDisposable
        {
            public readonly MainForm Form;
            public readonly int Source, Channel;
            readonly string wav;
            readonly bool inited = Bass.BASS_Init(-1, 44100, BASSInit.BASS_DEVICE_DEFAULT, IntPtr.Zero);

            public Track(JObject settings = null, double seconds = 1)
            {
                wav = App.Wav(seconds);
                Form = App.Open(settings);
                Channel = App.Play(Form, wav);
                Source = App.Get<int>(Form, "sourceStream");
                App.Call(Form, "FillTrackTable", new JToken[] { new JObject { { "kť", "t1" }, { "tŢɶͩ", wav }, { "fŢɰͲ", "" } } }, false);
                App.Set(Form, "isRunning", true);
            }

            public T Get<T>(string name) => App.Get<T>(Form, name);
            public string Cell(string column) => (string)App.Call(Form, "ReadSelectedValue", column);
            public float Attr(BASSAttribute a) { float v = 0; Bass.BASS_ChannelGetAttribute(Channel, a, ref v); return v; }

            public void Dispose()
            {
                Form.Dispose();
                Bass.BASS_StreamFree(Channel);
                Bass.BASS_StreamFree(Source);
                if (inited) Bass.BASS_Free();
                File.Delete(wav);
            }
        }

        // Raises a control's event through its On... method, as WinForms does; an exception comes out unwrapped.
        static void Raise(Control control, string on, EventArgs e) => App.Call(control, on, e);

        static MouseEventArgs Click(MouseButtons button = MouseButtons.Left) => new MouseEventArgs(button, 1, 0, 0, 0);

        // The 26 loop boxes A–Z in Controls order, as ApplyProfile collects them from the (hidden) profile file, which start-up
        // cannot read, so checkBoxes stays empty there; MaxRecords and the flag arrays of their count, as InitializeMainForm sets them (MI:239-241).
        static List<CheckBox> LoopBoxes(MainForm form)
        {
            var boxes = App.Get<Panel>(form, "trackPanel").Controls.OfType<CheckBox>().ToList();
            App.Set(form, "checkBoxes", boxes);
            App.Set(form, "MaxRecords", boxes.Count);
            App.Set(form, "SelectionFlags", new int[boxes.Count]);
            App.Set(form, "ItemMarkers", new int[boxes.Count]);
            App.Call(form, "ResetLoopUi");
            return boxes;
        }

        // Left and right peaks of the next 2048 frames the channel hands out, its DSPs applied.
        static float[] Peaks(int channel)
        {
            var data = new float[4096];
            Bass.BASS_ChannelGetData(channel, data, data.Length * 4);
            return new[] { data.Where((v, i) => i % 2 == 0).Max(Math.Abs), data.Where((v, i) => i % 2 == 1).Max(Math.Abs) };
        }

        // As start-up leaves it (no loop boxes, MaxRecords 0) the loop button stops at the limit msg(12) (table hidden).
        // With the boxes it adds a marker at the play position, splits the bars there, stores the markers in the "fŢɰͲ" cell
        // as 92-base text; a second press there is too near (msg(11)); letter keys toggle visible bars only.
        [Fact]
        public void LoopButtonSplitsTheTrackAtThePlayPositionAndLetterKeysToggleTheBars()
        {
            using (var t = new Track())
            {
                var loop = t.Get<Button>("resetButton");
                long length = t.Get<long>("TrackLength");
                Bass.BASS_ChannelSetPosition(t.Channel, length / 2);
                App.Set(t.Form, "MaxRecords", 0);
                Assert.Contains("AddLoopPosition", Assert.Throws<ArgumentNullException>(() => loop.PerformClick()).StackTrace);

                var boxes = LoopBoxes(t.Form);
                loop.PerformClick();
                Assert.Equal(new[] { length / 2, length }, t.Get<List<long>>("MarkerPositions"));
                Assert.Equal(275, boxes[0].Width);
                Assert.True(boxes[1].Visible && !boxes[2].Visible && t.Get<Panel>("loopPanel").Visible);
                Assert.Equal("#63", t.Cell("fŢɰͲ"));
                Assert.Throws<ArgumentNullException>(() => loop.PerformClick());
                Assert.Equal(2, t.Get<List<long>>("MarkerPositions").Count);

                t.Form.ActiveControl = t.Get<Button>("PlayPauseButton");
                Raise(t.Form, "OnKeyDown", new KeyEventArgs(Keys.B));
                Raise(t.Form, "OnKeyDown", new KeyEventArgs(Keys.C));
                Assert.True(boxes[1].Checked);
                Assert.False(boxes[2].Checked);
            }
        }

        // Loops: with markers at 1 s and 2 s, the checked boxes (keys A–Z) loop while the track plays: the update tick seeks from
        // an unchecked segment to the next checked one, wrapping to the first, and keeps currentSegmentStart at the segment's start, from
        // which F6/F7/F8 go to the previous checked segment, replay this one and go to the next; a gap size (Ctrl+J) plays the
        // unchecked segment before a checked one muted, the ones size (Ctrl+K) the one after the last checked; with no box checked
        // the track plays through, currentSegmentStart still follows it for F6/F7/F8, and the memo box shows the playing segment's memo.
        [Fact]
        public void CheckedSegmentsLoopOnTheUpdateTick()
        {
            using (var t = new Track(seconds: 3))
            {
                LoopBoxes(t.Form);
                long second = Bass.BASS_ChannelSeconds2Bytes(t.Channel, 1.0);
                var play = t.Get<Button>("PlayPauseButton");
                t.Form.ActiveControl = play;
                Action<Keys> key = k => Raise(t.Form, "OnKeyDown", new KeyEventArgs(k));
                // Seeks to the given second (none: -1), ticks the update timer and gives the play position in tenths of a second.
                Func<double, long> tick = at =>
                {
                    if (at >= 0) Bass.BASS_ChannelSetPosition(t.Channel, (long)(at * second));
                    App.Call(t.Get<System.Windows.Forms.Timer>("updateTimer"), "OnTick", EventArgs.Empty);
                    return Bass.BASS_ChannelGetPosition(t.Channel) * 10 / second;
                };
                foreach (double at in new[] { 1.0, 2.0 })
                {
                    Bass.BASS_ChannelSetPosition(t.Channel, (long)(at * second));
                    t.Get<Button>("resetButton").PerformClick();
                }
                key(Keys.B);
                Bass.BASS_ChannelSetPosition(t.Channel, second / 10);
                play.PerformClick();
                Assert.Equal(new long[] { 10, 10, 10, 10 }, new[] { tick(-1), tick(-1), tick(2.05), tick(-1) });
                Assert.Equal(second, t.Get<long>("currentSegmentStart"));

                key(Keys.A); key(Keys.C); key(Keys.B);
                Assert.Equal(new long[] { 5, 20, 20 }, new[] { tick(0.5), tick(1.5), tick(-1) });
                Assert.Equal(2 * second, t.Get<long>("currentSegmentStart"));
                key(Keys.F6);
                Assert.Equal(0, tick(-1));
                key(Keys.F8);
                Assert.Equal(new long[] { 20, 20 }, new[] { tick(-1), tick(-1) });
                Bass.BASS_ChannelSetPosition(t.Channel, 25 * second / 10);
                key(Keys.F7);
                Assert.Equal(20, tick(-1));

                key(Keys.J | Keys.Control);
                Assert.Equal(15, tick(1.5));
                Assert.Equal(0f, t.Attr(BASSAttribute.BASS_ATTRIB_VOL));
                Assert.Equal(22, tick(2.2));
                Assert.Equal(1f, t.Attr(BASSAttribute.BASS_ATTRIB_VOL));

                key(Keys.A); key(Keys.C);
                App.Set(t.Form, "memoLines", new List<string> { t.Form.Get92BaseStr(second, 3, true) + "!memo B" });
                var memo = t.Get<TextBox>("memoBox");
                Func<Keys, string> press = k => { key(k); return tick(-1) + " " + memo.Text; };
                Assert.Equal(15, tick(1.5));
                Assert.Equal(new[] { "10 memo B", "20 ", "10 memo B" }, new[] { press(Keys.F7), press(Keys.F8), press(Keys.F6) });

                key(Keys.A); key(Keys.K | Keys.Control);
                Assert.Equal(new long[] { 5, 15 }, new[] { tick(0.5), tick(1.5) });
                Assert.Equal(0f, t.Attr(BASSAttribute.BASS_ATTRIB_VOL));
                Assert.Equal(new long[] { 0, 0 }, new[] { tick(2.2), tick(-1) });
                Assert.Equal(1f, t.Attr(BASSAttribute.BASS_ATTRIB_VOL));
            }
        }

        // Memo codec: RefreshLoopBars stores BuildMemoText (the markers except the end as 92-base groups, a space where
        // they grow to 4 characters) in the track's cell; ParseAndSortValues reads it back into the same markers, and with no row
        // selected leaves the whole track as one segment.
        [Fact]
        public void LoopMarkersSurviveTheMemoTextRoundTrip()
        {
            using (var t = new Track())
            {
                LoopBoxes(t.Form);
                var markers = new List<long> { 176400, 77868800, 99999900, 100000000 };
                App.Set(t.Form, "TrackLength", markers[3]);
                App.Set(t.Form, "MarkerPositions", new List<long>(markers));
                App.Call(t.Form, "RefreshLoopBars", true);
                string memo = t.Cell("fŢɰͲ");
                Assert.Equal("#63 $###$=0V", memo);
                App.Set(t.Form, "MarkerPositions", new List<long>());
                App.Call(t.Form, "ParseAndSortValues", 0);
                Assert.Equal(markers, t.Get<List<long>>("MarkerPositions"));
                Assert.Equal(memo, t.Cell("fŢɰͲ"));
                t.Get<DataGridView>("playlistGrid").ClearSelection();
                App.Call(t.Form, "ParseAndSortValues", 0);
                Assert.Equal(new[] { markers[3] }, t.Get<List<long>>("MarkerPositions"));
            }
        }

        // Enter in an empty memo box drops the memo of the segment under the play position, and with no line left deletes
        // the memo file ("" + id + "]Ŭ" in the working folder). Enter in the comment box replaces the "!" line; saving then
        // stops in WriteFileWithRetry at the hidden encoding name (31 tries, ~3 s), then at msg(36) (table hidden).
        [Fact]
        public void MemoAndCommentEnterEditTheTracksLinesAndSavingStopsAtTheHiddenEncoding()
        {
            string dir = Environment.CurrentDirectory;
            using (var t = new Track())
                try
                {
                    Environment.CurrentDirectory = Path.GetTempPath();
                    File.WriteAllText("t1]Ŭ", "x");
                    App.Set(t.Form, "MarkerPositions", new List<long> { 100000, t.Get<long>("TrackLength") });
                    App.Set(t.Form, "memoLines", new List<string> { t.Form.Get92BaseStr(100000, 3, true) + "!memo" });
                    Bass.BASS_ChannelSetPosition(t.Channel, 200000);
                    Raise(t.Get<TextBox>("memoBox"), "OnPreviewKeyDown", new PreviewKeyDownEventArgs(Keys.Enter));
                    Assert.Empty(t.Get<List<string>>("memoLines"));
                    Assert.False(File.Exists("t1]Ŭ"));

                    App.Set(t.Form, "memoLines", new List<string> { "!old", "###!memo" });
                    var box = t.Get<TextBox>("commentBox");
                    box.Text = "new";
                    var error = Assert.Throws<ArgumentNullException>(() => Raise(box, "OnPreviewKeyDown", new PreviewKeyDownEventArgs(Keys.Enter)));
                    Assert.Contains("WriteFileWithRetry", error.StackTrace);
                    Assert.Equal(new[] { "!new", "###!memo" }.OrderBy(x => x), t.Get<List<string>>("memoLines").OrderBy(x => x));
                    Assert.False(File.Exists("t1]Ŭ"));
                }
                finally
                {
                    File.Delete("t1]Ŭ");
                    Environment.CurrentDirectory = dir;
                }
        }

        // The tempo text sets BASS_ATTRIB_TEMPO to percent − 100; a BPM text sets it from the track's BPM; both go to the
        // track's "wųɝͱ"/"wųɝ͵" cells. A locked tempo goes to the setting "", rounded to a whole percent.
        [Fact]
        public void TempoAndBpmTextsSetTheStreamsTempo()
        {
            using (var t = new Track())
            {
                App.Set(t.Form, "Bpm", 120);
                t.Get<Button>("TempoButton").Text = "150";
                Assert.Equal(50f, t.Attr(BASSAttribute.BASS_ATTRIB_TEMPO));
                Assert.Equal("150", t.Cell("wųɝͱ"));
                t.Get<Button>("BpmButton").Text = "90";
                Assert.Equal(-25f, t.Attr(BASSAttribute.BASS_ATTRIB_TEMPO));
                Assert.Equal("90", t.Cell("wųɝ͵"));
                App.Set(t.Form, "tempoLocked", true);
                t.Get<Button>("TempoButton").Text = "97.5";
                Assert.Equal(-2.5f, t.Attr(BASSAttribute.BASS_ATTRIB_TEMPO));
                Assert.Equal(98, (int)t.Form.GeneralSettings[""]);
            }
        }

        // ComputeTapTempo: the first tap starts the clock ("0": BPM off, options hidden); the next give the average of
        // 60000 / ms between taps, shown on the tap and BPM buttons, capped at 300.
        [Fact]
        public void TapTempoAveragesTheTapsAndCapsAt300()
        {
            using (var t = new Track())
            {
                var tap = t.Get<Button>("TapTempoButton");
                Raise(tap, "OnMouseDown", Click());
                Assert.Equal(0, t.Get<int>("Bpm"));
                Assert.False(t.Get<GroupBox>("OptionsPanel").Visible);
                Thread.Sleep(300);
                Raise(tap, "OnMouseDown", Click());
                int bpm = t.Get<int>("Bpm");
                Assert.InRange(bpm, 100, 200);
                Assert.Equal(bpm.ToString(), t.Get<Button>("BpmButton").Text);
                Assert.Equal(bpm.ToString(), tap.Text);
                Thread.Sleep(5);
                Raise(tap, "OnMouseDown", Click());
                Assert.Equal(300, t.Get<int>("Bpm"));
                Assert.Equal("300", tap.Text);
            }
        }

        // Semitones + cents / 100 become BASS_ATTRIB_TEMPO_PITCH and go to the row; the bypass box drops the semitones.
        [Fact]
        public void SemitoneAndCentTextsSetThePitchAndTheBypassDropsTheSemitones()
        {
            using (var t = new Track())
            {
                t.Get<Button>("SemitoneButton").Text = "3";
                t.Get<Button>("CentsButton").Text = "50";
                Assert.Equal(3.5f, t.Attr(BASSAttribute.BASS_ATTRIB_TEMPO_PITCH));
                Assert.Equal("3", t.Cell("hŧɸ"));
                Assert.Equal("50", t.Cell("gŦɬ͵"));
                var bypass = t.Get<CheckBox>("SemitoneBypassCheck");
                bypass.Checked = true;
                Assert.Equal(0.5f, t.Attr(BASSAttribute.BASS_ATTRIB_TEMPO_PITCH));
                bypass.Checked = false;
                Assert.Equal(3.5f, t.Attr(BASSAttribute.BASS_ATTRIB_TEMPO_PITCH));
            }
        }

        // A volume text "label：n" (the form OnVolumeButtonTextChanged splits) stores "uŭɭ", redraws button and bar, and the update
        // tick sets BASS_ATTRIB_VOL = master / 2 × track %. The wheel writes the hidden DS("RŬɮﰛ") prefix, which has no '：',
        // so OnVolumeButtonTextChanged stops there. A balance text "M+n" pans left by n %.
        [Fact]
        public void VolumeTextSetsTheLevelAndBalanceTextSetsThePan()
        {
            using (var t = new Track(new JObject { { "uŭɭ", 100 } }))
            {
                App.Set(t.Form, "clickEnabled", true);
                var volume = t.Get<Button>("VolumeButton");
                volume.Text = "RŬɮﰛ：60";
                Assert.Equal(60, (int)t.Form.GeneralSettings["uŭɭ"]);
                Assert.Equal("RŬɮﰛ60", volume.Text);
                Assert.Equal(t.Get<Label>("VolumeTrackLabel").Width * 6 / 10, t.Get<Label>("VolumeFillLabel").Width);
                App.Call(t.Form, "OnUpdateTimerTick", null, EventArgs.Empty);
                Assert.Equal(0.3f, t.Attr(BASSAttribute.BASS_ATTRIB_VOL), 3);

                Raise(volume, "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, 0, 0, 120));
                Assert.Equal("RŬɮﰛ61", volume.Text);
                Assert.Equal(60, (int)t.Form.GeneralSettings["uŭɭ"]);

                t.Get<Button>("PanButton").Text = "M+30";
                Assert.Equal(-0.3f, t.Attr(BASSAttribute.BASS_ATTRIB_PAN), 3);
                Assert.Equal(-30, (int)t.Form.GeneralSettings["sţɯ"]);
            }
        }

        // The mode button steps from tab 0 to matrix preset 1: each side gets (1 − level) of itself and level of the
        // other, "nūɹ" is stored, the level shows on the tempo bar, and the DSP PlayTrack attaches mixes the samples by it.
        [Fact]
        public void ModeButtonStepsToTheNextChannelMatrix()
        {
            using (var t = new Track(new JObject { { "hŭɻ͝ѹ", 30 } }))
            {
                var mode = t.Get<Button>("ModeButton");
                App.Call(t.Form, "RefreshMixDisplay");
                App.Call(t.Form, "AttachMatrixDsp");
                mode.PerformClick();
                Assert.Equal(1, (int)t.Form.GeneralSettings["nūɹ"]);
                Assert.Equal(new[] { new[] { 0f, 0.7f, 1f, 0.3f }, new[] { 1f, 0.7f, 0f, 0.3f } }, t.Get<float[][]>("channelMatrix"));
                Assert.Equal(t.Get<Label>("MixLevelBarLabel").Width * 3 / 10, t.Get<Label>("MixLevelBarFill").Width);
                // source left 1, right 1/2 → left 0.7 + 0.3 × 0.5, right 0.7 × 0.5 + 0.3
                Assert.Equal(new[] { 0.85f, 0.65f }, Peaks(t.Channel).Select(p => (float)Math.Round(p, 2)));
                // tab 1 at a level ≤ 50 shows the hidden DS(""), in which CycleMode finds no tab: the next click stays on tab 1
                mode.PerformClick();
                Assert.Equal(StringDecoder.DecodeString(""), mode.Text);
                Assert.Equal(1, t.Get<int>("MixPreset"));
            }
        }

        // The channel-mode button cycles the level (index 2 → 3 → 0: MaxLevel 10000, 0); the stream's gain DSP scales the
        // samples by MaxLevel / track peak, and level 0 leaves them as they are.
        [Fact]
        public void ChannelModeButtonSetsTheNormalisationLevelOfTheStream()
        {
            using (var t = new Track())
            {
                App.Call(t.Form, "AttachStreamProcessor", t.Source, 32768);
                var button = t.Get<Button>("ChannelModeButton");
                button.PerformClick();
                Assert.Equal(10000f, t.Get<float>("MaxLevel"));
                Assert.Equal(3, (int)t.Form.GeneralSettings[""]);
                Assert.InRange(Peaks(t.Channel)[0], 0.30f, 0.306f);
                button.PerformClick();
                Assert.Equal(0f, t.Get<float>("MaxLevel"));
                Assert.InRange(Peaks(t.Channel)[0], 0.99f, 1.0f);
            }
        }

        // Kernels: NormalizeBuffer (stems) scales by MaxLevel / peak only if a level is set and the peak is over 5000;
        // ApplyGainToBuffer by MaxLevel / (peak − MinLevel).
        [Fact]
        public void GainKernelsScaleTheSamples()
        {
            var f = App.Bare();
            Func<string, float, float, int, float[]> run = (kernel, max, min, peak) =>
            {
                App.Set(f, "MaxLevel", max);
                App.Set(f, "MinLevel", min);
                var data = new[] { 0.5f, -0.25f };
                var pin = GCHandle.Alloc(data, GCHandleType.Pinned);
                try { App.Call(f, kernel, 0, 0, pin.AddrOfPinnedObject(), 8, new IntPtr(peak)); } finally { pin.Free(); }
                return data;
            };
            Assert.Equal(new[] { 0.25f, -0.125f }, run("NormalizeBuffer", 10000, 0, 20000));
            Assert.Equal(new[] { 0.5f, -0.25f }, run("NormalizeBuffer", 10000, 0, 4000));
            Assert.Equal(new[] { 0.5f, -0.25f }, run("NormalizeBuffer", 0, 0, 20000));
            Assert.Equal(new[] { 1f, -0.5f }, run("ApplyGainToBuffer", 10000, 15000, 20000));
        }

        // Codecs. Base 36 (EQ strings): 0-9a-z padded with '0', read back in either case; a gain −15..15 is one character.
        // Base 92 (memo positions): characters from '#', padded with '#'; toBase10 keeps hundreds of bytes (rounded up to 100).
        [Fact]
        public void Base36And92TextsRoundTrip()
        {
            var f = App.Bare();
            Assert.Equal("010", f.Get36baseStr(36, 3));
            Assert.Equal("z", f.Get36baseStr(35, 1));
            foreach (long v in new long[] { 0, 35, 1295, 46655, 123456789 })
            {
                Assert.Equal(v, App.Call(f, "Parse36BaseLong", f.Get36baseStr(v, 1)));
                Assert.Equal(v, f.Get10BaseInt(f.Get36baseStr(v, 1).ToUpper()));
            }
            for (int gain = -15; gain <= 15; gain++)
                Assert.Equal(gain, f.Get10BaseInt(f.Get36baseStr(gain + 15, 1)) - 15);

            Assert.Equal("###", f.Get92BaseStr(0, 3, true));
            Assert.Equal("$###", f.Get92BaseStr(92 * 92 * 92, 3, false));
            Assert.Equal(176500L, App.Call(f, "Parse92BaseLong", f.Get92BaseStr(176401, 3, true), true));
            foreach (long v in new long[] { 0, 91, 92, 8463, 778688, 99999999 })
                Assert.Equal(v, App.Call(f, "Parse92BaseLong", f.Get92BaseStr(v, 3, false), false));
        }

        // ApplyNumericText: steps and clamps; a step of 0 is +1 and wraps past the top to the minimum; '/' is dropped; a
        // label prefix stays in front, DS("JŻ") behind; a non-number is left alone. IntOnly puts the hidden DS("*") before a
        // positive value, after which the text no longer parses and steps stop.
        [Fact]
        public void NumericTextStepsClampsAndWraps()
        {
            var f = App.Bare();
            var b = new Button();
            Func<string, int, int, int, bool, string, string> step = (text, add, min, max, intOnly, prefix) =>
                { b.Text = text; App.Call(f, "ApplyNumericText", b, add, min, max, intOnly, prefix); return b.Text; };
            Assert.Equal("400", step("399", 5, 5, 400, false, ""));
            Assert.Equal("5", step("6", -5, 5, 400, false, ""));
            Assert.Equal("4", step("3", 0, 1, 7, false, ""));
            Assert.Equal("1", step("7", 0, 1, 7, false, ""));
            Assert.Equal("13", step("1/2", 1, 0, 100, false, ""));
            Assert.Equal("abc", step("abc", 1, 0, 100, false, ""));
            Assert.Equal("x6", step("x5", 1, 0, 9, false, "x"));
            Assert.Equal("446JŻ", step("446JŻ", 1, 435, 446, false, "JŻ"));
            Assert.Equal("-1", step("0", -1, -24, 36, true, ""));
            Assert.Equal(StringDecoder.DecodeString("*") + "1", step("0", 1, -24, 36, true, ""));
            Assert.Equal(StringDecoder.DecodeString("*") + "1", step(b.Text, 1, -24, 36, true, ""));
        }

        // UpdateButtonText (balance wheel): "M+n" counts down, 0 shows DS("B"), below 0 "M-n" clamped at −100, over 100
        // capped at 100; "S…" counts up (below 0 "S-n"; above, the hidden format DS("W\uFE1Eɸ̲Ѽ") keeps no number); other text
        // becomes the clamped step.
        [Fact]
        public void BalanceWheelTextSteps()
        {
            var form = App.Open();
            var b = App.Get<Button>(form, "PanButton");
            Func<string, int, string> wheel = (text, add) => { b.Text = text; App.Call(form, "UpdateButtonText", add); return b.Text; };
            Assert.Equal("M+4", wheel("M+5", 1));
            Assert.Equal(StringDecoder.DecodeString("B"), wheel("M+5", 5));
            Assert.Equal("M-5", wheel("M+5", 10));
            Assert.Equal("M-100", wheel("M+5", 300));
            Assert.Equal("M+100", wheel("M+5", -200));
            Assert.Equal("S-5", wheel("S+5", -10));
            Assert.Equal(StringDecoder.DecodeString("W\uFE1Eɸ̲Ѽ"), wheel("S+5", 1));
            Assert.Equal("+3", wheel("B", 3));
            Assert.Equal("-100", wheel("B", -150));
            form.Dispose();
        }

        // SetCyclicItemText: 0 steps forward, n steps back by n; loop wraps both ways, else clamps; the prefix is kept.
        [Fact]
        public void CyclicTextStepsWrapsOrClamps()
        {
            var f = App.Bare();
            var b = new Button();
            Func<string, int, bool, string, string> cycle = (text, amount, loop, prefix) =>
                { b.Text = text; App.Call(f, "SetCyclicItemText", b, new[] { "a", "b", "c" }, amount, loop, prefix); return b.Text; };
            Assert.Equal("a", cycle("c", 0, true, ""));
            Assert.Equal("c", cycle("a", 1, true, ""));
            Assert.Equal("a", cycle("a", 1, false, ""));
            Assert.Equal("c", cycle("c", -1, false, ""));
            Assert.Equal("p:c", cycle("p:b", 0, true, "p:"));
        }

        // Toolbar: button i steps the value button of group i / 4 by ButtonValues[i] on a left click, within the group's
        // range: tempo 5..400 → BASS_ATTRIB_TEMPO; per-track volume 20..200 → "uŭɭ" cell and the fade level.
        [Fact]
        public void ToolbarButtonsStepTheirGroupsValue()
        {
            using (var t = new Track())
            {
                App.Set(t.Form, "Bpm", 120);
                var bar = (Button[])App.Call(t.Form, "GetToolbarButtons");
                var tempo = t.Get<Button>("TempoButton");
                Raise(bar[8], "OnMouseUp", Click());
                Raise(bar[9], "OnMouseUp", Click());
                Raise(bar[11], "OnMouseUp", Click(MouseButtons.Right));
                Assert.Equal("125", tempo.Text);
                Assert.Equal(25f, t.Attr(BASSAttribute.BASS_ATTRIB_TEMPO));
                tempo.Text = "7";
                Raise(bar[10], "OnMouseUp", Click());
                Assert.Equal("5", tempo.Text);
                Assert.Equal(-95f, t.Attr(BASSAttribute.BASS_ATTRIB_TEMPO));
                Raise(bar[16], "OnMouseUp", Click());
                Assert.Equal("110", t.Get<Button>("TrackVolumeButton").Text);
                Assert.Equal("110", t.Cell("uŭɭ"));
                Assert.Equal(110, t.Get<int>("TrackVolumePercent"));
            }
        }
    }
}

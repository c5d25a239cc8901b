using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using PlayNow;
using Un4seen.Bass;
using Xunit;

namespace PlayNow.Tests
{
    public class PlaybackTests : IDisposable
    {
        readonly List<string> files = new List<string>();
        MainForm form;

        // The window with BASS started as start-up does (InitializeAudio MI:132) and the given .wav tracks in the playlist (MI:372).
        MainForm Open(params double[] seconds)
        {
            Bass.BASS_Free();
            form = App.Open();
            Assert.True((bool)App.Call(form, "InitializeAudio", true));
            var tracks = new List<JToken>();
            for (int i = 0; i < seconds.Length; i++)
            {
                files.Add(App.Wav(seconds[i]));
                tracks.Add(new JObject { { "kť", "id" + i }, { "qŭɷͮѤ", "song" + i }, { "tŢɶͩ", files[i] }, { "tŦɣͪ", "32767" }, { "lŦɣͥ", "0" }, { "dţɱ", "0" } });
            }
            App.Call(form, "FillTrackTable", tracks.ToArray(), false);
            App.Get<Panel>(form, "PlaylistPanel").Visible = true;
            Application.DoEvents();
            return form;
        }

        // The track's handles as PlayTrack makes them, which it cannot reach the end of.
        int Load(int index = 0)
        {
            int channel = App.Play(form, files[index]);
            App.Set(form, "TotalSeconds", Bass.BASS_ChannelBytes2Seconds(channel, Bass.BASS_ChannelGetLength(channel)));
            return channel;
        }

        T Get<T>(string name) => App.Get<T>(form, name);
        string Selected(string column) => (string)App.Call(form, "ReadSelectedValue", column);
        void Key(Keys key) => App.Call(form, "HandleKeyDown", form, new KeyEventArgs(key));
        double Seconds(int channel) => Bass.BASS_ChannelBytes2Seconds(channel, Bass.BASS_ChannelGetPosition(channel));

        // Pumps the UI thread (the background load PlaySelectedTrack Invokes on it) until its PlayTrack has opened the file in a stream
        // other than the one before, at most 2 s.
        void WaitForReload(int before)
        {
            for (var watch = System.Diagnostics.Stopwatch.StartNew(); (Get<int>("sourceStream") == before || Get<int>("channelHandle") != Get<int>("sourceStream")) && watch.ElapsedMilliseconds < 2000; System.Threading.Thread.Sleep(5))
                Application.DoEvents();
            System.Threading.Thread.Sleep(50);
            Application.DoEvents();
            Assert.Equal(Get<int>("sourceStream"), Get<int>("channelHandle"));
        }

        public void Dispose()
        {
            form?.Dispose();
            Bass.BASS_Free();
            foreach (string file in files) File.Delete(file);
        }

        // Start-up's auto-select plays the selected row: its file is opened, then PlayTrack stops at row[""] (no column "").
        [Fact]
        public void PlayTrackOpensTheSelectedFileAndStopsAtTheHiddenTracksColumn()
        {
            Open(1, 2);
            App.Call(form, "SetTitleLabel", true);
            Assert.StartsWith("song0", Get<Label>("TitleLabel").Text);
            var error = Assert.Throws<ArgumentException>(() => App.Call(form, "PlayTrack", 0));
            Assert.Contains("Column ''", error.Message);
            Assert.NotEqual(0, Get<int>("sourceStream"));
            Assert.Equal(44100L * 8, Get<long>("TrackLength"));
            Assert.Equal(1.0, Get<double>("TotalSeconds"));
            Assert.Equal(32767, Get<int>("trackGain"));
            Assert.Null(Get<JToken[]>("Tracks"));
        }

        // The play/pause button starts the track from its start, pauses it, and resumes it where it was.
        [Fact]
        public void PlayPauseButtonStartsPausesAndResumes()
        {
            Open(2);
            int channel = Load();
            var button = Get<Button>("PlayPauseButton");
            button.PerformClick();
            Assert.Equal(BASSActive.BASS_ACTIVE_PLAYING, Bass.BASS_ChannelIsActive(channel));
            Assert.Equal("❘♛", button.Text);
            button.PerformClick();
            Assert.NotEqual(BASSActive.BASS_ACTIVE_PLAYING, Bass.BASS_ChannelIsActive(channel));
            Assert.Equal("▷", button.Text);
            long middle = Bass.BASS_ChannelSeconds2Bytes(channel, 1.0);
            Bass.BASS_ChannelSetPosition(channel, middle);
            button.PerformClick();
            Assert.Equal(BASSActive.BASS_ACTIVE_PLAYING, Bass.BASS_ChannelIsActive(channel));
            Assert.True(Bass.BASS_ChannelGetPosition(channel) >= middle);
        }

        // PageDown (DispatchCommand(1) -> ChooseNextTrack, play order 0) makes the next row the selected and current one and
        // reloads it in the background up to PlayTrack's stop (which leaves isSwitchingTrack on); the next track counts from that row.
        [Fact]
        public void PageDownMarksTheNextTrackAndReloads()
        {
            Open(1, 2);
            int old = Load(), source = Get<int>("sourceStream");
            App.Set(form, "playMode", 0);
            Key(Keys.PageDown);
            Assert.Equal("id1", Get<string>("currentTrackId"));
            var grid = Get<DataGridView>("playlistGrid");
            Assert.Equal(new[] { 1, 1 }, new[] { grid.CurrentRow.Index, grid.SelectedRows[0].Index });
            WaitForReload(source);
            Assert.Equal(-1, Bass.BASS_ChannelGetLength(old));
            Assert.Equal(2.0, Get<double>("TotalSeconds"));
            source = Get<int>("sourceStream");
            App.Call(form, "ChooseNextTrack");
            Assert.Equal("id0", Get<string>("currentTrackId"));
            WaitForReload(source);
        }

        // While a command runs (isSwitchingTrack) the next one is refused at msg(35) (messageTable comes from a hidden file) and nothing moves.
        [Fact]
        public void DispatchCommandRefusesWhileEditing()
        {
            Open(1, 2);
            App.Set(form, "playMode", 0);
            App.Set(form, "isSwitchingTrack", true);
            string before = Get<string>("currentTrackId");
            Assert.Throws<ArgumentNullException>(() => Key(Keys.PageDown));
            Assert.Equal(before, Get<string>("currentTrackId"));
            Assert.False(Get<DataGridView>("playlistGrid")[0, 1].Selected);
        }

        // Play orders 0 (next) and 3 (previous) wrap around the ends of the list.
        [Theory]
        [InlineData(0, 2, 0)]
        [InlineData(3, 0, 2)]
        public void ChooseNextTrackWrapsAroundTheList(int playMode, int from, int to)
        {
            Open(1, 1, 1);
            var grid = Get<DataGridView>("playlistGrid");
            grid.CurrentCell = grid[0, from];
            App.Set(form, "playMode", playMode);
            App.Call(form, "ChooseNextTrack");
            Assert.Equal("id" + to, Get<string>("currentTrackId"));
            Assert.True(grid[0, to].Selected);
            WaitForReload(0);
        }

        // The update tick shows the position (progress width, "m:ss / -m:ss / m:ss") and the glyph follows the channel's state.
        [Fact]
        public void UpdateTickShowsProgressTimeAndPlayState()
        {
            Open(3);
            int channel = Load();
            Bass.BASS_ChannelSetPosition(channel, Bass.BASS_ChannelSeconds2Bytes(channel, 1.5));
            App.Call(form, "OnUpdateTimerTick", form, EventArgs.Empty);
            Assert.Equal((int)Math.Round(Get<int>("TrackWidth") / 2.0), Get<Label>("ProgressBarLabel").Width);
            Assert.Equal("0:01 / -0:02 / 0:03", Get<Label>("TimeLabel").Text);
            Assert.Equal("▷", Get<Button>("PlayPauseButton").Text);
            Assert.True(Get<bool>("IsPaused"));
            Bass.BASS_ChannelPlay(channel, false);
            App.Call(form, "OnUpdateTimerTick", form, EventArgs.Empty);
            Assert.Equal("❘♛", Get<Button>("PlayPauseButton").Text);
            Assert.False(Get<bool>("IsPaused"));
        }

        // At the end of the track (position unchanged since the last tick) the bar fills and, with repeat (SavedCheckState 1), the track restarts.
        [Fact]
        public void EndOfTrackFillsTheBarAndRestartsOnRepeat()
        {
            Open(1);
            int channel = Load();
            long end = Get<long>("TrackLength");
            Bass.BASS_ChannelSetPosition(channel, end);
            App.Set(form, "LastPolledPosition", end);
            App.Set(form, "SavedCheckState", 1);
            App.Call(form, "UpdatePlaybackUi");
            Assert.Equal(Get<int>("TrackWidth"), Get<Label>("ProgressBarLabel").Width);
            Assert.Equal(BASSActive.BASS_ACTIVE_PLAYING, Bass.BASS_ChannelIsActive(channel));
            Assert.True(Seconds(channel) < 0.5);
        }

        // A left click on the progress bar seeks in proportion; a right click does not.
        [Fact]
        public void ProgressBarClickSeeks()
        {
            Open(2);
            int channel = Load();
            var bar = Get<Label>("ProgressBarLabel");
            int width = Get<int>("TrackWidth");
            App.Call(bar, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, width / 2, 5, 0));
            Assert.Equal(1.0, Seconds(channel), 2);
            App.Call(bar, "OnMouseDown", new MouseEventArgs(MouseButtons.Right, 1, 0, 5, 0));
            Assert.Equal(1.0, Seconds(channel), 2);
        }

        // SeekRelative steps in seconds and clamps to 0 and the track's end; SeekToPosition ignores a position past the end.
        [Fact]
        public void SeekRelativeClampsAndSeekToPositionIgnoresPastTheEnd()
        {
            Open(2);
            int channel = Load();
            App.Call(form, "SeekRelative", 0.5);
            Assert.Equal(0.5, Seconds(channel), 3);
            App.Call(form, "SeekRelative", -5.0);
            Assert.Equal(0.0, Seconds(channel));
            App.Call(form, "SeekRelative", 10.0);
            Assert.Equal(Get<long>("TrackLength"), Bass.BASS_ChannelGetPosition(channel));
            App.Call(form, "SeekToPosition", 0L);
            App.Call(form, "SeekToPosition", Get<long>("TrackLength") + 8);
            Assert.Equal(0L, Bass.BASS_ChannelGetPosition(channel));
        }

        // The device menu opens with only the default output (the stand-in has no WASAPI device), checked; before the profile is loaded (elems) it stops.
        [Fact]
        public void DeviceMenuListsOnlyTheDefaultOutput()
        {
            Open();
            var menu = Get<ToolStripMenuItem>("devicesMenu");
            Assert.Throws<ArgumentNullException>(() => App.Call(menu, "OnDropDownShow", EventArgs.Empty));
            App.Set(form, "elems", new string[0]);
            App.Call(menu, "OnDropDownShow", EventArgs.Empty);
            Assert.Equal(1, menu.DropDownItems.Count);
            Assert.Same(Get<ToolStripMenuItem>("defaultDeviceItem"), menu.DropDownItems[0]);
            Assert.True(Get<ToolStripMenuItem>("defaultDeviceItem").Checked);
        }

        // A saved WASAPI device that is not found falls back to BASS's default output; with the message (callback) it stops at msg(37).
        [Fact]
        public void InitializeAudioFallsBackToTheDefaultOutput()
        {
            Open();
            form.GeneralSettings["WasAPIDevice"] = "Speakers";
            Bass.BASS_Free();
            Assert.True((bool)App.Call(form, "InitializeAudio", false));
            Assert.False(Get<bool>("isWasapiActive"));
            Assert.Equal(Get<string>("baseTitle"), form.Text);
            Assert.Equal("Speakers", Get<string>("currentFile"));
            Bass.BASS_Free();
            Assert.Throws<ArgumentNullException>(() => App.Call(form, "InitializeAudio", true));
            Assert.Equal("Speakers", (string)form.GeneralSettings["WasAPIDevice"]);
        }

        // An offset typed in the box is clamped to +-9999 ms on leaving it and stored in the track's row ("dţɱ"); an empty box is left alone.
        [Fact]
        public void OffsetBoxClampsAndStoresTheOffset()
        {
            Open(1);
            var box = Get<TextBox>("offsetTextBox");
            box.Text = "12345";
            App.Call(box, "OnLeave", EventArgs.Empty);
            Assert.Equal("9999", box.Text);
            Assert.Equal(9999, Get<int>("savedOffset"));
            Assert.Equal("9999", Selected("dţɱ"));
            box.Text = "-20000";
            App.Call(box, "OnLeave", EventArgs.Empty);
            Assert.Equal("-9999", Selected("dţɱ"));
            box.Text = "";
            App.Call(box, "OnLeave", EventArgs.Empty);
            Assert.Equal(-9999, Get<int>("savedOffset"));
            Assert.Equal("-9999", Selected("dţɱ"));
        }

        // F5 with a count-in set starts the track from its start without the click stream (its source file name is hidden).
        [Fact]
        public void F5StartsTheTrackWithoutTheHiddenCountIn()
        {
            Open(2);
            int channel = Load();
            Bass.BASS_ChannelSetPosition(channel, Bass.BASS_ChannelSeconds2Bytes(channel, 1.0));
            App.Set(form, "autoOffsetValue", 4);
            App.Set(form, "Bpm", 120);
            Key(Keys.F5);
            Assert.Equal(BASSActive.BASS_ACTIVE_PLAYING, Bass.BASS_ChannelIsActive(channel));
            Assert.True(Seconds(channel) < 0.5);
            Assert.Equal(0, Get<int>("countInStream"));
            Assert.False(Get<bool>("isSwitchingTrack"));
        }

        // TryBuildCountInWav refuses a bad interval or repeat count, a missing or non-RIFF file, and (hidden chunk ids) a real PCM .wav.
        [Fact]
        public void TryBuildCountInWavRefuses()
        {
            Open(1);
            string text = Path.GetTempFileName();
            files.Add(text);
            File.WriteAllText(text, new string('x', 100));
            foreach (var call in new[] { new object[] { files[0], 0, 1, 0, "" }, new object[] { files[0], 500, 0, 0, "" }, new object[] { text + ".none", 500, 1, 0, "" },
                new object[] { text, 500, 1, 0, "" }, new object[] { files[0], 500, 2, 0, "" } })
            {
                Assert.False((bool)App.Call(form, "TryBuildCountInWav", call));
                Assert.Null(call[4]);
            }
        }

        // Rule: FormatTime gives minutes (no hours) and seconds padded to two digits.
        [Fact]
        public void FormatTimePadsSeconds()
        {
            Open();
            Assert.Equal("61:05", App.Call(form, "FormatTime", 3665));
        }

        // Rule: ClampIndex caps an index at count - 2 and leaves a smaller one.
        [Fact]
        public void ClampIndexCapsAtCountMinusTwo()
        {
            Open();
            Assert.Equal(2, App.Call(form, "ClampIndex", 5, 4));
            Assert.Equal(1, App.Call(form, "ClampIndex", 1, 4));
        }

        // Rule: the slider thumb sits one pixel in at 0, follows the offset, and stops one pixel before the track's right end.
        [Fact]
        public void ComputeSliderThumbLeftKeepsTheThumbInsideTheTrack()
        {
            Open();
            var track = Get<Label>("SliderTrackLabel");
            int thumb = Get<Label>("SliderThumbLabel").Width;
            Assert.Equal(track.Left + 1, App.Call(form, "ComputeSliderThumbLeft", 0));
            Assert.Equal(track.Left + 3, App.Call(form, "ComputeSliderThumbLeft", 3));
            Assert.Equal(track.Left + track.Width - 1 - thumb, App.Call(form, "ComputeSliderThumbLeft", track.Width));
        }

        // Rule: LowWord/HighWord split a BASS level into its signed 16-bit halves (left, right).
        [Fact]
        public void LowWordAndHighWordSplitALevel()
        {
            Open();
            Assert.Equal((short)0x1234, App.Call(form, "LowWord", 0x7FFF1234L));
            Assert.Equal((short)0x7FFF, App.Call(form, "HighWord", 0x7FFF1234L));
            Assert.Equal((short)-1, App.Call(form, "LowWord", 0xFFFFL));
        }

        // Rule: MeasureFileLevels gives the file's peak and the byte position of the first 20 ms block above 1500; silence gives peak 1 at 0.
        [Fact]
        public void MeasureFileLevelsReadsPeakAndStartOfARealWav()
        {
            Open();
            files.Add(App.Wav(1));
            files.Add(App.Wav(1, 44100, 0));
            var levels = (long[])App.Call(form, "MeasureFileLevels", files[0]);
            Assert.InRange(levels[0], 32700, 32767);
            Assert.Equal(new long[] { 882 * 4, 0 }, new[] { levels[1], levels[2] });
            Assert.Equal(new long[] { 1, 0, 0 }, App.Call(form, "MeasureFileLevels", files[1]));
        }
    }
}

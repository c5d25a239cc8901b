/*
 * Runs the form's transport controls: tap tempo, seeking from the progress and marker bars, the
 * text on the pan, mix and speed bars, and a timer-driven refresh of position, time, volume,
 * lyrics, end of track and the play/pause glyph. In mode 1 every handle in ChannelHandles is moved
 * together and the position is read from FallbackChannelHandle; in any other mode only
 * channelHandle is used. Loop checkboxes select segments between entries of MarkerPositions.
 * OnLoopChecksChanged turns them into ItemMarkers and SelectionFlags, and OnLoopTimerTick uses
 * those to mute gap segments or jump past unchecked ones. Handlers share state such as
 * LastPolledPosition, IsBatchUpdating and the tap counters, so each relies on values the others
 * last wrote.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Un4seen.Bass;

namespace PlayNow
{
    public partial class MainForm : Form
    {
        void OnTapTempoMouseDown(object sender, MouseEventArgs e)
        {
            ApplyTapTempo();
        }
        /// <summary>
        /// Takes the rounded average tap tempo, caps it at 300, stores it in Bpm and refreshes the
        /// display. The first tap of a series yields "0", so Bpm becomes 0 and the display shows
        /// "Auto"; text that fails to parse also leaves bpm at 0.
        /// </summary>
        void ApplyTapTempo()
        {
            string tapped;
            tapped = ComputeTapTempo();
            int.TryParse(tapped, out int bpm);
            // Example: taps 150 ms apart average 400 BPM, so the button shows "300" and Bpm is set
            // to 300.
            if (bpm <= 300)
            TapTempoButton.Text = tapped;
            else
            {
                bpm = 300;
                TapTempoButton.Text = "300";
            }
            Bpm = bpm;
            RefreshBpmDisplay();
        }
        /// <summary>
        /// Once more than 2 seconds pass after a tap, the running average is dropped. Reset also
        /// stops the stopwatch, so the next tap in ComputeTapTempo starts a new series.
        /// </summary>
        void OnTapResetTimerTick(object sender, EventArgs e)
        {
            if (TapStopwatch.ElapsedMilliseconds > 2000)
            {
                TapCount = 0;
                TapTotal = 0;
                TapStopwatch.Reset();
                TapResetTimer.Stop();
            }
        }
        /// <summary>
        /// A Bpm below 30 counts as automatic: the options panel is hidden, the bypass checkbox
        /// moves left, and the method returns before saving, so only values of 30 or more are
        /// written under "BPM".
        /// </summary>
        void RefreshBpmDisplay()
        {
            if (Bpm < 30)
            {
                OptionsPanel.Visible = false;
                TempoBypassCheck.Left = 194;
                TapTempoButton.Text = "Auto";
                return;
            }
            OptionsPanel.Visible = true;
            TempoBypassCheck.Left = 234;
            TapTempoButton.Text = Bpm.ToString();
            BpmButton.Text = Bpm.ToString();
            WriteNewValue("BPM", Bpm.ToString(), 0);
        }
        /// <summary>
        /// The first tap only starts the stopwatch and returns "0". Each later tap converts the
        /// interval since the previous tap to BPM as 60000 / ms, adds it to a running total and
        /// returns the rounded mean. Example: intervals of 500 and 400 ms give 120 and 150, so the
        /// result is "135".
        /// </summary>
        string ComputeTapTempo()
        {
            // The reset timer is started on every tap so that its tick can end the series after a
            // pause.
            if (!TapResetTimer.Enabled)
                TapResetTimer.Start();
            if (!TapStopwatch.IsRunning)
            {
                TapCount = 0;
                TapTotal = 0;
                TapStopwatch.Restart();
                return "0";
            }
            long elapsed = TapStopwatch.ElapsedMilliseconds;
            double tempo = 60000.0 / elapsed;
            TapTotal += tempo;
            TapCount++;
            double average = TapTotal / TapCount;
            // Restarting here means the next interval is measured from this tap, not from the
            // start of the series.
            TapStopwatch.Restart();
            return Math.Round(average).ToString();
        }
        void RefreshSaveCheckBoxAppearance()
        {
            AdjustTextColorAndHoverColorOnTheCheckbox(SaveSettingsCheckBox, false);
        }
        /// <summary>
        /// SavedCheckState is stored as 1 or 0 because the end-of-track branch in UpdatePlaybackUi
        /// reads it: 1 restarts the track and 0 chooses the next one.
        /// </summary>
        void OnSaveSettingChanged(object sender, EventArgs e)
        {
            if (SaveSettingsCheckBox.Checked)
                SavedCheckState = 1;
            else
                SavedCheckState = 0;

            GeneralSettings["AutoPlayOnSave"] = SavedCheckState;
            RefreshSaveCheckBoxAppearance();
        }
        void OnTitleLabelClick(object sender, EventArgs e)
        {
            TitleLabel2.Focus();
        }
        void OnFormClick(object sender, EventArgs e)
        {
            Focus();
        }
        /// <summary>
        /// Positions past TrackLength are ignored. In mode 1, if playback is running, it is paused
        /// while every channel is moved and then resumed. IsBatchUpdating records that playback has
        /// to resume, and it also tells UpdatePlaybackUi not to change the play/pause glyph during
        /// the pause.
        /// </summary>
        void SeekToPosition(long position)
        {
            if (position > TrackLength)
                return;
            if (Mode != 1)
            {
                Bass.BASS_ChannelSetPosition(channelHandle, position);
                return;
            }
            if (IsPlaying())
            {
                IsBatchUpdating = true;
                PausePlayback();
            }
            foreach (int handle in ChannelHandles)
                Bass.BASS_ChannelSetPosition(handle, position);
            if (IsBatchUpdating)
            {
                StartPlayback();
                IsBatchUpdating = false;
            }
        }
        long GetCurrentPosition()
        {
            if (Mode != 1)
                return Bass.BASS_ChannelGetPosition(channelHandle);
            else
                return Bass.BASS_ChannelGetPosition(FallbackChannelHandle);
        }
        /// <summary>
        /// Reports the failing row, column and message, and sets ThrowException to false so the
        /// grid does not raise the exception itself.
        /// </summary>
        void OnGridDataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            MessageBox.Show(string.Format("Row {0}, Column {1} Error.\r\n\r\n\r\n{2}.", e.RowIndex, e.ColumnIndex, e.Exception.Message), "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            e.ThrowException = false;
        }
        /// <summary>
        /// The click x is clamped to 0..TrackWidth and scaled to a byte position. Example:
        /// TrackWidth 400, x 100 and TrackLength 1,000,000 give a seek to 250,000.
        /// </summary>
        void OnProgressBarMouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
                return;
            int x = e.Location.X;
            if (x < 0)
                x = 0;
            if (x > TrackWidth)
                x = TrackWidth;
            float ratio = (float)x / TrackWidth;
            float target = TrackLength * ratio;
            SeekToPosition((long)target);
        }
        /// <summary>
        /// Maps the click onto the segment that holds the current position. A segment runs from the
        /// previous marker (0 for the first) to the next marker. Example: markers 100,000 and
        /// 300,000, current 150,000 and a click at half width give 200,000. With fewer than two
        /// markers, or a position past the last marker, nothing happens.
        /// </summary>
        void OnMarkerBarMouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
                return;
            int x = e.Location.X;
            if (x < 0)
                x = 0;
            if (x > TrackWidth)
                x = TrackWidth;
            float ratio = (float)x / TrackWidth;
            long current = GetCurrentPosition();
            int count = MarkerPositions.Count;
            if (count <= 1)
                return;
            long previous = 0;
            for (int index = 0; index < count; index++)
            {
                long marker = MarkerPositions[index];
                if (previous <= current && current < marker)
                {
                    long length = marker - previous;
                    float target = previous + length * ratio;
                    SeekToPosition((long)target);
                    return;
                }
                previous = marker;
            }
        }
        /// <summary>
        /// The drag offset along the track is clamped to 0..range, where range is the track width
        /// minus the thumb width. The text shows the signed percentage away from the middle.
        /// Example: range 100 and offset 25 give middle 50 and "-50% ". Exactly at the middle, the
        /// text is a single space.
        /// </summary>
        void OnVolumeSliderMouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
                return;
            int range = SliderTrackLabel.Width - SliderThumbLabel.Width;
            int offset = e.Location.X;
            if (sender.Equals(SliderThumbLabel))
            {
                // Events from the thumb carry coordinates relative to the thumb, so its Left is
                // added and the result is made relative to the track's left edge.
                int absolute = offset + SliderThumbLabel.Left;
                if (absolute < SliderTrackLabel.Left)
                    offset = 0;
                else if (absolute > SliderTrackLabel.Left + range)
                    offset = range;
                else
                    offset = absolute - SliderTrackLabel.Left;
            }
            if (offset < 0)
                offset = 0;
            if (offset > range)
                offset = range;
            SliderThumbLabel.Left = ComputeSliderThumbLeft(offset);
            int middle = range / 2;
            string text = " ";
            if (offset < middle)
            {
                float percent = (float)(middle - offset) / middle * 100;
                text = string.Format("-{0}% ", (int)percent);
            }
            else if (offset > middle)
            {
                int above = offset - middle;
                float percent = (float)above / middle * 100;
                text = string.Format("+{0}% ", (int)percent);
            }
            PanButton.Text = text;
        }
        /// <summary>
        /// Caps the value at barWidth - 2 and applies no lower bound.
        /// </summary>
        int ClampIndex(int fillWidth, int barWidth)
        {
            int result = fillWidth;
            int max = barWidth - 2;
            if (result > max)
                result = max;
            return result;
        }
        /// <summary>
        /// Offset 0 moves the thumb one pixel right. When the thumb would reach the track's right
        /// edge, it is placed so it ends one pixel inside. Example: track left 10, width 100, thumb
        /// 20 and offset 80 give 109 - 20 = 89.
        /// </summary>
        int ComputeSliderThumbLeft(int offset)
        {
            int trackLeft = SliderTrackLabel.Left;
            int trackWidth = SliderTrackLabel.Width;
            int thumbWidth = SliderThumbLabel.Width;
            int left = trackLeft + offset;
            if (offset == 0)
                left++;
            else if (offset + thumbWidth >= trackWidth)
            {
                int trackRight = trackLeft + trackWidth - 1;
                left = trackRight - thumbWidth;
            }
            return left;
        }
        /// <summary>
        /// The label prefix depends on MixPreset: 1 gives "In", 4 gives "Out", and 5 or 6 give
        /// "Both". Any other preset leaves the text unchanged. The percentage is truncated.
        /// </summary>
        void OnMixLevelBarMouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
                return;
            int width = MixLevelBarLabel.Width;
            int x = e.Location.X;
            if (x < 0)
                x = 0;
            if (x > width)
                x = width;
            float percent = (float)x / width * 100;
            if (MixPreset == 1)
                MixLevelButton.Text = "In " + (int)percent;
            else if (MixPreset == 4)
                MixLevelButton.Text = "Out " + (int)percent;
            else if (MixPreset == 5 || MixPreset == 6)
                MixLevelButton.Text = "Both " + (int)percent;
        }
        void OnVolumeBarMouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
                return;
            int width = VolumeTrackLabel.Width;
            int x = e.Location.X;
            if (x < 0)
                x = 0;
            if (x > width)
                x = width;
            float percent = (float)x / width * 100;
            VolumeButton.Text = "Speed " + (int)percent;
        }
        /// <summary>
        /// Formats as minutes:seconds, with the seconds padded to two digits and the minutes
        /// unpadded. Example: 125 gives "2:05".
        /// </summary>
        string FormatTime(int seconds)
        {
            return string.Format("{0}:", seconds / 60) + (seconds % 60).ToString().PadLeft(2, '0');
        }
        /// <summary>
        /// Any exception from the refresh is discarded, so the tick handler returns normally.
        /// </summary>
        void OnUpdateTimerTick(object sender, EventArgs e)
        {
            try { UpdatePlaybackUi(); }
            catch(Exception) { }
        }
        void UpdatePlaybackUi()
        {
            bool loopActive = IsLoopActive;
            long position = GetCurrentPosition();
            float progress = (float)position / TrackLength * TrackWidth;
            ProgressBarLabel.Width = (int)Math.Round(progress);
            // The base volume is applied again whenever the volume or the track percentage has
            // changed since it was last applied.
            if (LastSeenVolume != CurrentVolume || TrackVolumePercent != AppliedTrackVolumePercent)
                ApplyBaseVolume();
            double seconds = Bass.BASS_ChannelBytes2Seconds(channelHandle, position);
            if (seconds < 0)
                seconds = 0;
            // Shows elapsed time, remaining time with a minus sign, and total time.
            TimeLabel.Text = FormatTime((int)seconds) + " / -" + FormatTime((int)TotalSeconds - (int)seconds) + " / " + FormatTime((int)TotalSeconds);
            // Volume recovery runs only when BaseVolume is nonzero. StableFrameCount counts ticks
            // in a row where the channel reads as silent. UpdateCounter counts ticks where the
            // volume stays at the same nonzero, non-base value while the position moves. If either
            // passes 10, the base volume is forced back.
            if (BaseVolume != 0)
            {
                if (StableFrameCount > 10 || UpdateCounter > 10)
                {
                    SetChannelVolume(BaseVolume);
                    LastVolumeReading = -1;
                    UpdateCounter = 0;
                }
                float volume = 0;
                Bass.BASS_ChannelGetAttribute(channelHandle, BASSAttribute.BASS_ATTRIB_VOL, ref volume);
                if (volume == 0)
                {
                    StableFrameCount++;
                    // A silent channel is restored at once only when no loop is active, because in
                    // loop mode zero can be a deliberate gap mute from OnLoopTimerTick.
                    if (!loopActive)
                        SetChannelVolume(BaseVolume);
                }
                else
                    StableFrameCount = 0;
                if (volume == BaseVolume)
                {
                    LastVolumeReading = -1;
                    UpdateCounter = 0;
                }
                else
                {
                    if (volume == LastVolumeReading && volume != 0 && LastPolledPosition != position)
                        UpdateCounter++;
                    else
                        UpdateCounter = 0;
                    LastVolumeReading = volume;
                }
            }
            // The caret position in the lyrics is estimated in proportion to playback and moved to
            // the start of the next line. Example: 1000 characters are padded to 1500, and halfway
            // through the track gives an estimate of 750, so the caret moves past the next "\r"
            // after 750. The padding keeps the search start inside the string when the estimate
            // runs past the real text.
            if (LyricsTextBox.Visible)
            if (!LyricsTextBox.Focused)
            {
                string text = LyricsTextBox.Text;
                int length = text.Length;
                text += new string(' ', 500);
                float estimate = (float)position / TrackLength * text.Length;
                int start = length;
                if ((int)estimate < length)
                    start = (int)estimate;
                int lineStart = text.IndexOf("\r", start) + 1;
                // A value of 0 means IndexOf found no "\r", so the caret goes to the end of the
                // text.
                if (lineStart == 0 || lineStart > length)
                    lineStart = length;
                // When the position moves backwards, the caret is first sent to the top so that
                // ScrollToCaret can scroll up.
                if (position < LastPolledPosition)
                {
                    LyricsTextBox.SelectionStart = 0;
                    LyricsTextBox.ScrollToCaret();
                }
                LyricsTextBox.SelectionStart = lineStart;
                LyricsTextBox.ScrollToCaret();
            }
            // End of track is detected when less than 0.18 s remains and the position has not
            // moved since the last tick. The track is then stopped and reset, the bars are filled,
            // and "Start" is saved as 1. A loop either restarts the track (when fade is checked)
            // or seeks to 0 and plays. Otherwise SavedCheckState chooses between restarting the
            // track and choosing the next one.
            if (TotalSeconds > 0)
            {
                double remaining = TotalSeconds - seconds;
                if (remaining < 0.18)
                    if (position == LastPolledPosition)
                    {
                        PausePlayback();
                        ResetPlaybackState();
                        ProgressBarLabel.Width = TrackWidth;
                        ProgressBarBackLabel.Width = TrackWidth;
                        WriteNewValue("Start", "1", 0);
                        if (loopActive)
                        {
                            if (FadeCheckBox.Checked)
                                RestartTrack();
                            else
                            {
                                SeekToPosition(0);
                                StartPlayback();
                            }
                        }
                        else if (SavedCheckState == 1)
                            RestartTrack();
                        else if (SavedCheckState == 0)
                            ChooseNextTrack();
                    }
            }
            // With repeat on, each positive position that differs from the last tick is saved
            // under "Start".
            if (IsRepeatEnabled)
                if (position != LastPolledPosition)
                if (position > 0)
                    WriteNewValue("Start", position.ToString(), 0);
            // The glyph changes only when IsPaused disagrees with the real state. It is skipped
            // during the batch pause in SeekToPosition so that the pause does not flip it.
            if (!IsBatchUpdating)
            {
                if (IsPlaying())
                {
                    if (IsPaused)
                    {
                        PlayPauseButton.Text = "❘♛";
                        IsPaused = false;
                    }
                }
                else if (!IsPaused)
                {
                    PlayPauseButton.Text = "▷";
                    IsPaused = true;
                }
            }
            // Saved for the next tick's checks for a stall, a backward move and a position change.
            LastPolledPosition = position;
        }
        /// <summary>
        /// Scans boxes from..to for the first checked one and returns the start of its segment:
        /// MarkerPositions[index - 1], or 0 for the first segment. If the segment before it has a
        /// positive ItemMarkers entry, the channel is muted and the start moves back one marker so
        /// the gap plays first. Example: box 3 is checked and ItemMarkers[2] &gt; 0, so the result
        /// is MarkerPositions[1]. The method returns -1 when from &gt; to or no box in the range is
        /// checked.
        /// </summary>
        long FindPositionBetweenChecks(CheckBox[] boxes, int from, int to, long unchanged, long fallback)
        {
            if (from > to)
                return -1;
            long result = fallback;
            for (int index = from; index < to + 1; index++)
            {
                if (boxes[index].Checked)
                {
                    int previous = index - 1;
                    if (previous > -1 && ItemMarkers[previous] > 0)
                    {
                        SetChannelVolume(0);
                        previous--;
                    }
                    if (previous >= 0)
                        result = MarkerPositions[previous];
                    else
                        result = 0;
                    break;
                }
                // Reaching to without a break means no box in the range was checked.
                if (index == to)
                    return -1;
            }
            if (result == unchanged)
                result = fallback;
            return result;
        }
        /// <summary>
        /// A duration of 0 sets the volume at once. Otherwise BASS slides it over that many
        /// milliseconds.
        /// </summary>
        void SetChannelVolume(float volume, int duration = 0)
        {
            if (duration == 0)
            {
                Bass.BASS_ChannelSetAttribute(channelHandle, BASSAttribute.BASS_ATTRIB_VOL, volume);
                return;
            }
            Bass.BASS_ChannelSlideAttribute(channelHandle, BASSAttribute.BASS_ATTRIB_VOL, volume, duration);
        }
        /// <summary>
        /// Clears both arrays and stops there if all three group sizes are 0. Visible boxes are
        /// walked until the first hidden one. GroupSizes[0] marks the segment before the first
        /// checked one. GroupSizes[1] marks, in ItemMarkers, the segment before each later run of
        /// checked boxes and, in SelectionFlags, the segment after each run. GroupSizes[2] flags
        /// the segment after the last checked one. limit keeps index + 1 within the markers.
        /// </summary>
        void RebuildSelectionFlags(CheckBox[] boxes, int limit)
        {
            int firstChecked;
            int lastChecked;
            int lastMarked;
            for (int index = 0; index < SelectionFlags.Length; index++)
                SelectionFlags[index] = 0;
            for (int index = 0; index < ItemMarkers.Length; index++)
                ItemMarkers[index] = 0;
            int total = GroupSizes[0] + GroupSizes[1] + GroupSizes[2];
            if (total == 0)
                return;
            firstChecked = -1;
            lastChecked = boxes.Length;
            lastMarked = -1;
            for (int index = 0; index < boxes.Length; index++)
            {
                CheckBox box = boxes[index];
                if (!box.Visible)
                    break;
                if (!box.Checked)
                    continue;
                int previous = index - 1;
                int next = index + 1;
                if (firstChecked < 0)
                {
                    if (GroupSizes[0] > 0 && index > 0)
                        ItemMarkers[previous] = GroupSizes[0];
                    firstChecked = index;
                }
                if (GroupSizes[1] > 0)
                {
                    if (firstChecked != -1 && index > firstChecked && !boxes[previous].Checked)
                        ItemMarkers[previous] = GroupSizes[1];
                    if (index < limit && !boxes[next].Checked)
                    {
                        SelectionFlags[next] = GroupSizes[1];
                        lastMarked = index;
                    }
                }
                lastChecked = index;
            }
            // When the last checked box also received a GroupSizes[1] flag, that flag is cleared
            // so that the tail is set only by GroupSizes[2].
            if (lastMarked == lastChecked)
                SelectionFlags[lastMarked + 1] = 0;
            if (GroupSizes[2] > 0 && lastChecked < limit)
                SelectionFlags[lastChecked + 1] = GroupSizes[2];
        }
        /// <summary>
        /// The last character of each of the three buttons is parsed as a digit into GroupSizes; a
        /// failed parse stores 0. The flags are rebuilt only when at least one box is checked.
        /// </summary>
        void OnLoopChecksChanged(object sender, EventArgs e)
        {
            Button[] gaps = { hundredsButton, tensButton, onesButton };
            for (int index = 0; index < gaps.Length; index++)
                int.TryParse(gaps[index].Text.Substring(gaps[index].Text.Length - 1), out GroupSizes[index]);
            CheckBox[] boxes = checkBoxes.ToArray();
            IsLoopActive = boxes.Any(box => box.Checked);
            if (IsLoopActive)
                RebuildSelectionFlags(boxes, MarkerPositions.Count - 1);
        }
        /// <summary>
        /// Finds the current segment as the first marker greater than the position, capped at the
        /// last index. Playback stays where it is if no loop is active, the segment is checked, or
        /// the segment is a gap. A gap is a segment that leads into a checked next segment through
        /// ItemMarkers, or one flagged in SelectionFlags. Otherwise playback jumps ahead.
        /// </summary>
        void OnLoopTimerTick(object sender, EventArgs e)
        {
            if (!IsPlaying())
                return;
            CheckBox[] boxes = checkBoxes.ToArray();
            long position = GetCurrentPosition();
            int last = MarkerPositions.Count - 1;
            int index = 0;
            while (index < last && position >= MarkerPositions[index])
                index++;
            long start = index > 0 ? MarkerPositions[index - 1] : 0;
            bool gap = IsLoopActive && !boxes[index].Checked && (index < last && boxes[index + 1].Checked && ItemMarkers[index] > 0 || SelectionFlags[index] > 0);
            if (!IsLoopActive || boxes[index].Checked || gap)
            {
                // Only on entering a new segment: the volume is set to 0 for a gap and to
                // BaseVolume otherwise, and the memo whose position matches the segment start is
                // shown.
                if (start != currentSegmentStart)
                {
                    if (IsLoopActive)
                        SetChannelVolume(gap ? 0 : BaseVolume);
                    PositionMatcher matcher = new PositionMatcher { posStr = Get92BaseStr(start, 3, true) };
                    string memo = memoLines.FirstOrDefault(matcher.MatchesPosition);
                    memoBox.Text = memo == null ? "" : GetTextAfterMarker(memo);
                }
                currentSegmentStart = start;
                return;
            }
            // Searches for a checked segment after the current one first. If none is found, the
            // search wraps to segments 0 through the current index. Passing -1 for both unchanged
            // and fallback lets a -1 result pass straight through.
            long target = FindPositionBetweenChecks(boxes, index + 1, last, -1, -1);
            SeekToPosition(target > -1 ? target : FindPositionBetweenChecks(boxes, 0, index, -1, -1));
        }
    }
}

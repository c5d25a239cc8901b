/*
 * Handles playlist navigation and a group of related form events: it picks the next grid row
 * according to playMode, switches playback to it, reloads a track's fields from the project JSON
 * file, saves per-track memo entries, and loads option, loop, timer and step settings into the UI.
 * ChooseNextTrack computes a target row index and passes it to StartTrackAt, which records
 * currentTrackId and starts PlaySelectedTrack on a worker task. NeedsRefresh is shared state
 * across calls: the shuffle modes keep reusing shuffledRows until the flag is set, and
 * ShuffleFromTrack clears it after rebuilding the order. Memo edits go into memoLines and are
 * written back through SaveMemoLines after each Enter.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using System.IO;
using System.Threading.Tasks;
using System.Linq;
using Un4seen.Bass;

namespace PlayNow
{
    
    public partial class MainForm : Form
    {

        /// <summary>
        /// Forwards command 1 to DispatchCommand, which decides what it means.
        /// </summary>
        private void OnNextTrackClicked(object sender, EventArgs e)
        {
            DispatchCommand(1);
        }

        /// <summary>
        /// OnReloadTrackClick calls this with MaxRecords when Shift is held.
        /// </summary>
        private void ApplySavedLevel(int level)
        {
            ParseAndSortValues(level);
        }

        /// <summary>
        /// Assumes playlistGrid has a current row, because CurrentRow.Index is read without a null
        /// check; startRow is kept so StartTrackAt can tell a repeat of the same row from a switch.
        /// </summary>
        private void ChooseNextTrack()
        {
            int startRow = playlistGrid.CurrentRow.Index;
            int dgvIndex = 0;
            int lastRowNum = playlistGrid.Rows.Count - 1;

            string selectedTrackId = ReadSelectedValue(StringDecoder.DecodeString("kť"));
            // Lyrics are written under the selected track id before the selection moves, so edits
            // in the box are not lost.
            if (LyricsTextBox.Visible)
            {
                WriteOrDeleteFile(LyricsTextBox.Text, selectedTrackId);
            }

            // A selection that differs from the last started track invalidates the shuffle order;
            // the empty check skips this before currentTrackId has been set.
            if (selectedTrackId != currentTrackId && currentTrackId != "")
            {
                NeedsRefresh = true;
            }

            string targetArtist;
            IEnumerable<DataGridViewRow> sameArtistRows;
            List<DataGridViewRow> sameArtistlist;
            DataGridViewRow currentRow;
            int listIndex;

            switch (playMode)
            {
                // Steps forward and wraps: with 10 rows (lastRowNum 9) and startRow 9, dgvIndex 10
                // becomes 0.
                case 0:
                    dgvIndex = startRow + 1;
                    if (dgvIndex > lastRowNum)
                    {
                        dgvIndex = 0;
                    }

                    NeedsRefresh = true;
                    break;

                // Walks shuffledRows, rebuilding it first when flagged so the selected track sits
                // at its front; stepping past the last entry wraps to the first and flags a fresh
                // shuffle for the next call.
                case 1:
                    if (NeedsRefresh)
                    {
                        ShuffleFromTrack(selectedTrackId);
                    }

                    // First throws if the selected id is not in shuffledRows.
                    currentRow = shuffledRows.First(r => r.Cells[StringDecoder.DecodeString("kť")].Value.ToString() == selectedTrackId);
                    listIndex = shuffledRows.IndexOf(currentRow) + 1;
                    if (listIndex == shuffledRows.Count)
                    {
                        listIndex = 0;
                        NeedsRefresh = true;
                    }

                    dgvIndex = shuffledRows[listIndex].Index;
                    // A row no longer in the grid reports Index -1; playback then falls back to
                    // row 0 and a new shuffle is requested.
                    if (dgvIndex < 0)
                    {
                        NeedsRefresh = true;
                        dgvIndex = 0;
                    }
                    break;

                case 2:
                    // Picks any row, possibly the current one; the upper bound of Next is
                    // exclusive, so lastRowNum + 1 covers every row.
                    dgvIndex = new Random().Next(lastRowNum + 1);

                    NeedsRefresh = true;
                    break;

                case 3:
                    // Steps backward and wraps: from row 0 it goes to lastRowNum.
                    dgvIndex = startRow - 1;
                    if (dgvIndex < 0)
                    {
                        dgvIndex = lastRowNum;
                    }

                    NeedsRefresh = true;
                    break;

                case 4:
                    // Cycles through rows sharing the selected row's album artist in grid order,
                    // wrapping from the last such row to the first; if none match, dgvIndex stays
                    // 0.
                    targetArtist = ReadSelectedValue("tAlbumArtist");

                    // The query is lazy and is evaluated again by Any, ToList and First, each time
                    // scanning all rows.
                    sameArtistRows = playlistGrid.Rows.Cast<DataGridViewRow>().Where(r => r.Cells["tAlbumArtist"].Value.ToString() == targetArtist);

                    if (sameArtistRows.Any())
                    {
                        sameArtistlist = sameArtistRows.ToList();
                        currentRow = sameArtistRows.First(r => r.Cells[StringDecoder.DecodeString("kť")].Value.ToString() == selectedTrackId);

                        listIndex = sameArtistlist.IndexOf(currentRow) + 1;
                        if (listIndex == sameArtistlist.Count)
                        {
                            listIndex = 0;
                        }

                        dgvIndex = sameArtistlist[listIndex].Index;
                    }

                    NeedsRefresh = true;
                    break;

                case 5:
                    // Same artist cycling as mode 4, but over the shuffled order; wrapping past
                    // the last matching row flags a reshuffle.
                    if (NeedsRefresh)
                    {
                        ShuffleFromTrack(selectedTrackId);
                    }

                    targetArtist = ReadSelectedValue("tAlbumArtist");

                    sameArtistRows = shuffledRows.Where(r => r.Cells["tAlbumArtist"].Value.ToString() == targetArtist);

                    if (sameArtistRows.Any())
                    {
                        sameArtistlist = sameArtistRows.ToList();
                        currentRow = sameArtistRows.First(r => r.Cells[StringDecoder.DecodeString("kť")].Value.ToString() == selectedTrackId);

                        listIndex = sameArtistlist.IndexOf(currentRow) + 1;
                        if (listIndex == sameArtistlist.Count)
                        {
                            listIndex = 0;
                            NeedsRefresh = true;
                        }

                        dgvIndex = sameArtistlist[listIndex].Index;
                    }
                    break;
            }

            StartTrackAt(startRow, dgvIndex);
        }
        

        /// <summary>
        /// When the target equals startRow (a one-row list, or a random pick of the current row)
        /// the track is restarted instead of reselected.
        /// </summary>
        private void StartTrackAt(int startRow, int dgvIndex)
        {
            currentTrackId = playlistGrid.Rows[dgvIndex].Cells[StringDecoder.DecodeString("kť")].Value.ToString();

            if (startRow == dgvIndex)
            {
                RestartTrack();
                return;
            }

            if (!IsRowVisible(dgvIndex))
            {
                // Scrolls the target to the top only when it lies outside the range IsRowVisible
                // estimates.
                playlistGrid.FirstDisplayedScrollingRowIndex = dgvIndex;
            }

            isRunning = false;

            try
            {
                // Exceptions from making the cell current or queuing the task are reported with
                // message 30, a reshuffle is flagged and isSwitchingTrack is cleared.
                playlistGrid.CurrentCell = playlistGrid[0, dgvIndex];

                // PlaySelectedTrack runs on the thread pool and is not awaited, so this method
                // returns before playback starts.
                Task.Run(() => PlaySelectedTrack());
                
            }
            catch (Exception)
            {
                msg(30, "");

                NeedsRefresh = true;
                isSwitchingTrack = false;
            }
        }

        /// <summary>
        /// Orders all rows by fresh Guids to get a random permutation, then moves the given track
        /// to the front so the shuffle continues from it; First throws if no row carries that id.
        /// </summary>
        private void ShuffleFromTrack(string trackId)
        {
            shuffledRows = playlistGrid.Rows.Cast<DataGridViewRow>().OrderBy(row => Guid.NewGuid()).ToList();

            DataGridViewRow trackRow = shuffledRows.First(row => row.Cells[StringDecoder.DecodeString("kť")].Value.ToString() == trackId);

            shuffledRows.Remove(trackRow);
            shuffledRows.Insert(0, trackRow);

            NeedsRefresh = false;
        }

        /// <summary>
        /// Estimates visibility from control height divided by template row height, ignoring
        /// headers and rows of other heights. Example: height 300 and row height 22 give 13 rows;
        /// with first visible row 40, rows 40 to 52 count as visible.
        /// </summary>
        private bool IsRowVisible(int index)
        {
            int height = playlistGrid.Height;
            int rowHeight = playlistGrid.RowTemplate.Height;

            int maxVisibleRows = height / rowHeight;
            int firstVisibleRow = playlistGrid.FirstDisplayedScrollingRowIndex;

            int lastRow = firstVisibleRow + maxVisibleRows - 1;

            if (index < firstVisibleRow)
            {
                return false;
            }

            if (index <= lastRow)
            {
                return true;
            }

            return false;
        }

        private void OnReloadTrackClick(object sender, EventArgs e)
        {
            // ModifierKeys is compared with ==, so only Shift alone or Control alone match;
            // combined modifiers fall through to the reload.
            if (System.Windows.Forms.Control.ModifierKeys == Keys.Shift)
            {
                ApplySavedLevel(MaxRecords);
                return;
            }

            if (System.Windows.Forms.Control.ModifierKeys == Keys.Control)
            {
                ShowPathSummary();
                return;
            }

            ReloadTrackFromProject();
        }

        /// <summary>
        /// Re-reads the project file, finds the current track's entry, writes two column ranges
        /// back through WriteNewValue, then reselects the selected row.
        /// </summary>
        private void ReloadTrackFromProject()
        {
            if (eqForm != null)
            {
                if (eqForm.Visible)
                {
                    eqForm.Close();
                }
            }
            // File read errors are not caught here; only JSON parse failures are reported, with
            // message 31.
            string readText = File.ReadAllText(currentFilePath);

            JObject json;
            try
            {
                json = JObject.Parse(readText);
            }
            catch (Exception)
            {
                msg(31, "");
                return;
            }
            JToken[] tracks = json[""].ToArray();

            try
            {
                // IsCurrentTrackToken chooses the entry; if none matches, First throws and message
                // 32 is shown.
                JToken track = tracks.First(IsCurrentTrackToken);

                // Walks columnNames from the first named column up to, but not including, the
                // second; a property absent from the token is written as an empty string.
                int columnIndex = Array.IndexOf(columnNames, StringDecoder.DecodeString("uŭɭ"));
                while (columnIndex < Array.IndexOf(columnNames, StringDecoder.DecodeString("lŦɣͥ")))
                {
                    var value = track[columnNames[columnIndex]] ?? "";

                    WriteNewValue(columnNames[columnIndex], value.ToString(), 0);
                    columnIndex++;
                }

                // The second range is copied the same way, starting at another column name.
                columnIndex = Array.IndexOf(columnNames, StringDecoder.DecodeString("pŧɱ"));
                while (columnIndex < Array.IndexOf(columnNames, ""))
                {
                    var value = track[columnNames[columnIndex]] ?? "";

                    WriteNewValue(columnNames[columnIndex], value.ToString(), 0);
                    columnIndex++;
                }
            }
            catch (Exception)
            {
                msg(32, "");
            }


            // Keeps only the first selected row selected, dropping any others; at least one row
            // must be selected.
            int rowIndex = playlistGrid.SelectedRows[0].Index;
            playlistGrid.ClearSelection();
            playlistGrid.Rows[rowIndex].Selected = true;
        }

        private void OnPlaceholderClick2(object sender, EventArgs e)
        {

        }

        private void CutSelection(object sender, EventArgs e)
        {
            searchBox.Cut();
        }

        private void PasteIntoEditBox(object sender, EventArgs e)
        {
            searchBox.Paste();
        }

        private void OnEditBoxFocus(object sender, EventArgs e)
        {
            // Pauses only if the sending TextBox actually holds focus when the event fires.
            if ((sender as TextBox).Focused)
            {
                PausePlayback();
            }
        }

        /// <summary>
        /// On Enter, replaces one memo entry with the box text: the comment box uses a prefix-only
        /// entry, other boxes use the entry of the marker segment holding the playback position.
        /// Empty text just removes the old entry.
        /// </summary>
        private void OnMemoKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            if (e.KeyData != Keys.Enter)
            {
                return;
            }

            FocusStatusLabel();

            string inputTextBoxText = (sender as TextBox).Text;

            if (sender.Equals(commentBox))
            {
                // Only the first entry with the prefix is removed, so each Enter replaces at most
                // one.
                string oldEntry = memoLines.FirstOrDefault(entry => entry.StartsWith(StringDecoder.DecodeString("!")));

                if (!string.IsNullOrEmpty(oldEntry))
                {
                    memoLines.Remove(oldEntry);
                }

                if (inputTextBoxText != "")
                {
                    memoLines.Add(StringDecoder.DecodeString("!") + inputTextBoxText);
                }
            }
            else
            {
                // Segments run from 0 to the first marker, then between consecutive markers,
                // matching start <= position < marker. Example: markers 1000 and 5000 with
                // position 3000 select the segment starting at 1000; a position past the last
                // marker matches none and nothing changes.
                long currectPosition = GetCurrentPosition();

                long segmentStart = 0;
                int markerIndex = 0;

                while (markerIndex < MarkerPositions.Count)
                {
                    long marker = MarkerPositions[markerIndex];

                    if (segmentStart <= currectPosition && currectPosition < marker)
                    {
                        // The segment start, encoded by Get92BaseStr, becomes the key prefix that
                        // later lookups match with StartsWith.
                        PositionInfo startKey = new PositionInfo()
                        {
                            posStr = Get92BaseStr(segmentStart, 3, true)
                        };

                        string oldEntry = memoLines.FirstOrDefault(entry => entry.StartsWith(startKey.posStr));
                        if (!string.IsNullOrEmpty(oldEntry)) { memoLines.Remove(oldEntry); }

                        if (inputTextBoxText != "")
                        {
                            memoLines.Add(startKey.posStr + StringDecoder.DecodeString("!") + inputTextBoxText);
                        }
                        break;
                    }
                    segmentStart = marker;
                    markerIndex++;
                }

            }

            // The list is saved even when no entry changed.
            SaveMemoLines();

            statusLabel.Visible = true;
            statusLabel.Refresh();
            // Refresh paints the label at once; Sleep then blocks the UI thread for 300 ms so the
            // label stays visible before it is hidden.
            System.Threading.Thread.Sleep(300);
            statusLabel.Visible = false;
        }

        private void OnBlankEvent(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// The file name is the selected track id plus a decoded suffix; an empty memo list deletes
        /// that file instead of writing it.
        /// </summary>
        private void SaveMemoLines()
        {
            string trackId = ReadSelectedValue(StringDecoder.DecodeString("kť"));

            if (memoLines.Count <= 0)
            {
                DeleteFileSafely(trackId + StringDecoder.DecodeString("]Ŭ"));

                return;
            }

            // Sorting with the default string comparer orders entries by their key prefixes before
            // they are joined with a decoded separator.
            memoLines.Sort();
            string joinedEntries = string.Join(StringDecoder.DecodeString("\u000B"), memoLines.ToArray());

            WriteOrDeleteFile(joinedEntries, trackId + StringDecoder.DecodeString("]Ŭ"));

            return;
        }

        private void HandleEnterKey(object sender, PreviewKeyDownEventArgs e)
        {
            // Enter moves focus to the status label; other keys are ignored.
            if (e.KeyData == Keys.Enter)
            {
                FocusStatusLabel();
                return;
            }
        }


        private void OnOptionToggled(object sender, EventArgs e)
        {
            // Checked stores 1 and sets seekDirection to -1; unchecked stores 0 and sets it to 1.
            if (optionItem.Checked)
            {
                GeneralSettings[""] = 1;
                seekDirection = -1;
                return;
            }

            GeneralSettings[""] = 0;
            seekDirection = 1;
            
        }

        private void LoadOptionState()
        {
            // Maps a stored 0 to 1 and 1 to -1 (0 * -2 + 1 and 1 * -2 + 1); any value other than 0
            // leaves the item checked.
            seekDirection = GetIntSetting("") * -2 + 1;
            if (seekDirection != 1)
            {
                optionItem.Checked = true;
            }
            else
            {
                optionItem.Checked = false;
            }

        }

        void LoadLoopState()
        {
            // A missing setting is created as 0; any nonzero value then enables repeat.
            if (GeneralSettings[""] == null)
            {
                GeneralSettings[""] = 0;
            }

            if (GetIntSetting("") == 0)
            {
                repeatItem.Checked = false;
                IsRepeatEnabled = false;
                return;
            }

            repeatItem.Checked = true;
            IsRepeatEnabled = true;
        }

        bool LoadCheckUpdatesState()
        {
            GetGeneralSettingValueToString(StringDecoder.DecodeString("vŲɥ"), 1);

            // The stored integer is used as an index into CheckedStates, so it must lie within
            // that array.
            bool muted = CheckedStates[GetIntSetting(StringDecoder.DecodeString("vŲɥ"))];

            checkUpdatesItem.Checked = muted;
            return muted;
        }

        void LoadTimerIntervals()
        {
            // Missing entries are filled with 50 and 2 before being read as timer intervals.
            if (GeneralSettings[""] == null)
            {
                GeneralSettings[""] = 50;
            }

            int interval = GetIntSetting("");
            refreshTimer.Interval = interval;

            if (GeneralSettings[""] == null)
            {
                GeneralSettings[""] = 2;
            }

            interval = GetIntSetting("");
            updateTimer.Interval = interval;
        }

        /// <summary>
        /// Reads a comma-separated list by position: entries 0 to 3 fill seekSteps 0 to 3 negated
        /// and 4 to 7 as given; 4 and 5 fill seekSteps 8 and 9; later entries fill ButtonValues
        /// pairs with a positive and a negated value plus matching tooltips, ending with entry 14
        /// at slots 16 and 17. Entries past 14 are ignored.
        /// </summary>
        void LoadStepSettings()
        {
            if (GeneralSettings[StringDecoder.DecodeString("{űɪ")] == null)
            {
                GeneralSettings[StringDecoder.DecodeString("{űɪ")] = "";
            }

            string[] values = GeneralSettings[StringDecoder.DecodeString("{űɪ")].ToString().Split(new char[] { ',' });
            Button[] buttons = GetToolbarButtons();

            for (int i = 0; i < values.Length; i++)
            {
                // A decoded character is stripped from each value before parsing, and the tooltips
                // put a decoded sign in front of the value.
                string value = values[i].Replace(StringDecoder.DecodeString("!"), "");
                string plusTip = StringDecoder.DecodeString("*") + value;
                string minusTip = StringDecoder.DecodeString(",") + value;

                if (i < 4)
                {
                    seekSteps[i] = double.Parse(value) * -1d;
                    seekSteps[i + 4] = double.Parse(value);
                }
                else if (i < 6)
                {
                    seekSteps[i + 4] = double.Parse(value);
                }
                else if (i < 8)
                {
                    // Entries 6 and 7 set slots 0 and 1, and their negatives go to slots 2 and 3.
                    ButtonValues[i - 6] = int.Parse(value);
                    hintTip.SetToolTip(buttons[i - 6], plusTip);
                    ButtonValues[i - 4] = int.Parse(value) * -1;
                    hintTip.SetToolTip(buttons[i - 4], minusTip);
                }
                else if (i < 10)
                {
                    // Scaled by ten: "0.5" stores 5 in slot i - 4 and -5 in slot i - 2.
                    ButtonValues[i - 4] = (int)(double.Parse(value) * 10d);
                    ButtonValues[i - 2] = (int)(double.Parse(value) * -10d);

                    string tip = hintTip.GetToolTip(buttons[i - 4]);
                    if (!string.IsNullOrEmpty(tip))
                    {
                        // Keeps an existing tooltip's text after its first two characters and puts
                        // the new value's tip in front.
                        string rest = tip.Length > 2 ? tip.Substring(2) : tip;
                        hintTip.SetToolTip(buttons[i - 4], plusTip + rest);
                    }

                    tip = hintTip.GetToolTip(buttons[i - 2]);
                    if (!string.IsNullOrEmpty(tip))
                    {
                        string rest = tip.Length > 2 ? tip.Substring(2) : tip;
                        hintTip.SetToolTip(buttons[i - 2], minusTip + rest);
                    }
                }
                else if (i < 12)
                {
                    ButtonValues[i - 2] = int.Parse(value);
                    hintTip.SetToolTip(buttons[i - 2], plusTip);
                    ButtonValues[i] = int.Parse(value) * -1;
                    hintTip.SetToolTip(buttons[i], minusTip);
                }
                else if (i < 14)
                {
                    ButtonValues[i] = int.Parse(value);
                    hintTip.SetToolTip(buttons[i], plusTip);
                    ButtonValues[i + 2] = int.Parse(value) * -1;
                    hintTip.SetToolTip(buttons[i + 2], minusTip);
                }
                else if (i == 14)
                {
                    ButtonValues[i + 2] = int.Parse(value);
                    hintTip.SetToolTip(buttons[i + 2], plusTip);
                    ButtonValues[i + 3] = int.Parse(value) * -1;
                    hintTip.SetToolTip(buttons[i + 3], minusTip);
                }
            }
        }

        /// <summary>
        /// Converts the position to seconds, adds the offset, converts back to bytes and clamps to
        /// 0..TrackLength, so seeks before the start or past the end land on those bounds.
        /// </summary>
        private void SeekRelative(double offsetSeconds)
        {
            long position = GetCurrentPosition();

            double currentSeconds = Bass.BASS_ChannelBytes2Seconds(channelHandle, position);

            long targetPosition = Bass.BASS_ChannelSeconds2Bytes(channelHandle, currentSeconds + offsetSeconds);

            if (targetPosition < 0)
            {
                targetPosition = 0;
            }

            if (targetPosition > TrackLength)
            {
                targetPosition = TrackLength;
            }

            SeekToPosition(targetPosition);
        }

        private void HandleProgressClick(object sender, MouseEventArgs e)
        {

            // Any button other than right sets the bar width to the click's X coordinate.
            if (e.Button != MouseButtons.Right)
            {
                UpdateProgressBar(0, e.Location.X);
            }
        }

        /// <summary>
        /// With addNum 0 the width is posX; otherwise the current width grows by 2 per step. Odd
        /// widths round up and the result is clamped to 0..70, then levelTable[35 - width / 2] sets
        /// recordTimer: width 20 uses index 25, 70 uses 0 and 0 uses 35, so levelTable needs at
        /// least 36 entries.
        /// </summary>
        public void UpdateProgressBar(int addNum, int posX = 0)
        {

            int width = posX;

            if (addNum != 0)
            {
                width = progressLabel.Width + addNum * 2;
            }
            if (width % 2 == 1) { width++; }
            if (width > 70) { width = 70; }
            if (width < 0) { width = 0; }

            int interval = levelTable[35 - width / 2];
            recordTimer.Interval = interval;

            GeneralSettings[""] = interval;

            progressLabel.Width = width;


        }

        private void OnPlayClicked(object sender, EventArgs e)
        {
            Task.Run(() => PlaySelectedTrack());
        }

        private void OnPanelMouseUp(object sender, MouseEventArgs e)
        {
            // Clicks act only while the form is at compactHeight.
            if (this.Height != compactHeight)
            {
                return;
            }

            MouseButtons button = e.Button;
            if (button == MouseButtons.Left)
            {
                TogglePlayback();
                return;
            }

            if (button == MouseButtons.Right)
            {
                // XOR with 1 flips the low bit, so a saved state of 0 dispatches 1 and 1
                // dispatches 0.
                DispatchCommand(SavedCheckState ^ 1);
            }

        }
    }
}

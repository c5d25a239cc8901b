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

        private void HandleSkipForward(object sender, EventArgs e)
        {
            DispatchCommand(1);
        }

        private void ApplySavedLevel(int level)
        {
            ParseAndSortValues(level);
        }

        private void ChooseNextTrack()
        {
            int startRow = playlistGrid.CurrentRow.Index;
            int dgvIndex = 0;
            int lastRowNum = playlistGrid.Rows.Count - 1;

            string currentSongStrh = ReadSelectedValue(StringDecoder.DecodeString("kť"));
            bool lyricsVisible = LyricsTextBox.Visible;
            if (lyricsVisible)
            {
                TryOpenFile(LyricsTextBox.Text, currentSongStrh);
            }

            if (currentSongStrh != currentTrackId && currentTrackId != "")
            {
                NeedsRefresh = true;
            }

            string targetArtist;
            IEnumerable<DataGridViewRow> sameArtistRows;
            List<DataGridViewRow> sameArtistlist;
            DataGridViewRow frs;
            int listIndex;

            switch (playMode)
            {
                case 0:
                    dgvIndex = startRow + 1;
                    if (dgvIndex > lastRowNum)
                    {
                        dgvIndex = 0;
                    }

                    NeedsRefresh = true;
                    break;

                case 1:
                    if (NeedsRefresh)
                    {
                        SortAndFocusTrack(currentSongStrh);
                    }

                    frs = sortedRows.First(r => r.Cells[StringDecoder.DecodeString("kť")].Value.ToString() == currentSongStrh);
                    listIndex = sortedRows.IndexOf(frs) + 1;
                    if (listIndex == sortedRows.Count)
                    {
                        listIndex = 0;
                        NeedsRefresh = true;
                    }

                    dgvIndex = sortedRows[listIndex].Index;
                    if (dgvIndex < 0)
                    {
                        NeedsRefresh = true;
                        dgvIndex = 0;
                    }
                    break;

                case 2:
                    dgvIndex = new Random().Next(lastRowNum + 1);

                    NeedsRefresh = true;
                    break;

                case 3:
                    dgvIndex = startRow - 1;
                    if (dgvIndex < 0)
                    {
                        dgvIndex = lastRowNum;
                    }

                    NeedsRefresh = true;
                    break;

                case 4:
                    targetArtist = ReadSelectedValue("tAlbumArtist");

                    sameArtistRows = playlistGrid.Rows.Cast<DataGridViewRow>().Where(r => r.Cells["tAlbumArtist"].Value.ToString() == targetArtist);

                    bool selecdSameArtistSong = sameArtistRows.Any();
                    if (selecdSameArtistSong)
                    {
                        sameArtistlist = sameArtistRows.ToList();
                        frs = sameArtistRows.First(r => r.Cells[StringDecoder.DecodeString("kť")].Value.ToString() == currentSongStrh);

                        listIndex = sameArtistlist.IndexOf(frs) + 1;
                        if (listIndex == sameArtistlist.Count)
                        {
                            listIndex = 0;
                        }

                        dgvIndex = sameArtistlist[listIndex].Index;
                    }

                    NeedsRefresh = true;
                    break;

                case 5:
                    if (NeedsRefresh)
                    {
                        SortAndFocusTrack(currentSongStrh);
                    }

                    targetArtist = ReadSelectedValue("tAlbumArtist");

                    sameArtistRows = sortedRows.Where(r => r.Cells["tAlbumArtist"].Value.ToString() == targetArtist);

                    if (sameArtistRows.Any())
                    {
                        sameArtistlist = sameArtistRows.ToList();
                        frs = sameArtistRows.First(r => r.Cells[StringDecoder.DecodeString("kť")].Value.ToString() == currentSongStrh);

                        listIndex = sameArtistlist.IndexOf(frs) + 1;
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
        

        private void StartTrackAt(int startRow, int dgvIndex)
        {
            currentTrackId = playlistGrid.Rows[dgvIndex].Cells[StringDecoder.DecodeString("kť")].Value.ToString();

            if (startRow == dgvIndex)
            {
                aeg();
                return;
            }

            bool rowFound = IsRowVisible(dgvIndex);

            if (!rowFound)
            {
                playlistGrid.FirstDisplayedScrollingRowIndex = dgvIndex;
            }

            isRunning = false;

            try
            {
                playlistGrid.CurrentCell = playlistGrid[0, dgvIndex];

                Task.Run(() => asc());
                
            }
            catch (Exception)
            {
                msg(30, "");

                NeedsRefresh = true;
                isEditing = false;
            }
        }

        private void SortAndFocusTrack(string currentFilePath)
        {
            sortedRows = playlistGrid.Rows.Cast<DataGridViewRow>().OrderBy(row => Guid.NewGuid()).ToList();

            DataGridViewRow dgvKeyRow = sortedRows.First(row => row.Cells[StringDecoder.DecodeString("kť")].Value.ToString() == currentFilePath);

            sortedRows.Remove(dgvKeyRow);
            sortedRows.Insert(0, dgvKeyRow);

            NeedsRefresh = false;
        }

        private bool IsRowVisible(int index)
        {
            int height = playlistGrid.Height;
            int defHeight = playlistGrid.RowTemplate.Height;

            int maxVisibleRows = height / defHeight;
            int currentRow = playlistGrid.FirstDisplayedScrollingRowIndex;

            int lastRow = currentRow + maxVisibleRows - 1;

            if (index < currentRow)
            {
                return false;
            }

            if (index <= lastRow)
            {
                return true;
            }

            return false;
        }

        private void HandleModifierKeyDown(object sender, EventArgs e)
        {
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

            LoadSavedPlaylist();
        }

        private void LoadSavedPlaylist()
        {
            if (eqForm != null)
            {
                if (eqForm.Visible)
                {
                    eqForm.Close();
                }
            }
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
            JToken[] jsons = json[""].ToArray();

            try
            {
                JToken setsNum = jsons.First(asd);

                int currentNum = Array.IndexOf(columnNames, StringDecoder.DecodeString("uŭɭ"));
                while (currentNum < Array.IndexOf(columnNames, StringDecoder.DecodeString("lŦɣͥ")))
                {
                    var s = setsNum[columnNames[currentNum]] ?? "";

                    WriteNewValue(columnNames[currentNum], s.ToString(), 0);
                    currentNum++;
                }

                currentNum = Array.IndexOf(columnNames, StringDecoder.DecodeString("pŧɱ"));
                while (currentNum < Array.IndexOf(columnNames, ""))
                {
                    var s = setsNum[columnNames[currentNum]] ?? "";

                    WriteNewValue(columnNames[currentNum], s.ToString(), 0);
                    currentNum++;
                }
            }
            catch (Exception)
            {
                msg(32, "");
            }


            int listIndex = playlistGrid.SelectedRows[0].Index;
            playlistGrid.ClearSelection();
            playlistGrid.Rows[listIndex].Selected = true;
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
            if ((sender as TextBox).Focused)
            {
                PausePlayback();
            }
        }

        private void ApplySearchFilter(object ot, PreviewKeyDownEventArgs e)
        {
            Keys key = e.KeyData;

            if (key != Keys.Enter)
            {
                return;
            }

            FocusStatusLabel();

            string inputTextBoxText = (ot as TextBox).Text;
            bool searchFlag = ot.Equals(commentBox);

            if (searchFlag)
            {
                string searchFindStrh = fileNames.FirstOrDefault(findWord => findWord.StartsWith(StringDecoder.DecodeString("!")));

                if (!string.IsNullOrEmpty(searchFindStrh))
                {
                    fileNames.Remove(searchFindStrh);
                }

                if (inputTextBoxText != "")
                {
                    fileNames.Add(StringDecoder.DecodeString("!") + inputTextBoxText);
                }
            }
            else
            {
                long currectPosition = GetCurrentPosition();

                long waveFindPosition = 0;
                int selectFinstIndex = 0;

                while (selectFinstIndex < MarkerPositions.Count)
                {
                    long marker = MarkerPositions[selectFinstIndex];

                    if (waveFindPosition <= currectPosition && currectPosition < marker)
                    {
                        PositionInfo findPosSTrh = new PositionInfo()
                        {
                            posStr = Get92BaseStr(waveFindPosition, 3, true)
                        };

                        string searchFindStrh = fileNames.FirstOrDefault(findWord => findWord.StartsWith(findPosSTrh.posStr));
                        if (!string.IsNullOrEmpty(searchFindStrh)) { fileNames.Remove(searchFindStrh); }

                        if (inputTextBoxText != "")
                        {
                            fileNames.Add(findPosSTrh.posStr + StringDecoder.DecodeString("!") + inputTextBoxText);
                        }
                        break;
                    }
                    waveFindPosition = marker;
                    selectFinstIndex++;
                }

            }

            SavePlaylistFile();

            statusLabel.Visible = true;
            statusLabel.Refresh();
            System.Threading.Thread.Sleep(300);
            statusLabel.Visible = false;
        }

        private void OnBlankEvent(object sender, EventArgs e)
        {

        }

        private void SavePlaylistFile()
        {
            string saveText = ReadSelectedValue(StringDecoder.DecodeString("kť"));

            if (fileNames.Count <= 0)
            {
                OpenFileSafely(saveText + StringDecoder.DecodeString("]Ŭ"));

                return;
            }

            fileNames.Sort();
            string joinStrh = string.Join(StringDecoder.DecodeString("\u000B"), fileNames.ToArray());

            TryOpenFile(joinStrh, saveText + StringDecoder.DecodeString("]Ŭ"));

            return;
        }

        private void HandleEnterKey(object ot, PreviewKeyDownEventArgs e)
        {
            Keys key = e.KeyData;

            if (key == Keys.Enter)
            {
                FocusStatusLabel();
                return;
            }
        }


        private void OnOptionToggled(object ot, EventArgs e)
        {
            bool check = optionItem.Checked;

            if (check)
            {
                GeneralSettings[""] = 1;
                toggleState = -1;
                return;
            }

            GeneralSettings[""] = 0;
            toggleState = 1;
            
        }

        private void LoadOptionState()
        {
            toggleState = GetIntSetting("") * -2 + 1;
            int i = 1;
            if (toggleState != i)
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

        bool LoadMuteState()
        {
            GetGeneralSettingValueToString(StringDecoder.DecodeString("vŲɥ"), 1);

            bool muted = CheckedStates[GetIntSetting(StringDecoder.DecodeString("vŲɥ"))];

            muteItem.Checked = muted;
            return muted;
        }

        void LoadTimerIntervals()
        {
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

        void LoadEqualizerSettings()
        {
            if (GeneralSettings[StringDecoder.DecodeString("{űɪ")] == null)
            {
                GeneralSettings[StringDecoder.DecodeString("{űɪ")] = "";
            }

            string[] values = GeneralSettings[StringDecoder.DecodeString("{űɪ")].ToString().Split(new char[] { ',' });
            Button[] buttons = GetToolbarButtons();

            for (int i = 0; i < values.Length; i++)
            {
                string value = values[i].Replace(StringDecoder.DecodeString("!"), "");
                string plusTip = StringDecoder.DecodeString("*") + value;
                string minusTip = StringDecoder.DecodeString(",") + value;

                if (i < 4)
                {
                    equalizerGains[i] = double.Parse(value) * -1d;
                    equalizerGains[i + 4] = double.Parse(value);
                }
                else if (i < 6)
                {
                    equalizerGains[i + 4] = double.Parse(value);
                }
                else if (i < 8)
                {
                    ButtonValues[i - 6] = int.Parse(value);
                    hintTip.SetToolTip(buttons[i - 6], plusTip);
                    ButtonValues[i - 4] = int.Parse(value) * -1;
                    hintTip.SetToolTip(buttons[i - 4], minusTip);
                }
                else if (i < 10)
                {
                    ButtonValues[i - 4] = (int)(double.Parse(value) * 10d);
                    ButtonValues[i - 2] = (int)(double.Parse(value) * -10d);

                    string tip = hintTip.GetToolTip(buttons[i - 4]);
                    if (!string.IsNullOrEmpty(tip))
                    {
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

        private void SeekRelative(double value)
        {
            long plan = GetCurrentPosition();

            double plays = Bass.BASS_ChannelBytes2Seconds(channelHandle, plan);

            long bankSecond = Bass.BASS_ChannelSeconds2Bytes(channelHandle, plays + value);

            if (bankSecond < 0)
            {
                bankSecond = 0;
            }

            if (bankSecond > TrackLength)
            {
                bankSecond = TrackLength;
            }

            SeekToPosition(bankSecond);
        }

        private void HandleProgressClick(object sender, MouseEventArgs e)
        {

            MouseButtons key = e.Button;
            if (key != MouseButtons.Right)
            {
                UpdateProgressBar(0, e.Location.X);
            }
        }

        public void UpdateProgressBar(int addNum, int posX = 0)
        {

            int v = posX;
            int num = addNum;

            if (num != 0)
            {
                v = progressLabel.Width + num * 2;
            }
            if (v % 2 == 1) { v++; }
            if (v > 70) { v = 70; }
            if (v < 0) { v = 0; }

            int distence = levelTable[35 - v / 2];
            recordTimer.Interval = distence;

            GeneralSettings[""] = distence;

            progressLabel.Width = v;


        }

        private void OnPlayClicked(object sender, EventArgs e)
        {
            Task.Run(() => asc());
        }

        private void OnPanelMouseUp(object sender, MouseEventArgs e)
        {
            int otherSong = this.Height;
            int defSong = compactHeight;

            if (otherSong != defSong)
            {
                return;
            }

            MouseButtons key = e.Button;
            if (key == MouseButtons.Left)
            {
                TogglePlayback();
                return;
            }

            if (key == MouseButtons.Right)
            {
                DispatchCommand(SavedCheckState ^ 1);
            }

        }
    }
}

/*
 * Holds many of MainForm's helpers: playlist rows, imports, check-box colours, effect parameters,
 * EQ switching, key actions, playback starts, cents and gap buttons, track slots, layout and
 * files. PlaylistTable holds one row per track, filled from JSON records by FillTrackTable.
 * ShowData binds a view of that table to playlistGrid and reselects the row whose id matches the
 * selection read before the binding; other methods use that id to find the current track. Imports
 * pass through AddPageRecord, which checks that a file plays, measures it and appends a record
 * with defaults. Changes from child forms come back through public methods such as UpdateFX,
 * BossEQButton and PrivateEQButton.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using Un4seen.Bass;
using Un4seen.Bass.AddOn.Fx;

namespace PlayNow
{
    public partial class MainForm : Form
    {
        // Playlist rows: the grid is bound to PlaylistTable; the selected row is the current track.
        public void WriteNewValue(string column, object value, int selectedRowIndex)
        {
            // Writes into the selectedRowIndex-th selected row. Any exception, for example when no
            // row is selected, is swallowed and nothing is written.
            try
            {
                playlistGrid.SelectedRows[selectedRowIndex].Cells[column].Value = value;
            }
            catch (Exception)
            {
            }
        }

        private void WriteNewSepSrcValue(JToken[] tracks, int selectedRowIndex, string column)
        {
            // The whole track array is passed as the cell value.
            WriteNewValue(column, tracks, selectedRowIndex);
        }

        private bool IsCurrentTrackRow(DataRow row)
        {
            // A row is the current track when its id column, compared as text, equals the selected
            // row's id.
            return row[StringDecoder.DecodeString("kť")].ToString() == ReadSelectedValue(StringDecoder.DecodeString("kť"));
        }

        private bool IsCurrentTrackToken(JToken track)
        {
            // Same test for a JSON track; a token without an id casts to null.
            return (string)track[StringDecoder.DecodeString("kť")] == ReadSelectedValue(StringDecoder.DecodeString("kť"));
        }

        private void FillTrackTable(JToken[] tracks, bool append)
        {
            // append false replaces all rows; true keeps them, as AddPageRecord does for each
            // imported file.
            if (!append)
            {
                PlaylistTable.Rows.Clear();
            }
            foreach (JToken track in tracks)
            {
                DataRow row = PlaylistTable.NewRow();
                foreach (DataColumn column in PlaylistTable.Columns)
                {
                    JToken value = track[column.ColumnName];
                    // Non-string columns are filled through ParseChannelJson; a missing value is
                    // parsed as the empty array "[]".
                    if (column.DataType != typeof(string))
                    {
                        row[column] = ParseChannelJson(value == null ? "[]" : value.ToString());
                    }
                    else if (value != null)
                    {
                        // A missing string value leaves that column at its default.
                        row[column] = value.ToString();
                    }
                }
                PlaylistTable.Rows.Add(row);
            }
            // A fresh, unfiltered view is bound, so a search filter shown before the fill is not
            // applied afterwards.
            ShowData(new DataView(PlaylistTable));
        }

        public string AddPageRecord(string path, string title)
        {
            // Returns null for an unplayable path; ImportFiles counts a file as imported only when
            // the same path comes back.
            if (!IsPlayableStream(path))
            {
                return null;
            }
            long[] levels = MeasureFileLevels(path);
            // Each record gets a new 32-hex-digit id ("N" format) and a default for every other
            // field; the title falls back to the file name without extension. The EQ entry, under
            // the key that BossEQButton and PrivateEQButton use, is "^" (off) followed by 19
            // copies of one character, one for each band SetEqStatus reads.
            JObject record = new JObject
            {
                { StringDecoder.DecodeString("kť"), Guid.NewGuid().ToString("N") },
                { StringDecoder.DecodeString("qŭɷͮѤ"), title ?? Path.GetFileNameWithoutExtension(path) },
                { StringDecoder.DecodeString("tŢɶͩ"), path },
                { StringDecoder.DecodeString("tŦɣͪ"), levels[0].ToString() },
                { StringDecoder.DecodeString("lŦɣͥ"), levels[1].ToString() },
                { StringDecoder.DecodeString("pŧɱ"), "-1" },
                { StringDecoder.DecodeString("aŲɬ"), "-1" },
                { StringDecoder.DecodeString("wųɝ͵"), "-1" },
                { StringDecoder.DecodeString("fūɶͬѵ"), "-1" },
                { StringDecoder.DecodeString("dţɱ"), "0" },
                { StringDecoder.DecodeString("hŧɸ"), StringDecoder.DecodeString("1") },
                { StringDecoder.DecodeString("gŦɬ͵"), "0" },
                { StringDecoder.DecodeString("wųɝͱ"), StringDecoder.DecodeString("2Ĳȱ") },
                { StringDecoder.DecodeString("uŭɭ"), StringDecoder.DecodeString("2Ĳȱ") },
                { StringDecoder.DecodeString("gŰ"), StringDecoder.DecodeString("^") + new string(Get36baseStr(15, 1)[0], 19) },
                { StringDecoder.DecodeString("hŬɭͱ"), "0" },
                { StringDecoder.DecodeString("fŢɰͲ"), "" }
            };
            FillTrackTable(new JToken[] { record }, true);
            return path;
        }

        private void ShowData(DataView view)
        {
            // The id is read before the DataSource changes, because rebinding resets the grid's
            // selection.
            string id = ReadSelectedValue(StringDecoder.DecodeString("kť"));
            playlistGrid.DataSource = view;
            foreach (DataGridViewRow row in playlistGrid.Rows)
            {
                // With no selected id, the first real row is selected; otherwise the row with that
                // id is selected, and if none matches, this loop selects nothing.
                if (!row.IsNewRow && (id == null || row.Cells[StringDecoder.DecodeString("kť")].Value.ToString() == id))
                {
                    playlistGrid.CurrentCell = row.Cells[0];
                    row.Selected = true;
                    break;
                }
            }
        }

        private void RunSearch(int column)
        {
            DataView view = new DataView(PlaylistTable);
            // Single quotes are doubled, and [, ], * and % are wrapped in brackets so LIKE takes
            // them literally: searching for 50% gives LIKE '%50[%]%'.
            view.RowFilter = string.Format("[{0}] LIKE '%{1}%'", PlaylistTable.Columns[column].ColumnName, Regex.Replace(searchBox.Text.Replace("'", "''"), @"[\[\]*%]", "[$0]"));
            PlaylistView = view;
            ShowData(view);
        }

        // Import: Ctrl+O, a path typed in the search box (mode 2), files dropped on the program.
        private void ImportFilesFromDialog()
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Multiselect = true;
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                ImportFiles(dialog.FileNames);
            }
        }

        private void DirectImportFromExplorer(bool recursive)
        {
            string path = searchBox.Text.Trim();
            // A folder is expanded to its files, including all subfolders when recursive is true.
            // Any other text is passed on as one path, and AddPageRecord rejects it if it does not
            // play.
            ImportFiles(Directory.Exists(path) ? Directory.GetFiles(path, StringDecoder.DecodeString("+"), recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly) : new string[] { path });
        }

        private void ImportFiles(string[] files)
        {
            ShowImportProgress(files.Length, 0, true, null);
            List<string> imported = new List<string>();
            foreach (string file in files)
            {
                if (AddPageRecord(file, null) == file)
                {
                    imported.Add(Path.GetFileName(file));
                }
            }
            // total counts every path given, so 3/5 means two were rejected.
            ReportImportResults(imported, files.Length);
        }

        private void ReportImportResults(List<string> imported, int total)
        {
            if (importForm != null && importForm.Visible)
            {
                importForm.Close();
            }
            HeaderPanel.Visible = true;
            // The playlist panel is shown only when the grid has rows.
            PlaylistPanel.Visible = playlistGrid.Rows.Count > 0;
            // The caption is imported/total, and the body lists the imported file names one per
            // line.
            MessageBox.Show(string.Join(Environment.NewLine, imported), imported.Count + "/" + total);
        }

        // Every control under root, and the items of its tool strips (menus), in Controls order.
        public object[] GetAllControls(Control root)
        {
            // The walk is depth-first: each control, then its tool-strip items if it is a
            // ToolStrip, then its own children.
            List<object> all = new List<object>();
            foreach (Control control in root.Controls)
            {
                all.Add(control);
                if (control is ToolStrip)
                {
                    AddToolStripItems(((ToolStrip)control).Items, all);
                }
                all.AddRange(GetAllControls(control));
            }
            return all.ToArray();
        }

        private void AddToolStripItems(ToolStripItemCollection items, List<object> all)
        {
            foreach (ToolStripItem item in items)
            {
                all.Add(item);
                if (item is ToolStripDropDownItem)
                {
                    // Drop-down items are walked recursively, so nested menu entries are included.
                    AddToolStripItems(((ToolStripDropDownItem)item).DropDownItems, all);
                }
            }
        }

        // Colours of button-style check boxes: text readable on the checked/unchecked colour, hover by state.
        private void Update(object control)
        {
            AdjustTextColorAndHoverColorOnTheCheckbox(control, false);
        }

        public void AdjustTextColorAndHoverColorOnTheCheckbox(object sender, bool flag)
        {
            CheckBox box = sender as CheckBox;
            if (box == null)
            {
                return;
            }
            // The text colour is chosen for contrast against the colour the box shows:
            // checkBoxColor when checked, bkColor otherwise.
            box.ForeColor = GetContrastForeColor(box.Checked ? checkBoxColor : bkColor, foreColor);
            AdjustHoverColorOnTheBypassCheckbox(box);
        }

        private void AdjustHoverColorOnTheBypassCheckbox(CheckBox box)
        {
            // A checked box keeps checkBoxColor on hover; an unchecked one hovers in subColor.
            box.FlatAppearance.MouseOverBackColor = box.Checked ? checkBoxColor : subColor;
        }

        private void RefreshSlotCheckBoxColors()
        {
            // Recolours the slot boxes plus four fixed check boxes.
            foreach (CheckBox box in slotCheckBoxes.Concat(new CheckBox[] { SaveSettingsCheckBox, loadLyricsCheck, recordCheckBox, compactCheckBox }))
            {
                AdjustTextColorAndHoverColorOnTheCheckbox(box, false);
            }
        }

        private void HighlightFxControls()
        {
            FxCheckBox.ForeColor = GetContrastForeColor(checkBoxColor, foreColor);
        }

        private void ResetFxControls()
        {
            FxCheckBox.ForeColor = foreColor;
        }

        private void RefreshFxControls()
        {
            FxCheckBox.Refresh();
        }

        private void MarkItem(string item, bool mark)
        {
            foreach (Control control in Controls.Find(item, true))
            {
                // Controls.Find with true searches all descendants, so every control with that
                // name is marked or unmarked.
                control.BackColor = mark ? checkBoxColor : bkColor;
            }
        }

        // Effects: the window's 4 values go into 4 fields of the effect's own parameters; a null one stays as it is.
        public void UpdateFX(int fxIndex, float?[] values)
        {
            // fxIndex follows FormFX's row order (chorus, phaser, reverb, compressor) and picks
            // that effect's handle; an index outside 0-3 throws here, before the switch.
            int fx = new int[] { _fxChorus, _fxPhaser, _fxReverb, _fxComp }[fxIndex];
            switch (fxIndex)
            {
                case 0:
                    BASS_BFX_CHORUS chorus = new BASS_BFX_CHORUS();
                    // Current parameters are read first, so fields this code does not set, and
                    // null values, keep what the effect already had.
                    Bass.BASS_FXGetParameters(fx, chorus);
                    chorus.fDryMix = values[0] ?? chorus.fDryMix;
                    chorus.fWetMix = values[1] ?? chorus.fWetMix;
                    chorus.fFeedback = values[2] ?? chorus.fFeedback;
                    chorus.fRate = values[3] ?? chorus.fRate;
                    Bass.BASS_FXSetParameters(fx, chorus);
                    break;
                case 1:
                    BASS_BFX_PHASER phaser = new BASS_BFX_PHASER();
                    Bass.BASS_FXGetParameters(fx, phaser);
                    phaser.fDryMix = values[0] ?? phaser.fDryMix;
                    phaser.fWetMix = values[1] ?? phaser.fWetMix;
                    phaser.fFeedback = values[2] ?? phaser.fFeedback;
                    phaser.fRate = values[3] ?? phaser.fRate;
                    Bass.BASS_FXSetParameters(fx, phaser);
                    break;
                case 2:
                    BASS_BFX_FREEVERB reverb = new BASS_BFX_FREEVERB();
                    Bass.BASS_FXGetParameters(fx, reverb);
                    reverb.fDryMix = values[0] ?? reverb.fDryMix;
                    reverb.fWetMix = values[1] ?? reverb.fWetMix;
                    reverb.fRoomSize = values[2] ?? reverb.fRoomSize;
                    reverb.fDamp = values[3] ?? reverb.fDamp;
                    Bass.BASS_FXSetParameters(fx, reverb);
                    break;
                case 3:
                    BASS_BFX_COMPRESSOR2 compressor = new BASS_BFX_COMPRESSOR2();
                    Bass.BASS_FXGetParameters(fx, compressor);
                    // For the compressor, the four values are gain, threshold, ratio and attack
                    // instead of dry mix, wet mix and the rest.
                    compressor.fGain = values[0] ?? compressor.fGain;
                    compressor.fThreshold = values[1] ?? compressor.fThreshold;
                    compressor.fRatio = values[2] ?? compressor.fRatio;
                    compressor.fAttack = values[3] ?? compressor.fAttack;
                    Bass.BASS_FXSetParameters(fx, compressor);
                    break;
            }
        }

        // Per-track state restored by PlayTrack: loop box flags, memo lines and comment.
        private void SetCheckedFlags(string flags, int count)
        {
            // The loop stops at the shortest of count, flags and checkBoxes. Only '1' checks a box
            // and any other character clears it: "10x" with count 3 gives on, off, off.
            for (int i = 0; i < count && i < flags.Length && i < checkBoxes.Count; i++)
            {
                checkBoxes[i].Checked = flags[i] == '1';
            }
        }

        private void SetLyricsSource(string id)
        {
            // The memo file path is built from the track id; when no file exists, memoLines is an
            // empty list.
            string path = StringDecoder.DecodeString("") + id + StringDecoder.DecodeString("]Ŭ");
            // The file text is split on a separator string, keeping empty pieces, so line
            // positions are preserved.
            memoLines = File.Exists(path) ? File.ReadAllText(path, Encoding.GetEncoding(StringDecoder.DecodeString("PŐɅ̯й"))).Split(new string[] { StringDecoder.DecodeString("\u000B") }, StringSplitOptions.None).ToList() : new List<string>();
            // The comment box gets the text after the marker of the first memo line that starts
            // with the given prefix; with no such line, it gets the result for "".
            commentBox.Text = GetTextAfterMarker(memoLines.FirstOrDefault(s => s.StartsWith(StringDecoder.DecodeString("!"))) ?? "");
            memoBox.Text = "";
        }

        // EQ: tens of EQ_ButtonStatus = general (boss) EQ on, ones = the track's own EQ on; "^" in front of an EQ string = off.
        public void BossEQButton(bool enable, bool fromEqForm)
        {
            // Every "^" is stripped first, so disabling twice does not stack markers: "^abc" stays
            // "^abc".
            string eq = GeneralSettings[StringDecoder.DecodeString("gŰ")].ToString().Replace(StringDecoder.DecodeString("^"), "");
            GeneralSettings[StringDecoder.DecodeString("gŰ")] = enable ? eq : StringDecoder.DecodeString("^") + eq;
            // priv_eq is refreshed from the selected track so SetEqStatus sees the current track's
            // string.
            priv_eq = ReadSelectedValue(StringDecoder.DecodeString("gŰ"));
            // Only the tens digit changes: status 1 becomes 11 when enabled, and 11 becomes 1 when
            // disabled.
            SetEqStatus(EQ_ButtonStatus % 10 + (enable ? 10 : 0), enable && fromEqForm, fromEqForm);
        }

        public void PrivateEQButton(bool enable, bool fromEqForm)
        {
            string eq = ReadSelectedValue(StringDecoder.DecodeString("gŰ")).Replace(StringDecoder.DecodeString("^"), "");
            priv_eq = enable ? eq : StringDecoder.DecodeString("^") + eq;
            // The track's EQ string is written back to the first selected row.
            WriteNewValue(StringDecoder.DecodeString("gŰ"), priv_eq, 0);
            // Only the ones digit changes: 10 becomes 11 when enabled, and 11 becomes 10 when
            // disabled.
            SetEqStatus(EQ_ButtonStatus / 10 * 10 + (enable ? 1 : 0), enable && fromEqForm, fromEqForm);
        }

        // From FormEQ the form's gains (GainList) stay as they are; the form re-enables the EQ buttons when it closes.
        private void SetEqStatus(int status, bool formGains, bool fromEqForm)
        {
            EQ_ButtonStatus = status;
            // Any status of 10 or more uses the general string, so the general EQ takes precedence
            // when both are on.
            string eq = status > 9 ? GeneralSettings[StringDecoder.DecodeString("gŰ")].ToString() : priv_eq;
            for (int band = 0; band < 19; band++)
            {
                // Each band's gain is the GainList value when formGains is set, 0 when both EQs
                // are off, or otherwise the band's character read by Get10BaseInt minus 15, so a
                // character worth 15 gives 0. The string therefore needs at least 19 characters.
                UpdateEQ(band, formGains ? GainList[band] : status == 0 ? 0 : Get10BaseInt(eq[band].ToString()) - 15, !fromEqForm && status > 0);
            }
            if (!fromEqForm)
            {
                EQ_GUI_Enable();
            }
        }

        // Keys
        private bool IsTextBoxFocused(bool digits)
        {
            // With digits false, offsetTextBox does not count as a focused text box, so non-digit
            // shortcuts still act while it has focus.
            return ActiveControl is TextBoxBase && (digits || ActiveControl != offsetTextBox);
        }

        private void ToggleCheckBox(int index)
        {
            // Ignored while typing in a text box, for an index beyond the list, or for a hidden
            // box.
            if (IsTextBoxFocused(false) || index >= checkBoxes.Count || !checkBoxes[index].Visible)
            {
                return;
            }
            checkBoxes[index].Checked = !checkBoxes[index].Checked;
        }

        private void ShowEffectsForm()
        {
            // Goes through the Fx button's click handler, so opening by key takes the same path as
            // a click.
            OnFxButtonClick(FxCheckBox, EventArgs.Empty);
        }

        private void CloseEffectsForm()
        {
            if (EffectsForm != null && EffectsForm.Visible)
            {
                EffectsForm.Close();
            }
        }

        private void ToggleMenuBar()
        {
            MenuBar.Visible = !MenuBar.Visible;
        }

        private void ResizeLayout()
        {
            // The layout change is driven through compactCheckBox's checked state.
            compactCheckBox.Checked = !compactCheckBox.Checked;
        }

        private void MinimizeChildWindows(bool self)
        {
            // Only visible child windows are minimised; null ones are skipped.
            foreach (Form form in new Form[] { eqForm, EffectsForm })
            {
                if (form != null && form.Visible)
                {
                    form.WindowState = FormWindowState.Minimized;
                }
            }
            if (self)
            {
                WindowState = FormWindowState.Minimized;
            }
        }

        // Start of a track: from its beginning, after the count-in clicks when the track has them (autoOffsetValue = clicks, Bpm = their pace).
        private void RestartTrack()
        {
            PausePlayback();
            SeekToPosition(0);
            // The count-in is skipped when there are no clicks or the tempo is under 30, which
            // also avoids dividing by zero. Plain playback also starts when PlayCountIn returns
            // false. The click interval is 60000/Bpm ms: 120 BPM gives 500 ms.
            if (autoOffsetValue < 1 || Bpm < 30 || !PlayCountIn(autoOffsetValue, 60000 / Bpm, savedOffset))
            {
                StartWithDelay(channelHandle, 0, 0);
            }
            // isSwitchingTrack is cleared only after playback has been started.
            isSwitchingTrack = false;
        }

        private void PlaySelectedTrack()
        {
            // Invoke runs SetTitleLabel on the UI thread and waits for it before the track is
            // loaded.
            Invoke(new Action<bool>(SetTitleLabel), true);
            PlayTrack(0);
            RestartTrack();
        }

        private void StartPreviousTrack()
        {
            if (LyricsTextBox.Visible)
            {
                // Edited lyrics are saved under the current track's id before the selection moves.
                WriteOrDeleteFile(LyricsTextBox.Text, ReadSelectedValue(StringDecoder.DecodeString("kť")));
            }
            int row = playlistGrid.CurrentRow.Index;
            // Moves to the previous row, wrapping from the first row to the last.
            StartTrackAt(row, row > 0 ? row - 1 : playlistGrid.Rows.Count - 1);
        }

        private void ResetPlayback()
        {
            ReleaseCountIn();
        }

        private void ResetPlaybackState()
        {
            currentSegmentStart = -1L;
        }

        private void ShutdownPlayer()
        {
            refreshTimer.Stop();
            updateTimer.Stop();
            recordTimer.Stop();
        }

        // Volume: RepeatCheck on mutes (BaseVolume 0 stops the volume watchdog), off pauses and restores the level.
        private void SlideVolume(float volume, bool fade, float seconds)
        {
            BaseVolume = volume;
            // The fade time goes in milliseconds only when fade is requested and seconds > 0, so
            // 0.5 s gives 500; otherwise 0 is passed.
            SetChannelVolume(volume, fade && seconds > 0 ? (int)(seconds * 1000) : 0);
        }

        private void PauseAfterDelay(int milliseconds)
        {
            // Blocks the calling thread for the delay, then pauses and restores the base volume.
            System.Threading.Thread.Sleep(milliseconds);
            PausePlayback();
            ApplyBaseVolume();
        }

        // Cents button: in the second notation (IsAltCentsNotation) "-" is shown as signPlaceholder.
        private void SetGainMode(string mode)
        {
            // The alternative notation is used only when mode equals this value; any other mode
            // selects the normal one.
            IsAltCentsNotation = mode == StringDecoder.DecodeString("JŻ");
        }

        private float ParseSignedValue(string text)
        {
            float value;
            // AllowTrailingSign accepts "5-" as -5; text that fails to parse gives 0.
            float.TryParse(text, NumberStyles.Float | NumberStyles.AllowTrailingSign, CultureInfo.CurrentCulture, out value);
            return value;
        }

        private void StepCents(Button button, int delta)
        {
            if (!IsAltCentsNotation)
            {
                // The normal notation is handled by ApplyNumericText with the range -500 to 500.
                ApplyNumericText(button, delta, -500, 500, true, "");
                return;
            }
            // The placeholder becomes a minus sign for parsing and back again for display, so "-"
            // is never shown in this notation; no range is applied on this path.
            float value = ParseSignedValue(button.Text.Replace(signPlaceholder, StringDecoder.DecodeString("-"))) + delta;
            button.Text = value.ToString().Replace(StringDecoder.DecodeString("-"), signPlaceholder);
        }

        private void StepCentsCoarse(int delta)
        {
            // A coarse step is delta times ButtonValues[5]. ApplyBandValue uses ButtonValues[4 +
            // step], so its step 1 uses the same entry.
            StepCents(CentsButton, delta * ButtonValues[5]);
        }

        private void ApplyBandValue(int step)
        {
            StepCents(CentsButton, ButtonValues[4 + step]);
        }

        private void ResetButtonValue(string mode)
        {
            SetGainMode(mode);
            CentsButton.Text = "0";
        }

        private void SetSliderValue(string key, int delta)
        {
            // The setting is parsed as an int, so a non-numeric stored value throws; both labels
            // are refreshed whichever key changed.
            GeneralSettings[key] = int.Parse(GetGeneralSettingValueToString(key, 0)) + delta;
            tenthsButton.Text = tenthsLabel + GetGeneralSettingValueToString(StringDecoder.DecodeString("wťɷͫѮ"), 0);
            scaleButton.Text = scaleLabel + GetGeneralSettingValueToString(StringDecoder.DecodeString("cŢɫͯ"), 0);
        }

        // Gap buttons: label + one digit (GroupSizes).
        private void ProcessButtonText(Button button)
        {
            // The label is the text minus its last character, the digit, which ApplyNumericText
            // gets with delta 0 and range 0 to 5.
            ApplyNumericText(button, 0, 0, 5, false, button.Text.Substring(0, button.Text.Length - 1));
        }

        private void RefreshButtonLabels()
        {
            hundredsButton.Text = hundredsLabel + GroupSizes[0];
            tensButton.Text = tensLabel + GroupSizes[1];
            onesButton.Text = onesLabel + GroupSizes[2];
        }

        // Sources (slots 0..8) of a multi-track song.
        private void RefreshTrackControls()
        {
            CheckBox[] boxes = slotCheckBoxes;
            for (int i = 0; i < boxes.Length; i++)
            {
                // DefaultTexts needs at least one entry per slot check box.
                boxes[i].Text = DefaultTexts[i];
            }
        }

        private void OnTrackMenuItemClick(object sender, EventArgs e)
        {
            // The target slot comes from the text after the first '_' in the menu item's name: an
            // item named x_3 gives 3.
            int target = int.Parse(((ToolStripItem)sender).Name.Split('_')[1]);
            // The source is the slot of the check box the menu was opened on, or -1 if it is not
            // one of them.
            int source = Array.IndexOf(slotCheckBoxes, TrackMenu.SourceControl);
            // Tracks in the source and target slots trade slots; all other tracks keep theirs.
            foreach (JToken track in Tracks)
            {
                int slot = int.Parse(track[StringDecoder.DecodeString("o")].ToString());
                if (slot == source)
                {
                    track[StringDecoder.DecodeString("o")] = target.ToString();
                }
                else if (slot == target)
                {
                    track[StringDecoder.DecodeString("o")] = source.ToString();
                }
            }
            WriteNewSepSrcValue(Tracks, 0, StringDecoder.DecodeString(""));
            RefreshTrackControls();
            // The song is loaded again so the new slot order takes effect.
            PlayTrack(3);
        }

        private void LoadTracks(bool replace)
        {
            // Imports twice from the Stems folder under SaveFilesPath, first with the third field
            // "0" and then "1"; any failure is swallowed.
            string[] separationProperties = new string[] { ReadSelectedValue("name"), Path.Combine(GetGeneralSettingValueToString("SaveFilesPath", null), "Stems"), "0", "0" };
            try
            {
                AutoImportNewStemTracks(separationProperties, replace);
                separationProperties[2] = "1";
                AutoImportNewStemTracks(separationProperties, replace);
            }
            catch (Exception)
            {
            }
        }

        private void ApplyMixerDefaults(bool toggleMixerMode)
        {
            // Invoke runs the change on the UI thread and waits for it.
            Invoke(new Action<bool>(UpdateSlotPanelsVisibility), toggleMixerMode);
        }

        private int GetCurrentModeValue()
        {
            return channelModeIndex;
        }

        private string GetAudioDirectory(bool useLast)
        {
            // lastDirectory is used only when useLast is set and the folder still exists;
            // otherwise the selected track's folder is returned.
            if (useLast && Directory.Exists(lastDirectory))
            {
                return lastDirectory;
            }
            return Path.GetDirectoryName(ReadSelectedValue(StringDecoder.DecodeString("tŢɶͩ")));
        }

        // Layout
        private void PrepareLayoutChange()
        {
            adjustTimer.Stop();
            selectionTimer.Stop();
        }

        private void ShowLayoutHint(bool show)
        {
            if (show)
            {
                // Shows compactCheckBox's own tooltip text for 3 seconds.
                hintTip.Show(hintTip.GetToolTip(compactCheckBox), compactCheckBox, 3000);
            }
        }

        private void ShowPathSummary()
        {
            // Shows the selected track's path first, then the path of each entry in Tracks, one
            // per line.
            string[] paths = Tracks.Select(t => t[StringDecoder.DecodeString("tŢɶͩ")].ToString()).ToArray();
            MessageBox.Show(ReadSelectedValue(StringDecoder.DecodeString("tŢɶͩ")) + Environment.NewLine + string.Join(Environment.NewLine, paths));
        }

        // Files
        private void DeleteFileIfExists(string path)
        {
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }

        // Commits the edits and deletions made through the grid to PlaylistTable.
        private void FlushPendingChanges()
        {
            // EndEdit comes first so a cell still being edited reaches the table. AcceptChanges
            // then makes pending deletions final and marks every row unchanged.
            playlistGrid.EndEdit();
            PlaylistTable.AcceptChanges();
        }
    }
}

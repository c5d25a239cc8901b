using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using Newtonsoft.Json.Linq;
using Un4seen.Bass;

namespace PlayNow
{
    public partial class MainForm : Form
    {
        #region event handlers

        // BUTTON MOUSE - CHANGE OR RESET VALUE
        void AdjustValueOnMouse(object sender, MouseEventArgs e)
        {
            Button btn = (Button)sender;
            // The toolbar buttons are searched first; a sender found there is a step button,
            // otherwise it is treated as one of the value buttons below.
            Button[] toolbarButtons = GetToolbarButtons();

            int index;
            #region Available Buttons
            // Order matters: position n is the display for toolbar group n and also the index into
            // defaultTexts.
            Button[] valueButtons = new Button[] {
                SemitoneButton,
                CentsButton,
                TempoButton,
                BpmButton,
                TrackVolumeButton,
            };
            #endregion
            #region commands
            string[] defaultTexts = new string[] {
                        "one",
                        "3",
                        "2",
                        Bpm.ToString(),
                        "2",
            };
            #endregion

            index = Array.IndexOf(toolbarButtons, btn);
            int i = index;
            if (i > -1)
            {
                // Right clicks on step buttons do nothing; only other mouse buttons change a
                // value.
                if (e.Button == MouseButtons.Right) { return; }
                // Toolbar buttons come in runs of four per value, so index / 4 picks the value:
                // index 6 gives group 1, the cents display.
                int group = index / 4;
                switch (group)
                {
                    case 0:
                        // Semitone group, passed the limits -24 and 36; the true flag is passed
                        // only for this group and the cents group, the two whose limits go below
                        // zero.
                        ApplyNumericText(valueButtons[group], ButtonValues[index], -24, 36, true, "");
                        break;
                    case 1:
                        // In the alternative cents notation the step goes to ApplyBandValue with
                        // the button's position inside its run of four, for example index 6 gives
                        // i = 2.
                        if (IsAltCentsNotation)
                        {
                            i = index - 4 * group;
                            ApplyBandValue(i);
                        }
                        else
                        {
                            ApplyNumericText(valueButtons[group], ButtonValues[index], -500, 500, true, "");
                        }
                        break;
                    case 2:
                        // Tempo group, passed the limits 5 and 400.
                        ApplyNumericText(valueButtons[group], ButtonValues[index], 5, 400, false, "");
                        break;
                    case 3:
                        // BPM group, passed the limits 30 and 300.
                        ApplyNumericText(valueButtons[group], ButtonValues[index], 30, 300, false, "");
                        break;
                    case 4:
                        // Track volume group, passed the limits 20 and 200.
                        ApplyNumericText(valueButtons[group], ButtonValues[index], 20, 200, false, "");
                        break;
                    default:
                        break;
                }
                // Returning here skips FocusStatusLabel, which only the value-button path below
                // reaches.
                return;
            }

            // Otherwise the sender is a value button itself, and clicking it restores its value.
            index = Array.IndexOf(valueButtons, btn);
            switch (index)
            {
                case 0:
                    // While IsBossKeyEnabled is set, the semitone display is left as it is and
                    // message 25 is shown instead.
                    if (IsBossKeyEnabled)
                    {
                        msg(25, "");
                        break;
                    }
                    valueButtons[index].Text = defaultTexts[index];
                    break;
                case 1:
                    // The cents display is the one value not taken from defaultTexts; it goes
                    // through ResetButtonValue with the "tempo" key.
                    ResetButtonValue("tempo");
                    break;
                default:
                    // Tempo, BPM and track volume get their default text; the BPM default is the
                    // current Bpm value at the time of the click.
                    valueButtons[index].Text = defaultTexts[index];
                    break;
            }
            FocusStatusLabel();
        }

        /// <summary>
        /// Unchecks each bypass box and refreshes its hover colour. IsResetting stays true for the
        /// whole loop, so the CheckedChanged events raised here return early in
        /// OnEffectCheckChanged instead of rewriting audio attributes.
        /// </summary>
        void ClearAllCheckboxes()
        {
            IsResetting = true;
            CheckBox[] bypassCheckBoxes = new CheckBox[] { SemitoneBypassCheck, CentsBypassCheck, TempoBypassCheck, TrackVolumeBypassCheck };

            int i;
            for (i = 0; i < bypassCheckBoxes.Length; i++)
            {
                bypassCheckBoxes[i].Checked = false;
                AdjustHoverColorOnTheBypassCheckbox(bypassCheckBoxes[i]);
            }
            IsResetting = false;
        }

        /// <summary>
        /// Applies or lifts the bypass for one effect. Checking a box writes a neutral value to the
        /// BASS channel, and unchecking it reapplies the current setting through ApplyPitch,
        /// ApplyTempoSetting or ApplyTrackVolume. The sender must be one of the four bypass boxes,
        /// whose order here fixes the meaning of each case.
        /// </summary>
        void OnEffectCheckChanged(object sender, EventArgs e)
        {
            if (IsResetting == true) { return; }
            CheckBox checkBox = (CheckBox)sender;
            CheckBox[] bypassCheckBoxes = new CheckBox[] { SemitoneBypassCheck, CentsBypassCheck, TempoBypassCheck, TrackVolumeBypassCheck };

            int CheckBoxIndex = Array.IndexOf(bypassCheckBoxes, checkBox);

            if (bypassCheckBoxes[CheckBoxIndex].Checked)
            {
                switch (CheckBoxIndex)
                {
                    case 0:
                        float gainPitch = 0.0f;
                        float gainValue;
                        // Bypassing the first box keeps only the cents part of the pitch: zero if
                        // cents is also bypassed, otherwise the cents text parsed in whichever
                        // notation is active. For example, 50 cents gives a pitch of 0.5
                        // semitones.
                        if (CentsBypassCheck.Checked)
                        {
                            gainValue = 0.0f;
                        }
                        else if (IsAltCentsNotation)
                        {
                            gainValue = ParseSignedValue(CentsButton.Text.Replace(signPlaceholder, StringDecoder.DecodeString("-")));
                        }
                        else
                        {
                            // A text that does not parse leaves gainValue at 0, so the pitch
                            // becomes zero.
                            float.TryParse(CentsButton.Text, out gainValue);
                        }
                        gainPitch += gainValue / 100f;
                        Bass.BASS_ChannelSetAttribute(channelHandle, BASSAttribute.BASS_ATTRIB_TEMPO_PITCH, gainPitch);
                        break;
                    case 1:
                        float balancePitch = 0.0f;
                        float balanceValue;
                        // Bypassing the second box keeps only the semitone part, or zero if
                        // semitones are bypassed too; the cents part is dropped.
                        float.TryParse(SemitoneButton.Text, out balanceValue);
                        if (SemitoneBypassCheck.Checked)
                        {
                            balanceValue = 0f;
                        }
                        balancePitch += balanceValue;
                        Bass.BASS_ChannelSetAttribute(channelHandle, BASSAttribute.BASS_ATTRIB_TEMPO_PITCH, balancePitch);
                        break;
                    case 2:
                        // The BASS_FX tempo attribute is a percent change, so 0 plays at unchanged
                        // speed.
                        Bass.BASS_ChannelSetAttribute(channelHandle, BASSAttribute.BASS_ATTRIB_TEMPO, 0f);
                        break;
                    case 3:
                        // The volume bypass only sets the percent to 100; this handler writes no
                        // channel attribute for it.
                        TrackVolumePercent = 100;
                        break;
                    default:
                        break;
                }
            }
            else
            {
                switch (CheckBoxIndex)
                {
                    case 0:
                        ApplyPitch();
                        break;
                    case 1:
                        ApplyPitch();
                        break;
                    case 2:
                        ApplyTempoSetting();
                        break;
                    case 3:
                        ApplyTrackVolume();
                        break;
                    default:
                        break;
                }
            }
            CheckBox[] checkboxesArray = new CheckBox[] { SemitoneBypassCheck, CentsBypassCheck, TempoBypassCheck, TrackVolumeBypassCheck };
            // The hover colour is refreshed for the box that changed, whichever branch ran.
            AdjustHoverColorOnTheBypassCheckbox(checkboxesArray[CheckBoxIndex]);
        }
        
        void OnPanelPaint(object sender, PaintEventArgs e)
        {
        }

        /// <summary>
        /// When IsFxShowing is false, a click opens a new effects window and hides this button
        /// until ShowFXButton shows it again. When it is true, the effects context menu opens just
        /// below the button instead.
        /// </summary>
        void OnFxButtonClick(object sender, EventArgs e)
        {
            if (IsFxShowing == false)
            {
                FocusStatusLabel();
                EffectsForm = new FormFX();
                EffectsForm.Master = this;
                EffectsForm.Focus();
                EffectsForm.Show();
                EffectsForm.BackColor = bkColor;
                FxCheckBox.Visible = false;
            }
            else
            {
                FxContextMenu.Show(FxCheckBox, new Point(0, FxCheckBox.Height));
                // If Show left the menu hidden, it is made visible only when it has at least one
                // item.
                if (FxContextMenu.Visible == false)
                {
                    if (FxContextMenu.Items.Count > 0)
                    {
                        FxContextMenu.Visible = true;
                    }
                }
            }
        }
        /// <summary>
        /// Counterpart to the hiding in OnFxButtonClick: refreshes the checkbox colours and shows
        /// the effects button again.
        /// </summary>
        public void ShowFXButton()
        {
            RefreshCheckBoxColors();
            FxCheckBox.Visible = true;
        }
        #region EditModeTable
        // SET EDIT MODE
        void EnterEditMode(object sender, EventArgs e)
        {
            DoneMenuItem.Visible = true;
            EditModeMenuItem.Visible = false;
            IsEditMode = true;
            // Edit mode releases the audio stream and turns on multi-row selection, which the
            // group and delete handlers work through.
            ReleaseStream();
            playlistGrid.MultiSelect = true;
            PlaylistPanel.Visible = false;
            MenuBar.Visible = false;
            // Each child window that exists and is open is closed; the null checks cover windows
            // that were never created.
            if (eqForm != null)
            {
                if (eqForm.Visible)
                {
                    eqForm.Close();
                }
            }
            if (EffectsForm != null)
            {
                if (EffectsForm.Visible)
                {
                    EffectsForm.Close();
                }
            }
            if (dialogForm != null)
            {
                if (dialogForm.Visible)
                {
                    dialogForm.Close();
                }
            }
            if (keysInfoForm != null)
            {
                if (keysInfoForm.Visible)
                {
                    keysInfoForm.Close();
                }
            }
            // The current size is saved for ExitEditMode, then the minimum and maximum are pinned
            // to the compact size, so the window cannot be resized while editing.
            NormalSize = Size;
            this.MaximumSize = new Size(CompactWidth + 8, compactHeight);
            this.MinimumSize = this.MaximumSize;
            // A crimson header marks edit mode; ExitEditMode puts bkColor back.
            HeaderPanel.BackColor = Color.Crimson;
        }
        // CLOSE EDIT MODE
        void OnExitEditClick(object sender, EventArgs e)
        {
            ExitEditMode();
        }
        // CLOSE EDIT MODE
        void ExitEditMode()
        {
            HeaderPanel.BackColor = bkColor;
            // Setting both limits to NormalSize restores the size from before edit mode and keeps
            // it fixed.
            this.MinimumSize = NormalSize;
            this.MaximumSize = NormalSize;
            DoneMenuItem.Visible = false;
            EditModeMenuItem.Visible = true;
            IsEditMode = false;
            playlistGrid.MultiSelect = false;
            FileMenuItem.Visible = true;
            EditMenuItem.Visible = true;
            ExportMenuItem.Visible = true;
            if (dialogForm != null)
            {
                if (dialogForm.Visible)
                {
                    dialogForm.Close();
                }
            }
            MenuBar.Visible = true;
            this.playlistGrid.ClearSelection();
            // With rows left, the panel is shown, scrolled to the top and its first cell selected;
            // with no rows the panel stays hidden.
            if (playlistGrid.Rows.Count > 0)
            {
                PlaylistPanel.Visible = true;
                this.playlistGrid.FirstDisplayedScrollingRowIndex = 0;
                playlistGrid[0, 0].Selected = true;
            }
        }
        #endregion
        /// <summary>
        /// Opens the help page with the system's default handler for the address.
        /// </summary>
        void OnHelpClick(object sender, EventArgs e)
        {
            System.Diagnostics.Process.Start("https://playnow.example/help");
        }
        // OPEN SEARCH LINK FOR THE CURRENT ROW
        void OnShareClick(object sender, EventArgs e)
        {
            ToolStripMenuItem ToolStripMenuItemSender = (ToolStripMenuItem)sender;
            // The item text gets a leading "!" so it can be joined into the term below; two
            // particular item texts count as having no search word.
            string SearchWord = "!" + ToolStripMenuItemSender.Text;
            if (SearchWord == "!https://google.com/search?q=")
            {
                SearchWord = "";
            }
            if (SearchWord == "!www.youtube.com/results?search_query=")
            {
                SearchWord = "";
            }
            string pref = ReadSelectedValue("right");
            // The term joins the row's default value, its "right" value and the word with "!",
            // then collapses doubled separators: values A, B and item C give "A!B!C", and an empty
            // B gives "A!!C", which becomes "A!C".
            SearchWord = (ReadSelectedValue("") + "!" + pref + SearchWord).Replace("!!", "!");
            string EscapedURI = Uri.EscapeDataString(SearchWord);

            int linkIndex = 0;
            // The template index is the part of the item name before the first '_'; a non-numeric
            // part makes TryParse return 0, so the first template is used.
            int.TryParse(ToolStripMenuItemSender.Name.Split(new[] { '_' })[0], out linkIndex);
            // The escaped term replaces the "!search" placeholder in the chosen template.
            string url = LinkTemplates[linkIndex].Replace("!search", EscapedURI);
            System.Diagnostics.Process.Start(url);
            MinimizeChildWindows(true);
        }
        // EXECUTE ITEM FROM SELECTED ROW ON THE CONTEXT STRIP MENU
        List<string> MatchGroupValues(string text)
        {
            // Collects the text inside each [...] pair; the lazy match stops at the first ']', so
            // "[a] and [b]" gives a and b, and "[]" gives an empty string.
            MatchCollection matches = Regex.Matches(text, @"\[(.*?)\]");
            List<string> values = new List<string>();
            foreach (Match match in matches)
                values.Add(match.Groups[1].Value);
            return values;
        }
        /// <summary>
        /// Starts an external program from GroupDefinitions. The second '_' segment of the item
        /// name picks the entry, whose first element is the program and whose second is an argument
        /// template with [name] placeholders filled from the selected row.
        /// </summary>
        void OnGroupMenuClick(object sender, EventArgs e)
        { 
            int definitionIndex = 0;
            int.TryParse(((ToolStripMenuItem)sender).Name.Split(new[] { '_' })[1], out definitionIndex);
            string application = GroupDefinitions[definitionIndex][0];
            string parameter = GroupDefinitions[definitionIndex][1];
            foreach (string param in MatchGroupValues(parameter))
            {
                string selectedValue = ReadSelectedValue(param);
                // A placeholder whose selected value is empty stays in the arguments as written.
                if (string.IsNullOrEmpty(selectedValue))
                {
                    continue;
                }
                else
                {
                    parameter = parameter.Replace("[" + param + "]", selectedValue);
                }                
            }
            System.Diagnostics.Process.Start(application, parameter);
        }
        // SHOW DIALOG WINDOW WITH ROWS LIST
        void OnDialogClick(object sender, EventArgs e)
        {
            // Any open dialog is closed first; the new one runs modally in mode 1 and is disposed
            // once ShowDialog returns.
            if ((dialogForm != null && dialogForm.Visible)) { dialogForm.Close(); }
            dialogForm = new Form_Dialog();
            dialogForm.Master = this;
            this.dialogForm.mode = 1;
            dialogForm.ShowDialog(this);
            dialogForm.Dispose();
        }
        #endregion
        #region Prefixes
        // ADD SEARCH PRESET TO MENU
        void AddPresetMenuItem(string NewPrefix)
        {
            // Each preset becomes a drop-down item, and clicking it copies its text into the
            // search box.
            ToolStripMenuItem presetItem = new ToolStripMenuItem();
            presetItem.Text = NewPrefix;
            presetItem.Click += OnPresetItemClick;
            PresetsMenu.DropDownItems.Add(presetItem);
        }
        // CHOOSE PREFIX
        void OnPresetItemClick(object sender, EventArgs e)
        {
            searchBox.Text = ((ToolStripMenuItem)sender).Text;
            searchBox.Refresh();
        }
        // FILTER BY GROUP
        private void OnGroupItemClick(object sender, EventArgs e)
        {
            string GroupPrefix = ((ToolStripMenuItem)sender).Text;
            // The search text uses the same wrapped form that AddToGroup appends to rows.
            searchBox.Text = "\uFEFF" + GroupPrefix + (char)127;
            searchBox.Refresh();
        }
        private void OnAddToGroupClick(object sender, EventArgs e)
        {
            string GroupPrefix = ((ToolStripMenuItem)sender).Text;
            AddToGroup(GroupPrefix);
        }
        private void OnDeleteGroupClick(object sender, EventArgs e)
        {
            string GroupPrefix = ((ToolStripMenuItem)sender).Text;
            RemoveFromGroup(GroupPrefix);
        }
        // //////////////////////////////////
        // ADD GROUP TO ROW (EACH ROW)
        // //////////////////////////////////
        public void AddToGroup(string GroupPrefix)
        {
            // The wrapped form of the group name, as appended to the first cell of member rows.
            string GroupPrefixToAdd = "\uFEFF" + GroupPrefix + (char)127;
            string newValue;
            // Menu entries are added only when no row's first field equals the wrapped name
            // exactly, and AddGroupMenuItems also skips names that are already listed.
            bool itemExists = PlaylistTable.Rows.Cast<DataRow>().Where(z => z[0].ToString() == GroupPrefixToAdd).Any();
            if (itemExists == false)
            {
                AddGroupMenuItems(GroupPrefix);
            }
            var selectedRows = playlistGrid.SelectedRows;
            // Selected rows are walked from last to first. A row that already contains the wrapped
            // name is left unchanged, so adding the same group twice adds it once.
            for (var i = selectedRows.Count - 1; i > -1; i--)
            {
                string columnZeroValue = selectedRows[i].Cells[0].Value.ToString();
                if (columnZeroValue.IndexOf(GroupPrefixToAdd) == -1)
                {
                    newValue = columnZeroValue + GroupPrefixToAdd;
                    WriteNewValue("", newValue, i);
                }
            }
        }
        // //////////////////////////////////
        // ADD GROUPS TO CONTEXT STRIP MENU
        // //////////////////////////////////
        private void AddGroupMenuItems(string groupname)
        {
            // Returns early if the Groups menu already has an item with this text, so each group
            // name gets one filter item and one add-to-group item.
            var groupListed = GroupsMenu.DropDownItems.OfType<ToolStripDropDownItem>().Any(item => item.Text == groupname);
            if (groupListed == true) { return; }

            ToolStripMenuItem filterItem = new ToolStripMenuItem();
            filterItem.Text = groupname;
            filterItem.Click += OnGroupItemClick;
            GroupsMenu.DropDownItems.Add(filterItem);

            ToolStripMenuItem addToGroupItem = new ToolStripMenuItem();
            addToGroupItem.Text = groupname;
            addToGroupItem.Click += OnAddToGroupClick;
            AddToGroupMenu.DropDownItems.Add(addToGroupItem);
        }
        // //////////////////////////////////
        // REMOVE GROUP FROM ROW (EACH ROW)
        // //////////////////////////////////
        private void RemoveFromGroup(string GroupPrefix)
        {
            // Strips the wrapped name from each selected row that contains it, then lets
            // DeleteGroup drop the menu entries if no row still uses the group.
            string GroupPrefixToRemove = "\uFEFF" + GroupPrefix + (char)127;
            var selectedRows = playlistGrid.SelectedRows;
            for (var j = selectedRows.Count - 1; j > -1; j--)
            {
                string columnZeroValue = selectedRows[j].Cells[0].Value.ToString();
                if (columnZeroValue.IndexOf(GroupPrefixToRemove) > -1)
                {
                    string new_value = columnZeroValue.Replace(GroupPrefixToRemove, "");
                    WriteNewValue("", new_value, j);
                }
            }

            DeleteGroup(GroupPrefix);
        }

        // //////////////////////////////////
        // REMOVE GROUP FROM CONTEXT STRIP MENU
        // //////////////////////////////////
        void DeleteGroup(string groupPrefix)
        {
            string GroupPrefixToRemove = "\uFEFF" + groupPrefix + (char)127;

            // If any row's column1 still contains the wrapped name, the group is still in use and
            // both menus stay as they are.
            var groupPrefixExists = PlaylistTable.Rows.Cast<DataRow>()
            .Where(w => w.Field<string>("column1").Contains(GroupPrefixToRemove)).Any();
            if (groupPrefixExists == true) { return; }

            //  Delete item from group context strip menu
            foreach (var item in GroupsMenu.DropDownItems)
            {
                ToolStripDropDownItem menuItem = (ToolStripDropDownItem)item;
                if (menuItem.Text == groupPrefix)
                {
                    // The break ends the enumeration right after the removal, so the collection is
                    // not enumerated after it changes.
                    GroupsMenu.DropDownItems.Remove(menuItem);
                    break;
                }
            }

            //  Delete item from row right-click context strip menu
            foreach (var item in AddToGroupMenu.DropDownItems.OfType<ToolStripMenuItem>())
            {
                ToolStripDropDownItem menuItem = item;
                if (menuItem.Text == groupPrefix)
                {       
                    // Returning right after the removal ends this enumeration the same way.
                    AddToGroupMenu.DropDownItems.Remove(menuItem);
                    return;
                }
            }
        }
        #endregion
        #region RemovalFromISC
        /// <summary>
        /// Turns a row's first-cell text into sorted, distinct group names. It drops the last
        /// character, replaces "⍢" with "␛", splits on "␇" with empty pieces removed, sorts, and
        /// removes duplicates. Callers must pass a non-empty string, since an empty one makes the
        /// Substring length -1.
        /// </summary>
        string[] SplitGroupNames(string prefixList)
        {
            string thePrefixList = prefixList.Substring(0, prefixList.Length - 1).Replace("⍢", "␛");
            string[] delimeter = { "␇" };
            string[] groupNames = thePrefixList.Split(delimeter, StringSplitOptions.RemoveEmptyEntries);
            Array.Sort(groupNames);
            return groupNames.Distinct().ToArray();
        }
        // DELETE SELECTED ROWS
        void OnDeleteClick(object sender, EventArgs e)
        {
            DeleteSelectedSongs(true);
        }
        /// <summary>
        /// Removes the selected rows from the playlist table and moves the track file for rows
        /// whose path contains "ʼ". With confirm true, the user is asked first with message 26.
        /// With confirm false, the delete is refused with message 65 while cell [0,0] is selected.
        /// </summary>
        void DeleteSelectedSongs(bool confirm = true)
        {
            #region EscapeFromFunction
            var count = playlistGrid.SelectedRows.Count;
            if (count < 1) { return; }
            if (confirm == false)
            {
                if (playlistGrid[0, 0].Selected) { msg(65, ""); return; }
            }
            if (confirm == true)
            {
                if (msg(26, "") == DialogResult.No)
                {
                    return;
                }
            }
            #endregion
            // Repeat is switched off and playback stopped before rows disappear; IsDeleting stays
            // true until the audio has been reinitialized below.
            RepeatCheck.Checked = false;
            IsDeleting = true;
            StopPlayback();

            foreach (DataGridViewRow eachSelectedRow in playlistGrid.SelectedRows)
            {
                string columnZeroValue = eachSelectedRow.Cells[0].Value.ToString();
                string trackpath = eachSelectedRow.Cells[14].Value.ToString();
                string strTrackTableLine = eachSelectedRow.Cells[12].Value.ToString();
                // Only files that exist and whose path contains "ʼ" are moved; other tracks only
                // lose their row.
                if ((trackpath.IndexOf("ʼ") > -1) && (File.Exists(trackpath) == true))
                {

                    // The target folder is the track's folder path with "ʼ" appended, and it is
                    // created if missing.
                    string targetDirectory = Path.GetDirectoryName(trackpath) + "ʼ";

                    string filename = Path.GetFileName(trackpath);

                    if (Directory.Exists(targetDirectory) == false) { CreateDirectoryAndWait(targetDirectory); }

                    string targetPath = Path.Combine(targetDirectory, filename);
                    string path = Path.Combine(Path.GetDirectoryName(targetPath), Path.GetFileNameWithoutExtension(targetPath));
                    string extension = Path.GetExtension(targetPath);
                    int i = 1;

                    // A name clash gets a counter before the extension: if song.mp3 exists the
                    // file becomes song(1).mp3, then song(2).mp3, and so on.
                    while (File.Exists(targetPath) == true)
                    {
                        targetPath = string.Format("{0}({1}){2}", path, i, extension);
                        i++;
                    }

                    File.Move(trackpath, targetPath);
                }
                // Remove Selected Rows (their rows in the playlist table)
                ((DataRowView)eachSelectedRow.DataBoundItem).Delete();
                // After the row is deleted, each group it belonged to goes to DeleteGroup, which
                // removes the menu entries only if no remaining row uses that group.
                if (columnZeroValue != "")
                {
                    string[] groupNames = SplitGroupNames(columnZeroValue);
                    for (var y = 0; y < groupNames.Length; y++)
                    {
                        DeleteGroup(groupNames[y]);
                    }
                }
                // Both the file named in cell 12 and the same name with "ʽ" appended are deleted.
                DeleteFileSafely(strTrackTableLine);
                DeleteFileSafely(strTrackTableLine + "ʽ");
            }
            playlistGrid.ClearSelection();
            // The audio is reinitialized once, after every selected row has been handled.
            InitializeAudio(true);
            IsDeleting = false;
            NeedsRefresh = true;
            // With rows left, the first one is selected and edit mode stays on; an empty list
            // hides the panel and leaves edit mode.
            if (playlistGrid.Rows.Count > 0)
            {
                playlistGrid.FirstDisplayedScrollingRowIndex = 0;
                playlistGrid[0, 0].Selected = true;
                return;
            }
            PlaylistPanel.Visible = false;
            ExitEditMode();
        }
        #endregion
        /// <summary>
        /// Checks the clicked style item and unchecks the others. Only when the clicked style
        /// differs from the stored setting does it clear the search, store the new index and
        /// rebuild the first cell of every row from cells 2 and 3.
        /// </summary>
        void OnDisplayStyleClick(object sender, EventArgs e)
        {
            ToolStripMenuItem[] styleItems = new ToolStripMenuItem[] { DisplayStyleOne, DisplayStyleTwo, DisplayStyleThree };
            int currentStyle = GetIntSetting("playerFavouritesVisibility");
            int i = 0;
            while (i < 3)
            {
                    if (sender.Equals(styleItems[i]))
                        {
                            if (currentStyle != i)
                            {
                                searchBox.Text = "";                               
                                searchBox.Refresh();
                                GeneralSettings["playerFavouritesVisibility"] = i;
                                foreach (DataGridViewRow r in playlistGrid.Rows)
                                {
                                    switch (i)
                                        {
                                        case 0:
                                            r.Cells[0].Value = string.Format("•{0}\uFEFF{1}", r.Cells[2].Value, r.Cells[3].Value);
                                            break;
                                        case 1:
                                            r.Cells[0].Value = string.Format("•{0}\uFEFF{1}", r.Cells[3].Value, r.Cells[2].Value);
                                            break;
                                        case 2:

                                            r.Cells[0].Value = string.Format("{0}", r.Cells[2].Value);
                                            break;
                                        default:
                                            break;
                                    }
                                }
                            }
                            // The clicked item is checked even when the style did not change.
                            styleItems[i].Checked = true;
                        }
                        else
                        {
                            styleItems[i].Checked = false;
                        }

                    i++;
             }
        }

        /// <summary>
        /// Sorts the playlist by matching the clicked menu text against the sort names; a text with
        /// no match falls back to the first expression, [column2] ascending.
        /// </summary>
        void OnSortClick(object sender, EventArgs e)
        {
            ToolStripMenuItem toolStripMenuItem = (ToolStripMenuItem)sender;

            string[] sortNames = new string[] {
                "Artist ASC",
                "Artist DESC",
                "Track Title without Artist ASC",
                "Track Title without Artist DESC",
                "Track Path ASC",
                "Track Path DESC",
            };
            string[] sortExpressions = new string[] {
                "[column2] ASC",
                "[column2] DESC",
                "[column3] ASC",
                "[column3] DESC",
                "[column5] ASC",
                "[column5] DESC",
            };

            string sortExpression = sortExpressions[0];
            int i;
            int ii;
            for(i = 0, ii= sortNames.Length; i < ii; i++) {
                if (toolStripMenuItem.Text == sortNames[i])
                {
                    sortExpression = sortExpressions[i];
                    break;
                }
            }
            // The sort is made permanent. Clone copies only the schema, and the view's rows are
            // imported in sorted order, so the new table's row order is the sort order.
            DataTable sortedTable = PlaylistTable.Clone();
            DataView dv           = new DataView(PlaylistTable);
            dv.Sort               = sortExpression;
            foreach (DataRowView drv in dv) {
                sortedTable.ImportRow(drv.Row);
            }
            // Once the table is replaced, the search box is cleared and a fresh view with no Sort
            // set is shown over the new table.
            PlaylistTable = sortedTable;
            searchBox.Text        = "";
            searchBox.Refresh();
            dv                    = new DataView(PlaylistTable);
            PlaylistView          = dv;
            ShowData(dv);
        }

        /// <summary>
        /// Saves the current search text as a preset by adding a menu item and appending a row with
        /// the text to SavedLists; the same text can be saved more than once, since nothing checks
        /// for an existing entry.
        /// </summary>
        void OnSaveListClick(object sender, EventArgs e)
        {
            string searchText = searchBox.Text;
            AddPresetMenuItem(searchText);
            var row = SavedLists.NewRow();
            row[StringDecoder.DecodeString("p")] = searchText;
            SavedLists.Rows.Add(row);
        }
    }
}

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
            Button[] toolbarButtons = GetToolbarButtons();

            int index;
            #region Available Buttons
            Button[] obArr = new Button[] {
                BalanceButton,
                GainButton,
                TempoButton2,
                BpmButton,
                PitchButton,
            };
            #endregion
            #region commands
            string[] obSettings = new string[] {
                        "one",
                        "3",
                        "2",
                        Bpm.ToString(),
                        "2",
            };
            #endregion

            index = Array.IndexOf(toolbarButtons, btn);
            int i = index;
            int _i = -1;
            if (i > _i)
            {
                if (e.Button == MouseButtons.Right) { return; }
                int group = index / 4;
                switch (group)
                {
                    case 0:
                        ApplyNumericText(obArr[group], ButtonValues[index], -24, 36, true, "");
                        break;
                    case 1:
                        if (IsRepeatEnabled2)
                        {
                            i = index - 4 * group;
                            ApplyBandValue(i);
                        }
                        else
                        {
                            ApplyNumericText(obArr[group], ButtonValues[index], -500, 500, true, "");
                        }
                        break;
                    case 2:
                        ApplyNumericText(obArr[group], ButtonValues[index], 5, 400, false, "");
                        break;
                    case 3:
                        ApplyNumericText(obArr[group], ButtonValues[index], 30, 300, false, "");
                        break;
                    case 4:
                        ApplyNumericText(obArr[group], ButtonValues[index], 20, 200, false, "");
                        break;
                    default:
                        break;
                }
                return;
            }

            index = Array.IndexOf(obArr, btn);
            switch (index)
            {
                case 0:
                    if (IsPaused2)
                    {
                        msg(25, "");
                        break;
                    }
                    obArr[index].Text = obSettings[index];
                    break;
                case 1:
                    ResetButtonValue("tempo");
                    break;
                default:
                    Button bbtn = obArr[index];
                    bbtn.Text = obSettings[index];
                    break;
            }
            FocusStatusLabel();
        }

        void ClearAllCheckboxes()
        {
            IsResetting = true;
            CheckBox[] chARX = new CheckBox[] { FxToggleOne, FxToggleTwo, ExtraOptionsCheckBox, FxToggleFour };

            int i;
            for (i = 0; i < chARX.Length; i++)
            {
                chARX[i].Checked = false;
                AdjustHoverColorOnTheBypassCheckbox(chARX[i]);
            }
            IsResetting = false;
        }

        void OnEffectCheckChanged(object sender, EventArgs e)
        {
            if (IsResetting == true) { return; }
            CheckBox chB = (CheckBox)sender;
            CheckBox[] chARX = new CheckBox[] { FxToggleOne, FxToggleTwo, ExtraOptionsCheckBox, FxToggleFour };

            int CheckBoxIndex = Array.IndexOf(chARX, chB);

            var isCheckBoxChecked = chARX[CheckBoxIndex].Checked;
            if (isCheckBoxChecked == true)
            {
                switch (CheckBoxIndex)
                {
                    case 0:
                        float iNextEQvalue = 0.0f;
                        float gainValue;
                        bool bpf1checked = FxToggleTwo.Checked;
                        if (bpf1checked == true)
                        {
                            gainValue = 0.0f;
                        }
                        else if (IsRepeatEnabled2)
                        {
                            gainValue = ParseSignedValue(GainButton.Text.Replace(signPlaceholder, StringDecoder.DecodeString("-")));
                        }
                        else
                        {
                            float.TryParse(GainButton.Text, out gainValue);
                        }
                        iNextEQvalue += gainValue / 100f;
                        Bass.BASS_ChannelSetAttribute(channelHandle, BASSAttribute.BASS_ATTRIB_TEMPO_PITCH, iNextEQvalue);
                        break;
                    case 1:
                        float iNextEQvalue2 = 0.0f;
                        float balanceValue;
                        float.TryParse(BalanceButton.Text, out balanceValue);
                        bool bpf2checked = FxToggleOne.Checked;
                        if (bpf2checked == true)
                        {
                            balanceValue = 0f;
                        }
                        iNextEQvalue2 += balanceValue;
                        Bass.BASS_ChannelSetAttribute(channelHandle, BASSAttribute.BASS_ATTRIB_TEMPO_PITCH, iNextEQvalue2);
                        break;
                    case 2:
                        Bass.BASS_ChannelSetAttribute(channelHandle, BASSAttribute.BASS_ATTRIB_TEMPO, 0f);
                        break;
                    case 3:
                        LastLoopIndex = 100;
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
                        ApplyChannelVolume();
                        break;
                    case 1:
                        ApplyChannelVolume();
                        break;
                    case 2:
                        ApplyTempoSetting();
                        break;
                    case 3:
                        ApplyRepeatCount();
                        break;
                    default:
                        break;
                }
            }
            CheckBox[] checkboxesArray = new CheckBox[] { FxToggleOne, FxToggleTwo, ExtraOptionsCheckBox, FxToggleFour };
            AdjustHoverColorOnTheBypassCheckbox(checkboxesArray[CheckBoxIndex]);
        }
        
        void OnPanelPaint(object sender, PaintEventArgs e)
        {
        }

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
                bool blicmsFXVisible = FxContextMenu.Visible;
                if (blicmsFXVisible == false)
                {
                    int items = FxContextMenu.Items.Count;
                    if (items > 0)
                    {
                        FxContextMenu.Visible = true;
                    }
                }
            }
        }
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
            ReleaseStream();
            playlistGrid.MultiSelect = true;
            PlaylistPanel.Visible = false;
            MenuBar.Visible = false;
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
            NormalSize = Size;
            this.MaximumSize = new Size(CompactWidth + 8, compactHeight);
            this.MinimumSize = this.MaximumSize;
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
            this.MinimumSize = NormalSize;
            this.MaximumSize = NormalSize;
            DoneMenuItem.Visible = false;
            EditModeMenuItem.Visible = true;
            IsEditMode = false;
            playlistGrid.MultiSelect = false;
            FileMenuItem.Visible = true;
            EditMenuItem.Visible = true;
            ExportMenuItem.Visible = true;
            Form_Dialog chkboxDialog = dialogForm;
            if (chkboxDialog != null)
            {
                if (dialogForm.Visible)
                {
                    dialogForm.Close();
                }
            }
            MenuBar.Visible = true;
            this.playlistGrid.ClearSelection();
            if (playlistGrid.Rows.Count > 0)
            {
                PlaylistPanel.Visible = true;
                DataGridView dataGridView1X = this.playlistGrid;
                dataGridView1X.FirstDisplayedScrollingRowIndex = 0;
                playlistGrid[0, 0].Selected = true;
            }
        }
        #endregion
        void OnHelpClick(object sender, EventArgs e)
        {
            System.Diagnostics.Process.Start("https://playnow.example/help");
        }
        // OPEN SEARCH LINK FOR THE CURRENT ROW
        void OnShareClick(object sender, EventArgs e)
        {
            ToolStripMenuItem ToolStripMenuItemSender = (ToolStripMenuItem)sender;
            string SearchWord = "!" + ToolStripMenuItemSender.Text;
            bool BoolSearchWordEqualsUrlToSearch = SearchWord == "!https://google.com/search?q=";
            if (BoolSearchWordEqualsUrlToSearch == true)
            {
                SearchWord = "";
            }
            bool BoolSearchWordEqualsUrlToSearch2 =  SearchWord == "!www.youtube.com/results?search_query=";
            if (BoolSearchWordEqualsUrlToSearch2 == true)
            {
                SearchWord = "";
            }
            string pref = ReadSelectedValue("right");
            SearchWord = (ReadSelectedValue("") + "!" + pref + SearchWord).Replace("!!", "!");
            string EscapedURI = Uri.EscapeDataString(SearchWord);

            int current = 0;
            int.TryParse(ToolStripMenuItemSender.Name.Split(new[] { '_' })[0], out current);
            string lXH = LinkTemplates[current];
            string url = lXH.Replace("!search", EscapedURI);
            System.Diagnostics.Process.Start(url);
            MinimizeChildWindows(true);
        }
        // EXECUTE ITEM FROM SELECTED ROW ON THE CONTEXT STRIP MENU
        List<string> MatchGroupValues(string text)
        {
            MatchCollection mc = Regex.Matches(text, @"\[(.*?)\]");
            List<string> strings = new List<string>();
            foreach (Match match in mc)
                strings.Add(match.Groups[1].Value);
            return strings;
        }
        void OnGroupMenuClick(object sender, EventArgs e)
        { 
            int current = 0;
            int.TryParse(((ToolStripMenuItem)sender).Name.Split(new[] { '_' })[1], out current);
            string application = GroupDefinitions[current][0];
            string parameter = GroupDefinitions[current][1];
            foreach (string param in MatchGroupValues(parameter))
            {
                string prefixResult = ReadSelectedValue(param);
                if (string.IsNullOrEmpty(prefixResult))
                {
                    continue;
                }
                else
                {
                    parameter = parameter.Replace("[" + param + "]", prefixResult);
                }                
            }
            System.Diagnostics.Process.Start(application, parameter);
        }
        // SHOW DIALOG WINDOW WITH ROWS LIST
        void OnDialogClick(object sender, EventArgs e)
        {
            if ((dialogForm != null && dialogForm.Visible)) { dialogForm.Close(); }
            dialogForm = new Form_Dialog();
            var x = dialogForm;
            x.Master = this;
            this.dialogForm.mode = 1;
            dialogForm.ShowDialog(this);
            dialogForm.Dispose();
        }
        #endregion
        #region Prefixes
        // ADD SEARCH PRESET TO MENU
        void AddPresetMenuItem(string NewPrefix)
        {
            ToolStripMenuItem newItemAddPrefixToList = new ToolStripMenuItem();
            newItemAddPrefixToList.Text = NewPrefix;
            newItemAddPrefixToList.Click += OnPresetItemClick;
            PresetsMenu.DropDownItems.Add(newItemAddPrefixToList);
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
            string xline = GroupPrefix;
            string GroupPrefixToAdd = "\uFEFF" + xline + (char)127;
            string groupnameToAdd;
            bool itemExists = PlaylistTable.Rows.Cast<DataRow>().Where(z => z[0].ToString() == GroupPrefixToAdd).Any();
            if (itemExists == false)
            {
                AddGroupMenuItems(xline);
            }
            var dgvsr = playlistGrid.SelectedRows;
            for (var i = dgvsr.Count - 1; i > -1; i--)
            {
                string columnZeroValue = dgvsr[i].Cells[0].Value.ToString();
                int indexxxx = columnZeroValue.IndexOf(GroupPrefixToAdd);
                int indexxxx2 = -1;
                if (indexxxx == indexxxx2)
                {
                    groupnameToAdd = columnZeroValue + GroupPrefixToAdd;
                    WriteNewValue("", groupnameToAdd, i);
                }
            }
        }
        // //////////////////////////////////
        // ADD GROUPS TO CONTEXT STRIP MENU
        // //////////////////////////////////
        private void AddGroupMenuItems(string groupname)
        {
            var yx = GroupsMenu.DropDownItems.OfType<ToolStripDropDownItem>().Any(xx => xx.Text == groupname);
            if (yx == true) { return; }

            ToolStripMenuItem tlAddPrefInList = new ToolStripMenuItem();
            tlAddPrefInList.Text = groupname;
            tlAddPrefInList.Click += OnGroupItemClick;
            GroupsMenu.DropDownItems.Add(tlAddPrefInList);

            ToolStripMenuItem tlRemPrefInList = new ToolStripMenuItem();
            tlRemPrefInList.Text = groupname;
            tlRemPrefInList.Click += OnAddToGroupClick;
            AddToGroupMenu.DropDownItems.Add(tlRemPrefInList);
        }
        // //////////////////////////////////
        // REMOVE GROUP FROM ROW (EACH ROW)
        // //////////////////////////////////
        private void RemoveFromGroup(string GroupPrefix)
        {
            string xline = GroupPrefix;
            string GroupPrefixToRemove = "\uFEFF" + xline + (char)127;
            var dgvsr = playlistGrid.SelectedRows;
            for (var j = dgvsr.Count - 1; j > -1; j--)
            {
                string columnZeroValue = dgvsr[j].Cells[0].Value.ToString();
                int indexxxx = columnZeroValue.IndexOf(GroupPrefixToRemove);
                int indexxxx2 = -1;
                if (indexxxx > indexxxx2)
                {
                    string old_value = columnZeroValue;
                    string removing_value = GroupPrefixToRemove;
                    string replace_with = "";
                    string new_value = old_value.Replace(removing_value, replace_with);
                    WriteNewValue("", new_value, j);
                }
            }

            DeleteGroup(GroupPrefix);
        }

        // //////////////////////////////////
        // REMOVE GROUP FROM CONTEXT STRIP MENU
        // //////////////////////////////////
        void DeleteGroup(string prefixcontent)
        {
            string xline = prefixcontent;
            string GroupPrefixToRemove = "\uFEFF" + xline + (char)127;

            var groupPrefixExists = PlaylistTable.Rows.Cast<DataRow>()
            .Where(w => w.Field<string>("column1").Contains(GroupPrefixToRemove)).Any();
            if (groupPrefixExists == true) { return; }

            //  Delete item from group context strip menu
            foreach (var x in GroupsMenu.DropDownItems)
            {
                ToolStripDropDownItem tlNextItem = (ToolStripDropDownItem)x;
                if (tlNextItem.Text == xline)
                {
                    GroupsMenu.DropDownItems.Remove(tlNextItem);
                    break;
                }
            }

            //  Delete item from row right-click context strip menu
            foreach (var yRx in AddToGroupMenu.DropDownItems.OfType<ToolStripMenuItem>())
            {
                ToolStripDropDownItem tlNextItem = yRx;
                if (tlNextItem.Text == xline)
                {       
                    AddToGroupMenu.DropDownItems.Remove(tlNextItem);
                    return;
                }
            }
        }
        #endregion
        #region RemovalFromISC
        string[] SplitGroupNames(string prefixList)
        {
            string thePrefixList = prefixList.Substring(0, prefixList.Length - 1).Replace("⍢", "␛");
            string[] delimeter = { "␇" };
            string[] splitPrefixes2 = thePrefixList.Split(delimeter, StringSplitOptions.RemoveEmptyEntries);
            Array.Sort(splitPrefixes2);
            return splitPrefixes2.Distinct().ToArray();
        }
        // DELETE SELECTED ROWS
        void OnDeleteClick(object sender, EventArgs e)
        {
            DeleteSelectedSongs(true);
        }
        void DeleteSelectedSongs(bool preSORT = true)
        {
            #region EscapeFromFunction
            var count = playlistGrid.SelectedRows.Count;
            if (count < 1) { return; }
            if (preSORT == false)
            {
                if (playlistGrid[0, 0].Selected) { msg(65, ""); return; }
            }
            if (preSORT == true)
            {
                DialogResult hs = msg(26, "");
                if (hs == DialogResult.No)
                {
                    return;
                }
            }
            #endregion
            RepeatCheck.Checked = false;
            IsDeleting = true;
            StopPlayback();

            foreach (DataGridViewRow eachSelectedRow in playlistGrid.SelectedRows)
            {
                string theRowX = eachSelectedRow.Cells[0].Value.ToString();
                string trackpath = eachSelectedRow.Cells[14].Value.ToString();
                string strTrackTableLine = eachSelectedRow.Cells[12].Value.ToString();
                int index2 = trackpath.IndexOf("ʼ");
                int index3 = -1;
                if ((index2 > index3) && (File.Exists(trackpath) == true))
                {

                    string sourceMax = Path.GetDirectoryName(trackpath) + "ʼ";

                    string filename = Path.GetFileName(trackpath);

                    bool DirectoryExists = Directory.Exists(sourceMax);
                    if (DirectoryExists == false) { CreateDirectoryAndWait(sourceMax); }

                    string theFilePlan = Path.Combine(sourceMax, filename);
                    string path = Path.Combine(Path.GetDirectoryName(theFilePlan), Path.GetFileNameWithoutExtension(theFilePlan));
                    string extension = Path.GetExtension(theFilePlan);
                    int i = 1;

                    while (File.Exists(theFilePlan) == true)
                    {
                        theFilePlan = string.Format("{0}({1}){2}", path, i, extension);
                        i++;
                    }

                    File.Move(trackpath, theFilePlan);
                }
                // Remove Selected Rows (their rows in the playlist table)
                ((DataRowView)eachSelectedRow.DataBoundItem).Delete();
                bool theRowXNotEmpty = theRowX != "";
                if (theRowXNotEmpty == true)
                {
                    string[] splitPrefixes2 = SplitGroupNames(theRowX);
                    for (var y = 0; y < splitPrefixes2.Length; y++)
                    {
                        string GroupPrefixToAdd = splitPrefixes2[y];
                        DeleteGroup(GroupPrefixToAdd);
                    }
                }
                OpenFileSafely(strTrackTableLine);
                OpenFileSafely(strTrackTableLine + "ʽ");
            }
            playlistGrid.ClearSelection();
            InitializeAudio(true);
            IsDeleting = false;
            NeedsRefresh = true;
            int rowCount = playlistGrid.Rows.Count;
            int i3 = 0;
            if (rowCount > i3)
            {
                playlistGrid.FirstDisplayedScrollingRowIndex = 0;
                playlistGrid[0, 0].Selected = true;
                return;
            }
            PlaylistPanel.Visible = false;
            ExitEditMode();
        }
        #endregion
        void OnDisplayStyleClick(object sender, EventArgs e)
        {
            ToolStripMenuItem[] arXm = new ToolStripMenuItem[] { DisplayStyleOne, DisplayStyleTwo, DisplayStyleThree };
            int i2 = GetIntSetting("playerFavouritesVisibility");
            int i = 0;
            while (i < 3)
            {
                bool isSenderCheckeboxActual = sender.Equals(arXm[i]);
                    if (isSenderCheckeboxActual == true)
                        {
                            int primery = i2;
                            int hitem_secondary = i;
                            if (primery != hitem_secondary)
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
                            arXm[i].Checked = true;
                        }
                        else
                        {
                            arXm[i].Checked = false;
                        }

                    i++;
             }
        }

        void OnSortClick(object sender, EventArgs e)
        {
            ToolStripMenuItem toolStripMenuItem = (ToolStripMenuItem)sender;

            string[] saimXZ = new string[] {
                "Artist ASC",
                "Artist DESC",
                "Track Title without Artist ASC",
                "Track Title without Artist DESC",
                "Track Path ASC",
                "Track Path DESC",
            };
            string[] obSettingsA = new string[] {
                "[column2] ASC",
                "[column2] DESC",
                "[column3] ASC",
                "[column3] DESC",
                "[column5] ASC",
                "[column5] DESC",
            };

            string ob_settings = obSettingsA[0];
            int i;
            int ii;
            for(i = 0, ii= saimXZ.Length; i < ii; i++) {
                if (toolStripMenuItem.Text == saimXZ[i])
                {
                    ob_settings = obSettingsA[i];
                    break;
                }
            }
            DataTable sortedTable = PlaylistTable.Clone();
            DataView dv           = new DataView(PlaylistTable);
            dv.Sort               = ob_settings;
            foreach (DataRowView drv in dv) {
                sortedTable.ImportRow(drv.Row);
            }
            PlaylistTable = sortedTable;
            searchBox.Text        = "";
            searchBox.Refresh();
            dv                    = new DataView(PlaylistTable);
            PlaylistView          = dv;
            ShowData(dv);
        }

        void OnSaveListClick(object sender, EventArgs e)
        {
            string dq = searchBox.Text;
            AddPresetMenuItem(dq);
            var myRow_X = SavedLists.NewRow();
            myRow_X[StringDecoder.DecodeString("p")] = dq;
            SavedLists.Rows.Add(myRow_X);
        }
    }
}

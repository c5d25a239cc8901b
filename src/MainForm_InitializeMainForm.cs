using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Management;
using System.Text;
using System.Windows.Forms;
using Un4seen.Bass;
using Un4seen.Bass.AddOn.Fx;
using BOOLEAN = System.Boolean;
using FLOAT = System.Single;
using INT = System.Int32;

namespace PlayNow {
    public partial class MainForm: Form {
        private void InitializeMainForm(object sender, EventArgs args) {

            Environment.CurrentDirectory = Path.GetDirectoryName(GetExecutablePath());
            if (File.Exists(StringDecoder.DecodeString(""))) { isEncrypted = true; }
            while (!Directory.Exists(StringDecoder.DecodeString(""))) { CreateDirectoryAndWait(StringDecoder.DecodeString("")); break; }

            Width = fullWidth;
            Height = compactHeight;
            MaximumSize = Size;
            MinimumSize = Size;
            
            TitleLabel.UseMnemonic = false;
            TrackWidth = trackPanel.Size.Width;
            ProgressBarLabel.Width = 0;
            ProgressBarBackLabel.Width = 0;
            refreshTimer.Start();
            updateTimer.Start();

            recordTimer.Stop();

            extraPanel.Visible = false;
            infoLabel.Visible = false;
            DoneMenuItem.Visible = false;
            progressPanel.Visible = false;
            RepeatCheck.Checked = false;
            noticeLabel.Visible = false;
            statusLabel.Visible = false;
            loopPanelB.Visible = false;
            statusLabel2.Visible = false;
            detailPanel.Visible = false;
            
            for (INT fz = commandLineArgs.Length, gz = 1; fz > gz; ++gz) {
                string e = commandLineArgs[gz];
                if (e == StringDecoder.DecodeString("")) { CreateArchive(); exitRequested = true; return; }
                if (File.Exists(e)) {
                    if (Path.GetExtension(e).ToLower() == StringDecoder.DecodeString("+Ůɰͭѯ") || Path.GetExtension(e).ToLower() == StringDecoder.DecodeString("")) { currentFilePath = e; }
                }
            }

            for (INT hz = commandLineArgs.Length, iz = 2; hz > iz; ++iz) {
                string g = commandLineArgs[iz];
                if (g.StartsWith(StringDecoder.DecodeString(""))) {
                    string[] g1 = g.Replace(StringDecoder.DecodeString(""), StringDecoder.DecodeString("")).Split(',');
                    Top = INT.Parse(g1[0]);
                    Left = INT.Parse(g1[1]);
                }
            }

            if (!File.Exists(currentFilePath)) {
                File.Copy(StringDecoder.DecodeString(""), StringDecoder.DecodeString("")); currentFilePath = StringDecoder.DecodeString("");
                isNewProject = true;
            }

            projectFileSize = new FileInfo(currentFilePath).Length;

            string h = Path.GetFileNameWithoutExtension(currentFilePath);
            if (h != StringDecoder.DecodeString("")) {
                baseTitle = h + StringDecoder.DecodeString("#įȡ") + baseTitle;
            }

            Text = baseTitle;
            if (!File.Exists(StringDecoder.DecodeString(""))) { File.Copy(StringDecoder.DecodeString(""), StringDecoder.DecodeString("")); }
            if (!File.Exists(StringDecoder.DecodeString(""))) { File.Copy(StringDecoder.DecodeString(""), StringDecoder.DecodeString("")); }

            //read config file
            string i = File.ReadAllText(StringDecoder.DecodeString(""), Encoding.UTF8).Replace(StringDecoder.DecodeString("\u000C"), StringDecoder.DecodeString("")).Replace(StringDecoder.DecodeString("\u000B"), StringDecoder.DecodeString(""));
            i = DecryptString(i, null, false);
            if (i.IndexOf(StringDecoder.DecodeString("")) < 1) {
                string i0 = StringDecoder.DecodeString("");
                SaveUserConfig(i0);
                i = i0;
            }
            userConfig = JObject.Parse(i);

            //get and read json
            string j = File.ReadAllText(currentFilePath, Encoding.UTF8).Replace(StringDecoder.DecodeString("\u000C"), StringDecoder.DecodeString("")).Replace(StringDecoder.DecodeString("\u000B"), StringDecoder.DecodeString(""));
            JObject k;
            try {
                k = JObject.Parse(j);

            } catch (Exception) {
                messageTable = ReadUserFileLines(0);
                msg(2, StringDecoder.DecodeString(""));
                exitRequested = true;
                return;
            }

            JToken[] l = k[StringDecoder.DecodeString("")].ToArray();
            GeneralSettings = k[StringDecoder.DecodeString("")];
            GetGeneralSettingValueToString(StringDecoder.DecodeString(""), -230);
            GetGeneralSettingValueToString(StringDecoder.DecodeString(""), -440);
            GetGeneralSettingValueToString(StringDecoder.DecodeString(""), 0);
            JToken[] m = k[StringDecoder.DecodeString("")].ToArray();
            JToken[] n = k[StringDecoder.DecodeString("")].ToArray(); FX_settings = k[StringDecoder.DecodeString("dŹ")].ToArray();
            VST_settings = k[StringDecoder.DecodeString("uűɵ")] == null ? new JToken[] { } : k[StringDecoder.DecodeString("uűɵ")].ToArray();
            user_type = GetIntSetting(StringDecoder.DecodeString("qŰɧͳ"));

            if (user_type == 0) {
                languageForm = new languages();
                languageForm.Master = this;
                languageForm.BackColor = bkColor;
                languageForm.Refresh();
                languageForm.ShowDialog(this);
                languageForm.Dispose();
                GeneralSettings[StringDecoder.DecodeString("qŰɧͳ")] = user_type;
            }


            messageTable = ReadUserFileLines(user_type);
            BASS_DEVICEINFO[] o = Bass.BASS_RecordGetDeviceInfos();

            if (!InitializeAudio(true)) { msg(1, StringDecoder.DecodeString("")); exitRequested = true; return; }
            if (!LoadPlugin(StringDecoder.DecodeString("DŠɧͭѯ"))) { msg(1, StringDecoder.DecodeString("")); exitRequested = true; return; }

            ResetColors(false);

            string p = GetGeneralSettingValueToString(StringDecoder.DecodeString("`Ū"), null);
            if (p != StringDecoder.DecodeString("")) { bkColor = ParseHexColor(p.ToString()); }

            string q1 = GetGeneralSettingValueToString(StringDecoder.DecodeString("dų"), null);
            if (q1 != StringDecoder.DecodeString("")) { foreColor = ParseHexColor(q1.ToString()); lineColor = foreColor; }

            string r = GetGeneralSettingValueToString(StringDecoder.DecodeString("pŷɣ"), null);
            if (r != StringDecoder.DecodeString("")) { subColor = ParseHexColor(r.ToString()); }

            string s = GetGeneralSettingValueToString(StringDecoder.DecodeString("`Šɹ"), null);
            if (s != StringDecoder.DecodeString("")) { checkBoxColor = ParseHexColor(s.ToString()); }

            string t = GetGeneralSettingValueToString(StringDecoder.DecodeString("gšɺ̳"), null);
            if (t != StringDecoder.DecodeString("")) { loopBox_SelectedColor = ParseHexColor(t.ToString()); }
            ApplyColorScheme();

            progressMessages[2] = StringDecoder.DecodeString("");
            ShowImportProgress(0, 2, false, null);

            string u = GetGeneralSettingValueToString(StringDecoder.DecodeString("bŬɬ͵"), null);
            if (u != StringDecoder.DecodeString("")) { ApplyFontFromString(u); }

            string v = GetGeneralSettingValueToString(StringDecoder.DecodeString(""), null);
            if (v != StringDecoder.DecodeString("")) {
                string[] v1 = v.Split(',');
                string v2 = v1[0];
                ApplyFontToControls(v2, v1.Length == 2 && double.TryParse(v1[1], out double v3) ? v3 : 0);
            } else { if (user_type == 5) { ApplyFontToControls(StringDecoder.DecodeString(""), -0.5); } else { ApplyFontToControls(StringDecoder.DecodeString(""), 0); } }

            int w = GetFileVersionNumber();
            BOOLEAN x = false;

            INT x1 = GetGeneralSettingValueToString(StringDecoder.DecodeString("uŧɳ"), null) == StringDecoder.DecodeString("") ? 1002 : GetIntSetting(StringDecoder.DecodeString("uŧɳ"));
            if (x1 < 1003 && w > 1002) { l = RewriteTrackFiles(l); x = true; }

            BOOLEAN x2 = LoadMuteState();
            int x3 = x1;
            if (x3 != w) {
                CheckVersionAsync(string.Format(StringDecoder.DecodeString(""), x1, w));
            } else if (x2) { CheckVersionAsync(w.ToString()); }
            GeneralSettings[StringDecoder.DecodeString("uŧɳ")] = w;

            isKeyValid = ValidateStoredKey();
            
            //add menu item
            string[] y = File.ReadAllLines(StringDecoder.DecodeString(""));
            for (INT z = 7; z + 2 <= y.Length - 1; z += 3) {
                string aa = y[z];
                if (aa == StringDecoder.DecodeString("")) { break; }
                ToolStripMenuItem ab = new ToolStripMenuItem(); ab.Text = aa;
                viewMenuItem.DropDownItems.Add(ab);

                INT ac = LinkTemplates.Count; LinkTemplates.Add(y[z + 1]);
                for (INT ad = 0; ad < y[z + 2].Split(',').Length; ++ad) {
                    string ae = y[z + 2].Split(',')[ad];
                    ToolStripMenuItem af = new ToolStripMenuItem(); af.Name = string.Format(StringDecoder.DecodeString(""), ac, ae); af.Text = ae;
                    af.Click += OnShareClick;
                    ab.DropDownItems.Add(af);
                }
            }

            ToolStripMenuItem ah = new ToolStripMenuItem();
            ah.Name = StringDecoder.DecodeString(""); ah.Text = StringDecoder.DecodeString("AŇɋ͕"); ah.Click += OnHelpClick;
            viewMenuItem.DropDownItems.Add(ah);

            string i1 = StringDecoder.DecodeString("");
            if (File.Exists(i1)) {
                advancedMode = true;
                string[] j1 = File.ReadAllLines(i1);
                INT k1 = 0;
                for (INT l1 = 0; l1 < j1.Length; ++l1) {
                    if (j1[l1].Contains(StringDecoder.DecodeString(""))) { k1 = l1 + 1; break; }
                }
                for (INT l2 = k1; l2 + 2 <= j1.Length - 1; l2 += 3) {
                    string m1 = j1[l2];
                    if (m1 == StringDecoder.DecodeString("")) { break; }
                    INT n1 = GroupDefinitions.Count; GroupDefinitions.Add(new []{ j1[l2 + 1], j1[l2 + 2] });

                    ToolStripMenuItem o1 = new ToolStripMenuItem();
                    o1.Text = m1; o1.Click += OnGroupMenuClick;
                    o1.Name = string.Format(StringDecoder.DecodeString(""), n1);
                    deleteMenuItem.DropDownItems.Add(o1);
                }
            }


            ApplyProfile(user_type);
            if (exitRequested) { HeaderPanel.Visible = false; WindowState = FormWindowState.Minimized; return; }

            try { lastDirectory = userConfig[StringDecoder.DecodeString("")].ToString(); } catch (Exception) { }

            LoadEqualizerSettings();

            string p1 = Get36baseStr(user_type, 1, false).ToUpper();
            foreach (ToolStripMenuItem q2 in userTypeMenu.DropDownItems) {
                q2.Checked = q2.Name.Substring(q2.Name.Length - 1) == p1;
            }

            INT q3 = 65;
            foreach (CheckBox r1 in checkBoxes) {
                if (q3 != r1.Text[0]) { msg(105, StringDecoder.DecodeString("")); exitRequested = true; return; } else { q3 += 1; }
            }
            
            MaxRecords = checkBoxes.Count;
            SelectionFlags = new INT[MaxRecords];
            ItemMarkers = new INT[MaxRecords];

            TopMost = CheckedStates[GetIntSetting(StringDecoder.DecodeString("wŭɱ"))]; topMostMenuItem.Checked = TopMost;

            EQTable = new DataTable();
            EQTable.Columns.Add(StringDecoder.DecodeString("jŢɯͤ")); EQTable.Columns.Add(StringDecoder.DecodeString("`Ţɶ͠"));
            for (INT s1 = 0; s1 < m.Length; ++s1) {
                DataRow t1 = EQTable.NewRow();
                t1[StringDecoder.DecodeString("jŢɯͤ")] = m[s1][StringDecoder.DecodeString("jŢɯͤ")].ToString();
                t1[StringDecoder.DecodeString("`Ţɶ͠")] = m[s1][StringDecoder.DecodeString("`Ţɶ͠")].ToString();
                EQTable.Rows.Add(t1);
            }

            SavedLists = new DataTable();
            SavedLists.Columns.Add(StringDecoder.DecodeString("p"));
            for (INT u1 = 0; u1 < n.Length; ++u1) {
                DataRow v1 = SavedLists.NewRow();
                string w1 = n[u1][StringDecoder.DecodeString("p")].ToString();
                v1[StringDecoder.DecodeString("p")] = w1;
                SavedLists.Rows.Add(v1);

                AddPresetMenuItem(w1);
            }

            PopulateDeviceMenu(StringDecoder.DecodeString(""), o);

            RecordingDeviceSelection by = new RecordingDeviceSelection();
            by.recdev = GeneralSettings[StringDecoder.DecodeString("")].ToString();
            ToolStripDropDownItem bz1 = recordDeviceMenu.DropDownItems.Cast<ToolStripDropDownItem>().FirstOrDefault(by.IsSelectedDevice);
            while (bz1 != null) {
                foreach (ToolStripMenuItem cz in recordDeviceMenu.DropDownItems) {
                    if (cz.Text == by.recdev) { cz.Checked = true; SelectRecordDevice(by.recdev); } else { cz.Checked = false; }
                }
                break;
            }

            playMode = GetIntSetting(StringDecoder.DecodeString("jŶɧͧѳ"));
            string dd = modeMenuItem.Text;
            if (dd.IndexOf(StringDecoder.DecodeString(".")) >= 0) {
                string[] dd1 = dd.Split('/')[1].Split(',');
                for (INT ee = 0; ee < dd1.Length; ++ee) { cz[ee] = dd1[ee]; }
            }
            modeMenuItem.Text = es + cz[playMode];

            channelModeIndex = GetIntSetting(StringDecoder.DecodeString(""));
            SetChannelMode(channelModeIndex);

            INT de = GetIntSetting(StringDecoder.DecodeString(""));
            GroupSizes[0] = de / 100; GroupSizes[1] = de % 100 / 10; GroupSizes[2] = de % 10;
            RefreshButtonLabels();

            SavedCheckState = GetIntSetting(StringDecoder.DecodeString(""));
            SaveSettingsCheckBox.Checked = CheckedStates[SavedCheckState];

            ActiveTabIndex = GetIntSetting(StringDecoder.DecodeString("nūɹ"));
            ModeValue = -1;
            if (ActiveTabIndex == 1) { ModeValue = GetIntSetting(StringDecoder.DecodeString("hŭɻ͝ѹ")); }
            else if (ActiveTabIndex == 4) { ModeValue = GetIntSetting(StringDecoder.DecodeString("hŭɻ͝Ѣ")); }
            else if (ActiveTabIndex == 5) { ModeValue = GetIntSetting(StringDecoder.DecodeString("")); }
            else if (ActiveTabIndex == 6) { ModeValue = GetIntSetting(StringDecoder.DecodeString("")); }
            RefreshVolumeDisplay();

            LastSeenVolume = float.Parse(GeneralSettings[StringDecoder.DecodeString("uŭɭ")].ToString()) / 100;
            RefreshGainDisplay();

            de = GetIntSetting(StringDecoder.DecodeString("aŤɧͰ")); if (de > 0) { de *= -1; } SetSliderValue(StringDecoder.DecodeString(""), de);
            
            string df = GeneralSettings[StringDecoder.DecodeString("sţɯ")].ToString();
            if (df == StringDecoder.DecodeString("1")) {
                df = StringDecoder.DecodeString("B");
            } else { char df1 = df[0]; if (df1.ToString() == StringDecoder.DecodeString(",")) { df = df.Replace(StringDecoder.DecodeString(","), StringDecoder.DecodeString("")); } else { df = StringDecoder.DecodeString("") + df; } }
            ActionButton.Text = df;

            ToolStripMenuItem[] dg = new []{ DisplayStyleOne, DisplayStyleTwo, DisplayStyleThree }; dg[GetIntSetting(StringDecoder.DecodeString(""))].Checked = true;
            currentTrack = GetIntSetting(StringDecoder.DecodeString("jŻ")); playButton.Text = string.Format(StringDecoder.DecodeString("~Ĵɾ͊ѻ"), currentTrack);

            defaultVolume = GetIntSetting(StringDecoder.DecodeString("")) / 100.0f;
            toggleMenuItem.Checked = CheckedStates[GetIntSetting(StringDecoder.DecodeString(""))];

            LoadOptionState(); LoadLoopState(); settingsDirty = CheckedStates[GetIntSetting(StringDecoder.DecodeString(""))];
            autoSaveMenuItem.Checked = settingsDirty;


            INT dh = GetIntSetting(StringDecoder.DecodeString(""));
            recordTimer.Interval = dh;
            INT di = Array.IndexOf(levelTable, dh);
            if (di < 0) { di = 0; }
            progressLabel.Width = 70 - di * 2;


            activeMode = GetIntSetting(StringDecoder.DecodeString("iűɠͩѸ"));
            rememberMenu.Checked = activeMode == 1; resetMenu.Checked = activeMode == 2;

            altModeEnabled = CheckedStates[GetIntSetting(StringDecoder.DecodeString(""))];
            altModeMenuItem.Checked = altModeEnabled;

            string[] do1 = GeneralSettings[StringDecoder.DecodeString("")].ToString().Split(',');
            IsPaused2 = CheckedStates[int.Parse(do1[0])];
            BossKeyVals[0] = int.Parse(do1[1]); BossKeyVals[1] = int.Parse(do1[2]);
            if (IsPaused2) { bossKeyMenuItem.Checked = true; }

            LoadTimerIntervals();

            if (GetGeneralSettingValueToString(StringDecoder.DecodeString(""), null) == StringDecoder.DecodeString("")) { GeneralSettings[StringDecoder.DecodeString("")] = 1; }
            ToggleButton.Text = ButtonTexts[GetIntSetting(StringDecoder.DecodeString(""))];

            UpdateQualityMenu();
            firstOptionMenuItem.Checked = GetGeneralSettingValueToString(StringDecoder.DecodeString(""), 1) == StringDecoder.DecodeString("0");
            secondOptionMenuItem.Checked = GetGeneralSettingValueToString(StringDecoder.DecodeString(""), 0) != StringDecoder.DecodeString("1");

            UpdateRatioMenu(); UpdateModelMenu();

            thirdOptionMenuItem.Checked = GetGeneralSettingValueToString(StringDecoder.DecodeString(""), 1) != StringDecoder.DecodeString("0");

            string ea = GetGeneralSettingValueToString(StringDecoder.DecodeString("gůɬͱ"), StringDecoder.DecodeString("1")); featureMenuItem.Checked = ea == StringDecoder.DecodeString("0");
            if (GetGeneralSettingValueToString(StringDecoder.DecodeString(""), null) == StringDecoder.DecodeString("0")) { featureEnabled = true; } featureActionMenuItem.Enabled = featureEnabled;

            string eb = GetGeneralSettingValueToString(StringDecoder.DecodeString("uűɵ"), StringDecoder.DecodeString("1"));
            hiddenOptionMenuItem.Checked = eb == StringDecoder.DecodeString("0"); hiddenOptionMenuItem.Visible = false;
            

            RefreshCheckBoxColors();
            effectLevel = float.Parse(GetGeneralSettingValueToString(StringDecoder.DecodeString(""), StringDecoder.DecodeString("1"))); if (effectLevel > 0) { effectEnabled = true; }

            BOOLEAN restoreRow = GetGeneralSettingValueToString(StringDecoder.DecodeString(""), StringDecoder.DecodeString("1")) == StringDecoder.DecodeString("0");

            //init datatable
            PlaylistTable = new DataTable();
            foreach (string ec in columnNames) { if (ec == StringDecoder.DecodeString("")) { PlaylistTable.Columns.Add(ec, typeof(JToken[])); } else { PlaylistTable.Columns.Add(ec, typeof(string)); } }
            
            FillTrackTable(l, false);
            
            /*auto backup file*/
            try {
                if (!Directory.Exists(StringDecoder.DecodeString(""))) { CreateDirectoryAndWait(StringDecoder.DecodeString("")); }
                string ed = StringDecoder.DecodeString("") + Path.GetFileName(currentFilePath);
                DeleteFileIfExists(ed); File.Copy(currentFilePath, ed);
            } catch (Exception) {
            }

            /*auto select*/
            PlaylistPanel.Visible = false; clickEnabled = true;
            if (playlistGrid.SelectedRows.Count == 1) { PlaylistPanel.Visible = true; if (restoreRow) {
                    string dn = GetGeneralSettingValueToString(StringDecoder.DecodeString(""), StringDecoder.DecodeString("^"));
                    foreach (DataGridViewRow dr in playlistGrid.Rows) { if (dr.IsNewRow) { continue; }
                        object dv = dr.Cells[StringDecoder.DecodeString("kť")].Value;
                        if (dv == null) { continue; }
                        if (dv.ToString() == dn) {
                            playlistGrid.CurrentCell = dr.Cells[0];
                            playlistGrid.FirstDisplayedScrollingRowIndex = dr.Index;
                            dr.Selected = true;
                            break;
                        } } } SetTitleLabel(true); PlayTrack(0); }

            if (importForm != null && importForm.Visible) { importForm.Close(); }

            //dropdown files onto the program
            if (commandLineArgs.Length >= 2) {
                List<string> ef = new List<string>();
                for (INT eg1 = 1; eg1 < commandLineArgs.Length; ++eg1) {
                    string eg = commandLineArgs[eg1];
                    if (File.Exists(eg)) {
                        string eh = Path.GetExtension(eg);
                        if (eh.ToLower() == StringDecoder.DecodeString("+Ůɰͭѯ") || eh.ToLower() == StringDecoder.DecodeString("")) { continue; }
                        ef.Add(eg); continue;
                    }
                    if (!Directory.Exists(eg)) { continue; }
                    foreach (string ei in Directory.EnumerateFiles(eg, StringDecoder.DecodeString("+"), SearchOption.AllDirectories)) { ef.Add(ei); }
                }
                if (ef.Count > 0) {
                    ShowImportProgress(ef.Count, 0, true, null);
                    List<string> ej = new List<string>();
                    foreach (string ek in ef) { if (AddPageRecord(ek, null) == ek) { ej.Add(Path.GetFileName(ek)); } }
                    ReportImportResults(ej, ef.Count);
                }
            }

            if (x) { UpdatePlaylistSelection(); }

        }

    }
}

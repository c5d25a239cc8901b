/*
 * Runs the main window's startup. It sets the working directory to the executable's folder, locks
 * the window size, and picks a project file and window position from the command line, copying a
 * template project when none is found. It then reads and decrypts the user config and parses the
 * project JSON into tracks, presets and GeneralSettings. With those it starts audio and a plugin
 * and restores colors, fonts, menus and many setting-driven controls. Order matters: messageTable
 * must be loaded before msg is used, and GeneralSettings must be assigned before any GetIntSetting
 * call. Last, it fills the playlist table, backs up the project, restores the selection, imports
 * files given on the command line and saves if tracks were rewritten.
 */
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

namespace PlayNow {
    public partial class MainForm: Form {
        /// <summary>
        /// Every early return from this handler either sets exitRequested or happens after it is
        /// already true, so callers can tell that setup stopped partway.
        /// </summary>
        private void InitializeMainForm(object sender, EventArgs args) {

            // The many relative paths below resolve against the current directory, so setting it
            // here makes them point next to the executable whatever folder the program was started
            // from.
            Environment.CurrentDirectory = Path.GetDirectoryName(GetExecutablePath());
            // isEncrypted is only ever turned on here, by the presence of a file, and never
            // cleared.
            if (File.Exists(StringDecoder.DecodeString(""))) { isEncrypted = true; }
            // The break makes the body run at most once, so this acts as an if: the directory is
            // created only when it is missing.
            while (!Directory.Exists(StringDecoder.DecodeString(""))) { CreateDirectoryAndWait(StringDecoder.DecodeString("")); break; }

            Width = fullWidth;
            Height = compactHeight;
            // Pinning MaximumSize and MinimumSize to the current Size keeps the window at
            // fullWidth by compactHeight and stops the user from resizing it.
            MaximumSize = Size;
            MinimumSize = Size;
            
            // With mnemonics off, an ampersand in a track title is shown as written and does not
            // underline the next letter.
            TitleLabel.UseMnemonic = false;
            // TrackWidth records the panel width before anything else can resize it, and both
            // progress labels start empty at zero width.
            TrackWidth = trackPanel.Size.Width;
            ProgressBarLabel.Width = 0;
            ProgressBarBackLabel.Width = 0;
            refreshTimer.Start();
            updateTimer.Start();

            // The refresh and update timers run from load, but recordTimer stays stopped until
            // recording is started elsewhere.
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
            
            // Index 0 is skipped. Every later argument that names an existing file with either
            // accepted extension overwrites currentFilePath, so the last such argument wins. One
            // special argument instead runs CreateArchive and ends setup at once.
            for (int argCount = commandLineArgs.Length, argIndex = 1; argCount > argIndex; ++argIndex) {
                string arg = commandLineArgs[argIndex];
                if (arg == StringDecoder.DecodeString("")) { CreateArchive(); exitRequested = true; return; }
                if (File.Exists(arg)) {
                    if (Path.GetExtension(arg).ToLower() == StringDecoder.DecodeString("+Ůɰͭѯ") || Path.GetExtension(arg).ToLower() == StringDecoder.DecodeString("")) { currentFilePath = arg; }
                }
            }

            // Position arguments are looked for only from index 2 on. After the prefix is
            // replaced, the rest is split on commas, so a remainder of "100,200" gives Top 100 and
            // Left 200. A non-numeric part makes int.Parse throw, and a missing second part throws
            // an index error.
            for (int argCount = commandLineArgs.Length, argIndex = 2; argCount > argIndex; ++argIndex) {
                string arg = commandLineArgs[argIndex];
                if (arg.StartsWith(StringDecoder.DecodeString(""))) {
                    string[] topLeft = arg.Replace(StringDecoder.DecodeString(""), StringDecoder.DecodeString("")).Split(',');
                    Top = int.Parse(topLeft[0]);
                    Left = int.Parse(topLeft[1]);
                }
            }

            // This path is taken when no argument supplied an existing project file. A template is
            // copied to a fixed path, which becomes the project, and isNewProject records that.
            if (!File.Exists(currentFilePath)) {
                File.Copy(StringDecoder.DecodeString(""), StringDecoder.DecodeString("")); currentFilePath = StringDecoder.DecodeString("");
                isNewProject = true;
            }

            // projectFileSize holds the size of the project file as it was when loaded.
            projectFileSize = new FileInfo(currentFilePath).Length;

            string projectName = Path.GetFileNameWithoutExtension(currentFilePath);
            // The window title gets the project name and a separator in front, except when the
            // name equals one fixed decoded name.
            if (projectName != StringDecoder.DecodeString("")) {
                baseTitle = projectName + StringDecoder.DecodeString("#įȡ") + baseTitle;
            }

            Text = baseTitle;
            // Each missing support file is filled from a template copy, so the reads below find it
            // even on a first run.
            if (!File.Exists(StringDecoder.DecodeString(""))) { File.Copy(StringDecoder.DecodeString(""), StringDecoder.DecodeString("")); }
            if (!File.Exists(StringDecoder.DecodeString(""))) { File.Copy(StringDecoder.DecodeString(""), StringDecoder.DecodeString("")); }

            //read config file
            string i = File.ReadAllText(StringDecoder.DecodeString(""), Encoding.UTF8).Replace(StringDecoder.DecodeString("\u000C"), StringDecoder.DecodeString("")).Replace(StringDecoder.DecodeString("\u000B"), StringDecoder.DecodeString(""));
            // DecryptString is called with a null second argument and false, and its result
            // replaces the raw file text.
            i = DecryptString(i, null, false);
            // IndexOf returns -1 when the marker is absent and 0 when it starts the text. Both
            // cases count as invalid: a default config is saved and then parsed in place of the
            // file's contents.
            if (i.IndexOf(StringDecoder.DecodeString("")) < 1) {
                string i0 = StringDecoder.DecodeString("");
                SaveUserConfig(i0);
                i = i0;
            }
            userConfig = JObject.Parse(i);

            //get and read json
            string projectText = File.ReadAllText(currentFilePath, Encoding.UTF8).Replace(StringDecoder.DecodeString("\u000C"), StringDecoder.DecodeString("")).Replace(StringDecoder.DecodeString("\u000B"), StringDecoder.DecodeString(""));
            JObject project;
            try {
                // A project that is not valid JSON ends startup in the catch below.
                project = JObject.Parse(projectText);

            } catch (Exception) {
                // The message table for index 0 is loaded here because msg needs text before
                // user_type can be known.
                messageTable = ReadUserFileLines(0);
                msg(2, StringDecoder.DecodeString(""));
                exitRequested = true;
                return;
            }

            // These keys are read without a null check, so a project missing tracks or presets
            // throws at ToArray.
            JToken[] tracks = project[StringDecoder.DecodeString("")].ToArray();
            GeneralSettings = project[StringDecoder.DecodeString("")];
            GetGeneralSettingValueToString(StringDecoder.DecodeString(""), -230);
            GetGeneralSettingValueToString(StringDecoder.DecodeString(""), -440);
            GetGeneralSettingValueToString(StringDecoder.DecodeString(""), 0);
            JToken[] eqPresets = project[StringDecoder.DecodeString("")].ToArray();
            JToken[] searchPresets = project[StringDecoder.DecodeString("")].ToArray(); FX_settings = project[StringDecoder.DecodeString("dŹ")].ToArray();
            // Only the VST settings key may be absent; without it VST_settings becomes an empty
            // array.
            VST_settings = project[StringDecoder.DecodeString("uűɵ")] == null ? new JToken[] { } : project[StringDecoder.DecodeString("uűɵ")].ToArray();
            user_type = GetIntSetting(StringDecoder.DecodeString("qŰɧͳ"));

            // A user_type of 0 shows the language dialog modally. When it closes, the current
            // user_type is written back into GeneralSettings.
            if (user_type == 0) {
                languageForm = new languages();
                languageForm.Master = this;
                languageForm.BackColor = bkColor;
                languageForm.Refresh();
                languageForm.ShowDialog(this);
                languageForm.Dispose();
                GeneralSettings[StringDecoder.DecodeString("qŰɧͳ")] = user_type;
            }


            // messageTable is reloaded for the chosen user_type, so every later msg call uses that
            // table.
            messageTable = ReadUserFileLines(user_type);
            // The recording devices are listed before audio starts, and the list is used later to
            // build the device menu.
            BASS_DEVICEINFO[] recordDevices = Bass.BASS_RecordGetDeviceInfos();

            // If audio setup or plugin loading fails, a message is shown and startup ends before
            // any colors or menus are applied.
            if (!InitializeAudio(true)) { msg(1, StringDecoder.DecodeString("")); exitRequested = true; return; }
            if (!LoadPlugin(StringDecoder.DecodeString("DŠɧͭѯ"))) { msg(1, StringDecoder.DecodeString("")); exitRequested = true; return; }

            // Default colors are set first. Each stored color below replaces its default only when
            // the setting differs from the decoded default; the foreground color also becomes
            // lineColor, and ApplyColorScheme applies the final set.
            ResetColors(false);

            string bkColorSetting = GetGeneralSettingValueToString(StringDecoder.DecodeString("`Ū"), null);
            if (bkColorSetting != StringDecoder.DecodeString("")) { bkColor = ParseHexColor(bkColorSetting.ToString()); }

            string foreColorSetting = GetGeneralSettingValueToString(StringDecoder.DecodeString("dų"), null);
            if (foreColorSetting != StringDecoder.DecodeString("")) { foreColor = ParseHexColor(foreColorSetting.ToString()); lineColor = foreColor; }

            string subColorSetting = GetGeneralSettingValueToString(StringDecoder.DecodeString("pŷɣ"), null);
            if (subColorSetting != StringDecoder.DecodeString("")) { subColor = ParseHexColor(subColorSetting.ToString()); }

            string checkBoxColorSetting = GetGeneralSettingValueToString(StringDecoder.DecodeString("`Šɹ"), null);
            if (checkBoxColorSetting != StringDecoder.DecodeString("")) { checkBoxColor = ParseHexColor(checkBoxColorSetting.ToString()); }

            string selectedColorSetting = GetGeneralSettingValueToString(StringDecoder.DecodeString("gšɺ̳"), null);
            if (selectedColorSetting != StringDecoder.DecodeString("")) { loopBox_SelectedColor = ParseHexColor(selectedColorSetting.ToString()); }
            ApplyColorScheme();

            progressMessages[2] = StringDecoder.DecodeString("");
            // This shows import progress with step 2 of a message set just above, before the
            // slower font and menu work.
            ShowImportProgress(0, 2, false, null);

            string fontListSetting = GetGeneralSettingValueToString(StringDecoder.DecodeString("bŬɬ͵"), null);
            if (fontListSetting != StringDecoder.DecodeString("")) { ApplyFontFromString(fontListSetting); }

            // The control font setting has the form name,delta, so "Arial,1.5" applies Arial
            // enlarged by 1.5. A missing or unparsable delta, or more than two parts, gives 0.
            // With no setting, user_type 5 gets a default font shrunk by 0.5.
            string controlFontSetting = GetGeneralSettingValueToString(StringDecoder.DecodeString(""), null);
            if (controlFontSetting != StringDecoder.DecodeString("")) {
                string[] fontParts = controlFontSetting.Split(',');
                string fontName = fontParts[0];
                ApplyFontToControls(fontName, fontParts.Length == 2 && double.TryParse(fontParts[1], out double sizeDelta) ? sizeDelta : 0);
            } else { if (user_type == 5) { ApplyFontToControls(StringDecoder.DecodeString(""), -0.5); } else { ApplyFontToControls(StringDecoder.DecodeString(""), 0); } }

            int currentVersion = GetFileVersionNumber();
            bool tracksUpgraded = false;

            // A missing stored version counts as 1002. Tracks are rewritten only when moving from
            // below 1003 to above 1002: for example saved 1002 and current 1005 rewrites them and
            // sets tracksUpgraded, which makes the method save at the very end.
            int savedVersion = GetGeneralSettingValueToString(StringDecoder.DecodeString("uŧɳ"), null) == StringDecoder.DecodeString("") ? 1002 : GetIntSetting(StringDecoder.DecodeString("uŧɳ"));
            if (savedVersion < 1003 && currentVersion > 1002) { tracks = RewriteTrackFiles(tracks); tracksUpgraded = true; }

            bool muted = LoadCheckUpdatesState();
            // When the versions differ, both numbers are passed to CheckVersionAsync through a
            // format string. Otherwise a check runs only if LoadCheckUpdatesState returned true.
            // Either way the current version is stored afterwards.
            if (savedVersion != currentVersion) {
                CheckVersionAsync(string.Format(StringDecoder.DecodeString(""), savedVersion, currentVersion));
            } else if (muted) { CheckVersionAsync(currentVersion.ToString()); }
            GeneralSettings[StringDecoder.DecodeString("uŧɳ")] = currentVersion;

            isKeyValid = ValidateStoredKey();
            
            //add menu item
            string[] linkLines = File.ReadAllLines(StringDecoder.DecodeString(""));
            for (int lineIndex = 7; lineIndex + 2 <= linkLines.Length - 1; lineIndex += 3) {
                string menuTitle = linkLines[lineIndex];
                if (menuTitle == StringDecoder.DecodeString("")) { break; }
                ToolStripMenuItem linkMenu = new ToolStripMenuItem(); linkMenu.Text = menuTitle;
                viewMenuItem.DropDownItems.Add(linkMenu);

                // templateIndex is the template's position in LinkTemplates, and each item's Name
                // is formatted from it together with the item text.
                int templateIndex = LinkTemplates.Count; LinkTemplates.Add(linkLines[lineIndex + 1]);
                for (int itemIndex = 0; itemIndex < linkLines[lineIndex + 2].Split(',').Length; ++itemIndex) {
                    string itemText = linkLines[lineIndex + 2].Split(',')[itemIndex];
                    ToolStripMenuItem linkItem = new ToolStripMenuItem(); linkItem.Name = string.Format(StringDecoder.DecodeString(""), templateIndex, itemText); linkItem.Text = itemText;
                    linkItem.Click += OnShareClick;
                    linkMenu.DropDownItems.Add(linkItem);
                }
            }

            ToolStripMenuItem helpItem = new ToolStripMenuItem();
            helpItem.Name = StringDecoder.DecodeString(""); helpItem.Text = StringDecoder.DecodeString("AŇɋ͕"); helpItem.Click += OnHelpClick;
            viewMenuItem.DropDownItems.Add(helpItem);

            string groupFilePath = StringDecoder.DecodeString("");
            if (File.Exists(groupFilePath)) {
                advancedMode = true;
                string[] groupLines = File.ReadAllLines(groupFilePath);
                int startLine = 0;
                for (int lineIndex = 0; lineIndex < groupLines.Length; ++lineIndex) {
                    if (groupLines[lineIndex].Contains(StringDecoder.DecodeString(""))) { startLine = lineIndex + 1; break; }
                }
                for (int lineIndex = startLine; lineIndex + 2 <= groupLines.Length - 1; lineIndex += 3) {
                    string groupName = groupLines[lineIndex];
                    if (groupName == StringDecoder.DecodeString("")) { break; }
                    int groupIndex = GroupDefinitions.Count; GroupDefinitions.Add(new []{ groupLines[lineIndex + 1], groupLines[lineIndex + 2] });

                    ToolStripMenuItem groupItem = new ToolStripMenuItem();
                    groupItem.Text = groupName; groupItem.Click += OnGroupMenuClick;
                    groupItem.Name = string.Format(StringDecoder.DecodeString(""), groupIndex);
                    deleteMenuItem.DropDownItems.Add(groupItem);
                }
            }


            ApplyProfile(user_type);
            // ApplyProfile can set exitRequested. In that case the header is hidden and the window
            // minimized rather than closed.
            if (exitRequested) { HeaderPanel.Visible = false; WindowState = FormWindowState.Minimized; return; }

            // If the key is absent, ToString on null throws, the exception is ignored, and
            // lastDirectory keeps its previous value.
            try { lastDirectory = userConfig[StringDecoder.DecodeString("")].ToString(); } catch (Exception) { }

            LoadStepSettings();

            // user_type becomes one uppercase base-36 character, so 11 gives "B". A menu item is
            // checked only when the last character of its Name matches it.
            string userTypeCode = Get36baseStr(user_type, 1, false).ToUpper();
            foreach (ToolStripMenuItem item in userTypeMenu.DropDownItems) {
                item.Checked = item.Name.Substring(item.Name.Length - 1) == userTypeCode;
            }

            // Each check box's text must start with the next letter from A (code 65): the first
            // with A, the second with B, and so on. The first mismatch shows message 105 and ends
            // startup, before MaxRecords is set from the count.
            int expectedLetter = 65;
            foreach (CheckBox box in checkBoxes) {
                if (expectedLetter != box.Text[0]) { msg(105, StringDecoder.DecodeString("")); exitRequested = true; return; } else { expectedLetter += 1; }
            }
            
            MaxRecords = checkBoxes.Count;
            SelectionFlags = new int[MaxRecords];
            ItemMarkers = new int[MaxRecords];

            // CheckedStates is indexed by the raw integer setting, which only works when the
            // stored value is within the array.
            TopMost = CheckedStates[GetIntSetting(StringDecoder.DecodeString("wŭɱ"))]; topMostMenuItem.Checked = TopMost;

            EQTable = new DataTable();
            EQTable.Columns.Add(StringDecoder.DecodeString("jŢɯͤ")); EQTable.Columns.Add(StringDecoder.DecodeString("`Ţɶ͠"));
            // Each EQ preset is copied into a two-column string table, taking both fields by the
            // same keys as the columns.
            for (int presetIndex = 0; presetIndex < eqPresets.Length; ++presetIndex) {
                DataRow row = EQTable.NewRow();
                row[StringDecoder.DecodeString("jŢɯͤ")] = eqPresets[presetIndex][StringDecoder.DecodeString("jŢɯͤ")].ToString();
                row[StringDecoder.DecodeString("`Ţɶ͠")] = eqPresets[presetIndex][StringDecoder.DecodeString("`Ţɶ͠")].ToString();
                EQTable.Rows.Add(row);
            }

            SavedLists = new DataTable();
            SavedLists.Columns.Add(StringDecoder.DecodeString("p"));
            // Each search preset gets a table row and also its own menu item through
            // AddPresetMenuItem.
            for (int presetIndex = 0; presetIndex < searchPresets.Length; ++presetIndex) {
                DataRow row = SavedLists.NewRow();
                string preset = searchPresets[presetIndex][StringDecoder.DecodeString("p")].ToString();
                row[StringDecoder.DecodeString("p")] = preset;
                SavedLists.Rows.Add(row);

                AddPresetMenuItem(preset);
            }

            PopulateRecordDeviceMenu(StringDecoder.DecodeString(""), recordDevices);

            RecordingDeviceSelection deviceSelection = new RecordingDeviceSelection();
            deviceSelection.recdev = GeneralSettings[StringDecoder.DecodeString("")].ToString();
            // The while ends with a break, so it acts as an if that runs only when some menu item
            // matches the stored device. Inside, every item is re-checked by text, and only an
            // item whose text equals the stored device is checked and selected.
            ToolStripDropDownItem selectedDeviceItem = recordDeviceMenu.DropDownItems.Cast<ToolStripDropDownItem>().FirstOrDefault(deviceSelection.IsSelectedDevice);
            while (selectedDeviceItem != null) {
                foreach (ToolStripMenuItem deviceItem in recordDeviceMenu.DropDownItems) {
                    if (deviceItem.Text == deviceSelection.recdev) { deviceItem.Checked = true; SelectRecordDevice(deviceSelection.recdev); } else { deviceItem.Checked = false; }
                }
                break;
            }

            playMode = GetIntSetting(StringDecoder.DecodeString("jŶɧͧѳ"));
            string modeMenuText = ListModeButton.Text;
            // When the button text contains the decoded marker, mode names are taken from the part
            // after the first '/', split on commas, so "x/One,Two" sets names 0 and 1. The button
            // then shows playModePrefix plus the name for playMode.
            if (modeMenuText.IndexOf(StringDecoder.DecodeString(".")) >= 0) {
                string[] modeNames = modeMenuText.Split('/')[1].Split(',');
                for (int modeIndex = 0; modeIndex < modeNames.Length; ++modeIndex) { playModeNames[modeIndex] = modeNames[modeIndex]; }
            }
            ListModeButton.Text = playModePrefix + playModeNames[playMode];

            channelModeIndex = GetIntSetting(StringDecoder.DecodeString(""));
            SetChannelMode(channelModeIndex);

            int settingValue = GetIntSetting(StringDecoder.DecodeString(""));
            // One integer holds three digits, one per group size: 352 gives sizes 3, 5 and 2.
            GroupSizes[0] = settingValue / 100; GroupSizes[1] = settingValue % 100 / 10; GroupSizes[2] = settingValue % 10;
            RefreshButtonLabels();

            SavedCheckState = GetIntSetting(StringDecoder.DecodeString(""));
            SaveSettingsCheckBox.Checked = CheckedStates[SavedCheckState];

            MixPreset = GetIntSetting(StringDecoder.DecodeString("nūɹ"));
            // MixLevel stays -1 unless MixPreset is 1, 4, 5 or 6, and each of those reads its own
            // setting.
            MixLevel = -1;
            if (MixPreset == 1) { MixLevel = GetIntSetting(StringDecoder.DecodeString("hŭɻ͝ѹ")); }
            else if (MixPreset == 4) { MixLevel = GetIntSetting(StringDecoder.DecodeString("hŭɻ͝Ѣ")); }
            else if (MixPreset == 5) { MixLevel = GetIntSetting(StringDecoder.DecodeString("")); }
            else if (MixPreset == 6) { MixLevel = GetIntSetting(StringDecoder.DecodeString("")); }
            RefreshMixDisplay();

            // Volume is stored as a percentage, so 80 becomes 0.8.
            LastSeenVolume = float.Parse(GeneralSettings[StringDecoder.DecodeString("uŭɭ")].ToString()) / 100;
            RefreshVolumeDisplay();

            // Positive values are negated, so the slider always gets zero or a negative value: 6
            // becomes -6.
            settingValue = GetIntSetting(StringDecoder.DecodeString("aŤɧͰ")); if (settingValue > 0) { settingValue *= -1; } SetSliderValue(StringDecoder.DecodeString(""), settingValue);
            
            // One exact stored value maps to a fixed label. Otherwise a leading decoded character
            // has all of its occurrences removed, and any other text gets a decoded prefix.
            string actionText = GeneralSettings[StringDecoder.DecodeString("sţɯ")].ToString();
            if (actionText == StringDecoder.DecodeString("1")) {
                actionText = StringDecoder.DecodeString("B");
            } else { if (actionText[0].ToString() == StringDecoder.DecodeString(",")) { actionText = actionText.Replace(StringDecoder.DecodeString(","), StringDecoder.DecodeString("")); } else { actionText = StringDecoder.DecodeString("") + actionText; } }
            PanButton.Text = actionText;

            // The stored display style must be 0, 1 or 2 to index these three menu items.
            ToolStripMenuItem[] displayStyleItems = new []{ DisplayStyleOne, DisplayStyleTwo, DisplayStyleThree }; displayStyleItems[GetIntSetting(StringDecoder.DecodeString(""))].Checked = true;
            referencePitch = GetIntSetting(StringDecoder.DecodeString("jŻ")); playButton.Text = string.Format(StringDecoder.DecodeString("~Ĵɾ͊ѻ"), referencePitch);

            defaultVolume = GetIntSetting(StringDecoder.DecodeString("")) / 100.0f;
            toggleMenuItem.Checked = CheckedStates[GetIntSetting(StringDecoder.DecodeString(""))];

            LoadOptionState(); LoadLoopState(); autoSaveEnabled = CheckedStates[GetIntSetting(StringDecoder.DecodeString(""))];
            autoSaveMenuItem.Checked = autoSaveEnabled;


            // The record interval sets the timer. The WinForms Timer rejects values below 1. The
            // interval's position in levelTable narrows progressLabel by 2 pixels a step: index 3
            // gives 64, and a value not in the table gives 70.
            int recordInterval = GetIntSetting(StringDecoder.DecodeString(""));
            recordTimer.Interval = recordInterval;
            int levelIndex = Array.IndexOf(levelTable, recordInterval);
            if (levelIndex < 0) { levelIndex = 0; }
            progressLabel.Width = 70 - levelIndex * 2;


            searchBoxMode = GetIntSetting(StringDecoder.DecodeString("iűɠͩѸ"));
            // Mode 1 checks only rememberMenu, mode 2 only resetMenu, and any other value leaves
            // both unchecked.
            rememberMenu.Checked = searchBoxMode == 1; resetMenu.Checked = searchBoxMode == 2;

            altModeEnabled = CheckedStates[GetIntSetting(StringDecoder.DecodeString(""))];
            altModeMenuItem.Checked = altModeEnabled;

            // The boss key setting must have at least three comma-separated integers: an index
            // into CheckedStates followed by two values.
            string[] bossKeyParts = GeneralSettings[StringDecoder.DecodeString("")].ToString().Split(',');
            IsBossKeyEnabled = CheckedStates[int.Parse(bossKeyParts[0])];
            BossKeyVals[0] = int.Parse(bossKeyParts[1]); BossKeyVals[1] = int.Parse(bossKeyParts[2]);
            if (IsBossKeyEnabled) { bossKeyMenuItem.Checked = true; }

            LoadTimerIntervals();

            // The setting is given the value 1 first when it compares equal to the decoded
            // default, so that the ButtonTexts lookup below has an index to use.
            if (GetGeneralSettingValueToString(StringDecoder.DecodeString(""), null) == StringDecoder.DecodeString("")) { GeneralSettings[StringDecoder.DecodeString("")] = 1; }
            ToggleButton.Text = ButtonTexts[GetIntSetting(StringDecoder.DecodeString(""))];

            UpdateQualityMenu();
            firstOptionMenuItem.Checked = GetGeneralSettingValueToString(StringDecoder.DecodeString(""), 1) == StringDecoder.DecodeString("0");
            secondOptionMenuItem.Checked = GetGeneralSettingValueToString(StringDecoder.DecodeString(""), 0) != StringDecoder.DecodeString("1");

            UpdateRatioMenu(); UpdateModelMenu();

            thirdOptionMenuItem.Checked = GetGeneralSettingValueToString(StringDecoder.DecodeString(""), 1) != StringDecoder.DecodeString("0");

            featureMenuItem.Checked = GetGeneralSettingValueToString(StringDecoder.DecodeString("gůɬͱ"), StringDecoder.DecodeString("1")) == StringDecoder.DecodeString("0");
            if (GetGeneralSettingValueToString(StringDecoder.DecodeString(""), null) == StringDecoder.DecodeString("0")) { featureEnabled = true; } featureActionMenuItem.Enabled = featureEnabled;

            // This item's checked state is restored, but the item is always hidden.
            hiddenOptionMenuItem.Checked = GetGeneralSettingValueToString(StringDecoder.DecodeString("uűɵ"), StringDecoder.DecodeString("1")) == StringDecoder.DecodeString("0"); hiddenOptionMenuItem.Visible = false;
            

            RefreshCheckBoxColors();
            // effectEnabled is only switched on here when the level is above zero, never off. The
            // value is parsed with the current culture.
            effectLevel = float.Parse(GetGeneralSettingValueToString(StringDecoder.DecodeString(""), StringDecoder.DecodeString("1"))); if (effectLevel > 0) { effectEnabled = true; }

            // restoreRow is read now, but it is only used once the grid has rows.
            bool restoreRow = GetGeneralSettingValueToString(StringDecoder.DecodeString(""), StringDecoder.DecodeString("1")) == StringDecoder.DecodeString("0");

            //init datatable
            PlaylistTable = new DataTable();
            // The one column whose name matches the decoded name holds JToken arrays; every other
            // column holds strings.
            foreach (string columnName in columnNames) { if (columnName == StringDecoder.DecodeString("")) { PlaylistTable.Columns.Add(columnName, typeof(JToken[])); } else { PlaylistTable.Columns.Add(columnName, typeof(string)); } }
            
            // tracks may already have been rewritten by the upgrade step above.
            FillTrackTable(tracks, false);
            
            /*auto backup file*/
            try {
                // Any failure while making the backup is ignored. The old copy is deleted first
                // because File.Copy without overwrite fails if the target exists.
                if (!Directory.Exists(StringDecoder.DecodeString(""))) { CreateDirectoryAndWait(StringDecoder.DecodeString("")); }
                string backupPath = StringDecoder.DecodeString("") + Path.GetFileName(currentFilePath);
                DeleteFileIfExists(backupPath); File.Copy(currentFilePath, backupPath);
            } catch (Exception) {
            }

            /*auto select*/
            PlaylistPanel.Visible = false; clickEnabled = true;
            // The playlist panel, title update and PlayTrack(0) all happen only when exactly one
            // row is selected. When restoring, rows are searched for the stored id, and the first
            // match is scrolled to and selected. New rows and rows with a null id are skipped.
            if (playlistGrid.SelectedRows.Count == 1) { PlaylistPanel.Visible = true; if (restoreRow) {
                    string lastSelectedId = GetGeneralSettingValueToString(StringDecoder.DecodeString(""), StringDecoder.DecodeString("^"));
                    foreach (DataGridViewRow row in playlistGrid.Rows) { if (row.IsNewRow) { continue; }
                        object rowId = row.Cells[StringDecoder.DecodeString("kť")].Value;
                        if (rowId == null) { continue; }
                        if (rowId.ToString() == lastSelectedId) {
                            playlistGrid.CurrentCell = row.Cells[0];
                            playlistGrid.FirstDisplayedScrollingRowIndex = row.Index;
                            row.Selected = true;
                            break;
                        } } } SetTitleLabel(true); PlayTrack(0); }

            // Any import window still open from the progress display is closed before dropped
            // files are handled.
            if (importForm != null && importForm.Visible) { importForm.Close(); }

            //dropdown files onto the program
            if (commandLineArgs.Length >= 2) {
                List<string> droppedFiles = new List<string>();
                // Files with the project extensions are skipped because they were already taken as
                // currentFilePath. Every other existing file is queued, and directories add every
                // file matching the pattern in all subfolders.
                for (int argIndex = 1; argIndex < commandLineArgs.Length; ++argIndex) {
                    string arg = commandLineArgs[argIndex];
                    if (File.Exists(arg)) {
                        string extension = Path.GetExtension(arg);
                        if (extension.ToLower() == StringDecoder.DecodeString("+Ůɰͭѯ") || extension.ToLower() == StringDecoder.DecodeString("")) { continue; }
                        droppedFiles.Add(arg); continue;
                    }
                    if (!Directory.Exists(arg)) { continue; }
                    foreach (string file in Directory.EnumerateFiles(arg, StringDecoder.DecodeString("+"), SearchOption.AllDirectories)) { droppedFiles.Add(file); }
                }
                if (droppedFiles.Count > 0) {
                    ShowImportProgress(droppedFiles.Count, 0, true, null);
                    List<string> imported = new List<string>();
                    // A file counts as imported only when AddPageRecord returns the same path it
                    // was given, and the report compares that count with the number of files
                    // queued.
                    foreach (string file in droppedFiles) { if (AddPageRecord(file, null) == file) { imported.Add(Path.GetFileName(file)); } }
                    ReportImportResults(imported, droppedFiles.Count);
                }
            }

            // The project is saved at load only when the version upgrade rewrote its tracks.
            if (tracksUpgraded) { SaveProject(); }

        }

    }
}

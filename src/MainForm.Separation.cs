/*
 * Runs audio stem separation for the selected track through an external separator program, then
 * imports the resulting stem files as track slots. StartSeparation reads the save path, the
 * separation settings and the plugin checks, builds a command line and hands it to a Form_Dialog
 * in mode 5, which runs it as a modal window. After the dialog closes it restores the process
 * priority, clears leftover files, reloads the tracks and saves the project.
 * AutoImportNewStemTracks maps files named after the track onto fixed slot numbers. The remaining
 * handlers keep the track, mode, ratio and model menus in step with the values in GeneralSettings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using File = System.IO.File;

namespace PlayNow
{

    public partial class MainForm
    {

        private void StartSeparation(object sender, EventArgs e)
        {
            bool verified = IsUserVerified();
            string pluginPath = GetSeparatorPath();
            string savesDir = GetGeneralSettingValueToString("SaveFilesPath", null);
            // The empty-string check is the only guard on the save directory; everything written
            // below goes into its Stems subfolder.
            if (savesDir == string.Empty)
            {
                msg(40, "Please choose the save directory first.");
                return;
            }

            string trackName = ReadSelectedValue("name");
            string trackPath = ReadSelectedValue("path");
            savesDir = Path.Combine(savesDir, "Stems");
            // These settings are parsed with int.Parse, so a missing or non-numeric value throws
            // here, before any dialog is shown.
            int quality = int.Parse(GetGeneralSettingValueToString("SeparationQuality", null));
            int outputFormat = int.Parse(GetGeneralSettingValueToString("SeparationFormat", null));
            int stems = int.Parse(GetGeneralSettingValueToString("SeparationStems", null));
            int priority = int.Parse(GetGeneralSettingValueToString("SeparationPriority", null));
            // Indexed by the same SeparationPriority value as the priorities array below, so both
            // lists must keep the same six entries in the same order.
            string[] priorityNames = new string[] { "Idle", "Below Normal", "Normal", "Above Normal", "High", "Realtime" };
            string overlap = GetGeneralSettingValueToString("SeparationOverlap", null);
            string shifts = GetGeneralSettingValueToString("SeparationShifts", null);
            string segment = GetGeneralSettingValueToString("SeparationSegment", null);
            string advanced = "Overlap: " + overlap + ", Shifts: " + shifts + ", Segment: " + segment;

            // Holding Shift skips the separator and imports stems already on disk. Language 0
            // matches the vocals format and 1 the instrumental format, and a required count of 0
            // means no minimum file count. Because replaceExisting is false, slots already loaded
            // are left alone. Errors are swallowed.
            if (Control.ModifierKeys == Keys.Shift)
            {
                try
                {
                    AutoImportNewStemTracks(new string[] { trackName, savesDir, "0", "0" }, false);
                    AutoImportNewStemTracks(new string[] { trackName, savesDir, "1", "0" }, false);
                    PlayTrack(0);
                }
                catch (Exception)
                {
                }
                return;
            }

            // The Shift import path above runs even without verification or a separator
            // executable; only an actual separation run needs both.
            if (!verified || pluginPath == string.Empty)
            {
                if (msg(42, "The separation plugin is not available. Open the website?") == DialogResult.Yes)
                    Process.Start(WebsiteUrl);
                return;
            }

            if (GetGeneralSettingValueToString("SkipSeparationConfirm", null) != "1")
            {
                // Only the confirmation text uses these flags: quality above 1 is shown as high
                // quality and any non-zero format as compressed.
                string highQuality = quality > 1 ? "On" : "Off";
                string compressed = outputFormat > 0 ? "On" : "Off";
                string format = "Stems: {0}\nSettings: {1}\nHigh quality: {2}\nCPU priority: {3}\nCompressed output: {4}\n\nStart separation?";
                if (user_type > 3)
                    format = "Stems: {0}\nSettings: {1}\nHigh quality: {2}\nCPU priority: {3}\nCompressed output: {4}\n\nStart separation now?";
                string text = string.Format(format, stems, advanced, highQuality, priorityNames[priority], compressed);
                if (msg(43, text) != DialogResult.OK)
                    return;
            }

            // Slot numbers are positions in the stem name table of AutoImportNewStemTracks. For
            // example, the four-stem set 0, 2, 3, 6 selects the first vocal, first instrumental,
            // second instrumental and effect names.
            int[] slots = new int[] { 0, 1 };
            if (stems == 4)
                slots = new int[] { 0, 2, 3, 6 };
            if (stems == 6)
                slots = new int[] { 0, 2, 3, 4, 5, 6 };
            int slotSum = 0;
            // Each slot's position in SlotIndices is subtracted. When none of the target slots is
            // loaded, every lookup gives -1 and the sum equals the slot count, for example 4 for a
            // four-stem run, so no replacement prompt appears.
            foreach (int slot in slots)
                slotSum -= SlotIndices.IndexOf(slot);
            if (slotSum != stems && msg(41, "Existing tracks will be replaced. Continue?") != DialogResult.Yes)
                return;

            // Two stems are requested by the word "vocals", and other counts by the number itself.
            // With 4 stems, quality 1 and format 0, the tail of the command reads "-s 4 -q 1 -f
            // 0".
            string stemArg = stems == 2 ? "vocals" : stems.ToString();
            string command = string.Format("-n \"{0}\" -i \"{1}\" -o \"{2}\" -s {3} -q {4} -f {5}", trackName, trackPath, savesDir, stemArg, quality, outputFormat);
            command = command + " --shifts " + shifts + " --overlap " + overlap + " --segment " + segment;

            Process process = Process.GetCurrentProcess();
            ProcessPriorityClass[] priorities = new ProcessPriorityClass[] {
                ProcessPriorityClass.Idle, ProcessPriorityClass.BelowNormal, ProcessPriorityClass.Normal,
                ProcessPriorityClass.AboveNormal, ProcessPriorityClass.High, ProcessPriorityClass.RealTime
            };
            // Every ProcessPriorityClass value is in the array, so the index is always valid for
            // the restore after the dialog. Only priorities below AboveNormal are raised, while
            // the separator's own priority is passed separately to the dialog.
            int oldPriority = Array.IndexOf(priorities, process.PriorityClass);
            if (oldPriority < 3)
                process.PriorityClass = priorities[3];

            // The project is saved before the modal dialog starts, so current settings persist
            // even if separation fails.
            SaveProject();
            if (IsPlaying())
                SaveSettingsCheckBox.Checked = true;

            if (dialogForm != null && dialogForm.Visible)
                dialogForm.Close();
            dialogForm = new Form_Dialog();
            dialogForm.Master = this;
            dialogForm.mode = 5;
            // The dialog receives the track name, output root, format and stem count, which has
            // the same shape as the argument array AutoImportNewStemTracks takes.
            dialogForm.separationProperties = new string[] { trackName, savesDir, outputFormat.ToString(), stems.ToString() };
            dialogForm.pluginPath = pluginPath;
            dialogForm.demucsCmd = command;
            dialogForm.demucsShiftsCnt = int.Parse(shifts);
            dialogForm.demucsCPUPriority = priorities[priority];
            // ShowDialog blocks until the dialog closes, so the priority restore and cleanup below
            // run only after separation has finished or been cancelled.
            dialogForm.ShowDialog(this);
            dialogForm.Dispose();
            process.PriorityClass = priorities[oldPriority];

            string stemDir = Path.Combine(savesDir, trackName);
            // Cleanup removes the log file and the temp and cache subfolders, then deletes the
            // track folder only if nothing else remains in it. Any IO error leaves the rest in
            // place silently.
            if (Directory.Exists(stemDir))
            {
                try
                {
                    string logFile = Path.Combine(stemDir, "separation.log");
                    if (File.Exists(logFile))
                        File.Delete(logFile);
                    foreach (string folder in new string[] { "temp", "cache" })
                    {
                        string folderPath = Path.Combine(stemDir, folder);
                        if (Directory.Exists(folderPath))
                            Directory.Delete(folderPath, true);
                    }
                    if (!Directory.EnumerateFileSystemEntries(stemDir).Any())
                        Directory.Delete(stemDir);
                }
                catch (Exception)
                {
                }
            }

            // The request flag is cleared before the tracks are reloaded and the project is saved
            // again, so the stored project reflects the finished run.
            GeneralSettings["SeparationRequested"] = 0;
            LoadTracks(false);
            SaveProject();
            PlayTrack(0);
        }

        //AutoImportNewStemTracks(New String() {Stem Name, PlayNowNX Saves Root Dir, Saved Language, Max Tracks Count});
        //AutoImportNewStemTracks(New String() {TempStemName, PlayNowNX Saves Root Dir, Saved Language, Max Tracks Count});
        public bool AutoImportNewStemTracks(string[] arg, bool replaceExisting = true) //re-add and add missing tracks
        {
            // The array must hold at least four entries, and the third and fourth must be integer
            // strings, otherwise indexing or parsing throws.
            string StemName = arg[0];
            string SavesRootDir = arg[1];
            int SavedLanguage = int.Parse(arg[2]);
            int MaxTracksCount = int.Parse(arg[3]);

            // A stem name's position in this array is the slot number it is imported into, which
            // is why StartSeparation's slot sets refer to these positions.
            string[] stemNames = { stemname_vocals_cn, stemname_vocals_en, stemname_instrumental_cn, stemname_instrumental_en, stemname_sample_cn, stemname_sample_en, stemname_effect };
            string stemDir = Path.Combine(SavesRootDir, StemName);
            // The format is compared with the lowercased extension, which includes its leading
            // dot, so it must be stored lowercase with the dot to match.
            string extName = SavedLanguage == 0 ? vocals_availible_format : instrumental_availible_format;

            List<object[]> fileList = new List<object[]>();

            // Directory.GetFiles throws if the track's folder does not exist; the Shift path in
            // StartSeparation catches this.
            foreach (string file in Directory.GetFiles(stemDir))
            {
                // The text u005c in a file name is turned back into a backslash before the prefix
                // and suffix are tested.
                string name = Path.GetFileNameWithoutExtension(file).Replace("u005c", "\\");
                string ext = Path.GetExtension(file).ToLower();

                if (!name.StartsWith(StemName + "^"))
                    continue;
                if (ext != extName)
                    continue;

                // The first stem name in array order whose text ends the file name wins, so a file
                // matches one slot at most.
                for (int i = 0; i < stemNames.Length; i++)
                {
                    if (name.EndsWith(stemNames[i]))
                    {
                        object[] entry = { file, i };
                        fileList.Add(entry);
                        break;
                    }
                }
            }

            // Nothing is imported unless at least MaxTracksCount matching files were found; with 0
            // any result, even none, passes.
            if (fileList.Count < MaxTracksCount) //not enough
                return false;

            foreach (var entry in fileList)
            {
                string path = entry[0].ToString();
                int slot = int.Parse(entry[1].ToString());

                int trackIndex = SlotIndices.IndexOf(slot);
                // A slot not yet loaded is always added; a loaded slot is removed and re-added
                // only when replaceExisting is true.
                if (trackIndex == -1 || replaceExisting)
                {
                    if (trackIndex > -1)
                    RemoveChannelSetting(slot);
                    
                    AddChannelEntry(slot, 100, path, 1, -1);
                }
            }
            return true;
        }

        private void SelectModelItem(object sender, EventArgs e)
        {
            ToolStripMenuItem clickedItem = (ToolStripMenuItem)sender;

            ToolStripMenuItem[] items = new ToolStripMenuItem[]{
                modelItemA, modelItemB, modelItemC
            };
            foreach (ToolStripMenuItem item in items)
            {
                if (item == clickedItem)
                {
                    // The stored value is the 1-based position of the clicked item, for example 2
                    // for modelItemB, which UpdateModelMenu reads back to restore the check marks.
                    GeneralSettings["LrcShowType"] = (items.ToList().IndexOf(item) + 1);

                    item.Checked = true;
                }
                else
                {
                    item.Checked = false;
                }

            }
        }

        private void RebuildTrackMenu(object sender, EventArgs e)
        {
            // The list is cleared first, so when the menu has no source control the submenu stays
            // empty instead of keeping stale items.
            trackMenuItem.DropDownItems.Clear();
            Control source = TrackMenu.SourceControl;
            if (source == null)
                return;

            CheckBox[] boxes = slotCheckBoxes;
            // Every slot checkbox except the one the menu was opened on becomes an item. Its slot
            // index is stored in the item name, such as trackItem_3.
            for (int i = 0; i < boxes.Length; i++)
            {
                if (source.Equals(boxes[i]))
                    continue;

                ToolStripMenuItem item = new ToolStripMenuItem();
                item.Text = boxes[i].Text;
                item.Name = string.Format("trackItem_{0}", i);
                item.Click += new EventHandler(OnTrackMenuItemClick);
                trackMenuItem.DropDownItems.Add(item);
            }
        }

        private bool IsOs64Bit()
        {
            try
            {
                // Any exception while querying is reported as a 32-bit system.
                return Environment.Is64BitOperatingSystem;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private bool IsUserVerified()
        {
            // The license file is looked up next to the running executable, not in the current
            // directory.
            string licenseFile = Path.Combine(Path.GetDirectoryName(GetExecutablePath()), "license.dat");
            if (!File.Exists(licenseFile))
                return false;

            string content = DecryptString("YOUR_LICENSE_KEY", File.ReadAllBytes(licenseFile), true);
            // If the user config has no uid entry, the suffix stays a comma. The decrypted content
            // must then equal the Windows user name followed by that comma.
            string suffix = ",";
            try
            {
                suffix = userConfig["uid"].ToString();
            }
            catch (Exception)
            {
            }
            return content == Environment.UserName + suffix;
        }

        private string GetSeparatorPath()
        {
            string dir = Path.GetDirectoryName(GetExecutablePath());
            // The file next to the executable is preferred over the one in the separator
            // subfolder. An empty result means neither exists, which StartSeparation treats as
            // unavailable.
            string first = Path.Combine(dir, "separator.exe");
            string second = Path.Combine(dir, "separator\\separator.exe");
            if (File.Exists(first))
                return first;
            if (File.Exists(second))
                return second;
            return string.Empty;
        }

        private void DeleteSelectedTrack()
        {
            Control source = TrackMenu.SourceControl;
            if (source == null)
                return;

            CheckBox[] boxes = slotCheckBoxes;
            for (int i = 0; i < boxes.Length; i++)
            {
                if (!source.Equals(boxes[i]))
                    continue;

                if (msg(45, "Delete this track file?") != DialogResult.Yes)
                    return;

                // The checkbox index is the slot number, and its position in SlotIndices is the
                // index into Tracks; an unloaded slot does nothing.
                int index = SlotIndices.IndexOf(i);
                if (index <= -1)
                    return;

                string path = Tracks[index]["path"].ToString();
                if (File.Exists(path))
                {
                    try
                    {
                        // If the file cannot be deleted, the method returns without touching the
                        // slot, so the track stays loaded.
                        File.Delete(path);
                    }
                    catch (Exception)
                    {
                        return;
                    }
                }
                // The slot setting is removed and the controls refreshed before playback is
                // restarted, so the player reloads without this track.
                RemoveChannelSetting(i);
                RefreshTrackControls();
                PlayTrack(3);
                return;
            }
        }

        private void UnselectTrack()
        {
            Control source = TrackMenu.SourceControl;
            if (source == null)
                return;

            CheckBox[] boxes = slotCheckBoxes;
            for (int i = 0; i < boxes.Length; i++)
            {
                if (!source.Equals(boxes[i]))
                    continue;

                // Unlike DeleteSelectedTrack, this path asks no question and leaves the file on
                // disk, removing only the slot's channel setting.
                if (SlotIndices.IndexOf(i) <= -1)
                    return;

                RemoveChannelSetting(i);
                RefreshTrackControls();
                PlayTrack(3);
                return;
            }
        }

        private void OnUnselectTrackClick(object sender, EventArgs e)
        {
            UnselectTrack();
        }

        private void OnDeleteTrackClick(object sender, EventArgs e)
        {
            DeleteSelectedTrack();
        }

        private void OnToggleSetting(object sender, EventArgs e)
        {
            // A checked item stores the value from GetCurrentModeValue; unchecking always falls
            // back to mode 1.
            if (((ToolStripMenuItem)sender).Checked)
                GeneralSettings["ChannelMode"] = GetCurrentModeValue();
            else
                GeneralSettings["ChannelMode"] = 1;
        }

        private void OnToggleOption(object sender, EventArgs e)
        {
            if (((ToolStripMenuItem)sender).Checked)
                GeneralSettings["AutoOption"] = 1;
            else
                GeneralSettings["AutoOption"] = 0;
        }

        private void OnBrowseFolderClick(object sender, EventArgs e)
        {
            using (FolderBrowserDialog dialog = new FolderBrowserDialog())
            {
                dialog.Description = "Please Choose The Softwares Root Directory:";
                // The saved folder is preselected only when it is non-empty and still exists on
                // disk.
                if (GetGeneralSettingValueToString("SaveFilesPath", null) != string.Empty)
                {
                    if (Directory.Exists(GetGeneralSettingValueToString("SaveFilesPath", null)))
                        dialog.SelectedPath = GetGeneralSettingValueToString("SaveFilesPath", null);
                }
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    string path = dialog.SelectedPath;
                    // The new path is written and saved at once, so StartSeparation sees it on its
                    // next run.
                    GeneralSettings["SaveFilesPath"] = path;
                    SaveProject();
                }
            }

            // The working directory is reset to the executable's folder whether or not the dialog
            // was confirmed.
            Environment.CurrentDirectory = Path.GetDirectoryName(GetExecutablePath());
        }

        private void UpdateQualityMenu()
        {
            FirstModeItem.Checked = false;
            SecondModeItem.Checked = false;
            ThirdModeItem.Checked = false;
            string OutputStyle = GetGeneralSettingValueToString("OutputStyle", null);
            // Only 5, 7 and 3 are recognized. Any other stored value, including an empty one, is
            // rewritten to 5 and the first item is checked.
            if (OutputStyle == "5")
            {
                FirstModeItem.Checked = true;
            }
            else if (OutputStyle == "7")
            {
                SecondModeItem.Checked = true;
            }
            else if (OutputStyle == "3")
            {
                ThirdModeItem.Checked = true;
            }
            else
            {
                GeneralSettings["OutputStyle"] = 5;
                FirstModeItem.Checked = true;
            }
        }

        private void UpdateRatioMenu()
        {
            // Defaults apply when a setting is absent: 0.25 for TimeFreeze, 0 for PEQ and 7 for
            // NoiseReduce.
            double TimeFreeze = double.Parse(GetGeneralSettingValueToString("TimeFreeze", 0.25));
            int PEQ = int.Parse(GetGeneralSettingValueToString("PEQ", 0));
            int NoiseReduce = int.Parse(GetGeneralSettingValueToString("NoiseReduce", 7));

            ToolStripMenuItem[] ToolStripMenuItems = new ToolStripMenuItem[]{
                ratioItem0, ratioItem1, ratioItem2, ratioItem3, ratioItem4, ratioItem5, ratioItem6, ratioItem7, ratioItem8, ratioItem9
            };


            // Items 0 to 2 belong to TimeFreeze, 3 to 6 to PEQ and 7 to 9 to NoiseReduce. Each
            // item's value is the first space-separated word of its text, so text starting "0.25"
            // checks that item when TimeFreeze is exactly 0.25.
            for (int i = 0; i < 3; i++)
            {
                ToolStripMenuItem Item = ToolStripMenuItems[i];
                double Value = double.Parse(Item.Text.Split(' ')[0]);
                Item.Checked = (TimeFreeze == Value);
            }
            for (int i = 3; i < 7; i++)
            {
                ToolStripMenuItem Item = ToolStripMenuItems[i];
                int Value = int.Parse(Item.Text.Split(' ')[0]);
                Item.Checked = (PEQ == Value);
            }
            for (int i = 7; i < 10; i++)
            {
                ToolStripMenuItem Item = ToolStripMenuItems[i];
                int Value = int.Parse(Item.Text.Split(' ')[0]);
                Item.Checked = (NoiseReduce == Value);
            }
        }

        private void UpdateModelMenu()
        {
            // Defaults to 2, so the middle item is checked when nothing is stored. A non-numeric
            // value makes the int.Parse below throw.
            string lrcBaseSelect = GetGeneralSettingValueToString("LrcShowType", 2);
            
            ToolStripMenuItem[] items = new ToolStripMenuItem[]{
                modelItemA, modelItemB, modelItemC
            };
            for(int i = 0; i < items.Length; i++)
            {
                ToolStripMenuItem item = items[i];
                {
                    int itemNumber = (i + 1);
                    int selectedNumber = int.Parse(lrcBaseSelect);
                    if (itemNumber == selectedNumber)
                    {
                        item.Checked = true;
                    }
                    else
                        item.Checked = false;
                }
            }
        }

        private void OnLabelClick(object sender, EventArgs e)
        {
            Label label = (Label)sender;

            // A click on a slot label resets that slot's volume through ResetSlotVolume.
            ResetSlotVolume(label);
        }

        private void OnLabelMenuOpening(object sender, CancelEventArgs e)
        {
            Control source = labelContextMenu.SourceControl;
            // The negative Y offset of the menu's own height opens it directly above the label
            // instead of below the cursor.
            labelContextMenu.Show(source, new Point(0, -labelContextMenu.Height));
        }

        private string GetExecutablePath()
        {
            // The license lookup, the separator lookup and the folder dialog all resolve their
            // paths from this main module file name.
            return Process.GetCurrentProcess().MainModule.FileName;
        }
    }
}

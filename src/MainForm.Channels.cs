/*
 * Loads up to nine audio tracks, described by JSON entries in Tracks, into a BASS decoding mixer,
 * and keeps nine UI slots (a panel, a checkbox and a volume label each) in step with them.
 * InitAllBassPipes walks Tracks and falls back to SearchSrcDir when a file is missing. It opens
 * one decode stream per existing file and fills ChannelHandles and SlotIndices, two parallel lists
 * whose same position describes the same loaded track, with SlotIndices holding the slot number.
 * The wheel, reset, merge and menu handlers map a slot number back to that position with
 * SlotIndices.IndexOf and act on the matching channel and Tracks entry. Volume changes are written
 * into Tracks and persisted through WriteNewSepSrcValue, and several menu handlers store values in
 * GeneralSettings.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Management;
using System.IO;
using System.Diagnostics;
using Newtonsoft.Json.Linq;
using Un4seen.Bass;
using Un4seen.Bass.AddOn.Mix;

namespace PlayNow
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Returns the first existing file from an ordered list of candidate paths for a missing
        /// track, or the initial DecodeString value when none exists. The candidates come in
        /// groups. First is a directory read from general settings, used only when that setting
        /// differs from the initial value. Next is a directory made by a text replacement on the
        /// file's own folder, used only when the replacement changed it. Then come the file's own
        /// folder and the user's My Music folder. Within each group, names built from srcNamePost
        /// come before those built from srcNamePre.
        /// </summary>
        private string SearchSrcDir(string pathFile)
        {
            string returnSrcDir = StringDecoder.DecodeString("");
            List<string> srcAlternativeList = new List<string>();
            string srcPathFileDir = Path.GetDirectoryName(pathFile);
            string srcNoSurfix = Path.GetFileNameWithoutExtension(pathFile);
            // srcNameMain is the text before the first underscore: for "drums_take2.wav" it is
            // "drums", and a name with no underscore is kept whole.
            string srcNameMain = srcNoSurfix.Split('_')[0];
            string srcNamePost = srcNoSurfix + StringDecoder.DecodeString("*Ůɲ̲");
            string srcNamePre = srcNoSurfix + StringDecoder.DecodeString("*Ŵɣͷ");
            string srcMainDir = GetGeneralSettingValueToString(StringDecoder.DecodeString(""), null);

            if (srcMainDir != StringDecoder.DecodeString(""))
            {
                srcAlternativeList.Add(Path.Combine(srcMainDir, StringDecoder.DecodeString("") + srcNameMain + StringDecoder.DecodeString("]") + srcNamePost));
                srcAlternativeList.Add(Path.Combine(srcMainDir, StringDecoder.DecodeString("") + srcNamePost));
                srcAlternativeList.Add(Path.Combine(srcMainDir, srcNamePost));
                srcAlternativeList.Add(Path.Combine(srcMainDir, StringDecoder.DecodeString("") + srcNameMain + StringDecoder.DecodeString("]") + srcNamePre));
                srcAlternativeList.Add(Path.Combine(srcMainDir, StringDecoder.DecodeString("") + srcNamePre));
                srcAlternativeList.Add(Path.Combine(srcMainDir, srcNamePre));
            }

            string otherSrcDir = srcPathFileDir.Replace(StringDecoder.DecodeString(""), StringDecoder.DecodeString(""));
            if (otherSrcDir != srcPathFileDir)
            {
                srcAlternativeList.Add(Path.Combine(otherSrcDir, srcNameMain + StringDecoder.DecodeString("]") + srcNamePost));
                srcAlternativeList.Add(Path.Combine(otherSrcDir, srcNamePost));
                srcAlternativeList.Add(Path.Combine(otherSrcDir, srcNameMain + StringDecoder.DecodeString("]") + srcNamePre));
                srcAlternativeList.Add(Path.Combine(otherSrcDir, srcNamePre));
            }

            srcAlternativeList.Add(Path.Combine(srcPathFileDir, StringDecoder.DecodeString("") + srcNameMain + StringDecoder.DecodeString("]") + srcNamePost));
            srcAlternativeList.Add(Path.Combine(srcPathFileDir, StringDecoder.DecodeString("") + srcNamePost));
            srcAlternativeList.Add(Path.Combine(srcPathFileDir, StringDecoder.DecodeString("") + srcNameMain + StringDecoder.DecodeString("]") + srcNamePre));
            srcAlternativeList.Add(Path.Combine(srcPathFileDir, StringDecoder.DecodeString("") + srcNamePre));

            string myMusicFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.MyMusic);

            srcAlternativeList.Add(Path.Combine(myMusicFolderPath, StringDecoder.DecodeString("") + srcNameMain + StringDecoder.DecodeString("]") + srcNamePost));
            srcAlternativeList.Add(Path.Combine(myMusicFolderPath, StringDecoder.DecodeString("") + srcNamePost));
            srcAlternativeList.Add(Path.Combine(myMusicFolderPath, StringDecoder.DecodeString("") + srcNameMain + StringDecoder.DecodeString("]") + srcNamePre));
            srcAlternativeList.Add(Path.Combine(myMusicFolderPath, StringDecoder.DecodeString("") + srcNamePre));

            srcAlternativeList.Add(Path.Combine(myMusicFolderPath, StringDecoder.DecodeString("") + srcNameMain + StringDecoder.DecodeString("]") + srcNamePost));
            srcAlternativeList.Add(Path.Combine(myMusicFolderPath, StringDecoder.DecodeString("") + srcNamePost));
            srcAlternativeList.Add(Path.Combine(myMusicFolderPath, StringDecoder.DecodeString("") + srcNameMain + StringDecoder.DecodeString("]") + srcNamePre));
            srcAlternativeList.Add(Path.Combine(myMusicFolderPath, StringDecoder.DecodeString("") + srcNamePre));

            // The list order sets priority: the first candidate that File.Exists accepts wins, and
            // later candidates are not checked.
            foreach (string pathFileTemp in srcAlternativeList)
            {
                if (File.Exists(pathFileTemp))
                {
                    returnSrcDir = pathFileTemp;
                    break;
                }
            }
            return returnSrcDir;
        }

        /// <summary>
        /// Rebuilds channel state from Tracks and returns the mixer handle. The mixer is created
        /// only when the first stream opens, at that stream's sample rate, so if no file opens the
        /// passed-in mixerStr is returned unchanged. Each entry's devID indexes the nine-element
        /// panel, checkbox and label arrays, so it has to lie between 0 and 8.
        /// </summary>
        private int InitAllBassPipes(int mixerStr)
        {
            Panel[] srcScrollList = new Panel[] { SlotPanel1, SlotPanel2, SlotPanel3, SlotPanel4, SlotPanel5, SlotPanel6, SlotPanel7, SlotPanel8, SlotPanel9 };
            CheckBox[] srcCheckBoxList = slotCheckBoxes;
            Label[] srcValLabelList = slotVolumeLabels;

            int currentBassSampleRate = 0;

            // New lists drop the handles of a previous load. Entries are appended in pairs, so
            // position k in both lists describes the same loaded track.
            ChannelHandles = new List<int>();
            SlotIndices = new List<int>();

            // Every box is unticked and every label hidden first, so slots without a loaded track
            // end up cleared; only slots that load are set again below.
            foreach (CheckBox cb in srcCheckBoxList)
            {
                cb.Checked = false;
            }

            foreach (Label srcValLabel in srcValLabelList)
            {
                srcValLabel.Visible = false;
            }

            //遍历sources的json, 分配
            List<int> srcNotExitList = new List<int>();
            foreach (JToken singleSrc in Tracks)
            {
                // int.Parse throws if any of these fields is not an integer, which ends the whole
                // load.
                int devID = int.Parse(singleSrc[StringDecoder.DecodeString("o")].ToString());
                int srcVal = int.Parse(singleSrc[StringDecoder.DecodeString("w")].ToString());
                int stateIndex = int.Parse(singleSrc[StringDecoder.DecodeString("r")].ToString());

                bool isChecked = CheckedStates[stateIndex];

                // The displayed name defaults to DefaultTexts for the slot and is replaced by the
                // entry's own name field when that field is present.
                string setPipesDevName = DefaultTexts[devID];
                if (singleSrc[StringDecoder.DecodeString("u")] != null)
                {
                    setPipesDevName = singleSrc[StringDecoder.DecodeString("u")].ToString();
                }

                string srcPath = singleSrc[StringDecoder.DecodeString("tŢɶͩ")].ToString();
                //-----------对src地址是否存在进行判断-------
                if (!File.Exists(srcPath))
                {
                    string srcPathAlternative = SearchSrcDir(srcPath);
                    if (srcPathAlternative != StringDecoder.DecodeString(""))
                    {
                        if (msg(44, srcPathAlternative) == System.Windows.Forms.DialogResult.Yes)
                        {
                            srcPath = srcPathAlternative;
                            singleSrc[StringDecoder.DecodeString("tŢɶͩ")] = srcPathAlternative;
                        }
                    }
                    else
                    {
                        msg(106, srcPath);
                    }
                }
                //------------对src地址是否存在进行判断------------
                if (File.Exists(srcPath))
                {
                    // BASS_STREAM_DECODE makes the stream a decode-only source that the mixer
                    // pulls from. A return of 0 means BASS could not open the file, and the entry
                    // is skipped without being queued for removal.
                    int stream = Bass.BASS_StreamCreateFile(srcPath, 0, 0, BASSFlag.BASS_STREAM_DECODE | BASSFlag.BASS_SAMPLE_FLOAT);
                    if (stream == 0) { continue; }
                    // Only the first successfully opened stream fixes the mixer format. For
                    // example, a first file at 48000 Hz gives a stereo float mixer at 48000 Hz,
                    // and later files are added to that mixer whatever their own rate.
                    if (currentBassSampleRate == 0)
                    {
                        currentBassSampleRate = Bass.BASS_ChannelGetInfo(stream).freq;
                        mixerStr = BassMix.BASS_Mixer_StreamCreate(currentBassSampleRate, 2, BASSFlag.BASS_STREAM_DECODE | BASSFlag.BASS_SAMPLE_FLOAT);
                    }
                    // Without a gain field in the entry, SetDspSlot receives 32767.
                    int maxGainDB = 32767;
                    if (singleSrc[StringDecoder.DecodeString("tŦɣͪ")] != null)
                    {
                        maxGainDB = int.Parse(singleSrc[StringDecoder.DecodeString("tŦɣͪ")].ToString());
                    }

                    SetDspSlot(mixerStr, maxGainDB, devID);
                    BassMix.BASS_Mixer_StreamAddChannel(mixerStr, stream, BASSFlag.BASS_STREAM_DECODE | BASSFlag.BASS_SAMPLE_FLOAT);
                    // The handle and the slot number are added together to keep the two lists
                    // aligned.
                    ChannelHandles.Add(stream);
                    SlotIndices.Add(devID);
                    srcScrollList[devID].Visible = true;
                    srcCheckBoxList[devID].Text = setPipesDevName;

                    srcValLabelList[devID].Visible = true;
                    srcValLabelList[devID].Text = srcVal.ToString();
                    // Volume is the stored value divided by 100, so 80 gives 0.8. An unticked slot
                    // is still added to the mixer, but at volume 0.
                    if (isChecked)
                    {
                        Bass.BASS_ChannelSetAttribute(stream, BASSAttribute.BASS_ATTRIB_VOL, (srcVal / 100f));
                        srcCheckBoxList[devID].Checked = true;
                    }
                    else
                    {
                        Bass.BASS_ChannelSetAttribute(stream, BASSAttribute.BASS_ATTRIB_VOL, 0f);
                        srcCheckBoxList[devID].Checked = false;
                    }
                }
                else
                {
                    srcNotExitList.Add(devID);
                }
            }

            // Missing slots are removed only after the loop has gone through every entry in
            // Tracks.
            foreach (int notExistDev in srcNotExitList)
            {
                RemoveChannelSetting(notExistDev);
            }
            UpdateSyncButtonVisibility(srcCheckBoxList);
            SetMergeButtonVisibility(srcCheckBoxList);
            // Passing false applies the stored panel mode as it is, without flipping it.
            UpdateSlotPanelsVisibility(false);
            return mixerStr;
        }

        /// <summary>
        /// Counts the ticked boxes across every slot passed in, whether the slot has a loaded track
        /// or not.
        /// </summary>
        private int CountBypass(CheckBox[] srcCheckBoxList)
        {
            int bypassCounter = 0;

            foreach (CheckBox cb in srcCheckBoxList)
            {
                if (cb.Checked)
                {
                    bypassCounter++;
                }
            }

            return bypassCounter;
        }

        /// <summary>
        /// The sync button shows only with two or more loaded channels and a tick count that
        /// differs from the channel count. For example, three channels with three ticks hide it,
        /// two ticks show it, and a single channel always hides it.
        /// </summary>
        private void UpdateSyncButtonVisibility(CheckBox[] srcCheckBoxList)
        {
            int bypassCounter = CountBypass(srcCheckBoxList);

            if (ChannelHandles.Count >= 2 && bypassCounter != ChannelHandles.Count)
            {
                SyncButton.Visible = true;
            }
            else
            {
                SyncButton.Visible = false;
            }
        }

        /// <summary>
        /// The merge button depends only on having at least two loaded channels.
        /// </summary>
        private void SetMergeButtonVisibility(CheckBox[] srcCheckBoxList)
        {
            CountBypass(srcCheckBoxList);

            if (ChannelHandles.Count >= 2)
            {
                MergeButton.Visible = true;
            }
            else
            {
                MergeButton.Visible = false;
            }
        }

        /// <summary>
        /// Changes a ticked slot's volume by 5 per wheel notch and clamps it to 5..100. Delta is
        /// 120 per notch, so integer division gives whole notches. Label 50 with Delta 240 becomes
        /// 60, label 7 with Delta -120 becomes 5, and a Delta of 60 gives 0 steps, so the value is
        /// written back unchanged. Unticked boxes ignore the wheel, so their channel keeps its
        /// current volume.
        /// </summary>
        private void SrcCheckBox_MouseWheel(object sender, MouseEventArgs e)
        {
            CheckBox[] srcCheckBoxList = slotCheckBoxes;
            Label[] srcValLabelList = slotVolumeLabels;
            int wheelSteps = e.Delta / 120;

            if (((CheckBox)sender).Checked)
            {
                for (int i = 0; i < srcCheckBoxList.Length; i++)
                {
                    if (sender.Equals(srcCheckBoxList[i]))
                    {
                        int newSrcVal = int.Parse(srcValLabelList[i].Text) + wheelSteps * 5;
                        if (newSrcVal < 5)
                        {
                            newSrcVal = 5;
                        }
                        if (newSrcVal > 100)
                        {
                            newSrcVal = 100;
                        }

                        // The slot number is mapped to its position in ChannelHandles; a slot
                        // without a loaded track gives -1 and leaves everything unchanged.
                        int trackIndex = SlotIndices.IndexOf(i);
                        if (trackIndex > -1)
                        {
                            Bass.BASS_ChannelSetAttribute(ChannelHandles[trackIndex], BASSAttribute.BASS_ATTRIB_VOL, newSrcVal / 100f);
                            // The new value is stored as text in the Tracks entry at that position
                            // and persisted before the label is updated.
                            Tracks[trackIndex][StringDecoder.DecodeString("w")] = newSrcVal.ToString();
                            WriteNewSepSrcValue(Tracks, 0, StringDecoder.DecodeString(""));
                            srcValLabelList[i].Text = newSrcVal.ToString();
                        }
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Resets the clicked label's track to a fixed stored value, writes it into Tracks and
        /// persists it. The channel volume is set to full (1.0) only when the slot is ticked, so an
        /// unticked slot keeps its current volume.
        /// </summary>
        private void ResetSlotVolume(Label sender)
        {
            Label[] srcValLabelList = slotVolumeLabels;
            CheckBox[] srcCheckBoxList = slotCheckBoxes;

            for (int i = 0; i < srcValLabelList.Length; i++)
            {
                if (sender == srcValLabelList[i])
                {
                    int trackIndex = SlotIndices.IndexOf(i);
                    if (trackIndex > -1)
                    {
                        Tracks[trackIndex][StringDecoder.DecodeString("w")] = StringDecoder.DecodeString("2Ĳȱ");
                        WriteNewSepSrcValue(Tracks, 0, StringDecoder.DecodeString(""));
                        srcValLabelList[i].Text = StringDecoder.DecodeString("2Ĳȱ");
                        if (srcCheckBoxList[i].Checked)
                        {
                            Bass.BASS_ChannelSetAttribute(ChannelHandles[trackIndex], BASSAttribute.BASS_ATTRIB_VOL, 1f);
                        }
                    }
                }
            }
        }

        //---OnToggleButtonClick----
        private void OnToggleButtonClick(object sender, EventArgs e)
        {
            UpdateSlotPanelsVisibility(true);
        }

        /// <summary>
        /// Shows or hides the slot panels according to a stored mode value. With toggle, the
        /// value's lowest bit is flipped before use (0 becomes 1, 1 becomes 0), and the result is
        /// written back, so each toggle click persists. Value 1 shows all nine panels. Value 0
        /// hides only panels with no loaded track and leaves the others as they are. Any other
        /// value, such as 2 or its toggle 3, changes nothing.
        /// </summary>
        private void UpdateSlotPanelsVisibility(bool toggle = false)
        {
            int bassOrWindowsMixer = (int)GeneralSettings[StringDecoder.DecodeString("")];
            Panel[] srcScrollList = new Panel[] { SlotPanel1, SlotPanel2, SlotPanel3, SlotPanel4, SlotPanel5, SlotPanel6, SlotPanel7, SlotPanel8, SlotPanel9 };
            CheckBox[] srcCheckBoxList = slotCheckBoxes;

            int settingValue = toggle ? bassOrWindowsMixer ^ 1 : bassOrWindowsMixer;

            if (settingValue == 1)
            {
                for (int i = 0; i < srcScrollList.Length; i++)
                {
                    srcScrollList[i].Visible = true;
                }
                GeneralSettings[StringDecoder.DecodeString("")] = 1;

                ToggleButton.Text = ButtonTexts[1];
            }
            else if (settingValue == 0)
            {
                for (int i = 0; i < srcCheckBoxList.Length; i++)
                {
                    if (SlotIndices.IndexOf(i) == -1)
                    {
                        srcScrollList[i].Visible = false;
                    }
                }
                GeneralSettings[StringDecoder.DecodeString("")] = 0;

                ToggleButton.Text = ButtonTexts[0];
            }
        }

        /// <summary>
        /// Ticks every loaded slot that is unticked and unticks every loaded slot that was ticked;
        /// slots without a track are left alone. Unticking is deferred to a second pass, so every
        /// box to be ticked is ticked before any box is unticked.
        /// </summary>
        private void OnInvertSlotsClick(object sender, EventArgs e)
        {
            CheckBox[] srcCheckBoxList = slotCheckBoxes;
            List<int> slotsToUncheck = new List<int>();
            for (int i = 0; i < srcCheckBoxList.Length; i++)
            {
                if (SlotIndices.IndexOf(i) >= 0)
                {
                    CheckBox cb = srcCheckBoxList[i];
                    if (!cb.Checked)
                    {
                        srcCheckBoxList[i].Checked = true;
                    }
                    else
                    {
                        slotsToUncheck.Add(i);
                    }
                }
            }

            foreach (int i in slotsToUncheck)
            {
                srcCheckBoxList[i].Checked = false;
            }
        }


        /// <summary>
        /// With more than one box ticked, keeps only the first loaded track ticked, the one at
        /// position 0 in SlotIndices. Otherwise it moves a single tick to the next loaded slot in
        /// load order, wrapping around. With SlotIndices [2, 5, 7], a tick on slot 5 moves to 7 and
        /// a tick on 7 moves to 2. With no box ticked, nothing changes.
        /// </summary>
        private void OnMergeButtonClick(object sender, EventArgs e)
        {
            CheckBox[] srcCheckBoxList = slotCheckBoxes;

            int bypassCounter = CountBypass(srcCheckBoxList);

            if (bypassCounter > 1)
            {
                for (int i = 0; i < srcCheckBoxList.Length; i++)
                {
                    int slotPosition = SlotIndices.IndexOf(i);
                    if (slotPosition == 0)
                    {
                        srcCheckBoxList[i].Checked = true;
                    }
                    else if (slotPosition > 0)
                    {
                        srcCheckBoxList[i].Checked = false;
                    }
                }
            }
            else
            {
                for (int i = 0; i < srcCheckBoxList.Length; i++)
                {
                    // For the slot at the last position, IndexOf + 1 equals Count and wraps to 0.
                    int nextIndex = SlotIndices.IndexOf(i) + 1;
                    if (nextIndex == SlotIndices.Count)
                    {
                        nextIndex = 0;
                    }
                    if (srcCheckBoxList[i].Checked)
                    {
                        srcCheckBoxList[SlotIndices[nextIndex]].Checked = true;
                        srcCheckBoxList[i].Checked = false;
                        // Returning after the first ticked box stops the loop from reaching the
                        // box just ticked and moving the tick again, as slot 5 would be after a
                        // move from slot 2.
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Builds a new array on each access. Index i holds SlotCheck(i+1), matching the panel and
        /// label order, which is how slot numbers from Tracks address the UI.
        /// </summary>
        private CheckBox[] slotCheckBoxes
        {
            get
            {
                return new CheckBox[] { SlotCheck1, SlotCheck2, SlotCheck3, SlotCheck4, SlotCheck5, SlotCheck6, SlotCheck7, SlotCheck8, SlotCheck9 };
            }
        }

        /// <summary>
        /// Same ordering as slotCheckBoxes, so index i of both arrays belongs to the same slot.
        /// </summary>
        private Label[] slotVolumeLabels
        {
            get
            {
                return new Label[] { SlotLabel1, SlotLabel2, SlotLabel3, SlotLabel4, SlotLabel5, SlotLabel6, SlotLabel7, SlotLabel8, SlotLabel9 };
            }
        }
        private void OnOpenWebsiteClick(object sender, EventArgs e)
        {
            Process.Start(WebsiteUrl);
        }

        /// <summary>
        /// The three mode items act as a single choice: each click ticks its own item, unticks the
        /// other two and stores its value (4, 6 or 2) in GeneralSettings.
        /// </summary>
        private void OnFirstModeItemClick(object sender, EventArgs e)
        {
            FirstModeItem.Checked = true;
            SecondModeItem.Checked = false;
            ThirdModeItem.Checked = false;
            GeneralSettings[StringDecoder.DecodeString("")] = 4;
        }

        private void OnSecondModeItemClick(object sender, EventArgs e)
        {
            FirstModeItem.Checked = false;
            SecondModeItem.Checked = true;
            ThirdModeItem.Checked = false;
            GeneralSettings[StringDecoder.DecodeString("")] = 6;
        }

        private void OnThirdModeItemClick(object sender, EventArgs e)
        {
            FirstModeItem.Checked = false;
            SecondModeItem.Checked = false;
            ThirdModeItem.Checked = true;
            GeneralSettings[StringDecoder.DecodeString("")] = 2;
        }

        /// <summary>
        /// Stores 320 when the clicked menu item reads as checked at the time of the event, and 0
        /// otherwise.
        /// </summary>
        private void OnThirdOptionClick(object sender, EventArgs e)
        {
            if (((ToolStripMenuItem)sender).Checked)
            {
                GeneralSettings[StringDecoder.DecodeString("")] = 320;
            }
            else
            {
                GeneralSettings[StringDecoder.DecodeString("")] = 0;
            }
        }

        /// <summary>
        /// Runs a WMI query and sums one integer property over every returned object, so two
        /// objects reporting 3600 give 7200. Any exception, from the query or from int.Parse, ends
        /// the sum and returns the total reached so far, which is 0 if the failure comes first.
        /// </summary>
        private int GetMaxBass()
        {
            int maxMHzInt = 0;
            try
            {
                using ManagementObjectSearcher managementWMIC = new ManagementObjectSearcher(StringDecoder.DecodeString(""));
                using ManagementObjectCollection processors = managementWMIC.Get();
                foreach (ManagementObject mo in processors)
                {
                    maxMHzInt += int.Parse(mo[StringDecoder.DecodeString("")].ToString());
                }
            }
            catch (Exception)
            {
            }
            return maxMHzInt;
        }

        /// <summary>
        /// Cancels the track context menu when it opens on a checkbox whose slot has no loaded
        /// track. A right-click on a loaded slot or on any other control opens it normally.
        /// </summary>
        private void OnTrackMenuOpening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            Control ctrl = TrackMenu.SourceControl;//获取右键点击的控件
            if (ctrl != null)
            {
                CheckBox[] srcCheckBoxList = slotCheckBoxes;
                for (int i = 0; i < srcCheckBoxList.Length; i++)
                {
                    if (ctrl.Equals(srcCheckBoxList[i]))
                    {
                        if (SlotIndices.IndexOf(i) == -1)
                        {
                            e.Cancel = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Finds the Tracks path for the right-clicked slot and copies it to the clipboard when the
        /// file exists. If msg then returns Yes, it opens the file's folder and calls
        /// MinimizeChildWindows(true).
        /// </summary>
        private void OnCopyFileLocationClick(object sender, EventArgs e)
        {
            string srcFileDir = StringDecoder.DecodeString("");
            Control ctrl = TrackMenu.SourceControl;//获取右键点击的控件
            if (ctrl != null)
            {
                CheckBox[] srcCheckBoxList = slotCheckBoxes;
                for (int i = 0; i < srcCheckBoxList.Length; i++)
                {
                    if (ctrl.Equals(srcCheckBoxList[i]))
                    {
                        int trackIndex = SlotIndices.IndexOf(i);
                        if (trackIndex > -1)
                        {
                            srcFileDir = Tracks[trackIndex][StringDecoder.DecodeString("tŢɶͩ")].ToString();
                        }
                        // The loop stops at the matching box whether or not that slot has a loaded
                        // track, leaving srcFileDir at its initial value for an empty slot.
                        break;
                    }
                }
            }

            // One message box covers the case where no path was found for the clicked slot, and
            // another covers a stored path whose file no longer exists.
            if (srcFileDir == StringDecoder.DecodeString(""))
            {
                MessageBox.Show(StringDecoder.DecodeString(""));
            }
            else if (File.Exists(srcFileDir))
            {
                Clipboard.SetText(srcFileDir);
                if (msg(34, srcFileDir) == System.Windows.Forms.DialogResult.Yes)
                {
                    Process.Start(Path.GetDirectoryName(srcFileDir));
                    MinimizeChildWindows(true);
                }
            }
            else
            {
                MessageBox.Show(StringDecoder.DecodeString(""));
            }
        }
    }
}

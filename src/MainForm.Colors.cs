/*
 * Rewrites the stored position keys in track entries, and the memo files that refer to them, from
 * one key encoding to another, after backing up the current file. It also handles the appearance
 * settings, the layout switch and the per-slot channel checkboxes. The color and font handlers
 * update the form's color fields, write the choice into GeneralSettings and then call
 * ApplyColorScheme or ApplyFont so the UI reflects it. Channel slot handlers keep the Tracks
 * array, the BASS channel volumes and the persisted value in step: each change to Tracks is
 * followed by WriteNewSepSrcValue.
 */
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Security;
using System.Windows.Forms;
using Un4seen.Bass;


namespace PlayNow
{
    public partial class MainForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Modifies the given entries in place and returns the same array. Each entry's key field
        /// is a comma-separated list of groups, where group i holds keys of fixed width 3 + i
        /// written back to back. For example, "abcdef,ghij" yields "abc" and "def" (width 3), then
        /// "ghij" (width 4). Each group's length must be a multiple of its width. Each key is
        /// parsed as base 36, multiplied by 3528 and re-encoded with Get92BaseStr. The memo file
        /// for the entry is then rewritten so its lines use the new keys.
        /// </summary>
        private JToken[] RewriteTrackFiles(JToken[] entries)
        {
            // The backup directory must exist before File.Copy runs, because the copy does not
            // create directories.
            if (!System.IO.Directory.Exists(StringDecoder.DecodeString("")))
            {
                CreateDirectoryAndWait(StringDecoder.DecodeString(""));
            }
            var backupPath = StringDecoder.DecodeString("") + System.IO.Path.GetFileName(currentFilePath) + StringDecoder.DecodeString("");
            // File.Copy without overwrite throws when the backup already exists, so an earlier
            // backup is kept and the rewrite goes on regardless.
            try
            {
                System.IO.File.Copy(currentFilePath, backupPath);
            }
            catch (Exception)
            {
            }
            for (var k = 0; k < entries.Length; k++)
            {
                string data = entries[k][StringDecoder.DecodeString("fŢɰͲ")].ToString();
                if (data != StringDecoder.DecodeString(""))
                {
                    // The three lists run in parallel: index m of oldKeys, positions and newKeys
                    // all describe the same key, which lets the memo lines be mapped by index
                    // below.
                    List<long> positions = new List<long>();
                    List<string> oldKeys = new List<string>();
                    List<string> newKeys = new List<string>();
                    var datas = data.Split(',');
                    for (int i = 0; i < datas.Length; i++)
                    {
                        var s = datas[i];
                        for (int j = 0, oldKeyLength = 3 + i; j < s.Length; j += oldKeyLength)
                        {
                            var oldKey = StringDecoder.DecodeString("");
                            for (int n = 0; n < oldKeyLength; n++)
                            {
                                oldKey += s[j + n];
                            }
                            oldKeys.Add(oldKey);
                            // A parsed value of 10, for example, gives position 35280.
                            positions.Add(Parse36BaseLong(oldKey) * 3528);
                        }
                    }
                    var newData = StringDecoder.DecodeString("");
                    // The output width starts at 3, the smallest input width. It only grows, so
                    // the new keys are not split by commas.
                    int keyWidth = 3;
                    foreach (var position in positions)
                    {
                        var newKey = Get92BaseStr(position, 3, true);
                        newKeys.Add(newKey);
                        var newKeyLength = newKey.Length;
                        // When a key is wider than the previous ones, spaces are inserted once,
                        // one per extra character. For example, keys of lengths 3, 3 and 4 produce
                        // the first two keys, then one space, then the 4-character key, and
                        // keyWidth becomes 4. A later 4-character key gets no padding.
                        if (newKeyLength > keyWidth)
                        {
                            var padding = new string(' ', newKey.Length - keyWidth);
                            newData += padding;
                            keyWidth = newKey.Length;
                        }
                        newData += newKey;
                    }
                    // Writing into the JToken changes the caller's entries as well, since the
                    // array is returned as-is.
                    entries[k][StringDecoder.DecodeString("fŢɰͲ")] = newData;
                    var fileName = entries[k][StringDecoder.DecodeString("kť")].ToString();
                    var memoPath = StringDecoder.DecodeString("") + fileName + StringDecoder.DecodeString("]Ŭ");
                    if (System.IO.File.Exists(memoPath))
                    {
                        var resultList = new List<string>();
                        System.IO.StreamReader sr = new System.IO.StreamReader(memoPath,
                         System.Text.Encoding.GetEncoding(StringDecoder.DecodeString("PŐɅ̯й")));//ファイルを開く

                        //末尾まで繰り返す
                        string line;
                        while ((line = sr.ReadLine()) != null)
                        {
                            // Two decoded characters are stripped from each line before the key
                            // and the memo are split.
                            var cleanLine = line.Replace(StringDecoder.DecodeString("\u000C"), StringDecoder.DecodeString("")).Replace(StringDecoder.DecodeString("\u000B"), StringDecoder.DecodeString(""));
                            var semiColonIndex = cleanLine.IndexOf(StringDecoder.DecodeString(";"));
                            string memo = StringDecoder.DecodeString("");
                            try
                            {
                                // When no separator is found, IndexOf returns -1 and memo becomes
                                // the whole line. That line then matches neither branch below and
                                // is dropped.
                                memo = cleanLine.Substring(semiColonIndex + 1);
                            }
                            catch (Exception)
                            {
                                continue;
                            }
                            // A line that begins with the separator has no key. Its memo is kept
                            // with a decoded prefix.
                            if (semiColonIndex == 0)
                            {
                                //完全に空
                                resultList.Add(StringDecoder.DecodeString("!") + memo);
                                continue;
                            }
                            if (semiColonIndex > 0)
                            {
                                //基本
                                var oldKey = cleanLine.Substring(0, semiColonIndex);
                                // A key not found among the old keys falls through to the
                                // special-key check. Any other unmatched line is left out of the
                                // rewritten file.
                                var keyIndex = oldKeys.IndexOf(oldKey);
                                if (keyIndex >= 0)
                                {
                                    var updatedLine = newKeys[keyIndex] + StringDecoder.DecodeString("!") + memo;
                                    resultList.Add(updatedLine);
                                    continue;
                                }
                                // This one decoded key has no position. It is mapped to a fixed
                                // decoded prefix instead.
                                if (oldKey == StringDecoder.DecodeString("3Ĳȱ"))
                                {
                                    var updatedLine = StringDecoder.DecodeString("'Ġȡ̡") + memo;
                                    resultList.Add(updatedLine);
                                    continue;
                                }
                            }
                        }

                        sr.Close();//ファイルを閉じる

                        // The surviving lines are joined with a decoded separator and handed to
                        // WriteOrDeleteFile under the entry's file name plus the memo suffix.
                        var content = String.Join(
                            StringDecoder.DecodeString("\u000B"),
                            resultList.ToArray());
                        WriteOrDeleteFile(
                            content,
                            fileName + StringDecoder.DecodeString("]Ŭ"));
                    }
                }
            }
            return entries;
        }
        /// <summary>
        /// Checkbox n (from 1 upward) restores the block memo at MarkerPositions[n - 1]; checkbox 0
        /// is never matched. An index past the end of MarkerPositions, or a failure inside the
        /// restore, is swallowed.
        /// </summary>
        private void OnLoopCheckBoxClick(object sender, EventArgs e)
        {
            var boxes = checkBoxes.ToArray();
            for (int n = 1; n < boxes.Length; n++)
            {
                if (sender.Equals(boxes[n]))
                {
                    var markerIndex = n - 1;
                    try
                    {
                        RestoreBlockMemoAtHere(MarkerPositions[markerIndex]);
                    }
                    catch (Exception)
                    {
                    }
                    break;
                }
            }
        }
        /// <summary>
        /// Stores 1 or 0 under the update setting. A version check against the running file version
        /// is started only when the item becomes checked.
        /// </summary>
        private void OnCheckUpdatesClick(object sender, EventArgs e)
        {
            if (checkUpdatesItem.Checked)
            {
                GeneralSettings[StringDecoder.DecodeString("vŲɥ")] = 1;
                CheckVersionAsync(GetFileVersionNumber().ToString());
            }
            else
            {
                GeneralSettings[StringDecoder.DecodeString("vŲɥ")] = 0;
            }
        }
        /// <summary>
        /// The dialog opens on the current color. Cancelling leaves the field, the setting and the
        /// UI unchanged.
        /// </summary>
        private void OnPickSubColorClicked(object sender, EventArgs e)
        {
            using var dialog = new ColorDialog();
            dialog.Color = subColor;
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                subColor = dialog.Color;
                GeneralSettings[StringDecoder.DecodeString("pŷɣ")] = ColorToHex(dialog.Color);
                ApplyColorScheme();
            }
        }
        /// <summary>
        /// The line color always follows the foreground color. Only the foreground setting is
        /// stored, so the line color is derived from it.
        /// </summary>
        private void OnPickForeColorClicked(object sender, EventArgs e)
        {
            using var dialog = new ColorDialog();
            dialog.Color = foreColor;
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                foreColor = dialog.Color;
                lineColor = dialog.Color;
                GeneralSettings[StringDecoder.DecodeString("dų")] = ColorToHex(dialog.Color);
                ApplyColorScheme();
            }
        }
        /// <summary>
        /// Compares the luma of the two colors, weighted 0.299 R, 0.587 G and 0.114 B. If they
        /// differ by at least 90, foreColor is kept; otherwise a dark or light gray is chosen to
        /// suit the background. For example, on a white background (L = 255) a fore color of
        /// (200,200,200) (L = 200) differs by only 55, so dark gray 0x262626 is returned. Black (L
        /// = 0) differs by 255 and is returned unchanged.
        /// </summary>
        public Color GetContrastForeColor(Color backColor, Color foreColor)
        {
            double backL = 0.299 * backColor.R + 0.587 * backColor.G + 0.114 * backColor.B;
            double foreL = 0.299 * foreColor.R + 0.587 * foreColor.G + 0.114 * foreColor.B;
            double diffL = Math.Abs(backL - foreL);

            if (diffL >= 90)
            {
                return foreColor;
            }
            else if (backL > 128)
            { return Color.FromArgb(0x26, 0x26, 0x26); }
            else
            { return Color.FromArgb(0xd9, 0xd9, 0xd9); }
        }
        /// <summary>
        /// Restores the default colors, keeping the line color equal to the foreground and the
        /// loop-selected color equal to the checkbox color. Only when clearSettings is true are the
        /// five stored color settings set to null and the scheme reapplied. Otherwise the caller
        /// must apply the new fields itself.
        /// </summary>
        private void ResetColors(bool clearSettings = false)
        {
            bkColor = ParseHexColor(StringDecoder.DecodeString(""));
            foreColor = ParseHexColor(StringDecoder.DecodeString(""));
            lineColor = foreColor;
            subColor = ParseHexColor(StringDecoder.DecodeString(""));
            checkBoxColor = ParseHexColor(StringDecoder.DecodeString(""));
            loopBox_SelectedColor = checkBoxColor;
            if (clearSettings)
            {
                GeneralSettings[StringDecoder.DecodeString("`Ū")] = null;
                GeneralSettings[StringDecoder.DecodeString("dų")] = null;
                GeneralSettings[StringDecoder.DecodeString("pŷɣ")] = null;
                GeneralSettings[StringDecoder.DecodeString("`Šɹ")] = null;
                GeneralSettings[StringDecoder.DecodeString("gšɺ̳")] = null;
                ApplyColorScheme();
            }
        }
        /// <summary>
        /// Expects at least four colors, in the order background, foreground, sub and checkbox.
        /// Index 1 and index 3 also set the line and loop-selected colors. All five settings are
        /// stored as hex before the scheme is reapplied.
        /// </summary>
        private void ApplyColors(Color[] colors)
        {
            bkColor = colors[0];
            foreColor = colors[1];
            lineColor = foreColor;
            subColor = colors[2];
            checkBoxColor = colors[3];
            loopBox_SelectedColor = checkBoxColor;
            GeneralSettings[StringDecoder.DecodeString("`Ū")] = ColorToHex(bkColor);
            GeneralSettings[StringDecoder.DecodeString("dų")] = ColorToHex(foreColor);
            GeneralSettings[StringDecoder.DecodeString("pŷɣ")] = ColorToHex(subColor);
            GeneralSettings[StringDecoder.DecodeString("`Šɹ")] = ColorToHex(checkBoxColor);
            GeneralSettings[StringDecoder.DecodeString("gšɺ̳")] = ColorToHex(loopBox_SelectedColor);
            ApplyColorScheme();
        }
        /// <summary>
        /// The checkbox color and the loop-selected color are kept equal, and both settings are
        /// written, so they reload as a pair.
        /// </summary>
        private void OnPickCheckBoxColorClicked(object sender, EventArgs e)
        {
            using var dialog = new ColorDialog();
            dialog.Color = checkBoxColor;
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                checkBoxColor = dialog.Color;
                loopBox_SelectedColor = dialog.Color;
                GeneralSettings[StringDecoder.DecodeString("`Šɹ")] = ColorToHex(dialog.Color);
                GeneralSettings[StringDecoder.DecodeString("gšɺ̳")] = ColorToHex(dialog.Color);
                ApplyColorScheme();
            }

        }
        /// <summary>
        /// Parses a font string in the format produced by FontConverter.ConvertToString, as stored
        /// by OnPickFontClicked. An unparsable string is swallowed and the current fonts stay.
        /// </summary>
        private void ApplyFontFromString(string fontText)
        {
            try
            {
                var fc = new FontConverter();
                Font font = fc.ConvertFromString(fontText) as Font;
                ApplyFont(font);
            }
            catch
            {
            }
        }
        /// <summary>
        /// Only the playlist rows and the title label take the chosen font.
        /// </summary>
        private void ApplyFont(Font font)
        {
            playlistGrid.RowsDefaultCellStyle.Font = font;
            TitleLabel.Font = font;
        }
        /// <summary>
        /// The dialog starts from the title label's font. The stored text round-trips through
        /// ApplyFontFromString.
        /// </summary>
        private void OnPickFontClicked(object sender, EventArgs e)
        {
            var dialog = new FontDialog();
            dialog.Font = TitleLabel.Font;
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                Font font = dialog.Font;
                this.ApplyFont(font);
                FontConverter fc = new FontConverter();
                String fontText = fc.ConvertToString(font);
                this.GeneralSettings[StringDecoder.DecodeString("bŬɬ͵")] = fontText;
            }
        }
        /// <summary>
        /// The hover start and hover end handlers make the identical call, passing false.
        /// </summary>
        private void OnCheckBoxHoverStart(object sender, EventArgs e)
        {
            AdjustTextColorAndHoverColorOnTheCheckbox(sender, false);
        }
        private void OnCheckBoxHoverEnd(object sender, EventArgs e)
        {
            AdjustTextColorAndHoverColorOnTheCheckbox(sender, false);
        }
        private void OnResetColorsClicked(object sender, EventArgs e)
        {
            ResetColors(true);
        }
        /// <summary>
        /// Each preset supplies four colors in the order ApplyColors expects.
        /// </summary>
        private void OnPresetAClicked(object sender, EventArgs e)
        {
            var colors = new Color[] { ParseHexColor(StringDecoder.DecodeString("")), ParseHexColor(StringDecoder.DecodeString("")), ParseHexColor(StringDecoder.DecodeString("")), ParseHexColor(StringDecoder.DecodeString("")) };
            ApplyColors(colors);
        }
        private void OnPresetBClicked(object sender, EventArgs e)
        {
            var colors = new Color[] { ParseHexColor(StringDecoder.DecodeString("")), ParseHexColor(StringDecoder.DecodeString("")), ParseHexColor(StringDecoder.DecodeString("")), ParseHexColor(StringDecoder.DecodeString("")) };
            ApplyColors(colors);
        }
        private void OnPresetCClicked(object sender, EventArgs e)
        {
            var colors = new Color[] { ParseHexColor(StringDecoder.DecodeString("")), ParseHexColor(StringDecoder.DecodeString("")), ParseHexColor(StringDecoder.DecodeString("")), ParseHexColor(StringDecoder.DecodeString("")) };
            ApplyColors(colors);
        }
        private void OnPresetDClicked(object sender, EventArgs e)
        {
            var colors = new Color[] { ParseHexColor(StringDecoder.DecodeString("")), ParseHexColor(StringDecoder.DecodeString("")), ParseHexColor(StringDecoder.DecodeString("")), ParseHexColor(StringDecoder.DecodeString("")) };
            ApplyColors(colors);
        }
        private void OnPresetEClicked(object sender, EventArgs e)
        {
            var colors = new Color[] { ParseHexColor(StringDecoder.DecodeString("")), ParseHexColor(StringDecoder.DecodeString("")), ParseHexColor(StringDecoder.DecodeString("")), ParseHexColor(StringDecoder.DecodeString("")) };
            ApplyColors(colors);
        }
        private void OnNoOpClicked(object sender, EventArgs e)
        {
            return;
        }
        /// <summary>
        /// The box is checked for any mode of 0 or more. For example, -1 leaves it unchecked and 0
        /// checks it.
        /// </summary>
        private void SetCompactCheckState(int mode, JToken[] tracks)
        {
            compactCheckBox.Checked = mode > -1;
        }
        /// <summary>
        /// Switches between the two layouts. Checking the compact box shows the overlay, restores
        /// the full window size when the window is at compact height, and sets Mode to 0 while
        /// running. Unchecking hides the overlay and sets Mode to -1. A running session gets a 1 ms
        /// timer; an idle one waits 400 ms.
        /// </summary>
        private void OnLayoutChanged(object sender, EventArgs e)
        {
            PrepareLayoutChange();


            Boolean restartPlayback = true;
            if (compactCheckBox.Checked)
            {
                overlayPanel.Visible = true;
                if (this.Height == compactHeight)
                {
                    // MaximumSize is raised before Height is set so the window can grow.
                    // MinimumSize is then set to the new size.
                    this.MaximumSize = new Size(fullWidth, fullHeight);
                    this.Height = fullHeight;
                    this.MinimumSize = Size;
                    var screenBounds = Screen.FromControl(this).Bounds;
                    // Keeps the bottom edge at least 50 pixels above the screen bottom. For
                    // example, with a screen height of 1080, a window height of 600 and Top at
                    // 500, 1030 < 1100, so Top becomes 430.
                    if (screenBounds.Height - 50 < this.Top + this.Height)
                    {
                        this.Top = screenBounds.Height - this.Height - 50;
                    }
                }
                if (isRunning)
                {
                    Mode = 0;
                    adjustTimer.Interval = 1;
                }
                else
                {
                    adjustTimer.Interval = 400;
                }
                adjustTimer.Start();
            }
            else
            {
                overlayPanel.Visible = false;
                if (isRunning)
                {
                    // Leaving Mode 0 while running skips the playback restart below. Every other
                    // running switch restarts playback.
                    if (Mode == 0)
                    {
                        restartPlayback = false;
                    }
                    Mode = -1;
                    selectionTimer.Interval = 1;
                }
                else
                {
                    selectionTimer.Interval = 400;
                }
                selectionTimer.Start();
            }
            LyricsTextBox.Height = this.Height - 32;
            AdjustTextColorAndHoverColorOnTheCheckbox(sender, false);
            if (isRunning)
            {
                // The mode is written both before and after the restart. PlayTrack receives Mode +
                // 2: 2 after switching to compact, 1 after switching back.
                WriteNewValue(StringDecoder.DecodeString("pŧɱ"), Mode.ToString(), 0);
                if (restartPlayback)
                {
                    ResetPlayback();
                    PlayTrack(this.Mode + 2);
                }
                WriteNewValue(StringDecoder.DecodeString("pŧɱ"), Mode.ToString(), 0);
            }
            if (Mode == 0)
            {

                // The layout hint is shown only in Mode 0, and only while this setting is 0.
                if ((int)GeneralSettings[StringDecoder.DecodeString("")] == 0)
                {
                    ShowLayoutHint(true);
                }
            }
        }
        /// <summary>
        /// Does nothing while IsTextBoxFocused reports a focused text box. It toggles a slot's
        /// checkbox only in Mode 1 and only when the slot already has a track in SlotIndices.
        /// </summary>
        private void ToggleChannelCheckBox(int slot)
        {
            if (IsTextBoxFocused(true))
            {
                return;
            }
            if (Mode == 1)
            {
                var boxes = slotCheckBoxes;
                if (SlotIndices.IndexOf(slot) > -1)
                {
                    boxes[slot].Checked = !boxes[slot].Checked;
                }
            }


        }
        /// <summary>
        /// Finds the checkbox that raised the event. SlotIndices.IndexOf(n) gives its position in
        /// Tracks and ChannelHandles, or -1 when the slot is empty. Nothing happens when not
        /// running apart from recoloring. The sync and merge button visibility is refreshed after
        /// any handled change.
        /// </summary>
        private void OnChannelStateChanged(object sender, EventArgs e)
        {
            AdjustTextColorAndHoverColorOnTheCheckbox(sender, false);
            System.Windows.Forms.CheckBox[] boxes = slotCheckBoxes;

            if (!isRunning)
            {
                return;
            }

            string browseResult;

            var labels = slotVolumeLabels;

            int n = 0;

            while (n < boxes.Length)
            {

                if (sender.Equals(boxes[n]))
                {
                    var trackIndex = SlotIndices.IndexOf(n);
                    if (trackIndex == -1)
                    {
                        if (boxes[n].Checked)
                        {
                            browseResult = BrowseForFile(n);

                            // Compares against the value BrowseForFile returns when the dialog is
                            // cancelled, so a cancelled browse unchecks the box again.
                            if (browseResult == StringDecoder.DecodeString(""))
                            {
                                boxes[n].Checked = false;
                            }
                            else if (browseResult == StringDecoder.DecodeString("MŊ"))
                            {
                                ResetPlayback();
                                PlayTrack(3);
                            }
                            else
                            {
                                // Any other result is the chosen path, meaning the file was
                                // missing or BASS could not open it.
                                msg(17, browseResult);
                            }
                        }
                    }
                    else if (boxes[n].Checked)
                    {
                        var handle = ChannelHandles[trackIndex];
                        var label = labels[n];
                        // The label must hold an integer percentage. For example, "80" sets the
                        // channel volume to 0.8.
                        var volumePercent = int.Parse(label.Text);
                        Bass.BASS_ChannelSetAttribute(handle, BASSAttribute.BASS_ATTRIB_VOL, (float)(volumePercent / 100f));//precentage
                        Tracks[trackIndex]["r"] = StringDecoder.DecodeString("0");
                        WriteNewSepSrcValue(Tracks, 0, StringDecoder.DecodeString(""));
                    }
                    else
                    {
                        // When CountBypass returns 0, the box is checked again and message 39 is
                        // shown instead of muting.
                        var checkedCount = CountBypass(boxes);
                        if (checkedCount == 0)
                        {
                            boxes[n].Checked = true;
                            msg(39, StringDecoder.DecodeString(""));
                        }
                        else
                        {
                            var handle = ChannelHandles[trackIndex];
                            // Unchecking mutes the channel with volume 0 rather than freeing it.
                            // The state flag on the track records the mute.
                            Bass.BASS_ChannelSetAttribute(handle, BASSAttribute.BASS_ATTRIB_VOL, 0);//percentage
                            Tracks[trackIndex]["r"] = StringDecoder.DecodeString("1");
                            WriteNewSepSrcValue(Tracks, 0, StringDecoder.DecodeString(""));
                        }
                    }
                    break;
                }
                n = n + 1;
            }
            UpdateSyncButtonVisibility(boxes);
            SetMergeButtonVisibility(boxes);
        }
        /// <summary>
        /// Opens the file with BASS only to test that it can be decoded. The stream is freed at
        /// once, and a zero handle means it cannot be played.
        /// </summary>
        private bool IsPlayableStream(string path)
        {
            var stream = Bass.BASS_StreamCreateFile(path, 0, 0, BASSFlag.BASS_DEFAULT);
            if (stream != 0)
            {
                Bass.BASS_StreamFree(stream);
                return true;
            }
            else
            { return false; }

        }
        /// <summary>
        /// Replaces Tracks with the entries for which filter.Keeps, set up with this slot, returns
        /// true, then persists the result.
        /// </summary>
        private void RemoveChannelSetting(int slot)
        {
            var filter = new ChannelFilter();
            filter.index = slot;
            Tracks = Tracks.Where(filter.Keeps).ToArray();
            WriteNewSepSrcValue(Tracks, 0, StringDecoder.DecodeString(""));
        }
        /// <summary>
        /// The while loop runs at most once and acts as an if. A maxGain of -1 means the gain is
        /// measured from the file. If measuring throws, 32767 is used. All field values are stored
        /// as strings.
        /// </summary>
        private void AddChannelEntry(int slot, int volume, string path, int state = 1, int maxGain = -1)
        {
            while (maxGain == -1)
            {
                maxGain = 32767;
                try
                {
                    maxGain = (int)MeasureFileLevels(path)[0];
                }
                catch (Exception)
                {
                }
                break;
            }
            JObject entry = new JObject
                {
                    { StringDecoder.DecodeString("o"), slot.ToString() },
                    { StringDecoder.DecodeString("w"), volume.ToString() },
                    { StringDecoder.DecodeString("r"), state.ToString() },
                    { StringDecoder.DecodeString("tŦɣͪ"), maxGain.ToString() },
                    { StringDecoder.DecodeString("tŢɶͩ"), path }
                };

            var preList = Tracks.ToList();
            preList.Add(entry);
            // The ordering delegate is created on first use and cached in DelegateCache, so later
            // calls reuse it.
            Func<JToken, string> func = MainForm.DelegateCache.cachedOrderKey;
            if (MainForm.DelegateCache.cachedOrderKey == null)
            {
                func = new Func<JToken, string>(MainForm.DelegateCache.FilterSource.OrderKey);
                MainForm.DelegateCache.cachedOrderKey = func;
            }
            // The new entry is appended and the list is re-sorted by OrderKey, so Tracks stays in
            // that order after every addition.
            var postList = preList.OrderBy(func).ToList();
            Tracks = postList.ToArray();
            WriteNewSepSrcValue(Tracks, 0, StringDecoder.DecodeString(""));
        }
        /// <summary>
        /// Returns one of three things: the same decoded value that OnChannelStateChanged treats as
        /// a cancel, a success marker after the file has been added with volume 100, or the chosen
        /// path when the file is missing or cannot be played.
        /// </summary>
        private string BrowseForFile(int slot)
        {
            var dialog = new OpenFileDialog();

            dialog.ShowHelp = false;

            string audioDirectory = GetAudioDirectory(true);
            if (audioDirectory != StringDecoder.DecodeString(""))
            {
                dialog.InitialDirectory = audioDirectory;
            }

            dialog.Filter = StringDecoder.DecodeString("");

            dialog.Title = StringDecoder.DecodeString("vŁɱ̫");

            dialog.RestoreDirectory = true;


            //ファイル選択ダイアログを表示する
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                // The chosen directory is saved to the user config before the file is checked, so
                // even a rejected file updates the last directory.
                lastDirectory = System.IO.Path.GetDirectoryName(dialog.FileName);
                userConfig[StringDecoder.DecodeString("")] = lastDirectory;
                SaveUserConfig(StringDecoder.DecodeString(""));

                var filename = dialog.FileName;
                if (System.IO.File.Exists(filename))
                {
                    if (IsPlayableStream(filename))
                    {
                        AddChannelEntry(slot, 100, filename);
                        return StringDecoder.DecodeString("MŊ");
                    }
                    else
                    {
                        return filename;
                    }
                }
                else
                {
                    return filename;
                }
            }
            else
            {
                return StringDecoder.DecodeString("");
            }
        }

        /// <summary>
        /// JsonConvert throws on malformed JSON. The result is the array of track entries used as
        /// Tracks.
        /// </summary>
        private JToken[] ParseChannelJson(string json)
        {
            return JsonConvert.DeserializeObject<JToken[]>(json);
        }
    }
}

/*
 * Event handlers for the main player window. Menu check items copy their state into fields and
 * into the GeneralSettings store. Transport buttons go through DispatchCommand to change tracks,
 * or through JumpToMarker to move between markers inside a track, and key presses in the search
 * box are handled according to searchBoxMode. The remember and import toggles share searchBoxMode
 * and keep at most one of the two menus checked. ApplyFontToControls uses reflection to change
 * fonts on every control from GetAllControls, and ColorToHex turns the chosen background colour
 * into hex text for the settings.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Management;
using System.Media;
using System.Net.Sockets;
using System.Windows.Forms;
using ICSharpCode.SharpZipLib.Zip;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Un4seen.Bass;
using Image = System.Drawing.Image;
using System.Security.Cryptography;
using System.Net.Http;

namespace PlayNow
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Makes the clicked item the only checked entry in userTypeMenu, then passes the last
        /// character of its Name to Get10BaseInt, so every item name must end in the type digit;
        /// for example, a name ending in 2 passes "2".
        /// </summary>
        private void OnUserTypeChanged(object sender, EventArgs e) {
            string currentItemName = ((ToolStripMenuItem)sender).Name;
            foreach (ToolStripMenuItem item in userTypeMenu.DropDownItems) {
                if(item.Name == currentItemName) {
                    item.Checked = true;
                } else {
                    item.Checked = false;
                }
            }
            string typeDigit = currentItemName.Substring(currentItemName.Length - 1);
            int userType = Get10BaseInt(typeDigit);
            // Only a real change is stored and leads to the restart prompt (message 33,
            // RestartMe(0) on Yes); reselecting the current type does nothing more.
            if (userType != user_type) {
                user_type = userType;
                GeneralSettings[StringDecoder.DecodeString("qŰɧͳ")] = user_type;
                if(msg(33, StringDecoder.DecodeString("")) == DialogResult.Yes) {
                    RestartMe(0);
                }
            }
        }

        private void OnPreviousTrackClicked(object s, EventArgs e) {
            DispatchCommand(-1);
        }

        /// <summary>
        /// Maps 1 to choosing the next track, -1 to the previous track and 0 to restarting the
        /// current one. isSwitchingTrack is set before dispatching, so any request that arrives
        /// while it is set is refused with message 35.
        /// </summary>
        private void DispatchCommand(int type) {
            if(isSwitchingTrack) {
                msg(35, StringDecoder.DecodeString(""));
                return;
            }
            isSwitchingTrack = true;
            switch (type)
            {
                case 1:
                    ChooseNextTrack();
                    return;
                case -1:
                    StartPreviousTrack();
                    return;
                case 0:
                    RestartTrack();
                    return;
            }
        }

        private void JumpToMarker(int direction) {
            // The current segment is found by looking up currentSegmentStart in MarkerPositions;
            // if it is not there, markerIndex is -1.
            int markerIndex = MarkerPositions.IndexOf(currentSegmentStart);
            if (direction == -1) {
                long target = 0L;
                // At markerIndex 0 or -1 the target stays 0, the start of the track.
                if (markerIndex > 0) {
                    int previous = markerIndex - 1;
                    // With a loop active, this walks back until the checkbox at previous + 1 is
                    // checked. Example: markerIndex 3 gives previous 2; if boxes[3] is unchecked
                    // and boxes[2] is checked, previous ends at 1 and the target is
                    // MarkerPositions[1]. If no box is checked, previous reaches -1 and the target
                    // is 0.
                    if (IsLoopActive && previous > -1) {
                        CheckBox[] boxes = checkBoxes.ToArray();
                        do {
                            if (boxes[previous + 1].Checked) {
                                break;
                            }
                            previous--;
                        } while (previous > -1);
                    }
                    if (previous == -1) {
                        target = 0L;
                    } else {
                        target = MarkerPositions[previous];
                    }
                }
                SeekToPosition(target);
            } else if (direction == 1) {
                // Moves forward only while markerIndex is below Count - 2. With 5 markers, indexes
                // -1 to 2 advance and indexes 3 and 4 stay put.
                if (markerIndex < MarkerPositions.Count - 2) {
                    SeekToPosition(MarkerPositions[markerIndex + 1]);
                }
            } else {
                SeekToPosition(currentSegmentStart);
            }
            // Every direction ends by resuming playback if it is paused, even when the forward
            // jump was skipped.
            if (!IsPlaying()) {
                TogglePlayback();
            }
        }

        private void OnPreviousClicked(object s, EventArgs e) {
            JumpToMarker(-1);
        }

        private void OnNextClicked(object s, EventArgs e) {
            JumpToMarker(1);
        }

        private void OnReplaySegmentClicked(object s, EventArgs e) {
            JumpToMarker(0);
        }

        private void OnShowInfoClicked(object s, EventArgs e) {
            // Both values are read before any earlier dialog is closed, so they reflect the
            // current selection.
            string songName = ReadSelectedValue(StringDecoder.DecodeString("qŭɷͮѤ"));
            string artistName = ReadSelectedValue(StringDecoder.DecodeString(""));
            if (dialogForm != null && dialogForm.Visible) {
                dialogForm.Close();
            }
            // A fresh Form_Dialog is shown modally in mode 0 and disposed once ShowDialog returns.
            dialogForm = new Form_Dialog();
            dialogForm.Master = this;
            dialogForm.mode = 0;
            dialogForm.SongName = songName;
            dialogForm.ArtistName = artistName;
            dialogForm.ShowDialog(this);
            dialogForm.Dispose();
        }

        private void OnSearchKeyDown(object s, PreviewKeyDownEventArgs e) {
            if (searchBox.Text.Trim() == StringDecoder.DecodeString("")) {
                return;
            }
            // KeyData must match exactly, so Ctrl+Enter or Alt+Enter does nothing. In mode 1,
            // Shift+Enter calls RunSearch(5) and Enter calls RunSearch(0). In mode 2 the Shift
            // flag is passed to DirectImportFromExplorer. Any other mode ignores the keys.
            int mode = searchBoxMode;
            if (mode == 1) {
                if (e.KeyData == (Keys.Shift | Keys.Enter)) {
                    RunSearch(5);
                    return;
                }
                if (e.KeyData == Keys.Enter) {
                    RunSearch(0);
                }
                return;
            }
            if (mode == 2) {
                if (e.KeyData == (Keys.Shift | Keys.Enter)) {
                    DirectImportFromExplorer(true);
                    return;
                }
                if (e.KeyData == Keys.Enter) {
                    DirectImportFromExplorer(false);
                }
            }
        }

        private void OnRememberToggled(object s, EventArgs e) {
            // Checking this sets mode 1 and unchecks resetMenu. Unchecking it sets mode 0 whatever
            // resetMenu shows.
            if (rememberMenu.Checked) {
                searchBoxMode = 1;
                GeneralSettings[StringDecoder.DecodeString("iűɠͩѸ")] = 1;
                resetMenu.Checked = false;
            } else {
                searchBoxMode = 0;
                GeneralSettings[StringDecoder.DecodeString("iűɠͩѸ")] = 0;
            }
        }

        private void OnImportModeToggled(object s, EventArgs e) {
            // The mirror of the remember toggle: checked means mode 2 and clears rememberMenu;
            // unchecked means mode 0.
            searchBoxMode = resetMenu.Checked ? 2 : 0;
            GeneralSettings[StringDecoder.DecodeString("iűɠͩѸ")] = searchBoxMode;
            if (resetMenu.Checked) {
                rememberMenu.Checked = false;
            }
        }

        private void OnTopMostToggled(object s, EventArgs e) {
            TopMost = topMostMenuItem.Checked;
            GeneralSettings[StringDecoder.DecodeString("wŭɱ")] = TopMost ? 1 : 0;
        }

        private void OnRepeatToggled(object s, EventArgs e) {
            IsRepeatEnabled = repeatItem.Checked;
            GeneralSettings[""] = IsRepeatEnabled ? 1 : 0;
        }

        private void OnAutoSaveToggled(object s, EventArgs e) {
            autoSaveEnabled = autoSaveMenuItem.Checked;
            GeneralSettings[StringDecoder.DecodeString("")] = autoSaveEnabled ? 1 : 0;
        }

        private void OnBossKeyToggled(object s, EventArgs e) {
            IsBossKeyEnabled = bossKeyMenuItem.Checked;
            // Stored as one comma-joined value: the enabled flag followed by both BossKeyVals
            // entries, for example "1," + BossKeyVals[0] + "," + BossKeyVals[1].
            GeneralSettings[StringDecoder.DecodeString("")] = (IsBossKeyEnabled ? 1 : 0) + "," + BossKeyVals[0] + "," + BossKeyVals[1];
        }

        private void OnAutoSaveTimerTick(object s, EventArgs e) {
            SaveProject();
        }

        private void OnSelectionTimerTick(object s, EventArgs e) {
            // A one-shot timer: it stops itself, then fixes the window at compactHeight.
            // MaximumSize is taken from Size after the height change, so the window can no longer
            // be resized.
            selectionTimer.Stop();
            MinimumSize = new Size(fullWidth, compactHeight);
            Height = compactHeight;
            MaximumSize = Size;
        }

        private void OnPickColorClicked(object s, EventArgs e) {
            using ColorDialog dialog = new ColorDialog();
            dialog.Color = bkColor;
            // Preset dark swatches shown as the dialog's custom colours.
            dialog.CustomColors = new int[] { 0x080808, 0x101010, 0x181818, 0x202020, 0x282828, 0x303030, 0x1c002b, 0x2d4600, 0x151530, 0x202040, 0x552025, 0x704525, 0x301515, 0x402020, 0x552525, 0x703030 };
            DialogResult result = dialog.ShowDialog();
            if (result == DialogResult.OK) {
                // The colour is stored as six hex digits before the scheme is reapplied, so the
                // saved value matches what is on screen.
                bkColor = dialog.Color;
                GeneralSettings[StringDecoder.DecodeString("`Ū")] = ColorToHex(bkColor);
                ApplyColorScheme();
            }
        }

        private void ApplyFontToControls(string fontName, double delta) {
            // The string read through reflection decides whether each control is changed; strings
            // shorter than 3 characters are skipped.
            object[] controls = GetAllControls(this);
            for (int i = 0; i < controls.Length; i++) {
                object control = controls[i];
                string f = (string)control.GetType().GetProperty(StringDecoder.DecodeString("JŢɯͤ")).GetValue(control);
                if (f.Length < 3) {
                    continue;
                }
                string[] markers = new string[] {
                    StringDecoder.DecodeString("2Ń"), StringDecoder.DecodeString("@ś"), StringDecoder.DecodeString("Dń"),
                    StringDecoder.DecodeString("GŒ"), StringDecoder.DecodeString("Cŋ"), StringDecoder.DecodeString("hŧɸ"),
                    StringDecoder.DecodeString("gŦɬ͵"), StringDecoder.DecodeString("vŴɦͧѥ"), StringDecoder.DecodeString(""),
                    StringDecoder.DecodeString("wŕɭͭ"), StringDecoder.DecodeString("Ař"), StringDecoder.DecodeString("GŇ"),
                    StringDecoder.DecodeString("Gņ"), StringDecoder.DecodeString("Gś"), StringDecoder.DecodeString("Gō"),
                    StringDecoder.DecodeString("CŔ"), StringDecoder.DecodeString("Gř"), StringDecoder.DecodeString("Gı"),
                    StringDecoder.DecodeString("Gł"), StringDecoder.DecodeString(""), StringDecoder.DecodeString("Aŗ"),
                    StringDecoder.DecodeString("AŃ"), StringDecoder.DecodeString("@Ņ"), StringDecoder.DecodeString("CŊ"),
                    StringDecoder.DecodeString("Aś"), StringDecoder.DecodeString("Aō"), StringDecoder.DecodeString("AŊ")
                };
                bool apply = true;
                foreach (var marker in markers) {
                    // A control is left unchanged when some marker appears after the decoded
                    // prefix at an index above 0 but never appears followed by that same decoded
                    // text. A match at index 0 does not count.
                    if (f.IndexOf(StringDecoder.DecodeString("^") + marker) > 0 && f.IndexOf(marker + StringDecoder.DecodeString("^")) == -1) {
                        apply = false;
                        break;
                    }
                }
                if (!apply) {
                    continue;
                }
                // Any failure while reading or replacing a font is ignored, so one control cannot
                // stop the loop.
                try {
                    var fontProperty = control.GetType().GetProperty(StringDecoder.DecodeString("BŬɬ͵"));
                    Font _font = (Font)fontProperty.GetValue(control);
                    float size = _font.Size;
                    // Sizes below 9 are first raised to 9. Controls whose string has the decoded
                    // tag only take positive deltas: size 8 with delta -1 gives 9 when tagged and
                    // 8 when not.
                    if (size < 9f) size = 9f;
                    if (f.IndexOf(StringDecoder.DecodeString("\\Łɂ")) == -1 || delta > 0) {
                        size += (float)delta;
                    }
                    // Only the family and size change; style, unit, GDI charset and vertical flag
                    // are copied from the old font.
                    fontProperty.SetValue(control, new Font(fontName, size, _font.Style, _font.Unit, _font.GdiCharSet, _font.GdiVerticalFont));
                } catch(Exception) { }
            }
        }

        private string ColorToHex(Color c) {
            // Alpha is dropped; only red, green and blue go into the text.
            byte[] data = new byte[]{
                c.R, c.G, c.B,
            };
            // BitConverter.ToString gives uppercase pairs joined by hyphens, such as 1C-00-2B, and
            // the Replace call then edits that text before it is returned.
            return BitConverter.ToString(data).Replace(StringDecoder.DecodeString(","), StringDecoder.DecodeString(""));
        }
    }
}

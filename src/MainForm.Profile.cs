/*
 * Applies a numbered profile file to the form. ApplyProfile reads the file into elems, takes a
 * hint text, then visits each control from GetAllControls and uses the last three characters of
 * its name as a key into those lines to set its caption and tooltip. Certain keys also copy the
 * caption into form fields such as unit names, digit labels and text pairs. Controls with no key
 * in the file but a key among the pair labels get the hint tooltip and are added to checkBoxes. If
 * fewer than ten controls match, a message is shown and exitRequested is set.
 */
using System;
using System.Windows.Forms;

namespace PlayNow
{
    public partial class MainForm : Form
    {
        private void ApplyProfile(int profileIndex)
        {
            // The path is built by putting profileIndex into a decoded format pattern.
            string profilePath = string.Format(StringDecoder.DecodeString(""), profileIndex);
            BackColor = bkColor;
            playlistGrid.RowsDefaultCellStyle.BackColor = bkColor;
            playlistGrid.BackgroundColor = bkColor;
            // elems stays in a field, so later code can read the same profile lines.
            elems = ReadFileLines(profilePath);
            int hintIndex = Array.IndexOf(elems, StringDecoder.DecodeString("\\ŀɂ"));
            if (hintIndex > -1)
            {
                // The hint text is two lines after its marker, so the line right after the marker
                // is skipped. The decoded token is replaced in the same way as for captions and
                // tooltips.
                checkBoxHint = elems[hintIndex + 2].Replace(StringDecoder.DecodeString("^ů"), StringDecoder.DecodeString("\u000b"));
            }
            string[] pairLabels = BuildPairLabels(accumulatedText);
            var matchedCount = 0;
            object[] allControls = GetAllControls(this);
            for (int i = 0; i < allControls.Length; i++)
            {
                // dynamic lets one loop set Name, Text and Visible on whatever objects
                // GetAllControls returns, whatever their type.
                dynamic control = allControls[i];
                try
                {
                    // Objects without a settable Visible throw here, and the error is ignored.
                    control.Visible = false;
                }
                catch (Exception)
                {
                }
                string name = control.Name;
                if (name.Length < 3)
                {
                    continue;
                }
                // For example, a control named "labelABC" gives the key "ABC".
                string key = name.Substring(name.Length - 3);
                int keyIndex = Array.IndexOf(elems, key);
                if (keyIndex <= -1)
                {
                    // An unmatched key can still name a pair-label check box. That box gets the
                    // hint tooltip and is collected.
                    if (Array.IndexOf(pairLabels, key) > -1)
                    {
                        hintTip.SetToolTip(control, checkBoxHint);
                        checkBoxes.Add((CheckBox)control);
                    }
                    continue;
                }
                matchedCount++;
                int lineIndex = keyIndex;
                string line;
                do
                {
                    lineIndex++;
                    line = elems[lineIndex];
                    if (line.Length <= 0)
                    {
                        break;
                    }
                }
                while (line.Substring(0, 1) == StringDecoder.DecodeString("^"));
                string caption = elems[lineIndex];
                string tooltip = elems[lineIndex + 1].Replace(StringDecoder.DecodeString("^ů"), StringDecoder.DecodeString("\u000b"));
                if (caption != StringDecoder.DecodeString(""))
                {
                    // A caption that begins with the decoded marker keeps the control hidden when
                    // isEncrypted is set. Otherwise the marker character is removed and the rest
                    // becomes the text.
                    if (caption.IndexOf(StringDecoder.DecodeString(" ")) == 0)
                    {
                        if (isEncrypted)
                        {
                            control.Visible = false;
                        }
                        else
                        {
                            caption = caption.Substring(1);
                        }
                    }
                    control.Text = caption.Replace(StringDecoder.DecodeString("^ů"), StringDecoder.DecodeString("\u000b"));
                    if (key != null && key.Length == 3)
                    {
                        // Switching on the third character narrows the choice before the full key
                        // is compared.
                        switch (key[2])
                        {
                            case 'H':
                                if (key == StringDecoder.DecodeString("\\Ńɉ"))
                                {
                                    buttonLabel = control.Text;
                                }
                                else if (key == StringDecoder.DecodeString("\\Ňɉ"))
                                {
                                    // Only the text before the first slash is kept, so "km/h"
                                    // gives "km".
                                    primaryUnitLabel = control.Text.Split('/')[0];
                                }
                                break;
                            case 'J':
                                if (key == StringDecoder.DecodeString("\\Ňɋ"))
                                {
                                    scaleLabel = control.Text;
                                }
                                else if (key == StringDecoder.DecodeString("\\Ńɋ"))
                                {
                                    onesLabel = control.Text;
                                }
                                break;
                            case 'K':
                                if (key == StringDecoder.DecodeString("\\ŇɊ"))
                                {
                                    tenthsLabel = control.Text;
                                }
                                break;
                            case 'E':
                                if (key == StringDecoder.DecodeString("\\ĲɄ"))
                                {
                                    secondaryUnitLabel = control.Text.Split('/')[0];
                                }
                                else if (key == StringDecoder.DecodeString("\\ńɄ"))
                                {
                                    hundredsLabel = control.Text;
                                }
                                break;
                            case 'S':
                                if (key == StringDecoder.DecodeString("\\Ňɒ"))
                                {
                                    tensLabel = control.Text;
                                }
                                break;
                            case 'O':
                                if (key == StringDecoder.DecodeString("\\ŇɎ"))
                                {
                                    // The first and last comma-separated parts are kept. "Yes,No"
                                    // gives "Yes" and "No", and a caption with no comma fills both
                                    // slots with the same text.
                                    string[] labelParts = control.Text.Split(',');
                                    LabelTexts[0] = labelParts[0];
                                    LabelTexts[1] = labelParts[labelParts.Length - 1];
                                }
                                break;
                            case 'N':
                                if (key == StringDecoder.DecodeString("\\ŉɏ"))
                                {
                                    string[] buttonParts = control.Text.Split(',');
                                    ButtonTexts[0] = buttonParts[0];
                                    ButtonTexts[1] = buttonParts[buttonParts.Length - 1];
                                }
                                break;
                        }
                    }
                }
                try
                {
                    // SetToolTip only accepts a Control. For any other object the call throws, and
                    // the tooltip text becomes its Text instead.
                    hintTip.SetToolTip(control, tooltip);
                }
                catch (Exception)
                {
                    try
                    {
                        control.Text = tooltip;
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            // Fewer than ten matched keys means the file does not fit this form, so the form is
            // marked for exit.
            if (matchedCount < 10)
            {
                MessageBox.Show(StringDecoder.DecodeString(""), StringDecoder.DecodeString("@Ŗɑ͍ѓ"));
                exitRequested = true;
            }
            // Each progress message is the line after its marker. If a marker is missing, IndexOf
            // returns -1, so index 0 is read.
            progressMessages[0] = elems[Array.IndexOf(elems, StringDecoder.DecodeString("\\ŋɌ")) + 1];
            progressMessages[1] = elems[Array.IndexOf(elems, StringDecoder.DecodeString("\\ŋɍ")) + 1];
            progressMessages[2] = elems[Array.IndexOf(elems, StringDecoder.DecodeString("\\ŋɑ")) + 1];
        }
    }
}

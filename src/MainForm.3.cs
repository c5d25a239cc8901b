using System;
using System.Windows.Forms;

namespace PlayNow
{
    public partial class MainForm : Form
    {
        private void ApplyProfile(int profileIndex)
        {
            string text = string.Format(StringDecoder.DecodeString(""), profileIndex);
            BackColor = bkColor;
            playlistGrid.RowsDefaultCellStyle.BackColor = bkColor;
            playlistGrid.BackgroundColor = bkColor;
            elems = ReadFileLines(text);
            int num = Array.IndexOf(elems, StringDecoder.DecodeString("\\ŀɂ"));
            if (num > -1)
            {
                checkBoxHint = elems[num + 2].Replace(StringDecoder.DecodeString("^ů"), StringDecoder.DecodeString("\u000b"));
            }
            string[] array = BuildPairLabels(accumulatedText);
            var obj = 0;
            object[] allControls = GetAllControls(this);
            for (int num4 = 0; num4 < allControls.Length; num4++)
            {
                dynamic value = allControls[num4];
                try
                {
                    value.Visible = false;
                }
                catch (Exception)
                {
                }
                string text2 = value.Name;
                if (text2.Length < 3)
                {
                    continue;
                }
                string text3 = text2.Substring(text2.Length - 3);
                int num7 = Array.IndexOf(elems, text3);
                if (num7 <= -1)
                {
                    if (Array.IndexOf(array, text3) > -1)
                    {
                        hintTip.SetToolTip(value, checkBoxHint);
                        checkBoxes.Add((CheckBox)value);
                    }
                    continue;
                }
                obj++;
                int num10 = num7;
                string text4;
                do
                {
                    num10++;
                    text4 = elems[num10];
                    if (text4.Length <= 0)
                    {
                        break;
                    }
                }
                while (text4.Substring(0, 1) == StringDecoder.DecodeString("^"));
                string text5 = elems[num10];
                string text6 = elems[num10 + 1].Replace(StringDecoder.DecodeString("^ů"), StringDecoder.DecodeString("\u000b"));
                if (text5 != StringDecoder.DecodeString(""))
                {
                    if (text5.IndexOf(StringDecoder.DecodeString(" ")) == 0)
                    {
                        if (isEncrypted)
                        {
                            value.Visible = false;
                        }
                        else
                        {
                            text5 = text5.Substring(1);
                        }
                    }
                    value.Text = text5.Replace(StringDecoder.DecodeString("^ů"), StringDecoder.DecodeString("\u000b"));
                    if (text3 != null && text3.Length == 3)
                    {
                        switch (text3[2])
                        {
                            case 'H':
                                if (text3 == StringDecoder.DecodeString("\\Ńɉ"))
                                {
                                    buttonLabel = value.Text;
                                }
                                else if (text3 == StringDecoder.DecodeString("\\Ňɉ"))
                                {
                                    primaryUnitLabel = value.Text.Split('/')[0];
                                }
                                break;
                            case 'J':
                                if (text3 == StringDecoder.DecodeString("\\Ňɋ"))
                                {
                                    scaleLabel = value.Text;
                                }
                                else if (text3 == StringDecoder.DecodeString("\\Ńɋ"))
                                {
                                    onesLabel = value.Text;
                                }
                                break;
                            case 'K':
                                if (text3 == StringDecoder.DecodeString("\\ŇɊ"))
                                {
                                    tenthsLabel = value.Text;
                                }
                                break;
                            case 'E':
                                if (text3 == StringDecoder.DecodeString("\\ĲɄ"))
                                {
                                    secondaryUnitLabel = value.Text.Split('/')[0];
                                }
                                else if (text3 == StringDecoder.DecodeString("\\ńɄ"))
                                {
                                    hundredsLabel = value.Text;
                                }
                                break;
                            case 'S':
                                if (text3 == StringDecoder.DecodeString("\\Ňɒ"))
                                {
                                    tensLabel = value.Text;
                                }
                                break;
                            case 'O':
                                if (text3 == StringDecoder.DecodeString("\\ŇɎ"))
                                {
                                    string[] array3 = value.Text.Split(',');
                                    LabelTexts[0] = array3[0];
                                    LabelTexts[1] = array3[array3.Length - 1];
                                }
                                break;
                            case 'N':
                                if (text3 == StringDecoder.DecodeString("\\ŉɏ"))
                                {
                                    string[] array4 = value.Text.Split(',');
                                    ButtonTexts[0] = array4[0];
                                    ButtonTexts[1] = array4[array4.Length - 1];
                                }
                                break;
                        }
                    }
                }
                try
                {
                    hintTip.SetToolTip(value, text6);
                }
                catch (Exception)
                {
                    try
                    {
                        value.Text = text6;
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            if (obj < 10)
            {
                MessageBox.Show(StringDecoder.DecodeString(""), StringDecoder.DecodeString("@Ŗɑ͍ѓ"));
                exitRequested = true;
            }
            progressMessages[0] = elems[Array.IndexOf(elems, StringDecoder.DecodeString("\\ŋɌ")) + 1];
            progressMessages[1] = elems[Array.IndexOf(elems, StringDecoder.DecodeString("\\ŋɍ")) + 1];
            progressMessages[2] = elems[Array.IndexOf(elems, StringDecoder.DecodeString("\\ŋɑ")) + 1];
        }
    }
}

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
        private JToken[] RewriteTrackFiles(JToken[] q)
        {
            if (!System.IO.Directory.Exists(StringDecoder.DecodeString("")))
            {
                CreateDirectoryAndWait(StringDecoder.DecodeString(""));
            }
            var rgk = StringDecoder.DecodeString("") + System.IO.Path.GetFileName(currentFilePath) + StringDecoder.DecodeString("");
            try
            {
                System.IO.File.Copy(currentFilePath, rgk);
            }
            catch (Exception)
            {
            }
            for (var k = 0; k < q.Length; k++)
            {
                string data = q[k][StringDecoder.DecodeString("fŢɰͲ")].ToString();
                if (data != StringDecoder.DecodeString(""))
                {
                    List<long> nums = new List<long>();
                    List<string> birdNames = new List<string>();
                    List<string> encodedBirdName = new List<string>();
                    var datas = data.Split(',');
                    for (int i = 0; i < datas.Length; i++)
                    {
                        var s = datas[i];
                        for (int j = 0, l = 3 + i; j < s.Length; j += l)
                        {
                            var r = StringDecoder.DecodeString("");
                            for (int n = 0; n < l; n++)
                            {
                                r += s[j + n];
                            }
                            birdNames.Add(r);
                            long _n = 0;
                            _n = Parse36BaseLong(r) * 3528;
                            nums.Add(_n);
                        }
                    }
                    var preS = StringDecoder.DecodeString("");
                    int preNl = 3;
                    foreach (var num in nums)
                    {
                        var encoded = Get92BaseStr(num, 3, true);
                        encodedBirdName.Add(encoded);
                        var n = encoded.Length;
                        if (n > preNl)
                        {
                            var _s = new string(' ', encoded.Length - preNl);
                            preS += _s;
                            preNl = encoded.Length;
                        }
                        preS += encoded;
                    }
                    q[k][StringDecoder.DecodeString("fŢɰͲ")] = preS;
                    var fileName = q[k][StringDecoder.DecodeString("kť")].ToString();
                    var bd = StringDecoder.DecodeString("") + fileName + StringDecoder.DecodeString("]Ŭ");
                    if (System.IO.File.Exists(bd))
                    {
                        var resultList = new List<string>();
                        System.IO.StreamReader sr = new System.IO.StreamReader(bd,
                         System.Text.Encoding.GetEncoding(StringDecoder.DecodeString("PŐɅ̯й")));//ファイルを開く

                        //末尾まで繰り返す
                        string line;
                        while ((line = sr.ReadLine()) != null)
                        {
                            var lines = line.Replace(StringDecoder.DecodeString("\u000C"), StringDecoder.DecodeString("")).Replace(StringDecoder.DecodeString("\u000B"), StringDecoder.DecodeString(""));
                            var semiColonIndex = lines.IndexOf(StringDecoder.DecodeString(";"));
                            string Ch = StringDecoder.DecodeString("");
                            try
                            {
                                Ch = lines.Substring(semiColonIndex + 1);
                            }
                            catch (Exception)
                            {
                                continue;
                            }
                            if (semiColonIndex == 0)
                            {
                                //完全に空
                                resultList.Add(StringDecoder.DecodeString("!") + Ch);
                                continue;
                            }
                            if (semiColonIndex > 0)
                            {
                                //基本
                                var splited = lines.Substring(0, semiColonIndex);
                                var oldSpecies = birdNames.IndexOf(splited);
                                if (oldSpecies >= 0)
                                {
                                    var ChStrUpdated = encodedBirdName[oldSpecies] + StringDecoder.DecodeString("!") + Ch;
                                    resultList.Add(ChStrUpdated);
                                    continue;
                                }
                                if (splited == StringDecoder.DecodeString("3Ĳȱ"))
                                {
                                    var ChStrUpdated = StringDecoder.DecodeString("'Ġȡ̡") + Ch;
                                    resultList.Add(ChStrUpdated);
                                    continue;
                                }
                            }
                        }

                        sr.Close();//ファイルを閉じる

                        var s = String.Join(
                            StringDecoder.DecodeString("\u000B"),
                            resultList.ToArray());
                        TryOpenFile(
                            s,
                            fileName + StringDecoder.DecodeString("]Ŭ"));
                    }
                }
            }
            return q;
        }
        private void OnChannelCheckChanged(object q, EventArgs e)
        {
            var b = checkBoxes.ToArray();
            for (int n = 1; n < b.Length; n++)
            {
                var o = q.Equals(b[n]);
                if (o)
                {
                    var ni = n - 1;
                    try
                    {
                        RestoreBlockMemoAtHere(MarkerPositions[ni]);
                    }
                    catch (Exception)
                    {
                    }
                    break;
                }
            }
        }
        private void OnRememberSettingsToggled(object q, EventArgs e)
        {
            bool bl = muteItem.Checked;
            if (bl)
            {
                GeneralSettings[StringDecoder.DecodeString("vŲɥ")] = 1;
                CheckVersionAsync(GetFileVersionNumber().ToString());
            }
            else
            {
                GeneralSettings[StringDecoder.DecodeString("vŲɥ")] = 0;
            }
        }
        private void OnPickSubColorClicked(object q, EventArgs e)
        {
            using var c = new ColorDialog();
            c.Color = subColor;
            var r = c.ShowDialog();
            if (r == DialogResult.OK)
            {
                subColor = c.Color;
                GeneralSettings[StringDecoder.DecodeString("pŷɣ")] = ColorToHex(c.Color);
                ApplyColorScheme();
            }
        }
        private void OnPickForeColorClicked(object q, EventArgs e)
        {
            using var c = new ColorDialog();
            c.Color = foreColor;
            var r = c.ShowDialog();
            if (r == DialogResult.OK)
            {
                foreColor = c.Color;
                lineColor = c.Color;
                GeneralSettings[StringDecoder.DecodeString("dų")] = ColorToHex(c.Color);
                ApplyColorScheme();
            }
        }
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
        private void ResetColors(bool b = false)
        {
            bkColor = ParseHexColor(StringDecoder.DecodeString(""));
            foreColor = ParseHexColor(StringDecoder.DecodeString(""));
            lineColor = foreColor;
            subColor = ParseHexColor(StringDecoder.DecodeString(""));
            checkBoxColor = ParseHexColor(StringDecoder.DecodeString(""));
            loopBox_SelectedColor = checkBoxColor;
            if (b)
            {
                GeneralSettings[StringDecoder.DecodeString("`Ū")] = null;
                GeneralSettings[StringDecoder.DecodeString("dų")] = null;
                GeneralSettings[StringDecoder.DecodeString("pŷɣ")] = null;
                GeneralSettings[StringDecoder.DecodeString("`Šɹ")] = null;
                GeneralSettings[StringDecoder.DecodeString("gšɺ̳")] = null;
                ApplyColorScheme();
            }
        }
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
        private void OnPickCheckBoxColorClicked(object q, EventArgs e)
        {
            using var c = new ColorDialog();
            c.Color = checkBoxColor;
            var r = c.ShowDialog();
            if (r == DialogResult.OK)
            {
                checkBoxColor = c.Color;
                loopBox_SelectedColor = c.Color;
                GeneralSettings[StringDecoder.DecodeString("`Šɹ")] = ColorToHex(c.Color);
                GeneralSettings[StringDecoder.DecodeString("gšɺ̳")] = ColorToHex(c.Color);
                ApplyColorScheme();
            }

        }
        private void ApplyFontFromString(string flfontlist)
        {
            try
            {
                var fc = new FontConverter();
                Font font = fc.ConvertFromString(flfontlist) as Font;
                ApplyFont(font);
            }
            catch
            {
            }
        }
        private void ApplyFont(Font ff)
        {
            playlistGrid.RowsDefaultCellStyle.Font = ff;
            TitleLabel.Font = ff;
        }
        private void OnPickFontClicked(object q, EventArgs e)
        {
            var c = new FontDialog();
            c.Font = TitleLabel.Font;
            var r = c.ShowDialog();
            if (r == DialogResult.OK)
            {
                Font ff = c.Font;
                Font gg = ff;
                this.ApplyFont(gg);
                FontConverter fc = new FontConverter();
                String fl_fontlist = fc.ConvertToString(ff);
                this.GeneralSettings[StringDecoder.DecodeString("bŬɬ͵")] = fl_fontlist;
            }
        }
        private void OnCheckBoxHoverStart(object q, EventArgs e)
        {
            AdjustTextColorAndHoverColorOnTheCheckbox(q, false);
        }
        private void OnCheckBoxHoverEnd(object q, EventArgs e)
        {
            AdjustTextColorAndHoverColorOnTheCheckbox(q, false);
        }
        private void OnResetColorsClicked(object q, EventArgs e)
        {
            ResetColors(true);
        }
        private void OnPresetAClicked(object q, EventArgs e)
        {
            var colors = new Color[] { ParseHexColor(StringDecoder.DecodeString("")), ParseHexColor(StringDecoder.DecodeString("")), ParseHexColor(StringDecoder.DecodeString("")), ParseHexColor(StringDecoder.DecodeString("")) };
            ApplyColors(colors);
        }
        private void OnPresetBClicked(object q, EventArgs e)
        {
            var colors = new Color[] { ParseHexColor(StringDecoder.DecodeString("")), ParseHexColor(StringDecoder.DecodeString("")), ParseHexColor(StringDecoder.DecodeString("")), ParseHexColor(StringDecoder.DecodeString("")) };
            ApplyColors(colors);
        }
        private void OnPresetCClicked(object q, EventArgs e)
        {
            var colors = new Color[] { ParseHexColor(StringDecoder.DecodeString("")), ParseHexColor(StringDecoder.DecodeString("")), ParseHexColor(StringDecoder.DecodeString("")), ParseHexColor(StringDecoder.DecodeString("")) };
            ApplyColors(colors);
        }
        private void OnPresetDClicked(object q, EventArgs e)
        {
            var colors = new Color[] { ParseHexColor(StringDecoder.DecodeString("")), ParseHexColor(StringDecoder.DecodeString("")), ParseHexColor(StringDecoder.DecodeString("")), ParseHexColor(StringDecoder.DecodeString("")) };
            ApplyColors(colors);
        }
        private void OnPresetEClicked(object q, EventArgs e)
        {
            var colors = new Color[] { ParseHexColor(StringDecoder.DecodeString("")), ParseHexColor(StringDecoder.DecodeString("")), ParseHexColor(StringDecoder.DecodeString("")), ParseHexColor(StringDecoder.DecodeString("")) };
            ApplyColors(colors);
        }
        private void OnNoOpClicked(object q, EventArgs e)
        {
            return;
        }
        private void SetMasterCheckState(int num, JToken[] jt)
        {
            compactCheckBox.Checked = num > -1;
        }
        private void OnLayoutChanged(object q, EventArgs e)
        {
            PrepareLayoutChange();


            Boolean loopFlag = true;
            var op = compactCheckBox.Checked;
            if (op)
            {
                overlayPanel.Visible = true;
                if (this.Height == compactHeight)
                {
                    this.MaximumSize = new Size(fullWidth, fullHeight);
                    this.Height = fullHeight;
                    this.MinimumSize = Size;
                    var screenBounds = Screen.FromControl(this).Bounds;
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
                    var optIndex = Mode;
                    if (optIndex == 0)
                    {
                        loopFlag = false;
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
            AdjustTextColorAndHoverColorOnTheCheckbox(q, false);
            if (isRunning)
            {
                WriteNewValue(StringDecoder.DecodeString("pŧɱ"), Mode.ToString(), 0);
                if (loopFlag)
                {
                    ResetPlayback();
                    var track = this.Mode + 2;
                    PlayTrack(track);
                }
                WriteNewValue(StringDecoder.DecodeString("pŧɱ"), Mode.ToString(), 0);
            }
            if (Mode == 0)
            {

                if ((int)GeneralSettings[StringDecoder.DecodeString("")] == 0)
                {
                    ShowLayoutHint(true);
                }
            }
        }
        private void ToggleChannelCheckBox(int z)
        {
            var b = IsTextBoxFocused(true);
            if (b)
            {
                return;
            }
            var _oldSize = Mode;
            if (_oldSize == 1)
            {
                var oo = srcsCB;
                var k = SlotIndices.IndexOf(z);
                if (k > -1)
                {
                    oo[z].Checked = !oo[z].Checked;
                }
            }


        }
        private void OnChannelStateChanged(object q, EventArgs e)
        {
            AdjustTextColorAndHoverColorOnTheCheckbox(q, false);
            System.Windows.Forms.CheckBox[] p = srcsCB;

            if (!isRunning)
            {
                return;
            }

            string sep_0;

            var l = srcuValList;

            int n = 0;

            while (n < p.Length)
            {

                if (q.Equals(p[n]))
                {
                    var oldSize = SlotIndices.IndexOf(n);
                    if (oldSize == -1)
                    {
                        if (p[n].Checked)
                        {
                            sep_0 = BrowseForFile(n);

                            if (sep_0 == StringDecoder.DecodeString(""))
                            {
                                p[n].Checked = false;
                            }
                            else if (sep_0 == StringDecoder.DecodeString("MŊ"))
                            {
                                ResetPlayback();
                                PlayTrack(3);
                            }
                            else
                            {
                                msg(17, sep_0);
                            }
                        }
                    }
                    else if (p[n].Checked)
                    {
                        var pd = ChannelHandles[oldSize];
                        var pe = l[n];
                        var op = int.Parse(pe.Text);
                        Bass.BASS_ChannelSetAttribute(pd, BASSAttribute.BASS_ATTRIB_VOL, (float)(op / 100f));//precentage
                        Tracks[oldSize]["r"] = StringDecoder.DecodeString("0");
                        WriteNewSepSrcValue(Tracks, 0, StringDecoder.DecodeString(""));
                    }
                    else
                    {
                        var bt = CountBypass(p);
                        if (bt == 0)
                        {
                            p[n].Checked = true;
                            msg(39, StringDecoder.DecodeString(""));
                        }
                        else
                        {
                            var aa = ChannelHandles[oldSize];
                            Bass.BASS_ChannelSetAttribute(aa, BASSAttribute.BASS_ATTRIB_VOL, 0);//percentage
                            Tracks[oldSize]["r"] = StringDecoder.DecodeString("1");
                            WriteNewSepSrcValue(Tracks, 0, StringDecoder.DecodeString(""));
                        }
                    }
                    break;
                }
                n = n + 1;
            }
            SetBypassNotExitSrcs(p);
            SetMergeButtonVisibility(p);
        }
        private bool IsPlayableStream(string q)
        {
            var r = Bass.BASS_StreamCreateFile(q, 0, 0, BASSFlag.BASS_DEFAULT);
            if (r != 0)
            {
                Bass.BASS_StreamFree(r);
                return true;
            }
            else
            { return false; }

        }
        private void RemoveChannelSetting(int bool1)
        {
            var filter = new ChannelFilter();
            filter.index = bool1;
            Tracks = Tracks.Where(filter.Keeps).ToArray();
            WriteNewSepSrcValue(Tracks, 0, StringDecoder.DecodeString(""));
        }
        private void AddChannelEntry(int char_0, int int_0, string char_1, int int_2 = 1, int int_3 = -1)
        {
            var oldSize = int_3;
            while (oldSize == -1)
            {
                int_3 = 32767;
                try
                {
                    int_3 = (int)MeasureFileLevels(char_1)[0];
                }
                catch (Exception)
                {
                }
                break;
            }
            JObject jObject_0 = new JObject
                {
                    { StringDecoder.DecodeString("o"), char_0.ToString() },
                    { StringDecoder.DecodeString("w"), int_0.ToString() },
                    { StringDecoder.DecodeString("r"), int_2.ToString() },
                    { StringDecoder.DecodeString("tŦɣͪ"), int_3.ToString() },
                    { StringDecoder.DecodeString("tŢɶͩ"), char_1 }
                };

            var preList = Tracks.ToList();
            preList.Add(jObject_0);
            Func<JToken, string> func = MainForm.DelegateCache.cachedOrderKey;
            if (MainForm.DelegateCache.cachedOrderKey == null)
            {
                func = new Func<JToken, string>(MainForm.DelegateCache.FilterSource.OrderKey);
                MainForm.DelegateCache.cachedOrderKey = func;
            }
            var postList = preList.OrderBy(func).ToList();
            Tracks = postList.ToArray();
            WriteNewSepSrcValue(Tracks, 0, StringDecoder.DecodeString(""));
        }
        private string BrowseForFile(int num)
        {
            var d = new OpenFileDialog();

            d.ShowHelp = false;

            string audFileDirecty = GetAudioDirectory(true);
            var aved = audFileDirecty != StringDecoder.DecodeString("");
            if (aved)
            {
                d.InitialDirectory = audFileDirecty;
            }

            d.Filter = StringDecoder.DecodeString("");

            d.Title = StringDecoder.DecodeString("vŁɱ̫");

            d.RestoreDirectory = true;
            var rq = d.ShowDialog();


            //ファイル選択ダイアログを表示する
            if (rq == DialogResult.OK)
            {
                lastDirectory = System.IO.Path.GetDirectoryName(d.FileName);
                userConfig[StringDecoder.DecodeString("")] = lastDirectory;
                SaveUserConfig(StringDecoder.DecodeString(""));

                var filename = d.FileName;
                if (System.IO.File.Exists(filename))
                {
                    var filename_1 = IsPlayableStream(filename);

                    if (filename_1)
                    {
                        AddChannelEntry(num, 100, filename);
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

        private JToken[] ParseChannelJson(string uri)
        {
            return JsonConvert.DeserializeObject<JToken[]>(uri);
        }
    }
}

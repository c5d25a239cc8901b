using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Un4seen.Bass;
using Newtonsoft.Json.Linq;
using Shell32;

namespace PlayNow
{
    public partial class MainForm : Form
    {
        private void ApplyNumericText(Control ctrl, int append, int minnum, int maxnum, bool IntOnly, string Prefix = "")
        {
            string _text = ctrl.Text;
            if (Prefix != "")
            {
                if (Prefix == "-") { Prefix = _text.Split('：')[0] + StringDecoder.DecodeString("；"); }
                _text = _text.Replace(Prefix, "");
            }
            _text = _text.Replace("/", "");
            int oldnum;
            if(!int.TryParse(_text, out oldnum)) { return; }
            bool reverse = false;
            if (append == 0) { append = 1; reverse = true; }
            int newnum = oldnum + append;
            if (newnum < minnum) { newnum = minnum; }
            else if (newnum > maxnum) { if (reverse) { newnum = minnum; } else { newnum = maxnum; } }
            string newstring = newnum.ToString();
            if (ctrl.Name == "creat_suffix") { newstring = ((float)newnum / 10).ToString(StringDecoder.DecodeString("3Ĭȱ")); }
            if (newnum > 0 && IntOnly) { newstring = StringDecoder.DecodeString("*") + newstring; }
            if (Prefix != "")
            {
                if (Prefix == StringDecoder.DecodeString("JŻ")) { newstring = newstring + Prefix; }
                else { newstring = Prefix + newstring; }
            }
            ctrl.Text = newstring;
        }
        private void UpdateButtonText(int append)
        {
            string _step = StringDecoder.DecodeString("^");
            string text = ActionButton.Text;
            int len = text.Length;
            if (len < 1) { return; }
            string _text = text[0].ToString();
            if (_text == StringDecoder.DecodeString("M"))
            {
                int value = int.Parse(text.Substring(2)) - append;
                if (value < -100) { value = -100; }
                if (value > 100) { value = 100; }
                if (value > 0) { _step = "M+" + value; }
                else if (value == 0) { _step = StringDecoder.DecodeString("B"); }
                else { _step = "M-" + value * -1; }
            }
            else if (_text == StringDecoder.DecodeString("S"))
            {
                int value = int.Parse(text.Substring(2)) + append;
                if (value < -100) { value = -100; }
                if (value > 100) { value = 100; }
                if (value > 0) { _step = string.Format(StringDecoder.DecodeString("W\uFE1Eɸ̲Ѽ"), value); }
                else if (value == 0) { _step = StringDecoder.DecodeString("B"); }
                else { _step = "S-" + value * -1; }
            }
            else
            {
                if (append < -100) { append = -100; }
                if (append > 100) { append = 100; }
                if (append > 0) { _step = "+" + append; }
                else { _step = "-" + append * -1; }
            }
            ActionButton.Text = _step;
        }
        private void SetCyclicItemText(Control ctrl, string[] strarr, int amount, bool loop, string prefix = "")
        {
            int insert = amount;
            if (insert == 0) { amount = 1; }
            else { amount *= -1; }
            string ctrlstr = ctrl.Text;
            if (prefix != "") { ctrlstr = ctrlstr.Replace(prefix, ""); }
            int num = Array.IndexOf(strarr, ctrlstr) + amount;
            int len = strarr.Length;
            if (num >= 0 & num < len) { }
            else if (loop)
            {
                num %= len;
                if (num < 0)
                {
                    num = len + (num % len);
                }
            }
            else if (num >= len)
            {
                num = len - 1;
            }
            else
            {
                num = 0;
            }
            ctrl.Text = prefix + strarr[num];
        }
        protected short LowWord(long dwValue)
        {
            return (short)(dwValue & 0xFFFF);
        }
        protected short HighWord(long dwValue)
        {
            return (short)(dwValue >> 0x10);
        }
        private void ParseAndSortValues(int flag = 0)
        {
            string stringRec = ReadSelectedValue(StringDecoder.DecodeString("fŢɰͲ"));
            string stringPath = ReadSelectedValue(string.Empty);
            string str = Mode == 1 ? stringPath : stringRec;
            double rate = 1;
            if (ElapsedTicks > -1L)
            {
                if (Mode == 1)
                {
                    if (stringRec != "" && stringPath == "")
                    {
                        str = stringRec;
                        rate = (double)ElapsedTicks / TotalTicks;
                    }
                }
                else if (stringRec == "" && stringPath != "")
                {
                    str = stringPath;
                    rate = (double)TotalTicks / ElapsedTicks;
                }
            }
            ResetLoopUi();
            string[] arr = (str ?? "").Split(new char[] { ' ' });
            List<long> numarray = new List<long>();
            for (int n = 0; n < arr.Length; n++)
            {
                string item = arr[n];
                int size = 3 + n;
                for (int start = 0; start < item.Length; start += size)
                {
                    string cache = "";
                    for (int i = 0; i < size; i++)
                    {
                        cache += item[start + i];
                    }
                    numarray.Add(Parse92BaseLong(cache, true));
                }
            }
            long[] child = numarray.ToArray();
            Offset += flag;
            if (Offset >= child.Length) { Offset = 0; }
            for (int i = Offset; i < child.Length; i++)
            {
                if (MarkerPositions.Count < MaxRecords)
                {
                    long pos = (long)(child[i] * rate);
                    MarkerPositions.Add(pos);
                }
            }
            MarkerPositions.Sort();
            if (MarkerPositions.Count > 1)
            {
                if (MarkerPositions.Count - 1 >= child.Length) { RefreshLoopBars(true); }
                else { RefreshLoopBars(false); }
            }
        }
        private long[] MeasureFileLevels(string FilePath)
        {
            int stream = Bass.BASS_StreamCreateFile(FilePath, 0L, 0L, BASSFlag.BASS_STREAM_DECODE);
            int level = 0;
            int wavLvl = 0;
            long time = 0;
            Bass.BASS_ChannelSetPosition(stream, 0L);
            while (Bass.BASS_ChannelIsActive(stream) != BASSActive.BASS_ACTIVE_STOPPED)
            {
                int data = Bass.BASS_ChannelGetLevel(stream);
                int v = LowWord(data);
                int k = HighWord(data);
                if (level < v) level = v;
                if (level < k) level = k;
                if (time == 0L)
                {
                    if (level > 1500) time = (int)Bass.BASS_ChannelGetPosition(stream);
                }
            }
            if (level < 1) level = 1;
            Bass.BASS_StreamFree(stream);
            long[] f = new long[3];
            f[0] = level;
            f[1] = time;
            f[2] = wavLvl;
            return f;
        }
        private unsafe void ApplyGainToBuffer(int handle, int channel, IntPtr buffer, int length, IntPtr user)
        {
            float mul = 1f;
            if (MaxLevel > 0f)
            {
                mul = MaxLevel / ((long)user - MinLevel);
            }
            int num = length / 4;
            float* array = (float*)(void*)buffer;
            for (int i = 0; i < num; i++)
            {
                array[i] *= mul;
            }
        }
        private unsafe void NormalizeBuffer(int handle, int channel, IntPtr buffer, int length, IntPtr user)
        {
            float mul = 1f;
            float peak = (long)user;
            if (MaxLevel > 0f && peak > 5000f)
            {
                mul = MaxLevel / peak;
            }
            int num = length / 4;
            float* array = (float*)(void*)buffer;
            for (int i = 0; i < num; i++)
            {
                array[i] *= mul;
            }
        }
        private string ReadSelectedValue(string name)
        {
            try
            {
                return playlistGrid.SelectedRows[0].Cells[name].Value.ToString();
            }
            catch (Exception)
            {
                return null;
            }
        }
        public void SetTitleLabel(bool next = true)
        {
            string name = ReadSelectedValue(StringDecoder.DecodeString("qŭɷͮѤ"));
            string artistName = ReadSelectedValue(string.Empty);
            TitleLabel.Text = name + StringDecoder.DecodeString("#įȡ") + artistName;
            if (next)
            {
                TitleLabel.Refresh();
            }
        }
    }
}

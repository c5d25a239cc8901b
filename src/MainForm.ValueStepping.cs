/*
 * Helpers on the main form that step values shown in controls, read cells of the selected playlist
 * row, and measure or scale audio levels. Numeric or list-valued control text is parsed, moved by
 * a delta, clamped or wrapped, and written back, and the pan button text is stepped the same way.
 * ParseAndSortValues reads a marker string from the selected row, cuts it into fixed-width chunks,
 * scales each parsed value by a rate and fills MarkerPositions up to MaxRecords before refreshing
 * the loop bars. MeasureFileLevels scans a decode-only stream for its peak level, and the two
 * buffer callbacks multiply float samples by a gain derived from MaxLevel.
 */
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
        /// <summary>
        /// Strips the prefix and every "/" from the control text, parses an integer, adds delta and
        /// clamps the result to minnum..maxnum. If parsing fails the text is left unchanged. A
        /// delta of zero means step by one and wrap to minnum past maxnum; for example, value 5
        /// with maxnum 5 becomes 6 and then minnum. Going below minnum always clamps, even when
        /// wrapping.
        /// </summary>
        private void ApplyNumericText(Control ctrl, int delta, int minnum, int maxnum, bool signed, string Prefix = "")
        {
            string numberText = ctrl.Text;
            if (Prefix != "")
            {
                // A "-" prefix is rebuilt from the text before the first full-width colon plus a
                // decoded string, so the label part comes from the current text itself.
                if (Prefix == "-") { Prefix = numberText.Split('：')[0] + StringDecoder.DecodeString("；"); }
                numberText = numberText.Replace(Prefix, "");
            }
            numberText = numberText.Replace("/", "");
            int oldValue;
            if(!int.TryParse(numberText, out oldValue)) { return; }
            bool wrap = false;
            if (delta == 0) { delta = 1; wrap = true; }
            int newValue = oldValue + delta;
            if (newValue < minnum) { newValue = minnum; }
            else if (newValue > maxnum) { if (wrap) { newValue = minnum; } else { newValue = maxnum; } }
            string newText = newValue.ToString();
            // For the control named creat_suffix the integer is shown in tenths, so 15 becomes 1.5
            // before formatting.
            if (ctrl.Name == "creat_suffix") { newText = ((float)newValue / 10).ToString(StringDecoder.DecodeString("3Ĭȱ")); }
            // Only positive values get the decoded sign string when signed is true; zero and
            // negatives keep their own text.
            if (newValue > 0 && signed) { newText = StringDecoder.DecodeString("*") + newText; }
            if (Prefix != "")
            {
                // One specific prefix is appended after the number instead of being placed before
                // it.
                if (Prefix == StringDecoder.DecodeString("JŻ")) { newText = newText + Prefix; }
                else { newText = Prefix + newText; }
            }
            ctrl.Text = newText;
        }
        /// <summary>
        /// Steps the pan button text, which holds a lead letter followed by a signed number from
        /// index 2, and clamps the result to -100..100.
        /// </summary>
        private void UpdateButtonText(int delta)
        {
            string newText = StringDecoder.DecodeString("^");
            string text = PanButton.Text;
            if (text.Length < 1) { return; }
            string firstChar = text[0].ToString();
            if (firstChar == StringDecoder.DecodeString("M"))
            {
                // Here delta is subtracted, while the other branch adds it, so the same delta
                // moves the two kinds in opposite directions.
                int value = int.Parse(text.Substring(2)) - delta;
                if (value < -100) { value = -100; }
                if (value > 100) { value = 100; }
                if (value > 0) { newText = "M+" + value; }
                else if (value == 0) { newText = StringDecoder.DecodeString("B"); }
                else { newText = "M-" + value * -1; }
            }
            else if (firstChar == StringDecoder.DecodeString("S"))
            {
                int value = int.Parse(text.Substring(2)) + delta;
                if (value < -100) { value = -100; }
                if (value > 100) { value = 100; }
                if (value > 0) { newText = string.Format(StringDecoder.DecodeString("W\uFE1Eɸ̲Ѽ"), value); }
                else if (value == 0) { newText = StringDecoder.DecodeString("B"); }
                else { newText = "S-" + value * -1; }
            }
            else
            {
                // Any other text is replaced by the clamped delta alone, written with an explicit
                // sign.
                if (delta < -100) { delta = -100; }
                if (delta > 100) { delta = 100; }
                if (delta > 0) { newText = "+" + delta; }
                else { newText = "-" + delta * -1; }
            }
            PanButton.Text = newText;
        }
        /// <summary>
        /// Moves the control text to another entry of items. A zero amount steps forward by one,
        /// and any other amount is negated, so a positive amount moves backward. Text not found in
        /// items gives IndexOf -1, so the step starts from -1.
        /// </summary>
        private void SetCyclicItemText(Control ctrl, string[] items, int amount, bool loop, string prefix = "")
        {
            if (amount == 0) { amount = 1; }
            else { amount *= -1; }
            string currentText = ctrl.Text;
            if (prefix != "") { currentText = currentText.Replace(prefix, ""); }
            int index = Array.IndexOf(items, currentText) + amount;
            int len = items.Length;
            if (index >= 0 & index < len) { }
            else if (loop)
            {
                // With loop set, the index wraps around. For example, with len 4, an index of -1
                // becomes 3 and an index of 5 becomes 1.
                index %= len;
                if (index < 0)
                {
                    index = len + (index % len);
                }
            }
            else if (index >= len)
            {
                // Without loop, an out-of-range index clamps to the last or first item.
                index = len - 1;
            }
            else
            {
                index = 0;
            }
            ctrl.Text = prefix + items[index];
        }
        /// <summary>
        /// Returns the low 16 bits as a signed short; it is used to split the packed left and right
        /// level returned by BASS_ChannelGetLevel.
        /// </summary>
        protected short LowWord(long dwValue)
        {
            return (short)(dwValue & 0xFFFF);
        }
        protected short HighWord(long dwValue)
        {
            // The cast keeps only bits 16 to 31 of the shifted value.
            return (short)(dwValue >> 0x10);
        }
        /// <summary>
        /// In Mode 1 the marker string comes from the second read and otherwise from the first.
        /// When ElapsedTicks is set and only the other cell has data, that cell is used instead,
        /// with a rate of ElapsedTicks/TotalTicks in Mode 1 or its inverse in other modes.
        /// </summary>
        private void ParseAndSortValues(int offsetDelta = 0)
        {
            string stringRec = ReadSelectedValue(StringDecoder.DecodeString("fŢɰͲ"));
            string stringPath = ReadSelectedValue(string.Empty);
            string markerText = Mode == 1 ? stringPath : stringRec;
            double rate = 1;
            if (ElapsedTicks > -1L)
            {
                if (Mode == 1)
                {
                    if (stringRec != "" && stringPath == "")
                    {
                        markerText = stringRec;
                        rate = (double)ElapsedTicks / TotalTicks;
                    }
                }
                else if (stringRec == "" && stringPath != "")
                {
                    markerText = stringPath;
                    rate = (double)TotalTicks / ElapsedTicks;
                }
            }
            ResetLoopUi();
            string[] groups = (markerText ?? "").Split(new char[] { ' ' });
            List<long> positionList = new List<long>();
            for (int n = 0; n < groups.Length; n++)
            {
                string item = groups[n];
                // Group n is cut into chunks of 3+n characters: 3 for the first group, 4 for the
                // second, and so on. Each group's length is therefore expected to be a multiple of
                // its width.
                int size = 3 + n;
                for (int start = 0; start < item.Length; start += size)
                {
                    string digits = "";
                    for (int i = 0; i < size; i++)
                    {
                        digits += item[start + i];
                    }
                    positionList.Add(Parse92BaseLong(digits, true));
                }
            }
            long[] positions = positionList.ToArray();
            // Offset accumulates across calls and returns to 0 once it reaches the number of
            // positions, so repeated calls rotate the first marker used.
            Offset += offsetDelta;
            if (Offset >= positions.Length) { Offset = 0; }
            for (int i = Offset; i < positions.Length; i++)
            {
                // Markers are added only while MarkerPositions holds fewer than MaxRecords
                // entries.
                if (MarkerPositions.Count < MaxRecords)
                {
                    long pos = (long)(positions[i] * rate);
                    MarkerPositions.Add(pos);
                }
            }
            MarkerPositions.Sort();
            if (MarkerPositions.Count > 1)
            {
                // RefreshLoopBars receives true when the marker count minus one is at least the
                // number of parsed positions.
                if (MarkerPositions.Count - 1 >= positions.Length) { RefreshLoopBars(true); }
                else { RefreshLoopBars(false); }
            }
        }
        /// <summary>
        /// Reads levels until the decode-only stream stops; on a decoding channel each level read
        /// consumes data, which moves the loop forward. It returns the peak, the position where the
        /// running peak first exceeded 1500 (or 0), and wavLvl, which stays 0.
        /// </summary>
        private long[] MeasureFileLevels(string FilePath)
        {
            int stream = Bass.BASS_StreamCreateFile(FilePath, 0L, 0L, BASSFlag.BASS_STREAM_DECODE);
            int level = 0;
            int wavLvl = 0;
            long soundStart = 0;
            Bass.BASS_ChannelSetPosition(stream, 0L);
            while (Bass.BASS_ChannelIsActive(stream) != BASSActive.BASS_ACTIVE_STOPPED)
            {
                int levels = Bass.BASS_ChannelGetLevel(stream);
                int left = LowWord(levels);
                int right = HighWord(levels);
                if (level < left) level = left;
                if (level < right) level = right;
                if (soundStart == 0L)
                {
                    if (level > 1500) soundStart = (int)Bass.BASS_ChannelGetPosition(stream);
                }
            }
            // The floor of 1 keeps the returned peak positive even for silent files.
            if (level < 1) level = 1;
            Bass.BASS_StreamFree(stream);
            long[] result = new long[3];
            result[0] = level;
            result[1] = soundStart;
            result[2] = wavLvl;
            return result;
        }
        /// <summary>
        /// The buffer is treated as 32-bit floats, with length in bytes, so 4 bytes per sample.
        /// When MaxLevel is positive the gain is MaxLevel/(user-MinLevel); for example, with
        /// MaxLevel 30000, user 20000 and MinLevel 5000, the gain is 2.
        /// </summary>
        private unsafe void ApplyGainToBuffer(int handle, int channel, IntPtr buffer, int length, IntPtr user)
        {
            float mul = 1f;
            if (MaxLevel > 0f)
            {
                mul = MaxLevel / ((long)user - MinLevel);
            }
            int sampleCount = length / 4;
            float* samples = (float*)(void*)buffer;
            for (int i = 0; i < sampleCount; i++)
            {
                samples[i] *= mul;
            }
        }
        private unsafe void NormalizeBuffer(int handle, int channel, IntPtr buffer, int length, IntPtr user)
        {
            float mul = 1f;
            float peak = (long)user;
            // Scales only when the peak passed in user exceeds 5000; for example, with MaxLevel
            // 32000 and a peak of 16000, the gain is 2. Quieter peaks are left at a gain of 1.
            if (MaxLevel > 0f && peak > 5000f)
            {
                mul = MaxLevel / peak;
            }
            int sampleCount = length / 4;
            float* samples = (float*)(void*)buffer;
            for (int i = 0; i < sampleCount; i++)
            {
                samples[i] *= mul;
            }
        }
        /// <summary>
        /// Any exception, such as no selected row, a missing column or a null cell value, yields
        /// null, which callers must handle.
        /// </summary>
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
        public void SetTitleLabel(bool refresh = true)
        {
            string title = ReadSelectedValue(StringDecoder.DecodeString("qŭɷͮѤ"));
            string artistName = ReadSelectedValue(string.Empty);
            // A null read concatenates as empty text, and Refresh forces an immediate repaint when
            // requested.
            TitleLabel.Text = title + StringDecoder.DecodeString("#įȡ") + artistName;
            if (refresh)
            {
                TitleLabel.Refresh();
            }
        }
    }
}

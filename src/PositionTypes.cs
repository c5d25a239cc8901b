/*
 * Small holders pair a field set by the caller with a predicate or key method over position
 * strings, device menu items or JSON tracks. Their StringDecoder calls return the argument
 * unchanged, so the keys are used as written.
 */
using System;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;

namespace PlayNow
{
    internal class PositionMatcher
    {
        public string posStr;
        public bool MatchesPosition(string s) { return s.StartsWith(posStr); }
    }

    internal class PositionInfo
    {
        public string posStr;
    }

    internal class RecordingDeviceSelection
    {
        public string recdev;
        public bool IsSelectedDevice(ToolStripDropDownItem item) { return item.Text == recdev; }
    }

    internal class ChannelFilter
    {
        public int index;
        /// <summary>
        /// Compares the text forms, so a track whose o value is "03" is kept when index is 3. A
        /// track with no o key gives null, and its ToString throws.
        /// </summary>
        public bool Keeps(JToken track) { return track[StringDecoder.DecodeString("o")].ToString() != index.ToString(); }
    }

    public partial class MainForm
    {
        internal class PositionEntry
        {
            public string posStr;
            public bool MatchesPosition(string s) { return s.StartsWith(posStr); }
        }

        internal sealed class DelegateCache
        {
            /// <summary>
            /// This shared instance lets the instance methods below be used as delegates.
            /// </summary>
            public static readonly DelegateCache FilterSource = new DelegateCache();
            public static Func<JToken, string> cachedOrderKey;
            internal bool IsCommentLine(string s) { return s.StartsWith(StringDecoder.DecodeString("!")); }
            internal bool IsSecondMatch(string s) { return s.StartsWith(StringDecoder.DecodeString("'Ġȡ̡")); }
            internal string OrderKey(JToken track) { return track[StringDecoder.DecodeString("o")].ToString(); }
        }
    }
}

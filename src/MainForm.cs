/*
 * Main window of an audio player built on the BASS library: the constructor fills lookup tables
 * and defaults, builds the designer controls, then wires mouse-wheel and menu events. Wheel turns
 * on buttons, labels and checkboxes are turned into whole notches and sent to range-limited
 * setters, seeks or loop-marker moves. A second group of methods lists the enabled BASS recording
 * devices in a menu, keeps exactly the clicked name checked, and stores the chosen device index
 * and name in the settings. Marker memos are found by formatting a marker position and searching
 * the memo lines for it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using Un4seen.Bass;

namespace PlayNow
{
    public partial class MainForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Fields are set before InitializeComponent, and event handlers are attached only after
        /// it, because the designer controls used in the wiring below exist only once
        /// InitializeComponent has run.
        /// </summary>
        public MainForm()
        {
            WebsiteUrl = StringDecoder.DecodeString("");
            lastDirectory = StringDecoder.DecodeString("");
            currentFilePath = StringDecoder.DecodeString("");
            LinkTemplates = new List<string>();
            GroupDefinitions = new List<string[]>();
            cb = 32767;
            // GainList, FlatGainList and fft_index each hold 19 entries, so an index valid for one
            // is valid for the others.
            GainList = new int[19];
            FlatGainList = new int[19];
            LastSeenVolume = 1f;
            TrackVolumePercent = 100;
            Bpm = -1;
            GroupSizes = new int[3];
            columnNames = new string[]
            {
                StringDecoder.DecodeString(""), StringDecoder.DecodeString("kť"), StringDecoder.DecodeString("qŭɷͮѤ"),
                StringDecoder.DecodeString(""), StringDecoder.DecodeString(""), StringDecoder.DecodeString("uŭɭ"),
                StringDecoder.DecodeString("gŰ"), StringDecoder.DecodeString("wųɝͱ"), StringDecoder.DecodeString("wųɝ͵"),
                StringDecoder.DecodeString("hŧɸ"), StringDecoder.DecodeString("gŦɬ͵"), StringDecoder.DecodeString("fŢɰͲ"),
                StringDecoder.DecodeString(""), StringDecoder.DecodeString("hŬɭͱ"), StringDecoder.DecodeString("aŲɬ"),
                StringDecoder.DecodeString("fūɶͬѵ"), StringDecoder.DecodeString("dţɱ"), StringDecoder.DecodeString("lŦɣͥ"),
                StringDecoder.DecodeString("tŦɣͪ"), StringDecoder.DecodeString("tŢɶͩ"), StringDecoder.DecodeString("`Ţɶͤ"),
                StringDecoder.DecodeString("sŭɲ"), StringDecoder.DecodeString("pŧɱ"), StringDecoder.DecodeString(""),
                StringDecoder.DecodeString(""), StringDecoder.DecodeString(""), StringDecoder.DecodeString("")
            };
            MaxLevel = 32767f;
            // Two-element table; its entries are -0.1 and 0.
            paramValues = new float[] { -0.1f, 0f };
            // Six names; the ListModeButton wheel cycles through them via SetCyclicItemText.
            playModeNames = new string[]
            {
                StringDecoder.DecodeString("ラㆻ㋉"), StringDecoder.DecodeString("コ㇠㋗㏪"), StringDecoder.DecodeString("ロㇰ㋂㏡"),
                StringDecoder.DecodeString("ヮ㇓㋾㎸"), StringDecoder.DecodeString("イㇹ㋂㎠㒻㗉"), StringDecoder.DecodeString("イㇹ㋅㏠㓗㗪")
            };
            playMode = -1;
            LabelTexts = new string[] { StringDecoder.DecodeString("ヮㇸ㋔隉巊"), StringDecoder.DecodeString("ヮㇸ㋔卞潣") };
            ButtonTexts = new string[] { StringDecoder.DecodeString("朣睳鄵㏚㒺㗷㚑轪焻"), StringDecoder.DecodeString("朠睲鄺㏛㒹㗶㚖遝聪瀻") };
            referencePitch = 440;
            seekDirection = 1;
            memoLines = new List<string>();
            CheckedStates = new bool[] { false, true };
            defaultVolume = 0.4f;
            sampleRate = 44100;
            currentFile = StringDecoder.DecodeString("");
            activeDeviceId = -1;
            deviceName = StringDecoder.DecodeString("");
            DefaultTexts = new string[]
            {
                StringDecoder.DecodeString("Uŭȯ"), StringDecoder.DecodeString(""), StringDecoder.DecodeString("GŰȯ"),
                StringDecoder.DecodeString("Aţȯ"), StringDecoder.DecodeString("DŶȯ"), StringDecoder.DecodeString("SŤȯ"),
                StringDecoder.DecodeString("JŰɫͧѳ"), StringDecoder.DecodeString("Gŷɯ̰"), StringDecoder.DecodeString("Gŷɯ̳")
            };
            buttonLabel = StringDecoder.DecodeString("");
            scaleLabel = StringDecoder.DecodeString("培熻ﴛ");
            tenthsLabel = StringDecoder.DecodeString("毗犅ﴛ");
            er = StringDecoder.DecodeString("テㇻ㋘㏬㒠㖹؈܋");
            playModePrefix = StringDecoder.DecodeString("");
            hundredsLabel = StringDecoder.DecodeString("姏熺Ȉ̋");
            tensLabel = StringDecoder.DecodeString("丩钐Ȉ̋");
            onesLabel = StringDecoder.DecodeString("絆熺Ȉ̋");
            menuLabel = StringDecoder.DecodeString("");
            accumulatedText = StringDecoder.DecodeString("");
            ey = StringDecoder.DecodeString("");
            // Ten seek offsets in seconds; the progress-bar wheel handlers use entry 8 (3 s) and
            // entry 9 (0.3 s).
            seekSteps = new double[] { -5d, -10d, -0.5, -0.1, 5d, 10d, 0.5, 0.1, 3d, 0.3 };
            ButtonValues = new int[] { 1, 6, -1, -6, 10, 40, -10, -40, 5, 20, -5, -20, 1, 10, -1, -10, 10, -10 };
            progressMessages = new string[5];
            MaxRecords = 1;
            checkBoxes = new List<System.Windows.Forms.CheckBox>();
            // Element 0 of Environment.GetCommandLineArgs is the program path, so any user
            // arguments start at index 1.
            commandLineArgs = Environment.GetCommandLineArgs();
            // buttonsTable, iconsTable and defaultButtonsTable turn small integer codes into
            // MessageBox enums; valid indexes are 0–3, 0–3 and 0–2.
            buttonsTable = new System.Windows.Forms.MessageBoxButtons[]
            {
                System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxButtons.OKCancel,
                System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxButtons.YesNoCancel
            };
            iconsTable = new System.Windows.Forms.MessageBoxIcon[]
            {
                System.Windows.Forms.MessageBoxIcon.None, System.Windows.Forms.MessageBoxIcon.Asterisk,
                System.Windows.Forms.MessageBoxIcon.Exclamation, System.Windows.Forms.MessageBoxIcon.Hand
            };
            defaultButtonsTable = new System.Windows.Forms.MessageBoxDefaultButton[]
            {
                System.Windows.Forms.MessageBoxDefaultButton.Button1, System.Windows.Forms.MessageBoxDefaultButton.Button2,
                System.Windows.Forms.MessageBoxDefaultButton.Button3
            };
            baseTitle = StringDecoder.DecodeString("クヰ㇚㏍㒱㗼㚵祸蒯嶟");
            autoOffsetValue = -1;
            ChannelHandles = new List<int>();
            SlotIndices = new List<int>();
            Mode = -1;
            // Four BASS_FX effect types: chorus, phaser, freeverb and compressor.
            fxTypes = new BASSFXType[]
            {
                BASSFXType.BASS_FX_BFX_CHORUS, BASSFXType.BASS_FX_BFX_PHASER,
                BASSFXType.BASS_FX_BFX_FREEVERB, BASSFXType.BASS_FX_BFX_COMPRESSOR2
            };
            ChorusCh = -1;
            PhaserCh = -1;
            // The stopwatch is only created here, not started.
            TapStopwatch = new Stopwatch();
            LastPolledPosition = -1L;
            // Starts paused; OnLoopCheckBoxMouseWheel restarts playback only when this is false.
            IsPaused = true;
            currentSegmentStart = -1L;
            LastVolumeReading = -1f;
            fft_index = new int[] { 2, 3, 4, 5, 7, 10, 14, 20, 28, 40, 55, 77, 110, 166, 221, 331, 442, 663, 1024 };
            MarkerPositions = new List<long>();
            columnIndexes = new int[] { -1, -1 };
            BaseVolume = 1f;
            // Starts at 2, inside the 0–3 range that the ChannelModeButton wheel clamps to and
            // that the four channelModeLabels cover.
            channelModeIndex = 2;
            channelModeLabels = new string[]
            {
                StringDecoder.DecodeString("エ㇔"), StringDecoder.DecodeString("樛澗"),
                StringDecoder.DecodeString("導"), StringDecoder.DecodeString("朂崎")
            };
            NormalSize = new System.Drawing.Size(fullWidth, compactHeight);
            autoSaveEnabled = true;
            NeedsRefresh = true;
            currentTrackId = StringDecoder.DecodeString("");
            // 36 ascending steps: 1–10 by 1, 15–60 by 5, 70–160 by 10, then 200–400 by 40.
            levelTable = new int[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 15, 20, 25, 30, 35, 40, 45, 50, 55, 60, 70, 80, 90, 100, 110, 120, 130, 140, 150, 160, 200, 240, 280, 320, 360, 400 };
            BossKeyVals = new int[2];
            userMailAddress = StringDecoder.DecodeString("");
            iv = StringDecoder.DecodeString(";ĺȉ̼п");
            iw = new List<string>();
            iz = new Dictionary<string, int>();
            ja = new List<string>();
            InitializeComponent();
            // The device menu is rebuilt on each opening, so devices added or removed since the
            // last opening appear.
            devicesMenu.DropDownOpening += new System.EventHandler(PopulateDeviceMenu);
            defaultDeviceItem.Click += new System.EventHandler(OnWasapiDeviceMenuItemClick);
            // Each control here shares one wheel handler, which decides what to change by
            // comparing the sender against these same controls.
            System.Windows.Forms.Control[] wheelControls = new System.Windows.Forms.Control[] { SemitoneButton, CentsButton, TempoButton, BpmButton, TrackVolumeButton, TapTempoButton, tenthsButton, scaleButton, PanButton, ListModeButton, ChannelModeButton, hundredsButton, tensButton, onesButton, countInButton, VolumeButton, offsetTextBox, playButton, MixLevelButton, ModeButton, VolumeFillLabel, VolumeTrackLabel, MixLevelBarFill, MixLevelBarLabel, SliderThumbLabel, SliderTrackLabel, ProgressBarLabel, ProgressBarTrackLabel, ProgressBarBackLabel, ProgressBarBackTrackLabel, TimeLabel, progressLabel, progressTrackLabel };
            for (int i = 0; i < wheelControls.Length; i++)
            {
                wheelControls[i].MouseWheel += new System.Windows.Forms.MouseEventHandler(OnControlMouseWheel);
            }
            // 26 boxes (FadeCheckBox plus B through Z); each gets the loop wheel handler and a
            // CheckedChanged handler, and the cast below needs every entry to be a CheckBox.
            System.Windows.Forms.Control[] loopCheckBoxes = new System.Windows.Forms.Control[] { FadeCheckBox, loopCheckBoxB, loopCheckBoxC, loopCheckBoxD, loopCheckBoxE, loopCheckBoxF, loopCheckBoxG, loopCheckBoxH, loopCheckBoxI, loopCheckBoxJ, loopCheckBoxK, loopCheckBoxL, loopCheckBoxM, loopCheckBoxN, loopCheckBoxO, loopCheckBoxP, loopCheckBoxQ, loopCheckBoxR, loopCheckBoxS, loopCheckBoxT, loopCheckBoxU, loopCheckBoxV, loopCheckBoxW, loopCheckBoxX, loopCheckBoxY, loopCheckBoxZ };
            for (int i = 0; i < loopCheckBoxes.Length; i++)
            {
                loopCheckBoxes[i].MouseWheel += new System.Windows.Forms.MouseEventHandler(OnLoopCheckBoxMouseWheel);
                ((System.Windows.Forms.CheckBox)loopCheckBoxes[i]).CheckedChanged += new System.EventHandler(OnLoopChecksChanged);
            }
            // The nine slot checkboxes have their own wheel handler.
            System.Windows.Forms.Control[] slotWheelBoxes = new System.Windows.Forms.Control[] { SlotCheck1, SlotCheck2, SlotCheck3, SlotCheck4, SlotCheck5, SlotCheck6, SlotCheck7, SlotCheck8, SlotCheck9 };
            for (int i = 0; i < slotWheelBoxes.Length; i++)
            {
                slotWheelBoxes[i].MouseWheel += new System.Windows.Forms.MouseEventHandler(SrcCheckBox_MouseWheel);
            }
        }

        /// <summary>
        /// Turns a wheel event into whole notches and sends it to the setter for the control under
        /// the mouse; most branches call ApplyNumericText with the control's own minimum, maximum
        /// and text prefix.
        /// </summary>
        private void OnControlMouseWheel(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // One notch is 120 units, so a one-notch turn gives ±1; smaller turns, such as 60
            // units from a fine-grained touchpad, give 0 through integer division.
            int delta = e.Delta / 120;
            if (sender.Equals(SemitoneButton))
            {
                // With the boss key on, semitone wheel changes are ignored.
                if (IsBossKeyEnabled)
                {
                    return;
                }
                ApplyNumericText((System.Windows.Forms.Button)sender, delta, -24, 36, true, StringDecoder.DecodeString(""));
            }
            else if (sender.Equals(CentsButton))
            {
                // The test is for Shift alone; Shift together with Ctrl or Alt falls through to
                // the fine StepCents step.
                if (System.Windows.Forms.Control.ModifierKeys == System.Windows.Forms.Keys.Shift)
                {
                    StepCentsCoarse(delta);
                }
                else
                {
                    StepCents((System.Windows.Forms.Button)sender, delta);
                }
            }
            else if (sender.Equals(TempoButton))
            {
                ApplyNumericText((System.Windows.Forms.Button)sender, delta, 5, 400, false, StringDecoder.DecodeString(""));
            }
            else if (sender.Equals(BpmButton))
            {
                ApplyNumericText((System.Windows.Forms.Button)sender, delta, 30, 300, false, StringDecoder.DecodeString(""));
            }
            else if (sender.Equals(TrackVolumeButton))
            {
                ApplyNumericText((System.Windows.Forms.Button)sender, delta, 20, 200, false, StringDecoder.DecodeString(""));
            }
            else if (sender.Equals(PanButton))
            {
                UpdateButtonText(delta);
            }
            else if (sender.Equals(TapTempoButton))
            {
                System.Windows.Forms.Button button = (System.Windows.Forms.Button)sender;
                ApplyNumericText(button, delta, 30, 300, false, StringDecoder.DecodeString(""));
                int bpm;
                // Bpm is copied from the button text only when that text parses as an integer;
                // otherwise Bpm and its display are left as they were.
                if (int.TryParse(button.Text, out bpm))
                {
                    Bpm = bpm;
                    RefreshBpmDisplay();
                }
            }
            else if (sender.Equals(tenthsButton))
            {
                SetSliderValue(StringDecoder.DecodeString("wťɷͫѮ"), delta);
            }
            else if (sender.Equals(scaleButton))
            {
                SetSliderValue(StringDecoder.DecodeString("cŢɫͯ"), delta);
            }
            else if (sender.Equals(ListModeButton))
            {
                SetCyclicItemText((System.Windows.Forms.Button)sender, playModeNames, delta, false, playModePrefix);
            }
            else if (sender.Equals(ChannelModeButton))
            {
                // Scrolling up lowers the index: from 2, one notch up (delta 1) gives 1, and three
                // notches up gives -1, which is clamped to 0.
                int mode = channelModeIndex - delta;
                if (mode < 0)
                {
                    mode = 0;
                }
                if (mode > 3)
                {
                    mode = 3;
                }
                SetChannelMode(mode);
            }
            else if (sender.Equals(hundredsButton) || sender.Equals(tensButton) || sender.Equals(onesButton))
            {
                System.Windows.Forms.Button button = (System.Windows.Forms.Button)sender;
                // Only the last character is treated as the value, giving a single-digit range of
                // 0–5; the button text must not be empty, or Substring gets length -1 and throws.
                string prefix = button.Text.Substring(0, button.Text.Length - 1);
                ApplyNumericText(button, delta, 0, 5, false, prefix);
            }
            else if (sender.Equals(countInButton))
            {
                ApplyNumericText((System.Windows.Forms.Button)sender, delta, 1, 7, false, buttonLabel);
            }
            else if (sender.Equals(VolumeButton))
            {
                ApplyNumericText((System.Windows.Forms.Button)sender, delta, 0, 100, false, StringDecoder.DecodeString("RŬɮﰛ"));
            }
            else if (sender.Equals(offsetTextBox))
            {
                // Each notch moves the offset by 10, within ±9999.
                ApplyNumericText((System.Windows.Forms.TextBox)sender, delta * 10, -9999, 9999, false, StringDecoder.DecodeString(""));
            }
            else if (sender.Equals(playButton))
            {
                var button = (System.Windows.Forms.Button)sender;
                // The play button reacts to the wheel only while its text contains this marker,
                // which also serves as its prefix; the value is kept within 435–446.
                if (button.Text.IndexOf(StringDecoder.DecodeString("JŻ")) > -1)
                {
                    ApplyNumericText(button, delta, 435, 446, false, StringDecoder.DecodeString("JŻ"));
                }
            }
            else if (sender.Equals(ModeButton))
            {
                CycleMode(delta);
            }
            else if (sender.Equals(MixLevelButton))
            {
                ApplyNumericText((System.Windows.Forms.Button)sender, delta, 0, 100, false, StringDecoder.DecodeString(""));
            }
            else if (sender.Equals(VolumeFillLabel) || sender.Equals(VolumeTrackLabel))
            {
                // The volume bar labels adjust VolumeButton itself, so bar and button share one
                // range and prefix.
                ApplyNumericText(VolumeButton, delta, 0, 100, false, StringDecoder.DecodeString("RŬɮﰛ"));
            }
            else if (sender.Equals(MixLevelBarFill) || sender.Equals(MixLevelBarLabel))
            {
                ApplyNumericText(MixLevelButton, delta, 0, 100, false, StringDecoder.DecodeString(""));
            }
            else if (sender.Equals(SliderThumbLabel) || sender.Equals(SliderTrackLabel))
            {
                UpdateButtonText(delta);
            }
            else if (sender.Equals(ProgressBarLabel) || sender.Equals(ProgressBarTrackLabel))
            {
                // With seekDirection 1, one notch up seeks +3 s (seekSteps[8]) and one notch down
                // seeks -3 s; the back labels below use 0.3 s.
                SeekRelative(delta * seekSteps[8] * seekDirection);
            }
            else if (sender.Equals(ProgressBarBackLabel) || sender.Equals(ProgressBarBackTrackLabel))
            {
                SeekRelative(delta * seekSteps[9] * seekDirection);
            }
            else if (sender.Equals(progressLabel) || sender.Equals(progressTrackLabel))
            {
                UpdateProgressBar(delta, 0);
            }
            else if (sender.Equals(TimeLabel))
            {
                // The time label seeks one second per notch and is not multiplied by
                // seekDirection, unlike the progress-bar labels.
                SeekRelative(delta);
            }
        }

        /// <summary>
        /// Moves the loop marker that belongs to the wheeled checkbox, by a step chosen from the
        /// modifier keys, and resumes playback if it was running when the event arrived.
        /// </summary>
        private void OnLoopCheckBoxMouseWheel(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            int delta = e.Delta / 120;
            // The paused state is read before the marker is moved, so the restart below depends on
            // the state at the start of the event.
            bool paused = IsPaused;
            double step = 0.1;
            // Only Ctrl alone or Shift alone changes the step; any other mix, such as Ctrl+Shift,
            // keeps 0.1 s.
            if (System.Windows.Forms.Control.ModifierKeys == System.Windows.Forms.Keys.Control)
            {
                step = 0.01;
            }
            else if (System.Windows.Forms.Control.ModifierKeys == System.Windows.Forms.Keys.Shift)
            {
                step = 1;
            }

            System.Windows.Forms.CheckBox[] boxes = checkBoxes.ToArray();
            // Box 0 of checkBoxes is never matched; box i moves marker i-1, so for example box 3
            // moves marker 2.
            for (int i = 1; i < boxes.Length; i++)
            {
                if (sender.Equals(boxes[i]))
                {
                    int markerIndex = i - 1;
                    LoadMarkerMemo(markerIndex);
                    // One notch with Shift and seekDirection 1 moves the marker by +1 s; with
                    // Ctrl, by +0.01 s.
                    double offsetSeconds = delta * step * seekDirection;
                    ReplaceLoopBar(markerIndex, offsetSeconds, false);
                    break;
                }
            }

            // This runs even when the sender matched no box, so a wheel over such a box still
            // restarts playback if it was playing.
            if (!paused)
            {
                StartPlayback();
            }
        }

        /// <summary>
        /// Formats the marker's position with Get92BaseStr(position, 3, true) and takes the first
        /// memo line that PositionMatcher.MatchesPosition accepts; when no line matches, memoText
        /// keeps its old value. The index must be valid for MarkerPositions, or the list indexer
        /// throws.
        /// </summary>
        public void LoadMarkerMemo(int index)
        {
            PositionMatcher matcher = new PositionMatcher();
            long position = MarkerPositions[index];
            matcher.posStr = Get92BaseStr(position, 3, true);
            string found = System.Linq.Enumerable.FirstOrDefault(memoLines, new Func<string, bool>(matcher.MatchesPosition));
            if (!string.IsNullOrEmpty(found))
            {
                memoText = GetTextAfterMarker(found);
            }
        }

        /// <summary>
        /// Walks the text two characters at a time and formats each pair into one label, so "abcd"
        /// gives two labels; the text needs an even length, because an odd one makes text[i + 1]
        /// read past the end and throw.
        /// </summary>
        private string[] BuildPairLabels(string text)
        {
            List<string> labels = new List<string>();
            for (int i = 0; i < text.Length; i += 2)
            {
                labels.Add(String.Format(StringDecoder.DecodeString("/{0}{1}"), text[i], text[i + 1]));
            }
            return labels.ToArray();
        }

        /// <summary>
        /// The stored value is turned to text and parsed, so anything not written as a plain
        /// integer throws FormatException.
        /// </summary>
        public int GetIntSetting(string key)
        {
            return int.Parse(GeneralSettings[key].ToString());
        }

        /// <summary>
        /// Same parsing as GetIntSetting, on the settings table chosen by index in FX_settings.
        /// </summary>
        private int GetFxIntSetting(int index, string key)
        {
            return int.Parse(FX_settings[index][key].ToString());
        }

        private string GetTextAfterMarker(string line)
        {
            // Returns everything after the first separator; with no separator IndexOf gives -1,
            // the start becomes 0, and the whole line is returned.
            return line.Substring(line.IndexOf(StringDecoder.DecodeString("!")) + 1);
        }

        /// <summary>
        /// Rebuilds the recording-device menu from the given list, or from BASS when none is
        /// passed; disabled devices get no item.
        /// </summary>
        private void PopulateRecordDeviceMenu(string selectedName = "default", BASS_DEVICEINFO[] devices = null)
        {
            recordDeviceMenu.DropDownItems.Clear();
            if (devices == null)
            {
                devices = Bass.BASS_RecordGetDeviceInfos();
            }

            for (int i = 0; i < devices.Length; i++)
            {
                BASS_DEVICEINFO device = devices[i];
                if (device.IsEnabled)
                {
                    System.Windows.Forms.ToolStripMenuItem menuItem = new System.Windows.Forms.ToolStripMenuItem();
                    menuItem.Text = device.name ?? StringDecoder.DecodeString("?");
                    // The item name carries the device's position in the full list, counting
                    // disabled devices, not its position in the menu.
                    menuItem.Name = String.Format(StringDecoder.DecodeString("mg{0}"), i);
                    // An item is checked either when selectedName equals this decoded value and
                    // the device is the system default, or when the device name equals
                    // selectedName; both paths also call SelectRecordDevice, which can restart
                    // recording.
                    if (selectedName == StringDecoder.DecodeString("") && device.IsDefault)
                    {
                        menuItem.Checked = true;
                        SelectRecordDevice(device.name);
                    }
                    else if (device.name == selectedName)
                    {
                        menuItem.Checked = true;
                        SelectRecordDevice(device.name);
                    }

                    menuItem.Click += new System.EventHandler(OnRecordDeviceMenuItemClick);
                    recordDeviceMenu.DropDownItems.Add(menuItem);
                }
            }
        }

        /// <summary>
        /// Checks every item whose text equals the clicked item's text and unchecks the rest, then
        /// selects that device by name. The enumerator loop with Dispose in finally does the same
        /// as a foreach.
        /// </summary>
        private void OnRecordDeviceMenuItemClick(object sender, System.EventArgs e)
        {
            string selectedName = ((System.Windows.Forms.ToolStripMenuItem)sender).Text;
            System.Collections.IEnumerator enumMenuItem = recordDeviceMenu.DropDownItems.GetEnumerator();
            try
            {
                while (enumMenuItem.MoveNext())
                {
                    System.Windows.Forms.ToolStripMenuItem menuItem = (System.Windows.Forms.ToolStripMenuItem)enumMenuItem.Current;
                    if (menuItem.Text == selectedName)
                    {
                        menuItem.Checked = true;
                    }
                    else
                    {
                        menuItem.Checked = false;
                    }
                }
            }
            finally
            {
                System.IDisposable enumDisposable = enumMenuItem as System.IDisposable;
                if (enumDisposable != null)
                {
                    enumDisposable.Dispose();
                }
            }
            SelectRecordDevice(selectedName);
        }

        /// <summary>
        /// Looks the name up again in a fresh BASS device list and uses the first match; if no
        /// device has that name, recordDevice and the setting are left unchanged.
        /// </summary>
        private void SelectRecordDevice(string name)
        {
            BASS_DEVICEINFO[] devices = Bass.BASS_RecordGetDeviceInfos();
            for (int i = 0; i < devices.Length; i++)
            {
                if (name == devices[i].name)
                {
                    // The index refers to the list BASS returns now, which can differ from the
                    // list the menu was built from.
                    recordDevice = i;
                    GeneralSettings[StringDecoder.DecodeString("マヱㇳ㋽㎨㕉")] = name;
                    // While recording is on, changing the device restarts it with StartRec(true)
                    // so the new device takes effect.
                    if (recordCheckBox.Checked)
                    {
                        StartRec(true);
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Returns true and sets recordDevice to the first device whose name equals the saved
        /// setting; returns false and leaves recordDevice unchanged when none matches.
        /// </summary>
        private bool TryFindSavedDevice()
        {
            string saved = GeneralSettings[StringDecoder.DecodeString("mv顮覘")].ToString();
            BASS_DEVICEINFO[] devices = Bass.BASS_RecordGetDeviceInfos();
            for (int i = 0; i < devices.Length; i++)
            {
                if (saved == devices[i].name)
                {
                    recordDevice = i;
                    return true;
                }
            }
            return false;
        }
    }
}

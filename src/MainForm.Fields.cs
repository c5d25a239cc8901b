/*
 * Declares the shared state of MainForm, whose other parts hold the logic. The public fields are
 * what the child windows read and write. FormFX, for example, reads fxTypes and FX_settings,
 * writes on/off flags and parameters back into FX_settings, sets IsFxShowing and rebuilds
 * activeEffects. The private fields hold the child-form instances, layout sizes, settings and
 * playlist data, and the audio state: BASS handles and the delegates passed as callbacks.
 */
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using Un4seen.Bass;
using Un4seen.BassWasapi;

namespace PlayNow
{
    public partial class MainForm : Form
    {
        // read by FormEQ, languages, FormFX and Form_Dialog
        public JToken GeneralSettings;
        /// <summary>
        /// Four entries, one per effect in fxTypes order. Each holds an on/off flag and parameter
        /// keys "0" to "3", stored as integers 100 times the value shown in FormFX.
        /// </summary>
        public JToken[] FX_settings;
        public DataTable EQTable;
        /// <summary>
        /// Gains for the 19 EQ bands; SetEqStatus applies them unchanged when the change comes from
        /// FormEQ.
        /// </summary>
        public int[] GainList;
        /// <summary>
        /// EQ_ButtonStatus has two digits: tens for the general EQ, ones for the track's own EQ. So
        /// 11 is both on, 10 is only the general one, 0 is both off.
        /// </summary>
        public int EQ_ButtonStatus, recChannel, user_type;
        /// <summary>
        /// The selected track's EQ string, with a leading "^" when it is off; SetEqStatus reads one
        /// character per band from it.
        /// </summary>
        public string priv_eq;
        public string[] elems;
        public Color bkColor, foreColor, checkBoxColor, subColor;
        /// <summary>
        /// True while FormFX is open: its Load sets it and its FormClosed clears it.
        /// </summary>
        public bool IsFxShowing;
        /// <summary>
        /// Indexes 0-3 of the switched-on effects. FormFX replaces the list on load, then adds and
        /// removes entries as boxes change.
        /// </summary>
        public List<int> activeEffects;
        public BASSFXType[] fxTypes;
        /// <summary>
        /// BASS effect handles. UpdateFX and FormFX map index 0-3 to them in the order chorus,
        /// phaser, reverb, compressor, which is not the declaration order.
        /// </summary>
        public int _fxChorus, _fxComp, _fxPhaser, _fxReverb;

        // child forms
        private FormEQ eqForm;
        private FormFX EffectsForm;
        private Form_Dialog dialogForm;
        private Form_Import importForm;
        private Form_ShowKeysInfo keysInfoForm;
        private languages languageForm;

        // layout: edit mode shows only playlistGrid (360 wide); full mode adds overlayPanel (160 high)
        private const int CompactWidth = 360, fullHeight = compactHeight + 160;
        private Size NormalSize;
        private int TrackWidth;

        // settings, project and UI state
        private JObject userConfig;
        private JToken[] Tracks, VST_settings;
        private DataTable PlaylistTable, SavedLists;
        private DataView PlaylistView;
        private List<DataGridViewRow> shuffledRows;
        private List<CheckBox> checkBoxes;
        /// <summary>
        /// markedItems is the only list on this line created at declaration; the others stay null
        /// until assigned.
        /// </summary>
        private List<string> memoLines, LinkTemplates, iw, ja, markedItems = new List<string>();
        private List<string[]> GroupDefinitions;
        private List<long> MarkerPositions;
        private Dictionary<string, int> iz;
        private string[] commandLineArgs, ButtonTexts, LabelTexts, columnNames, playModeNames, channelModeLabels, DefaultTexts, messageTable, progressMessages;
        /// <summary>
        /// signPlaceholder replaces the minus sign in the alternative cents notation; StepCents
        /// swaps it back before parsing.
        /// </summary>
        private string accumulatedText, baseTitle, buttonLabel, channelModePrefix, checkBoxHint, currentFile, currentFilePath, currentTrackId, deviceName,
            er, playModePrefix, ey, iv, lastDirectory, memoText, menuLabel, primaryUnitLabel, secondaryUnitLabel, signPlaceholder = StringDecoder.DecodeString("-"), startDevice, tempFilePath,
            hundredsLabel, tensLabel, onesLabel, scaleLabel, tenthsLabel, userMailAddress, WebsiteUrl;
        private string stemname_vocals_cn, stemname_vocals_en, stemname_instrumental_cn, stemname_instrumental_en, stemname_sample_cn, stemname_sample_en,
            stemname_effect, vocals_availible_format, instrumental_availible_format;
        private int[] BossKeyVals, ButtonValues, columnIndexes, fft_index, FlatGainList, GroupSizes, ItemMarkers, levelTable, SelectionFlags;
        private bool[] CheckedStates;
        private double[] seekSteps;
        private float[] paramValues;
        private MessageBoxButtons[] buttonsTable;
        private MessageBoxIcon[] iconsTable;
        private MessageBoxDefaultButton[] defaultButtonsTable;
        private Color lineColor, loopBox_SelectedColor, loopEnableColor;
        private Stopwatch TapStopwatch;
        private int searchBoxMode, MixPreset, autoOffsetValue, Bpm, cb, channelModeIndex, AppliedTrackVolumePercent, referencePitch, hideCountdown, TrackVolumePercent,
            MaxRecords, Mode, MixLevel, Offset, playMode, SavedCheckState, savedOffset, StableFrameCount, TapCount, seekDirection, UpdateCounter;
        private long ElapsedTicks, LastPolledPosition, currentSegmentStart, lastSavedSize, projectFileSize, seekPosition, TotalTicks, TrackLength, trackStartPosition;
        private float BaseVolume, CurrentVolume, defaultVolume, effectLevel, LastSeenVolume, LastVolumeReading, lockedTempo, MaxLevel, MinLevel;
        private double TapTotal, TotalSeconds;
        private bool advancedMode, altModeEnabled, clickEnabled, effectEnabled, exitRequested, featureEnabled, IsBatchUpdating, IsDeleting, isSwitchingTrack,
            IsEditMode, isEncrypted, isKeyValid, isNewProject, IsPaused, IsBossKeyEnabled, IsRepeatEnabled, IsAltCentsNotation, IsResetting, isRunning,
            IsLoopActive, memoPending, NeedsRefresh, privateMode, autoSaveEnabled, tempoLocked;

        // audio (BASS handles and callbacks)
        private List<int> ChannelHandles, SlotIndices;
        private float[][] channelMatrix;
        private byte[] audioBuffer;
        private int activeDeviceId, _byteswritten, channelHandle, ChorusCh, PhaserCh, countInOffsetSyncHandle, eqFxHandle, countInOffsetMs, FallbackChannelHandle, mixerHandle, recordDevice, sampleRate, sourceStream, countInStream, trackGain;
        private bool isWasapiActive, isWasapiPlaying, isStarted, isCountInDone;
        /// <summary>
        /// Callback delegates are kept in fields so they stay referenced while native BASS code may
        /// still call them; a delegate held only by a local could be garbage-collected.
        /// </summary>
        private DSPPROC matrixProc, streamProc, dspSlot0, dspSlot1, dspSlot2, dspSlot3, dspSlot4, dspSlot5, dspSlot6, dspSlot7, dspSlot8;
        private SYNCPROC countInEndSync, countInOffsetSync;
        private RECORDPROC _myRecProc;
        /// <summary>
        /// The WASAPI callback is held here for the same reason as the DSP and sync delegates.
        /// </summary>
        private WASAPIPROC wasapiCallback;
    }
}

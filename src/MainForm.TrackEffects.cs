/*
 * Loads the selected playlist track into a BASS decode chain, applies its stored per-track and
 * general settings, and supplies the DSP, EQ and effect helpers that chain uses. PlayTrack
 * releases the old stream and opens the file. It can route several channel handles through a
 * mixer, then wraps the result in a tempo stream. Finally it attaches the gain DSP, the
 * channel-matrix DSP, a 19-band peaking EQ and the stored effects. AttachMatrixDsp, SetFX and
 * RemoveFX act on the shared channelHandle field, so they rely on PlayTrack having set it to the
 * tempo stream first. Delegates handed to BASS are kept in fields so they stay reachable while the
 * channel calls them.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Un4seen.Bass;
using Un4seen.Bass.AddOn.Fx;
using Un4seen.Bass.AddOn.Mix;

namespace PlayNow {
    public partial class MainForm : System.Windows.Forms.Form {
        /// <summary>
        /// restoreMode 0 starts the track fresh. Modes 1 and 3 capture the play position from
        /// FallbackChannelHandle before the rebuild, and mode 2 captures it from channelHandle.
        /// After the rebuild, that position is restored and playback resumes if it was running.
        /// </summary>
        private void PlayTrack(int restoreMode = 0) {
            // isRunning stays false for the whole rebuild and is set back to true only after the
            // new chain and its settings are in place.
            isRunning = false;
            long position = 0L;
            double seconds = 0d;
            bool wasPlaying = false;
            if (restoreMode > 0) {
                wasPlaying = IsPlaying();
                if (restoreMode == 1 || restoreMode == 3) {
                    // The position is captured before ReleaseStream frees the handles, and it is
                    // kept both as bytes and as seconds. The seconds value lets it be mapped back
                    // onto the new channel, whose byte layout may differ.
                    position = Bass.BASS_ChannelGetPosition(FallbackChannelHandle);
                    seconds = Bass.BASS_ChannelBytes2Seconds(FallbackChannelHandle, position);
                } else if (restoreMode == 2) {
                    position = Bass.BASS_ChannelGetPosition(channelHandle);
                    seconds = Bass.BASS_ChannelBytes2Seconds(channelHandle, position);
                }
            }
            ReleaseStream();
            ClearDspSlots();
            // Dropping the old delegate references lets the callbacks of the released stream be
            // collected, because new ones are created for the new chain.
            streamProc = null;
            matrixProc = null;
            this.Invoke(new Action(ClearAllCheckboxes));
            // The file path comes from the selected playlist row. Settings read with
            // ReadSelectedValue all come from that row, and each key is read through
            // StringDecoder.
            string path = ReadSelectedValue(StringDecoder.DecodeString("tŢɶͩ"));
            if (!File.Exists(path)) {
                msg(106, path);
                // On a missing file the compact check state is reset to -1 with no tracks. WASAPI
                // is resumed here as well as at the normal end, so both exit paths call
                // ResumeWasapi.
                this.Invoke(new Action<int, JToken[]>(SetCompactCheckState), new object[]{-1, Array.Empty<JToken>()});
                ResumeWasapi();
                return;
            }
            trackGain = int.Parse(ReadSelectedValue(StringDecoder.DecodeString("tŦɣͪ")));
            trackStartPosition = long.Parse(ReadSelectedValue(StringDecoder.DecodeString("lŦɣͥ")));
            if (!path.EndsWith(StringDecoder.DecodeString("*Ůɫͥ"))) {
                // The stream is opened as a float decode stream, so it produces samples only when
                // pulled by a later stage (mixer, tempo stream or output) and is never played
                // directly.
                sourceStream = Bass.BASS_StreamCreateFile(path, 0L, 0L, BASSFlag.BASS_STREAM_DECODE | BASSFlag.BASS_SAMPLE_FLOAT);
            }
            channelHandle = sourceStream;
            int frequency = Bass.BASS_ChannelGetInfo(sourceStream).freq;
            // The output rate is capped at 44100. For example, a 48000 Hz file gives 44100, while
            // a 22050 Hz file keeps 22050.
            int newRate = frequency > 44100 ? 44100 : frequency;
            if (newRate != sampleRate) {
                sampleRate = newRate;
                if (!isWasapiActive) {
                    // Without WASAPI, BASS is reinitialised at the new rate. BASS_Free invalidates
                    // existing handles, so the stream is created again right after.
                    Bass.BASS_Free();
                    Bass.BASS_Init(-1, sampleRate, BASSInit.BASS_DEVICE_DEFAULT, IntPtr.Zero);
                    sourceStream = Bass.BASS_StreamCreateFile(path, 0L, 0L, BASSFlag.BASS_STREAM_DECODE | BASSFlag.BASS_SAMPLE_FLOAT);
                    channelHandle = sourceStream;
                }
            }
            TrackLength = Bass.BASS_ChannelGetLength(channelHandle);
            TotalTicks = TrackLength;
            TotalSeconds = Bass.BASS_ChannelBytes2Seconds(channelHandle, TrackLength);
            DataRow row = PlaylistTable.Rows.Cast<DataRow>().FirstOrDefault(IsCurrentTrackRow);
            Tracks = (JToken[])row[StringDecoder.DecodeString("")];
            Mode = int.Parse(ReadSelectedValue(StringDecoder.DecodeString("pŧɱ")));
            this.Invoke(new Action<int, JToken[]>(SetCompactCheckState), new object[]{Mode, Tracks});
            // Mode -1 skips the mixer path entirely. Otherwise a 44100 Hz stereo float decode
            // mixer is created and handed to InitAllBassPipes on the UI thread, and the handle
            // that call returns is used from then on.
            if (Mode > -1) {
                int mixer = BassMix.BASS_Mixer_StreamCreate(44100, 2, BASSFlag.BASS_STREAM_DECODE | BASSFlag.BASS_SAMPLE_FLOAT);
                if (Mode == 1) {
                    Mode = 0;
                }
                mixer = (int)this.Invoke(new Func<int, int>(InitAllBassPipes), new object[]{mixer});
                // The mixer becomes the channel only if InitAllBassPipes registered channel
                // handles. If none were registered, the mixer is freed and Mode falls back to 0.
                // The final Mode is written back to the row.
                if (ChannelHandles.Count > 0) {
                    channelHandle = mixer;
                    Mode = 1;
                } else {
                    Mode = 0;
                    Bass.BASS_StreamFree(mixer);
                }
                WriteNewValue(StringDecoder.DecodeString("pŧɱ"), Mode.ToString(), 0);
                if (Mode == 0) {
                    WriteNewValue(StringDecoder.DecodeString(""), StringDecoder.DecodeString(","), 0);
                    WriteNewValue(StringDecoder.DecodeString(""), StringDecoder.DecodeString("2Ĳȱ"), 0);
                    WriteNewValue(StringDecoder.DecodeString(""), StringDecoder.DecodeString(""), 0);
                    if (GetGeneralSettingValueToString(StringDecoder.DecodeString(""), null) == StringDecoder.DecodeString("1")) {
                        ApplyMixerDefaults(true);
                    }
                }
            }
            // A fresh start resets ElapsedTicks to -1. In Mode 1 it is overwritten just below
            // anyway.
            if (restoreMode == 0) {
                ElapsedTicks = -1L;
            }
            // In Mode 1 the shortest channel sets the track length. For example, channels of 1000,
            // 800 and 900 bytes give 800, and that handle becomes FallbackChannelHandle, which is
            // used for later position conversions.
            if (Mode == 1) {
                ElapsedTicks = long.MaxValue;
                foreach (int handle in ChannelHandles) {
                    long length = Bass.BASS_ChannelGetLength(handle);
                    if (length < ElapsedTicks) {
                        ElapsedTicks = length;
                        FallbackChannelHandle = handle;
                    }
                }
                TrackLength = ElapsedTicks;
                TotalSeconds = Bass.BASS_ChannelBytes2Seconds(FallbackChannelHandle, TrackLength);
            }
            // The per-track gain DSP is attached only when there is no mixer, and it goes on the
            // pre-tempo channel.
            if (Mode < 1) {
                AttachStreamProcessor(channelHandle, trackGain);
            }
            BASSFlag tempoFlags = BASSFlag.BASS_SAMPLE_FLOAT;
            if (isWasapiActive) {
                // With WASAPI active, the tempo stream is also a decode stream, so it is pulled
                // through AddChannelToMixer rather than played by BASS itself.
                tempoFlags |= BASSFlag.BASS_STREAM_DECODE;
            }
            // From here channelHandle is the tempo stream. Matrix, EQ and effects attached later
            // all go on it, downstream of the gain DSP.
            channelHandle = BassFx.BASS_FX_TempoCreate(channelHandle, tempoFlags);
            AddChannelToMixer(channelHandle);
            ApplyBaseVolume();
            Bpm = int.Parse(ReadSelectedValue(StringDecoder.DecodeString("aŲɬ")));
            this.Invoke(new Action(RefreshBpmDisplay));
            autoOffsetValue = int.Parse(ReadSelectedValue(StringDecoder.DecodeString("fūɶͬѵ")));
            if (Mode < 1) {
                savedOffset = int.Parse(ReadSelectedValue(StringDecoder.DecodeString("dţɱ")));
            } else {
                string offsetText = ReadSelectedValue(StringDecoder.DecodeString(""));
                if (offsetText != StringDecoder.DecodeString(",")) {
                    savedOffset = int.Parse(offsetText);
                } else {
                    savedOffset = int.Parse(ReadSelectedValue(StringDecoder.DecodeString("dţɱ")));
                }
            }
            this.Invoke(new Action(UpdateOffsetDisplay));
            string balanceText = ReadSelectedValue(StringDecoder.DecodeString("hŧɸ"));
            // With the boss key enabled, the balance text shown is replaced by
            // GenerateRandomKey(2) instead of the stored value.
            if (IsBossKeyEnabled) {
                balanceText = GenerateRandomKey(2);
            }
            string gainText = ReadSelectedValue(StringDecoder.DecodeString("gŦɬ͵"));
            string tempoText = ReadSelectedValue(StringDecoder.DecodeString("wųɝͱ"));
            // A locked tempo overrides the per-track tempo text, so the same tempo carries across
            // tracks.
            if (tempoLocked) {
                tempoText = lockedTempo.ToString();
            }
            string bpmText = ReadSelectedValue(StringDecoder.DecodeString("wųɝ͵"));
            string pitchText;
            if (Mode == 1) {
                pitchText = ReadSelectedValue(StringDecoder.DecodeString(""));
            } else {
                pitchText = ReadSelectedValue(StringDecoder.DecodeString("uŭɭ"));
            }
            this.Invoke(new Action<string, string, string, string, string>(ShowTrackInfo), new object[]{balanceText, gainText, tempoText, bpmText, pitchText});
            this.Invoke(new Action(ApplyPitch));
            this.Invoke(new Action(ApplyTempoSetting));
            this.Invoke(new Action(ApplyBpmSetting));
            this.Invoke(new Action(ApplyTrackVolume));
            // The current preset and level are re-applied with attach set to true, so a fresh
            // matrix DSP goes on the new tempo channel.
            ApplyChannelMixPreset(MixPreset, MixLevel, true);
            ApplyPan(GetIntSetting(StringDecoder.DecodeString("sţɯ")));
            string generalEq = GeneralSettings[StringDecoder.DecodeString("gŰ")].ToString();
            priv_eq = ReadSelectedValue(StringDecoder.DecodeString("gŰ"));
            // EQ_ButtonStatus packs two flags. Ten is added when the general EQ string is set (its
            // first character is not the marker), and one is added when the per-track EQ is set.
            // For example, only per-track gives 1, and both give 11.
            EQ_ButtonStatus = 0;
            if (generalEq[0].ToString() != StringDecoder.DecodeString("^")) {
                EQ_ButtonStatus += 10;
            }
            if (priv_eq[0].ToString() != StringDecoder.DecodeString("^")) {
                EQ_ButtonStatus++;
            }
            this.Invoke(new Action(EQ_GUI_Enable));
            float bandwidth = 0.6f;
            // Status 0 applies the flat gains without storing them in GainList. Status 1 uses the
            // per-track string. Statuses 10 and 11 use the general string, which takes precedence
            // over a per-track EQ.
            switch (EQ_ButtonStatus) {
            case 0:
                ApplyEqualizerBands(channelHandle, bandwidth, FlatGainList, false);
                break;
            case 1:
                for (int band = 0; band < 19; band++) {
                    // Each of the first 19 characters encodes one band. Its Get10BaseInt value
                    // minus 15 gives the gain in dB, so a value of 15 gives 0 dB and 18 gives +3
                    // dB.
                    GainList[band] = Get10BaseInt(priv_eq[band].ToString()) - 15;
                }
                ApplyEqualizerBands(channelHandle, bandwidth, GainList, true);
                break;
            case 10:
            case 11:
                for (int band = 0; band < 19; band++) {
                    GainList[band] = Get10BaseInt(generalEq[band].ToString()) - 15;
                }
                ApplyEqualizerBands(channelHandle, bandwidth, GainList, true);
                break;
            }
            if (!IsFxShowing) {
                // With the effects panel hidden, stored effect levels are applied directly. Index
                // 0 and 1 also record their levels in ChorusCh and PhaserCh. A level that fails to
                // parse stays 0, so that effect is not applied.
                for (int index = 0; index < FX_settings.Length; index++) {
                    int level;
                    int.TryParse(FX_settings[index][StringDecoder.DecodeString("q")].ToString(), out level);
                    if (index == 0) {
                        ChorusCh = level;
                    } else if (index == 1) {
                        PhaserCh = level;
                    }
                    if (level != 0) {
                        SetFX(index);
                    }
                }
            }
            int flagCount = int.Parse(ReadSelectedValue(StringDecoder.DecodeString("hŬɭͱ")));
            Offset = 0;
            // Offset is zeroed before ParseAndSortValues runs on the UI thread, and the checked
            // flags are then set using the count read just above.
            this.Invoke(new Action<int>(ParseAndSortValues), new object[]{0});
            string checkedFlags = ReadSelectedValue(StringDecoder.DecodeString(""));
            this.Invoke(new Action<string, int>(SetCheckedFlags), new object[]{checkedFlags, flagCount});
            string lyricsSource = ReadSelectedValue(StringDecoder.DecodeString("kť"));
            this.Invoke(new Action<string>(SetLyricsSource), new object[]{lyricsSource});
            // currentSegmentStart -1 marks that no lyric segment has been reached yet in the new
            // track.
            currentSegmentStart = -1L;
            if (LyricsTextBox.Visible) {
                this.Invoke(new Action<string>(LoadLyricsFile), new object[]{lyricsSource});
            }
            isRunning = true;
            if (restoreMode > 0) {
                // A track that was playing is rewound half a second on restore. For example, 12.0
                // s becomes 11.5 s. Restore mode 2 in Mode 1 uses the exact saved time, and other
                // combinations reuse the raw byte position captured at the start.
                double rewind = wasPlaying ? 0.5 : 0d;
                if (Mode == -1 && restoreMode == 1) {
                    position = Bass.BASS_ChannelSeconds2Bytes(channelHandle, seconds - rewind);
                } else if (Mode == 1 && restoreMode == 2) {
                    position = Bass.BASS_ChannelSeconds2Bytes(FallbackChannelHandle, seconds);
                } else if (Mode == 1 && restoreMode == 3) {
                    position = Bass.BASS_ChannelSeconds2Bytes(FallbackChannelHandle, seconds - rewind);
                }
                SeekToPosition(position);
                if (wasPlaying) {
                    StartPlayback();
                }
            }
            // Previously marked items are marked again, because ClearAllCheckboxes cleared the UI
            // at the start.
            for (int i = 0; i < markedItems.Count; i++) {
                this.Invoke(new Action<string, bool>(MarkItem), new object[]{markedItems[i], true});
            }
            GeneralSettings[StringDecoder.DecodeString("")] = lyricsSource;
            ResumeWasapi();
        }

        /// <summary>
        /// Fills the track-info buttons. The gain text switches the gain mode depending on whether
        /// it contains a marker string; in that case the marker is replaced by signPlaceholder,
        /// otherwise a suffix is appended when a second marker is absent. The boss key hides the
        /// extra info controls.
        /// </summary>
        private void ShowTrackInfo(string balanceText, string gainText, string tempoText, string bpmText, string pitchText) {
            SemitoneButton.Text = balanceText;
            if (gainText.IndexOf(StringDecoder.DecodeString("-")) > -1) {
                SetGainMode(StringDecoder.DecodeString("JŻ"));
                gainText = gainText.Replace(StringDecoder.DecodeString("-"), signPlaceholder);
            } else {
                SetGainMode(StringDecoder.DecodeString("GŦɬ͵"));
                if (gainText.IndexOf(StringDecoder.DecodeString("/")) == -1) {
                    gainText += StringDecoder.DecodeString(",ı");
                }
            }
            CentsButton.Text = gainText;
            TempoButton.Text = tempoText;
            // A stored BPM below 30 is replaced by the current Bpm field. For example, a stored 0
            // shows Bpm instead.
            if (int.Parse(bpmText) < 30) {
                bpmText = Bpm.ToString();
            }
            BpmButton.Text = bpmText;
            TrackVolumeButton.Text = pitchText;
            if (IsBossKeyEnabled) {
                extraInfoLabel.Visible = false;
                extraInfoButton.Visible = false;
                extraInfoLabel2.Visible = false;
                extraInfoLabel3.Visible = false;
                return;
            }
            extraInfoLabel.Visible = true;
            extraInfoButton.Visible = true;
            extraInfoLabel2.Visible = true;
            extraInfoLabel3.Visible = true;
        }

        /// <summary>
        /// Builds the channelMatrix used by ApplyChannelMatrix. Row 0 produces the left output and
        /// row 1 the right output, and each row is a list of (input channel index, weight) pairs.
        /// level is a percentage turned into share = level/100 and rest = 1 - share.
        /// </summary>
        private void ApplyChannelMixPreset(int preset, int level, bool attach) {
            // The default matrix is identity (left from input 0, right from input 1), so an
            // unknown preset leaves audio unchanged but is still recorded.
            float[][] matrix = new float[][]{new float[]{0f, 1f}, new float[]{1f, 1f}};
            float share, rest, scale;
            float[] leftMix, rightMix;
            switch (preset) {
            case 1:
                // Preset 1 crossfeeds the two sides. At level 30, left = 0.7·L + 0.3·R and right =
                // 0.7·R + 0.3·L.
                share = level / 100f;
                rest = 1f - share;
                matrix = new float[][]{new float[]{0f, rest, 1f, share}, new float[]{1f, rest, 0f, share}};
                GeneralSettings[StringDecoder.DecodeString("hŭɻ͝ѹ")] = level;
                break;
            case 2:
                matrix = new float[][]{new float[]{1f, 1f}, new float[]{1f, 1f}};
                break;
            case 3:
                matrix = new float[][]{new float[]{0f, 1f}, new float[]{0f, 1f}};
                break;
            case -4:
                share = level / 100f;
                rest = 1f - share;
                // Preset -4 gives both outputs the same mix, scale·L + scale·share·R −
                // scale·rest·R. At level 0, scale is 0.75, so the result is 0.75·L − 0.75·R. At
                // level 100, scale is 0.5, so it is 0.5·L + 0.5·R.
                scale = 0.75f - 0.25f * share;
                leftMix = new float[]{0f, scale, 1f, scale * share, 1f, -1f * scale * rest};
                matrix = new float[][]{leftMix, leftMix};
                GeneralSettings[StringDecoder.DecodeString("hŭɻ͝Ѣ")] = level;
                break;
            case 4:
                share = level / 100f;
                rest = 1f - share;
                // Preset 4 is preset -4 with a fixed 0.5 scale. At level 50 both outputs are
                // 0.5·L.
                leftMix = new float[]{0f, 0.5f, 1f, 0.5f * share, 1f, -0.5f * rest};
                matrix = new float[][]{leftMix, leftMix};
                GeneralSettings[StringDecoder.DecodeString("hŭɻ͝Ѣ")] = level;
                break;
            case 5:
                share = level / 100f;
                rest = 1f - share;
                scale = 0.666f;
                // Preset 5 subtracts a share of the right input from a scaled left input: left =
                // 0.666·L − 0.666·share·R and right = 0.666·L − 0.666·rest·R. Preset 6 mirrors
                // this with the inputs swapped and 0.6 scale.
                leftMix = new float[]{0f, scale, 1f, -scale * share};
                rightMix = new float[]{0f, scale, 1f, -scale * rest};
                matrix = new float[][]{leftMix, rightMix};
                GeneralSettings[StringDecoder.DecodeString("")] = level;
                break;
            case 6:
                share = level / 100f;
                rest = 1f - share;
                scale = 0.6f;
                leftMix = new float[]{1f, scale, 0f, -scale * share};
                rightMix = new float[]{1f, scale, 0f, -scale * rest};
                matrix = new float[][]{leftMix, rightMix};
                GeneralSettings[StringDecoder.DecodeString("")] = level;
                break;
            case 555:
                share = level / 100f;
                rest = 1f - share;
                leftMix = new float[]{0f, 0.5f, 1f, 0.5f * share, 1f, -0.5f * rest};
                // Preset 555 gives the outputs opposite-signed amounts of R around 0.5·L. At level
                // 0, left = 0.5·L − 0.5·R and right = 0.5·L + 0.5·R.
                rightMix = new float[]{0f, 0.5f, 1f, -0.5f * share, 1f, 0.5f * rest};
                matrix = new float[][]{leftMix, rightMix};
                GeneralSettings[StringDecoder.DecodeString("hŭɻ͝Ѣ")] = level;
                break;
            default:
                break;
            }
            channelMatrix = matrix;
            GeneralSettings[StringDecoder.DecodeString("nūɹ")] = preset;
            MixPreset = preset;
            if (attach) {
                AttachMatrixDsp();
            }
        }

        private void AttachMatrixDsp() {
            // The delegate is kept in matrixProc so it stays reachable while BASS calls it.
            // Priority 2 is higher than the 0 used for the gain DSP and the normalising slots.
            matrixProc = new DSPPROC(ApplyChannelMatrix);
            Bass.BASS_ChannelSetDSP(channelHandle, matrixProc, IntPtr.Zero, 2);
        }

        /// <summary>
        /// Works in place on a stereo 32-bit float buffer, so each frame is 8 bytes; for example,
        /// 4096 bytes give 512 frames. Each output sample is the weighted sum of the frame's inputs
        /// taken from channelMatrix, and the pointer then advances two samples.
        /// </summary>
        private unsafe void ApplyChannelMatrix(int handle, int channel, IntPtr buffer, int length, IntPtr user) {
            if (length == 0 || buffer == IntPtr.Zero) {
                return;
            }
            float* data = (float*)buffer.ToPointer();
            for (int frame = 0; frame < length / 8; frame++) {
                float left = 0f;
                float right = 0f;
                bool retry = true;
                while (retry) {
                    try {
                        // Both sums are reset at the start of every attempt, so a frame computed
                        // again after an exception does not keep partial totals.
                        left = 0f;
                        right = 0f;
                        for (int i = 0; i < channelMatrix[0].Length; i += 2) {
                            left += data[(int)channelMatrix[0][i]] * channelMatrix[0][i + 1];
                        }
                        for (int i = 0; i < channelMatrix[1].Length; i += 2) {
                            right += data[(int)channelMatrix[1][i]] * channelMatrix[1][i + 1];
                        }
                        retry = false;
                    } catch (Exception) {
                    }
                }
                data[0] = left;
                data[1] = right;
                data += 2;
            }
        }

        private void AttachStreamProcessor(int handle, int gain) {
            streamProc = new DSPPROC(ApplyGainToBuffer);
            // The gain value travels to ApplyGainToBuffer as the user pointer, and the delegate is
            // kept in streamProc so it stays reachable.
            Bass.BASS_ChannelSetDSP(handle, streamProc, new IntPtr(gain), 0);
        }

        /// <summary>
        /// Attaches a NormalizeBuffer DSP with peak passed as its user value. Slots 0 to 8 keep the
        /// delegate in a field. Any other slot number still attaches the DSP, but no field holds
        /// the delegate.
        /// </summary>
        private void SetDspSlot(int handle, int peak, int slot) {
            DSPPROC proc = new DSPPROC(NormalizeBuffer);
            switch (slot) {
            case 0:
                dspSlot0 = proc;
                break;
            case 1:
                dspSlot1 = proc;
                break;
            case 2:
                dspSlot2 = proc;
                break;
            case 3:
                dspSlot3 = proc;
                break;
            case 4:
                dspSlot4 = proc;
                break;
            case 5:
                dspSlot5 = proc;
                break;
            case 6:
                dspSlot6 = proc;
                break;
            case 7:
                dspSlot7 = proc;
                break;
            case 8:
                dspSlot8 = proc;
                break;
            }
            Bass.BASS_ChannelSetDSP(handle, proc, new IntPtr(peak), 0);
        }

        /// <summary>
        /// Releases the references held for the normalising DSPs. PlayTrack calls this right after
        /// ReleaseStream, once the channels using them are gone.
        /// </summary>
        private void ClearDspSlots() {
            dspSlot0 = null;
            dspSlot1 = null;
            dspSlot2 = null;
            dspSlot3 = null;
            dspSlot4 = null;
            dspSlot5 = null;
            dspSlot6 = null;
            dspSlot7 = null;
            dspSlot8 = null;
        }

        /// <summary>
        /// Content equal to a marker string deletes the file instead of writing it.
        /// DeleteFileSafely is given the bare name because it adds the directory prefix itself.
        /// </summary>
        private void WriteOrDeleteFile(string content, string fileName) {
            string fullPath = StringDecoder.DecodeString("") + fileName;
            if (content == StringDecoder.DecodeString("")) {
                DeleteFileSafely(fileName);
                return;
            }
            WriteFileWithRetry(content, fullPath);
        }

        /// <summary>
        /// Any exception while deleting is swallowed, so a missing or locked file does not
        /// interrupt the caller.
        /// </summary>
        private void DeleteFileSafely(string fileName) {
            try {
                string fullPath = StringDecoder.DecodeString("") + fileName;
                DeleteFileIfExists(fullPath);
            } catch (Exception) {
            }
        }

        /// <summary>
        /// Deletes each file directly inside the directory. Directory.GetFiles without a search
        /// option does not descend into subfolders.
        /// </summary>
        private void ClearTempFiles() {
            string[] files = Directory.GetFiles(StringDecoder.DecodeString(""));
            foreach (string file in files) {
                File.Delete(file);
            }
        }

        /// <summary>
        /// A single BASS_FX peaking-EQ effect holds all 19 bands, addressed by lBand. Each band
        /// gets its centre frequency and the shared bandwidth, and UpdateEQ then sets its gain.
        /// gains must have at least 19 entries. store decides whether GainList is updated.
        /// </summary>
        private void ApplyEqualizerBands(int handle, float bandwidth, int[] gains, bool store) {
            eqFxHandle = Bass.BASS_ChannelSetFX(handle, BASSFXType.BASS_FX_BFX_PEAKEQ, 0);
            BASS_BFX_PEAKEQ eq = new BASS_BFX_PEAKEQ();
            eq.fQ = 0f;
            eq.fBandwidth = bandwidth;
            eq.lChannel = BASSFXChan.BASS_BFX_CHANALL;
            // The 19 centre frequencies match the 19 characters read from an EQ string in
            // PlayTrack, band for band.
            float[] centers = new float[]{32f, 46f, 65f, 92f, 131f, 185f, 262f, 370f, 523f, 740f, 1000f, 1500f, 2000f, 3000f, 4000f, 6000f, 8000f, 12000f, 16000f};
            for (int band = 0; band < centers.Length; band++) {
                eq.lBand = band;
                eq.fCenter = centers[band];
                Bass.BASS_FXSetParameters(eqFxHandle, eq);
                UpdateEQ(band, gains[band], store);
            }
        }

        public void UpdateEQ(int band, int gain, bool store) {
            BASS_BFX_PEAKEQ eq = new BASS_BFX_PEAKEQ();
            eq.lBand = band;
            // The band's current parameters are read first, so its centre and bandwidth survive
            // when only the gain is changed.
            Bass.BASS_FXGetParameters(eqFxHandle, eq);
            eq.fGain = gain;
            Bass.BASS_FXSetParameters(eqFxHandle, eq);
            if (store) {
                GainList[band] = gain;
            }
        }

        private float?[] ReadFxParameters(int fxIndex) {
            float?[] values = new float?[4];
            for (int i = 0; i < 4; i++) {
                // Reads four parameters of the effect and divides each by 100. For example, a
                // stored 250 becomes 2.5.
                values[i] = GetFxIntSetting(fxIndex, i.ToString()) / 100f;
            }
            return values;
        }

        public void SetFX(int index) {
            // The new effect is added before the previous one of the same kind is removed, using
            // priority index+1. The stored parameters are then applied through UpdateFX. Indexes
            // above 3 create an effect that is not recorded in any of the four fields.
            int fxHandle = Bass.BASS_ChannelSetFX(channelHandle, fxTypes[index], index + 1);
            switch (index) {
            case 0:
                RemoveFX(_fxChorus);
                _fxChorus = fxHandle;
                UpdateFX(0, ReadFxParameters(index));
                break;
            case 1:
                RemoveFX(_fxPhaser);
                _fxPhaser = fxHandle;
                UpdateFX(1, ReadFxParameters(index));
                break;
            case 2:
                RemoveFX(_fxReverb);
                _fxReverb = fxHandle;
                UpdateFX(2, ReadFxParameters(index));
                break;
            case 3:
                RemoveFX(_fxComp);
                _fxComp = fxHandle;
                UpdateFX(3, ReadFxParameters(index));
                break;
            }
        }

        public void RemoveFX(int fxHandle) {
            Bass.BASS_ChannelRemoveFX(channelHandle, fxHandle);
        }

        private bool HasActiveEffects() {
            int total = 0;
            for (int i = 0; i < FX_settings.Length; i++) {
                // Sums the absolute effect levels, so negative values also count. For example,
                // levels 0, -5 and 0 total 5, which means active.
                total += Math.Abs((sbyte)FX_settings[i][StringDecoder.DecodeString("q")]);
            }
            return total != 0;
        }

        /// <summary>
        /// Effects count as active when the panel is hidden and the stored levels are nonzero, or
        /// when the panel is shown and activeEffects is non-empty. This choice sets the FX checkbox
        /// colours and picks the highlight or reset call; RefreshFxControls runs in both cases.
        /// </summary>
        private void RefreshCheckBoxColors() {
            bool active = false;
            if (!IsFxShowing && HasActiveEffects()) {
                active = true;
            }
            if (IsFxShowing && activeEffects.Count > 0) {
                active = true;
            }
            if (active) {
                FxCheckBox.BackColor = checkBoxColor;
                FxCheckBox.FlatAppearance.CheckedBackColor = checkBoxColor;
                this.Invoke(new Action(HighlightFxControls));
            } else {
                FxCheckBox.BackColor = bkColor;
                FxCheckBox.FlatAppearance.CheckedBackColor = bkColor;
                this.Invoke(new Action(ResetFxControls));
            }
            this.Invoke(new Action(RefreshFxControls));
        }
    }
}

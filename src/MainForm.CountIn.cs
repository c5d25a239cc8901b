/*
 * Builds and plays a count-in click track before song playback, next to the form's helpers for
 * lyrics, offset, equalizer buttons, recording and spectrum levels. PlayCountIn turns a source
 * clip into a temporary WAV of repeated clicks through TryBuildCountInWav and opens it as a BASS
 * stream in the mixer. It then registers two syncs: one at the offset position calls
 * StartTrackAfterCountIn to start the main channel, and one at the end schedules ReleaseCountIn.
 * The fields countInStream, tempFilePath, the sync delegates and isCountInDone link these steps.
 * ReleaseCountIn resets all of them, and PlayCountIn calls it first so a new count-in never
 * inherits the previous stream or temp file.
 */
using Newtonsoft.Json;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Collections.Generic;
using Un4seen.Bass;
using Un4seen.Bass.AddOn.Fx;
using Un4seen.Bass.AddOn.Mix;
using Un4seen.BassWasapi;
using System.Net.Http;
using ICSharpCode.SharpZipLib.Zip;
using System.Threading.Tasks;
using System.Timers;                  
using System;
using System.IO;
using System.Windows.Forms;
using System.Linq;

namespace PlayNow
{
    public partial class MainForm : Form
    {
        private void OnLyricsCheckChanged(object sender, EventArgs e)
        {
            // The file name is read before the branch because both loading and saving use the same
            // name.
            var fileName = ReadSelectedValue(StringDecoder.DecodeString("kť"));
            if (loadLyricsCheck.Checked)
            {
                // When the box is checked, the lyrics are loaded before the text box is raised and
                // shown, so it never appears with stale text.
                LoadLyricsFile(fileName);
                LyricsTextBox.BringToFront();
                LyricsTextBox.Visible = true;
            }
            else
            {
                // When the box is unchecked, the current text is handed back to WriteOrDeleteFile
                // under the same name before the box is hidden.
                WriteOrDeleteFile(LyricsTextBox.Text, fileName);
                LyricsTextBox.Visible = false;
            }
            AdjustTextColorAndHoverColorOnTheCheckbox(sender, false);
        }
        void LoadLyricsFile(string fileName)
        {
            var path = StringDecoder.DecodeString("") + fileName;
            // A missing file is not an error; the box is filled with a fixed decoded value
            // instead.
            if (!System.IO.File.Exists(path))
            {
                LyricsTextBox.Text = StringDecoder.DecodeString("");
                return;
            }
            LyricsTextBox.Text = System.IO.File.ReadAllText(path);
        }
        void StartHideTimer(object sender, EventArgs e)
        {
            // Starting is skipped while the timer already runs, so repeated events do not restart
            // it.
            if (hideTimer.Enabled)
            {
                return;
            }
            hideTimer.Start();
        }
        void StopHideTimer(object sender, EventArgs e)
        {
            if (hideTimer.Enabled)
            {
                hideTimer.Stop();
            }
            // Resetting the countdown to 10 lets the next run of OnHideTimerTick tick six times
            // (10 down to 4) before it stops.
            hideCountdown = 10;
            LyricsTextBox.Focus();
        }
        void OnPlayButtonClick(object sender, EventArgs e)
        {
            TogglePlayback();
        }
        void TogglePlayback()
        {
            // Batch updates suppress toggling completely, so the button label and the playback
            // state stay unchanged.
            if (!IsBatchUpdating)
            {
                // The playback state is inferred from the button's own label, so the label and the
                // real channel state must be kept in step.
                if (PlayPauseButton.Text == StringDecoder.DecodeString("▷"))
                    {
                        // A position of at least 1 resumes in place; anything lower goes through
                        // RestartTrack instead.
                        if (GetCurrentPosition() >= 1)
                        {
                            if (Mode == 0)
                            {
                                SyncDialogCheck();
                            }
                            StartPlayback();
                        }
                        else
                        {
                            RestartTrack();
                        }
                        // The label switches to the pause symbol only if playback really started,
                        // so a failed start leaves the play label in place.
                        if (IsPlaying())
                        {
                            PlayPauseButton.Text = StringDecoder.DecodeString("❘♛");
                            return;
                        }
                    }
                    else
                    {
                        PausePlayback();
                        PlayPauseButton.Text = StringDecoder.DecodeString("▷");
                        // Pausing also tears down any count-in stream and its temp file, so a
                        // pending offset sync cannot start the track later.
                        ReleaseCountIn();
                    }
            }
        }

        void SyncDialogCheck()
        {
            // The compact box is cleared unless a dialog exists, is visible and is in mode 5.
            if (!(dialogForm != null && dialogForm.mode == 5 && dialogForm.Visible))
            {
                compactCheckBox.Checked = false;
            }
        }
        void OnOffsetResetClick(object sender, EventArgs e)
        {
            DispatchCommand(0);
        }
        void UpdateOffsetDisplay()
        {
            // A negative offset is shown as its absolute value with the check cleared. For
            // example, -120 shows 120 unchecked and 120 shows 120 checked.
            if (autoOffsetValue < 0)
            {
                countInButton.Text = string.Format(StringDecoder.DecodeString("%┄ɷ͓Ḁҏᜇ᱑"), buttonLabel, autoOffsetValue * -1);
                autoOffsetCheck.Checked = false;
            }
            else
            {
                countInButton.Text = string.Format(StringDecoder.DecodeString("%┫ɷ͓Ḁҏᜇ᱑"), buttonLabel, autoOffsetValue);
                autoOffsetCheck.Checked = true;
            }
            offsetTextBox.Text = savedOffset.ToString();
        }
        bool TryBuildCountInWav(string sourcePath, int intervalMs, int repeatCount, int offsetMs, out string outputPath)
        {
            outputPath = null;
            // A non-positive interval, zero repeats or a missing source file gives false before
            // any file is read.
            if (intervalMs <= 0 || repeatCount < 1 || !System.IO.File.Exists(sourcePath))
            {
                return false;
            }

            try
            {
                byte[] data = System.IO.File.ReadAllBytes(sourcePath);
                // The file needs at least 44 bytes, and two 32-bit header words at offsets 0 and 8
                // must equal fixed constants.
                if (data.Length < 44 || System.BitConverter.ToUInt32(data, 0) != 1179011410 || System.BitConverter.ToUInt32(data, 8) != 1163280727)
                {
                    return false;
                }
                short format = 0, channels = 0, bitsPerSample = 0;
                int sampleRate = 0, dataOffset = -1, dataSize = 0, position = 12;
                // Chunks are walked from offset 12. Each chunk has a 4-byte ID and a 32-bit size,
                // and a negative size or one that runs past the end rejects the file.
                while (position + 8 <= data.Length)
                {
                    string chunkId = System.Text.Encoding.ASCII.GetString(data, position, 4);
                    int chunkSize = System.BitConverter.ToInt32(data, position + 4), chunkStart = position + 8;
                    if (chunkSize < 0 || chunkStart + chunkSize > data.Length)
                    {
                        return false;
                    }

                    // The first matching chunk of at least 16 bytes supplies format, channel
                    // count, sample rate and bits per sample at offsets 0, 2, 4 and 14.
                    if (chunkId == StringDecoder.DecodeString("bŮɶ̡") && chunkSize >= 16)
                    {
                        format = System.BitConverter.ToInt16(data, chunkStart);
                        channels = System.BitConverter.ToInt16(data, chunkStart + 2);
                        sampleRate = System.BitConverter.ToInt32(data, chunkStart + 4);
                        bitsPerSample = System.BitConverter.ToInt16(data, chunkStart + 14);
                    }
                    else if (chunkId == StringDecoder.DecodeString("`Ţɶ͠"))
                    {
                        // The second matching chunk supplies the sample bytes. If it appears
                        // again, the later occurrence wins.
                        dataOffset = chunkStart;
                        dataSize = chunkSize;
                    }

                    // Odd-sized chunks are followed by one padding byte, so a size of 7 advances 8
                    // bytes.
                    position = chunkStart + chunkSize + (chunkSize & 1);
                }

                // Only 16-bit format-1 data with whole frames is accepted, because the copy below
                // works in frames of channels * 2 bytes.
                if (format != 1 || channels < 1 || sampleRate <= 0 || bitsPerSample != 16 || dataOffset < 0 || dataSize <= 0 || dataSize % (channels * 2) != 0)
                {
                    return false;
                }

                // A negative offset becomes silent lead-in. For example, 44100 Hz, interval 500, 4
                // repeats, offset -200 and a 4410-frame clip give lead 8820, interval 22050, total
                // 8820 + 66150 + 4410 = 79380, and a pad of 2205 frames.
                int blockAlign = channels * 2, frameCount = dataSize / blockAlign, leadMs = System.Math.Max(0, -offsetMs), leadFrames = (int)System.Math.Round(sampleRate * leadMs / 1000.0), intervalFrames = System.Math.Max(1, (int)System.Math.Round(sampleRate * intervalMs / 1000.0)), totalFrames = leadFrames + intervalFrames * (repeatCount - 1) + frameCount, padFrames = System.Math.Max(1, sampleRate / 20);
                // A positive offset gets no lead-in. The file is stretched so the offset point
                // plus one pad still lies inside it, letting the offset sync fire before the
                // stream ends.
                if (offsetMs > 0)
                {
                    int offsetFrames = (int)System.Math.Round(sampleRate * offsetMs / 1000.0);
                    totalFrames = System.Math.Max(totalFrames, offsetFrames + padFrames);
                }

                // One more pad is always appended. The 79380-frame example becomes 81585 frames.
                totalFrames += padFrames;
                byte[] output = new byte[totalFrames * blockAlign];
                for (int i = 0; i < repeatCount; i++)
                {
                    // Copies overwrite rather than mix, so with an interval shorter than the clip,
                    // each copy cuts off the tail of the previous one. Count is clamped so the
                    // last copy cannot run past the buffer.
                    int start = leadFrames + intervalFrames * i, count = System.Math.Min(frameCount, totalFrames - start);
                    System.Buffer.BlockCopy(data, dataOffset, output, start * blockAlign, count * blockAlign);
                }

                // A GUID name, together with FileMode.CreateNew below, gives each count-in its own
                // temp file. The path is set before writing so the catch block can delete a
                // partial file.
                outputPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), StringDecoder.DecodeString("") + System.Guid.NewGuid().ToString(StringDecoder.DecodeString("O")) + StringDecoder.DecodeString("*Ŵɣͷ"));
                using (var stream = new System.IO.FileStream(outputPath, System.IO.FileMode.CreateNew, System.IO.FileAccess.Write, System.IO.FileShare.Read))
                using (var writer = new System.IO.BinaryWriter(stream, System.Text.Encoding.UTF8))
                {
                    writer.Write(System.Text.Encoding.ASCII.GetBytes(StringDecoder.DecodeString("VŊɄ͇")));
                    // The size field is 36 plus the data length, which covers the 44-byte header
                    // written here minus the first 8 bytes.
                    writer.Write(36 + output.Length);
                    writer.Write(System.Text.Encoding.ASCII.GetBytes(StringDecoder.DecodeString("Słɔ̈́")));
                    writer.Write(System.Text.Encoding.ASCII.GetBytes(StringDecoder.DecodeString("bŮɶ̡")));
                    writer.Write(16);
                    writer.Write((short)1);
                    writer.Write(channels);
                    writer.Write(sampleRate);
                    // The byte rate is sampleRate * blockAlign. For example, 44100 Hz stereo gives
                    // 176400.
                    writer.Write(sampleRate * blockAlign);
                    writer.Write((short)blockAlign);
                    writer.Write((short)16);
                    writer.Write(System.Text.Encoding.ASCII.GetBytes(StringDecoder.DecodeString("`Ţɶ͠")));
                    writer.Write(output.Length);
                    writer.Write(output);
                }

                return true;
            }
            catch
            {
                // Any failure removes the partially written file and reports false with a null
                // path, so callers never see a half-built file.
                if (!string.IsNullOrEmpty(outputPath))
                {
                    try
                    {
                        System.IO.File.Delete(outputPath);
                    }
                    catch
                    {
                    }
                }

                outputPath = null;
                return false;
            }
        }
        void OnCountInOffsetReached(int handle, int channel, int data, IntPtr user)
        {
            // Runs from the mixer-time sync at the offset position and starts the main track in
            // step with the clicks.
            StartTrackAfterCountIn();
        }
        void OnCountInEnd(int handle, int channel, int data, IntPtr user)
        {
            // The release runs on a thread-pool task instead of inside the end-sync callback that
            // reported the stream's end.
            _ = System.Threading.Tasks.Task.Run(ReleaseCountIn);
        }
        void ReleaseCountIn()
        {
            // The field is copied and zeroed before freeing, so a second call finds 0 and does
            // nothing with the stream.
            int stream = countInStream;
            countInStream = 0;
            if (stream != 0)
            {
                try
                {
                    Bass.BASS_StreamFree(stream);
                }
                catch
                {
                }
            }

            string path = tempFilePath;
            tempFilePath = null;
            if (!string.IsNullOrEmpty(path))
            {
                try
                {
                    System.IO.File.Delete(path);
                }
                catch
                {
                }
            }

            // Dropping the delegate references is only done here, after the stream that used them
            // is gone.
            countInOffsetSync = null;
            countInEndSync = null;
            countInOffsetSyncHandle = 0; // Reset the SYNCPROC handles here
            // Clearing the flag re-arms StartTrackAfterCountIn for the next count-in.
            isCountInDone = false;
        }
        void StartTrackAfterCountIn()
        {
            // This guard makes the start happen at most once per count-in, whether it is triggered
            // by the sync or called directly.
            if (isCountInDone)
            {
                return;
            }

            isCountInDone = true;
            isStarted = true;
            if (isWasapiActive)
            {
                isWasapiPlaying = true;
                // Under WASAPI the main channel sits paused in the mixer; clearing its pause flag
                // starts it without restarting the output device.
                BassMix.BASS_Mixer_ChannelFlags(channelHandle, BASSFlag.BASS_DEFAULT, BASSFlag.BASS_MIXER_PAUSE);
                return;
            }

            if (Mode == 1)
            {
                // Align source streams to the same position before starting the mixer
                SeekToPosition(0);
                // Playing from the start and pausing at once readies the channel, so the source
                // streams can be moved to seekPosition before the real play.
                Bass.BASS_ChannelPlay(channelHandle, true);
                Bass.BASS_ChannelPause(channelHandle);
                foreach (int handle in ChannelHandles)
                {
                    Bass.BASS_ChannelSetPosition(handle, seekPosition);
                }

                Bass.BASS_ChannelPlay(channelHandle, false);
            }
            else
            {
                Bass.BASS_ChannelPlay(channelHandle, false);
            }
        }
        bool PlayCountIn(int repeatCount, int intervalMs, int offsetMs)
        {
            ReleaseCountIn();
            string wavPath;
            // The temp WAV is built first; a failure here leaves the state freshly cleared by
            // ReleaseCountIn.
            if (!TryBuildCountInWav(StringDecoder.DecodeString(""), intervalMs, repeatCount, offsetMs, out wavPath))
            {
                return false;
            }

            BASSFlag flags = 0;
            if (isWasapiActive)
            {
                // Under WASAPI the stream must be a float decoding stream, because the mixer pulls
                // it instead of BASS playing it directly.
                flags |= BASSFlag.BASS_STREAM_DECODE | BASSFlag.BASS_SAMPLE_FLOAT;
            }

            int stream = Bass.BASS_StreamCreateFile(wavPath, 0L, 0L, flags);
            if (stream == 0)
            {
                // If BASS cannot open the file, the temp file is deleted here because tempFilePath
                // has not taken it over yet.
                try
                {
                    System.IO.File.Delete(wavPath);
                }
                catch
                {
                }
                return false;
            }

            AddChannelToMixer(stream);
            tempFilePath = wavPath;
            countInStream = stream;
            isCountInDone = false;
            countInOffsetMs = System.Math.Max(0, offsetMs);
            // The delegates are stored in fields so they stay referenced while native BASS holds
            // them, which keeps them from being garbage collected.
            countInEndSync = OnCountInEnd;
            Bass.BASS_ChannelSetSync(stream, BASSSync.BASS_SYNC_END, 0, countInEndSync, System.IntPtr.Zero);
            // The clicks play at 70% of the last seen volume.
            Bass.BASS_ChannelSetAttribute(stream, BASSAttribute.BASS_ATTRIB_VOL, LastSeenVolume * 0.7f);
            if (offsetMs > 0)
            {
                countInOffsetSync = OnCountInOffsetReached;
                // The offset is turned into a byte position in the click stream. The sync is
                // one-shot and mixer-timed, so the track starts as the offset is mixed.
                long syncPosition = Bass.BASS_ChannelSeconds2Bytes(stream, countInOffsetMs / 1000.0);
                countInOffsetSyncHandle = Bass.BASS_ChannelSetSync(stream, BASSSync.BASS_SYNC_POS | BASSSync.BASS_SYNC_MIXTIME | BASSSync.BASS_SYNC_ONETIME, syncPosition, countInOffsetSync, System.IntPtr.Zero);
            }
            else
            {
                // With a zero or negative offset, the track starts at once; the lead-in already
                // built into the WAV places the clicks before it.
                StartTrackAfterCountIn();
            }

            if (isWasapiActive)
            {
                BassMix.BASS_Mixer_ChannelFlags(stream, BASSFlag.BASS_DEFAULT, BASSFlag.BASS_MIXER_PAUSE);
                Bass.BASS_ChannelPlay(mixerHandle, false);
                if (!BassWasapi.BASS_WASAPI_Start())
                {
                    // If the WASAPI output fails to start, the stream and temp file are released
                    // and the count-in reports failure.
                    ReleaseCountIn();
                    return false;
                }

                BassMix.BASS_Mixer_ChannelFlags(stream, BASSFlag.BASS_DEFAULT, BASSFlag.BASS_MIXER_PAUSE);
            }

            if (isWasapiActive)
            {
                BassMix.BASS_Mixer_ChannelFlags(stream, BASSFlag.BASS_DEFAULT, BASSFlag.BASS_MIXER_PAUSE);
            }

            // Playing with restart true starts the clicks from their first frame.
            Bass.BASS_ChannelPlay(stream, true);
            return true;
        }
        bool StartWithDelay(int channel, int delayMs, long position)
        {
            // Sleep blocks the calling thread for the whole delay, so calling this on the UI
            // thread freezes the form.
            System.Threading.Thread.Sleep(delayMs);
            SeekToPosition(0);
            if (isWasapiActive)
            {
                isWasapiPlaying = true;
                BassMix.BASS_Mixer_ChannelFlags(channelHandle, BASSFlag.BASS_DEFAULT, BASSFlag.BASS_MIXER_PAUSE);
                Bass.BASS_ChannelPlay(mixerHandle, true);
                BassWasapi.BASS_WASAPI_Start();
            }

            Bass.BASS_ChannelPlay(channel, true);
            isStarted = true;
            // The channel starts from 0 and is then moved to the requested position. The switch
            // flag is cleared only after that.
            SeekToPosition(position);
            isSwitchingTrack = false;
            return true;
        }
        public int[] fft_Hz(int channel)
        {
            float[] fft = new float[1024];
            List<int> levels = new List<int>();
            // A 2048-point FFT fills 1024 magnitude bins; a negative result means no data, and an
            // empty array is returned.
            int result = Bass.BASS_ChannelGetData(channel, fft, (int)BASSData.BASS_DATA_FFT2048);
            if (result < 0)
            {
                return new int[0];
            }

            int band, level;
            int b0 = 0;
            int bandCount = 19;
            for (band = 0; band < bandCount; ++band)
            {
                float peak = 0;
                // fft_index holds each band's upper bin. b0 carries over from the previous band,
                // so bands are contiguous. Each band covers at least one bin, and the bound is
                // clamped to 1023.
                int b1 = fft_index[band];
                if (b1 > 1023)
                {
                    b1 = 1023;
                }

                if (b1 <= b0)
                {
                    b1 = b0 + 1;
                }

                for (; b0 < b1; b0++)
                {
                    // The index is offset by one, so bin 0 is never read.
                    if (peak < fft[1 + b0])
                    {
                        peak = fft[1 + b0];
                    }
                }

                // The peak is square-rooted, scaled to 0–255 and divided into 16 steps. For
                // example, a peak of 0.01 gives 0.3 * 255 - 4 = 72.5, truncated to 72, then 72 /
                // 17 rounds to 4.
                double scaled = System.Math.Sqrt(peak) * 3;
                level = (int)(scaled * 255 - 4);
                if (level > 255)
                {
                    level = 255;
                }

                if (level < 0)
                {
                    level = 0;
                }

                level = (int)System.Math.Round(level / 17.0);
                levels.Add(level);
            }

            return levels.ToArray();
        }
        public int StartRec(bool startTimer = true)
        {
            // Any earlier recording is stopped and freed first, so repeated calls do not stack
            // recording channels.
            recordTimer.Stop();
            Bass.BASS_RecordFree();
            if (!TryFindSavedDevice())
            {
                // Without a saved device, recording is switched off in the UI, a message is shown
                // and -1 is returned.
                if (recordCheckBox.Checked)
                {
                    recordCheckBox.Checked = false;
                }
                msg(37, StringDecoder.DecodeString("!"));
                return -1;
            }

            Bass.BASS_RecordInit(recordDevice);
            // The callback is held in a field so native code keeps a live delegate.
            _myRecProc = OnRecordProc;
            Bass.BASS_RecordSetDevice(recordDevice);
            // The recording is created paused at 44100 Hz stereo and started by the following
            // ChannelPlay.
            recChannel = Bass.BASS_RecordStart(44100, 2, BASSFlag.BASS_RECORD_PAUSE, _myRecProc, IntPtr.Zero);
            Bass.BASS_ChannelPlay(recChannel, false);
            if (startTimer)
            {
                recordTimer.Start();
            }

            return 1;
        }
        bool CaptureRecordData(int handle, IntPtr buffer, int length, IntPtr user)
        {
            bool result = true;
            if (length > 0 && buffer != IntPtr.Zero)
            {
                // The byte buffer is reused and grows only when a larger block arrives, so it may
                // be longer than the current data.
                if (audioBuffer == null || audioBuffer.Length < length)
                {
                    audioBuffer = new byte[length]; // allocate write buffer
                }
                // copy data from pointer to byte array
                Marshal.Copy(buffer, audioBuffer, 0, length);
                _byteswritten += length;
            }
            return result; // continue recording
        }
        bool OnRecordProc(int handle, IntPtr buffer, int length, IntPtr user)
        {
            bool result = true;
            if (length > 0 && buffer != IntPtr.Zero)
            {
                // This callback only counts bytes; the captured audio itself is not kept.
                _byteswritten += length;
            }
            return result; // continue recording
        }
        void OnHideTimerTick(object sender, EventArgs e)
        {
            hideCountdown--;
            // Once the countdown drops below 5, focus leaves the lyrics box and the timer stops
            // with the countdown at 0. StartHideTimer alone does not reset it, so a restart
            // without StopHideTimer stops on the next tick.
            if (hideCountdown < 5)
            {
                if (LyricsTextBox.Focused)
                {
                    FocusStatusLabel();
                }
                hideTimer.Stop();
                hideCountdown = 0;
            }
        }
        void FocusStatusLabel()
        {
            focusLabel.Focus();
        }
        void OnOffsetTextLeave(object sender, EventArgs e)
        {
            var text = offsetTextBox.Text;
            // Unparsable text becomes 0 because TryParse's result is ignored. The value is then
            // clamped, so 12345 becomes 9999.
            int.TryParse(text, out var value);
            if (value < -9999)
            {
                value = -9999;
            }

            if (value > 9999)
            {
                value = 9999;
            }

            // Three specific inputs are left unsaved and untouched; any other text is rewritten in
            // its clamped form.
            if (text != StringDecoder.DecodeString("") && text != StringDecoder.DecodeString(",") && text != StringDecoder.DecodeString("/ı"))
            {
                offsetTextBox.Text = value.ToString();

                // Mode 1 stores the offset under a different key than the other modes.
                if (Mode == 1)
                {
                    WriteNewValue(StringDecoder.DecodeString(""), value.ToString(), 0);
                }
                else
                {
                    WriteNewValue(StringDecoder.DecodeString("dţɱ"), value.ToString(), 0);
                }
                savedOffset = value;
            }
        }
        void OnEqButtonClick(object sender, EventArgs e)
        {
            // The main button turns on its checkbox and hides the private controls. The private
            // button only turns on its own checkbox. Each does so only if the box was unchecked.
            if (sender.Equals(eqButton) && !bossEqCheck.Checked)
            {
                bossEqCheck.Checked = true;
                privateEqCheck.Visible = false;
                privateEqButton.Visible = false;
                BossEQButton(true, false);
            }
            else if (sender.Equals(privateEqButton) && !privateEqCheck.Checked)
            {
                privateEqCheck.Checked = true;
                PrivateEQButton(true, false);
            }
            FocusStatusLabel();
            priv_eq = ReadSelectedValue(StringDecoder.DecodeString("gŰ"));
            // A new equalizer form is created on every click, titled after whichever button sent
            // the event.
            eqForm = new FormEQ();
            eqForm.Master = this;
            if (sender.Equals(eqButton))
            {
                eqForm.Text = StringDecoder.DecodeString("ヘㆺɇ͐");
            }
            else
            {
                eqForm.Text = StringDecoder.DecodeString("倏匦ɇ͐");
            }
            eqForm.Focus();
            eqForm.Show();
        }
        public void EQ_GUI_Disable()
        {
            eqButton.Visible = false;
            bossEqCheck.Visible = false;
            privateEqButton.Visible = false;
            privateEqCheck.Visible = false;
        }
        public void btn_showAutoOffset_Visible()
        {
            autoOffsetButton.Visible = true;
        }
        public void EQ_GUI_Enable()
        {
            // The tens digit sets the main box and the ones digit sets the private box. When the
            // main box is on, the private controls are hidden. Any other value leaves the controls
            // as they are.
            switch (EQ_ButtonStatus)
            {
                case 0:
                    bossEqCheck.Checked = false;
                    privateEqCheck.Checked = false;
                    privateEqCheck.Visible = true;
                    privateEqButton.Visible = true;
                    bossEqCheck.Visible = true;
                    eqButton.Visible = true;
                    break;
                case 1:
                    bossEqCheck.Checked = false;
                    privateEqCheck.Checked = true;
                    privateEqCheck.Visible = true;
                    privateEqButton.Visible = true;
                    bossEqCheck.Visible = true;
                    eqButton.Visible = true;
                    break;
                case 10:
                    bossEqCheck.Checked = true;
                    privateEqCheck.Checked = false;
                    privateEqCheck.Visible = false;
                    privateEqButton.Visible = false;
                    bossEqCheck.Visible = true;
                    eqButton.Visible = true;
                    break;
                case 11:
                    bossEqCheck.Checked = true;
                    privateEqCheck.Checked = true;
                    privateEqCheck.Visible = false;
                    privateEqButton.Visible = false;
                    bossEqCheck.Visible = true;
                    eqButton.Visible = true;
                    break;
            }
            // An active recording hides every equalizer control, whatever the status was.
            if (recordCheckBox.Checked)
            {
                EQ_GUI_Disable();
            }
        }
        static string GenerateRandomKey(int length)
        {
            using (var rng = RandomNumberGenerator.Create())
            {
                var format = StringDecoder.DecodeString("Y");
                // Half the length in random bytes is formatted with the decoded format string. For
                // odd lengths, one more value from 0 to 15 is appended in the same format.
                byte[] bytes = new byte[length / 2];
                rng.GetBytes(bytes);
                string result = string.Concat(bytes.Select(b => b.ToString(format)).ToArray());
                if (length % 2 == 0)
                {
                    return result;
                }
                byte[] extra = new byte[1];
                rng.GetBytes(extra);
                return result + (extra[0] % 16).ToString(format);
            }
        }
    }
}

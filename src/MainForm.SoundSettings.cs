/*
 * Drives the main form's sound controls: channel mix preset and level, master volume, pitch, tempo
 * and BPM, track volume, pan, channel level mode, recording-driven EQ, and shutdown with saving.
 * Button captions act as shared state. Text-changed handlers split a caption at the full-width
 * colon, update fields such as MixLevel or LastSeenVolume, store the value in GeneralSettings and
 * push it to the BASS channel through channelHandle. Refresh methods go the other way and rebuild
 * captions and bar widths from GeneralSettings. On closing, the form stops audio, closes child
 * windows, flushes pending changes and calls SaveProject, which fills a template with serialized
 * settings and writes it with retries.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Un4seen.Bass;

namespace PlayNow
{
	public partial class MainForm : Form
	{
		/// <summary>
		/// Rebuilds the mode caption and level bar from MixPreset. Only presets 1, 4, 5 and 6 carry
		/// a stored level and show the bar; every other preset hides it. MixPreset must be within
		/// 0..6, or the name lookup throws.
		/// </summary>
		private void RefreshMixDisplay()
		{
			string[] modeNames = new string[]
			{
				StringDecoder.DecodeString("IĤȮ̢ѓ")
				,StringDecoder.DecodeString("{įɹ")
				,StringDecoder.DecodeString("(Ĥɏ̢Ь")
				,StringDecoder.DecodeString("(Ĥɑ̢Ь")
				,StringDecoder.DecodeString("(ĤɎ̢Ь")
				,StringDecoder.DecodeString("]Ĥɏ̢љ")
				,StringDecoder.DecodeString("]Ĥɑ̢љ")
			};
			ModeButton.Text = modeNames[MixPreset];
			string levelText = null;
			switch (MixPreset)
			{
				case 1:
				{
					levelText = GeneralSettings[StringDecoder.DecodeString("hŭɻ͝ѹ")].ToString();
					MixLevelButton.Text = StringDecoder.DecodeString("") + levelText;
					// For preset 1 the caption depends on the stored level: 50 selects the first
					// text and 51 selects the second.
					if (int.Parse(levelText) <= 50)
					{
						ModeButton.Text = StringDecoder.DecodeString("");
					}
					else
					{
						ModeButton.Text = StringDecoder.DecodeString("");
					}
					break;
				}
				case 4:
				{
					levelText = GeneralSettings[StringDecoder.DecodeString("hŭɻ͝Ѣ")].ToString();
					MixLevelButton.Text = StringDecoder.DecodeString("") + levelText;
					break;
				}
				case 5:
				{
					levelText = GeneralSettings[StringDecoder.DecodeString("dƂͯҝ")].ToString();
					MixLevelButton.Text = StringDecoder.DecodeString("Mŭɴﰛ") + levelText;
					break;
				}
				case 6:
				{
					levelText = GeneralSettings[StringDecoder.DecodeString("kŬɡͽҵ")].ToString();
					MixLevelButton.Text = StringDecoder.DecodeString("Mŭɴﰛ") + levelText;
					break;
				}
				default:
				{
					MixLevelBarPanel.Visible = false;
					break;
				}
			}

			if (levelText != null)
			{
				// The fill is the level's percentage of the track width. For example, level 30 on
				// a 200-pixel track gives 60 pixels, which ClampIndex then bounds by the track
				// width.
				float levelFraction = (float.Parse(levelText) / 100f);
				float fillWidth = levelFraction * MixLevelBarLabel.Width;
				MixLevelBarFill.Width = ClampIndex((int)fillWidth, MixLevelBarLabel.Width);
				MixLevelBarPanel.Visible = true;
			}
		}

		private void OnModeButtonClick(object sender, EventArgs e)
		{
			CycleMode(0);
		}

		/// <summary>
		/// Finds the current mode by searching ModeButton.Text for each name in order, so the first
		/// contained name wins. A delta of 0 advances and wraps around. A nonzero delta moves by
		/// minus delta and is clamped to 0..last without wrapping. If the index would not change,
		/// the method returns before touching settings or audio.
		/// </summary>
		private void CycleMode(int delta)
		{
			string[] modeNames = new string[]
			{
				StringDecoder.DecodeString("IĤȮ̢ѓ")
				,StringDecoder.DecodeString("{įɹ")
				,StringDecoder.DecodeString("(Ĥɏ̢Ь")
				,StringDecoder.DecodeString("(Ĥɑ̢Ь")
				,StringDecoder.DecodeString("(ĤɎ̢Ь")
				,StringDecoder.DecodeString("]Ĥɏ̢љ")
				,StringDecoder.DecodeString("]Ĥɑ̢љ")
			};
			int lastIndex = modeNames.Length - 1;
			for (int j = 0; j < modeNames.Length; j++)
			{
				if (ModeButton.Text.IndexOf(modeNames[j]) > -1)
				{
					int newIndex;
					if (delta != 0)
					{
						// Delta -1 moves to j+1 and delta 1 moves to j-1. For example, j=6 with
						// delta -1 gives 7, which is clamped to 6; that equals j, so the method
						// returns.
						newIndex = j + delta * -1;
						if (newIndex > lastIndex)
						{
							newIndex = lastIndex;
						}
					}
					else
					{
						// On the click path the last index, 6, wraps to 0.
						newIndex = j + 1;
						if (newIndex > lastIndex)
						{
							newIndex = 0;
						}
					}
					if (newIndex < 0)
					{
						newIndex = 0;
					}
					if (newIndex == j)
					{
						return;
					}
					ModeButton.Text = modeNames[newIndex];
					GeneralSettings[StringDecoder.DecodeString("nūɹ")] = newIndex;
					MixPreset = newIndex;
					break;
				}
			}

			// Presets without a stored level pass -1 to ApplyChannelMixPreset.
			MixLevel = -1;
			if (MixPreset == 1)
			{
				MixLevel = GetIntSetting(StringDecoder.DecodeString("hŭɻ͝ѹ"));
			}
			else if (MixPreset == 4)
			{
				MixLevel = GetIntSetting(StringDecoder.DecodeString("hŭɻ͝Ѣ"));
			}
			else if (MixPreset == 5)
			{
				MixLevel = GetIntSetting(StringDecoder.DecodeString(""));
			}
			else if (MixPreset == 6)
			{
				MixLevel = GetIntSetting(StringDecoder.DecodeString(""));
			}

			// This runs even when no mode name matched the caption, which reapplies the current
			// MixPreset.
			ApplyChannelMixPreset(MixPreset, MixLevel, false);

			RefreshMixDisplay();
		}

		private void OnMixLevelStepClick(object sender, EventArgs e)
		{
			StepMixLevel();
		}

		/// <summary>
		/// Rounds the level after the colon up to the next multiple of ten and wraps 100 to 0: 37
		/// becomes 40, 40 becomes 50, 95 becomes 100, and 100 becomes 0. Setting the caption raises
		/// OnMixLevelButtonTextChanged, which applies the value. The caption must contain the
		/// colon, or parts[1] throws.
		/// </summary>
		private void StepMixLevel()
		{
			string[] parts = MixLevelButton.Text.Split(new char[] { '：' });
			int level = int.Parse(parts[1]);
			int nextLevel = 0;
			if (level != 100)
			{
				nextLevel = level + 10 - level % 10;
			}
			MixLevelButton.Text = string.Format(StringDecoder.DecodeString(""), new object[] { parts[0], nextLevel });
		}

		/// <summary>
		/// Captions without a colon are ignored. Otherwise the parsed level becomes MixLevel and is
		/// applied to the current preset.
		/// </summary>
		private void OnMixLevelButtonTextChanged(object sender, EventArgs e)
		{
			string[] parts = MixLevelButton.Text.Split(new char[] { '：' });
			if (parts.Length < 2)
			{
				return;
			}
			MixLevel = int.Parse(parts[1]);
			ApplyChannelMixPreset(MixPreset, MixLevel, false);
			RefreshMixDisplay();
		}

		/// <summary>
		/// Converts the percentage to a 0..1 fraction in LastSeenVolume. The percentage is stored
		/// and redrawn only when the fraction changed. The redraw sets VolumeButton.Text again,
		/// which re-enters this handler; that second pass finds no change and stops.
		/// </summary>
		private void OnVolumeButtonTextChanged(object sender, EventArgs e)
		{
			if (!clickEnabled)
			{
				return;
			}

			string[] parts = VolumeButton.Text.Split(new char[] { '：' });

			if (parts.Length < 2)
			{
				return;
			}
			float volume = float.Parse(parts[1]) / 100f;
			if (LastSeenVolume != volume)
			{
				LastSeenVolume = volume;
				GeneralSettings[StringDecoder.DecodeString("uŭɭ")] = int.Parse(parts[1]);
				RefreshVolumeDisplay();
			}
		}

		private void RefreshVolumeDisplay()
		{
			string volumeText = GeneralSettings[StringDecoder.DecodeString("uŭɭ")].ToString();
			VolumeButton.Text = StringDecoder.DecodeString("RŬɮﰛ") + volumeText;
			// For example, a volume of 75 on a 120-pixel track gives 90 pixels.
			float fillWidth = float.Parse(volumeText) / 100f * VolumeTrackLabel.Width;
			VolumeFillLabel.Width = ClampIndex((int)fillWidth, VolumeTrackLabel.Width);
		}

		/// <summary>
		/// Shared handler for five effect buttons. The sender's position picks both its bypass
		/// checkbox and its apply method. If that checkbox is checked, it is cleared and nothing is
		/// applied here. The handler does nothing unless isRunning is set.
		/// </summary>
		private void OnEffectButtonTextChanged(object sender, EventArgs e)
		{
			if (!isRunning)
			{
				return;
			}
			Button[] effectButtons = new Button[]
			{
				SemitoneButton
				,CentsButton
				,TempoButton
				,BpmButton
				,TrackVolumeButton
			};
			CheckBox[] bypassChecks = new CheckBox[]
			{
				SemitoneBypassCheck
				,CentsBypassCheck
				,TempoBypassCheck
				,TempoBypassCheck
				,TrackVolumeBypassCheck
			};
			// The sender must be one of the listed buttons; otherwise the index is -1 and the
			// array access throws.
			int index = Array.IndexOf<Button>(effectButtons, (Button)sender);
			if (bypassChecks[index].Checked)
			{
				bypassChecks[index].Checked = false;
				return;
			}
			switch (index)
			{
				case 0:
				case 1:
				{
					ApplyPitch();
					break;
				}
				case 2:
				{
					ApplyTempoSetting();
					break;
				}
				case 3:
				{
					ApplyBpmSetting();
					break;
				}
				case 4:
				{
					ApplyTrackVolume();
					break;
				}
			}
		}

		/// <summary>
		/// Combines semitones and cents into one semitone value for BASS_ATTRIB_TEMPO_PITCH. For
		/// example, 2 semitones and 50 cents give 2.5. Unparsable text yields 0 through TryParse.
		/// </summary>
		private void ApplyPitch()
		{
			float semitones;
			float.TryParse(SemitoneButton.Text, out semitones);
			string gainText = CentsButton.Text;
			string centsText = gainText;
			float cents;
			if (IsAltCentsNotation)
			{
				// In the alternate notation, signPlaceholder is turned into a minus sign before
				// parsing, and that converted text is the value saved.
				centsText = gainText.Replace(signPlaceholder, StringDecoder.DecodeString("-"));
				cents = ParseSignedValue(centsText);
			}
			else
			{
				float.TryParse(CentsButton.Text, out cents);
			}
			if (SemitoneBypassCheck.Checked)
			{
				semitones = 0f;
			}
			if (CentsBypassCheck.Checked)
			{
				cents = 0f;
			}
			semitones += cents / 100f;
			Bass.BASS_ChannelSetAttribute(channelHandle, BASSAttribute.BASS_ATTRIB_TEMPO_PITCH, semitones);
			WriteNewValue(StringDecoder.DecodeString("gŦɬ͵"), centsText, 0);
			// When IsBossKeyEnabled is set, the semitone text is not written.
			if (IsBossKeyEnabled)
			{
				return;
			}
			WriteNewValue(StringDecoder.DecodeString("hŧɸ"), SemitoneButton.Text, 0);
		}

		/// <summary>
		/// A tempo of 100 while OptionsPanel is visible means the BPM field sets the speed.
		/// Otherwise the BPM caption is reset to Bpm and the tempo field is applied.
		/// </summary>
		private void ApplyTempoSetting()
		{
			float tempo;
			float.TryParse(TempoButton.Text, out tempo);
			if (tempo == 100f)
			{
				if (OptionsPanel.Visible)
				{
					float bpm = 0f;
					float.TryParse(BpmButton.Text, out bpm);
					ApplyTargetBpm(bpm);
					return;
				}
			}

			BpmButton.Text = Bpm.ToString();
			ApplyTempo(tempo);
		}

		private void ApplyBpmSetting()
		{
			float bpm;
			float.TryParse(BpmButton.Text, out bpm);
			// If the BPM field equals the track's Bpm, the tempo field governs. Otherwise the
			// tempo caption is reset and the speed is derived from the target BPM.
			if (bpm == Bpm)
			{
				float tempo;
				float.TryParse(TempoButton.Text, out tempo);
				ApplyTempo(tempo);
			}
			else
			{
				TempoButton.Text = StringDecoder.DecodeString("2Ĳȱ");
				ApplyTargetBpm(bpm);
			}
		}

		/// <summary>
		/// Tempo is a percentage of normal speed, while BASS_ATTRIB_TEMPO takes a percentage
		/// change, so 120 becomes +20 and 80 becomes -20. Values below 5 are ignored.
		/// </summary>
		private void ApplyTempo(float tempo)
		{
			if (tempo < 5f)
			{
				return;
			}

			Bass.BASS_ChannelSetAttribute(channelHandle, BASSAttribute.BASS_ATTRIB_TEMPO, tempo - 100f);
			// A locked tempo is rounded and kept in GeneralSettings instead of going through
			// WriteNewValue.
			if (tempoLocked)
			{
				lockedTempo = tempo;
				GeneralSettings[StringDecoder.DecodeString("")] = (int)Math.Round(lockedTempo);
			}
			else
			{
				WriteNewValue(StringDecoder.DecodeString("wųɝͱ"), tempo.ToString(), 0);
			}
			WriteNewValue(StringDecoder.DecodeString("wųɝ͵"), BpmButton.Text, 0);
		}

		private void ApplyTargetBpm(float bpm)
		{
			if (bpm < 30f)
			{
				return;
			}
			// For example, Bpm 120 with a target of 150 gives 150/120*100-100 = 25, which is 25
			// percent faster. Targets below 30 are ignored.
			float tempoChange = bpm / Bpm * 100f - 100f;
			Bass.BASS_ChannelSetAttribute(channelHandle, BASSAttribute.BASS_ATTRIB_TEMPO, tempoChange);
			WriteNewValue(StringDecoder.DecodeString("wųɝ͵"), bpm.ToString(), 0);
			WriteNewValue(StringDecoder.DecodeString("wųɝͱ"), TempoButton.Text, 0);
		}

		/// <summary>
		/// Values of 19 or less are rejected, and so is unparsable text, which parses to 0. Mode 1
		/// writes under a different key. Only TrackVolumePercent changes here; ApplyBaseVolume
		/// applies it to the channel later.
		/// </summary>
		private void ApplyTrackVolume()
		{
			int trackVolume;
			int.TryParse(TrackVolumeButton.Text, out trackVolume);
			if (trackVolume <= 19)
			{
				return;
			}
			if (Mode == 1)
			{
				WriteNewValue(StringDecoder.DecodeString(""), trackVolume.ToString(), 0);
			}
			else
			{
				WriteNewValue(StringDecoder.DecodeString("uŭɭ"), trackVolume.ToString(), 0);
			}
			TrackVolumePercent = trackVolume;
		}

		/// <summary>
		/// Maps pan from -100..100 to BASS's -1..1 range, so -40 becomes -0.4. The value is also
		/// stored in GeneralSettings.
		/// </summary>
		private void ApplyPan(int pan)
		{
			float panLevel = pan / 100f;
			Bass.BASS_ChannelSetAttribute(channelHandle, BASSAttribute.BASS_ATTRIB_PAN, panLevel);
			GeneralSettings[StringDecoder.DecodeString("sţɯ")] = pan;
		}

		/// <summary>
		/// Halves the master volume and scales it by the track percentage. For example, master 0.8
		/// and track 150 give 0.4*1.5 = 0.6. The result is capped at 1. The applied inputs are
		/// recorded in CurrentVolume and AppliedTrackVolumePercent.
		/// </summary>
		private void ApplyBaseVolume()
		{
			float level = LastSeenVolume / 2f * (TrackVolumePercent / 100f);
			if (level > 1f)
			{
				level = 1f;
			}
			BaseVolume = level;
			SetChannelVolume(BaseVolume, 0);

			CurrentVolume = LastSeenVolume;
			AppliedTrackVolumePercent = TrackVolumePercent;
		}

		/// <summary>
		/// Compares floats exactly, so this is true only when the channel still holds exactly the
		/// value last set as BaseVolume.
		/// </summary>
		private bool IsAtBaseVolume()
		{
			float volume = 0f;
			Bass.BASS_ChannelGetAttribute(channelHandle, BASSAttribute.BASS_ATTRIB_VOL, ref volume);
			return volume == BaseVolume;
		}

		private void OnCycleChannelClick(object sender, EventArgs e)
		{
			// Steps through modes 0..3 and wraps from 3 back to 0.
			SetChannelMode((channelModeIndex + 1) % 4);
		}

		/// <summary>
		/// If the caption contains the marker, the comma-separated labels after the '/' replace
		/// channelModeLabels first, so a caption can supply custom labels. MaxLevel comes from the
		/// table: mode 0 gives 0, 1 gives 32767, 2 gives 20000, and 3 gives 10000.
		/// </summary>
		private void SetChannelMode(int mode)
		{
			string buttonText = ChannelModeButton.Text;
			if (buttonText.IndexOf(StringDecoder.DecodeString(".")) > -1)
			{
				string[] labels = buttonText.Split(new char[] { '/' })[1].Split(new char[] { ',' });
				for (int i = 0; i < labels.Length; i++)
				{
					channelModeLabels[i] = labels[i];
				}
			}
			ChannelModeButton.Text = channelModePrefix + channelModeLabels[mode];
			float[] levels = new float[] { 0f, 32767f, 20000f, 10000f };
			MaxLevel = levels[mode];
			channelModeIndex = mode;
			GeneralSettings[StringDecoder.DecodeString("")] = mode;
		}

		private void OnRecordCheckChanged(object sender, EventArgs e)
		{
			ToggleRecording();
			AdjustTextColorAndHoverColorOnTheCheckbox(sender, false);
		}

		/// <summary>
		/// When checked, this closes the EQ window, disables the EQ controls and starts recording.
		/// When unchecked, it stops the timer, frees the recording device and restores all 19 EQ
		/// bands from the selected source.
		/// </summary>
		private void ToggleRecording()
		{
			if (!clickEnabled)
			{
				return;
			}

			if (recordCheckBox.Checked)
			{
				if (eqForm != null && eqForm.Visible)
				{
					eqForm.Close();
				}
				EQ_GUI_Disable();
				SetSliderValue(StringDecoder.DecodeString("jŪɬͤѧ"), 0);
				RecordingIndicator.Visible = true;
				StartRec(true);
				return;
			}

			recordTimer.Stop();
			Bass.BASS_RecordFree();
			SetSliderValue(StringDecoder.DecodeString("jŪɬͤѧ"), 0);
			RecordingIndicator.Visible = false;

			// EQ_ButtonStatus above 9 restores gains from the general EQ string, 1 restores them
			// from priv_eq, and 0 flattens every band. Other values leave the gains the recording
			// set. Each character's Get10BaseInt value minus 15 becomes the gain, so a character
			// worth 15 gives 0.
			string generalEq = GeneralSettings[StringDecoder.DecodeString("gŰ")].ToString();
			if (EQ_ButtonStatus > 9)
			{
				for (int i = 0; i < 19; i++)
				{
					GainList[i] = Get10BaseInt(generalEq[i].ToString()) - 15;
					UpdateEQ(i, GainList[i], true);
				}
			}
			else if (EQ_ButtonStatus == 1)
			{
				for (int j = 0; j < 19; j++)
				{
					GainList[j] = Get10BaseInt(priv_eq[j].ToString()) - 15;
					UpdateEQ(j, GainList[j], true);
				}
			}
			else if (EQ_ButtonStatus == 0)
			{
				for (int k = 0; k < 19; k++)
				{
					UpdateEQ(k, 0, true);
				}
			}

			if (eqForm != null && eqForm.Visible)
			{
				eqForm.Close();
			}
			EQ_GUI_Enable();
		}

		/// <summary>
		/// Each tick reads FFT band values from the recording channel. An empty result stops the
		/// timer, unchecks recording and shows message 37. Otherwise each band's gain is
		/// round(value × -paramValues[0]) + paramValues[1]; for example, 4, 2 and 3 give -8+3 = -5.
		/// At least 19 values are needed.
		/// </summary>
		private void OnRecordTimerTick(object sender, EventArgs e)
		{
			int[] source_Hz = fft_Hz(recChannel);
			if (source_Hz.Length < 1)
			{
				recordTimer.Stop();
				recordCheckBox.Checked = false;
				msg(37, StringDecoder.DecodeString("!"));
			}
			else
			{
				int band = 0;
				while (band < 19)
				{
					int gain = (int)Math.Round(source_Hz[band] * (double)(-1f * paramValues[0]));
					gain += (int)paramValues[1];
					UpdateEQ(band, gain, true);
					band++;
				}
			}
		}

		private void OnSkipBackClick(object sender, EventArgs e)
		{
			SetSliderValue(StringDecoder.DecodeString("cŢɫͯ"), 0);
		}

		private void OnSkipForwardClick(object sender, EventArgs e)
		{
			SetSliderValue(StringDecoder.DecodeString("wťɷͫѮ"), 0);
		}

		private void OnPlaylistCellClick(object sender, DataGridViewCellEventArgs e)
		{
		}

		/// <summary>
		/// The first character picks the side, and the number starts at index 2. With centerOffset
		/// 100, left 40 gives pan -40 and a thumb offset of 60, while right 40 gives 140. Any other
		/// first character keeps the pan centered at 0.
		/// </summary>
		private void OnPanButtonTextChanged(object sender, EventArgs e)
		{
			int pan = 0;
			int centerOffset = (SliderTrackLabel.Width - SliderThumbLabel.Width) / 2;
			string panText = PanButton.Text;
			if (panText.Length < 1)
			{
				return;
			}
			int thumbOffset = centerOffset;
			if (panText[0].ToString() == StringDecoder.DecodeString("M"))
			{
				int percent = int.Parse(panText.Substring(2));
				pan = percent * -1;
				thumbOffset = (int)(centerOffset / 100f * (100 - percent));
			}
			else
			{
				if (panText[0].ToString() == StringDecoder.DecodeString("S"))
				{
					int percent = int.Parse(panText.Substring(2));
					pan = percent;
					thumbOffset = centerOffset + (int)(centerOffset / 100f * percent);
				}
			}
			SliderThumbLabel.Left = this.ComputeSliderThumbLeft(thumbOffset);
			this.ApplyPan(pan);
			GeneralSettings[StringDecoder.DecodeString("sţɯ")] = pan;
		}

		/// <summary>
		/// Replacing the caption re-runs OnPanButtonTextChanged, which reparses it and reapplies
		/// the pan.
		/// </summary>
		private void OnPanButtonMouseUp(object sender, MouseEventArgs e)
		{
			this.PanButton.Text = StringDecoder.DecodeString("B");
			FocusStatusLabel();
		}

		/// <summary>
		/// Checking recordCheckBox runs ToggleRecording through its handler before the new EQ
		/// window is created. Master links the window back to this form.
		/// </summary>
		private void OnOpenEqualizerClick(object sender, EventArgs e)
		{
			FocusStatusLabel();
			this.recordCheckBox.Checked = true;
			autoOffsetButton.Visible = false;
			this.eqForm = new FormEQ();
			this.eqForm.Master = this;
			this.eqForm.Text = StringDecoder.DecodeString("ガㆷɇ͐");
			this.eqForm.Focus();
			this.eqForm.Show();
		}

		/// <summary>
		/// The autosave timer stops first, so no timed save runs during shutdown, and audio and
		/// recording are released before saving. exitRequested skips closing child windows and
		/// saving entirely. Pending changes are flushed only when the file size differs from the
		/// last save, and their failures are swallowed so SaveProject still runs.
		/// </summary>
		private void OnMainFormClosing(object sender, FormClosingEventArgs e)
		{
			autoSaveTimer.Enabled = false;
			if (RepeatCheck.Checked)
			{
				RepeatCheck.Checked = false;
			}
			ShutdownPlayer();
			StopPlayback();
			Bass.BASS_RecordFree();

			if (exitRequested)
			{
				return;
			}
			if (eqForm != null && eqForm.Visible)
			{
				eqForm.Close();
			}
			if (EffectsForm != null && EffectsForm.Visible)
			{
				EffectsForm.Close();
			}
			if (dialogForm != null && dialogForm.Visible)
			{
				dialogForm.Close();
			}
			if (autoSaveEnabled)
			{
				if (new FileInfo(currentFilePath).Length != lastSavedSize)
				{
					try
					{
						FlushPendingChanges();
					}
					catch (Exception)
					{
					}
				}
			}
			SaveProject();
			if (privateMode)
			{
				ClearTempFiles();
			}
		}

		/// <summary>
		/// Autosave is paused while writing and then restored to autoSaveEnabled. Lyrics are saved
		/// only when exactly one row is selected. lastSavedSize lets closing detect later changes
		/// in size.
		/// </summary>
		private void SaveProject()
		{
			autoSaveTimer.Enabled = false;
			if (loadLyricsCheck.Checked)
			{
				if (playlistGrid.SelectedRows.Count == 1)
				{
					string selectedId = ReadSelectedValue(StringDecoder.DecodeString("kť"));
					WriteOrDeleteFile(LyricsTextBox.Text, selectedId);
				}
			}
			SaveAllSettings();
			lastSavedSize = new FileInfo(currentFilePath).Length;
			autoSaveTimer.Enabled = autoSaveEnabled;
		}

		private void OnMainFormClosed(object sender, FormClosedEventArgs e)
		{
		}

		private void SaveUserConfig(string content = "")
		{
			bool flag = content == StringDecoder.DecodeString("");
			if (flag)
			{
				content = JsonConvert.SerializeObject(userConfig, Newtonsoft.Json.Formatting.None);
			}
			// Content is always encrypted before it is written, whether it was passed in or
			// serialized from userConfig.
			content = EncryptString(content, false, StringDecoder.DecodeString(""));
			WriteFileWithRetry(content, StringDecoder.DecodeString(""));
		}

		/// <summary>
		/// Each settings object is serialized compactly and substituted for its placeholder in the
		/// template. PlaylistTable is copied so a column can be removed without touching the live
		/// table. Private mode replaces the playlist JSON with a fixed value.
		/// </summary>
		private void SaveAllSettings()
		{
			string template = StringDecoder.DecodeString("");
			string generalJson = JsonConvert.SerializeObject(GeneralSettings, Newtonsoft.Json.Formatting.None);
			string eqJson = JsonConvert.SerializeObject(EQTable, Newtonsoft.Json.Formatting.None);
			string listsJson = JsonConvert.SerializeObject(SavedLists, Newtonsoft.Json.Formatting.None);
			string fxJson = JsonConvert.SerializeObject(FX_settings, Newtonsoft.Json.Formatting.None);
			string vstJson = JsonConvert.SerializeObject(VST_settings, Newtonsoft.Json.Formatting.None);
			DataTable playlistCopy = PlaylistTable.Copy();
			playlistCopy.Columns.Remove(StringDecoder.DecodeString(""));
			string playlistJson = JsonConvert.SerializeObject(playlistCopy, Newtonsoft.Json.Formatting.None);
			if (privateMode)
			{
				playlistJson = StringDecoder.DecodeString("YŜ");
			}
			string content = template.Replace(StringDecoder.DecodeString("Bņ"), (generalJson)).Replace(StringDecoder.DecodeString("CŇɐ"), (eqJson)).Replace(StringDecoder.DecodeString("Bř"), fxJson).Replace(StringDecoder.DecodeString("Dŕɑ͕"), (vstJson)).Replace(StringDecoder.DecodeString("BŇ"), (listsJson)).Replace(StringDecoder.DecodeString("Bŕ"), playlistJson);
			WriteFileWithRetry(content, currentFilePath);
		}

		/// <summary>
		/// Overwrites the file and retries up to 31 times, 100 ms apart. After that, message 36
		/// asks the user: Yes resets the counter for another round, and any other answer gives up
		/// without writing.
		/// </summary>
		private void WriteFileWithRetry(string content, string filePath)
		{
			int i = 0;
			while (true)
			{
				try
				{
					StreamWriter streamWriter = new StreamWriter(filePath, false, Encoding.GetEncoding(StringDecoder.DecodeString("PŐɅ̯й")));
					try
					{
						streamWriter.Write(content);
					}
					finally
					{
						if (streamWriter != null)
						{
							((IDisposable)streamWriter).Dispose();
						}
					}
					return;
				}
				catch (Exception)
				{
					Thread.Sleep(100);
				}
				i++;
				if (i <= 30)
				{
					continue;
				}
				if (msg(36, filePath) != DialogResult.Yes)
				{
					return;
				}
				i = 0;
			}
		}

		private void OnListModeButtonClick(object sender, EventArgs e)
		{
			SetCyclicItemText(ListModeButton, playModeNames, 0, true, playModePrefix);
		}

		private void OnListModeTextChanged(object sender, EventArgs e)
		{
			if (!clickEnabled)
			{
				return;
			}
			// Strips the prefix and looks up the caption in playModeNames; an unknown caption
			// gives -1. It then flags a refresh and stores the result.
			playMode = Array.IndexOf(playModeNames, ListModeButton.Text.Replace(playModePrefix, StringDecoder.DecodeString("")));
			NeedsRefresh = true;
			GeneralSettings[StringDecoder.DecodeString("jŶɧͧѳ")] = playMode;
		}

		/// <summary>
		/// Builds a new array on each call holding the 18 toolbar buttons in a fixed order.
		/// </summary>
		private Button[] GetToolbarButtons()
		{
			return new Button[]
			{
				ToolButton1
				,ToolButton2
				,ToolButton3
				,ToolButton4
				,ToolButton5
				,ToolButton6
				,ToolButton7
				,ToolButton8
				,ToolButton9
				,ToolButton10
				,ToolButton11
				,ToolButton12
				,ToolButton13
				,ToolButton14
				,ToolButton15
				,ToolButton16
				,ToolButton17
				,ToolButton18
			};
		}
	}
}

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
		private void RefreshVolumeDisplay()
		{
			string[] array = new string[]
			{
				StringDecoder.DecodeString("IĤȮ̢ѓ")
				,StringDecoder.DecodeString("{įɹ")
				,StringDecoder.DecodeString("(Ĥɏ̢Ь")
				,StringDecoder.DecodeString("(Ĥɑ̢Ь")
				,StringDecoder.DecodeString("(ĤɎ̢Ь")
				,StringDecoder.DecodeString("]Ĥɏ̢љ")
				,StringDecoder.DecodeString("]Ĥɑ̢љ")
			};
			ModeButton.Text = array[ActiveTabIndex];
			string text = null;
			switch (ActiveTabIndex)
			{
				case 1:
				{
					text = GeneralSettings[StringDecoder.DecodeString("hŭɻ͝ѹ")].ToString();
					TempoButton.Text = StringDecoder.DecodeString("") + text;
					if (int.Parse(text) <= 50)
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
					text = GeneralSettings[StringDecoder.DecodeString("hŭɻ͝Ѣ")].ToString();
					TempoButton.Text = StringDecoder.DecodeString("") + text;
					break;
				}
				case 5:
				{
					text = GeneralSettings[StringDecoder.DecodeString("dƂͯҝ")].ToString();
					TempoButton.Text = StringDecoder.DecodeString("Mŭɴﰛ") + text;
					break;
				}
				case 6:
				{
					text = GeneralSettings[StringDecoder.DecodeString("kŬɡͽҵ")].ToString();
					TempoButton.Text = StringDecoder.DecodeString("Mŭɴﰛ") + text;
					break;
				}
				default:
				{
					TempoBarPanel.Visible = false;
					break;
				}
			}

			if (text != null)
			{
				float num = (float.Parse(text) / 100f);
				Label label = TempoBarLabel;
				float num2 = num * label.Width;
				TempoBarFill.Width = ClampIndex((int)num2, TempoBarLabel.Width);
				TempoBarPanel.Visible = true;
			}
		}

		private void OnModeButtonClick2(object xa, EventArgs xb)
		{
			CycleMode(0);
		}

		private void CycleMode(int xa)
		{
			string[] tempvc = new string[]
			{
				StringDecoder.DecodeString("IĤȮ̢ѓ")
				,StringDecoder.DecodeString("{įɹ")
				,StringDecoder.DecodeString("(Ĥɏ̢Ь")
				,StringDecoder.DecodeString("(Ĥɑ̢Ь")
				,StringDecoder.DecodeString("(ĤɎ̢Ь")
				,StringDecoder.DecodeString("]Ĥɏ̢љ")
				,StringDecoder.DecodeString("]Ĥɑ̢љ")
			};
			int num = tempvc.Length - 1;
			for (int j = 0; j < tempvc.Length; j++)
			{
				int num2 = ModeButton.Text.IndexOf(tempvc[j]);
				if (num2 > -1)
				{
					int num3;
					if (xa != 0)
					{
						num3 = j + xa * -1;
						if (num3 > num)
						{
							num3 = num;
						}
					}
					else
					{
						num3 = j + 1;
						if (num3 > num)
						{
							num3 = 0;
						}
					}
					if (num3 < 0)
					{
						num3 = 0;
					}
					if (num3 == j)
					{
						return;
					}
					ModeButton.Text = tempvc[num3];
					GeneralSettings[StringDecoder.DecodeString("nūɹ")] = num3;
					ActiveTabIndex = num3;
					break;
				}
			}

			ModeValue = -1;
			if (ActiveTabIndex == 1)
			{
				ModeValue = GetIntSetting(StringDecoder.DecodeString("hŭɻ͝ѹ"));
			}
			else if (ActiveTabIndex == 4)
			{
				ModeValue = GetIntSetting(StringDecoder.DecodeString("hŭɻ͝Ѣ"));
			}
			else if (ActiveTabIndex == 5)
			{
				ModeValue = GetIntSetting(StringDecoder.DecodeString(""));
			}
			else if (ActiveTabIndex == 6)
			{
				ModeValue = GetIntSetting(StringDecoder.DecodeString(""));
			}

			ApplyEqualizerPreset(ActiveTabIndex, ModeValue, false);

			RefreshVolumeDisplay();
		}

		private void OnFormatLabelClick(object xa, EventArgs xb)
		{
			FormatTimeLabel();
		}

		private void FormatTimeLabel()
		{
			string[] array = TempoButton.Text.Split(new char[] { '：' });
			int num = int.Parse(array[1]);
			int num2 = 0;
			if (num != 100)
			{
				int num3 = num + 10;
				int num4 = num % 10;
				num2 = num3 - num4;
			}
			Button button = TempoButton;
			string v7 = StringDecoder.DecodeString("");
			object[] array2 = new object[] { array[0], num2 };
			button.Text = string.Format(v7, array2);
		}

		private void OnLoadSettingChanged(object xa, EventArgs xb)
		{
			string[] array = TempoButton.Text.Split(new char[] { '：' });
			int num = array.Length;
			int v2 = 2;
			if (num < v2)
			{
				return;
			}
			ModeValue = int.Parse(array[1]);
			ApplyEqualizerPreset(ActiveTabIndex, ModeValue, false);
			RefreshVolumeDisplay();
		}

		private void OnGainChanged(object xa, EventArgs xb)
		{
			if (!clickEnabled)
			{
				return;
			}

			string[] array = VolumeButton.Text.Split(new char[] { '：' });

			if (array.Length < 2)
			{
				return;
			}
			float num3 = float.Parse(array[1]) / 100f;
			if (LastSeenVolume != num3)
			{
				LastSeenVolume = num3;
				JToken jp = this.GeneralSettings;
				string wf = StringDecoder.DecodeString("uŭɭ");
				jp[wf] = int.Parse(array[1]);
				RefreshGainDisplay();
			}
		}

		private void RefreshGainDisplay()
		{
			string num2 = GeneralSettings[StringDecoder.DecodeString("uŭɭ")].ToString();
			VolumeButton.Text = StringDecoder.DecodeString("RŬɮﰛ") + num2;
			float num3 = float.Parse(num2) / 100f * VolumeTrackLabel.Width;
			VolumeFillLabel.Width = ClampIndex((int)num3, VolumeTrackLabel.Width);
		}

		private void OnEffectButtonClick(object xa, EventArgs xb)
		{
			if (!isRunning)
			{
				return;
			}
			Button[] array = new Button[]
			{
				BalanceButton
				,GainButton
				,TempoButton2
				,BpmButton
				,PitchButton
			};
			CheckBox[] array2 = new CheckBox[]
			{
				FxToggleOne
				,FxToggleTwo
				,ExtraOptionsCheckBox
				,ExtraOptionsCheckBox
				,FxToggleFour
			};
			int num = Array.IndexOf<Button>(array, (Button)xa);
			bool flag2 = array2[num].Checked;
			if (flag2)
			{
				array2[num].Checked = false;
				return;
			}
			switch (num)
			{
				case 0:
				case 1:
				{
					ApplyChannelVolume();
					break;
				}
				case 2:
				{
					ApplyTempoSetting();
					break;
				}
				case 3:
				{
					ApplyPitchReset();
					break;
				}
				case 4:
				{
					ApplyRepeatCount();
					break;
				}
			}
		}

		private void ApplyChannelVolume()
		{
			float arg_11_0;
			float.TryParse(BalanceButton.Text, out arg_11_0);
			string text = GainButton.Text;
			string value = text;
			float value2;
			if (IsRepeatEnabled2)
			{
				value = text.Replace(signPlaceholder, StringDecoder.DecodeString("-"));
				value2 = ParseSignedValue(value);
			}
			else
			{
				float.TryParse(GainButton.Text, out value2);
			}
			bool flag3 = FxToggleOne.Checked;
			if (flag3)
			{
				arg_11_0 = 0f;
			}
			bool flag4 = FxToggleTwo.Checked;
			if (flag4)
			{
				value2 = 0f;
			}
			arg_11_0 += value2 / 100f;
			Bass.BASS_ChannelSetAttribute(channelHandle, BASSAttribute.BASS_ATTRIB_TEMPO_PITCH, arg_11_0);
			WriteNewValue(StringDecoder.DecodeString("gŦɬ͵"), value, 0);
			bool flag5 = IsPaused2;
			if (flag5)
			{
				return;
			}
			string configKey = StringDecoder.DecodeString("hŧɸ");
			string text2 = BalanceButton.Text;
			int num = 0;
			WriteNewValue(configKey, text2, num);
		}

		private void ApplyTempoSetting()
		{
			float num;
			float.TryParse(TempoButton2.Text, out num);
			float value2 = num;
			float num2 = 100f;
			if (value2 == num2)
			{
				GroupBox value3 = OptionsPanel;
				bool visible = value3.Visible;
				if (visible)
				{
					float num3 = 0f;
					float.TryParse(BpmButton.Text, out num3);
					ApplyRateOffset(num3);
					return;
				}
			}

			BpmButton.Text = Bpm.ToString();
			ApplyPitchOffset(num);
		}

		private void ApplyPitchReset()
		{
			float num;
			float.TryParse(BpmButton.Text, out num);
			float value = num;
			float num2 = Bpm;
			if (value == num2)
			{
				float num3;
				float.TryParse(TempoButton2.Text, out num3);
				ApplyPitchOffset(num3);
			}
			else
			{
				TempoButton2.Text = StringDecoder.DecodeString("2Ĳȱ");
				ApplyRateOffset(num);
			}
		}

		private void ApplyPitchOffset(float x)
		{
			float num = x;
			float num2 = 5f;
			if (num < num2)
			{
				return;
			}

			Bass.BASS_ChannelSetAttribute(channelHandle, BASSAttribute.BASS_ATTRIB_TEMPO, x - 100f);
			bool flag2 = tempoLocked;
			if (flag2)
			{
				lockedTempo = x;
				JToken jToken = GeneralSettings;
				string b = "";
				int num3 = (int)Math.Round(lockedTempo);
				jToken[StringDecoder.DecodeString(b)] = num3;
			}
			else
			{
				WriteNewValue(StringDecoder.DecodeString("wųɝͱ"), x.ToString(), 0);
			}
			WriteNewValue(StringDecoder.DecodeString("wųɝ͵"), BpmButton.Text, 0);
		}

		private void ApplyRateOffset(float x)
		{
			float num = x;
			float num2 = 30f;
			if (num < num2)
			{
				return;
			}
			float num3 = x / Bpm * 100f - 100f;
			Bass.BASS_ChannelSetAttribute(channelHandle, BASSAttribute.BASS_ATTRIB_TEMPO, num3);
			WriteNewValue(StringDecoder.DecodeString("wųɝ͵"), x.ToString(), 0);
			WriteNewValue(StringDecoder.DecodeString("wųɝͱ"), TempoButton2.Text, 0);
		}

		private void ApplyRepeatCount()
		{
			int num;
			int.TryParse(PitchButton.Text, out num);
			int num2 = num;
			int v7 = 19;
			if (num2 <= v7)
			{
				return;
			}
			if (Mode == 1)
			{
				WriteNewValue(StringDecoder.DecodeString(""), num.ToString(), 0);
			}
			else
			{
				WriteNewValue(StringDecoder.DecodeString("uŭɭ"), num.ToString(), 0);
			}
			LastLoopIndex = num;
		}

		private void ApplyVolumeSetting(int xa)
		{
			float num = xa / 100f;
			Bass.BASS_ChannelSetAttribute(channelHandle, BASSAttribute.BASS_ATTRIB_PAN, num);
			GeneralSettings[StringDecoder.DecodeString("sţɯ")] = xa;
		}

		private void ComputeFadeLevel()
		{
			float num = LastSeenVolume / 2f * (LastLoopIndex / 100f);
			float num2 = num;
			float value = 1f;
			if (num2 > value)
			{
				num = 1f;
			}
			BaseVolume = num;
			SetChannelVolume(BaseVolume, 0);

			CurrentVolume = LastSeenVolume;
			CurrentLoopIndex = LastLoopIndex;
		}

		private bool IsAtFadeLevel()
		{
			float num = 0f;
			Bass.BASS_ChannelGetAttribute(channelHandle, BASSAttribute.BASS_ATTRIB_VOL, ref num);
			return num == BaseVolume;
		}

		private void OnCycleChannelClick(object sender, EventArgs e)
		{
			SetChannelMode((channelModeIndex + 1) % 4);
		}

		private void SetChannelMode(int xa)
		{
			string text = ChannelModeButton.Text;
			if (text.IndexOf(StringDecoder.DecodeString(".")) > -1)
			{
				string[] array = text.Split(new char[] { '/' })[1].Split(new char[] { ',' });
				for (int i = 0; i < array.Length; i++)
				{
					channelModeLabels[i] = array[i];
				}
			}
			ChannelModeButton.Text = channelModePrefix + channelModeLabels[xa];
			float[] levels = new float[] { 0f, 32767f, 20000f, 10000f };
			MaxLevel = levels[xa];
			channelModeIndex = xa;
			GeneralSettings[StringDecoder.DecodeString("")] = xa;
		}

		private void OnRecordToggleClick(object sender, EventArgs e)
		{
			ToggleRecording();
			AdjustTextColorAndHoverColorOnTheCheckbox(sender, false);
		}

		private void ToggleRecording()
		{
			bool flag = clickEnabled;
			if (!flag)
			{
				return;
			}

			bool flag2 = negativeCheckBox.Checked;
			if (flag2)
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

			string text = GeneralSettings[StringDecoder.DecodeString("gŰ")].ToString();
			if (EQ_ButtonStatus > 9)
			{
				for (int i = 0; i < 19; i++)
				{
					GainList[i] = Get10BaseInt(text[i].ToString()) - 15;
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

		private void OnAutoEqualizeClick(object sender, EventArgs e)
		{
			int[] source_Hz = fft_Hz(recChannel);
			int num = source_Hz.Length;
			int num2 = 1;
			if (num < num2)
			{
				recordTimer.Stop();
				negativeCheckBox.Checked = false;
				msg(37, StringDecoder.DecodeString("!"));
			}
			else
			{
				int num3 = 0;
				while (num3 < 19)
				{
					int num4 = (int)Math.Round(source_Hz[num3] * (double)(-1f * paramValues[0]));
					num4 += (int)paramValues[1];
					UpdateEQ(num3, num4, true);
					num3++;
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

		private void OnSeekBarChanged(object sender, EventArgs e)
		{
			int num = 0;
			int num2 = (SliderTrackLabel.Width - SliderThumbLabel.Width) / 2;
			string text = ActionButton.Text;
			int width = text.Length;
			int num3 = 1;
			if (width < num3)
			{
				return;
			}
			int num4 = num2;
			char c = text[0];
			bool flag = c.ToString() == StringDecoder.DecodeString("M");
			if (flag)
			{
				int num5 = int.Parse(text.Substring(2));
				num = num5 * -1;
				int num6 = (int)(num2 / 100f * (100 - num5));
				num4 = num6;
			}
			else
			{
				c = text[0];
				bool flag2 = c.ToString() == StringDecoder.DecodeString("S");
				if (flag2)
				{
					int num7 = int.Parse(text.Substring(2));
					num = num7;
					num4 = num2 + (int)(num2 / 100f * num7);
				}
			}
			SliderThumbLabel.Left = this.ComputeSliderThumbLeft(num4);
			this.ApplyVolumeSetting(num);
			GeneralSettings[StringDecoder.DecodeString("sţɯ")] = num;
		}

		private void OnSeekBarMouseUp(object sender, MouseEventArgs e)
		{
			this.ActionButton.Text = StringDecoder.DecodeString("B");
			FocusStatusLabel();
		}

		private void OnOpenEqualizerClick(object sender, EventArgs e)
		{
			FocusStatusLabel();
			this.negativeCheckBox.Checked = true;
			autoOffsetButton.Visible = false;
			this.eqForm = new FormEQ();
			this.eqForm.Master = this;
			this.eqForm.Text = StringDecoder.DecodeString("ガㆷɇ͐");
			this.eqForm.Focus();
			this.eqForm.Show();
		}

		private void OnMainFormClosing(object sender, FormClosingEventArgs e)
		{
			autoSaveTimer.Enabled = false;
			bool flag = RepeatCheck.Checked;
			if (flag)
			{
				RepeatCheck.Checked = false;
			}
			ShutdownPlayer();
			StopPlayback();
			Bass.BASS_RecordFree();

			bool flag2 = exitRequested;
			if (flag2)
			{
				return;
			}
			FormEQ value3 = eqForm;
			if (value3 != null && eqForm.Visible)
			{
				eqForm.Close();
			}
			FormFX value5 = EffectsForm;
			if (value5 != null && EffectsForm.Visible)
			{
				EffectsForm.Close();
			}
			Form_Dialog value7 = dialogForm;
			if (value7 != null && dialogForm.Visible)
			{
				dialogForm.Close();
			}
			bool flag3 = settingsDirty;
			if (flag3)
			{
				long length = new FileInfo(currentFilePath).Length;
				long num = lastSavedSize;
				if (length != num)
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
			UpdatePlaylistSelection();
			bool flag5 = privateMode;
			if (flag5)
			{
				ClearTempFiles();
			}
		}

		private void UpdatePlaylistSelection()
		{
			autoSaveTimer.Enabled = false;
			bool @checked = loadLyricsCheck.Checked;
			if (@checked)
			{
				int num = playlistGrid.SelectedRows.Count;
				int num2 = 1;
				if (num == num2)
				{
					string text = ReadSelectedValue(StringDecoder.DecodeString("kť"));
					TryOpenFile(LyricsTextBox.Text, text);
				}
			}
			SaveAllSettings();
			lastSavedSize = new FileInfo(currentFilePath).Length;
			autoSaveTimer.Enabled = settingsDirty;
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
			content = EncryptString(content, false, StringDecoder.DecodeString(""));
			WriteFileWithRetry(content, StringDecoder.DecodeString(""));
		}

		private void SaveAllSettings()
		{
			string template = StringDecoder.DecodeString("");
			string text = JsonConvert.SerializeObject(GeneralSettings, Newtonsoft.Json.Formatting.None);
			string text2 = JsonConvert.SerializeObject(EQTable, Newtonsoft.Json.Formatting.None);
			string text3 = JsonConvert.SerializeObject(SavedLists, Newtonsoft.Json.Formatting.None);
			string text4 = JsonConvert.SerializeObject(FX_settings, Newtonsoft.Json.Formatting.None);
			string text5 = JsonConvert.SerializeObject(VST_settings, Newtonsoft.Json.Formatting.None);
			DataTable dataTable = PlaylistTable.Copy();
			dataTable.Columns.Remove(StringDecoder.DecodeString(""));
			string text6 = JsonConvert.SerializeObject(dataTable, Newtonsoft.Json.Formatting.None);
			bool flag = privateMode;
			if (flag)
			{
				text6 = StringDecoder.DecodeString("YŜ");
			}
			string text7 = template.Replace(StringDecoder.DecodeString("Bņ"), (text)).Replace(StringDecoder.DecodeString("CŇɐ"), (text2));
			string find = "Bř";
			string text1a = text7.Replace(StringDecoder.DecodeString(find), text4).Replace(StringDecoder.DecodeString("Dŕɑ͕"), (text5)).Replace(StringDecoder.DecodeString("BŇ"), (text3)).Replace(StringDecoder.DecodeString("Bŕ"), text6);
			WriteFileWithRetry(text1a, currentFilePath);
		}

		private void WriteFileWithRetry(string name, string filePath)
		{
			int i = 0;
			while (true)
			{
				try
				{
					StreamWriter streamWriter = new StreamWriter(filePath, false, Encoding.GetEncoding(StringDecoder.DecodeString("PŐɅ̯й")));
					try
					{
						streamWriter.Write(name);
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
				DialogResult dialogResult = msg(36, filePath);
				if (dialogResult != DialogResult.Yes)
				{
					return;
				}
				i = 0;
			}
		}

		private void OnSearchButtonClick(object sender, EventArgs e)
		{
			SetCyclicItemText(ListModeButton, cz, 0, true, es);
		}

		private void OnSelectionIndexChanged(object sender, EventArgs e)
		{
			bool flag = clickEnabled;
			if (!flag)
			{
				return;
			}
			playMode = Array.IndexOf(cz, ListModeButton.Text.Replace(es, StringDecoder.DecodeString("")));
			NeedsRefresh = true;
			GeneralSettings[StringDecoder.DecodeString("jŶɧͧѳ")] = playMode;
		}

		private Button[] GetToolbarButtons()
		{
			Button[] result = new Button[]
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
			return result;
		}
	}
}

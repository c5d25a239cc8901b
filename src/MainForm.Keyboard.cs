/*
 * Routes the main form's KeyDown events to player actions by matching the full key-and-modifier
 * combination in e.KeyData. A first switch handles a few Control shortcuts whatever state the form
 * is in. If PlaylistPanel is hidden, the handler stops there. Otherwise a second, much larger
 * switch maps plain, Shift, Control and Shift+Control keys to playback, toggle, numeric-step and
 * focus actions. Most numeric edits are skipped while IsTextBoxFocused reports focus, so typing in
 * a text box does not also change those values.
 */
using System.Windows.Forms;


namespace PlayNow
{
	public partial class MainForm : Form
	{
		/// <summary>
		/// Because e.KeyData includes modifier bits, Keys.F and Keys.F | Keys.Control are different
		/// cases. A key with a modifier never matches the plain-key case.
		/// </summary>
		private void HandleKeyDown(object sender, KeyEventArgs e)
		{
			// These shortcuts run even when the playlist panel is hidden. After they run, control
			// still falls through to the visibility check and the second switch.
			switch (e.KeyData)
			{
				case Keys.Escape:
					FocusStatusLabel();
					break;
				case Keys.F | Keys.Control:
					searchBox.Focus();
					break;
				case Keys.I | Keys.Control:
					ShowKeysInfo();
					break;
				case Keys.O | Keys.Control:
					ImportFilesFromDialog();
					break;
				case Keys.T | Keys.Control:
					ResizeLayout();
					break;
			}
			// Every key in the second switch, including the media keys, does nothing while the
			// playlist panel is hidden.
			if (!PlaylistPanel.Visible)
			{
				return;
			}
			// Ctrl+F, Ctrl+I, Ctrl+O and Ctrl+T have no case here, so after the first switch they
			// reach the default branch.
			switch (e.KeyData)
			{
				// e.Handled is set whether or not playback toggles, so Space is marked handled
				// even when a text box has focus.
				case Keys.Space:
					if (!IsTextBoxFocused(false))
					{
						TogglePlayback();
					}
					e.Handled = true;
					break;
				// PageUp and PageDown call DispatchCommand with -1 and 1, the same as the
				// previous-track and next-track media keys. F5 passes 0.
				case Keys.PageUp:
					DispatchCommand(-1);
					break;
				case Keys.PageDown:
					DispatchCommand(1);
					break;
				case Keys.Delete:
					DeleteSelectedSongs(true);
					break;
				case Keys.D0:
					// This runs only when Mode equals 1 and IsTextBoxFocused(true) is false. The
					// other guarded keys pass false to IsTextBoxFocused instead.
					if (Mode == 1 && !IsTextBoxFocused(true))
					{
						UpdateSlotPanelsVisibility(true);
					}
					break;
				// Digits 1 to 9 map to channel check box indexes 0 to 8. For example, D5 toggles
				// index 4.
				case Keys.D1:
					ToggleChannelCheckBox(0);
					break;
				case Keys.D2:
					ToggleChannelCheckBox(1);
					break;
				case Keys.D3:
					ToggleChannelCheckBox(2);
					break;
				case Keys.D4:
					ToggleChannelCheckBox(3);
					break;
				case Keys.D5:
					ToggleChannelCheckBox(4);
					break;
				case Keys.D6:
					ToggleChannelCheckBox(5);
					break;
				case Keys.D7:
					ToggleChannelCheckBox(6);
					break;
				case Keys.D8:
					ToggleChannelCheckBox(7);
					break;
				case Keys.D9:
					ToggleChannelCheckBox(8);
					break;
				// Letters map to check box indexes in alphabetical order, from A as 0 to Z as 25.
				// For example, M toggles index 12.
				case Keys.A:
					ToggleCheckBox(0);
					break;
				case Keys.B:
					ToggleCheckBox(1);
					break;
				case Keys.C:
					ToggleCheckBox(2);
					break;
				case Keys.D:
					ToggleCheckBox(3);
					break;
				case Keys.E:
					ToggleCheckBox(4);
					break;
				case Keys.F:
					ToggleCheckBox(5);
					break;
				case Keys.G:
					ToggleCheckBox(6);
					break;
				case Keys.H:
					ToggleCheckBox(7);
					break;
				case Keys.I:
					ToggleCheckBox(8);
					break;
				case Keys.J:
					ToggleCheckBox(9);
					break;
				case Keys.K:
					ToggleCheckBox(10);
					break;
				case Keys.L:
					ToggleCheckBox(11);
					break;
				case Keys.M:
					ToggleCheckBox(12);
					break;
				case Keys.N:
					ToggleCheckBox(13);
					break;
				case Keys.O:
					ToggleCheckBox(14);
					break;
				case Keys.P:
					ToggleCheckBox(15);
					break;
				case Keys.Q:
					ToggleCheckBox(16);
					break;
				case Keys.R:
					ToggleCheckBox(17);
					break;
				case Keys.S:
					ToggleCheckBox(18);
					break;
				case Keys.T:
					ToggleCheckBox(19);
					break;
				case Keys.U:
					ToggleCheckBox(20);
					break;
				case Keys.V:
					ToggleCheckBox(21);
					break;
				case Keys.W:
					ToggleCheckBox(22);
					break;
				case Keys.X:
					ToggleCheckBox(23);
					break;
				case Keys.Y:
					ToggleCheckBox(24);
					break;
				case Keys.Z:
					ToggleCheckBox(25);
					break;
				case Keys.F1:
					autoOffsetCheck.Checked = !autoOffsetCheck.Checked;
					break;
				case Keys.F2:
					ApplyTapTempo();
					TapTempoButton.Focus();
					break;
				case Keys.F3:
					// Nothing happens unless the check box is visible. PrivateEQButton is called
					// after the flip, so it receives the new checked state.
					if (privateEqCheck.Visible)
					{
						privateEqCheck.Checked = !privateEqCheck.Checked;
						PrivateEQButton(privateEqCheck.Checked, false);
					}
					break;
				case Keys.F4:
					loadLyricsCheck.Checked = !loadLyricsCheck.Checked;
					break;
				case Keys.F5:
					DispatchCommand(0);
					break;
				case Keys.F6:
					JumpToMarker(-1);
					break;
				case Keys.F7:
					JumpToMarker(0);
					break;
				case Keys.F8:
					JumpToMarker(1);
					break;
				case Keys.F9:
					CycleMode(0);
					break;
				case Keys.F10:
					ToggleMenuBar();
					// F10 is marked handled along with toggling the menu bar. Space and F10 are
					// the only keys that set e.Handled.
					e.Handled = true;
					break;
				case Keys.F11:
					ShowEffectsForm();
					break;
				case Keys.F12:
					AddLoopPointNear(true, 0L);
					break;
				case Keys.MediaNextTrack:
					DispatchCommand(1);
					break;
				case Keys.MediaPreviousTrack:
					DispatchCommand(-1);
					break;
				// MediaStop and MediaPlayPause both call TogglePlayback, so neither one acts as a
				// dedicated stop.
				case Keys.MediaStop:
					TogglePlayback();
					break;
				case Keys.MediaPlayPause:
					TogglePlayback();
					break;
				case Keys.Oemcomma:
					if (!IsTextBoxFocused(false))
					{
						// Plain key steps by the given amount and Shift by its negative, within
						// fixed bounds: semitones -24 to 36 by 1, tempo 5 to 400 by 5, track volume 20 to
						// 200 by 5, BPM 30 to 300 by 1.
						ApplyNumericText(SemitoneButton, 1, -24, 36, true, StringDecoder.DecodeString(""));
					}
					break;
				case Keys.OemPeriod:
					if (!IsTextBoxFocused(false))
					{
						StepCents(CentsButton, 10);
					}
					break;
				case Keys.Oemplus:
					if (!IsTextBoxFocused(false))
					{
						StepCentsCoarse(1);
					}
					break;
				case Keys.OemQuestion:
					if (!IsTextBoxFocused(false))
					{
						ApplyNumericText(TempoButton, 5, 5, 400, false, StringDecoder.DecodeString(""));
					}
					break;
				case Keys.OemBackslash:
					// The Bpm > 29 guard keeps this step off until Bpm reaches 30, the step's own
					// lower bound.
					if (!IsTextBoxFocused(false) && Bpm > 29)
					{
						ApplyNumericText(BpmButton, 1, 30, 300, false, StringDecoder.DecodeString(""));
					}
					break;
				case Keys.OemCloseBrackets:
					if (!IsTextBoxFocused(false))
					{
						ApplyNumericText(TrackVolumeButton, 5, 20, 200, false, StringDecoder.DecodeString(""));
					}
					break;
				// Shift+F1 passes a step of 0 with bounds 1 to 7 and uses buttonLabel rather than
				// a decoded string. It runs only while autoOffsetCheck is checked.
				case Keys.F1 | Keys.Shift:
					if (autoOffsetCheck.Checked)
					{
						ApplyNumericText(countInButton, 0, 1, 7, false, buttonLabel);
					}
					break;
				case Keys.F2 | Keys.Shift:
					if (autoOffsetCheck.Checked)
					{
						offsetTextBox.Focus();
					}
					break;
				case Keys.F3 | Keys.Shift:
					// This mirrors F3 for the boss EQ: the check box is flipped first, then
					// BossEQButton receives the new state.
					if (bossEqCheck.Visible)
					{
						bossEqCheck.Checked = !bossEqCheck.Checked;
						BossEQButton(bossEqCheck.Checked, false);
					}
					break;
				case Keys.F9 | Keys.Shift:
					if (MixLevelStepLabel.Visible)
					{
						StepMixLevel();
					}
					break;
				case Keys.F11 | Keys.Shift:
					CloseEffectsForm();
					break;
				case Keys.F12 | Keys.Shift:
					ClearLoopMarkers();
					break;
				// Shift with the plus key calls StepCentsCoarse(-1), the negative of the plain
				// key's step of 1.
				case Keys.Oemplus | Keys.Shift:
					if (!IsTextBoxFocused(false))
					{
						StepCentsCoarse(-1);
					}
					break;
				case Keys.Oemcomma | Keys.Shift:
					if (!IsTextBoxFocused(false))
					{
						ApplyNumericText(SemitoneButton, -1, -24, 36, true, StringDecoder.DecodeString(""));
					}
					break;
				// Shift with the period key steps cents by -10, the negative of the plain key's
				// step of 10.
				case Keys.OemPeriod | Keys.Shift:
					if (!IsTextBoxFocused(false))
					{
						StepCents(CentsButton, -10);
					}
					break;
				case Keys.OemQuestion | Keys.Shift:
					if (!IsTextBoxFocused(false))
					{
						ApplyNumericText(TempoButton, -5, 5, 400, false, StringDecoder.DecodeString(""));
					}
					break;
				case Keys.OemCloseBrackets | Keys.Shift:
					if (!IsTextBoxFocused(false))
					{
						ApplyNumericText(TrackVolumeButton, -5, 20, 200, false, StringDecoder.DecodeString(""));
					}
					break;
				case Keys.OemBackslash | Keys.Shift:
					if (!IsTextBoxFocused(false) && Bpm > 29)
					{
						ApplyNumericText(BpmButton, -1, 30, 300, false, StringDecoder.DecodeString(""));
					}
					break;
				case Keys.B | Keys.Control:
					SetSliderValue(StringDecoder.DecodeString("wťɷͫѮ"), 0);
					break;
				case Keys.E | Keys.Control:
					recordCheckBox.Checked = !recordCheckBox.Checked;
					break;
				case Keys.G | Keys.Control:
					SetSliderValue(StringDecoder.DecodeString("cŢɫͯ"), 0);
					break;
				case Keys.H | Keys.Control:
					ProcessButtonText(hundredsButton);
					break;
				case Keys.J | Keys.Control:
					ProcessButtonText(tensButton);
					break;
				case Keys.K | Keys.Control:
					ProcessButtonText(onesButton);
					break;
				case Keys.L | Keys.Control:
					commentBox.Focus();
					break;
				case Keys.M | Keys.Control:
					SetCyclicItemText(ListModeButton, playModeNames, 0, true, playModePrefix);
					break;
				case Keys.N | Keys.Control:
					// The channel mode cycles through indexes 0 to 3. For example, an index of 3
					// becomes (3 + 1) % 4 = 0.
					SetChannelMode((channelModeIndex + 1) % 4);
					break;
				case Keys.R | Keys.Control:
					SaveSettingsCheckBox.Checked = !SaveSettingsCheckBox.Checked;
					break;
				case Keys.S | Keys.Control:
					SaveProject();
					break;
				case Keys.W | Keys.Control:
					ToggleWasapiDevice();
					break;
				case Keys.Y | Keys.Control:
					if (!IsTextBoxFocused(false))
					{
						// When Repeat is on, PauseAfterDelay(50) is called before the box is
						// cleared. When Repeat is off, the box is checked first and SlideVolume is
						// called after it.
						if (RepeatCheck.Checked)
						{
							PauseAfterDelay(50);
							RepeatCheck.Checked = false;
						}
						else
						{
							RepeatCheck.Checked = true;
							SlideVolume(0f, true, -1f);
						}
					}
					break;
				// Ctrl+plus and Ctrl+period call ResetButtonValue with the same argument.
				case Keys.Oemplus | Keys.Control:
					ResetButtonValue(StringDecoder.DecodeString("GŦɬ͵"));
					break;
				case Keys.OemPeriod | Keys.Control:
					ResetButtonValue(StringDecoder.DecodeString("GŦɬ͵"));
					break;
				case Keys.Oemcomma | Keys.Control:
					SemitoneButton.Text = StringDecoder.DecodeString("1");
					break;
				case Keys.OemQuestion | Keys.Control:
					TempoButton.Text = StringDecoder.DecodeString("2Ĳȱ");
					break;
				case Keys.OemCloseBrackets | Keys.Control:
					TrackVolumeButton.Text = StringDecoder.DecodeString("2Ĳȱ");
					break;
				// The button text is set to the current Bpm only when Bpm is at least 30. At lower
				// values the button is left unchanged.
				case Keys.OemBackslash | Keys.Control:
					if (Bpm > 29)
					{
						BpmButton.Text = Bpm.ToString();
					}
					break;
				case Keys.L | Keys.Shift | Keys.Control:
					memoBox.Focus();
					break;
				// Shift+Control+R reloads the track from the project. Plain Ctrl+R only flips the
				// save-settings check box.
				case Keys.R | Keys.Shift | Keys.Control:
					ReloadTrackFromProject();
					break;
				// Each Shift+Control case here flips the bypass check box for the control that the
				// same key adjusts without Control.
				case Keys.Oemcomma | Keys.Shift | Keys.Control:
					SemitoneBypassCheck.Checked = !SemitoneBypassCheck.Checked;
					break;
				case Keys.OemPeriod | Keys.Shift | Keys.Control:
					CentsBypassCheck.Checked = !CentsBypassCheck.Checked;
					break;
				case Keys.OemQuestion | Keys.Shift | Keys.Control:
					TempoBypassCheck.Checked = !TempoBypassCheck.Checked;
					break;
				case Keys.OemCloseBrackets | Keys.Shift | Keys.Control:
					TrackVolumeBypassCheck.Checked = !TrackVolumeBypassCheck.Checked;
					break;
				// Any key without a case returns without changing e.Handled.
				default:
					return;
			}
		}
	}
}

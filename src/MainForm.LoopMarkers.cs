/*
 * Manages the loop markers of the current track: a sorted list of byte positions that always ends
 * with the track length, and a row of checkboxes whose widths and visibility mirror that list.
 * Adding, moving, removing or clearing markers all go through RefreshLoopBars or ResetLoopUi,
 * which redraw the bars and write the marker text (from BuildMemoText) through WriteNewValue.
 * BuildMemoText also prunes the memo lines to those that still match a marker. ReplaceLoopBar and
 * RestoreBlockMemoAtHere share memoPending, so looping paused while a bar is moved is switched
 * back on later. The rest shows the key-help dialog, translates interface strings for user_type
 * and opens the import progress window.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Newtonsoft.Json;
using Un4seen.Bass;

namespace PlayNow
{
	public partial class MainForm : Form
	{
		private void OnPlaceholderClick(object sender, EventArgs e)
		{
		}

		private void OnResetLoopClick(object sender, EventArgs e)
		{
			// A fallback of 0 means a rejected point is not retried at another position.
			this.AddLoopPointNear(true, 0L);
		}
		
		/// <summary>
		/// Returns the position added, or -1 if the point lies too near the start or an existing
		/// marker. When fallbackPosition is positive, a rejected attempt seeks there and tries once
		/// more without a message; that retry's result is not returned, so the caller still gets
		/// -1.
		/// </summary>
		private long AddLoopPointNear(bool showMessage = true, long fallbackPosition = 0L)
		{
			long position = this.GetCurrentPosition();
			// The minimum gap is 0.4% of the track, e.g. a length of 1,000,000 bytes gives 4000.
			int minDistance = (int)(this.TrackLength * 0.004);
			bool canAdd = true;
			// Rounds up to the next multiple of 100: position 12345 gives ceil(123.45) = 124, so
			// 12400.
			long rounded = (long)Math.Ceiling(position / 100.0) * 100L;
			if (rounded < minDistance)
			{
				canAdd = false;
			}
			if (canAdd)
			{
				for (int i = 0; i < this.MarkerPositions.Count; i++)
				{
					// The check is exclusive on both sides: with a marker at 15000 and a gap of
					// 4000, 12400 lies inside 11000..19000 and is rejected, while exactly 11000
					// would be allowed.
					if (this.MarkerPositions[i] - minDistance < rounded && rounded < this.MarkerPositions[i] + minDistance)
					{
						canAdd = false;
						break;
					}
				}
			}
			if (canAdd)
			{
				this.AddLoopPosition(rounded);
				return rounded;
			}
			if (showMessage)
			{
				this.msg(11, StringDecoder.DecodeString(""));
			}
			if (fallbackPosition > 0L)
			{
				this.SeekToPosition(fallbackPosition);
				this.AddLoopPointNear(false, 0L);
			}
			return -1L;
		}
		
		/// <summary>
		/// Bar j spans from its fixed Left edge to marker j, so box j needs a matching marker and
		/// there must be at least as many boxes as markers. Check states are restored by Left
		/// position, because a new or removed marker changes which box index sits at a given place.
		/// </summary>
		private void RefreshLoopBars(bool saveMemo)
		{
			this.loopPanel.Visible = false;
			CheckBox[] boxes = this.checkBoxes.ToArray<CheckBox>();
			int count = this.MarkerPositions.Count;
			List<int> checkedLefts = new List<int>();
			foreach (CheckBox checkBox in boxes)
			{
				if (checkBox.Checked)
				{
					checkedLefts.Add(checkBox.Left);
				}
			}
			for (int j = 0; j < count; j++)
			{
				// Scales the byte position to pixels, e.g. marker 250,000 in a 1,000,000-byte
				// track that is 400 pixels wide gives 100.
				int right = (int)(this.MarkerPositions[j] / (double)this.TrackLength * this.TrackWidth);
				boxes[j].Visible = true;
				boxes[j].Width = right - boxes[j].Left;
			}
			for (int k = count; k < boxes.Length; k++)
			{
				boxes[k].Visible = false;
			}
			foreach (CheckBox box in boxes)
			{
				box.Checked = (checkedLefts.IndexOf(box.Left) > -1);
			}
			// The loop panels appear only when a user marker exists besides the closing
			// track-length entry.
			if (count > 1)
			{
				this.loopPanel.Visible = true;
				this.loopPanelA.Visible = true;
				this.loopPanelB.Visible = true;
			}
			else
			{
				this.loopPanelA.Visible = false;
				this.loopPanelB.Visible = false;
			}
			if (saveMemo)
			{
				string column;
				if (this.Mode != 1)
				{
					column = StringDecoder.DecodeString("fŢɰͲ");
				}
				else
				{
					column = StringDecoder.DecodeString("");
				}
			
				WriteNewValue(column, this.BuildMemoText(), 0);
			}
		}

		/// <summary>
		/// The list is re-sorted after each insert so bar widths and BuildMemoText can rely on
		/// ascending order; a full list shows a message and leaves everything unchanged.
		/// </summary>
		private void AddLoopPosition(long position)
		{
			if (this.MarkerPositions.Count >= this.MaxRecords)
			{
				this.msg(12, StringDecoder.DecodeString(""));
				return;
			}
			this.MarkerPositions.Add(position);
			this.MarkerPositions.Sort();
			this.RefreshLoopBars(true);
		}
		
		private void RemoveLoopPosition(int index)
		{
			this.MarkerPositions.RemoveAt(index);
			this.RefreshLoopBars(true);
		}
		
		/// <summary>
		/// Moves marker index by offsetSeconds, converted through the channel's bytes-to-seconds
		/// mapping. Returns the new position, or null when the target lies outside 0..TrackLength
		/// or is too close to another marker. In that second case the old marker has already been
		/// removed and AddLoopPointNear retries at oldPosition.
		/// </summary>
		public long? ReplaceLoopBar(int index, double offsetSeconds, bool showMessage)
		{
			// Looping stops while the marker moves; memoPending lets RestoreBlockMemoAtHere switch
			// it back on.
			if (this.IsLoopActive)
			{
				this.IsLoopActive = false;
				this.memoPending = true;
			}
			bool wasChecked = this.checkBoxes[index + 1].Checked;
			long oldPosition = this.MarkerPositions[index];
			double seconds = Bass.BASS_ChannelBytes2Seconds(this.channelHandle, oldPosition) + offsetSeconds;
			long newPosition = Bass.BASS_ChannelSeconds2Bytes(this.channelHandle, seconds);
			this.PausePlayback();
			// Seeking to the old position first leaves the playhead there if the new position is
			// out of range.
			this.SeekToPosition(oldPosition);
			long result = -1L;
			if (newPosition >= 0L && newPosition <= this.TrackLength)
			{
				this.MarkerPositions.RemoveAt(index);
				this.SeekToPosition(newPosition);
				result = this.AddLoopPointNear(showMessage, oldPosition);
				if (wasChecked)
				{
					this.checkBoxes[index + 1].Checked = true;
				}
			}
			if (result > -1L)
			{
				return new long?(result);
			}
			return null;
		}
		
		/// <summary>
		/// Consumes memoText once: it is stored as a memo line keyed by the position string, then
		/// cleared. The memo box is updated only when position is the start of the current segment.
		/// </summary>
		public void RestoreBlockMemoAtHere(long position)
		{
			if (this.memoPending)
			{
				this.IsLoopActive = true;
				this.memoPending = false;
			}
			if (!string.IsNullOrEmpty(this.memoText))
			{
				string memo = this.memoText;
				this.memoText = null;
				string prefix = this.Get92BaseStr(position, 3, true);
				this.memoLines.Add(prefix + StringDecoder.DecodeString("!") + memo);
				this.SaveMemoLines();
				Thread.Sleep(50);
				if (position == this.currentSegmentStart)
				{
					this.memoBox.Text = memo;
				}
			}
		}
		
		private void ClearLoopMarkers()
		{
			string column;
			if (this.Mode != 1)
			{
				column = StringDecoder.DecodeString("fŢɰͲ");
			}
			else
			{
				column = StringDecoder.DecodeString("");
			}
			this.ResetLoopUi();
			this.WriteNewValue(column, StringDecoder.DecodeString(""), 0);
		}
		
		private void OnClearMarkersClick(object sender, EventArgs e)
		{
			this.ClearLoopMarkers();
		}
		
		/// <summary>
		/// Marshals to the UI thread when needed, then resets markers to a single entry at the
		/// track length, so box 0 spans the whole track and every other box is hidden and
		/// unchecked.
		/// </summary>
		private void ResetLoopUi()
		{
			if (this.InvokeRequired)
			{
				this.Invoke(new MainForm.ResetLoopUiHandler(this.ResetLoopUi));
				return;
			}
			this.MarkerPositions = new List<long>();
			this.MarkerPositions.Add(this.TrackLength);
			this.FadeCheckBox.Width = this.TrackWidth;
			CheckBox[] boxes = this.checkBoxes.ToArray<CheckBox>();
			for (int i = 0; i < boxes.Length; i++)
			{
				boxes[i].Checked = false;
			}
			for (int j = 1; j < boxes.Length; j++)
			{
				boxes[j].Visible = false;
			}
			this.loopPanel.Visible = false;
			this.loopPanelA.Visible = false;
			this.loopPanelB.Visible = false;
			this.resetButton.Visible = true;
		}
		
		/// <summary>
		/// Rebuilds memoLines from the first two lines matched by the cached filters plus one line
		/// per marker, then sorts and saves them. Lines whose markers are gone are dropped this
		/// way.
		/// </summary>
		private string BuildMemoText()
		{
			List<string> entries = new List<string>();
			string first = this.memoLines.FirstOrDefault(new Func<string, bool>(MainForm.DelegateCache.FilterSource.IsCommentLine));
			if (!string.IsNullOrEmpty(first))
			{
				entries.Add(first);
			}
			string second = this.memoLines.FirstOrDefault(new Func<string, bool>(MainForm.DelegateCache.FilterSource.IsSecondMatch));
			if (!string.IsNullOrEmpty(second))
			{
				entries.Add(second);
			}
			string markerText = StringDecoder.DecodeString("");
			int width = 3;
			// The track-length entry ends the scan, so it never appears in the marker text.
			foreach (long marker in this.MarkerPositions)
			{
				if (marker == this.TrackLength)
				{
					break;
				}
				MainForm.PositionEntry entry = new MainForm.PositionEntry();
				entry.posStr = this.Get92BaseStr(marker, 3, true);
				// The field width starts at 3 and only grows. A longer position string is preceded
				// by padding equal to the growth, and the width is raised to its length.
				if (entry.posStr.Length > width)
				{
					markerText += new string(' ', entry.posStr.Length - width);
					width = entry.posStr.Length;
				}
				markerText += entry.posStr;
				string line = this.memoLines.FirstOrDefault(new Func<string, bool>(entry.MatchesPosition));
				if (!string.IsNullOrEmpty(line))
				{
					entries.Add(line);
				}
			}
			entries.Sort();
			if (entries != this.memoLines)
			{
				this.memoLines = entries;
				this.SaveMemoLines();
			}
			return markerText;
		}
		
		private void ShowKeysInfo()
		{
			string path = StringDecoder.DecodeString("");
			// A file variant formatted with user_type is used when it exists; otherwise the base
			// path is read.
			if (File.Exists(string.Format(StringDecoder.DecodeString(""), path, this.user_type)))
			{
				path = string.Format(StringDecoder.DecodeString(""), path, this.user_type);
			}
			this.keysInfoForm = new Form_ShowKeysInfo();
			this.keysInfoForm.BackColor = this.bkColor;
			this.keysInfoForm.ForeColor = this.foreColor;
			this.keysInfoForm.lines = this.ReadFileLines(path);
			this.keysInfoForm.copyStr = this.GetTranslation(StringDecoder.DecodeString("グ㇖㋽"));
			// Shown modally, so the form is disposed only after the user closes it.
			this.keysInfoForm.ShowDialog(this);
			this.keysInfoForm.Dispose();
		}
		
		/// <summary>
		/// Chooses a column by user_type: values up to 3 give 0, 4 gives 1, 5 gives 2, and anything
		/// above 5 falls back to 1. Keys are matched case-insensitively, first by length minus 3
		/// and sometimes by first character, before a full comparison; any key not matched is
		/// returned unchanged.
		/// </summary>
		public string GetTranslation(string key)
		{
			int index = Math.Max(0, this.user_type - 3);
			if (index > 2)
			{
				index = 1;
			}
			string lower = key.ToLower();
			switch (lower.Length - 3)
			{
			case 0:
				if (lower == StringDecoder.DecodeString("グ㇖㋽"))
				{
					return new string[]
					{
						key,
						StringDecoder.DecodeString(""),
						StringDecoder.DecodeString("夏匷")
					}[index];
				}
				break;
			case 3:
				if (lower == StringDecoder.DecodeString(""))
				{
					return new string[]
					{
						key,
						StringDecoder.DecodeString(""),
						StringDecoder.DecodeString("寻偣枂䷲ЭԬد")
					}[index];
				}
				break;
			case 4:
				if (lower == StringDecoder.DecodeString(""))
				{
					return new string[]
					{
						key,
						StringDecoder.DecodeString(""),
						StringDecoder.DecodeString("宏挒ﴀ")
					}[index];
				}
				break;
			case 8:
				if (lower == StringDecoder.DecodeString(""))
				{
					return new string[]
					{
						key,
						StringDecoder.DecodeString(""),
						StringDecoder.DecodeString("诒埸凓溌ЭԬد")
					}[index];
				}
				break;
			case 9:
				if (lower == StringDecoder.DecodeString(""))
				{
					return new string[]
					{
						StringDecoder.DecodeString(""),
						key,
						StringDecoder.DecodeString("")
					}[index];
				}
				break;
			case 10:
				if (lower[0] == 'p')
				{
					if (lower == StringDecoder.DecodeString(""))
					{
						return new string[]
						{
							StringDecoder.DecodeString(""),
							key,
							StringDecoder.DecodeString("刁碽嬁眂ЭԬد")
						}[index];
					}
				}
				else if (lower[0] == 's')
				{
					if (lower == StringDecoder.DecodeString(""))
					{
						return new string[]
						{
							StringDecoder.DecodeString(""),
							StringDecoder.DecodeString(""),
							StringDecoder.DecodeString("")
						}[index];
					}
				}
				break;
			case 11:
				if (lower == StringDecoder.DecodeString(""))
				{
					return new string[]
					{
						StringDecoder.DecodeString(""),
						key,
						StringDecoder.DecodeString("诱笈初̭Ьԯ")
					}[index];
				}
				break;
			case 14:
				if (lower == StringDecoder.DecodeString(""))
				{
					return new string[]
					{
						StringDecoder.DecodeString(""),
						key,
						StringDecoder.DecodeString("颂堁瘂̭Ьԯ")
					}[index];
				}
				break;
			case 15:
				if (lower == StringDecoder.DecodeString(""))
				{
					return new string[]
					{
						StringDecoder.DecodeString(""),
						key,
						StringDecoder.DecodeString("吉昙嬁眂ЭԬد")
					}[index];
				}
				break;
			case 16:
				if (lower[0] == '\u3053')
				{
					if (lower == StringDecoder.DecodeString(""))
					{
						return new string[]
						{
							key,
							StringDecoder.DecodeString(""),
							StringDecoder.DecodeString("歯軍砂僧蓺鈆辄䤄䚘泴鿵")
						}[index];
					}
				}
				else if (lower[0] == '\u62D2')
				{
					if (lower == StringDecoder.DecodeString(""))
					{
						return new string[]
						{
							key,
							StringDecoder.DecodeString(""),
							StringDecoder.DecodeString("叞沏嬷踠㐆軴韏賔")
						}[index];
					}
				}
				break;
			case 17:
				if (lower[0] == 'c')
				{
					if (lower == StringDecoder.DecodeString(""))
					{
						return new string[]
						{
							StringDecoder.DecodeString(""),
							StringDecoder.DecodeString(""),
							StringDecoder.DecodeString("")
						}[index];
					}
				}
				else if (lower[0] == '\u4E0D')
				{
					if (lower == StringDecoder.DecodeString(""))
					{
						return new string[]
						{
							key,
							StringDecoder.DecodeString(""),
							StringDecoder.DecodeString("朣盭霞裩ײַ䫙嵛帳蔤")
						}[index];
					}
				}
				break;
			}
			return key;
		}

		/// <summary>
		/// Opens a non-modal progress window centred over this form. The text comes from
		/// progressText, a count-based message when total is positive, or a random message. Open
		/// equalizer, effects, dialog and key-help windows are closed.
		/// </summary>
		private void ShowImportProgress(int total, int labelIndex, bool hideHeader, string progressText = null)
		{
			// TopMost is cleared so the progress window can appear above this form.
			this.TopMost = false;
			if (total > 0)
			{
				this.searchBox.Text = StringDecoder.DecodeString("");
			}
			int centerX = this.Left + this.Width / 2;
			int centerY = this.Top + this.Height / 2;
			this.importForm = new Form_Import();
			this.importForm.totalCnt = total;
			this.importForm.doneCnt = 0;
			this.importForm.BackColor = this.bkColor;
			this.importForm.ForeColor = this.foreColor;
			this.importForm.Left = centerX - this.importForm.Width / 2;
			this.importForm.Top = centerY - this.importForm.Height / 2;
			this.importForm.Show();
			if (string.IsNullOrEmpty(progressText))
			{
				if (total > 0)
				{
					this.importForm.progress = string.Format(StringDecoder.DecodeString(""), total);
				}
				else
				{
					this.importForm.progress = this.PickRandomProgressMessage();
				}
			}
			else
			{
				this.importForm.progress = progressText;
			}
			// labelIndex must be a valid index into progressMessages.
			this.importForm.label = this.progressMessages[labelIndex];
			if (hideHeader)
			{
				this.HeaderPanel.Visible = false;
			}
			if (this.eqForm != null && this.eqForm.Visible)
			{
				this.eqForm.Close();
			}
			if (this.EffectsForm != null && this.EffectsForm.Visible)
			{
				this.EffectsForm.Close();
			}
			if (this.dialogForm != null && this.dialogForm.Visible)
			{
				this.dialogForm.Close();
			}
			if (this.keysInfoForm != null && this.keysInfoForm.Visible)
			{
				this.keysInfoForm.Close();
			}
		}

		/// <summary>
		/// Picks one entry from a comma-separated list, using a new Random for each call.
		/// </summary>
		private string PickRandomProgressMessage()
		{
			string[] messages = StringDecoder.DecodeString("").Split(new char[]
			{
				','
			});
			Random random = new Random();
			return messages[random.Next(messages.Length)];
		}
	}
}

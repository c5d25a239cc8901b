/*
 * Recolors the main form and every control that GetAllControls returns, using the scheme fields
 * bkColor, subColor, foreColor, lineColor and checkBoxColor. Open auxiliary forms are closed
 * first. Each control's name, read by reflection, then picks its colors through an ordered if/else
 * chain in which only the first match applies. A second set of name tests adjusts borders or
 * checked colors on some controls, and the slot and checkbox refresh methods run last.
 * Null-conditional reflection calls skip properties a control lacks instead of throwing.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Drawing;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace PlayNow
{
	public partial class MainForm : Form
	{
		private void ApplyColorScheme()
		{
			// Each visible auxiliary form is closed, and null or hidden forms are left alone.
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
			if (keysInfoForm != null && keysInfoForm.Visible)
			{
				keysInfoForm.Close();
			}
			// This is set before the loop because the loop-control branch below reads
			// loopEnableColor.
			loopEnableColor = loopBox_SelectedColor;
			BackColor = bkColor;
			object[] AllControls = GetAllControls(this);
			for (int k = 0; k < AllControls.Length; k++)
			{
				object current = AllControls[k];
				// The property name comes from StringDecoder. If the property is missing or its
				// value is null, Convert.ToString yields an empty string, which the length test
				// below then skips.
				string controlName = Convert.ToString(current.GetType().GetProperty(StringDecoder.DecodeString("JŢɯͤ"))?.GetValue(current, null));
				// Names under three characters are skipped so that the Substring call below never
				// gets a negative start index.
				if (controlName.Length < 3)
				{
					continue;
				}
				// For the name "abcdef" this gives "def", which is later compared against two
				// decoded suffixes.
				string nameSuffix = controlName.Substring(controlName.Length - 3);
				if (controlName.IndexOf(StringDecoder.DecodeString("\\ĲɃ")) > -1)
				{
					current.GetType().GetProperty("BackColor")?.SetValue(current, bkColor, null);
					object appearance = current.GetType().GetProperty("FlatAppearance")?.GetValue(current, null);
					appearance?.GetType().GetProperty("BorderColor")?.SetValue(appearance, bkColor, null);
					appearance?.GetType().GetProperty("MouseOverBackColor")?.SetValue(appearance, subColor, null);
					appearance?.GetType().GetProperty("MouseDownBackColor")?.SetValue(appearance, subColor, null);
					appearance?.GetType().GetProperty("CheckedBackColor")?.SetValue(appearance, bkColor, null);
				}
				else if (controlName.IndexOf(StringDecoder.DecodeString("\\ŀɛ")) > -1)
				{
					current.GetType().GetProperty("BackColor")?.SetValue(current, subColor, null);
					current.GetType().GetProperty("ForeColor")?.SetValue(current, bkColor, null);
				}
				else if (controlName.IndexOf(StringDecoder.DecodeString("\\Ŏɑ")) > -1)
				{
					// The loop control's color reflects IsLoopActive at the moment
					// ApplyColorScheme is called.
					if (IsLoopActive)
					{
						current.GetType().GetProperty("BackColor")?.SetValue(current, loopEnableColor, null);
					}
					else
					{
						current.GetType().GetProperty("BackColor")?.SetValue(current, bkColor, null);
					}
				}
				else if (controlName.IndexOf(StringDecoder.DecodeString("\\Łɉ")) > -1 || controlName.IndexOf(StringDecoder.DecodeString("\\Łɖ")) > -1)
				{
					current.GetType().GetProperty("BackColor")?.SetValue(current, subColor, null);
				}
				else if (controlName.ToLower().IndexOf("lrclabel") > -1)
				{
					current.GetType().GetProperty("ForeColor")?.SetValue(current, foreColor, null);
				}
				else if (controlName.IndexOf("Panel_Fav_All0") > -1)
				{
					// keeps its current colors
				}
				else if (nameSuffix == StringDecoder.DecodeString("\\ŁɃ") || nameSuffix == StringDecoder.DecodeString("\\Łɗ"))
				{
					current.GetType().GetProperty("BackColor")?.SetValue(current, bkColor, null);
					current.GetType().GetProperty("ForeColor")?.SetValue(current, foreColor, null);
				}
				else if (controlName.IndexOf(" White") > -1 || controlName.IndexOf("Window") > -1)
				{
					current.GetType().GetProperty("BackColor")?.SetValue(current, Color.White, null);
				}
				else if (controlName.IndexOf("Color.Transparent") > -1)
				{
					current.GetType().GetProperty("BackColor")?.SetValue(current, Color.Transparent, null);
				}
				else if (controlName.IndexOf("(0") == 0)
				{
					current.GetType().GetProperty("BackColor")?.SetValue(current, lineColor, null);
				}
				else
				{
					current.GetType().GetProperty("BackColor")?.SetValue(current, bkColor, null);
					current.GetType().GetProperty("ForeColor")?.SetValue(current, foreColor, null);
					// Any exception from reading or setting the border is swallowed, so the
					// remaining controls are still recolored.
					try
					{
						object appearance = current.GetType().GetProperty("FlatAppearance")?.GetValue(current, null);
						appearance?.GetType().GetProperty("BorderColor")?.SetValue(appearance, lineColor, null);
					}
					catch (Exception)
					{
					}
				}
				// Matching names skip the border and toggle adjustments below, but keep the colors
				// already set by the chain above.
				if (controlName.IndexOf(StringDecoder.DecodeString("\\Ņɕ")) > -1)
				{
					continue;
				}
				// These controls get foreColor as their border color, and the continue keeps them
				// out of the toggle test.
				if (controlName.IndexOf(StringDecoder.DecodeString("\\Ńɑ")) > -1 || controlName.IndexOf(StringDecoder.DecodeString("\\Ńɐ")) > -1 || controlName.IndexOf(StringDecoder.DecodeString("\\Ńɓ")) > -1 || controlName.IndexOf(StringDecoder.DecodeString("\\Ńɒ")) > -1)
				{
					object appearance = current.GetType().GetProperty("FlatAppearance")?.GetValue(current, null);
					appearance?.GetType().GetProperty("BorderColor")?.SetValue(appearance, foreColor, null);
					// The dynamic cast selects the Update overload that matches the control's
					// runtime type.
					Update((dynamic)current);
					continue;
				}
				// This matches only names that start with "toggle", in any letter case.
				if (controlName.ToLower().IndexOf("toggle") == 0)
				{
					object appearance = current.GetType().GetProperty("FlatAppearance")?.GetValue(current, null);
					appearance?.GetType().GetProperty("CheckedBackColor")?.SetValue(appearance, checkBoxColor, null);
					Update((dynamic)current);
				}
			}
			// These refreshes run after the loop, so they see the new scheme colors.
			RefreshSlotCheckBoxColors();
			RefreshCheckBoxColors();
		}
	}
}

/*
 * Edits the 19 gain bands of an equalizer held by the owning MainForm, in one of three modes
 * chosen in Load from the window title. Modes 0 and 1 are editable and load and save an encoded
 * gain string from different stores; mode 2 is a compact view that only shows the bars. Mouse,
 * wheel and button handlers send new gains through Master.UpdateEQ, while timerRefresh redraws
 * each bar from Master.GainList every 10 ms, so the bars follow the shared gain list rather than
 * the handlers. Gains from -15 to 15 are stored as one character per band holding gain + 15, and
 * the named presets in Master.EQTable use the same encoding. A spectrum analysis reads levels from
 * a recording channel for about four seconds and writes them into the bands.
 */
using Microsoft.CSharp.RuntimeBinder;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Un4seen.Bass;

namespace PlayNow
{
    public class FormEQ : Form
    {
        /// <summary>
        /// Owning main form. It must be assigned before the form loads, because Load, every handler
        /// and ApplyColors read settings, gains and colors from it.
        /// </summary>
        public MainForm Master;
        /// <summary>
        /// False while Load runs and while a preset row is being deleted, so SelectionChanged and
        /// TextChanged ignore events the code raises itself. Load sets it true at its end.
        /// </summary>
        private bool isLoaded = false;
        /// <summary>
        /// Register button captions. Index 0 means the typed name is new and a row will be added;
        /// index 1 means the name matches an existing preset, which will be overwritten.
        /// buttonRegister_Click picks its path by comparing the button's Text with index 0, so the
        /// two must differ. ApplyColors may replace both from a control's text.
        /// </summary>
        private string[] registerButtonTexts = {StringDecoder.DecodeString("斴袌瑹逳"),
                                        StringDecoder.DecodeString("丏柼㉎䳟彙")};
        /// <summary>
        /// Caption of buttonAnalyze while idle. buttonAnalyze_Click only starts when the button
        /// shows exactly this text, and StopAnalyze puts it back; ApplyColors may replace it.
        /// </summary>
        private string analyzeButtonText = StringDecoder.DecodeString("");
        /// <summary>
        /// 0 and 1 are the editable modes, each with its own load and save target; 2 is the compact
        /// view with no presets and no saving.
        /// </summary>
        private int eqMode = 0;
        /// <summary>
        /// Overlay labels, one per band, whose Height encodes the gain. Load fills this array in
        /// the same band order as LabelsTrackBar.
        /// </summary>
        private Label[] LabelsTextBox = new Label[19];
        /// <summary>
        /// Full-height background labels, one per band. A hit on either this label or the overlay
        /// at the same index selects that band.
        /// </summary>
        private Label[] LabelsTrackBar = new Label[19];
        public DataView DataView;
        /// <summary>
        /// Set by irregularClose. In mode 0 it stops SaveEQ from writing the gains when the form
        /// closes.
        /// </summary>
        private bool isIrregularClose = false;
        /// <summary>
        /// True during buttonRegister_Click, so rebinding the grid there doesn't apply a preset
        /// through SelectionChanged.
        /// </summary>
        private bool isRegistering = false;
        /// <summary>
        /// Count of timerCountdown ticks since the analysis started: values 0 to 2 change the
        /// caption and 3 ends the analysis.
        /// </summary>
        private int countDown = 0;

        /// <summary>
        /// Owns the tooltip and the three timers, so Dispose releases them together.
        /// </summary>
        private IContainer components;
        private TableLayoutPanel tableLayoutPanel1;
        private Panel panelEQ;
        private CheckBox checkBox4;
        private ToolTip toolTip1;
        private Label label1;
        private Label label2;
        private Label label3;
        private Label label4;
        private Label label5;
        private Label label6;
        private Label label7;
        private Label label8;
        private Label label9;
        private Label label10;
        private Label label11;
        private Label label12;
        private Label label13;
        private Label label14;
        private Label label15;
        private Label label16;
        private Label label17;
        private Label label18;
        private Label label19;
        private Label label20;
        private Label label21;
        private Label label22;
        private Label label23;
        private Label label24;
        private Label label25;
        private Label label26;
        private Label label27;
        private Label label28;
        private Label label29;
        private Label label30;
        private Label label31;
        private Label label32;
        private Label label33;
        private Label label34;
        private Label label35;
        private Label label36;
        private Label label37;
        private Label label38;
        private Label label39;
        private Label label40;
        private Label label41;
        private Label label42;
        private Label label43;
        private Label label44;
        private Label label45;
        private System.Windows.Forms.Timer timerRefresh;
        private Panel panelButtons;
        private Button buttonFlat;
        private Button buttonInvert;
        private Button buttonRevert;
        private CheckBox checkBoxEQ;
        private Button buttonRegister;
        private DataGridView dataGridViewPreset;
        private TextBox textBoxName;
        private Panel panelLeft;
        private Button buttonMin;
        private Button buttonDown;
        private Button buttonUp;
        private Button buttonMax;
        private Button buttonAnalyze;
        private Panel panel4;
        private Button buttonSave;
        private System.Windows.Forms.Timer timerAnalyze;
        private System.Windows.Forms.Timer timerCountdown;

        /// <summary>
        /// These arrays are local and only used to hook MouseWheel, which the designer code doesn't
        /// wire. Load rebuilds the fields the handlers use, in the same order.
        /// </summary>
        public FormEQ()
        {
            InitializeComponent();
            Label[] trackBarLabels = new Label[19]
            {
        label15,
        label13,
        label11,
        label9,
        label36,
        label34,
        label32,
        label30,
        label27,
        label25,
        label23,
        label21,
        label19,
        label17,
        label5,
        label3,
        label1,
        label2,
        label4
            };
            Label[] textBoxLabels = new Label[19]
            {
        label16,
        label14,
        label12,
        label10,
        label37,
        label35,
        label33,
        label31,
        label28,
        label26,
        label24,
        label22,
        label20,
        label18,
        label6,
        label7,
        label8,
        label38,
        label29
            };
            Label[] labelArray = trackBarLabels;
            int index1 = 0;
            while (index1 < labelArray.Length)
            {
                labelArray[index1].MouseWheel += new MouseEventHandler(this.EQLabel_MouseWheel);
                ++index1;
            }
            labelArray = textBoxLabels;
            int index2 = 0;
            while (index2 < labelArray.Length)
            {
                labelArray[index2].MouseWheel += new MouseEventHandler(this.EQLabel_MouseWheel);
                ++index2;
            }
        }

        /// <summary>
        /// Builds the band arrays and picks the mode by comparing the title with two decoded
        /// strings. It then loads the gains for that mode, disables the main form's EQ controls and
        /// starts the redraw timer. The designer sets the title to the string tested for mode 0, so
        /// reaching mode 1 or 2 requires the caller to change Text before showing the form.
        /// </summary>
        private void FormEQ_Load(object sender, EventArgs e)
        {
            this.isLoaded = false;
            this.label42.Visible = false;
            this.LabelsTextBox = new Label[19]
            {
        this.label16,
        this.label14,
        this.label12,
        this.label10,
        this.label37,
        this.label35,
        this.label33,
        this.label31,
        this.label28,
        this.label26,
        this.label24,
        this.label22,
        this.label20,
        this.label18,
        this.label6,
        this.label7,
        this.label8,
        this.label38,
        this.label29
            };
            this.LabelsTrackBar = new Label[19]
            {
        this.label15,
        this.label13,
        this.label11,
        this.label9,
        this.label36,
        this.label34,
        this.label32,
        this.label30,
        this.label27,
        this.label25,
        this.label23,
        this.label21,
        this.label19,
        this.label17,
        this.label5,
        this.label3,
        this.label1,
        this.label2,
        this.label4
            };
            // Mode 1 reads its string from GeneralSettings and takes the tens digit of
            // EQ_ButtonStatus as its on state; mode 0 reads priv_eq and takes the ones digit. For
            // EQ_ButtonStatus 10, mode 1 sees 1 (on) and mode 0 sees 0 (off).
            if ((this.Text == StringDecoder.DecodeString("ヘㆺɇ͐")))
            {
                this.eqMode = 1;
                // The decoded marker string is removed first, because SaveEQ prepends it when the
                // equalizer was off and it is not a band character.
                string eqString = this.Master.GeneralSettings[StringDecoder.DecodeString("gŰ")].ToString().Replace(StringDecoder.DecodeString("^"), "");
                int enabledDigit = this.Master.EQ_ButtonStatus / 10;
                this.ApplyEQString(eqString, enabledDigit);
            }
            else if ((this.Text == StringDecoder.DecodeString("倏匦ɇ͐")))
            {
                this.eqMode = 0;
                string eqString = this.Master.priv_eq.Replace(StringDecoder.DecodeString("^"), "");
                int enabledDigit = this.Master.EQ_ButtonStatus % 10;
                this.ApplyEQString(eqString, enabledDigit);
            }
            else
            {
                // Mode 2 sizes the form around panelEQ alone and places it at the bottom right
                // corner of the main form. No gain string or preset grid is loaded here.
                // checkBoxEQ keeps its unchecked designer state, so mouse edits in this mode never
                // reach UpdateEQ.
                this.eqMode = 2;
                this.Width = this.panelEQ.Width + 17;
                this.Height = this.panelEQ.Height + 43;
                this.Left = this.Master.Left + this.Master.Width - this.Width;
                this.Top = this.Master.Top + this.Master.Height - this.Height;
            }
            // Balanced by EQ_GUI_Enable in FormClosed for modes 0 and 1; for mode 2, FormClosed
            // calls btn_showAutoOffset_Visible instead.
            this.Master.EQ_GUI_Disable();
            // Stays hidden until a name is typed; textBoxName_TextChanged shows it.
            this.buttonRegister.Visible = false;
            this.timerRefresh.Start();
            // ApplyColors runs before isLoaded is set, so caption changes it makes don't trigger
            // the grid and text handlers.
            this.ApplyColors();
            this.isLoaded = true;
        }

        /// <summary>
        /// Resets the form to its full size and sets the on state from the given digit; only 1
        /// means on. Band i gets the value of character i minus 15, so strEQ needs at least 19
        /// characters. A character worth 20 gives 5, and one worth 15 gives 0.
        /// </summary>
        private void ApplyEQString(string strEQ, int enabledDigit)
        {
            this.Width = 840;
            this.Height = 487;
            if (enabledDigit == 1)
                this.checkBoxEQ.Checked = true;
            else
                this.checkBoxEQ.Checked = false;
            for (int index = 0; index < 19; ++index)
                this.Master.GainList[index] = this.Master.Get10BaseInt(strEQ[index].ToString()) - 15;
            this.InitPresetGrid();
        }

        /// <summary>
        /// Shows Master.EQTable through a new DataView and keeps only the first column visible,
        /// stretched to fill. It leaves no row selected, so nothing is applied until the user
        /// clicks a row.
        /// </summary>
        private void InitPresetGrid()
        {
            this.DataView = new DataView(this.Master.EQTable);
            this.BindPresetGrid(this.DataView);
            this.dataGridViewPreset.Visible = true;
            for (int index = 1; index < this.dataGridViewPreset.Columns.Count; ++index)
                this.dataGridViewPreset.Columns[index].Visible = false;
            this.dataGridViewPreset.Columns[0].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewPreset.ClearSelection();
        }

        /// <summary>
        /// Binding resets the rows, so every rebind recomputes the width and sorts the first column
        /// ascending.
        /// </summary>
        private void BindPresetGrid(DataView dataView)
        {
            this.dataGridViewPreset.DataSource = dataView;
            this.AdjustGridWidth();
            this.dataGridViewPreset.Sort(this.dataGridViewPreset.Columns[0], ListSortDirection.Ascending);
        }

        /// <summary>
        /// Makes the grid 11 pixels wider when its rows are taller than the grid; otherwise keeps
        /// it 3 pixels narrower than panel4. With 21-pixel rows and the designer height of 453, 22
        /// rows need 462 pixels and take the wider setting; 21 rows need 441 and don't.
        /// </summary>
        private void AdjustGridWidth()
        {
            int height = this.dataGridViewPreset.Height;
            int rowCount = this.dataGridViewPreset.Rows.Count;
            int rowHeight = this.dataGridViewPreset.RowTemplate.Height;
            int panelWidth = this.panel4.Width;
            int rowsHeight = rowHeight * rowCount;
            if (rowsHeight > height)
            {
                this.dataGridViewPreset.Width = panelWidth + 8;
            }
            else
                this.dataGridViewPreset.Width = panelWidth - 3;
        }

        /// <summary>
        /// Right-button releases do nothing here. With drag mode (checkBox4) on, a release only
        /// ends drag mode; otherwise it sets the band under the pointer once.
        /// </summary>
        private void EQLabel_MouseUp(object sender, MouseEventArgs e)
        {
            switch (e.Button)
            {
                case MouseButtons.Right:
                    return;
                default:
                    if (this.checkBox4.Checked)
                    {
                        this.checkBox4.Checked = false;
                        break;
                    }
                    this.SetGainFromMouse(sender, e);
                    break;
            }
        }

        /// <summary>
        /// While drag mode is on, every move over a bar sets that band, so sweeping across the bars
        /// paints a curve.
        /// </summary>
        private void EQLabel_MouseMove(object sender, MouseEventArgs e)
        {
            if (!this.checkBox4.Checked)
                return;
            this.SetGainFromMouse(sender, e);
        }

        /// <summary>
        /// Turns the pointer's Y inside the bar label into a gain. Y is clamped to 0..300 and
        /// mapped linearly onto 15..-15 using Math.Round, which by default rounds halves to even. Y
        /// 0 gives 15, Y 100 gives 5, Y 150 gives 0 and Y 300 gives -15. Y 5 gives 29.5, which
        /// rounds to 30 and so yields 15.
        /// </summary>
        private void SetGainFromMouse(object sender, MouseEventArgs e)
        {
            Point location = e.Location;
            double mouseY = location.Y;
            if (mouseY < 0.0)
                mouseY = 0.0;
            else if (mouseY > 300.0)
                mouseY = 300.0;
            int gain = (int)(Math.Round((300.0 - mouseY) / 300.0 * 30.0) - 15.0);
            // Finds the band by matching the sender against both arrays at the same index. A
            // sender that matches neither leaves everything unchanged.
            for (int index = 0; index < this.LabelsTextBox.Length; ++index)
            {
                if (sender.Equals(this.LabelsTrackBar[index]) || sender.Equals(this.LabelsTextBox[index]))
                {
                    // The gain reaches the equalizer only while it is on. The height is set either
                    // way, but timerRefresh soon resets it from GainList, so with the equalizer
                    // off the drag shows only briefly.
                    if (this.checkBoxEQ.Checked)
                        this.Master.UpdateEQ(index, gain, true);
                    // Height is 300 minus 10 pixels per step above -15: gain 15 gives 0, gain 0
                    // gives 150 and gain -15 gives 300.
                    int height = 300 - (gain + 15) * 10;
                    this.LabelsTextBox[index].Height = height;
                    return;
                }
            }
        }

        /// <summary>
        /// Each notch of 120 wheel units moves the band by one step, clamped to -15..15. Deltas
        /// under 120 divide to zero and change nothing, and with the equalizer off the wheel is
        /// ignored entirely.
        /// </summary>
        private void EQLabel_MouseWheel(object sender, MouseEventArgs e)
        {
            int wheelSteps = e.Delta / 120;
            for (int index = 0; index < this.LabelsTextBox.Length; ++index)
            {
                if (sender.Equals(this.LabelsTrackBar[index]) || sender.Equals(this.LabelsTextBox[index]))
                {
                    if (!this.checkBoxEQ.Checked)
                        return;
                    int drawnVal = this.Master.GainList[index] + wheelSteps;
                    if (drawnVal < -15)
                        drawnVal = -15;
                    else if (drawnVal > 15)
                        drawnVal = 15;
                    this.Master.UpdateEQ(index, drawnVal, true);
                    int height = 300 - (drawnVal + 15) * 10;
                    this.LabelsTextBox[index].Height = height;
                    return;
                }
            }
        }

        /// <summary>
        /// Redraws every bar from Master.GainList every 10 ms. This is how the bars follow changes
        /// from the buttons, presets, analysis or the main form, none of which set label heights.
        /// Modes 0 and 1 assign only the heights that changed; mode 2 assigns every height on each
        /// tick.
        /// </summary>
        private void timerRefresh_Tick(object sender, EventArgs e)
        {
            int[] gainList = this.Master.GainList;
            if (this.eqMode < 2)
            {
                for (int i = 0; i < 19; ++i)
                {
                    int height = 300 - (gainList[i] + 15) * 10;
                    if (this.LabelsTextBox[i].Height != height)
                        this.LabelsTextBox[i].Height = height;
                }
            }
            if (this.eqMode == 2)
            {
                for (int i = 0; i < 19; ++i)
                    this.LabelsTextBox[i].Height = 300 - (gainList[i] + 15) * 10;
            }
        }

        /// <summary>
        /// This and the other gain buttons below change the bands one at a time through UpdateEQ;
        /// the bars are redrawn by timerRefresh.
        /// </summary>
        private void buttonFlat_Click(object sender, EventArgs e)
        {
            for (int index = 0; index < 19; ++index)
                this.Master.UpdateEQ(index, 0, true);
        }

        /// <summary>
        /// Clicks on the empty panel and on the text labels end drag mode without changing any
        /// band.
        /// </summary>
        private void panelEQ_Click(object sender, EventArgs e)
        {
            if (this.checkBox4.Checked)
                this.checkBox4.Checked = false;
        }

        private void panelButtons_Paint(object sender, PaintEventArgs e)
        {
        }

        /// <summary>
        /// Marks the close as irregular. Only in mode 0 does the form then close and return true,
        /// so SaveEQ skips writing. In modes 1 and 2 the flag stays set, nothing closes and false
        /// is returned.
        /// </summary>
        public bool irregularClose()
        {
            this.isIrregularClose = true;
            if (this.eqMode == 0)
            {
                this.isIrregularClose = true;
                this.Close();
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Mode 2 only restores a control on the main form. Modes 0 and 1 free the recording device
        /// in case an analysis was still running, save the gains and re-enable the main form's EQ
        /// controls.
        /// </summary>
        private void FormEQ_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (this.eqMode == 2)
            {
                this.Master.btn_showAutoOffset_Visible();
            }
            else
            {
                Bass.BASS_RecordFree();
                this.SaveEQ(false);
                this.Master.EQ_GUI_Enable();
            }
        }

        /// <summary>
        /// Encodes band i as one character for gain + 15 and prepends the marker when the equalizer
        /// is off. Mode 0 writes the string through WriteNewValue unless the close is irregular.
        /// Mode 1 stores it in GeneralSettings only when the equalizer is on or forceSave is true,
        /// and mode 2 writes nothing. So closing mode 1 with the equalizer off, where forceSave is
        /// false, keeps the previous setting.
        /// </summary>
        private void SaveEQ(bool forceSave)
        {
            string eqString = "";
            for (int index = 0; index < 19; ++index)
            {
                int storedGain = this.Master.GainList[index] + 15;
                eqString += this.Master.Get36baseStr(storedGain, 1, false);
            }
            if (!this.checkBoxEQ.Checked)
                eqString = StringDecoder.DecodeString("^") + eqString;
            if (this.eqMode == 0 && !this.isIrregularClose)
            {
                this.Master.WriteNewValue(StringDecoder.DecodeString("gŰ"), eqString, 0);
                return;
            }
            if (this.eqMode == 1 && (this.checkBoxEQ.Checked | forceSave))
            {
                this.Master.GeneralSettings[StringDecoder.DecodeString("gŰ")] = (JToken)eqString;
            }
        }

        private void panelLeft_Paint(object sender, PaintEventArgs e)
        {
        }

        /// <summary>
        /// For a CheckBox, Checked already holds the new state when Click is raised, so that state
        /// is passed on as the on/off value. Mode 0 goes to PrivateEQButton; modes 1 and 2 go to
        /// BossEQButton.
        /// </summary>
        private void checkBoxEQ_Click(object sender, EventArgs e)
        {
            switch (this.eqMode)
            {
                case 0:
                    if (this.checkBoxEQ.Checked)
                    {
                        this.Master.PrivateEQButton(true, true);
                        break;
                    }
                    this.Master.PrivateEQButton(false, true);
                    break;
                default:
                    if (this.checkBoxEQ.Checked)
                    {
                        this.Master.BossEQButton(true, true);
                        break;
                    }
                    this.Master.BossEQButton(false, true);
                    break;
            }
        }

        /// <summary>
        /// Header cells report index -1 and are skipped; for any other cell, the right-clicked cell
        /// becomes selected.
        /// </summary>
        private void dataGridViewPreset_CellContextMenuStripNeeded(object sender, DataGridViewCellContextMenuStripNeededEventArgs e)
        {
            if (e.RowIndex < 0 || e.ColumnIndex < 0)
                return;
            this.dataGridViewPreset[e.ColumnIndex, e.RowIndex].Selected = true;
        }

        /// <summary>
        /// Negation keeps every gain in range because -15..15 is symmetric; 7 becomes -7.
        /// </summary>
        private void buttonInvert_Click(object sender, EventArgs e)
        {
            for (int index = 0; index < 19; ++index)
                this.Master.UpdateEQ(index, this.Master.GainList[index] * -1, true);
        }

        private void buttonMax_Click(object sender, EventArgs e)
        {
            for (int index = 0; index < 19; ++index)
                this.Master.UpdateEQ(index, 15, true);
        }

        private void buttonMin_Click(object sender, EventArgs e)
        {
            for (int index = 0; index < 19; ++index)
                this.Master.UpdateEQ(index, -15, true);
        }

        /// <summary>
        /// Each band rises one step and stops at 15, so 14 and 15 both end at 15.
        /// </summary>
        private void buttonUp_Click(object sender, EventArgs e)
        {
            for (int index = 0; index < 19; ++index)
            {
                int gain = this.Master.GainList[index] + 1;
                if (gain > 15)
                    gain = 15;
                this.Master.UpdateEQ(index, gain, true);
            }
        }

        /// <summary>
        /// Each band falls one step and stops at -15, so -14 and -15 both end at -15.
        /// </summary>
        private void buttonDown_Click(object sender, EventArgs e)
        {
            for (int index = 0; index < 19; ++index)
            {
                int gain = this.Master.GainList[index] - 1;
                if (gain < -15)
                    gain = -15;
                this.Master.UpdateEQ(index, gain, true);
            }
        }

        /// <summary>
        /// Applies a clicked preset. Only a single selected row counts, which also filters out the
        /// zero-row event raised by each ClearSelection here. While registering, or with the
        /// equalizer off, the selection is dropped; the off case also shows message 101.
        /// </summary>
        private void dataGridViewPreset_SelectionChanged(object sender, EventArgs e)
        {
            if (!this.isLoaded || this.dataGridViewPreset.SelectedRows.Count != 1)
                return;
            if (this.isRegistering)
            {
                this.dataGridViewPreset.ClearSelection();
                return;
            }
            if (!this.checkBoxEQ.Checked)
            {
                this.dataGridViewPreset.ClearSelection();
                this.Master.msg(101, "");
                return;
            }
            // Both cells are looked up by column name. The data string is decoded like the stored
            // string in ApplyEQString: one character per band, minus 15.
            string eqString = this.dataGridViewPreset.SelectedRows[0].Cells[StringDecoder.DecodeString("`Ţɶ͠")].Value.ToString();
            string presetName = this.dataGridViewPreset.SelectedRows[0].Cells[StringDecoder.DecodeString("jŢɯͤ")].Value.ToString();
            for (int index = 0; index < 19; ++index)
            {
                int EQGain = this.Master.Get10BaseInt(eqString[index].ToString()) - 15;
                this.Master.UpdateEQ(index, EQGain, true);
            }
            // Setting the name raises TextChanged, which finds this preset and shows the register
            // button with the overwrite caption.
            this.textBoxName.Text = presetName;
            this.dataGridViewPreset.ClearSelection();
        }

        /// <summary>
        /// Shows or hides the register button and picks its caption; an empty name hides it. Any
        /// exception during the lookup, such as a missing column, falls back to the new-preset
        /// caption.
        /// </summary>
        private void textBoxName_TextChanged(object sender, EventArgs e)
        {
            if (!this.isLoaded)
                return;
            string presetName = this.textBoxName.Text;
            if (presetName == "")
            {
                this.buttonRegister.Visible = false;
                return;
            }
            try
            {
                if (this.Master.EQTable.Rows.Cast<DataRow>().Where(row => row[StringDecoder.DecodeString("jŢɯͤ")].ToString() == presetName).Any())
                    this.buttonRegister.Text = this.registerButtonTexts[1];
                else
                    this.buttonRegister.Text = this.registerButtonTexts[0];
            }
            catch (Exception)
            {
                this.buttonRegister.Text = this.registerButtonTexts[0];
            }
            this.buttonRegister.Visible = true;
        }

        /// <summary>
        /// Saves the current gains as a preset under the typed name, and the button caption decides
        /// how. With the new-preset caption, a row is added to Master.EQTable and the grid is
        /// rebound; otherwise the grid row with the same name gets the new data string. A label
        /// then flashes for 300 or 200 ms, drawn at once and held by blocking the UI thread with
        /// Thread.Sleep.
        /// </summary>
        private void buttonRegister_Click(object sender, EventArgs e)
        {
            this.isRegistering = true;
            string eqString = "";
            for (int index = 0; index < 19; ++index)
            {
                int storedGain = this.Master.GainList[index] + 15;
                eqString += this.Master.Get36baseStr(storedGain, 1, false);
            }
            string presetName = this.textBoxName.Text;
            if (this.buttonRegister.Text == this.registerButtonTexts[0])
            {
                DataRow newRow = this.Master.EQTable.NewRow();
                newRow[StringDecoder.DecodeString("jŢɯͤ")] = presetName;
                newRow[StringDecoder.DecodeString("`Ţɶ͠")] = eqString;
                this.Master.EQTable.Rows.Add(newRow);
                this.DataView = new DataView(this.Master.EQTable);
                this.BindPresetGrid(this.DataView);
                // Clearing the name hides the button through TextChanged. presetName still holds
                // the name for the lookup at the end.
                this.textBoxName.Text = "";
                this.dataGridViewPreset.ClearSelection();
                this.label42.Visible = true;
                this.label42.Refresh();
                Thread.Sleep(300);
                this.label42.Visible = false;
            }
            else
            {
                string keyValue = this.textBoxName.Text;
                try
                {
                    // First throws when no grid row has that name. The catch then shows message
                    // 103 and clears the flag before returning.
                    this.dataGridViewPreset.Rows.Cast<DataGridViewRow>().First<DataGridViewRow>(row => row.Cells[StringDecoder.DecodeString("jŢɯͤ")].Value.Equals(keyValue)).Cells[StringDecoder.DecodeString("`Ţɶ͠")].Value = eqString;
                }
                catch (Exception)
                {
                    this.Master.msg(103, "");
                    this.isRegistering = false;
                    return;
                }
                this.label42.Visible = true;
                this.label42.Refresh();
                Thread.Sleep(200);
                this.label42.Visible = false;
            }
            // Ends the edit on both the grid and the current row's DataRowView, so the change is
            // committed to the bound DataTable.
            this.dataGridViewPreset.EndEdit();
            ((DataRowView)this.dataGridViewPreset.CurrentRow.DataBoundItem).EndEdit();
            DataGridViewRow savedRow = this.dataGridViewPreset.Rows.Cast<DataGridViewRow>().FirstOrDefault<DataGridViewRow>(row => row.Cells[StringDecoder.DecodeString("jŢɯͤ")].Value.Equals(presetName));
            // The flag is cleared before the row is selected, so selecting it runs
            // SelectionChanged. That reapplies the saved gains and puts the name back into
            // textBoxName.
            this.isRegistering = false;
            if (savedRow == null)
                return;
            savedRow.Selected = true;
        }

        /// <summary>
        /// Reloads the gains last stored for the current mode, dropping the marker as Load does;
        /// mode 2 has no store and does nothing. The on/off state is left unchanged.
        /// </summary>
        private void buttonRevert_Click(object sender, EventArgs e)
        {
            string eqString = "";
            switch (this.eqMode)
            {
                case 1:
                    eqString = this.Master.GeneralSettings[StringDecoder.DecodeString("gŰ")].ToString().Replace(StringDecoder.DecodeString("^"), "");
                    break;
                case 0:
                    eqString = this.Master.priv_eq.Replace(StringDecoder.DecodeString("^"), "");
                    break;
                default:
                    return;
            }
            for (int index = 0; index < 19; ++index)
            {
                int gain = this.Master.Get10BaseInt(eqString[index].ToString()) - 15;
                this.Master.UpdateEQ(index, gain, true);
            }
        }

        /// <summary>
        /// A right-button release deletes the preset under the pointer, with isLoaded false
        /// meanwhile so the selection and text events it raises are ignored. Delete on the
        /// DataRowView marks the DataRow deleted in Master.EQTable, and the view drops it. A row
        /// index outside the rows, such as -1 for a header, throws and shows message 103.
        /// </summary>
        private void dataGridViewPreset_CellMouseUp(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right)
                return;
            this.isLoaded = false;
            DataGridViewRow row = null;
            try
            {
                row = this.dataGridViewPreset.Rows[e.RowIndex];
                ((DataRowView)row.DataBoundItem).Delete();
            }
            catch (Exception)
            {
                this.Master.msg(103, "");
                this.isLoaded = true;
                return;
            }
            this.dataGridViewPreset.ClearSelection();
            this.AdjustGridWidth();
            this.isLoaded = true;
            // Cleared only after isLoaded is restored, so TextChanged runs and hides the register
            // button.
            this.textBoxName.Text = "";
        }

        /// <summary>
        /// forceSave lets mode 1 store the gains even with the equalizer off, marked as off.
        /// </summary>
        private void buttonSave_Click(object sender, EventArgs e)
        {
            this.SaveEQ(true);
            this.label42.Visible = true;
            this.label42.Refresh();
            Thread.Sleep(300);
            this.label42.Visible = false;
        }

        /// <summary>
        /// This handler and the two below restyle the sending checkbox through the main form
        /// whenever its check state or visibility changes.
        /// </summary>
        private void checkBoxEQ_CheckedChanged(object sender, EventArgs e)
        {
            this.Master.AdjustTextColorAndHoverColorOnTheCheckbox(sender, false);
        }

        /// <summary>
        /// Applies the main form's colors to the form, the grid and every control returned by
        /// GetAllControls. It uses dynamic member access, so any control type can be handled.
        /// Controls whose names are shorter than three characters are skipped. For the rest, the
        /// last three characters of the name are looked up in Master.elems to find the control's
        /// text and tooltip.
        /// </summary>
        private void ApplyColors()
        {
            Color backColor = this.Master.bkColor;
            Color foreColor = this.Master.foreColor;
            Color checkBoxColor = this.Master.checkBoxColor;
            Color subColor = this.Master.subColor;
            this.BackColor = backColor;
            this.ForeColor = foreColor;
            this.dataGridViewPreset.RowsDefaultCellStyle.BackColor = backColor;
            this.dataGridViewPreset.BackgroundColor = backColor;
            string[] elems = this.Master.elems;
            object[] controls = this.Master.GetAllControls(this);
            for (int i = 0; i < controls.Length; ++i)
            {
                object control = controls[i];
                // Reads each control's Name dynamically and converts it to a string.
                string name = ConvertDynamic(ref SiteCache.ToStringSite, GetDynamicMember(ref SiteCache.NameGetSite, StringDecoder.DecodeString("JŢɯͤ"), control));
                if (name.Length < 3)
                    continue;
                SetDynamicColor(ref SiteCache.ShortNameColorSite, StringDecoder.DecodeString(""), control, foreColor);
                if (name.IndexOf(StringDecoder.DecodeString("cŶɢͯѤ")) == 0)
                    SetDynamicColor(ref SiteCache.PrefixColorSite, StringDecoder.DecodeString(""), control, foreColor);
                else
                    SetDynamicColor(ref SiteCache.BackColorSite, StringDecoder.DecodeString(""), control, backColor);
                // Controls without this inner member throw here and are left as they are.
                try
                {
                    object inner = GetDynamicMember(ref SiteCache.InnerGetSite, StringDecoder.DecodeString(""), control);
                    SetDynamicColor(ref SiteCache.InnerColorSite, StringDecoder.DecodeString(""), inner, foreColor);
                }
                catch (Exception)
                {
                }
                if (name.ToLower().IndexOf(StringDecoder.DecodeString("")) == 0)
                {
                    object textPart = GetDynamicMember(ref SiteCache.TextGetSite, StringDecoder.DecodeString(""), control);
                    SetDynamicColor(ref SiteCache.LowerPrefixColorSite, StringDecoder.DecodeString(""), textPart, checkBoxColor);
                }
                // Controls whose names contain this substring get five more color assignments, on
                // the control itself and on three of its nested members.
                if (name.IndexOf(StringDecoder.DecodeString("\\Ŋɖ")) > -1)
                {
                    SetDynamicColor(ref SiteCache.SeparatorColorSite, StringDecoder.DecodeString(""), control, backColor);
                    SetDynamicColor(ref SiteCache.SeparatorBackSite, StringDecoder.DecodeString(""), GetDynamicMember(ref SiteCache.SeparatorGetSite, StringDecoder.DecodeString(""), control), backColor);
                    SetDynamicColor(ref SiteCache.HoverColorSite, StringDecoder.DecodeString(""), GetDynamicMember(ref SiteCache.BackGetSite, StringDecoder.DecodeString(""), control), subColor);
                    SetDynamicColor(ref SiteCache.ActiveColorSite, StringDecoder.DecodeString(""), GetDynamicMember(ref SiteCache.HoverGetSite, StringDecoder.DecodeString(""), control), subColor);
                    SetDynamicColor(ref SiteCache.ActiveBackSite, StringDecoder.DecodeString(""), GetDynamicMember(ref SiteCache.ActiveGetSite, StringDecoder.DecodeString(""), control), backColor);
                }
                name = name.Substring(name.Length - 3);
                int elemIndex = Array.IndexOf<string>(elems, name);
                if (elemIndex <= -1)
                    continue;
                // Walks forward from the match, skipping entries whose first character equals the
                // marker and stopping at an empty or any other entry. That entry is the text and
                // the next one is the tooltip. For entries [name, marker entry, text, tip], the
                // walk skips one entry.
                int pos = elemIndex;
                while (true)
                {
                    ++pos;
                    if (elems[pos].Length <= 0)
                        break;
                    if (elems[pos].Substring(0, 1) == StringDecoder.DecodeString("^"))
                        continue;
                    break;
                }
                string text = elems[pos];
                // The same decoded replacement is applied to the text and to the tooltip.
                string tip = elems[pos + 1].Replace(StringDecoder.DecodeString("^ů"), StringDecoder.DecodeString("\u000B"));
                if (text != StringDecoder.DecodeString(""))
                {
                    if (SiteCache.TextSetSite == null)
                        SiteCache.TextSetSite = CallSite<Func<CallSite, object, string, object>>.Create(Binder.SetMember(CSharpBinderFlags.None, StringDecoder.DecodeString("PŦɺ͵"), typeof(FormEQ), new CSharpArgumentInfo[] { CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null), CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null) }));
                    SiteCache.TextSetSite.Target(SiteCache.TextSetSite, control, text.Replace(StringDecoder.DecodeString("^ů"), StringDecoder.DecodeString("\u000B")));
                    // For the control whose name suffix matches this string, the new text is split
                    // on commas. Its first piece becomes the new-preset caption and its last the
                    // overwrite caption, so a text with no comma makes both captions the same.
                    if (name == StringDecoder.DecodeString("\\ŊȰ"))
                    {
                        if (SiteCache.SplitSite == null)
                            SiteCache.SplitSite = CallSite<Func<CallSite, object, char, object>>.Create(Binder.InvokeMember(CSharpBinderFlags.None, StringDecoder.DecodeString("VŴɯͫѵ"), null, typeof(FormEQ), new CSharpArgumentInfo[] { CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null), CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType | CSharpArgumentInfoFlags.Constant, null) }));
                        object value = GetDynamicMember(ref SiteCache.ValueGetSite, StringDecoder.DecodeString("PŦɺ͵"), control);
                        string[] parts = ConvertDynamic(ref SiteCache.StringArrayConvertSite, SiteCache.SplitSite.Target(SiteCache.SplitSite, value, ','));
                        this.registerButtonTexts[0] = parts[0];
                        this.registerButtonTexts[1] = parts[parts.Length - 1];
                    }
                    else if (name == StringDecoder.DecodeString("\\Ŋɕ"))
                    {
                        this.analyzeButtonText = ConvertDynamic(ref SiteCache.StringConvertSite, GetDynamicMember(ref SiteCache.SecondValueGetSite, StringDecoder.DecodeString("PŦɺ͵"), control));
                    }
                }
                // Failures while setting the tooltip are ignored, so one control can't stop the
                // loop.
                try
                {
                    if (SiteCache.SetToolTipSite == null)
                        SiteCache.SetToolTipSite = CallSite<Action<CallSite, ToolTip, object, string>>.Create(Binder.InvokeMember(CSharpBinderFlags.ResultDiscarded, StringDecoder.DecodeString(""), null, typeof(FormEQ), new CSharpArgumentInfo[] { CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null), CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null), CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null) }));
                    SiteCache.SetToolTipSite.Target(SiteCache.SetToolTipSite, this.toolTip1, control, tip);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Creates the cached site on first use and binds memberName at that moment. Later calls
        /// reuse that binding whatever name they pass, so each SiteCache field must always be used
        /// with a single member name.
        /// </summary>
        private static object GetDynamicMember(ref CallSite<Func<CallSite, object, object>> site, string memberName, object target)
        {
            if (site == null)
                site = CallSite<Func<CallSite, object, object>>.Create(Binder.GetMember(CSharpBinderFlags.None, memberName, typeof(FormEQ), new CSharpArgumentInfo[] { CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null) }));
            return site.Target(site, target);
        }

        /// <summary>
        /// Uses the same lazy binding as GetDynamicMember, for setting a Color-typed member.
        /// </summary>
        private static void SetDynamicColor(ref CallSite<Func<CallSite, object, Color, object>> site, string memberName, object target, Color color)
        {
            if (site == null)
                site = CallSite<Func<CallSite, object, Color, object>>.Create(Binder.SetMember(CSharpBinderFlags.None, memberName, typeof(FormEQ), new CSharpArgumentInfo[] { CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null), CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null) }));
            site.Target(site, target, color);
        }

        /// <summary>
        /// Lazily binds a conversion of a dynamic value to T and applies it.
        /// </summary>
        private static T ConvertDynamic<T>(ref CallSite<Func<CallSite, object, T>> site, object value)
        {
            if (site == null)
                site = CallSite<Func<CallSite, object, T>>.Create(Binder.Convert(CSharpBinderFlags.None, typeof(T), typeof(FormEQ)));
            return site.Target(site, value);
        }

        /// <summary>
        /// Every 50 ms, writes the levels returned by fft_Hz for the recording channel into the
        /// bands, using the first 19 values, one per band. An empty result stops the analysis and
        /// shows message 37.
        /// </summary>
        private void timerAnalyze_Tick(object sender, EventArgs e)
        {
            int[] bandLevels = this.Master.fft_Hz(this.Master.recChannel);
            if (bandLevels.Length < 1)
            {
                this.StopAnalyze();
                this.Master.msg(37, "");
                return;
            }
            for (int index = 0; index < 19; ++index)
            {
                int chGain = (int)Math.Round((double)bandLevels[index]);
                this.Master.UpdateEQ(index, chGain, true);
            }
        }

        /// <summary>
        /// Ignored unless the button shows the idle caption, so clicks during the countdown do
        /// nothing. If StartRec returns -1, the method returns before any timer starts. Otherwise
        /// the analysis ticks every 50 ms and the countdown every second.
        /// </summary>
        private void buttonAnalyze_Click(object sender, EventArgs e)
        {
            if (this.buttonAnalyze.Text != this.analyzeButtonText)
                return;
            this.timerAnalyze.Stop();
            if (this.Master.StartRec(false) == -1)
                return;
            this.buttonAnalyze.Text = StringDecoder.DecodeString("WšɢͦѸ");
            this.buttonAnalyze.Refresh();
            this.countDown = 0;
            this.timerAnalyze.Interval = 50;
            this.timerAnalyze.Start();
            this.timerCountdown.Start();
        }

        /// <summary>
        /// Ticks 0, 1 and 2, after 1, 2 and 3 s, change the caption. Tick 3, after about 4 s, stops
        /// the analysis, so around 80 analysis ticks run. The next start resets countDown.
        /// </summary>
        private void timerCountdown_Tick(object sender, EventArgs e)
        {
            switch (this.countDown)
            {
                case 0:
                    this.buttonAnalyze.Text = StringDecoder.DecodeString("2");
                    this.buttonAnalyze.Refresh();
                    break;
                case 1:
                    this.buttonAnalyze.Text = StringDecoder.DecodeString("3");
                    this.buttonAnalyze.Refresh();
                    break;
                case 2:
                    this.buttonAnalyze.Text = StringDecoder.DecodeString("0");
                    this.buttonAnalyze.Refresh();
                    break;
                case 3:
                    this.StopAnalyze();
                    break;
            }
            this.countDown = this.countDown + 1;
        }

        /// <summary>
        /// Stops both timers and frees the recording device, then restores the idle caption so the
        /// button accepts clicks again.
        /// </summary>
        private void StopAnalyze()
        {
            this.timerAnalyze.Stop();
            Bass.BASS_RecordFree();
            this.timerCountdown.Stop();
            this.buttonAnalyze.Text = this.analyzeButtonText;
            this.buttonAnalyze.Refresh();
        }

        private void checkBoxEQ_VisibleChanged(object sender, EventArgs e)
        {
            this.Master.AdjustTextColorAndHoverColorOnTheCheckbox(sender, false);
        }

        private void checkBox4_CheckedChanged(object sender, EventArgs e)
        {
            this.Master.AdjustTextColorAndHoverColorOnTheCheckbox(sender, false);
        }

        /// <summary>
        /// Disposes the tooltip and timers held in components along with the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
                this.components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds a three-column table holding the EQ panel, the button column and the preset grid.
        /// Each of the 19 bands is a 300-pixel gray bar with a 150-pixel overlay (gain 0) at the
        /// same spot. The timers run at 10, 50 and 1000 ms. This method also wires most event
        /// handlers and sets the default title, which selects mode 0.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FormEQ));
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.panel4 = new Panel();
            this.dataGridViewPreset = new DataGridView();
            this.panelLeft = new Panel();
            this.textBoxName = new TextBox();
            this.panelEQ = new Panel();
            this.label43 = new Label();
            this.label39 = new Label();
            this.label40 = new Label();
            this.label41 = new Label();
            this.label44 = new Label();
            this.label45 = new Label();
            this.label6 = new Label();
            this.label5 = new Label();
            this.label18 = new Label();
            this.label17 = new Label();
            this.label20 = new Label();
            this.label19 = new Label();
            this.label31 = new Label();
            this.label30 = new Label();
            this.label33 = new Label();
            this.label32 = new Label();
            this.label35 = new Label();
            this.label34 = new Label();
            this.label37 = new Label();
            this.label36 = new Label();
            this.label29 = new Label();
            this.label8 = new Label();
            this.label4 = new Label();
            this.label1 = new Label();
            this.label38 = new Label();
            this.label2 = new Label();
            this.label7 = new Label();
            this.label3 = new Label();
            this.label22 = new Label();
            this.label21 = new Label();
            this.label24 = new Label();
            this.label23 = new Label();
            this.label26 = new Label();
            this.label25 = new Label();
            this.label28 = new Label();
            this.label27 = new Label();
            this.label10 = new Label();
            this.label9 = new Label();
            this.label12 = new Label();
            this.label11 = new Label();
            this.label14 = new Label();
            this.label13 = new Label();
            this.label16 = new Label();
            this.label15 = new Label();
            this.buttonAnalyze = new Button();
            this.checkBox4 = new CheckBox();
            this.panelButtons = new Panel();
            this.label42 = new Label();
            this.buttonSave = new Button();
            this.buttonRevert = new Button();
            this.buttonMax = new Button();
            this.buttonMin = new Button();
            this.buttonDown = new Button();
            this.buttonUp = new Button();
            this.buttonRegister = new Button();
            this.buttonFlat = new Button();
            this.buttonInvert = new Button();
            this.checkBoxEQ = new CheckBox();
            this.toolTip1 = new ToolTip(this.components);
            this.timerRefresh = new System.Windows.Forms.Timer(this.components);
            this.timerAnalyze = new System.Windows.Forms.Timer(this.components);
            this.timerCountdown = new System.Windows.Forms.Timer(this.components);
            this.tableLayoutPanel1.SuspendLayout();
            this.panel4.SuspendLayout();
            ((ISupportInitialize)this.dataGridViewPreset).BeginInit();
            this.panelLeft.SuspendLayout();
            this.panelEQ.SuspendLayout();
            this.panelButtons.SuspendLayout();
            this.SuspendLayout();
            // tableLayoutPanel1
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 550f));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 85f));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel1.Controls.Add(this.panel4, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.panelLeft, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.panelButtons, 1, 0);
            this.tableLayoutPanel1.Dock = DockStyle.Fill;
            this.tableLayoutPanel1.Location = new Point(0, 0);
            this.tableLayoutPanel1.Name = StringDecoder.DecodeString("");
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            this.tableLayoutPanel1.Size = new Size(828, 448);
            this.tableLayoutPanel1.TabIndex = 0;
            // panel4
            this.panel4.Controls.Add(this.dataGridViewPreset);
            this.panel4.Dock = DockStyle.Fill;
            this.panel4.Location = new Point(638, 3);
            this.panel4.Name = StringDecoder.DecodeString("");
            this.panel4.Size = new Size(200, 442);
            this.panel4.TabIndex = 10;
            // dataGridViewPreset
            this.dataGridViewPreset.AllowUserToAddRows = false;
            this.dataGridViewPreset.AllowUserToDeleteRows = false;
            this.dataGridViewPreset.AllowUserToResizeColumns = false;
            this.dataGridViewPreset.AllowUserToResizeRows = false;
            this.dataGridViewPreset.BackgroundColor = Color.FromArgb(20, 20, 20);
            this.dataGridViewPreset.BorderStyle = BorderStyle.None;
            this.dataGridViewPreset.CellBorderStyle = DataGridViewCellBorderStyle.None;
            this.dataGridViewPreset.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewPreset.ColumnHeadersVisible = false;
            dataGridViewCellStyle1.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = Color.Black;
            dataGridViewCellStyle1.Font = new Font(StringDecoder.DecodeString("AŘȪ͜сԧفݪࡰ५੫ୢ"), 9f, FontStyle.Regular, GraphicsUnit.Point, (byte)128);
            dataGridViewCellStyle1.ForeColor = SystemColors.ControlLight;
            dataGridViewCellStyle1.SelectionBackColor = SystemColors.ControlDarkDark;
            dataGridViewCellStyle1.SelectionForeColor = SystemColors.GradientInactiveCaption;
            dataGridViewCellStyle1.WrapMode = DataGridViewTriState.False;
            this.dataGridViewPreset.DefaultCellStyle = dataGridViewCellStyle1;
            this.dataGridViewPreset.GridColor = Color.Black;
            this.dataGridViewPreset.Location = new Point(-5, -3);
            this.dataGridViewPreset.MultiSelect = false;
            this.dataGridViewPreset.Name = StringDecoder.DecodeString("");
            this.dataGridViewPreset.ReadOnly = true;
            this.dataGridViewPreset.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
            this.dataGridViewPreset.RowHeadersVisible = false;
            dataGridViewCellStyle2.BackColor = Color.Transparent;
            dataGridViewCellStyle2.Font = new Font(StringDecoder.DecodeString(""), 12f, FontStyle.Regular, GraphicsUnit.Point, (byte)128);
            dataGridViewCellStyle2.ForeColor = SystemColors.GradientActiveCaption;
            dataGridViewCellStyle2.SelectionBackColor = SystemColors.GradientActiveCaption;
            dataGridViewCellStyle2.SelectionForeColor = Color.MidnightBlue;
            this.dataGridViewPreset.RowsDefaultCellStyle = dataGridViewCellStyle2;
            this.dataGridViewPreset.RowTemplate.Height = 21;
            this.dataGridViewPreset.ScrollBars = ScrollBars.Vertical;
            this.dataGridViewPreset.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dataGridViewPreset.ShowCellToolTips = false;
            this.dataGridViewPreset.Size = new Size(216, 453);
            this.dataGridViewPreset.TabIndex = 14;
            this.dataGridViewPreset.TabStop = false;
            this.toolTip1.SetToolTip(this.dataGridViewPreset, StringDecoder.DecodeString(""));
            this.dataGridViewPreset.CellContextMenuStripNeeded += new DataGridViewCellContextMenuStripNeededEventHandler(this.dataGridViewPreset_CellContextMenuStripNeeded);
            this.dataGridViewPreset.CellMouseUp += new DataGridViewCellMouseEventHandler(this.dataGridViewPreset_CellMouseUp);
            this.dataGridViewPreset.SelectionChanged += new EventHandler(this.dataGridViewPreset_SelectionChanged);
            // panelLeft
            this.panelLeft.Controls.Add(this.textBoxName);
            this.panelLeft.Controls.Add(this.panelEQ);
            this.panelLeft.Controls.Add(this.buttonAnalyze);
            this.panelLeft.Controls.Add(this.checkBox4);
            this.panelLeft.Dock = DockStyle.Fill;
            this.panelLeft.Location = new Point(3, 3);
            this.panelLeft.Name = StringDecoder.DecodeString("");
            this.panelLeft.Size = new Size(544, 442);
            this.panelLeft.TabIndex = 1;
            this.panelLeft.Paint += new PaintEventHandler(this.panelLeft_Paint);
            // textBoxName
            this.textBoxName.BackColor = Color.FromArgb(20, 20, 20);
            this.textBoxName.BorderStyle = BorderStyle.FixedSingle;
            this.textBoxName.Font = new Font(StringDecoder.DecodeString(""), 9f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.textBoxName.ForeColor = SystemColors.ControlDark;
            this.textBoxName.Location = new Point(391, 413);
            this.textBoxName.MaxLength = 100;
            this.textBoxName.Name = StringDecoder.DecodeString("");
            this.textBoxName.Size = new Size(153, 23);
            this.textBoxName.TabIndex = 12;
            this.toolTip1.SetToolTip(this.textBoxName, StringDecoder.DecodeString(""));
            this.textBoxName.TextChanged += new EventHandler(this.textBoxName_TextChanged);
            // panelEQ
            this.panelEQ.BackColor = Color.Transparent;
            this.panelEQ.BorderStyle = BorderStyle.FixedSingle;
            this.panelEQ.Controls.Add(this.label43);
            this.panelEQ.Controls.Add(this.label39);
            this.panelEQ.Controls.Add(this.label40);
            this.panelEQ.Controls.Add(this.label41);
            this.panelEQ.Controls.Add(this.label44);
            this.panelEQ.Controls.Add(this.label45);
            this.panelEQ.Controls.Add(this.label6);
            this.panelEQ.Controls.Add(this.label5);
            this.panelEQ.Controls.Add(this.label18);
            this.panelEQ.Controls.Add(this.label17);
            this.panelEQ.Controls.Add(this.label20);
            this.panelEQ.Controls.Add(this.label19);
            this.panelEQ.Controls.Add(this.label31);
            this.panelEQ.Controls.Add(this.label30);
            this.panelEQ.Controls.Add(this.label33);
            this.panelEQ.Controls.Add(this.label32);
            this.panelEQ.Controls.Add(this.label35);
            this.panelEQ.Controls.Add(this.label34);
            this.panelEQ.Controls.Add(this.label37);
            this.panelEQ.Controls.Add(this.label36);
            this.panelEQ.Controls.Add(this.label29);
            this.panelEQ.Controls.Add(this.label8);
            this.panelEQ.Controls.Add(this.label4);
            this.panelEQ.Controls.Add(this.label1);
            this.panelEQ.Controls.Add(this.label38);
            this.panelEQ.Controls.Add(this.label2);
            this.panelEQ.Controls.Add(this.label7);
            this.panelEQ.Controls.Add(this.label3);
            this.panelEQ.Controls.Add(this.label22);
            this.panelEQ.Controls.Add(this.label21);
            this.panelEQ.Controls.Add(this.label24);
            this.panelEQ.Controls.Add(this.label23);
            this.panelEQ.Controls.Add(this.label26);
            this.panelEQ.Controls.Add(this.label25);
            this.panelEQ.Controls.Add(this.label28);
            this.panelEQ.Controls.Add(this.label27);
            this.panelEQ.Controls.Add(this.label10);
            this.panelEQ.Controls.Add(this.label9);
            this.panelEQ.Controls.Add(this.label12);
            this.panelEQ.Controls.Add(this.label11);
            this.panelEQ.Controls.Add(this.label14);
            this.panelEQ.Controls.Add(this.label13);
            this.panelEQ.Controls.Add(this.label16);
            this.panelEQ.Controls.Add(this.label15);
            this.panelEQ.Location = new Point(3, 4);
            this.panelEQ.Name = StringDecoder.DecodeString("");
            this.panelEQ.Size = new Size(541, 402);
            this.panelEQ.TabIndex = 1;
            this.panelEQ.Click += new EventHandler(this.panelEQ_Click);
            // label43
            this.label43.BackColor = SystemColors.ControlDarkDark;
            this.label43.BorderStyle = BorderStyle.FixedSingle;
            this.label43.ForeColor = SystemColors.GradientActiveCaption;
            this.label43.Location = new Point(494, 197);
            this.label43.Name = StringDecoder.DecodeString("");
            this.label43.Size = new Size(25, 1);
            this.label43.TabIndex = 39;
            // label39
            this.label39.BackColor = Color.Black;
            this.label39.BorderStyle = BorderStyle.FixedSingle;
            this.label39.ForeColor = SystemColors.GradientActiveCaption;
            this.label39.Location = new Point(4, 197);
            this.label39.Name = StringDecoder.DecodeString("");
            this.label39.Size = new Size(25, 1);
            this.label39.TabIndex = 36;
            // label40
            this.label40.AutoSize = true;
            this.label40.Font = new Font(StringDecoder.DecodeString(""), 9f, FontStyle.Regular, GraphicsUnit.Point, (byte)128);
            this.label40.ForeColor = SystemColors.ControlDark;
            this.label40.Location = new Point(495, 43);
            this.label40.Name = StringDecoder.DecodeString("");
            this.label40.Size = new Size(41, 15);
            this.label40.TabIndex = 38;
            this.label40.Text = StringDecoder.DecodeString(".ĵȶͦу");
            this.label40.Click += new EventHandler(this.panelEQ_Click);
            // label41
            this.label41.AutoSize = true;
            this.label41.Font = new Font(StringDecoder.DecodeString(""), 9f, FontStyle.Regular, GraphicsUnit.Point, (byte)128);
            this.label41.ForeColor = SystemColors.ControlDark;
            this.label41.Location = new Point(498, 337);
            this.label41.Name = StringDecoder.DecodeString("");
            this.label41.Size = new Size(38, 15);
            this.label41.TabIndex = 38;
            this.label41.Text = StringDecoder.DecodeString("(ĵȶͦу");
            this.label41.TextAlign = ContentAlignment.BottomLeft;
            this.label41.Click += new EventHandler(this.panelEQ_Click);
            // label44
            this.label44.Font = new Font(StringDecoder.DecodeString(""), 9.75f, FontStyle.Regular, GraphicsUnit.Point, (byte)128);
            this.label44.ForeColor = SystemColors.ControlDark;
            this.label44.Location = new Point(13, 10);
            this.label44.Name = StringDecoder.DecodeString("");
            this.label44.Size = new Size(503, 38);
            this.label44.TabIndex = 37;
            this.label44.Text = resources.GetString(StringDecoder.DecodeString(""));
            this.label44.TextAlign = ContentAlignment.TopCenter;
            this.label44.Click += new EventHandler(this.panelEQ_Click);
            // label45
            this.label45.BackColor = Color.Transparent;
            this.label45.Font = new Font(StringDecoder.DecodeString(""), 9.75f, FontStyle.Regular, GraphicsUnit.Point, (byte)128);
            this.label45.ForeColor = SystemColors.ControlDark;
            this.label45.Location = new Point(13, 350);
            this.label45.Name = StringDecoder.DecodeString("");
            this.label45.Size = new Size(503, 55);
            this.label45.TabIndex = 3;
            this.label45.Text = resources.GetString(StringDecoder.DecodeString(""));
            this.label45.TextAlign = ContentAlignment.TopCenter;
            this.label45.Click += new EventHandler(this.panelEQ_Click);
            // label6
            this.label6.BackColor = Color.Transparent;
            this.label6.BorderStyle = BorderStyle.FixedSingle;
            this.label6.ForeColor = SystemColors.GradientActiveCaption;
            this.label6.Location = new Point(379, 48);
            this.label6.Name = StringDecoder.DecodeString("gťɱ̳д");
            this.label6.Size = new Size(15, 150);
            this.label6.TabIndex = 35;
            this.label6.MouseMove += new MouseEventHandler(this.EQLabel_MouseMove);
            this.label6.MouseUp += new MouseEventHandler(this.EQLabel_MouseUp);
            // label5
            this.label5.BackColor = Color.Gray;
            this.label5.BorderStyle = BorderStyle.FixedSingle;
            this.label5.FlatStyle = FlatStyle.Flat;
            this.label5.Location = new Point(379, 48);
            this.label5.Name = StringDecoder.DecodeString("");
            this.label5.Size = new Size(15, 300);
            this.label5.TabIndex = 34;
            this.label5.MouseMove += new MouseEventHandler(this.EQLabel_MouseMove);
            this.label5.MouseUp += new MouseEventHandler(this.EQLabel_MouseUp);
            // label18
            this.label18.BackColor = Color.Transparent;
            this.label18.BorderStyle = BorderStyle.FixedSingle;
            this.label18.ForeColor = SystemColors.GradientActiveCaption;
            this.label18.Location = new Point(354, 48);
            this.label18.Name = StringDecoder.DecodeString("gťɱ̳е");
            this.label18.Size = new Size(15, 150);
            this.label18.TabIndex = 33;
            this.label18.MouseMove += new MouseEventHandler(this.EQLabel_MouseMove);
            this.label18.MouseUp += new MouseEventHandler(this.EQLabel_MouseUp);
            // label17
            this.label17.BackColor = Color.Gray;
            this.label17.BorderStyle = BorderStyle.FixedSingle;
            this.label17.FlatStyle = FlatStyle.Flat;
            this.label17.Location = new Point(354, 48);
            this.label17.Name = StringDecoder.DecodeString("");
            this.label17.Size = new Size(15, 300);
            this.label17.TabIndex = 32;
            this.label17.MouseMove += new MouseEventHandler(this.EQLabel_MouseMove);
            this.label17.MouseUp += new MouseEventHandler(this.EQLabel_MouseUp);
            // label20
            this.label20.BackColor = Color.Transparent;
            this.label20.BorderStyle = BorderStyle.FixedSingle;
            this.label20.ForeColor = SystemColors.GradientActiveCaption;
            this.label20.Location = new Point(329, 48);
            this.label20.Name = StringDecoder.DecodeString("gťɱ̳в");
            this.label20.Size = new Size(15, 150);
            this.label20.TabIndex = 31;
            this.label20.MouseMove += new MouseEventHandler(this.EQLabel_MouseMove);
            this.label20.MouseUp += new MouseEventHandler(this.EQLabel_MouseUp);
            // label19
            this.label19.BackColor = Color.Gray;
            this.label19.BorderStyle = BorderStyle.FixedSingle;
            this.label19.FlatStyle = FlatStyle.Flat;
            this.label19.Location = new Point(329, 48);
            this.label19.Name = StringDecoder.DecodeString("");
            this.label19.Size = new Size(15, 300);
            this.label19.TabIndex = 30;
            this.label19.MouseMove += new MouseEventHandler(this.EQLabel_MouseMove);
            this.label19.MouseUp += new MouseEventHandler(this.EQLabel_MouseUp);
            // label31
            this.label31.BackColor = Color.Transparent;
            this.label31.BorderStyle = BorderStyle.FixedSingle;
            this.label31.ForeColor = SystemColors.GradientActiveCaption;
            this.label31.Location = new Point(204, 48);
            this.label31.Name = StringDecoder.DecodeString("fŢɰ̹");
            this.label31.Size = new Size(15, 150);
            this.label31.TabIndex = 29;
            this.label31.MouseMove += new MouseEventHandler(this.EQLabel_MouseMove);
            this.label31.MouseUp += new MouseEventHandler(this.EQLabel_MouseUp);
            // label30
            this.label30.BackColor = Color.Gray;
            this.label30.BorderStyle = BorderStyle.FixedSingle;
            this.label30.FlatStyle = FlatStyle.Flat;
            this.label30.Location = new Point(204, 48);
            this.label30.Name = StringDecoder.DecodeString("");
            this.label30.Size = new Size(15, 300);
            this.label30.TabIndex = 28;
            this.label30.MouseMove += new MouseEventHandler(this.EQLabel_MouseMove);
            this.label30.MouseUp += new MouseEventHandler(this.EQLabel_MouseUp);
            // label33
            this.label33.BackColor = Color.Transparent;
            this.label33.BorderStyle = BorderStyle.FixedSingle;
            this.label33.ForeColor = SystemColors.GradientActiveCaption;
            this.label33.Location = new Point(179, 48);
            this.label33.Name = StringDecoder.DecodeString("fŢɰ̶");
            this.label33.Size = new Size(15, 150);
            this.label33.TabIndex = 27;
            this.label33.MouseMove += new MouseEventHandler(this.EQLabel_MouseMove);
            this.label33.MouseUp += new MouseEventHandler(this.EQLabel_MouseUp);
            // label32
            this.label32.BackColor = Color.Gray;
            this.label32.BorderStyle = BorderStyle.FixedSingle;
            this.label32.FlatStyle = FlatStyle.Flat;
            this.label32.Location = new Point(179, 48);
            this.label32.Name = StringDecoder.DecodeString("");
            this.label32.Size = new Size(15, 300);
            this.label32.TabIndex = 26;
            this.label32.MouseMove += new MouseEventHandler(this.EQLabel_MouseMove);
            this.label32.MouseUp += new MouseEventHandler(this.EQLabel_MouseUp);
            // label35
            this.label35.BackColor = Color.Transparent;
            this.label35.BorderStyle = BorderStyle.FixedSingle;
            this.label35.ForeColor = SystemColors.GradientActiveCaption;
            this.label35.Location = new Point(154, 48);
            this.label35.Name = StringDecoder.DecodeString("fŢɰ̷");
            this.label35.Size = new Size(15, 150);
            this.label35.TabIndex = 25;
            this.label35.MouseMove += new MouseEventHandler(this.EQLabel_MouseMove);
            this.label35.MouseUp += new MouseEventHandler(this.EQLabel_MouseUp);
            // label34
            this.label34.BackColor = Color.Gray;
            this.label34.BorderStyle = BorderStyle.FixedSingle;
            this.label34.FlatStyle = FlatStyle.Flat;
            this.label34.Location = new Point(154, 48);
            this.label34.Name = StringDecoder.DecodeString("");
            this.label34.Size = new Size(15, 300);
            this.label34.TabIndex = 24;
            this.label34.MouseMove += new MouseEventHandler(this.EQLabel_MouseMove);
            this.label34.MouseUp += new MouseEventHandler(this.EQLabel_MouseUp);
            // label37
            this.label37.BackColor = Color.Transparent;
            this.label37.BorderStyle = BorderStyle.FixedSingle;
            this.label37.ForeColor = SystemColors.GradientActiveCaption;
            this.label37.Location = new Point(129, 48);
            this.label37.Name = StringDecoder.DecodeString("fŢɰ̴");
            this.label37.Size = new Size(15, 150);
            this.label37.TabIndex = 23;
            this.label37.MouseMove += new MouseEventHandler(this.EQLabel_MouseMove);
            this.label37.MouseUp += new MouseEventHandler(this.EQLabel_MouseUp);
            // label36
            this.label36.BackColor = Color.Gray;
            this.label36.BorderStyle = BorderStyle.FixedSingle;
            this.label36.FlatStyle = FlatStyle.Flat;
            this.label36.Location = new Point(129, 48);
            this.label36.Name = StringDecoder.DecodeString("");
            this.label36.Size = new Size(15, 300);
            this.label36.TabIndex = 22;
            this.label36.MouseMove += new MouseEventHandler(this.EQLabel_MouseMove);
            this.label36.MouseUp += new MouseEventHandler(this.EQLabel_MouseUp);
            // label29
            this.label29.BackColor = Color.Transparent;
            this.label29.BorderStyle = BorderStyle.FixedSingle;
            this.label29.ForeColor = SystemColors.GradientActiveCaption;
            this.label29.Location = new Point(479, 48);
            this.label29.Name = StringDecoder.DecodeString("gťɱ̳и");
            this.label29.Size = new Size(15, 150);
            this.label29.TabIndex = 21;
            this.label29.MouseMove += new MouseEventHandler(this.EQLabel_MouseMove);
            this.label29.MouseUp += new MouseEventHandler(this.EQLabel_MouseUp);
            // label8
            this.label8.BackColor = Color.Transparent;
            this.label8.BorderStyle = BorderStyle.FixedSingle;
            this.label8.ForeColor = SystemColors.GradientActiveCaption;
            this.label8.Location = new Point(429, 48);
            this.label8.Name = StringDecoder.DecodeString("gťɱ̳ж");
            this.label8.Size = new Size(15, 150);
            this.label8.TabIndex = 21;
            this.label8.MouseMove += new MouseEventHandler(this.EQLabel_MouseMove);
            this.label8.MouseUp += new MouseEventHandler(this.EQLabel_MouseUp);
            // label4
            this.label4.BackColor = Color.Gray;
            this.label4.BorderStyle = BorderStyle.FixedSingle;
            this.label4.FlatStyle = FlatStyle.Flat;
            this.label4.Location = new Point(479, 48);
            this.label4.Name = StringDecoder.DecodeString("");
            this.label4.Size = new Size(15, 300);
            this.label4.TabIndex = 20;
            this.label4.MouseMove += new MouseEventHandler(this.EQLabel_MouseMove);
            this.label4.MouseUp += new MouseEventHandler(this.EQLabel_MouseUp);
            // label1
            this.label1.BackColor = Color.Gray;
            this.label1.BorderStyle = BorderStyle.FixedSingle;
            this.label1.FlatStyle = FlatStyle.Flat;
            this.label1.Location = new Point(429, 48);
            this.label1.Name = StringDecoder.DecodeString("");
            this.label1.Size = new Size(15, 300);
            this.label1.TabIndex = 20;
            this.label1.MouseMove += new MouseEventHandler(this.EQLabel_MouseMove);
            this.label1.MouseUp += new MouseEventHandler(this.EQLabel_MouseUp);
            // label38
            this.label38.BackColor = Color.Transparent;
            this.label38.BorderStyle = BorderStyle.FixedSingle;
            this.label38.ForeColor = SystemColors.GradientActiveCaption;
            this.label38.Location = new Point(454, 48);
            this.label38.Name = StringDecoder.DecodeString("gťɱ̳й");
            this.label38.Size = new Size(15, 150);
            this.label38.TabIndex = 19;
            this.label38.MouseMove += new MouseEventHandler(this.EQLabel_MouseMove);
            this.label38.MouseUp += new MouseEventHandler(this.EQLabel_MouseUp);
            // label2
            this.label2.BackColor = Color.Gray;
            this.label2.BorderStyle = BorderStyle.FixedSingle;
            this.label2.FlatStyle = FlatStyle.Flat;
            this.label2.Location = new Point(454, 48);
            this.label2.Name = StringDecoder.DecodeString("");
            this.label2.Size = new Size(15, 300);
            this.label2.TabIndex = 18;
            this.label2.MouseMove += new MouseEventHandler(this.EQLabel_MouseMove);
            this.label2.MouseUp += new MouseEventHandler(this.EQLabel_MouseUp);
            // label7
            this.label7.BackColor = Color.Transparent;
            this.label7.BorderStyle = BorderStyle.FixedSingle;
            this.label7.ForeColor = SystemColors.GradientActiveCaption;
            this.label7.Location = new Point(404, 48);
            this.label7.Name = StringDecoder.DecodeString("gťɱ̳з");
            this.label7.Size = new Size(15, 150);
            this.label7.TabIndex = 19;
            this.label7.MouseMove += new MouseEventHandler(this.EQLabel_MouseMove);
            this.label7.MouseUp += new MouseEventHandler(this.EQLabel_MouseUp);
            // label3
            this.label3.BackColor = Color.Gray;
            this.label3.BorderStyle = BorderStyle.FixedSingle;
            this.label3.FlatStyle = FlatStyle.Flat;
            this.label3.Location = new Point(404, 48);
            this.label3.Name = StringDecoder.DecodeString("");
            this.label3.Size = new Size(15, 300);
            this.label3.TabIndex = 18;
            this.label3.MouseMove += new MouseEventHandler(this.EQLabel_MouseMove);
            this.label3.MouseUp += new MouseEventHandler(this.EQLabel_MouseUp);
            // label22
            this.label22.BackColor = Color.Transparent;
            this.label22.BorderStyle = BorderStyle.FixedSingle;
            this.label22.ForeColor = SystemColors.GradientActiveCaption;
            this.label22.Location = new Point(304, 48);
            this.label22.Name = StringDecoder.DecodeString("gťɱ̳г");
            this.label22.Size = new Size(15, 150);
            this.label22.TabIndex = 17;
            this.label22.MouseMove += new MouseEventHandler(this.EQLabel_MouseMove);
            this.label22.MouseUp += new MouseEventHandler(this.EQLabel_MouseUp);
            // label21
            this.label21.BackColor = Color.Gray;
            this.label21.BorderStyle = BorderStyle.FixedSingle;
            this.label21.FlatStyle = FlatStyle.Flat;
            this.label21.Location = new Point(304, 48);
            this.label21.Name = StringDecoder.DecodeString("");
            this.label21.Size = new Size(15, 300);
            this.label21.TabIndex = 16;
            this.label21.MouseMove += new MouseEventHandler(this.EQLabel_MouseMove);
            this.label21.MouseUp += new MouseEventHandler(this.EQLabel_MouseUp);
            // label24
            this.label24.BackColor = Color.Transparent;
            this.label24.BorderStyle = BorderStyle.FixedSingle;
            this.label24.ForeColor = SystemColors.GradientActiveCaption;
            this.label24.Location = new Point(279, 48);
            this.label24.Name = StringDecoder.DecodeString("gťɱ̳а");
            this.label24.Size = new Size(15, 150);
            this.label24.TabIndex = 15;
            this.label24.MouseMove += new MouseEventHandler(this.EQLabel_MouseMove);
            this.label24.MouseUp += new MouseEventHandler(this.EQLabel_MouseUp);
            // label23
            this.label23.BackColor = Color.Gray;
            this.label23.BorderStyle = BorderStyle.FixedSingle;
            this.label23.FlatStyle = FlatStyle.Flat;
            this.label23.Location = new Point(279, 48);
            this.label23.Name = StringDecoder.DecodeString("");
            this.label23.Size = new Size(15, 300);
            this.label23.TabIndex = 14;
            this.label23.MouseMove += new MouseEventHandler(this.EQLabel_MouseMove);
            this.label23.MouseUp += new MouseEventHandler(this.EQLabel_MouseUp);
            // label26
            this.label26.BackColor = Color.Transparent;
            this.label26.BorderStyle = BorderStyle.FixedSingle;
            this.label26.ForeColor = SystemColors.GradientActiveCaption;
            this.label26.Location = new Point(254, 48);
            this.label26.Name = StringDecoder.DecodeString("gťɱ̳б");
            this.label26.Size = new Size(15, 150);
            this.label26.TabIndex = 13;
            this.label26.MouseMove += new MouseEventHandler(this.EQLabel_MouseMove);
            this.label26.MouseUp += new MouseEventHandler(this.EQLabel_MouseUp);
            // label25
            this.label25.BackColor = Color.Gray;
            this.label25.BorderStyle = BorderStyle.FixedSingle;
            this.label25.FlatStyle = FlatStyle.Flat;
            this.label25.Location = new Point(254, 48);
            this.label25.Name = StringDecoder.DecodeString("");
            this.label25.Size = new Size(15, 300);
            this.label25.TabIndex = 12;
            this.label25.MouseMove += new MouseEventHandler(this.EQLabel_MouseMove);
            this.label25.MouseUp += new MouseEventHandler(this.EQLabel_MouseUp);
            // label28
            this.label28.BackColor = Color.Transparent;
            this.label28.BorderStyle = BorderStyle.FixedSingle;
            this.label28.ForeColor = SystemColors.GradientActiveCaption;
            this.label28.Location = new Point(229, 48);
            this.label28.Name = StringDecoder.DecodeString("fŢɰ̸");
            this.label28.Size = new Size(15, 150);
            this.label28.TabIndex = 11;
            this.label28.MouseMove += new MouseEventHandler(this.EQLabel_MouseMove);
            this.label28.MouseUp += new MouseEventHandler(this.EQLabel_MouseUp);
            // label27
            this.label27.BackColor = Color.Gray;
            this.label27.BorderStyle = BorderStyle.FixedSingle;
            this.label27.FlatStyle = FlatStyle.Flat;
            this.label27.Location = new Point(229, 48);
            this.label27.Name = StringDecoder.DecodeString("");
            this.label27.Size = new Size(15, 300);
            this.label27.TabIndex = 10;
            this.label27.MouseMove += new MouseEventHandler(this.EQLabel_MouseMove);
            this.label27.MouseUp += new MouseEventHandler(this.EQLabel_MouseUp);
            // label10
            this.label10.BackColor = Color.Transparent;
            this.label10.BorderStyle = BorderStyle.FixedSingle;
            this.label10.ForeColor = SystemColors.GradientActiveCaption;
            this.label10.Location = new Point(104, 48);
            this.label10.Name = StringDecoder.DecodeString("fŢɰ̵");
            this.label10.Size = new Size(15, 150);
            this.label10.TabIndex = 9;
            this.label10.MouseMove += new MouseEventHandler(this.EQLabel_MouseMove);
            this.label10.MouseUp += new MouseEventHandler(this.EQLabel_MouseUp);
            // label9
            this.label9.BackColor = Color.Gray;
            this.label9.BorderStyle = BorderStyle.FixedSingle;
            this.label9.FlatStyle = FlatStyle.Flat;
            this.label9.Location = new Point(104, 48);
            this.label9.Name = StringDecoder.DecodeString("");
            this.label9.Size = new Size(15, 300);
            this.label9.TabIndex = 8;
            this.label9.MouseMove += new MouseEventHandler(this.EQLabel_MouseMove);
            this.label9.MouseUp += new MouseEventHandler(this.EQLabel_MouseUp);
            // label12
            this.label12.BackColor = Color.Transparent;
            this.label12.BorderStyle = BorderStyle.FixedSingle;
            this.label12.ForeColor = SystemColors.GradientActiveCaption;
            this.label12.Location = new Point(79, 48);
            this.label12.Name = StringDecoder.DecodeString("fŢɰ̲");
            this.label12.Size = new Size(15, 150);
            this.label12.TabIndex = 7;
            this.label12.MouseMove += new MouseEventHandler(this.EQLabel_MouseMove);
            this.label12.MouseUp += new MouseEventHandler(this.EQLabel_MouseUp);
            // label11
            this.label11.BackColor = Color.Gray;
            this.label11.BorderStyle = BorderStyle.FixedSingle;
            this.label11.FlatStyle = FlatStyle.Flat;
            this.label11.Location = new Point(79, 48);
            this.label11.Name = StringDecoder.DecodeString("");
            this.label11.Size = new Size(15, 300);
            this.label11.TabIndex = 6;
            this.label11.MouseMove += new MouseEventHandler(this.EQLabel_MouseMove);
            this.label11.MouseUp += new MouseEventHandler(this.EQLabel_MouseUp);
            // label14
            this.label14.BackColor = Color.Transparent;
            this.label14.BorderStyle = BorderStyle.FixedSingle;
            this.label14.ForeColor = SystemColors.GradientActiveCaption;
            this.label14.Location = new Point(54, 48);
            this.label14.Name = StringDecoder.DecodeString("fŢɰ̳");
            this.label14.Size = new Size(15, 150);
            this.label14.TabIndex = 5;
            this.label14.MouseMove += new MouseEventHandler(this.EQLabel_MouseMove);
            this.label14.MouseUp += new MouseEventHandler(this.EQLabel_MouseUp);
            // label13
            this.label13.BackColor = Color.Gray;
            this.label13.BorderStyle = BorderStyle.FixedSingle;
            this.label13.FlatStyle = FlatStyle.Flat;
            this.label13.Location = new Point(54, 48);
            this.label13.Name = StringDecoder.DecodeString("");
            this.label13.Size = new Size(15, 300);
            this.label13.TabIndex = 4;
            this.label13.MouseMove += new MouseEventHandler(this.EQLabel_MouseMove);
            this.label13.MouseUp += new MouseEventHandler(this.EQLabel_MouseUp);
            // label16
            this.label16.BackColor = Color.Transparent;
            this.label16.BorderStyle = BorderStyle.FixedSingle;
            this.label16.ForeColor = SystemColors.GradientActiveCaption;
            this.label16.Location = new Point(29, 48);
            this.label16.Name = StringDecoder.DecodeString("fŢɰ̰");
            this.label16.Size = new Size(15, 150);
            this.label16.TabIndex = 3;
            this.label16.MouseMove += new MouseEventHandler(this.EQLabel_MouseMove);
            this.label16.MouseUp += new MouseEventHandler(this.EQLabel_MouseUp);
            // label15
            this.label15.BackColor = Color.Gray;
            this.label15.BorderStyle = BorderStyle.FixedSingle;
            this.label15.FlatStyle = FlatStyle.Flat;
            this.label15.Location = new Point(29, 48);
            this.label15.Name = StringDecoder.DecodeString("");
            this.label15.Size = new Size(15, 300);
            this.label15.TabIndex = 2;
            this.label15.MouseMove += new MouseEventHandler(this.EQLabel_MouseMove);
            this.label15.MouseUp += new MouseEventHandler(this.EQLabel_MouseUp);
            // buttonAnalyze
            this.buttonAnalyze.BackColor = Color.FromArgb(20, 20, 20);
            this.buttonAnalyze.FlatAppearance.BorderColor = SystemColors.ControlDarkDark;
            this.buttonAnalyze.FlatAppearance.MouseDownBackColor = Color.Transparent;
            this.buttonAnalyze.FlatAppearance.MouseOverBackColor = Color.Transparent;
            this.buttonAnalyze.FlatStyle = FlatStyle.Flat;
            this.buttonAnalyze.Font = new Font(StringDecoder.DecodeString(""), 9f, FontStyle.Regular, GraphicsUnit.Point, (byte)128);
            this.buttonAnalyze.ForeColor = SystemColors.ControlDark;
            this.buttonAnalyze.Location = new Point(108, 412);
            this.buttonAnalyze.Margin = new Padding(3, 5, 3, 3);
            this.buttonAnalyze.Name = StringDecoder.DecodeString("");
            this.buttonAnalyze.Size = new Size(87, 25);
            this.buttonAnalyze.TabIndex = 11;
            this.buttonAnalyze.Text = StringDecoder.DecodeString("");
            this.buttonAnalyze.TextAlign = ContentAlignment.TopCenter;
            this.toolTip1.SetToolTip(this.buttonAnalyze, StringDecoder.DecodeString(""));
            this.buttonAnalyze.UseVisualStyleBackColor = false;
            this.buttonAnalyze.Click += new EventHandler(this.buttonAnalyze_Click);
            // checkBox4
            this.checkBox4.Appearance = Appearance.Button;
            this.checkBox4.FlatAppearance.BorderColor = SystemColors.ControlDarkDark;
            this.checkBox4.FlatAppearance.CheckedBackColor = Color.DarkBlue;
            this.checkBox4.FlatAppearance.MouseDownBackColor = Color.Transparent;
            this.checkBox4.FlatAppearance.MouseOverBackColor = Color.Transparent;
            this.checkBox4.FlatStyle = FlatStyle.Flat;
            this.checkBox4.Font = new Font(StringDecoder.DecodeString(""), 9f, FontStyle.Regular, GraphicsUnit.Point, (byte)128);
            this.checkBox4.ForeColor = SystemColors.ControlDark;
            this.checkBox4.Location = new Point(3, 412);
            this.checkBox4.Name = StringDecoder.DecodeString("");
            this.checkBox4.Size = new Size(92, 25);
            this.checkBox4.TabIndex = 10;
            this.checkBox4.Text = StringDecoder.DecodeString("");
            this.checkBox4.TextAlign = ContentAlignment.MiddleCenter;
            this.toolTip1.SetToolTip(this.checkBox4, StringDecoder.DecodeString(""));
            this.checkBox4.UseVisualStyleBackColor = true;
            this.checkBox4.CheckedChanged += new EventHandler(this.checkBox4_CheckedChanged);
            // panelButtons
            this.panelButtons.Controls.Add(this.label42);
            this.panelButtons.Controls.Add(this.buttonSave);
            this.panelButtons.Controls.Add(this.buttonRevert);
            this.panelButtons.Controls.Add(this.buttonMax);
            this.panelButtons.Controls.Add(this.buttonMin);
            this.panelButtons.Controls.Add(this.buttonDown);
            this.panelButtons.Controls.Add(this.buttonUp);
            this.panelButtons.Controls.Add(this.buttonRegister);
            this.panelButtons.Controls.Add(this.buttonFlat);
            this.panelButtons.Controls.Add(this.buttonInvert);
            this.panelButtons.Controls.Add(this.checkBoxEQ);
            this.panelButtons.Dock = DockStyle.Fill;
            this.panelButtons.Location = new Point(553, 3);
            this.panelButtons.Name = StringDecoder.DecodeString("");
            this.panelButtons.Size = new Size(79, 442);
            this.panelButtons.TabIndex = 5;
            this.panelButtons.Paint += new PaintEventHandler(this.panelButtons_Paint);
            // label42
            this.label42.Font = new Font(StringDecoder.DecodeString(""), 9f, FontStyle.Regular, GraphicsUnit.Point, (byte)128);
            this.label42.ForeColor = Color.White;
            this.label42.Location = new Point(1, 389);
            this.label42.Name = StringDecoder.DecodeString("");
            this.label42.Size = new Size(74, 17);
            this.label42.TabIndex = 9;
            this.label42.Text = StringDecoder.DecodeString("Uńɒ͆цԠ");
            this.label42.TextAlign = ContentAlignment.MiddleCenter;
            // buttonSave
            this.buttonSave.BackColor = Color.FromArgb(20, 20, 20);
            this.buttonSave.FlatAppearance.BorderColor = SystemColors.ControlDarkDark;
            this.buttonSave.FlatAppearance.MouseDownBackColor = Color.Transparent;
            this.buttonSave.FlatAppearance.MouseOverBackColor = Color.Transparent;
            this.buttonSave.FlatStyle = FlatStyle.Flat;
            this.buttonSave.Font = new Font(StringDecoder.DecodeString(""), 9f, FontStyle.Regular, GraphicsUnit.Point, (byte)128);
            this.buttonSave.ForeColor = SystemColors.ControlDark;
            this.buttonSave.Location = new Point(0, 347);
            this.buttonSave.Margin = new Padding(3, 5, 3, 3);
            this.buttonSave.Name = StringDecoder.DecodeString("");
            this.buttonSave.Size = new Size(75, 35);
            this.buttonSave.TabIndex = 9;
            this.buttonSave.TabStop = false;
            this.buttonSave.Text = StringDecoder.DecodeString("俟婙");
            this.toolTip1.SetToolTip(this.buttonSave, StringDecoder.DecodeString(""));
            this.buttonSave.UseVisualStyleBackColor = false;
            this.buttonSave.Click += new EventHandler(this.buttonSave_Click);
            // buttonRevert
            this.buttonRevert.BackColor = Color.FromArgb(20, 20, 20);
            this.buttonRevert.FlatAppearance.BorderColor = SystemColors.ControlDarkDark;
            this.buttonRevert.FlatAppearance.MouseDownBackColor = Color.Transparent;
            this.buttonRevert.FlatAppearance.MouseOverBackColor = Color.Transparent;
            this.buttonRevert.FlatStyle = FlatStyle.Flat;
            this.buttonRevert.Font = new Font(StringDecoder.DecodeString(""), 9f, FontStyle.Regular, GraphicsUnit.Point, (byte)128);
            this.buttonRevert.ForeColor = SystemColors.ControlDark;
            this.buttonRevert.Location = new Point(0, 304);
            this.buttonRevert.Margin = new Padding(3, 5, 3, 3);
            this.buttonRevert.Name = StringDecoder.DecodeString("");
            this.buttonRevert.Size = new Size(75, 35);
            this.buttonRevert.TabIndex = 8;
            this.buttonRevert.TabStop = false;
            this.buttonRevert.Text = StringDecoder.DecodeString("徫偂");
            this.toolTip1.SetToolTip(this.buttonRevert, StringDecoder.DecodeString(""));
            this.buttonRevert.UseVisualStyleBackColor = false;
            this.buttonRevert.Click += new EventHandler(this.buttonRevert_Click);
            // buttonMax
            this.buttonMax.BackColor = Color.FromArgb(20, 20, 20);
            this.buttonMax.FlatAppearance.BorderColor = SystemColors.ControlDarkDark;
            this.buttonMax.FlatAppearance.MouseDownBackColor = Color.Transparent;
            this.buttonMax.FlatAppearance.MouseOverBackColor = Color.Transparent;
            this.buttonMax.FlatStyle = FlatStyle.Flat;
            this.buttonMax.Font = new Font(StringDecoder.DecodeString(""), 9f, FontStyle.Regular, GraphicsUnit.Point, (byte)128);
            this.buttonMax.ForeColor = SystemColors.ControlDark;
            this.buttonMax.Location = new Point(0, 150);
            this.buttonMax.Margin = new Padding(3, 5, 3, 3);
            this.buttonMax.Name = StringDecoder.DecodeString("");
            this.buttonMax.Size = new Size(75, 35);
            this.buttonMax.TabIndex = 4;
            this.buttonMax.TabStop = false;
            this.buttonMax.Text = StringDecoder.DecodeString("ニ㇁㋖");
            this.toolTip1.SetToolTip(this.buttonMax, StringDecoder.DecodeString(""));
            this.buttonMax.UseVisualStyleBackColor = false;
            this.buttonMax.Click += new EventHandler(this.buttonMax_Click);
            // buttonMin
            this.buttonMin.BackColor = Color.FromArgb(20, 20, 20);
            this.buttonMin.FlatAppearance.BorderColor = SystemColors.ControlDarkDark;
            this.buttonMin.FlatAppearance.MouseDownBackColor = Color.Transparent;
            this.buttonMin.FlatAppearance.MouseOverBackColor = Color.Transparent;
            this.buttonMin.FlatStyle = FlatStyle.Flat;
            this.buttonMin.Font = new Font(StringDecoder.DecodeString(""), 9f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.buttonMin.ForeColor = SystemColors.ControlDark;
            this.buttonMin.ImageAlign = ContentAlignment.TopCenter;
            this.buttonMin.Location = new Point(0, 252);
            this.buttonMin.Margin = new Padding(3, 5, 3, 3);
            this.buttonMin.Name = StringDecoder.DecodeString("");
            this.buttonMin.Size = new Size(75, 35);
            this.buttonMin.TabIndex = 7;
            this.buttonMin.TabStop = false;
            this.buttonMin.Text = StringDecoder.DecodeString("ミ㇊㋡");
            this.toolTip1.SetToolTip(this.buttonMin, StringDecoder.DecodeString(""));
            this.buttonMin.UseVisualStyleBackColor = false;
            this.buttonMin.Click += new EventHandler(this.buttonMin_Click);
            // buttonDown
            this.buttonDown.BackColor = Color.FromArgb(20, 20, 20);
            this.buttonDown.FlatAppearance.BorderColor = SystemColors.ControlDarkDark;
            this.buttonDown.FlatAppearance.MouseDownBackColor = Color.Transparent;
            this.buttonDown.FlatAppearance.MouseOverBackColor = Color.Transparent;
            this.buttonDown.FlatStyle = FlatStyle.Flat;
            this.buttonDown.Font = new Font(StringDecoder.DecodeString(""), 9f, FontStyle.Regular, GraphicsUnit.Point, (byte)128);
            this.buttonDown.ForeColor = SystemColors.ControlDark;
            this.buttonDown.Location = new Point(0, 218);
            this.buttonDown.Margin = new Padding(3, 5, 3, 3);
            this.buttonDown.Name = StringDecoder.DecodeString("");
            this.buttonDown.Size = new Size(75, 35);
            this.buttonDown.TabIndex = 6;
            this.buttonDown.TabStop = false;
            this.buttonDown.Text = StringDecoder.DecodeString("ヽ");
            this.toolTip1.SetToolTip(this.buttonDown, StringDecoder.DecodeString(""));
            this.buttonDown.UseVisualStyleBackColor = false;
            this.buttonDown.Click += new EventHandler(this.buttonDown_Click);
            // buttonUp
            this.buttonUp.BackColor = Color.FromArgb(20, 20, 20);
            this.buttonUp.FlatAppearance.BorderColor = SystemColors.ControlDarkDark;
            this.buttonUp.FlatAppearance.MouseDownBackColor = Color.Transparent;
            this.buttonUp.FlatAppearance.MouseOverBackColor = Color.Transparent;
            this.buttonUp.FlatStyle = FlatStyle.Flat;
            this.buttonUp.Font = new Font(StringDecoder.DecodeString(""), 9f, FontStyle.Regular, GraphicsUnit.Point, (byte)128);
            this.buttonUp.ForeColor = SystemColors.ControlDark;
            this.buttonUp.Location = new Point(0, 184);
            this.buttonUp.Margin = new Padding(3, 5, 3, 3);
            this.buttonUp.Name = StringDecoder.DecodeString("");
            this.buttonUp.Size = new Size(75, 35);
            this.buttonUp.TabIndex = 5;
            this.buttonUp.TabStop = false;
            this.buttonUp.Text = StringDecoder.DecodeString("＊");
            this.toolTip1.SetToolTip(this.buttonUp, StringDecoder.DecodeString(""));
            this.buttonUp.UseVisualStyleBackColor = false;
            this.buttonUp.Click += new EventHandler(this.buttonUp_Click);
            // buttonRegister
            this.buttonRegister.BackColor = Color.FromArgb(20, 20, 20);
            this.buttonRegister.FlatAppearance.BorderColor = SystemColors.ControlDarkDark;
            this.buttonRegister.FlatAppearance.MouseDownBackColor = Color.Transparent;
            this.buttonRegister.FlatAppearance.MouseOverBackColor = Color.Transparent;
            this.buttonRegister.FlatStyle = FlatStyle.Flat;
            this.buttonRegister.Font = new Font(StringDecoder.DecodeString(""), 9f, FontStyle.Regular, GraphicsUnit.Point, (byte)128);
            this.buttonRegister.ForeColor = SystemColors.ControlDark;
            this.buttonRegister.Location = new Point(0, 412);
            this.buttonRegister.Margin = new Padding(3, 5, 3, 3);
            this.buttonRegister.Name = StringDecoder.DecodeString("");
            this.buttonRegister.Size = new Size(75, 25);
            this.buttonRegister.TabIndex = 13;
            this.buttonRegister.Text = StringDecoder.DecodeString("斴袌瑹逳");
            this.buttonRegister.TextAlign = ContentAlignment.TopCenter;
            this.toolTip1.SetToolTip(this.buttonRegister, StringDecoder.DecodeString(""));
            this.buttonRegister.UseVisualStyleBackColor = false;
            this.buttonRegister.Click += new EventHandler(this.buttonRegister_Click);
            // buttonFlat
            this.buttonFlat.BackColor = Color.FromArgb(20, 20, 20);
            this.buttonFlat.FlatAppearance.BorderColor = SystemColors.ControlDarkDark;
            this.buttonFlat.FlatAppearance.MouseDownBackColor = Color.Transparent;
            this.buttonFlat.FlatAppearance.MouseOverBackColor = Color.Transparent;
            this.buttonFlat.FlatStyle = FlatStyle.Flat;
            this.buttonFlat.Font = new Font(StringDecoder.DecodeString(""), 9f, FontStyle.Regular, GraphicsUnit.Point, (byte)128);
            this.buttonFlat.ForeColor = SystemColors.ControlDark;
            this.buttonFlat.Location = new Point(0, 64);
            this.buttonFlat.Margin = new Padding(3, 5, 3, 3);
            this.buttonFlat.Name = StringDecoder.DecodeString("");
            this.buttonFlat.Size = new Size(75, 35);
            this.buttonFlat.TabIndex = 2;
            this.buttonFlat.TabStop = false;
            this.buttonFlat.Text = StringDecoder.DecodeString("");
            this.toolTip1.SetToolTip(this.buttonFlat, StringDecoder.DecodeString(""));
            this.buttonFlat.UseVisualStyleBackColor = false;
            this.buttonFlat.Click += new EventHandler(this.buttonFlat_Click);
            // buttonInvert
            this.buttonInvert.BackColor = Color.FromArgb(20, 20, 20);
            this.buttonInvert.FlatAppearance.BorderColor = SystemColors.ControlDarkDark;
            this.buttonInvert.FlatAppearance.MouseDownBackColor = Color.Transparent;
            this.buttonInvert.FlatAppearance.MouseOverBackColor = Color.Transparent;
            this.buttonInvert.FlatStyle = FlatStyle.Flat;
            this.buttonInvert.Font = new Font(StringDecoder.DecodeString(""), 9f, FontStyle.Regular, GraphicsUnit.Point, (byte)128);
            this.buttonInvert.ForeColor = SystemColors.ControlDark;
            this.buttonInvert.Location = new Point(0, 98);
            this.buttonInvert.Margin = new Padding(3, 5, 3, 3);
            this.buttonInvert.Name = StringDecoder.DecodeString("");
            this.buttonInvert.Size = new Size(75, 35);
            this.buttonInvert.TabIndex = 3;
            this.buttonInvert.TabStop = false;
            this.buttonInvert.Text = StringDecoder.DecodeString("叏迣");
            this.toolTip1.SetToolTip(this.buttonInvert, StringDecoder.DecodeString(""));
            this.buttonInvert.UseVisualStyleBackColor = false;
            this.buttonInvert.Click += new EventHandler(this.buttonInvert_Click);
            // checkBoxEQ
            this.checkBoxEQ.Appearance = Appearance.Button;
            this.checkBoxEQ.FlatAppearance.BorderColor = SystemColors.ControlDarkDark;
            this.checkBoxEQ.FlatAppearance.CheckedBackColor = Color.DarkBlue;
            this.checkBoxEQ.FlatAppearance.MouseDownBackColor = Color.Transparent;
            this.checkBoxEQ.FlatAppearance.MouseOverBackColor = Color.Transparent;
            this.checkBoxEQ.FlatStyle = FlatStyle.Flat;
            this.checkBoxEQ.Font = new Font(StringDecoder.DecodeString(""), 9f, FontStyle.Regular, GraphicsUnit.Point, (byte)128);
            this.checkBoxEQ.ForeColor = SystemColors.ControlDark;
            this.checkBoxEQ.Location = new Point(0, 4);
            this.checkBoxEQ.Name = StringDecoder.DecodeString("");
            this.checkBoxEQ.Size = new Size(75, 42);
            this.checkBoxEQ.TabIndex = 1;
            this.checkBoxEQ.TabStop = false;
            this.checkBoxEQ.Text = StringDecoder.DecodeString("Uŋɔ͇ѓ");
            this.checkBoxEQ.TextAlign = ContentAlignment.MiddleCenter;
            this.toolTip1.SetToolTip(this.checkBoxEQ, StringDecoder.DecodeString(""));
            this.checkBoxEQ.UseVisualStyleBackColor = true;
            this.checkBoxEQ.CheckedChanged += new EventHandler(this.checkBoxEQ_CheckedChanged);
            this.checkBoxEQ.VisibleChanged += new EventHandler(this.checkBoxEQ_VisibleChanged);
            this.checkBoxEQ.Click += new EventHandler(this.checkBoxEQ_Click);
            // toolTip1
            this.toolTip1.AutoPopDelay = 30000;
            this.toolTip1.InitialDelay = 500;
            this.toolTip1.ReshowDelay = 100;
            // timerRefresh
            this.timerRefresh.Interval = 10;
            this.timerRefresh.Tick += new EventHandler(this.timerRefresh_Tick);
            // timerAnalyze
            this.timerAnalyze.Interval = 50;
            this.timerAnalyze.Tick += new EventHandler(this.timerAnalyze_Tick);
            // timerCountdown
            this.timerCountdown.Interval = 1000;
            this.timerCountdown.Tick += new EventHandler(this.timerCountdown_Tick);
            // FormEQ
            this.AutoScaleDimensions = new SizeF(6f, 12f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(20, 20, 20);
            this.ClientSize = new Size(828, 448);
            this.Controls.Add(this.tableLayoutPanel1);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Icon = (Icon)resources.GetObject(StringDecoder.DecodeString(""));
            this.MaximizeBox = false;
            this.Name = StringDecoder.DecodeString("");
            this.Opacity = 0.95;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = StringDecoder.DecodeString("倏匦ɇ͐");
            this.TopMost = true;
            this.TransparencyKey = Color.Purple;
            this.FormClosed += new FormClosedEventHandler(this.FormEQ_FormClosed);
            this.Load += new EventHandler(this.FormEQ_Load);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.panel4.ResumeLayout(false);
            ((ISupportInitialize)this.dataGridViewPreset).EndInit();
            this.panelLeft.ResumeLayout(false);
            this.panelLeft.PerformLayout();
            this.panelEQ.ResumeLayout(false);
            this.panelEQ.PerformLayout();
            this.panelButtons.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Static cache of dynamic call sites used by ApplyColors. Each field is created on first
        /// use and shared by all FormEQ instances.
        /// </summary>
        private static class SiteCache
        {
            public static CallSite<Func<CallSite, object, object>> NameGetSite;
            public static CallSite<Func<CallSite, object, string>> ToStringSite;
            public static CallSite<Func<CallSite, object, Color, object>> ShortNameColorSite;
            public static CallSite<Func<CallSite, object, Color, object>> PrefixColorSite;
            public static CallSite<Func<CallSite, object, Color, object>> BackColorSite;
            public static CallSite<Func<CallSite, object, object>> InnerGetSite;
            public static CallSite<Func<CallSite, object, Color, object>> InnerColorSite;
            public static CallSite<Func<CallSite, object, object>> TextGetSite;
            public static CallSite<Func<CallSite, object, Color, object>> LowerPrefixColorSite;
            public static CallSite<Func<CallSite, object, Color, object>> SeparatorColorSite;
            public static CallSite<Func<CallSite, object, object>> SeparatorGetSite;
            public static CallSite<Func<CallSite, object, Color, object>> SeparatorBackSite;
            public static CallSite<Func<CallSite, object, object>> BackGetSite;
            public static CallSite<Func<CallSite, object, Color, object>> HoverColorSite;
            public static CallSite<Func<CallSite, object, object>> HoverGetSite;
            public static CallSite<Func<CallSite, object, Color, object>> ActiveColorSite;
            public static CallSite<Func<CallSite, object, object>> ActiveGetSite;
            public static CallSite<Func<CallSite, object, Color, object>> ActiveBackSite;
            public static CallSite<Func<CallSite, object, string, object>> TextSetSite;
            public static CallSite<Func<CallSite, object, object>> ValueGetSite;
            public static CallSite<Func<CallSite, object, char, object>> SplitSite;
            public static CallSite<Func<CallSite, object, string[]>> StringArrayConvertSite;
            public static CallSite<Func<CallSite, object, object>> SecondValueGetSite;
            public static CallSite<Func<CallSite, object, string>> StringConvertSite;
            public static CallSite<Action<CallSite, ToolTip, object, string>> SetToolTipSite;
        }
    }
}

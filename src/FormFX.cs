/*
 * Shows and edits the four effects stored in Master.FX_settings. Each effect has one check box
 * that turns it on or off and four numeric boxes for its parameters. Load copies the stored values
 * into the controls while isOnLoad is set, so the change handlers skip those writes. After that,
 * each edit is written back to FX_settings and passed on through Master.SetFX, RemoveFX or
 * UpdateFX. Master must be assigned before the form loads.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;

namespace PlayNow { public class FormFX : Form {

    public MainForm Master;
    /// <summary>
    /// True only while FormFX_Load fills the controls; both change handlers return early then, so
    /// loading neither rewrites FX_settings nor touches the running effects.
    /// </summary>
    private bool isOnLoad = false;

    private IContainer components = null;
    private CheckBox[] checkBox_Fx = new CheckBox[4];               // コーラス, フェイザー, リバーブ, コンプレッサー (fxTypes の順)
    private NumericUpDown[,] num_Param = new NumericUpDown[4, 4];   // FX_settings[i]["0"]～["3"] ÷ 100

    public FormFX() { InitializeComponent(); }

    private void FormFX_Load(object sender, EventArgs e) { //FX_settings の値を表示//
        isOnLoad = true;
        Master.IsFxShowing = true;
        // activeEffects is rebuilt from the stored on/off flags each time the form loads,
        // replacing any earlier list.
        Master.activeEffects = new List<int>();
        for (int i = 0; i < 4; i++) {
            checkBox_Fx[i].Text = Master.fxTypes[i].ToString();
            checkBox_Fx[i].Checked = (int)Master.FX_settings[i][StringDecoder.DecodeString("q")] != 0;
            if (checkBox_Fx[i].Checked) { Master.activeEffects.Add(i); }
            // A stored "250" is shown as 2.50. int.Parse reads the token's text, so a stored value
            // that is not a whole number throws here.
            for (int j = 0; j < 4; j++) { num_Param[i, j].Value = int.Parse(Master.FX_settings[i][j.ToString()].ToString()) / 100m; }
        }
        isOnLoad = false;
    }

    private void FormFX_BackColorChanged(object sender, EventArgs e) { ForeColor = Master.GetContrastForeColor(BackColor, Master.foreColor); }

    private void checkBox_Fx_CheckedChanged(object sender, EventArgs e) { //エフェクトのオン・オフ//
        if (isOnLoad) { return; }
        int fxIndex = Array.IndexOf(checkBox_Fx, sender);
        // The flag is stored as 1 or 0, the same form that Load tests with != 0.
        Master.FX_settings[fxIndex][StringDecoder.DecodeString("q")] = checkBox_Fx[fxIndex].Checked ? 1 : 0;
        // Switching on passes SetFX the row index. Switching off passes RemoveFX the effect
        // handle, picked from the handle fields in row order: chorus, phaser, reverb, compressor.
        if (checkBox_Fx[fxIndex].Checked) { Master.SetFX(fxIndex); Master.activeEffects.Add(fxIndex); }
        else { Master.RemoveFX(new int[] { Master._fxChorus, Master._fxPhaser, Master._fxReverb, Master._fxComp }[fxIndex]); Master.activeEffects.Remove(fxIndex); }
    }

    private void num_Param_ValueChanged(object sender, EventArgs e) { //パラメータの変更//
        if (isOnLoad) { return; }
        // Tag holds i*4+j, so dividing by 4 gives the effect row: Tag 6 is row 1, parameter 2.
        int fxIndex = (int)((Control)sender).Tag / 4;
        float?[] values = new float?[4];
        for (int j = 0; j < 4; j++) {
            // All four parameters of the row are stored and sent, not only the changed one; 1.25
            // is stored as 125.
            Master.FX_settings[fxIndex][j.ToString()] = (int)(num_Param[fxIndex, j].Value * 100);
            values[j] = (float)num_Param[fxIndex, j].Value;
        }
        // Only a switched-on effect is changed live; for an effect that is off, the new values are
        // only stored in FX_settings.
        if (checkBox_Fx[fxIndex].Checked) { Master.UpdateFX(fxIndex, values); }
    }

    private void FormFX_FormClosed(object sender, FormClosedEventArgs e) {
        Master.IsFxShowing = false;
        Master.ShowFXButton();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /*///// 3. Windowsフォーム デザイナーで生成されたコード /////*/

    #pragma warning disable CS0108, CS0169

    private void InitializeComponent()
    {
        SuspendLayout();
        for (int i = 0; i < 4; i++) {
            checkBox_Fx[i] = new System.Windows.Forms.CheckBox();
            checkBox_Fx[i].Location = new System.Drawing.Point(8, 8 + i * 28);
            checkBox_Fx[i].Name = "checkBox_Fx" + i;
            checkBox_Fx[i].Size = new System.Drawing.Size(170, 22);
            checkBox_Fx[i].TabIndex = i * 5;
            checkBox_Fx[i].CheckedChanged += new System.EventHandler(checkBox_Fx_CheckedChanged);
            Controls.Add(checkBox_Fx[i]);
            for (int j = 0; j < 4; j++) {
                num_Param[i, j] = new System.Windows.Forms.NumericUpDown();
                num_Param[i, j].DecimalPlaces = 2;
                num_Param[i, j].Increment = 0.01M;
                num_Param[i, j].Location = new System.Drawing.Point(182 + j * 74, 8 + i * 28);
                num_Param[i, j].Maximum = 100000M;
                num_Param[i, j].Minimum = -100000M;
                num_Param[i, j].Name = "num_Param" + i + j;
                num_Param[i, j].Size = new System.Drawing.Size(70, 22);
                num_Param[i, j].TabIndex = i * 5 + j + 1;
                num_Param[i, j].Tag = i * 4 + j;
                num_Param[i, j].ValueChanged += new System.EventHandler(num_Param_ValueChanged);
                Controls.Add(num_Param[i, j]);
            }
        }
        // 
        // FormFX
        // 
        AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
        AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        ClientSize = new System.Drawing.Size(480, 120);
        FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
        MaximizeBox = false;
        Name = "FormFX";
        ShowIcon = false;
        ShowInTaskbar = false;
        StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        Load += new System.EventHandler(FormFX_Load);
        BackColorChanged += new System.EventHandler(FormFX_BackColorChanged);
        FormClosed += new System.Windows.Forms.FormClosedEventHandler(FormFX_FormClosed);
        ResumeLayout(false);
    }

    #pragma warning restore CS0108, CS0169

}}

/*
 * Shows a small borderless, topmost, slightly transparent window with two text lines, which
 * callers set through the label and progress properties. When the window's visibility changes, it
 * compares the perceived brightness of the background with that of the text. If the two are too
 * close, it switches both labels to a dark or light gray.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace PlayNow { public class Form_Import : Form {

    public MainForm Master;
    public int totalCnt = 0, doneCnt = 0;
    /// <summary>
    /// Refresh repaints the label at once, so each new value shows even while the caller keeps the
    /// UI thread busy.
    /// </summary>
    public string progress { get => label_Progress.Text; set { label_Progress.Text=value; label_Progress.Refresh(); } }
    public string label { set { label_QuestionText.Text=value; label_QuestionText.Refresh(); } }

    private IContainer components = null;
    private System.Windows.Forms.Panel panel1;
    private System.Windows.Forms.Label label_Progress;
    private System.Windows.Forms.Label label_QuestionText;

    public Form_Import() { InitializeComponent(); }
    
    private void Form_Import_VisibleChanged(object sender, EventArgs e) { //ウィンドウ色に合わせて文字色を変更//

        Color backColor = BackColor;
        Color textColor = label_QuestionText.ForeColor;

        // These are the Rec. 601 luma weights, giving 0 to 255 for each color.
        double backBrightness = 0.299 * backColor.R + 0.587 * backColor.G + 0.114 * backColor.B;
        double textBrightness = 0.299 * textColor.R + 0.587 * textColor.G + 0.114 * textColor.B;

         // For example, a background of gray 200 and text of gray 180 differ by 20, under 90, so
         // the background (over 128) gets dark text 38,38,38.
         if ( Math.Abs(backBrightness-textBrightness) < 90 ) { textColor = ( backBrightness > 128 ) ? Color.FromArgb(38, 38, 38) : Color.FromArgb(217, 217, 217); }

        label_QuestionText.ForeColor = textColor;
         label_Progress.ForeColor = textColor;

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
        panel1 = new System.Windows.Forms.Panel();
        label_Progress = new System.Windows.Forms.Label();
        label_QuestionText = new System.Windows.Forms.Label();
        panel1.SuspendLayout();
        SuspendLayout();
        // 
        // panel1
        // 
        panel1.BackColor = System.Drawing.Color.Transparent;
        panel1.Controls.Add(label_Progress);
        panel1.Controls.Add(label_QuestionText);
        panel1.Dock = System.Windows.Forms.DockStyle.Fill;
        panel1.Location = new System.Drawing.Point(0, 0);
        panel1.MaximumSize = new System.Drawing.Size(250, 50);
        panel1.MinimumSize = new System.Drawing.Size(250, 50);
        panel1.Name = "panel1";
        panel1.Size = new System.Drawing.Size(250, 50);
        panel1.TabIndex = 0;
        // 
        // label_Progress
        // 
        label_Progress.Font = new System.Drawing.Font("Yu Gothic UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 128);
        label_Progress.ForeColor = System.Drawing.SystemColors.ControlLight;
        label_Progress.Location = new System.Drawing.Point(2, 27);
        label_Progress.Name = "label_Progress";
        label_Progress.Size = new System.Drawing.Size(244, 17);
        label_Progress.TabIndex = 0;
        label_Progress.Text = "待機中";
        label_Progress.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        // 
        // label_QuestionText
        // 
        label_QuestionText.BackColor = System.Drawing.Color.Transparent;
        label_QuestionText.Font = new System.Drawing.Font("Yu Gothic UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 128);
        label_QuestionText.ForeColor = System.Drawing.SystemColors.ControlLight;
        label_QuestionText.Location = new System.Drawing.Point(56, 7);
        label_QuestionText.Name = "label_QuestionText";
        label_QuestionText.Size = new System.Drawing.Size(149, 17);
        label_QuestionText.TabIndex = 0;
        label_QuestionText.TextAlign = System.Drawing.ContentAlignment.TopCenter;
        // 
        // Form_Import
        // 
        AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
        AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        BackColor = System.Drawing.Color.FromArgb(20, 20, 20);
        ClientSize = new System.Drawing.Size(250, 50);
        Controls.Add(panel1);
        FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
        MaximumSize = new System.Drawing.Size(250, 50);
        Name = "Form_Import";
        Opacity = 0.95D;
        ShowIcon = false;
        ShowInTaskbar = false;
        StartPosition = System.Windows.Forms.FormStartPosition.Manual;
        Text = "送信";
        TopMost = true;
        VisibleChanged += new System.EventHandler(Form_Import_VisibleChanged);
        panel1.ResumeLayout(false);
        ResumeLayout(false);
    }

    #pragma warning restore CS0108, CS0169
    
}}

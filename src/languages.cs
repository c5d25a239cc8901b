/*
 * Borderless, topmost chooser with three buttons. Each click stores a code (1, 4 or 5) in
 * Master.user_type and closes the form, so Master must be set before any button is clicked. On
 * load the form takes the size of the black framed label drawn behind the buttons.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace PlayNow { public class languages : Form {

    public MainForm Master;

    private IContainer components = null;
    private System.Windows.Forms.Button buttonJ;
    private System.Windows.Forms.Button buttonR;
    private System.Windows.Forms.Button buttonO;
    private System.Windows.Forms.Label label_box;

    public languages() { InitializeComponent(); }

    private void buttonJapanese_Click(object sender, EventArgs e) { Master.user_type=1; Close(); }
    private void buttonRomaji_Click(object sender, EventArgs e) { Master.user_type=4; Close(); }
    private void buttonOdori_Click(object sender, EventArgs e)  { Master.user_type=5; Close(); }
    private void languages_Load(object sender, EventArgs e) {

        // This replaces the designer's ClientSize of 199 by 335 with the label's 195 by 324 as the
        // outer size.
        this.Width = label_box.Width; this.Height = label_box.Height;       // フォームサイズをboxのサイズに合わせる
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }
    private void InitializeComponent()
    {
        buttonJ = new System.Windows.Forms.Button();
        buttonR = new System.Windows.Forms.Button();
        buttonO = new System.Windows.Forms.Button();
        label_box = new System.Windows.Forms.Label();
        SuspendLayout();
        // 
        // buttonJ
        // 
        buttonJ.BackColor = System.Drawing.Color.Black;
        buttonJ.Cursor = System.Windows.Forms.Cursors.Hand;
        buttonJ.FlatAppearance.BorderSize = 0;
        buttonJ.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Black;
        buttonJ.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Black;
        buttonJ.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        buttonJ.Font = new System.Drawing.Font("Yu Gothic UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 128);
        buttonJ.ForeColor = System.Drawing.SystemColors.Control;
        buttonJ.Location = new System.Drawing.Point(22, 26);
        buttonJ.Name = "buttonJ";
        buttonJ.Size = new System.Drawing.Size(150, 55);
        buttonJ.TabIndex = 1;
        buttonJ.Text = "日本語で表記";
        buttonJ.UseVisualStyleBackColor = false;
        buttonJ.Click += new System.EventHandler(buttonJapanese_Click);
        // 
        // buttonR
        // 
        buttonR.BackColor = System.Drawing.Color.Black;
        buttonR.Cursor = System.Windows.Forms.Cursors.Hand;
        buttonR.FlatAppearance.BorderSize = 0;
        buttonR.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Black;
        buttonR.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Black;
        buttonR.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        buttonR.Font = new System.Drawing.Font("Yu Gothic UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 128);
        buttonR.ForeColor = System.Drawing.SystemColors.Control;
        buttonR.Location = new System.Drawing.Point(22, 110);
        buttonR.Name = "buttonR";
        buttonR.Size = new System.Drawing.Size(150, 58);
        buttonR.TabIndex = 2;
        buttonR.Text = "ローマ字表記";
        buttonR.UseVisualStyleBackColor = false;
        buttonR.Click += new System.EventHandler(buttonRomaji_Click);
        // 
        // buttonO
        // 
        buttonO.BackColor = System.Drawing.Color.Black;
        buttonO.Cursor = System.Windows.Forms.Cursors.Hand;
        buttonO.FlatAppearance.BorderSize = 0;
        buttonO.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Black;
        buttonO.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Black;
        buttonO.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        buttonO.Font = new System.Drawing.Font("Yu Gothic UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 128);
        buttonO.ForeColor = System.Drawing.SystemColors.Control;
        buttonO.Location = new System.Drawing.Point(22, 218);
        buttonO.Name = "buttonO";
        buttonO.Size = new System.Drawing.Size(150, 61);
        buttonO.TabIndex = 3;
        buttonO.Text = "舞踊表記";
        buttonO.UseVisualStyleBackColor = false;
        buttonO.Click += new System.EventHandler(buttonOdori_Click);
        // 
        // label_box
        // 
        label_box.BackColor = System.Drawing.Color.Black;
        label_box.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        label_box.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        label_box.Location = new System.Drawing.Point(0, 0);
        label_box.Name = "label_box";
        label_box.Size = new System.Drawing.Size(195, 324);
        label_box.TabIndex = 4;
        // 
        // languages
        // 
        AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
        AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        BackColor = System.Drawing.Color.FromArgb(20, 20, 20);
        ClientSize = new System.Drawing.Size(199, 335);
        ControlBox = false;
        Controls.Add(buttonO);
        Controls.Add(buttonR);
        Controls.Add(buttonJ);
        Controls.Add(label_box);
        ForeColor = System.Drawing.SystemColors.ControlDark;
        FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
        Name = "languages";
        ShowIcon = false;
        ShowInTaskbar = false;
        SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
        StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
        Text = "文字種選択";
        TopMost = true;
        TransparencyKey = System.Drawing.Color.Red;
        Load += new System.EventHandler(languages_Load);
        ResumeLayout(false);
    }
}}

/*
 * One small dialog serves three jobs, chosen by setting mode before it is shown. Mode 0 shows a
 * song and artist name. Mode 1 lists the visible cells of every playlist grid row as tab-separated
 * text. Mode 5 runs an external separation program and imports what it produces. Load sizes the
 * window and shows only the chosen mode's controls; in mode 5, Shown starts the process, waits for
 * it off the UI thread, imports the stems on exit code 0 and closes the dialog.
 */
using System;
using System.Drawing;
using System.Diagnostics;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace PlayNow { public class Form_Dialog : Form {

    public MainForm Master;
    public int mode = 0;                       // 0: 曲情報, 1: 行リスト, 5: ステム分離
    public string SongName, ArtistName;
    public string[] separationProperties;     // { 曲名, 保存先, 形式, ステム数 } = AutoImportNewStemTracks の引数
    public string pluginPath, demucsCmd;
    public int demucsShiftsCnt;
    public ProcessPriorityClass demucsCPUPriority = ProcessPriorityClass.Normal;
    /// <summary>
    /// Set only in mode 5; FormClosing checks it for null before killing it.
    /// </summary>
    private Process demucs;

    private IContainer components = null;
    private System.Windows.Forms.Label label_Name;
    private System.Windows.Forms.Label label_Artist;
    private System.Windows.Forms.ListBox listBox_Rows;
    private System.Windows.Forms.ProgressBar progressBar_Run;

    public Form_Dialog() { InitializeComponent(); }

    private void Form_Dialog_Load(object sender, EventArgs e) {
        BackColor = Master.bkColor;
        ForeColor = Master.GetContrastForeColor(BackColor, Master.foreColor);
        listBox_Rows.BackColor = BackColor; listBox_Rows.ForeColor = ForeColor;
        label_Artist.Visible = mode == 0;
        listBox_Rows.Visible = mode == 1;
        progressBar_Run.Visible = mode == 5;
        if (mode == 0) { label_Name.Text = SongName; label_Artist.Text = ArtistName; ClientSize = new Size(300, 48); }
        if (mode == 1) { //表示中の行を列挙//
            // The new-row placeholder is skipped, so only real rows are listed.
            foreach (DataGridViewRow row in Master.playlistGrid.Rows) { if (row.IsNewRow) { continue; }
                // Hidden columns are left out, and FormattedValue gives each cell's text as the
                // grid displays it.
                listBox_Rows.Items.Add(string.Join("\t", row.Cells.Cast<DataGridViewCell>().Where(c => c.Visible).Select(c => c.FormattedValue)));
            }
            label_Name.Visible = false;
        }
        if (mode == 5) { label_Name.Text = separationProperties[0]; ClientSize = new Size(300, 48); }
    }

    private async void Form_Dialog_Shown(object sender, EventArgs e) { //分離プログラムを実行し、終了後に生成されたステムを読み込む//
        if (mode != 5) { return; }
        demucs = Process.Start(pluginPath, demucsCmd);
        demucs.PriorityClass = demucsCPUPriority;
        // Waiting runs on a pool thread so the marquee bar keeps moving; the rest of the method
        // then continues on the UI thread.
        await Task.Run(() => demucs.WaitForExit());
        if (demucs.ExitCode == 0) { Master.AutoImportNewStemTracks(separationProperties); }
        // If the user already closed the dialog during the wait, Visible is false and Close is not
        // called again.
        if (Visible) { Close(); }
    }

    private void Form_Dialog_FormClosing(object sender, FormClosingEventArgs e) {
        // This also runs when Shown closes the dialog after a finished run; HasExited is then true
        // and nothing is killed.
        if (demucs != null && !demucs.HasExited) { demucs.Kill(); }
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
        label_Name = new System.Windows.Forms.Label();
        label_Artist = new System.Windows.Forms.Label();
        listBox_Rows = new System.Windows.Forms.ListBox();
        progressBar_Run = new System.Windows.Forms.ProgressBar();
        SuspendLayout();
        // 
        // label_Name
        // 
        label_Name.Dock = System.Windows.Forms.DockStyle.Top;
        label_Name.Font = new System.Drawing.Font("Yu Gothic UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 128);
        label_Name.Name = "label_Name";
        label_Name.Size = new System.Drawing.Size(300, 24);
        label_Name.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        // 
        // label_Artist
        // 
        label_Artist.Dock = System.Windows.Forms.DockStyle.Top;
        label_Artist.Font = new System.Drawing.Font("Yu Gothic UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 128);
        label_Artist.Name = "label_Artist";
        label_Artist.Size = new System.Drawing.Size(300, 24);
        label_Artist.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        // 
        // listBox_Rows
        // 
        listBox_Rows.BorderStyle = System.Windows.Forms.BorderStyle.None;
        listBox_Rows.Dock = System.Windows.Forms.DockStyle.Fill;
        listBox_Rows.HorizontalScrollbar = true;
        listBox_Rows.Name = "listBox_Rows";
        listBox_Rows.TabIndex = 0;
        // 
        // progressBar_Run
        // 
        progressBar_Run.Dock = System.Windows.Forms.DockStyle.Bottom;
        progressBar_Run.Name = "progressBar_Run";
        progressBar_Run.Size = new System.Drawing.Size(300, 12);
        progressBar_Run.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
        // 
        // Form_Dialog
        // 
        AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
        AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        ClientSize = new System.Drawing.Size(300, 300);
        Controls.Add(listBox_Rows);
        Controls.Add(progressBar_Run);
        Controls.Add(label_Artist);
        Controls.Add(label_Name);
        FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
        Name = "Form_Dialog";
        ShowIcon = false;
        ShowInTaskbar = false;
        StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        Load += new System.EventHandler(Form_Dialog_Load);
        Shown += new System.EventHandler(Form_Dialog_Shown);
        FormClosing += new System.Windows.Forms.FormClosingEventHandler(Form_Dialog_FormClosing);
        ResumeLayout(false);
    }

    #pragma warning restore CS0108, CS0169

}}

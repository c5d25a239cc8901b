using System;
using System.Linq;
using System.Drawing;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;

namespace PlayNow { public class Form_ShowKeysInfo : Form {
 
    public string[] lines;        // コピーされる文字列の配列
    public string   copyStr;      // コピーボタンの文字列

    private IContainer    components       = null;
    private Label         label_ParamName  = null;
    private Label         label_ParamValue = null;
    private Button        button_Close     = null;
    private Label         label_ParamName2;
    private Label         label_ParamValue2;
    private Label         label_ParamName3;
    private Label         label_ParamValue3;
    private Button        button_Copy;

    public Form_ShowKeysInfo() { InitializeComponent(); }

    /// <summary>
    /// Builds one names string and one values string for lines start to end-1, each row ending in
    /// "\r" in both, so the two labels stay aligned row by row.
    /// </summary>
    private string[] divThreeLines(string[] lines, int start, int end) { int i;
        string names="", values="";
        char[] separators = new char[]{'：'};
        string[] parts;
        string[] nameEndings = new string[]{"\r","\r"};
        for ( i=start ; i<end ; i++ ) {

            // The count of 2 splits only at the first colon, so later colons stay in the value.
            // Example: "A：B：C" gives name "A" and value "B：C". A line with no colon gives its
            // whole text as name and an empty value row.
            parts = lines[i].Split(separators, 2); int valueIndex=parts.Length-1;
            names += parts[0] + nameEndings[valueIndex];
            values += ( (valueIndex==0) ? "" : parts[valueIndex] ) + "\r";

        } return new string[]{ names, values };
    }
    private void Form_ShowKeysInfo_Load(object sender, EventArgs e) { string[] texts;

        texts = divThreeLines(lines, 0, 31);
        label_ParamName .Text = texts[0];
        label_ParamValue.Text = texts[1];

        texts = divThreeLines(lines, 31, 62);
        label_ParamName2 .Text = texts[0];
        label_ParamValue2.Text = texts[1];

        texts = divThreeLines(lines, 62, lines.Length);
        label_ParamName3 .Text = texts[0];
        label_ParamValue3.Text = texts[1];

        button_Copy.Text = copyStr;

    }
    private void button_Close_Click(object sender, EventArgs e) { Close(); }
    private void button_Copy_Click(object sender, EventArgs e) {

        Clipboard.SetText(string.Join("\r", lines));
        string buttonText=button_Copy.Text;
        // Blanks the caption for 100 ms and then restores it, with each Refresh drawing that
        // state, as a visible sign that the copy happened.
        button_Copy.Text = null;
        button_Copy.Refresh();
        Thread.Sleep(100);
        button_Copy.Text = buttonText;
        button_Copy.Refresh();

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
        ComponentResourceManager resources = new ComponentResourceManager(typeof(Form_ShowKeysInfo));
        label_ParamName = new System.Windows.Forms.Label();
        label_ParamValue = new System.Windows.Forms.Label();
        button_Close = new System.Windows.Forms.Button();
        label_ParamName2 = new System.Windows.Forms.Label();
        label_ParamValue2 = new System.Windows.Forms.Label();
        label_ParamName3 = new System.Windows.Forms.Label();
        label_ParamValue3 = new System.Windows.Forms.Label();
        button_Copy = new System.Windows.Forms.Button();
        SuspendLayout();
        // 
        // label_ParamName
        // 
        label_ParamName.BackColor = System.Drawing.Color.Transparent;
        label_ParamName.Font = new System.Drawing.Font("Yu Gothic UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 128);
        label_ParamName.Location = new System.Drawing.Point(28, 31);
        label_ParamName.Name = "label_ParamName";
        label_ParamName.Size = new System.Drawing.Size(94, 512);
        label_ParamName.TabIndex = 0;
        label_ParamName.Text = "項目１";
        label_ParamName.TextAlign = System.Drawing.ContentAlignment.TopRight;
        // 
        // label_ParamValue
        // 
        label_ParamValue.BackColor = System.Drawing.Color.Transparent;
        label_ParamValue.Font = new System.Drawing.Font("Yu Gothic UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 128);
        label_ParamValue.Location = new System.Drawing.Point(119, 31);
        label_ParamValue.Name = "label_ParamValue";
        label_ParamValue.Size = new System.Drawing.Size(156, 512);
        label_ParamValue.TabIndex = 0;
        label_ParamValue.Text = resources.GetString("label_ParamValue.Text");
        // 
        // button_Close
        // 
        button_Close.BackColor = System.Drawing.Color.Transparent;
        button_Close.FlatAppearance.BorderColor = System.Drawing.SystemColors.ControlDarkDark;
        button_Close.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
        button_Close.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
        button_Close.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        button_Close.Location = new System.Drawing.Point(819, 527);
        button_Close.Name = "button_Close";
        button_Close.Size = new System.Drawing.Size(75, 33);
        button_Close.TabIndex = 1;
        button_Close.Text = "閉じる(&C)";
        button_Close.UseVisualStyleBackColor = false;
        button_Close.Click += new System.EventHandler(button_Close_Click);
        // 
        // label_ParamName2
        // 
        label_ParamName2.BackColor = System.Drawing.Color.Transparent;
        label_ParamName2.Font = new System.Drawing.Font("Yu Gothic UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 128);
        label_ParamName2.Location = new System.Drawing.Point(297, 31);
        label_ParamName2.Name = "label_ParamName2";
        label_ParamName2.Size = new System.Drawing.Size(116, 512);
        label_ParamName2.TabIndex = 0;
        label_ParamName2.Text = resources.GetString("label_ParamName2.Text");
        label_ParamName2.TextAlign = System.Drawing.ContentAlignment.TopRight;
        // 
        // label_ParamValue2
        // 
        label_ParamValue2.BackColor = System.Drawing.Color.Transparent;
        label_ParamValue2.Font = new System.Drawing.Font("Yu Gothic UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 128);
        label_ParamValue2.Location = new System.Drawing.Point(410, 31);
        label_ParamValue2.Name = "label_ParamValue2";
        label_ParamValue2.Size = new System.Drawing.Size(212, 512);
        label_ParamValue2.TabIndex = 0;
        label_ParamValue2.Text = resources.GetString("label_ParamValue2.Text");
        // 
        // label_ParamName3
        // 
        label_ParamName3.BackColor = System.Drawing.Color.Transparent;
        label_ParamName3.Font = new System.Drawing.Font("Yu Gothic UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 128);
        label_ParamName3.Location = new System.Drawing.Point(608, 31);
        label_ParamName3.Name = "label_ParamName3";
        label_ParamName3.Size = new System.Drawing.Size(133, 512);
        label_ParamName3.TabIndex = 0;
        label_ParamName3.Text = resources.GetString("label_ParamName3.Text");
        label_ParamName3.TextAlign = System.Drawing.ContentAlignment.TopRight;
        // 
        // label_ParamValue3
        // 
        label_ParamValue3.BackColor = System.Drawing.Color.Transparent;
        label_ParamValue3.Font = new System.Drawing.Font("Yu Gothic UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 128);
        label_ParamValue3.Location = new System.Drawing.Point(738, 31);
        label_ParamValue3.Name = "label_ParamValue3";
        label_ParamValue3.Size = new System.Drawing.Size(148, 512);
        label_ParamValue3.TabIndex = 0;
        label_ParamValue3.Text = resources.GetString("label_ParamValue3.Text");
        // 
        // button_Copy
        // 
        button_Copy.BackColor = System.Drawing.Color.Transparent;
        button_Copy.FlatAppearance.BorderColor = System.Drawing.SystemColors.ControlDarkDark;
        button_Copy.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
        button_Copy.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
        button_Copy.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        button_Copy.Location = new System.Drawing.Point(819, 486);
        button_Copy.Name = "button_Copy";
        button_Copy.Size = new System.Drawing.Size(75, 23);
        button_Copy.TabIndex = 2;
        button_Copy.Text = "コピー(&S)";
        button_Copy.UseVisualStyleBackColor = false;
        button_Copy.Click += new System.EventHandler(button_Copy_Click);
        // 
        // Form_ShowKeysInfo
        // 
        AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
        AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        BackColor = System.Drawing.SystemColors.ActiveCaptionText;
        ClientSize = new System.Drawing.Size(925, 576);
        Controls.Add(button_Copy);
        Controls.Add(button_Close);
        Controls.Add(label_ParamValue3);
        Controls.Add(label_ParamValue2);
        Controls.Add(label_ParamValue);
        Controls.Add(label_ParamName3);
        Controls.Add(label_ParamName2);
        Controls.Add(label_ParamName);
        ForeColor = System.Drawing.SystemColors.ControlDark;
        FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
        MaximizeBox = false;
        Name = "Form_ShowKeysInfo";
        StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
        Text = "＊ 全体表示 ＊";
        TopMost = true;
        Load += new System.EventHandler(Form_ShowKeysInfo_Load);
        ResumeLayout(false);
    }

    #pragma warning restore CS0108, CS0169
    
}}

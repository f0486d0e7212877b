namespace VietHoaAIWhereWindsMeet {
    partial class Form1 {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.picLogo = new System.Windows.Forms.PictureBox();
            this.picDiscord = new System.Windows.Forms.PictureBox();
            this.lblGameFolder = new System.Windows.Forms.Label();
            this.txtGameFolder = new System.Windows.Forms.TextBox();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.chkChineseClient = new System.Windows.Forms.CheckBox();
            this.lblFont1 = new System.Windows.Forms.Label();
            this.cbFont1 = new System.Windows.Forms.ComboBox();
            this.lblFont2 = new System.Windows.Forms.Label();
            this.cbFont2 = new System.Windows.Forms.ComboBox();
            this.lblFont3 = new System.Windows.Forms.Label();
            this.cbFont3 = new System.Windows.Forms.ComboBox();
            this.btnAddFont = new System.Windows.Forms.Button();
            this.chkUnlockFPS = new System.Windows.Forms.CheckBox();
            this.chkTextIdForTrack = new System.Windows.Forms.CheckBox();
            this.chkSwitchMap = new System.Windows.Forms.CheckBox();
            this.btnInstall = new System.Windows.Forms.Button();
            this.btnRestore = new System.Windows.Forms.Button();
            this.btnClean = new System.Windows.Forms.Button();
            this.txtLog = new System.Windows.Forms.TextBox();
            ((System.ComponentModel.ISupportInitialize)(this.picLogo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picDiscord)).BeginInit();
            this.SuspendLayout();
            // 
            // picLogo
            // 
            this.picLogo.BackColor = System.Drawing.Color.Transparent;
            this.picLogo.Image = global::VietHoaAIWhereWindsMeet.Properties.Resources.logo;
            this.picLogo.Location = new System.Drawing.Point(20, 15);
            this.picLogo.Name = "picLogo";
            this.picLogo.Size = new System.Drawing.Size(240, 90);
            this.picLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.picLogo.TabIndex = 0;
            this.picLogo.TabStop = false;
            // 
            // picDiscord
            // 
            this.picDiscord.BackColor = System.Drawing.Color.Transparent;
            this.picDiscord.Image = global::VietHoaAIWhereWindsMeet.Properties.Resources.discord_icon;
            this.picDiscord.Location = new System.Drawing.Point(800, 20);
            this.picDiscord.Name = "picDiscord";
            this.picDiscord.Size = new System.Drawing.Size(40, 40);
            this.picDiscord.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.picDiscord.TabIndex = 1;
            this.picDiscord.TabStop = false;
            // 
            // lblGameFolder
            // 
            this.lblGameFolder.AutoSize = true;
            this.lblGameFolder.BackColor = System.Drawing.Color.Transparent;
            this.lblGameFolder.ForeColor = System.Drawing.Color.White;
            this.lblGameFolder.Location = new System.Drawing.Point(20, 123);
            this.lblGameFolder.Name = "lblGameFolder";
            this.lblGameFolder.TabIndex = 2;
            this.lblGameFolder.Text = "Thư mục game:";
            // 
            // txtGameFolder
            // 
            this.txtGameFolder.Location = new System.Drawing.Point(130, 120);
            this.txtGameFolder.Name = "txtGameFolder";
            this.txtGameFolder.Size = new System.Drawing.Size(560, 23);
            this.txtGameFolder.TabIndex = 3;
            // 
            // btnBrowse
            // 
            this.btnBrowse.BackgroundImage = global::VietHoaAIWhereWindsMeet.Properties.Resources.btn_bg_silver;
            this.btnBrowse.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnBrowse.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnBrowse.Location = new System.Drawing.Point(700, 116);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(140, 30);
            this.btnBrowse.TabIndex = 4;
            this.btnBrowse.Text = "Chọn thư mục...";
            this.btnBrowse.UseVisualStyleBackColor = false;
            this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
            // 
            // chkChineseClient
            // 
            this.chkChineseClient.AutoSize = true;
            this.chkChineseClient.BackColor = System.Drawing.Color.Transparent;
            this.chkChineseClient.ForeColor = System.Drawing.Color.White;
            this.chkChineseClient.Location = new System.Drawing.Point(20, 155);
            this.chkChineseClient.Name = "chkChineseClient";
            this.chkChineseClient.TabIndex = 5;
            this.chkChineseClient.Text = "Bản game Tiếng Trung";
            this.chkChineseClient.UseVisualStyleBackColor = false;
            this.chkChineseClient.CheckedChanged += new System.EventHandler(this.chkChineseClient_CheckedChanged);
            // 
            // lblFont1
            // 
            this.lblFont1.AutoSize = true;
            this.lblFont1.BackColor = System.Drawing.Color.Transparent;
            this.lblFont1.ForeColor = System.Drawing.Color.White;
            this.lblFont1.Location = new System.Drawing.Point(20, 193);
            this.lblFont1.Name = "lblFont1";
            this.lblFont1.TabIndex = 6;
            this.lblFont1.Text = "Font 1:";
            // 
            // cbFont1
            // 
            this.cbFont1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbFont1.Location = new System.Drawing.Point(80, 190);
            this.cbFont1.Name = "cbFont1";
            this.cbFont1.Size = new System.Drawing.Size(200, 23);
            this.cbFont1.TabIndex = 7;
            // 
            // lblFont2
            // 
            this.lblFont2.AutoSize = true;
            this.lblFont2.BackColor = System.Drawing.Color.Transparent;
            this.lblFont2.ForeColor = System.Drawing.Color.White;
            this.lblFont2.Location = new System.Drawing.Point(300, 193);
            this.lblFont2.Name = "lblFont2";
            this.lblFont2.TabIndex = 8;
            this.lblFont2.Text = "Font 2:";
            // 
            // cbFont2
            // 
            this.cbFont2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbFont2.Location = new System.Drawing.Point(360, 190);
            this.cbFont2.Name = "cbFont2";
            this.cbFont2.Size = new System.Drawing.Size(200, 23);
            this.cbFont2.TabIndex = 9;
            // 
            // lblFont3
            // 
            this.lblFont3.AutoSize = true;
            this.lblFont3.BackColor = System.Drawing.Color.Transparent;
            this.lblFont3.ForeColor = System.Drawing.Color.White;
            this.lblFont3.Location = new System.Drawing.Point(580, 193);
            this.lblFont3.Name = "lblFont3";
            this.lblFont3.TabIndex = 10;
            this.lblFont3.Text = "Font 3:";
            // 
            // cbFont3
            // 
            this.cbFont3.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbFont3.Location = new System.Drawing.Point(640, 190);
            this.cbFont3.Name = "cbFont3";
            this.cbFont3.Size = new System.Drawing.Size(200, 23);
            this.cbFont3.TabIndex = 11;
            // 
            // btnAddFont
            // 
            this.btnAddFont.BackgroundImage = global::VietHoaAIWhereWindsMeet.Properties.Resources.btn_bg_silver;
            this.btnAddFont.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnAddFont.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAddFont.Location = new System.Drawing.Point(20, 225);
            this.btnAddFont.Name = "btnAddFont";
            this.btnAddFont.Size = new System.Drawing.Size(140, 30);
            this.btnAddFont.TabIndex = 12;
            this.btnAddFont.Text = "Thêm font...";
            this.btnAddFont.UseVisualStyleBackColor = false;
            this.btnAddFont.Click += new System.EventHandler(this.btnAddFont_Click);
            // 
            // chkUnlockFPS
            // 
            this.chkUnlockFPS.AutoSize = true;
            this.chkUnlockFPS.BackColor = System.Drawing.Color.Transparent;
            this.chkUnlockFPS.ForeColor = System.Drawing.Color.White;
            this.chkUnlockFPS.Location = new System.Drawing.Point(20, 270);
            this.chkUnlockFPS.Name = "chkUnlockFPS";
            this.chkUnlockFPS.TabIndex = 13;
            this.chkUnlockFPS.Text = "Mở khóa FPS";
            this.chkUnlockFPS.UseVisualStyleBackColor = false;
            this.chkUnlockFPS.CheckedChanged += new System.EventHandler(this.chkLuaOption_CheckedChanged);
            // 
            // chkTextIdForTrack
            // 
            this.chkTextIdForTrack.AutoSize = true;
            this.chkTextIdForTrack.BackColor = System.Drawing.Color.Transparent;
            this.chkTextIdForTrack.ForeColor = System.Drawing.Color.White;
            this.chkTextIdForTrack.Location = new System.Drawing.Point(200, 270);
            this.chkTextIdForTrack.Name = "chkTextIdForTrack";
            this.chkTextIdForTrack.TabIndex = 14;
            this.chkTextIdForTrack.Text = "Dùng Text ID cho hội thoại";
            this.chkTextIdForTrack.UseVisualStyleBackColor = false;
            this.chkTextIdForTrack.CheckedChanged += new System.EventHandler(this.chkLuaOption_CheckedChanged);
            // 
            // chkSwitchMap
            // 
            this.chkSwitchMap.AutoSize = true;
            this.chkSwitchMap.BackColor = System.Drawing.Color.Transparent;
            this.chkSwitchMap.ForeColor = System.Drawing.Color.White;
            this.chkSwitchMap.Location = new System.Drawing.Point(460, 270);
            this.chkSwitchMap.Name = "chkSwitchMap";
            this.chkSwitchMap.TabIndex = 15;
            this.chkSwitchMap.Text = "Bản đồ tiếng Việt";
            this.chkSwitchMap.UseVisualStyleBackColor = false;
            this.chkSwitchMap.CheckedChanged += new System.EventHandler(this.chkLuaOption_CheckedChanged);
            // 
            // btnInstall
            // 
            this.btnInstall.BackgroundImage = global::VietHoaAIWhereWindsMeet.Properties.Resources.btn_bg_gold;
            this.btnInstall.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnInstall.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnInstall.Location = new System.Drawing.Point(20, 305);
            this.btnInstall.Name = "btnInstall";
            this.btnInstall.Size = new System.Drawing.Size(180, 44);
            this.btnInstall.TabIndex = 16;
            this.btnInstall.Text = "Cài Việt hóa";
            this.btnInstall.UseVisualStyleBackColor = false;
            this.btnInstall.Click += new System.EventHandler(this.btnInstall_Click);
            // 
            // btnRestore
            // 
            this.btnRestore.BackgroundImage = global::VietHoaAIWhereWindsMeet.Properties.Resources.btn_bg_silver;
            this.btnRestore.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnRestore.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnRestore.Location = new System.Drawing.Point(210, 305);
            this.btnRestore.Name = "btnRestore";
            this.btnRestore.Size = new System.Drawing.Size(180, 44);
            this.btnRestore.TabIndex = 17;
            this.btnRestore.Text = "Khôi phục bản gốc";
            this.btnRestore.UseVisualStyleBackColor = false;
            this.btnRestore.Click += new System.EventHandler(this.btnRestore_Click);
            // 
            // btnClean
            // 
            this.btnClean.BackgroundImage = global::VietHoaAIWhereWindsMeet.Properties.Resources.btn_bg_silver;
            this.btnClean.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnClean.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnClean.Location = new System.Drawing.Point(400, 305);
            this.btnClean.Name = "btnClean";
            this.btnClean.Size = new System.Drawing.Size(180, 44);
            this.btnClean.TabIndex = 18;
            this.btnClean.Text = "Xóa file đã tải";
            this.btnClean.UseVisualStyleBackColor = false;
            this.btnClean.Click += new System.EventHandler(this.btnClean_Click);
            // 
            // txtLog
            // 
            this.txtLog.Location = new System.Drawing.Point(20, 365);
            this.txtLog.Multiline = true;
            this.txtLog.Name = "txtLog";
            this.txtLog.ReadOnly = true;
            this.txtLog.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtLog.Size = new System.Drawing.Size(820, 175);
            this.txtLog.TabIndex = 19;
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = global::VietHoaAIWhereWindsMeet.Properties.Resources.bg;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ClientSize = new System.Drawing.Size(860, 560);
            this.Controls.Add(this.picLogo);
            this.Controls.Add(this.picDiscord);
            this.Controls.Add(this.lblGameFolder);
            this.Controls.Add(this.txtGameFolder);
            this.Controls.Add(this.btnBrowse);
            this.Controls.Add(this.chkChineseClient);
            this.Controls.Add(this.lblFont1);
            this.Controls.Add(this.cbFont1);
            this.Controls.Add(this.lblFont2);
            this.Controls.Add(this.cbFont2);
            this.Controls.Add(this.lblFont3);
            this.Controls.Add(this.cbFont3);
            this.Controls.Add(this.btnAddFont);
            this.Controls.Add(this.chkUnlockFPS);
            this.Controls.Add(this.chkTextIdForTrack);
            this.Controls.Add(this.chkSwitchMap);
            this.Controls.Add(this.btnInstall);
            this.Controls.Add(this.btnRestore);
            this.Controls.Add(this.btnClean);
            this.Controls.Add(this.txtLog);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "Form1";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form1_FormClosing);
            this.Load += new System.EventHandler(this.Form1_Load);
            ((System.ComponentModel.ISupportInitialize)(this.picLogo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picDiscord)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.PictureBox picLogo;
        private System.Windows.Forms.PictureBox picDiscord;
        private System.Windows.Forms.Label lblGameFolder;
        private System.Windows.Forms.TextBox txtGameFolder;
        private System.Windows.Forms.Button btnBrowse;
        private System.Windows.Forms.CheckBox chkChineseClient;
        private System.Windows.Forms.Label lblFont1;
        private System.Windows.Forms.ComboBox cbFont1;
        private System.Windows.Forms.Label lblFont2;
        private System.Windows.Forms.ComboBox cbFont2;
        private System.Windows.Forms.Label lblFont3;
        private System.Windows.Forms.ComboBox cbFont3;
        private System.Windows.Forms.Button btnAddFont;
        private System.Windows.Forms.CheckBox chkUnlockFPS;
        private System.Windows.Forms.CheckBox chkTextIdForTrack;
        private System.Windows.Forms.CheckBox chkSwitchMap;
        private System.Windows.Forms.Button btnInstall;
        private System.Windows.Forms.Button btnRestore;
        private System.Windows.Forms.Button btnClean;
        private System.Windows.Forms.TextBox txtLog;
    }
}

namespace BaseCampTray
{
    partial class FormAbout
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormAbout));
            this.grpVersions = new System.Windows.Forms.GroupBox();
            this.txtTrayVersion = new System.Windows.Forms.TextBox();
            this.txtServiceVersion = new System.Windows.Forms.TextBox();
            this.lblTrayVersion = new System.Windows.Forms.Label();
            this.lblServiceVersion = new System.Windows.Forms.Label();
            this.grpInstallGuid = new System.Windows.Forms.GroupBox();
            this.txtID = new System.Windows.Forms.TextBox();
            this.btnClose = new System.Windows.Forms.Button();
            this.pnlTop = new System.Windows.Forms.Panel();
            this.pictureBoxFENMERO3D = new System.Windows.Forms.PictureBox();
            this.btnFeedback = new System.Windows.Forms.Button();
            this.lblFeedback01 = new System.Windows.Forms.Label();
            this.lblFeedback02 = new System.Windows.Forms.Label();
            this.btnReportIssue = new System.Windows.Forms.Button();
            this.btnUninstall = new System.Windows.Forms.Button();
            this.grpFeedback = new System.Windows.Forms.GroupBox();
            this.grpVersions.SuspendLayout();
            this.grpInstallGuid.SuspendLayout();
            this.pnlTop.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxFENMERO3D)).BeginInit();
            this.grpFeedback.SuspendLayout();
            this.SuspendLayout();
            // 
            // grpVersions
            // 
            this.grpVersions.Controls.Add(this.txtTrayVersion);
            this.grpVersions.Controls.Add(this.txtServiceVersion);
            this.grpVersions.Controls.Add(this.lblTrayVersion);
            this.grpVersions.Controls.Add(this.lblServiceVersion);
            resources.ApplyResources(this.grpVersions, "grpVersions");
            this.grpVersions.Name = "grpVersions";
            this.grpVersions.TabStop = false;
            // 
            // txtTrayVersion
            // 
            this.txtTrayVersion.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.txtTrayVersion, "txtTrayVersion");
            this.txtTrayVersion.Name = "txtTrayVersion";
            this.txtTrayVersion.ReadOnly = true;
            // 
            // txtServiceVersion
            // 
            this.txtServiceVersion.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.txtServiceVersion, "txtServiceVersion");
            this.txtServiceVersion.Name = "txtServiceVersion";
            this.txtServiceVersion.ReadOnly = true;
            // 
            // lblTrayVersion
            // 
            resources.ApplyResources(this.lblTrayVersion, "lblTrayVersion");
            this.lblTrayVersion.Name = "lblTrayVersion";
            // 
            // lblServiceVersion
            // 
            resources.ApplyResources(this.lblServiceVersion, "lblServiceVersion");
            this.lblServiceVersion.Name = "lblServiceVersion";
            // 
            // grpInstallGuid
            // 
            this.grpInstallGuid.Controls.Add(this.txtID);
            resources.ApplyResources(this.grpInstallGuid, "grpInstallGuid");
            this.grpInstallGuid.Name = "grpInstallGuid";
            this.grpInstallGuid.TabStop = false;
            // 
            // txtID
            // 
            this.txtID.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.txtID, "txtID");
            this.txtID.Name = "txtID";
            this.txtID.ReadOnly = true;
            // 
            // btnClose
            // 
            resources.ApplyResources(this.btnClose, "btnClose");
            this.btnClose.Name = "btnClose";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // pnlTop
            // 
            this.pnlTop.Controls.Add(this.pictureBoxFENMERO3D);
            resources.ApplyResources(this.pnlTop, "pnlTop");
            this.pnlTop.Name = "pnlTop";
            // 
            // pictureBoxFENMERO3D
            // 
            this.pictureBoxFENMERO3D.BackColor = System.Drawing.SystemColors.Control;
            this.pictureBoxFENMERO3D.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pictureBoxFENMERO3D.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.pictureBoxFENMERO3D, "pictureBoxFENMERO3D");
            this.pictureBoxFENMERO3D.Name = "pictureBoxFENMERO3D";
            this.pictureBoxFENMERO3D.TabStop = false;
            this.pictureBoxFENMERO3D.Click += new System.EventHandler(this.pictureBoxFENMERO3D_Click);
            // 
            // btnFeedback
            // 
            resources.ApplyResources(this.btnFeedback, "btnFeedback");
            this.btnFeedback.Name = "btnFeedback";
            this.btnFeedback.UseVisualStyleBackColor = true;
            this.btnFeedback.Click += new System.EventHandler(this.btnFeedback_Click);
            // 
            // lblFeedback01
            // 
            resources.ApplyResources(this.lblFeedback01, "lblFeedback01");
            this.lblFeedback01.Name = "lblFeedback01";
            // 
            // lblFeedback02
            // 
            resources.ApplyResources(this.lblFeedback02, "lblFeedback02");
            this.lblFeedback02.Name = "lblFeedback02";
            // 
            // btnReportIssue
            // 
            resources.ApplyResources(this.btnReportIssue, "btnReportIssue");
            this.btnReportIssue.Name = "btnReportIssue";
            this.btnReportIssue.UseVisualStyleBackColor = true;
            this.btnReportIssue.Click += new System.EventHandler(this.btnReportIssue_Click);
            // 
            // btnUninstall
            // 
            resources.ApplyResources(this.btnUninstall, "btnUninstall");
            this.btnUninstall.Name = "btnUninstall";
            this.btnUninstall.UseVisualStyleBackColor = true;
            this.btnUninstall.Click += new System.EventHandler(this.btnUninstall_Click);
            // 
            // grpFeedback
            // 
            this.grpFeedback.Controls.Add(this.btnUninstall);
            this.grpFeedback.Controls.Add(this.btnReportIssue);
            this.grpFeedback.Controls.Add(this.lblFeedback02);
            this.grpFeedback.Controls.Add(this.lblFeedback01);
            this.grpFeedback.Controls.Add(this.btnFeedback);
            resources.ApplyResources(this.grpFeedback, "grpFeedback");
            this.grpFeedback.Name = "grpFeedback";
            this.grpFeedback.TabStop = false;
            // 
            // FormAbout
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.grpFeedback);
            this.Controls.Add(this.grpInstallGuid);
            this.Controls.Add(this.grpVersions);
            this.Controls.Add(this.pnlTop);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormAbout";
            this.ShowInTaskbar = false;
            this.grpVersions.ResumeLayout(false);
            this.grpVersions.PerformLayout();
            this.grpInstallGuid.ResumeLayout(false);
            this.grpInstallGuid.PerformLayout();
            this.pnlTop.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxFENMERO3D)).EndInit();
            this.grpFeedback.ResumeLayout(false);
            this.grpFeedback.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.GroupBox grpVersions;
        private System.Windows.Forms.Label lblTrayVersion;
        private System.Windows.Forms.Label lblServiceVersion;
        private System.Windows.Forms.GroupBox grpInstallGuid;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Panel pnlTop;
        private System.Windows.Forms.PictureBox pictureBoxFENMERO3D;
        private System.Windows.Forms.TextBox txtTrayVersion;
        private System.Windows.Forms.TextBox txtServiceVersion;
        private System.Windows.Forms.TextBox txtID;
        private System.Windows.Forms.Button btnFeedback;
        private System.Windows.Forms.Label lblFeedback01;
        private System.Windows.Forms.Label lblFeedback02;
        private System.Windows.Forms.Button btnReportIssue;
        private System.Windows.Forms.Button btnUninstall;
        private System.Windows.Forms.GroupBox grpFeedback;
    }
}

namespace BaseCampTray
{
    partial class FormSetupAutomatic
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

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormSetupAutomatic));
            this.pnlButtons = new System.Windows.Forms.Panel();
            this.pnlAlignOK = new System.Windows.Forms.Panel();
            this.btnOK = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnCancel = new System.Windows.Forms.Button();
            this.pnlAlignBack = new System.Windows.Forms.Panel();
            this.btnBack = new System.Windows.Forms.Button();
            this.pnlAlignNext = new System.Windows.Forms.Panel();
            this.btnNext = new System.Windows.Forms.Button();
            this.panel3 = new System.Windows.Forms.Panel();
            this.groupBoxTitle = new System.Windows.Forms.GroupBox();
            this.lblSearchStatus = new System.Windows.Forms.Label();
            this.lblTitle = new System.Windows.Forms.Label();
            this.lblSelect = new System.Windows.Forms.Label();
            this.lblWarning = new System.Windows.Forms.Label();
            this.pnlProgress = new System.Windows.Forms.Panel();
            this.pnlCurrentStep = new System.Windows.Forms.Panel();
            this.lblCurrentStep = new System.Windows.Forms.Label();
            this.tmrSearching = new System.Windows.Forms.Timer(this.components);
            this.pnlLeft = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.pnlButtons.SuspendLayout();
            this.pnlAlignOK.SuspendLayout();
            this.panel1.SuspendLayout();
            this.pnlAlignBack.SuspendLayout();
            this.pnlAlignNext.SuspendLayout();
            this.groupBoxTitle.SuspendLayout();
            this.pnlProgress.SuspendLayout();
            this.pnlCurrentStep.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlButtons
            // 
            this.pnlButtons.Controls.Add(this.pnlAlignOK);
            this.pnlButtons.Controls.Add(this.panel1);
            this.pnlButtons.Controls.Add(this.pnlAlignBack);
            this.pnlButtons.Controls.Add(this.pnlAlignNext);
            this.pnlButtons.Controls.Add(this.panel3);
            resources.ApplyResources(this.pnlButtons, "pnlButtons");
            this.pnlButtons.Name = "pnlButtons";
            // 
            // pnlAlignOK
            // 
            this.pnlAlignOK.Controls.Add(this.btnOK);
            resources.ApplyResources(this.pnlAlignOK, "pnlAlignOK");
            this.pnlAlignOK.Name = "pnlAlignOK";
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.btnCancel);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // pnlAlignBack
            // 
            this.pnlAlignBack.Controls.Add(this.btnBack);
            resources.ApplyResources(this.pnlAlignBack, "pnlAlignBack");
            this.pnlAlignBack.Name = "pnlAlignBack";
            // 
            // btnBack
            // 
            resources.ApplyResources(this.btnBack, "btnBack");
            this.btnBack.Name = "btnBack";
            this.btnBack.UseVisualStyleBackColor = true;
            this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
            // 
            // pnlAlignNext
            // 
            this.pnlAlignNext.Controls.Add(this.btnNext);
            resources.ApplyResources(this.pnlAlignNext, "pnlAlignNext");
            this.pnlAlignNext.Name = "pnlAlignNext";
            // 
            // btnNext
            // 
            resources.ApplyResources(this.btnNext, "btnNext");
            this.btnNext.Name = "btnNext";
            this.btnNext.UseVisualStyleBackColor = true;
            this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
            // 
            // panel3
            // 
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Name = "panel3";
            // 
            // groupBoxTitle
            // 
            this.groupBoxTitle.Controls.Add(this.lblSearchStatus);
            this.groupBoxTitle.Controls.Add(this.lblTitle);
            this.groupBoxTitle.Controls.Add(this.lblSelect);
            this.groupBoxTitle.Controls.Add(this.lblWarning);
            resources.ApplyResources(this.groupBoxTitle, "groupBoxTitle");
            this.groupBoxTitle.Name = "groupBoxTitle";
            this.groupBoxTitle.TabStop = false;
            // 
            // lblSearchStatus
            // 
            resources.ApplyResources(this.lblSearchStatus, "lblSearchStatus");
            this.lblSearchStatus.Name = "lblSearchStatus";
            // 
            // lblTitle
            // 
            resources.ApplyResources(this.lblTitle, "lblTitle");
            this.lblTitle.Name = "lblTitle";
            // 
            // lblSelect
            // 
            resources.ApplyResources(this.lblSelect, "lblSelect");
            this.lblSelect.Name = "lblSelect";
            // 
            // lblWarning
            // 
            resources.ApplyResources(this.lblWarning, "lblWarning");
            this.lblWarning.Name = "lblWarning";
            // 
            // pnlProgress
            // 
            this.pnlProgress.Controls.Add(this.pnlCurrentStep);
            resources.ApplyResources(this.pnlProgress, "pnlProgress");
            this.pnlProgress.Name = "pnlProgress";
            // 
            // pnlCurrentStep
            // 
            this.pnlCurrentStep.Controls.Add(this.lblCurrentStep);
            resources.ApplyResources(this.pnlCurrentStep, "pnlCurrentStep");
            this.pnlCurrentStep.Name = "pnlCurrentStep";
            // 
            // lblCurrentStep
            // 
            resources.ApplyResources(this.lblCurrentStep, "lblCurrentStep");
            this.lblCurrentStep.Name = "lblCurrentStep";
            // 
            // tmrSearching
            // 
            this.tmrSearching.Interval = 140;
            this.tmrSearching.Tick += new System.EventHandler(this.tmrSearching_Tick);
            // 
            // pnlLeft
            // 
            resources.ApplyResources(this.pnlLeft, "pnlLeft");
            this.pnlLeft.Name = "pnlLeft";
            // 
            // panel2
            // 
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // FormSetupAutomatic
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBoxTitle);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.pnlLeft);
            this.Controls.Add(this.pnlProgress);
            this.Controls.Add(this.pnlButtons);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormSetupAutomatic";
            this.ShowInTaskbar = false;
            this.Shown += new System.EventHandler(this.FormSetupAutomaticPage_Shown);
            this.pnlButtons.ResumeLayout(false);
            this.pnlAlignOK.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.pnlAlignBack.ResumeLayout(false);
            this.pnlAlignNext.ResumeLayout(false);
            this.groupBoxTitle.ResumeLayout(false);
            this.groupBoxTitle.PerformLayout();
            this.pnlProgress.ResumeLayout(false);
            this.pnlCurrentStep.ResumeLayout(false);
            this.pnlCurrentStep.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Panel pnlButtons;
        private System.Windows.Forms.GroupBox groupBoxTitle;
        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.Panel pnlProgress;
        private System.Windows.Forms.Label lblSelect;
        private System.Windows.Forms.Label lblWarning;
        private System.Windows.Forms.Label lblSearchStatus;
        private System.Windows.Forms.Timer tmrSearching;
        private System.Windows.Forms.Panel pnlAlignNext;
        private System.Windows.Forms.Button btnBack;
        private System.Windows.Forms.Button btnNext;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel pnlAlignBack;
        private System.Windows.Forms.Panel pnlLeft;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel pnlCurrentStep;
        private System.Windows.Forms.Label lblCurrentStep;
        private System.Windows.Forms.Panel pnlAlignOK;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Panel panel3;
    }
}

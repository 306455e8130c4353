namespace BaseCampTray
{
    partial class FormSetupFinish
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormSetupFinish));
            this.groupBoxTitle = new System.Windows.Forms.GroupBox();
            this.pnlList = new System.Windows.Forms.Panel();
            this.pnlClients = new System.Windows.Forms.Panel();
            this.listBoxClients = new System.Windows.Forms.ListBox();
            this.pnlTitle = new System.Windows.Forms.Panel();
            this.lblTitle = new System.Windows.Forms.Label();
            this.pnlProgress = new System.Windows.Forms.Panel();
            this.pnlCurrentStep = new System.Windows.Forms.Panel();
            this.lblCurrentStep = new System.Windows.Forms.Label();
            this.pnlButtons = new System.Windows.Forms.Panel();
            this.pnlAlignButtons = new System.Windows.Forms.Panel();
            this.btnBack = new System.Windows.Forms.Button();
            this.btnNext = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.pnlLeft = new System.Windows.Forms.Panel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.groupBoxTitle.SuspendLayout();
            this.pnlList.SuspendLayout();
            this.pnlClients.SuspendLayout();
            this.pnlTitle.SuspendLayout();
            this.pnlProgress.SuspendLayout();
            this.pnlCurrentStep.SuspendLayout();
            this.pnlButtons.SuspendLayout();
            this.pnlAlignButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxTitle
            // 
            this.groupBoxTitle.Controls.Add(this.pnlList);
            this.groupBoxTitle.Controls.Add(this.pnlTitle);
            resources.ApplyResources(this.groupBoxTitle, "groupBoxTitle");
            this.groupBoxTitle.Name = "groupBoxTitle";
            this.groupBoxTitle.TabStop = false;
            // 
            // pnlList
            // 
            this.pnlList.Controls.Add(this.pnlClients);
            resources.ApplyResources(this.pnlList, "pnlList");
            this.pnlList.Name = "pnlList";
            // 
            // pnlClients
            // 
            this.pnlClients.Controls.Add(this.listBoxClients);
            resources.ApplyResources(this.pnlClients, "pnlClients");
            this.pnlClients.Name = "pnlClients";
            // 
            // listBoxClients
            // 
            this.listBoxClients.BackColor = System.Drawing.SystemColors.Control;
            this.listBoxClients.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.listBoxClients, "listBoxClients");
            this.listBoxClients.FormattingEnabled = true;
            this.listBoxClients.Name = "listBoxClients";
            // 
            // pnlTitle
            // 
            this.pnlTitle.Controls.Add(this.lblTitle);
            resources.ApplyResources(this.pnlTitle, "pnlTitle");
            this.pnlTitle.Name = "pnlTitle";
            // 
            // lblTitle
            // 
            resources.ApplyResources(this.lblTitle, "lblTitle");
            this.lblTitle.Name = "lblTitle";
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
            // pnlButtons
            // 
            this.pnlButtons.Controls.Add(this.pnlAlignButtons);
            resources.ApplyResources(this.pnlButtons, "pnlButtons");
            this.pnlButtons.Name = "pnlButtons";
            // 
            // pnlAlignButtons
            // 
            this.pnlAlignButtons.Controls.Add(this.btnBack);
            this.pnlAlignButtons.Controls.Add(this.btnNext);
            this.pnlAlignButtons.Controls.Add(this.btnCancel);
            resources.ApplyResources(this.pnlAlignButtons, "pnlAlignButtons");
            this.pnlAlignButtons.Name = "pnlAlignButtons";
            // 
            // btnBack
            // 
            resources.ApplyResources(this.btnBack, "btnBack");
            this.btnBack.Name = "btnBack";
            this.btnBack.UseVisualStyleBackColor = true;
            // 
            // btnNext
            // 
            resources.ApplyResources(this.btnNext, "btnNext");
            this.btnNext.Name = "btnNext";
            this.btnNext.UseVisualStyleBackColor = true;
            this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // pnlLeft
            // 
            resources.ApplyResources(this.pnlLeft, "pnlLeft");
            this.pnlLeft.Name = "pnlLeft";
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // FormSetupFinish
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBoxTitle);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.pnlLeft);
            this.Controls.Add(this.pnlProgress);
            this.Controls.Add(this.pnlButtons);
            this.Name = "FormSetupFinish";
            this.ShowInTaskbar = false;
            this.groupBoxTitle.ResumeLayout(false);
            this.pnlList.ResumeLayout(false);
            this.pnlClients.ResumeLayout(false);
            this.pnlTitle.ResumeLayout(false);
            this.pnlTitle.PerformLayout();
            this.pnlProgress.ResumeLayout(false);
            this.pnlCurrentStep.ResumeLayout(false);
            this.pnlCurrentStep.PerformLayout();
            this.pnlButtons.ResumeLayout(false);
            this.pnlAlignButtons.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.GroupBox groupBoxTitle;
        private System.Windows.Forms.Panel pnlProgress;
        private System.Windows.Forms.Panel pnlButtons;
        private System.Windows.Forms.Panel pnlAlignButtons;
        private System.Windows.Forms.Button btnBack;
        private System.Windows.Forms.Button btnNext;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Panel pnlLeft;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel pnlList;
        private System.Windows.Forms.ListBox listBoxClients;
        private System.Windows.Forms.Panel pnlTitle;
        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.Panel pnlCurrentStep;
        private System.Windows.Forms.Label lblCurrentStep;
        private System.Windows.Forms.Panel pnlClients;
    }
}

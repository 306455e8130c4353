namespace BaseCampTray
{
    partial class FormAdvancedOptions
    {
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormAdvancedOptions));
            this.panel1 = new System.Windows.Forms.Panel();
            this.pnlLeft = new System.Windows.Forms.Panel();
            this.groupBoxMain = new System.Windows.Forms.GroupBox();
            this.pnlDataGrid = new System.Windows.Forms.Panel();
            this.pnlSpacer4 = new System.Windows.Forms.Panel();
            this.groupBoxStartup = new System.Windows.Forms.GroupBox();
            this.lblDirectionsStartup = new System.Windows.Forms.Label();
            this.lblMinsStartup = new System.Windows.Forms.Label();
            this.cmbMinsStartup = new System.Windows.Forms.ComboBox();
            this.lblDelayMinsStartup = new System.Windows.Forms.Label();
            this.pnlSpacer3 = new System.Windows.Forms.Panel();
            this.groupBoxRunWindowAS = new System.Windows.Forms.GroupBox();
            this.chkSearchRunningProcesses = new System.Windows.Forms.CheckBox();
            this.chkEnableAS = new System.Windows.Forms.CheckBox();
            this.dtPickerStartTimeAS = new System.Windows.Forms.DateTimePicker();
            this.lblStartTimeAS = new System.Windows.Forms.Label();
            this.pnSpacer2 = new System.Windows.Forms.Panel();
            this.groupBoxRunWindowAL = new System.Windows.Forms.GroupBox();
            this.dtPickerEndTimeAL = new System.Windows.Forms.DateTimePicker();
            this.lblEndTimeAL = new System.Windows.Forms.Label();
            this.lblALDirections = new System.Windows.Forms.Label();
            this.lblHoursAL = new System.Windows.Forms.Label();
            this.cmbFreqHoursAL = new System.Windows.Forms.ComboBox();
            this.dtPickerStartTimeAL = new System.Windows.Forms.DateTimePicker();
            this.lblFreqHoursAL = new System.Windows.Forms.Label();
            this.lblStartTimeAL = new System.Windows.Forms.Label();
            this.pnlSpacer1 = new System.Windows.Forms.Panel();
            this.pnlTitle = new System.Windows.Forms.Panel();
            this.lblTitle = new System.Windows.Forms.Label();
            this.pnlButtons = new System.Windows.Forms.Panel();
            this.pnlRightAlignButtons = new System.Windows.Forms.Panel();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.groupBoxMain.SuspendLayout();
            this.pnlDataGrid.SuspendLayout();
            this.groupBoxStartup.SuspendLayout();
            this.groupBoxRunWindowAS.SuspendLayout();
            this.groupBoxRunWindowAL.SuspendLayout();
            this.pnlTitle.SuspendLayout();
            this.pnlButtons.SuspendLayout();
            this.pnlRightAlignButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // pnlLeft
            // 
            resources.ApplyResources(this.pnlLeft, "pnlLeft");
            this.pnlLeft.Name = "pnlLeft";
            // 
            // groupBoxMain
            // 
            this.groupBoxMain.Controls.Add(this.pnlDataGrid);
            this.groupBoxMain.Controls.Add(this.pnlTitle);
            resources.ApplyResources(this.groupBoxMain, "groupBoxMain");
            this.groupBoxMain.Name = "groupBoxMain";
            this.groupBoxMain.TabStop = false;
            // 
            // pnlDataGrid
            // 
            this.pnlDataGrid.Controls.Add(this.pnlSpacer4);
            this.pnlDataGrid.Controls.Add(this.groupBoxStartup);
            this.pnlDataGrid.Controls.Add(this.pnlSpacer3);
            this.pnlDataGrid.Controls.Add(this.groupBoxRunWindowAS);
            this.pnlDataGrid.Controls.Add(this.pnSpacer2);
            this.pnlDataGrid.Controls.Add(this.groupBoxRunWindowAL);
            this.pnlDataGrid.Controls.Add(this.pnlSpacer1);
            resources.ApplyResources(this.pnlDataGrid, "pnlDataGrid");
            this.pnlDataGrid.Name = "pnlDataGrid";
            // 
            // pnlSpacer4
            // 
            resources.ApplyResources(this.pnlSpacer4, "pnlSpacer4");
            this.pnlSpacer4.Name = "pnlSpacer4";
            // 
            // groupBoxStartup
            // 
            this.groupBoxStartup.Controls.Add(this.lblDirectionsStartup);
            this.groupBoxStartup.Controls.Add(this.lblMinsStartup);
            this.groupBoxStartup.Controls.Add(this.cmbMinsStartup);
            this.groupBoxStartup.Controls.Add(this.lblDelayMinsStartup);
            resources.ApplyResources(this.groupBoxStartup, "groupBoxStartup");
            this.groupBoxStartup.Name = "groupBoxStartup";
            this.groupBoxStartup.TabStop = false;
            // 
            // lblDirectionsStartup
            // 
            resources.ApplyResources(this.lblDirectionsStartup, "lblDirectionsStartup");
            this.lblDirectionsStartup.Name = "lblDirectionsStartup";
            // 
            // lblMinsStartup
            // 
            resources.ApplyResources(this.lblMinsStartup, "lblMinsStartup");
            this.lblMinsStartup.Name = "lblMinsStartup";
            // 
            // cmbMinsStartup
            // 
            this.cmbMinsStartup.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbMinsStartup.FormattingEnabled = true;
            this.cmbMinsStartup.Items.AddRange(new object[] {
            resources.GetString("cmbMinsStartup.Items"),
            resources.GetString("cmbMinsStartup.Items1"),
            resources.GetString("cmbMinsStartup.Items2"),
            resources.GetString("cmbMinsStartup.Items3"),
            resources.GetString("cmbMinsStartup.Items4"),
            resources.GetString("cmbMinsStartup.Items5"),
            resources.GetString("cmbMinsStartup.Items6")});
            resources.ApplyResources(this.cmbMinsStartup, "cmbMinsStartup");
            this.cmbMinsStartup.Name = "cmbMinsStartup";
            this.cmbMinsStartup.SelectedValueChanged += new System.EventHandler(this.ControlUpdate);
            // 
            // lblDelayMinsStartup
            // 
            resources.ApplyResources(this.lblDelayMinsStartup, "lblDelayMinsStartup");
            this.lblDelayMinsStartup.Name = "lblDelayMinsStartup";
            // 
            // pnlSpacer3
            // 
            resources.ApplyResources(this.pnlSpacer3, "pnlSpacer3");
            this.pnlSpacer3.Name = "pnlSpacer3";
            // 
            // groupBoxRunWindowAS
            // 
            this.groupBoxRunWindowAS.Controls.Add(this.chkSearchRunningProcesses);
            this.groupBoxRunWindowAS.Controls.Add(this.chkEnableAS);
            this.groupBoxRunWindowAS.Controls.Add(this.dtPickerStartTimeAS);
            this.groupBoxRunWindowAS.Controls.Add(this.lblStartTimeAS);
            resources.ApplyResources(this.groupBoxRunWindowAS, "groupBoxRunWindowAS");
            this.groupBoxRunWindowAS.Name = "groupBoxRunWindowAS";
            this.groupBoxRunWindowAS.TabStop = false;
            // 
            // chkSearchRunningProcesses
            // 
            resources.ApplyResources(this.chkSearchRunningProcesses, "chkSearchRunningProcesses");
            this.chkSearchRunningProcesses.Checked = true;
            this.chkSearchRunningProcesses.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkSearchRunningProcesses.Name = "chkSearchRunningProcesses";
            this.chkSearchRunningProcesses.UseVisualStyleBackColor = true;
            this.chkSearchRunningProcesses.CheckedChanged += new System.EventHandler(this.ControlUpdate);
            // 
            // chkEnableAS
            // 
            resources.ApplyResources(this.chkEnableAS, "chkEnableAS");
            this.chkEnableAS.Name = "chkEnableAS";
            this.chkEnableAS.UseVisualStyleBackColor = true;
            this.chkEnableAS.CheckedChanged += new System.EventHandler(this.ControlUpdate);
            // 
            // dtPickerStartTimeAS
            // 
            this.dtPickerStartTimeAS.Format = System.Windows.Forms.DateTimePickerFormat.Time;
            resources.ApplyResources(this.dtPickerStartTimeAS, "dtPickerStartTimeAS");
            this.dtPickerStartTimeAS.Name = "dtPickerStartTimeAS";
            this.dtPickerStartTimeAS.ShowUpDown = true;
            this.dtPickerStartTimeAS.ValueChanged += new System.EventHandler(this.ControlUpdate);
            // 
            // lblStartTimeAS
            // 
            resources.ApplyResources(this.lblStartTimeAS, "lblStartTimeAS");
            this.lblStartTimeAS.Name = "lblStartTimeAS";
            // 
            // pnSpacer2
            // 
            resources.ApplyResources(this.pnSpacer2, "pnSpacer2");
            this.pnSpacer2.Name = "pnSpacer2";
            // 
            // groupBoxRunWindowAL
            // 
            this.groupBoxRunWindowAL.Controls.Add(this.dtPickerEndTimeAL);
            this.groupBoxRunWindowAL.Controls.Add(this.lblEndTimeAL);
            this.groupBoxRunWindowAL.Controls.Add(this.lblALDirections);
            this.groupBoxRunWindowAL.Controls.Add(this.lblHoursAL);
            this.groupBoxRunWindowAL.Controls.Add(this.cmbFreqHoursAL);
            this.groupBoxRunWindowAL.Controls.Add(this.dtPickerStartTimeAL);
            this.groupBoxRunWindowAL.Controls.Add(this.lblFreqHoursAL);
            this.groupBoxRunWindowAL.Controls.Add(this.lblStartTimeAL);
            resources.ApplyResources(this.groupBoxRunWindowAL, "groupBoxRunWindowAL");
            this.groupBoxRunWindowAL.Name = "groupBoxRunWindowAL";
            this.groupBoxRunWindowAL.TabStop = false;
            // 
            // dtPickerEndTimeAL
            // 
            this.dtPickerEndTimeAL.Format = System.Windows.Forms.DateTimePickerFormat.Time;
            resources.ApplyResources(this.dtPickerEndTimeAL, "dtPickerEndTimeAL");
            this.dtPickerEndTimeAL.Name = "dtPickerEndTimeAL";
            this.dtPickerEndTimeAL.ShowUpDown = true;
            this.dtPickerEndTimeAL.ValueChanged += new System.EventHandler(this.ControlUpdate);
            // 
            // lblEndTimeAL
            // 
            resources.ApplyResources(this.lblEndTimeAL, "lblEndTimeAL");
            this.lblEndTimeAL.Name = "lblEndTimeAL";
            // 
            // lblALDirections
            // 
            resources.ApplyResources(this.lblALDirections, "lblALDirections");
            this.lblALDirections.Name = "lblALDirections";
            // 
            // lblHoursAL
            // 
            resources.ApplyResources(this.lblHoursAL, "lblHoursAL");
            this.lblHoursAL.Name = "lblHoursAL";
            // 
            // cmbFreqHoursAL
            // 
            this.cmbFreqHoursAL.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbFreqHoursAL.FormattingEnabled = true;
            resources.ApplyResources(this.cmbFreqHoursAL, "cmbFreqHoursAL");
            this.cmbFreqHoursAL.Name = "cmbFreqHoursAL";
            this.cmbFreqHoursAL.SelectedValueChanged += new System.EventHandler(this.ControlUpdate);
            // 
            // dtPickerStartTimeAL
            // 
            this.dtPickerStartTimeAL.Format = System.Windows.Forms.DateTimePickerFormat.Time;
            resources.ApplyResources(this.dtPickerStartTimeAL, "dtPickerStartTimeAL");
            this.dtPickerStartTimeAL.Name = "dtPickerStartTimeAL";
            this.dtPickerStartTimeAL.ShowUpDown = true;
            this.dtPickerStartTimeAL.ValueChanged += new System.EventHandler(this.ControlUpdate);
            // 
            // lblFreqHoursAL
            // 
            resources.ApplyResources(this.lblFreqHoursAL, "lblFreqHoursAL");
            this.lblFreqHoursAL.Name = "lblFreqHoursAL";
            // 
            // lblStartTimeAL
            // 
            resources.ApplyResources(this.lblStartTimeAL, "lblStartTimeAL");
            this.lblStartTimeAL.Name = "lblStartTimeAL";
            // 
            // pnlSpacer1
            // 
            resources.ApplyResources(this.pnlSpacer1, "pnlSpacer1");
            this.pnlSpacer1.Name = "pnlSpacer1";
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
            // pnlButtons
            // 
            this.pnlButtons.Controls.Add(this.pnlRightAlignButtons);
            resources.ApplyResources(this.pnlButtons, "pnlButtons");
            this.pnlButtons.Name = "pnlButtons";
            // 
            // pnlRightAlignButtons
            // 
            this.pnlRightAlignButtons.Controls.Add(this.btnOK);
            this.pnlRightAlignButtons.Controls.Add(this.btnCancel);
            resources.ApplyResources(this.pnlRightAlignButtons, "pnlRightAlignButtons");
            this.pnlRightAlignButtons.Name = "pnlRightAlignButtons";
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // FormAdvancedOptions
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBoxMain);
            this.Controls.Add(this.pnlButtons);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.pnlLeft);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormAdvancedOptions";
            this.ShowInTaskbar = false;
            this.groupBoxMain.ResumeLayout(false);
            this.pnlDataGrid.ResumeLayout(false);
            this.groupBoxStartup.ResumeLayout(false);
            this.groupBoxStartup.PerformLayout();
            this.groupBoxRunWindowAS.ResumeLayout(false);
            this.groupBoxRunWindowAS.PerformLayout();
            this.groupBoxRunWindowAL.ResumeLayout(false);
            this.groupBoxRunWindowAL.PerformLayout();
            this.pnlTitle.ResumeLayout(false);
            this.pnlTitle.PerformLayout();
            this.pnlButtons.ResumeLayout(false);
            this.pnlRightAlignButtons.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel pnlLeft;
        private System.Windows.Forms.GroupBox groupBoxMain;
        private System.Windows.Forms.Panel pnlButtons;
        private System.Windows.Forms.Panel pnlRightAlignButtons;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Panel pnlTitle;
        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.Panel pnlDataGrid;
        private System.Windows.Forms.GroupBox groupBoxRunWindowAL;
        private System.Windows.Forms.Panel pnSpacer2;
        private System.Windows.Forms.Panel pnlSpacer1;
        private System.Windows.Forms.Label lblHoursAL;
        private System.Windows.Forms.ComboBox cmbFreqHoursAL;
        private System.Windows.Forms.DateTimePicker dtPickerStartTimeAL;
        private System.Windows.Forms.Label lblFreqHoursAL;
        private System.Windows.Forms.Label lblStartTimeAL;
        private System.Windows.Forms.Label lblALDirections;
        private System.Windows.Forms.GroupBox groupBoxRunWindowAS;
        private System.Windows.Forms.DateTimePicker dtPickerStartTimeAS;
        private System.Windows.Forms.Label lblStartTimeAS;
        private System.Windows.Forms.GroupBox groupBoxStartup;
        private System.Windows.Forms.Label lblDirectionsStartup;
        private System.Windows.Forms.Label lblMinsStartup;
        private System.Windows.Forms.ComboBox cmbMinsStartup;
        private System.Windows.Forms.Label lblDelayMinsStartup;
        private System.Windows.Forms.Panel pnlSpacer3;
        private System.Windows.Forms.Panel pnlSpacer4;
        private System.Windows.Forms.DateTimePicker dtPickerEndTimeAL;
        private System.Windows.Forms.Label lblEndTimeAL;
        private System.Windows.Forms.CheckBox chkEnableAS;
        private System.Windows.Forms.CheckBox chkSearchRunningProcesses;
    }
}

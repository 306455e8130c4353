namespace BaseCampTray
{
    partial class FormViewHistory
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormViewHistory));
            this.pnlButtons = new System.Windows.Forms.Panel();
            this.cbShowInactive = new System.Windows.Forms.CheckBox();
            this.pnlRightAlignButtons = new System.Windows.Forms.Panel();
            this.btnOK = new System.Windows.Forms.Button();
            this.groupBoxTitle = new System.Windows.Forms.GroupBox();
            this.lblTitle = new System.Windows.Forms.Label();
            this.dgvGrid = new System.Windows.Forms.DataGridView();
            this.dgvType = new System.Windows.Forms.DataGridViewImageColumn();
            this.dgvName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgvUserName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgvDateTime = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgvStatus = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgvResolution = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgvLocation = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.pnlAlignLeft = new System.Windows.Forms.Panel();
            this.pnlAlignRight = new System.Windows.Forms.Panel();
            this.pnlAlignTop = new System.Windows.Forms.Panel();
            this.toolStripButtons = new System.Windows.Forms.ToolStrip();
            this.toolStripButtonRepair = new System.Windows.Forms.ToolStripButton();
            this.pnlButtons.SuspendLayout();
            this.pnlRightAlignButtons.SuspendLayout();
            this.groupBoxTitle.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvGrid)).BeginInit();
            this.pnlAlignTop.SuspendLayout();
            this.toolStripButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlButtons
            // 
            resources.ApplyResources(this.pnlButtons, "pnlButtons");
            this.pnlButtons.Controls.Add(this.cbShowInactive);
            this.pnlButtons.Controls.Add(this.pnlRightAlignButtons);
            this.pnlButtons.Name = "pnlButtons";
            // 
            // cbShowInactive
            // 
            resources.ApplyResources(this.cbShowInactive, "cbShowInactive");
            this.cbShowInactive.Name = "cbShowInactive";
            this.cbShowInactive.UseVisualStyleBackColor = true;
            this.cbShowInactive.CheckedChanged += new System.EventHandler(this.cbShowInactive_CheckedChanged);
            // 
            // pnlRightAlignButtons
            // 
            resources.ApplyResources(this.pnlRightAlignButtons, "pnlRightAlignButtons");
            this.pnlRightAlignButtons.Controls.Add(this.btnOK);
            this.pnlRightAlignButtons.Name = "pnlRightAlignButtons";
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // groupBoxTitle
            // 
            resources.ApplyResources(this.groupBoxTitle, "groupBoxTitle");
            this.groupBoxTitle.Controls.Add(this.lblTitle);
            this.groupBoxTitle.Name = "groupBoxTitle";
            this.groupBoxTitle.TabStop = false;
            // 
            // lblTitle
            // 
            resources.ApplyResources(this.lblTitle, "lblTitle");
            this.lblTitle.Name = "lblTitle";
            // 
            // dgvGrid
            // 
            resources.ApplyResources(this.dgvGrid, "dgvGrid");
            this.dgvGrid.AllowUserToAddRows = false;
            this.dgvGrid.AllowUserToDeleteRows = false;
            this.dgvGrid.AllowUserToResizeRows = false;
            this.dgvGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dgvType,
            this.dgvName,
            this.dgvUserName,
            this.dgvDateTime,
            this.dgvStatus,
            this.dgvResolution,
            this.dgvLocation});
            this.dgvGrid.MultiSelect = false;
            this.dgvGrid.Name = "dgvGrid";
            this.dgvGrid.ReadOnly = true;
            this.dgvGrid.RowHeadersVisible = false;
            this.dgvGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvGrid.RowEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvGrid_RowEnter);
            // 
            // dgvType
            // 
            resources.ApplyResources(this.dgvType, "dgvType");
            this.dgvType.Name = "dgvType";
            this.dgvType.ReadOnly = true;
            // 
            // dgvName
            // 
            resources.ApplyResources(this.dgvName, "dgvName");
            this.dgvName.Name = "dgvName";
            this.dgvName.ReadOnly = true;
            // 
            // dgvUserName
            // 
            resources.ApplyResources(this.dgvUserName, "dgvUserName");
            this.dgvUserName.Name = "dgvUserName";
            this.dgvUserName.ReadOnly = true;
            // 
            // dgvDateTime
            // 
            resources.ApplyResources(this.dgvDateTime, "dgvDateTime");
            this.dgvDateTime.Name = "dgvDateTime";
            this.dgvDateTime.ReadOnly = true;
            // 
            // dgvStatus
            // 
            resources.ApplyResources(this.dgvStatus, "dgvStatus");
            this.dgvStatus.Name = "dgvStatus";
            this.dgvStatus.ReadOnly = true;
            // 
            // dgvResolution
            // 
            resources.ApplyResources(this.dgvResolution, "dgvResolution");
            this.dgvResolution.Name = "dgvResolution";
            this.dgvResolution.ReadOnly = true;
            // 
            // dgvLocation
            // 
            resources.ApplyResources(this.dgvLocation, "dgvLocation");
            this.dgvLocation.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dgvLocation.Name = "dgvLocation";
            this.dgvLocation.ReadOnly = true;
            // 
            // pnlAlignLeft
            // 
            resources.ApplyResources(this.pnlAlignLeft, "pnlAlignLeft");
            this.pnlAlignLeft.Name = "pnlAlignLeft";
            // 
            // pnlAlignRight
            // 
            resources.ApplyResources(this.pnlAlignRight, "pnlAlignRight");
            this.pnlAlignRight.Name = "pnlAlignRight";
            // 
            // pnlAlignTop
            // 
            resources.ApplyResources(this.pnlAlignTop, "pnlAlignTop");
            this.pnlAlignTop.Controls.Add(this.toolStripButtons);
            this.pnlAlignTop.Name = "pnlAlignTop";
            // 
            // toolStripButtons
            // 
            resources.ApplyResources(this.toolStripButtons, "toolStripButtons");
            this.toolStripButtons.BackColor = System.Drawing.SystemColors.Control;
            this.toolStripButtons.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripButtons.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonRepair});
            this.toolStripButtons.Name = "toolStripButtons";
            // 
            // toolStripButtonRepair
            // 
            resources.ApplyResources(this.toolStripButtonRepair, "toolStripButtonRepair");
            this.toolStripButtonRepair.Name = "toolStripButtonRepair";
            this.toolStripButtonRepair.Click += new System.EventHandler(this.toolStripButtonRepair_Click);
            // 
            // FormViewHistory
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.dgvGrid);
            this.Controls.Add(this.pnlAlignTop);
            this.Controls.Add(this.pnlAlignRight);
            this.Controls.Add(this.pnlAlignLeft);
            this.Controls.Add(this.pnlButtons);
            this.Controls.Add(this.groupBoxTitle);
            this.Name = "FormViewHistory";
            this.ShowInTaskbar = false;
            this.Resize += new System.EventHandler(this.FormViewHistory_Resize);
            this.pnlButtons.ResumeLayout(false);
            this.pnlButtons.PerformLayout();
            this.pnlRightAlignButtons.ResumeLayout(false);
            this.groupBoxTitle.ResumeLayout(false);
            this.groupBoxTitle.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvGrid)).EndInit();
            this.pnlAlignTop.ResumeLayout(false);
            this.pnlAlignTop.PerformLayout();
            this.toolStripButtons.ResumeLayout(false);
            this.toolStripButtons.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel pnlButtons;
        private System.Windows.Forms.Panel pnlRightAlignButtons;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.GroupBox groupBoxTitle;
        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.DataGridView dgvGrid;
        private System.Windows.Forms.CheckBox cbShowInactive;
        private System.Windows.Forms.Panel pnlAlignLeft;
        private System.Windows.Forms.Panel pnlAlignRight;
        private System.Windows.Forms.Panel pnlAlignTop;
        private System.Windows.Forms.ToolStrip toolStripButtons;
        private System.Windows.Forms.ToolStripButton toolStripButtonRepair;
        private System.Windows.Forms.DataGridViewImageColumn dgvType;
        private System.Windows.Forms.DataGridViewTextBoxColumn dgvName;
        private System.Windows.Forms.DataGridViewTextBoxColumn dgvUserName;
        private System.Windows.Forms.DataGridViewTextBoxColumn dgvDateTime;
        private System.Windows.Forms.DataGridViewTextBoxColumn dgvStatus;
        private System.Windows.Forms.DataGridViewTextBoxColumn dgvResolution;
        private System.Windows.Forms.DataGridViewTextBoxColumn dgvLocation;
    }
}

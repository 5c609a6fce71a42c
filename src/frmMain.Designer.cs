namespace MediaFuntasiaUpdate
{
    partial class frmMain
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
            this.lblStatus = new System.Windows.Forms.Label();
            this.lblVersion = new System.Windows.Forms.Label();
            this.picProgress = new System.Windows.Forms.PictureBox();
            this.picTotalProgress = new System.Windows.Forms.PictureBox();
            this.btnCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.picProgress)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picTotalProgress)).BeginInit();
            this.SuspendLayout();
            // 
            // lblStatus
            // 
            this.lblStatus.Location = new System.Drawing.Point(12, 12);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(246, 15);
            this.lblStatus.TabIndex = 0;
            this.lblStatus.Text = "Update";
            // 
            // lblVersion
            // 
            this.lblVersion.Location = new System.Drawing.Point(12, 32);
            this.lblVersion.Name = "lblVersion";
            this.lblVersion.Size = new System.Drawing.Size(246, 15);
            this.lblVersion.TabIndex = 1;
            // 
            // picProgress
            // 
            this.picProgress.BackColor = System.Drawing.Color.SteelBlue;
            this.picProgress.Location = new System.Drawing.Point(12, 56);
            this.picProgress.Name = "picProgress";
            this.picProgress.Size = new System.Drawing.Size(0, 12);
            this.picProgress.TabIndex = 2;
            this.picProgress.TabStop = false;
            // 
            // picTotalProgress
            // 
            this.picTotalProgress.BackColor = System.Drawing.Color.SeaGreen;
            this.picTotalProgress.Location = new System.Drawing.Point(12, 76);
            this.picTotalProgress.Name = "picTotalProgress";
            this.picTotalProgress.Size = new System.Drawing.Size(0, 12);
            this.picTotalProgress.TabIndex = 3;
            this.picTotalProgress.TabStop = false;
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(183, 98);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // frmMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(270, 133);
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.lblVersion);
            this.Controls.Add(this.picProgress);
            this.Controls.Add(this.picTotalProgress);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "frmMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "MediaFuntasia Update";
            this.Shown += new System.EventHandler(this.frmMain_Shown);
            ((System.ComponentModel.ISupportInitialize)(this.picProgress)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picTotalProgress)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label lblStatus;
        private System.Windows.Forms.Label lblVersion;
        private System.Windows.Forms.PictureBox picProgress;
        private System.Windows.Forms.PictureBox picTotalProgress;
        private System.Windows.Forms.Button btnCancel;
    }
}

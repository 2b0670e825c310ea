#region Using directives

using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;

#endregion

namespace LibraryManager
{
    public partial class FormFileStatus : Form
    {
        #region Variables

        private System.ComponentModel.IContainer components = null;

        #endregion

        #region Overrides

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                this.components.Dispose();
            }
            
            base.Dispose(disposing);
        }

        #endregion

        #region Designer generated code

        /// <summary>
        /// Required method for Designer support 
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormFileStatus));
            this.lblFileStatic = new System.Windows.Forms.Label();
            this.prgFileProgress = new System.Windows.Forms.ProgressBar();
            this.lstFileList = new System.Windows.Forms.ListBox();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblFileStatic
            // 
            resources.ApplyResources(this.lblFileStatic, "lblFileStatic");
            this.lblFileStatic.Name = "lblFileStatic";
            // 
            // prgFileProgress
            // 
            resources.ApplyResources(this.prgFileProgress, "prgFileProgress");
            this.prgFileProgress.Name = "prgFileProgress";
            // 
            // lstFileList
            // 
            this.lstFileList.FormattingEnabled = true;
            resources.ApplyResources(this.lstFileList, "lstFileList");
            this.lstFileList.Name = "lstFileList";
            this.lstFileList.SelectionMode = System.Windows.Forms.SelectionMode.None;
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // FormFileStatus
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.lstFileList);
            this.Controls.Add(this.prgFileProgress);
            this.Controls.Add(this.lblFileStatic);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormFileStatus";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Shown += new System.EventHandler(this.FormFileStatus_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        #region Attributes

        private Label lblFileStatic;
        private ProgressBar prgFileProgress;
        private ListBox lstFileList;
        private Button btnCancel;

        #endregion
  }
}

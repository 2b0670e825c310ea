#region Using directives

using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;

#endregion

namespace LibraryManager
{
    /// <summary>
    /// This class is a partial InitializeComponent class used for generate the UI
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:InitializeComponent needs to be refactored.",
        Justification = "InitializeComponent is a specific Microsoft callback")]
    public partial class FormDataSetListDialog : Form
    {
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
        /// InitializeComponent method
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormDataSetListDialog));
            this.btnNew = new System.Windows.Forms.Button();
            this.lblStudy = new System.Windows.Forms.Label();
            this.lstDataSet = new System.Windows.Forms.ListBox();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnHelp = new System.Windows.Forms.Button();
            this.btnExit = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // btnNew
            // 
            resources.ApplyResources(this.btnNew, "btnNew");
            this.btnNew.Name = "btnNew";
            this.btnNew.UseVisualStyleBackColor = true;
            this.btnNew.Click += new System.EventHandler(this.btnNew_Click);
            // 
            // lblStudy
            // 
            resources.ApplyResources(this.lblStudy, "lblStudy");
            this.lblStudy.Name = "lblStudy";
            // 
            // lstDataSet
            // 
            this.lstDataSet.FormattingEnabled = true;
            resources.ApplyResources(this.lstDataSet, "lstDataSet");
            this.lstDataSet.Name = "lstDataSet";
            this.lstDataSet.Click += new System.EventHandler(this.lstDataSet_Click);
            // 
            // btnOk
            // 
            resources.ApplyResources(this.btnOk, "btnOk");
            this.btnOk.Name = "btnOk";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnHelp
            // 
            resources.ApplyResources(this.btnHelp, "btnHelp");
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // btnExit
            // 
            resources.ApplyResources(this.btnExit, "btnExit");
            this.btnExit.Name = "btnExit";
            this.btnExit.UseVisualStyleBackColor = true;
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
            // 
            // FormDataSetListDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ControlBox = false;
            this.Controls.Add(this.btnExit);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.lstDataSet);
            this.Controls.Add(this.lblStudy);
            this.Controls.Add(this.btnNew);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormDataSetListDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.FormDataSetListDialog_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        #region Attributes

        private System.ComponentModel.IContainer components = null;
        private Button btnNew;
        private Label lblStudy;
        private ListBox lstDataSet;
        private Button btnOk;
        private Button btnHelp;
        private Button btnExit;
        #endregion
  }
}

namespace LibraryManager
{
    partial class FormLibraryManager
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormLibraryManager));
            this.btnExit = new System.Windows.Forms.Button();
            this.btnHelp = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.NistList = new System.Windows.Forms.ListBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.tabCtrlManager = new System.Windows.Forms.TabControl();
            this.tabPageLibraries = new System.Windows.Forms.TabPage();
            this.btnArchive = new System.Windows.Forms.Button();
            this.btnDelete = new System.Windows.Forms.Button();
            this.btnAdd = new System.Windows.Forms.Button();
            this.grpBox = new System.Windows.Forms.GroupBox();
            this.tabPageConvertLib = new System.Windows.Forms.TabPage();
            this.btnConvert = new System.Windows.Forms.Button();
            this.grpBoxOptions = new System.Windows.Forms.GroupBox();
            this.btnBrowseReplicateLib = new System.Windows.Forms.Button();
            this.txtReplicateLibrary = new System.Windows.Forms.TextBox();
            this.lblReplicateLibrary = new System.Windows.Forms.Label();
            this.chkReplicate = new System.Windows.Forms.CheckBox();
            this.lblTargetLibAction = new System.Windows.Forms.Label();
            this.rdButtonAppend = new System.Windows.Forms.RadioButton();
            this.rdButtonCreate = new System.Windows.Forms.RadioButton();
            this.grpBoxTargetLibDetails = new System.Windows.Forms.GroupBox();
            this.chiInstallNist = new System.Windows.Forms.CheckBox();
            this.btnBrowseTargetLib = new System.Windows.Forms.Button();
            this.txtTargetTitile = new System.Windows.Forms.TextBox();
            this.txtTargetLib = new System.Windows.Forms.TextBox();
            this.cmbTargetType = new System.Windows.Forms.ComboBox();
            this.lblTargetTitle = new System.Windows.Forms.Label();
            this.lblTargetLib = new System.Windows.Forms.Label();
            this.lblTargetType = new System.Windows.Forms.Label();
            this.grpBoxSourceLibDetails = new System.Windows.Forms.GroupBox();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.txtSourceProcessEntries = new System.Windows.Forms.TextBox();
            this.txtSourceLib = new System.Windows.Forms.TextBox();
            this.cmbSourceType = new System.Windows.Forms.ComboBox();
            this.lblProcess = new System.Windows.Forms.Label();
            this.lblLibrary = new System.Windows.Forms.Label();
            this.lblType = new System.Windows.Forms.Label();
            this.panel1.SuspendLayout();
            this.tabCtrlManager.SuspendLayout();
            this.tabPageLibraries.SuspendLayout();
            this.grpBox.SuspendLayout();
            this.tabPageConvertLib.SuspendLayout();
            this.grpBoxOptions.SuspendLayout();
            this.grpBoxTargetLibDetails.SuspendLayout();
            this.grpBoxSourceLibDetails.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnExit
            // 
            resources.ApplyResources(this.btnExit, "btnExit");
            this.btnExit.Name = "btnExit";
            this.btnExit.UseVisualStyleBackColor = true;
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
            // 
            // btnHelp
            // 
            resources.ApplyResources(this.btnHelp, "btnHelp");
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // NistList
            // 
            this.NistList.FormattingEnabled = true;
            resources.ApplyResources(this.NistList, "NistList");
            this.NistList.Name = "NistList";
            this.toolTip1.SetToolTip(this.NistList, resources.GetString("NistList.ToolTip"));
            this.NistList.MouseEnter += new System.EventHandler(this.NistList_MouseEnter);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.tabCtrlManager);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // tabCtrlManager
            // 
            this.tabCtrlManager.Controls.Add(this.tabPageLibraries);
            this.tabCtrlManager.Controls.Add(this.tabPageConvertLib);
            resources.ApplyResources(this.tabCtrlManager, "tabCtrlManager");
            this.tabCtrlManager.Name = "tabCtrlManager";
            this.tabCtrlManager.SelectedIndex = 0;
            this.tabCtrlManager.SelectedIndexChanged += new System.EventHandler(this.tabCtrlManager_SelectedIndexChanged);
            // 
            // tabPageLibraries
            // 
            this.tabPageLibraries.BackColor = System.Drawing.SystemColors.Control;
            this.tabPageLibraries.Controls.Add(this.btnArchive);
            this.tabPageLibraries.Controls.Add(this.btnDelete);
            this.tabPageLibraries.Controls.Add(this.btnAdd);
            this.tabPageLibraries.Controls.Add(this.grpBox);
            resources.ApplyResources(this.tabPageLibraries, "tabPageLibraries");
            this.tabPageLibraries.Name = "tabPageLibraries";
            // 
            // btnArchive
            // 
            resources.ApplyResources(this.btnArchive, "btnArchive");
            this.btnArchive.Name = "btnArchive";
            this.btnArchive.UseVisualStyleBackColor = true;
            this.btnArchive.Click += new System.EventHandler(this.btnArchive_Click);
            // 
            // btnDelete
            // 
            resources.ApplyResources(this.btnDelete, "btnDelete");
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.UseVisualStyleBackColor = true;
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // btnAdd
            // 
            resources.ApplyResources(this.btnAdd, "btnAdd");
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // grpBox
            // 
            this.grpBox.Controls.Add(this.NistList);
            resources.ApplyResources(this.grpBox, "grpBox");
            this.grpBox.Name = "grpBox";
            this.grpBox.TabStop = false;
            // 
            // tabPageConvertLib
            // 
            this.tabPageConvertLib.BackColor = System.Drawing.SystemColors.Control;
            this.tabPageConvertLib.Controls.Add(this.btnConvert);
            this.tabPageConvertLib.Controls.Add(this.grpBoxOptions);
            this.tabPageConvertLib.Controls.Add(this.grpBoxTargetLibDetails);
            this.tabPageConvertLib.Controls.Add(this.grpBoxSourceLibDetails);
            resources.ApplyResources(this.tabPageConvertLib, "tabPageConvertLib");
            this.tabPageConvertLib.Name = "tabPageConvertLib";
            // 
            // btnConvert
            // 
            resources.ApplyResources(this.btnConvert, "btnConvert");
            this.btnConvert.Name = "btnConvert";
            this.btnConvert.UseVisualStyleBackColor = true;
            this.btnConvert.Click += new System.EventHandler(this.btnConvert_Click);
            // 
            // grpBoxOptions
            // 
            this.grpBoxOptions.Controls.Add(this.btnBrowseReplicateLib);
            this.grpBoxOptions.Controls.Add(this.txtReplicateLibrary);
            this.grpBoxOptions.Controls.Add(this.lblReplicateLibrary);
            this.grpBoxOptions.Controls.Add(this.chkReplicate);
            this.grpBoxOptions.Controls.Add(this.lblTargetLibAction);
            this.grpBoxOptions.Controls.Add(this.rdButtonAppend);
            this.grpBoxOptions.Controls.Add(this.rdButtonCreate);
            resources.ApplyResources(this.grpBoxOptions, "grpBoxOptions");
            this.grpBoxOptions.Name = "grpBoxOptions";
            this.grpBoxOptions.TabStop = false;
            // 
            // btnBrowseReplicateLib
            // 
            resources.ApplyResources(this.btnBrowseReplicateLib, "btnBrowseReplicateLib");
            this.btnBrowseReplicateLib.Name = "btnBrowseReplicateLib";
            this.btnBrowseReplicateLib.UseVisualStyleBackColor = true;
            this.btnBrowseReplicateLib.Click += new System.EventHandler(this.btnBrowseReplicateLib_Click);
            // 
            // txtReplicateLibrary
            // 
            resources.ApplyResources(this.txtReplicateLibrary, "txtReplicateLibrary");
            this.txtReplicateLibrary.Name = "txtReplicateLibrary";
            // 
            // lblReplicateLibrary
            // 
            resources.ApplyResources(this.lblReplicateLibrary, "lblReplicateLibrary");
            this.lblReplicateLibrary.Name = "lblReplicateLibrary";
            // 
            // chkReplicate
            // 
            resources.ApplyResources(this.chkReplicate, "chkReplicate");
            this.chkReplicate.Name = "chkReplicate";
            this.chkReplicate.UseVisualStyleBackColor = true;
            this.chkReplicate.CheckedChanged += new System.EventHandler(this.chkReplicate_CheckedChanged);
            // 
            // lblTargetLibAction
            // 
            resources.ApplyResources(this.lblTargetLibAction, "lblTargetLibAction");
            this.lblTargetLibAction.Name = "lblTargetLibAction";
            // 
            // rdButtonAppend
            // 
            resources.ApplyResources(this.rdButtonAppend, "rdButtonAppend");
            this.rdButtonAppend.Name = "rdButtonAppend";
            this.rdButtonAppend.UseVisualStyleBackColor = true;
            // 
            // rdButtonCreate
            // 
            resources.ApplyResources(this.rdButtonCreate, "rdButtonCreate");
            this.rdButtonCreate.Checked = true;
            this.rdButtonCreate.Name = "rdButtonCreate";
            this.rdButtonCreate.TabStop = true;
            this.rdButtonCreate.UseVisualStyleBackColor = true;
            // 
            // grpBoxTargetLibDetails
            // 
            this.grpBoxTargetLibDetails.Controls.Add(this.chiInstallNist);
            this.grpBoxTargetLibDetails.Controls.Add(this.btnBrowseTargetLib);
            this.grpBoxTargetLibDetails.Controls.Add(this.txtTargetTitile);
            this.grpBoxTargetLibDetails.Controls.Add(this.txtTargetLib);
            this.grpBoxTargetLibDetails.Controls.Add(this.cmbTargetType);
            this.grpBoxTargetLibDetails.Controls.Add(this.lblTargetTitle);
            this.grpBoxTargetLibDetails.Controls.Add(this.lblTargetLib);
            this.grpBoxTargetLibDetails.Controls.Add(this.lblTargetType);
            resources.ApplyResources(this.grpBoxTargetLibDetails, "grpBoxTargetLibDetails");
            this.grpBoxTargetLibDetails.Name = "grpBoxTargetLibDetails";
            this.grpBoxTargetLibDetails.TabStop = false;
            // 
            // chiInstallNist
            // 
            resources.ApplyResources(this.chiInstallNist, "chiInstallNist");
            this.chiInstallNist.Name = "chiInstallNist";
            this.chiInstallNist.UseVisualStyleBackColor = true;
            // 
            // btnBrowseTargetLib
            // 
            resources.ApplyResources(this.btnBrowseTargetLib, "btnBrowseTargetLib");
            this.btnBrowseTargetLib.Name = "btnBrowseTargetLib";
            this.btnBrowseTargetLib.UseVisualStyleBackColor = true;
            this.btnBrowseTargetLib.Click += new System.EventHandler(this.btnBrowseTargetLib_Click);
            // 
            // txtTargetTitile
            // 
            resources.ApplyResources(this.txtTargetTitile, "txtTargetTitile");
            this.txtTargetTitile.Name = "txtTargetTitile";
            // 
            // txtTargetLib
            // 
            resources.ApplyResources(this.txtTargetLib, "txtTargetLib");
            this.txtTargetLib.Name = "txtTargetLib";
            // 
            // cmbTargetType
            // 
            this.cmbTargetType.FormattingEnabled = true;
            this.cmbTargetType.Items.AddRange(new object[] {
            resources.GetString("cmbTargetType.Items"),
            resources.GetString("cmbTargetType.Items1"),
            resources.GetString("cmbTargetType.Items2"),
            resources.GetString("cmbTargetType.Items3")});
            resources.ApplyResources(this.cmbTargetType, "cmbTargetType");
            this.cmbTargetType.Name = "cmbTargetType";
            this.cmbTargetType.SelectedIndexChanged += new System.EventHandler(this.cmbTargetType_SelectedIndexChanged);
            // 
            // lblTargetTitle
            // 
            resources.ApplyResources(this.lblTargetTitle, "lblTargetTitle");
            this.lblTargetTitle.Name = "lblTargetTitle";
            // 
            // lblTargetLib
            // 
            resources.ApplyResources(this.lblTargetLib, "lblTargetLib");
            this.lblTargetLib.Name = "lblTargetLib";
            // 
            // lblTargetType
            // 
            resources.ApplyResources(this.lblTargetType, "lblTargetType");
            this.lblTargetType.Name = "lblTargetType";
            // 
            // grpBoxSourceLibDetails
            // 
            this.grpBoxSourceLibDetails.Controls.Add(this.btnBrowse);
            this.grpBoxSourceLibDetails.Controls.Add(this.txtSourceProcessEntries);
            this.grpBoxSourceLibDetails.Controls.Add(this.txtSourceLib);
            this.grpBoxSourceLibDetails.Controls.Add(this.cmbSourceType);
            this.grpBoxSourceLibDetails.Controls.Add(this.lblProcess);
            this.grpBoxSourceLibDetails.Controls.Add(this.lblLibrary);
            this.grpBoxSourceLibDetails.Controls.Add(this.lblType);
            resources.ApplyResources(this.grpBoxSourceLibDetails, "grpBoxSourceLibDetails");
            this.grpBoxSourceLibDetails.Name = "grpBoxSourceLibDetails";
            this.grpBoxSourceLibDetails.TabStop = false;
            // 
            // btnBrowse
            // 
            resources.ApplyResources(this.btnBrowse, "btnBrowse");
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.UseVisualStyleBackColor = true;
            this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
            // 
            // txtSourceProcessEntries
            // 
            resources.ApplyResources(this.txtSourceProcessEntries, "txtSourceProcessEntries");
            this.txtSourceProcessEntries.Name = "txtSourceProcessEntries";
            // 
            // txtSourceLib
            // 
            resources.ApplyResources(this.txtSourceLib, "txtSourceLib");
            this.txtSourceLib.Name = "txtSourceLib";
            // 
            // cmbSourceType
            // 
            this.cmbSourceType.FormattingEnabled = true;
            this.cmbSourceType.Items.AddRange(new object[] {
            resources.GetString("cmbSourceType.Items"),
            resources.GetString("cmbSourceType.Items1"),
            resources.GetString("cmbSourceType.Items2"),
            resources.GetString("cmbSourceType.Items3"),
            resources.GetString("cmbSourceType.Items4")});
            resources.ApplyResources(this.cmbSourceType, "cmbSourceType");
            this.cmbSourceType.Name = "cmbSourceType";
            this.cmbSourceType.SelectedIndexChanged += new System.EventHandler(this.cmbSourceType_SelectedIndexChanged);
            // 
            // lblProcess
            // 
            resources.ApplyResources(this.lblProcess, "lblProcess");
            this.lblProcess.Name = "lblProcess";
            // 
            // lblLibrary
            // 
            resources.ApplyResources(this.lblLibrary, "lblLibrary");
            this.lblLibrary.Name = "lblLibrary";
            // 
            // lblType
            // 
            resources.ApplyResources(this.lblType, "lblType");
            this.lblType.Name = "lblType";
            // 
            // FormLibraryManager
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.btnExit);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormLibraryManager";
            this.Load += new System.EventHandler(this.LibraryManager_Load);
            this.Shown += new System.EventHandler(this.LibraryManager_Shown);
            this.panel1.ResumeLayout(false);
            this.tabCtrlManager.ResumeLayout(false);
            this.tabPageLibraries.ResumeLayout(false);
            this.grpBox.ResumeLayout(false);
            this.tabPageConvertLib.ResumeLayout(false);
            this.grpBoxOptions.ResumeLayout(false);
            this.grpBoxOptions.PerformLayout();
            this.grpBoxTargetLibDetails.ResumeLayout(false);
            this.grpBoxTargetLibDetails.PerformLayout();
            this.grpBoxSourceLibDetails.ResumeLayout(false);
            this.grpBoxSourceLibDetails.PerformLayout();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.Button btnExit;
        private System.Windows.Forms.Button btnHelp;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.TabControl tabCtrlManager;
        private System.Windows.Forms.TabPage tabPageLibraries;
        private System.Windows.Forms.Button btnArchive;
        private System.Windows.Forms.Button btnDelete;
        private System.Windows.Forms.Button btnAdd;
        private System.Windows.Forms.GroupBox grpBox;
        private System.Windows.Forms.ListBox NistList;
        private System.Windows.Forms.TabPage tabPageConvertLib;
        private System.Windows.Forms.Button btnConvert;
        private System.Windows.Forms.GroupBox grpBoxOptions;
        private System.Windows.Forms.Button btnBrowseReplicateLib;
        private System.Windows.Forms.TextBox txtReplicateLibrary;
        private System.Windows.Forms.Label lblReplicateLibrary;
        private System.Windows.Forms.CheckBox chkReplicate;
        private System.Windows.Forms.Label lblTargetLibAction;
        private System.Windows.Forms.RadioButton rdButtonAppend;
        private System.Windows.Forms.RadioButton rdButtonCreate;
        private System.Windows.Forms.GroupBox grpBoxTargetLibDetails;
        private System.Windows.Forms.CheckBox chiInstallNist;
        private System.Windows.Forms.Button btnBrowseTargetLib;
        private System.Windows.Forms.TextBox txtTargetTitile;
        private System.Windows.Forms.TextBox txtTargetLib;
        private System.Windows.Forms.ComboBox cmbTargetType;
        private System.Windows.Forms.Label lblTargetTitle;
        private System.Windows.Forms.Label lblTargetLib;
        private System.Windows.Forms.Label lblTargetType;
        private System.Windows.Forms.GroupBox grpBoxSourceLibDetails;
        private System.Windows.Forms.Button btnBrowse;
        private System.Windows.Forms.TextBox txtSourceProcessEntries;
        private System.Windows.Forms.TextBox txtSourceLib;
        private System.Windows.Forms.ComboBox cmbSourceType;
        private System.Windows.Forms.Label lblProcess;
        private System.Windows.Forms.Label lblLibrary;
        private System.Windows.Forms.Label lblType;
    }
}

namespace WordVstoTest
{
    partial class RibbonDesigner : Microsoft.Office.Tools.Ribbon.RibbonBase
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public RibbonDesigner()
            : base(Globals.Factory.GetRibbonFactory())
        {
            InitializeComponent();
            btnWLgoin.Label = "开始写作\r\n";          //开始写作
            btnWrite.Label = "写作模式侧边窗\r\n";          //写作模式侧边栏
            btnCLogin.Label = "开始审阅\r\n";       //开始审阅
            btnCheck.Label = "审阅模式侧边窗\r\n";           //审阅模式侧边栏
            btnHelpWrite.Label = "使用帮助：写作";   //使用帮助：写作
            btnHelpCheck.Label = "使用帮助：审阅";   //使用帮助：审阅
            btnDocRecord.Label = "文档流转记录";   //文档流转记录

            btnWLgoin.Image = Unities.ImageHelper.Login;
            btnCLogin.Image = Unities.ImageHelper.Login;
            btnWrite.Image = Unities.ImageHelper.Cut;
            btnCheck.Image = Unities.ImageHelper.Check;
            btnHelpWrite.Image = Unities.ImageHelper.Help;
            btnHelpCheck.Image = Unities.ImageHelper.Help;
            btnDocRecord.Image = Unities.ImageHelper.Record;

            Entity.UserManager.Instance.UserLoggedIn += UserManager_UserLoggedIn;
            Entity.UserManager.Instance.UserLoggedOff += UserManager_UserLoggedOff;
        }

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RibbonDesigner));
            this.Choice = this.Factory.CreateRibbonTab();
            this.group1 = this.Factory.CreateRibbonGroup();
            this.btnWLgoin = this.Factory.CreateRibbonToggleButton();
            this.btnWrite = this.Factory.CreateRibbonToggleButton();
            this.group5 = this.Factory.CreateRibbonGroup();
            this.btnCLogin = this.Factory.CreateRibbonToggleButton();
            this.btnCheck = this.Factory.CreateRibbonToggleButton();
            this.group6 = this.Factory.CreateRibbonGroup();
            this.box1 = this.Factory.CreateRibbonBox();
            this.btnHelpWrite = this.Factory.CreateRibbonToggleButton();
            this.btnHelpCheck = this.Factory.CreateRibbonToggleButton();
            this.btnDocRecord = this.Factory.CreateRibbonToggleButton();
            this.Choice.SuspendLayout();
            this.group1.SuspendLayout();
            this.group5.SuspendLayout();
            this.group6.SuspendLayout();
            this.box1.SuspendLayout();
            this.SuspendLayout();
            // 
            // Choice
            // 
            this.Choice.Groups.Add(this.group1);
            this.Choice.Groups.Add(this.group5);
            this.Choice.Groups.Add(this.group6);
            resources.ApplyResources(this.Choice, "Choice");
            this.Choice.Name = "Choice";
            // 
            // group1
            // 
            this.group1.Items.Add(this.btnWLgoin);
            this.group1.Items.Add(this.btnWrite);
            resources.ApplyResources(this.group1, "group1");
            this.group1.Name = "group1";
            // 
            // btnWLgoin
            // 
            this.btnWLgoin.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            resources.ApplyResources(this.btnWLgoin, "btnWLgoin");
            this.btnWLgoin.Name = "btnWLgoin";
            this.btnWLgoin.ShowImage = true;
            this.btnWLgoin.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnWLgoin_Click);
            // 
            // btnWrite
            // 
            this.btnWrite.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            resources.ApplyResources(this.btnWrite, "btnWrite");
            this.btnWrite.Name = "btnWrite";
            this.btnWrite.ShowImage = true;
            this.btnWrite.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnWrite_Click);
            // 
            // group5
            // 
            this.group5.Items.Add(this.btnCLogin);
            this.group5.Items.Add(this.btnCheck);
            resources.ApplyResources(this.group5, "group5");
            this.group5.Name = "group5";
            // 
            // btnCLogin
            // 
            this.btnCLogin.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            resources.ApplyResources(this.btnCLogin, "btnCLogin");
            this.btnCLogin.Name = "btnCLogin";
            this.btnCLogin.ShowImage = true;
            this.btnCLogin.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnCLogin_Click);
            // 
            // btnCheck
            // 
            this.btnCheck.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            resources.ApplyResources(this.btnCheck, "btnCheck");
            this.btnCheck.Name = "btnCheck";
            this.btnCheck.ShowImage = true;
            this.btnCheck.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnCheck_Click);
            // 
            // group6
            // 
            this.group6.Items.Add(this.box1);
            resources.ApplyResources(this.group6, "group6");
            this.group6.Name = "group6";
            // 
            // box1
            // 
            this.box1.BoxStyle = Microsoft.Office.Tools.Ribbon.RibbonBoxStyle.Vertical;
            this.box1.Items.Add(this.btnHelpWrite);
            this.box1.Items.Add(this.btnHelpCheck);
            this.box1.Items.Add(this.btnDocRecord);
            this.box1.Name = "box1";
            // 
            // btnHelpWrite
            // 
            resources.ApplyResources(this.btnHelpWrite, "btnHelpWrite");
            this.btnHelpWrite.Name = "btnHelpWrite";
            this.btnHelpWrite.ShowImage = true;
            this.btnHelpWrite.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnHelpWrite_Click);
            // 
            // btnHelpCheck
            // 
            resources.ApplyResources(this.btnHelpCheck, "btnHelpCheck");
            this.btnHelpCheck.Name = "btnHelpCheck";
            this.btnHelpCheck.ShowImage = true;
            this.btnHelpCheck.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnHelpCheck_Click);
            // 
            // btnDocRecord
            // 
            resources.ApplyResources(this.btnDocRecord, "btnDocRecord");
            this.btnDocRecord.Name = "btnDocRecord";
            this.btnDocRecord.ShowImage = true;
            this.btnDocRecord.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnDocRecord_Click);
            // 
            // RibbonDesigner
            // 
            this.Name = "RibbonDesigner";
            this.RibbonType = "Microsoft.Excel.Workbook, Microsoft.Word.Document";
            this.Tabs.Add(this.Choice);
            this.Load += new Microsoft.Office.Tools.Ribbon.RibbonUIEventHandler(this.RibbonDesigner_Load);
            this.Choice.ResumeLayout(false);
            this.Choice.PerformLayout();
            this.group1.ResumeLayout(false);
            this.group1.PerformLayout();
            this.group5.ResumeLayout(false);
            this.group5.PerformLayout();
            this.group6.ResumeLayout(false);
            this.group6.PerformLayout();
            this.box1.ResumeLayout(false);
            this.box1.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        internal Microsoft.Office.Tools.Ribbon.RibbonTab Choice;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup group1;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup group5;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup group6;
        internal Microsoft.Office.Tools.Ribbon.RibbonBox box1;
        internal Microsoft.Office.Tools.Ribbon.RibbonToggleButton btnWLgoin;
        internal Microsoft.Office.Tools.Ribbon.RibbonToggleButton btnWrite;
        internal Microsoft.Office.Tools.Ribbon.RibbonToggleButton btnCLogin;
        internal Microsoft.Office.Tools.Ribbon.RibbonToggleButton btnCheck;
        internal Microsoft.Office.Tools.Ribbon.RibbonToggleButton btnHelpWrite;
        internal Microsoft.Office.Tools.Ribbon.RibbonToggleButton btnHelpCheck;
        internal Microsoft.Office.Tools.Ribbon.RibbonToggleButton btnDocRecord;
    }
}

using System.Drawing;
using System.Windows.Forms;

namespace WordVstoTest
{
	public partial class FileAssociationControl
	{
		private System.ComponentModel.IContainer components = null;

		private TableLayoutPanel tableLayoutPanel1;
		private CustomButton btnSwitch;
		private Panel panel1;
		private CustomFlowLayout topfolwPanel;
		private Label label1;
		private TextBox tbxName;
		private Panel panel2;
		private CustomFlowLayout buttonfolwPanel;
		private Label label3;
		private TextBox tbxSource;
		private FlowLayoutPanel flowLayoutPanel3;
		private Label label2;
		private TextBox textBox2;
		private TableLayoutPanel tableLayoutPanel2;
		private CustomButton btnDel;
		private CustomButton btnSure;
		private CustomFlowLayout middlefolwPanel;
		private Label label4;
		private TableLayoutPanel tableLayoutPanel3;
		private Customlabel lblPdf;
		private Customlabel lblImage;
		private Customlabel lblFile;
		private OpenFileDialog OpenFileDialog;
		private FlowLayoutPanel flowPanelFile;
		private MindReadControl ReadControl;
		private TableLayoutPanel tableLayoutPanel4;
		private Label lblRemaind;
		private Panel panel3;
		private Panel plBottom;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FileAssociationControl));
			tableLayoutPanel1 = new TableLayoutPanel();
			panel1 = new Panel();
			topfolwPanel = new CustomFlowLayout();
			label1 = new Label();
			tbxName = new TextBox();
			panel2 = new Panel();
			middlefolwPanel = new CustomFlowLayout();
			label4 = new Label();
			flowPanelFile = new FlowLayoutPanel();
			tableLayoutPanel3 = new TableLayoutPanel();
			lblPdf = new Customlabel();
			lblImage = new Customlabel();
			lblFile = new Customlabel();
			ReadControl = new MindReadControl();
			buttonfolwPanel = new CustomFlowLayout();
			label3 = new Label();
			tbxSource = new TextBox();
			flowLayoutPanel3 = new FlowLayoutPanel();
			label2 = new Label();
			textBox2 = new TextBox();
			tableLayoutPanel2 = new TableLayoutPanel();
			btnDel = new CustomButton();
			btnSure = new CustomButton();
			btnSwitch = new CustomButton();
			OpenFileDialog = new OpenFileDialog();
			tableLayoutPanel4 = new TableLayoutPanel();
			lblRemaind = new Label();
			panel3 = new Panel();
			plBottom = new Panel();
			tableLayoutPanel1.SuspendLayout();
			panel1.SuspendLayout();
			topfolwPanel.SuspendLayout();
			panel2.SuspendLayout();
			middlefolwPanel.SuspendLayout();
			tableLayoutPanel3.SuspendLayout();
			buttonfolwPanel.SuspendLayout();
			flowLayoutPanel3.SuspendLayout();
			tableLayoutPanel2.SuspendLayout();
			tableLayoutPanel4.SuspendLayout();
			panel3.SuspendLayout();
			plBottom.SuspendLayout();
			SuspendLayout();
			// 
			// tableLayoutPanel1
			// 
			tableLayoutPanel1.ColumnCount = 3;
			tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 15f));
			tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
			tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 15f));
			tableLayoutPanel1.Controls.Add(panel1, 1, 0);
			tableLayoutPanel1.Controls.Add(panel2, 1, 2);
			tableLayoutPanel1.Controls.Add(buttonfolwPanel, 1, 4);
			tableLayoutPanel1.Controls.Add(tableLayoutPanel2, 1, 6);
			tableLayoutPanel1.Dock = DockStyle.Fill;
			tableLayoutPanel1.Location = new Point(0, 0);
			tableLayoutPanel1.Margin = new Padding(3, 3, 3, 0);
			tableLayoutPanel1.Name = "tableLayoutPanel1";
			tableLayoutPanel1.RowCount = 7;
			tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 70f));
			tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 10f));
			tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 350f));
			tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 10f));
			tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 70f));
			tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 25f));
			tableLayoutPanel1.RowStyles.Add(new RowStyle());
			tableLayoutPanel1.Size = new Size(438, 695);
			tableLayoutPanel1.TabIndex = 0;
			// 
			// panel1
			// 
			panel1.BackColor = Color.White;
			panel1.Controls.Add(topfolwPanel);
			panel1.Dock = DockStyle.Fill;
			panel1.Location = new Point(18, 3);
			panel1.Name = "panel1";
			panel1.Size = new Size(402, 64);
			panel1.TabIndex = 1;
			// 
			// topfolwPanel
			// 
			topfolwPanel.Controls.Add(label1);
			topfolwPanel.Controls.Add(tbxName);
			topfolwPanel.Dock = DockStyle.Fill;
			topfolwPanel.FlowDirection = FlowDirection.TopDown;
			topfolwPanel.Location = new Point(0, 0);
			topfolwPanel.Name = "topfolwPanel";
			topfolwPanel.Padding = new Padding(2);
			topfolwPanel.RightToLeft = RightToLeft.No;
			topfolwPanel.Size = new Size(402, 64);
			topfolwPanel.TabIndex = 0;
			topfolwPanel.WrapContents = false;
			// 
			// label1
			// 
			label1.AutoSize = true;
			label1.Font = new Font("微软雅黑", 12f, FontStyle.Regular, GraphicsUnit.Point, 134);
			label1.Location = new Point(5, 7);
			label1.Margin = new Padding(3, 5, 3, 0);
			label1.Name = "label1";
			label1.Size = new Size(55, 21);
			label1.TabIndex = 0;
			label1.Text = "1.名称";
			// 
			// tbxName
			// 
			tbxName.BackColor = SystemColors.Control;
			tbxName.BorderStyle = BorderStyle.None;
			tbxName.Font = new Font("微软雅黑", 12f, FontStyle.Regular, GraphicsUnit.Point, 134);
			tbxName.Location = new Point(14, 30);
			tbxName.Margin = new Padding(12, 2, 12, 0);
			tbxName.Name = "tbxName";
			tbxName.Size = new Size(292, 22);
			tbxName.TabIndex = 1;
			tbxName.Text = "底稿关联_1";
			// 
			// panel2
			// 
			panel2.BackColor = Color.White;
			panel2.Controls.Add(middlefolwPanel);
			panel2.Dock = DockStyle.Fill;
			panel2.Location = new Point(18, 83);
			panel2.Name = "panel2";
			panel2.Size = new Size(402, 344);
			panel2.TabIndex = 2;
			// 
			// middlefolwPanel
			// 
			middlefolwPanel.Controls.Add(label4);
			middlefolwPanel.Controls.Add(flowPanelFile);
			middlefolwPanel.Controls.Add(tableLayoutPanel3);
			middlefolwPanel.Dock = DockStyle.Fill;
			middlefolwPanel.FlowDirection = FlowDirection.TopDown;
			middlefolwPanel.Location = new Point(0, 0);
			middlefolwPanel.Name = "middlefolwPanel";
			middlefolwPanel.Padding = new Padding(2, 2, 2, 4);
			middlefolwPanel.Size = new Size(402, 344);
			middlefolwPanel.TabIndex = 0;
			middlefolwPanel.WrapContents = false;
			// 
			// label4
			// 
			label4.AutoSize = true;
			label4.Font = new Font("微软雅黑", 12f, FontStyle.Regular, GraphicsUnit.Point, 134);
			label4.Location = new Point(5, 2);
			label4.Name = "label4";
			label4.Size = new Size(119, 21);
			label4.TabIndex = 1;
			label4.Text = "2.关联底稿文件";
			// 
			// flowPanelFile
			// 
			flowPanelFile.AutoScroll = true;
			flowPanelFile.Dock = DockStyle.Fill;
			flowPanelFile.FlowDirection = FlowDirection.TopDown;
			flowPanelFile.Location = new Point(5, 23);
			flowPanelFile.Margin = new Padding(3, 0, 3, 0);
			flowPanelFile.Name = "flowPanelFile";
			flowPanelFile.Size = new Size(391, 190);
			flowPanelFile.TabIndex = 5;
			// 
			// tableLayoutPanel3
			// 
			tableLayoutPanel3.ColumnCount = 4;
			tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 46f));
			tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 18f));
			tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 18f));
			tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 18f));
			tableLayoutPanel3.Controls.Add(lblPdf, 1, 0);
			tableLayoutPanel3.Controls.Add(lblImage, 2, 0);
			tableLayoutPanel3.Controls.Add(lblFile, 3, 0);
			tableLayoutPanel3.Controls.Add(ReadControl, 0, 0);
			tableLayoutPanel3.Location = new Point(5, 216);
			tableLayoutPanel3.Margin = new Padding(3, 3, 3, 0);
			tableLayoutPanel3.Name = "tableLayoutPanel3";
			tableLayoutPanel3.RowCount = 1;
			tableLayoutPanel3.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
			tableLayoutPanel3.RowStyles.Add(new RowStyle(SizeType.Absolute, 118f));
			tableLayoutPanel3.Size = new Size(391, 118);
			tableLayoutPanel3.TabIndex = 4;
			// 
			// lblPdf
			// 
			lblPdf.BackColor = Color.White;
			lblPdf.Cursor = Cursors.Hand;
			lblPdf.Dock = DockStyle.Fill;
			lblPdf.FlatStyle = FlatStyle.Flat;
			lblPdf.Font = new Font("微软雅黑", 12f);
			lblPdf.Image = (Image)resources.GetObject("lblPdf.Image");
			lblPdf.IsSelect = false;
			lblPdf.Location = new Point(182, 3);
			lblPdf.Margin = new Padding(3);
			lblPdf.Name = "lblPdf";
			lblPdf.Size = new Size(64, 112);
			lblPdf.TabIndex = 0;
			lblPdf.Text = "PDF";
			lblPdf.TextAlign = ContentAlignment.BottomCenter;
			lblPdf.Click += new System.EventHandler(lblPdf_Click);
			// 
			// lblImage
			// 
			lblImage.BackColor = Color.White;
			lblImage.Cursor = Cursors.Hand;
			lblImage.Dock = DockStyle.Fill;
			lblImage.FlatStyle = FlatStyle.Flat;
			lblImage.Font = new Font("微软雅黑", 12f, FontStyle.Regular, GraphicsUnit.Point, 134);
			lblImage.ForeColor = Color.Black;
			lblImage.Image = (Image)resources.GetObject("lblImage.Image");
			lblImage.IsSelect = false;
			lblImage.Location = new Point(252, 3);
			lblImage.Margin = new Padding(3);
			lblImage.Name = "lblImage";
			lblImage.Size = new Size(64, 112);
			lblImage.TabIndex = 1;
			lblImage.Text = "图片";
			lblImage.TextAlign = ContentAlignment.BottomCenter;
			lblImage.Click += new System.EventHandler(lblImage_Click);
			// 
			// lblFile
			// 
			lblFile.BackColor = Color.White;
			lblFile.Cursor = Cursors.Default;
			lblFile.Dock = DockStyle.Fill;
			lblFile.Font = new Font("微软雅黑", 12f);
			lblFile.Image = (Image)resources.GetObject("lblFile.Image");
			lblFile.IsSelect = false;
			lblFile.Location = new Point(322, 3);
			lblFile.Margin = new Padding(3);
			lblFile.Name = "lblFile";
			lblFile.Size = new Size(66, 112);
			lblFile.TabIndex = 2;
			lblFile.Text = "无文件";
			lblFile.TextAlign = ContentAlignment.BottomCenter;
			// 
			// ReadControl
			// 
			ReadControl.BackColor = Color.FromArgb(245, 245, 245);
			ReadControl.Dock = DockStyle.Fill;
			ReadControl.FileInfo = null;
			ReadControl.IsSelect = false;
			ReadControl.Location = new Point(3, 3);
			ReadControl.Name = "ReadControl";
			ReadControl.Size = new Size(173, 112);
			ReadControl.TabIndex = 3;
			// 
			// buttonfolwPanel
			// 
			buttonfolwPanel.BackColor = Color.White;
			buttonfolwPanel.Controls.Add(label3);
			buttonfolwPanel.Controls.Add(tbxSource);
			buttonfolwPanel.Controls.Add(flowLayoutPanel3);
			buttonfolwPanel.Dock = DockStyle.Fill;
			buttonfolwPanel.FlowDirection = FlowDirection.TopDown;
			buttonfolwPanel.Location = new Point(18, 443);
			buttonfolwPanel.Name = "buttonfolwPanel";
			buttonfolwPanel.Padding = new Padding(2);
			buttonfolwPanel.Size = new Size(402, 64);
			buttonfolwPanel.TabIndex = 0;
			buttonfolwPanel.WrapContents = false;
			// 
			// label3
			// 
			label3.AutoSize = true;
			label3.Font = new Font("微软雅黑", 12f, FontStyle.Regular, GraphicsUnit.Point, 134);
			label3.Location = new Point(5, 7);
			label3.Margin = new Padding(3, 5, 3, 0);
			label3.Name = "label3";
			label3.Size = new Size(87, 21);
			label3.TabIndex = 2;
			label3.Text = "3.来源备注";
			// 
			// tbxSource
			// 
			tbxSource.BackColor = SystemColors.Control;
			tbxSource.BorderStyle = BorderStyle.None;
			tbxSource.Font = new Font("微软雅黑", 12f, FontStyle.Regular, GraphicsUnit.Point, 134);
			tbxSource.Location = new Point(14, 30);
			tbxSource.Margin = new Padding(12, 2, 12, 0);
			tbxSource.Name = "tbxSource";
			tbxSource.Size = new Size(292, 22);
			tbxSource.TabIndex = 3;
			tbxSource.Text = "非必填";
			// 
			// flowLayoutPanel3
			// 
			flowLayoutPanel3.Controls.Add(label2);
			flowLayoutPanel3.Controls.Add(textBox2);
			flowLayoutPanel3.Dock = DockStyle.Fill;
			flowLayoutPanel3.FlowDirection = FlowDirection.TopDown;
			flowLayoutPanel3.Location = new Point(5, 55);
			flowLayoutPanel3.Name = "flowLayoutPanel3";
			flowLayoutPanel3.RightToLeft = RightToLeft.No;
			flowLayoutPanel3.Size = new Size(310, 0);
			flowLayoutPanel3.TabIndex = 1;
			// 
			// label2
			// 
			label2.AutoSize = true;
			label2.Font = new Font("微软雅黑", 12f, FontStyle.Regular, GraphicsUnit.Point, 134);
			label2.Location = new Point(3, 5);
			label2.Margin = new Padding(3, 5, 3, 0);
			label2.Name = "label2";
			label2.Size = new Size(55, 21);
			label2.TabIndex = 0;
			label2.Text = "1.名称";
			// 
			// textBox2
			// 
			textBox2.BackColor = SystemColors.Control;
			textBox2.BorderStyle = BorderStyle.None;
			textBox2.Font = new Font("微软雅黑", 12f, FontStyle.Regular, GraphicsUnit.Point, 134);
			textBox2.Location = new Point(73, 2);
			textBox2.Margin = new Padding(12, 2, 12, 0);
			textBox2.Name = "textBox2";
			textBox2.Size = new Size(292, 22);
			textBox2.TabIndex = 1;
			textBox2.Text = "底稿关联";
			// 
			// tableLayoutPanel2
			// 
			tableLayoutPanel2.ColumnCount = 5;
			tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
			tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 100f));
			tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 30f));
			tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 100f));
			tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
			tableLayoutPanel2.Controls.Add(btnDel, 1, 0);
			tableLayoutPanel2.Controls.Add(btnSure, 3, 0);
			tableLayoutPanel2.Dock = DockStyle.Fill;
			tableLayoutPanel2.Location = new Point(18, 538);
			tableLayoutPanel2.Name = "tableLayoutPanel2";
			tableLayoutPanel2.RowCount = 2;
			tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Absolute, 35f));
			tableLayoutPanel2.RowStyles.Add(new RowStyle());
			tableLayoutPanel2.Size = new Size(402, 266);
			tableLayoutPanel2.TabIndex = 3;
			// 
			// btnDel
			// 
			btnDel.BackColor = SystemColors.Control;
			btnDel.Cursor = Cursors.Hand;
			btnDel.Dock = DockStyle.Fill;
			btnDel.FlatAppearance.BorderSize = 0;
			btnDel.FlatStyle = FlatStyle.Flat;
			btnDel.Font = new Font("微软雅黑", 12f, FontStyle.Bold, GraphicsUnit.Point, 134);
			btnDel.Location = new Point(89, 3);
			btnDel.Name = "btnDel";
			btnDel.Size = new Size(94, 29);
			btnDel.TabIndex = 0;
			btnDel.Text = "删除关联";
			btnDel.UseVisualStyleBackColor = false;
			btnDel.Click += new System.EventHandler(btnDel_Click);
			// 
			// btnSure
			// 
			btnSure.Cursor = Cursors.Hand;
			btnSure.Dock = DockStyle.Fill;
			btnSure.FlatAppearance.BorderSize = 0;
			btnSure.FlatStyle = FlatStyle.Flat;
			btnSure.Font = new Font("微软雅黑", 12f, FontStyle.Bold, GraphicsUnit.Point, 134);
			btnSure.Location = new Point(219, 3);
			btnSure.Name = "btnSure";
			btnSure.Size = new Size(94, 29);
			btnSure.TabIndex = 1;
			btnSure.Text = "确认";
			btnSure.UseVisualStyleBackColor = true;
			btnSure.Click += new System.EventHandler(btnSure_Click);
			// 
			// btnSwitch
			// 
			btnSwitch.BackColor = SystemColors.Control;
			btnSwitch.Cursor = Cursors.Hand;
			btnSwitch.Dock = DockStyle.Right;
			btnSwitch.FlatAppearance.BorderSize = 0;
			btnSwitch.FlatStyle = FlatStyle.Flat;
			btnSwitch.Font = new Font("微软雅黑", 10.5f, FontStyle.Bold, GraphicsUnit.Point, 134);
			btnSwitch.ImageAlign = ContentAlignment.MiddleLeft;
			btnSwitch.Location = new Point(280, 18);
			btnSwitch.Name = "btnSwitch";
			btnSwitch.Size = new Size(140, 36);
			btnSwitch.TabIndex = 0;
			btnSwitch.Text = "<<    返回统计视图";
			btnSwitch.UseVisualStyleBackColor = false;
			btnSwitch.Click += new System.EventHandler(btnSwitch_Click);
			// 
			// tableLayoutPanel4
			// 
			tableLayoutPanel4.ColumnCount = 4;
			tableLayoutPanel4.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 15f));
			tableLayoutPanel4.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
			tableLayoutPanel4.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
			tableLayoutPanel4.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 15f));
			tableLayoutPanel4.Controls.Add(btnSwitch, 2, 1);
			tableLayoutPanel4.Controls.Add(lblRemaind, 1, 1);
			tableLayoutPanel4.Dock = DockStyle.Fill;
			tableLayoutPanel4.Location = new Point(0, 0);
			tableLayoutPanel4.Name = "tableLayoutPanel4";
			tableLayoutPanel4.RowCount = 3;
			tableLayoutPanel4.RowStyles.Add(new RowStyle(SizeType.Absolute, 15f));
			tableLayoutPanel4.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
			tableLayoutPanel4.RowStyles.Add(new RowStyle(SizeType.Absolute, 10f));
			tableLayoutPanel4.Size = new Size(438, 67);
			tableLayoutPanel4.TabIndex = 1;
			// 
			// lblRemaind
			// 
			lblRemaind.Dock = DockStyle.Left;
			lblRemaind.Image = (Image)resources.GetObject("lblRemaind.Image");
			lblRemaind.Location = new Point(18, 15);
			lblRemaind.Name = "lblRemaind";
			lblRemaind.Size = new Size(40, 42);
			lblRemaind.TabIndex = 1;
			// 
			// panel3
			// 
			panel3.Controls.Add(tableLayoutPanel4);
			panel3.Dock = DockStyle.Top;
			panel3.Location = new Point(0, 0);
			panel3.Name = "panel3";
			panel3.Size = new Size(438, 67);
			panel3.TabIndex = 2;
			// 
			// plBottom
			// 
			plBottom.Controls.Add(tableLayoutPanel1);
			plBottom.Dock = DockStyle.Fill;
			plBottom.Location = new Point(0, 67);
			plBottom.Name = "plBottom";
			plBottom.Size = new Size(438, 695);
			plBottom.TabIndex = 3;
			// 
			// FileAssociationControl
			// 
			AutoScaleDimensions = new SizeF(6f, 12f);
			AutoScaleMode = AutoScaleMode.Font;
			AutoScroll = true;
			Controls.Add(plBottom);
			Controls.Add(panel3);
			Name = "FileAssociationControl";
			Size = new Size(438, 762);
			tableLayoutPanel1.ResumeLayout(false);
			panel1.ResumeLayout(false);
			topfolwPanel.ResumeLayout(false);
			topfolwPanel.PerformLayout();
			panel2.ResumeLayout(false);
			middlefolwPanel.ResumeLayout(false);
			middlefolwPanel.PerformLayout();
			tableLayoutPanel3.ResumeLayout(false);
			buttonfolwPanel.ResumeLayout(false);
			buttonfolwPanel.PerformLayout();
			flowLayoutPanel3.ResumeLayout(false);
			flowLayoutPanel3.PerformLayout();
			tableLayoutPanel2.ResumeLayout(false);
			tableLayoutPanel4.ResumeLayout(false);
			panel3.ResumeLayout(false);
			plBottom.ResumeLayout(false);
			ResumeLayout(false);
		}
	}
}

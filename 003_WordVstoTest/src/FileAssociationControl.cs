/*
 * A WinForms user control that switches between an edit view for one association (name, source
 * remark, linked files) and a statistics view holding a draft list and a counter. Files arrive
 * from the PDF and image tiles through a file dialog, or from ReadControl through its
 * AddFileInfoHandle event; all of them pass through AddFileInfoItemControl into flowPanelFile.
 * btnSure copies the edited fields and that file list back into AssociationInfoEntity. Public
 * Init* methods load an entity into the form, marshalling onto the UI thread first. GotoExcel
 * opens a linked workbook at a given range, reusing a running Excel when the workbook is already
 * open there.
 */
using Newtonsoft.Json;
using log4net;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using WordVstoTest.Entity;
using WordVstoTest.Unities;
using Excel = Microsoft.Office.Interop.Excel;

namespace WordVstoTest
{
	public partial class FileAssociationControl : UserControl
	{
		/// <summary>
		/// Placeholder label shown inside flowPanelFile whenever it holds no file items; it is
		/// removed again before the first item is added.
		/// </summary>
		private Label lblNoneFileRemaid;

		public string SelectRowID { get; set; }

		public ChoiceAssociationInfoEntity AssociationInfoEntity { get; set; }

		/// <summary>
		/// Last value passed to SetSelect.
		/// </summary>
		private FileSourceType CurSelectType;

		private DraftInfoCtrl draftInfoCtrl;

		/// <summary>
		/// Statistics-view container built in initControl; it is attached to plBottom only by
		/// SwitchAction(true), in place of tableLayoutPanel1.
		/// </summary>
		private TableLayoutPanel tableLayoutPanelDraft;

		private CountControl countControl;

		/// <summary>
		/// Window handle and host panel set by the double-click handler and reused by
		/// DockPanel_SizeChanged to keep the embedded window sized to the panel.
		/// </summary>
		private IntPtr Hwnd;

		private Panel DockPanel;

		public static FileAssociationControl _instance;

		/// <summary>
		/// Excel instance created by GotoExcel when the target workbook is not open in a running
		/// Excel; each such call replaces it.
		/// </summary>
		private Excel.Application _newExcelApp;

		/// <summary>
		/// Private, so instances come only from Instance; event wiring must follow
		/// InitializeComponent because it uses the designer-created controls.
		/// </summary>
		private FileAssociationControl()
		{
			InitializeComponent();
			lblNoneFileRemaid = new Label();
			lblNoneFileRemaid.Text = "文件：无文件";
			lblNoneFileRemaid.Font = new Font("微软雅黑", 9f, FontStyle.Bold, GraphicsUnit.Point, 134);
			SizeChanged += FileAssociationControl_SizeChanged;
			ReadControl.AddFileInfoHandle += ReadControl_AddFileInfoHandle;
			tableLayoutPanel1.MouseDoubleClick += TableLayoutPanel1_MouseDoubleClick;
			initControl();
		}

		/// <summary>
		/// Starts a browser process, waits for its main window, then hosts that window inside a
		/// panel of a new modal form.
		/// </summary>
		private void TableLayoutPanel1_MouseDoubleClick(object sender, MouseEventArgs e)
		{
			Form form = new Form();
			Panel panel = new Panel();
			panel.Dock = DockStyle.Fill;
			form.Controls.Add(panel);
			DockPanel = panel;
			Process process = Process.Start("chrome.exe");
			process.StartInfo.WindowStyle = ProcessWindowStyle.Minimized;
			process.WaitForInputIdle();
			// WaitForInputIdle does not guarantee a main window yet, so the handle may still be
			// zero here.
			IntPtr intPtr = process.MainWindowHandle;
			// MainWindowHandle stays zero until the started process has created its main window,
			// so this loop polls until that happens or the process exits.
			while (intPtr == IntPtr.Zero && !process.HasExited)
			{
				Thread.Sleep(100);
				process.Refresh();
				intPtr = process.MainWindowHandle;
			}
			// The process exited without ever showing a window, so no form is shown.
			if (intPtr == IntPtr.Zero)
			{
				return;
			}
			// After a further second the handle is read again, because the main window can change
			// once the process settles.
			Thread.Sleep(1000);
			intPtr = process.MainWindowHandle;
			Hwnd = intPtr;
			WindowsAPI.SetParent(intPtr, panel.Handle);
			// Masks the style value at index -16 down to the single bit 0x10000000, then ORs in
			// 0x40000000, before the window is stretched to cover the panel.
			WindowsAPI.SetWindowLong(intPtr, -16, (IntPtr)(WindowsAPI.GetWindowLong(intPtr, -16) & 268435456));
			WindowsAPI.SetWindowLong(intPtr, -16, (IntPtr)(WindowsAPI.GetWindowLong(intPtr, -16) | 0x40000000));
			WindowsAPI.MoveWindow(intPtr, 0, 0, panel.Width, panel.Height, true);
			panel.SizeChanged += new EventHandler(DockPanel_SizeChanged);
			form.ShowDialog();
		}

		/// <summary>
		/// Re-applies the parent, the style change and a full-panel move on every resize of the
		/// host panel, so the embedded window tracks the form's size.
		/// </summary>
		private void DockPanel_SizeChanged(object sender, EventArgs e)
		{
			WindowsAPI.SetParent(Hwnd, DockPanel.Handle);
			WindowsAPI.SetWindowLong(Hwnd, -16, (IntPtr)(WindowsAPI.GetWindowLong(Hwnd, -16) & 268435456));
			WindowsAPI.SetWindowLong(Hwnd, -16, (IntPtr)(WindowsAPI.GetWindowLong(Hwnd, -16) | 0x40000000));
			WindowsAPI.MoveWindow(Hwnd, 0, 0, DockPanel.Width, DockPanel.Height, true);
		}

		/// <summary>
		/// Sends message 274 with two different arguments around a resize of the process window to
		/// this control's Width and Height.
		/// </summary>
		private void ResizeControl(Process p)
		{
			WindowsAPI.SendMessage(p.MainWindowHandle, 274, 15, 0);
			WindowsAPI.PostMessage(p.MainWindowHandle, 49884u, 0, 0);
			WindowsAPI.SetWindowPos(p.MainWindowHandle, 0, 0, 0, Width, Height, 32u);
			WindowsAPI.SendMessage(p.MainWindowHandle, 274, 5, 0);
		}

		/// <summary>
		/// Lazily created on first access and returned on every later access.
		/// </summary>
		public static FileAssociationControl Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new FileAssociationControl();
				}
				return _instance;
			}
		}

		private void initControl()
		{
			// With wrapping off and no horizontal scroll range, file items stack vertically and
			// scrolling is vertical only.
			flowPanelFile.WrapContents = false;
			flowPanelFile.HorizontalScroll.Maximum = 0;
			BackColor = Color.FromArgb(250, 250, 250);
			btnSwitch.ForeColor = Color.White;
			btnSwitch.BackColor = Color.FromArgb(73, 145, 242);
			btnDel.BackColor = Color.FromArgb(242, 242, 242);
			btnSure.BackColor = Color.FromArgb(228, 228, 228);
			tbxName.GotFocus += TbxName_GotFocus;
			tbxSource.GotFocus += TbxSource_GotFocus;
			// Gray with R = 178 marks placeholder text; the GotFocus handlers and btnSure test the
			// red channel to detect it.
			tbxSource.ForeColor = Color.FromArgb(178, 178, 178);
			tbxName.ForeColor = Color.FromArgb(178, 178, 178);
			lblPdf.BackColor = Color.FromArgb(245, 245, 245);
			lblImage.BackColor = Color.FromArgb(245, 245, 245);
			lblFile.BackColor = Color.FromArgb(245, 245, 245);
			// This panel is sized for the statistics view; it stays detached until
			// SwitchAction(true) adds it.
			tableLayoutPanelDraft = new TableLayoutPanel();
			tableLayoutPanelDraft.ColumnCount = 3;
			tableLayoutPanelDraft.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 15f));
			tableLayoutPanelDraft.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
			tableLayoutPanelDraft.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 15f));
			tableLayoutPanelDraft.Dock = DockStyle.Fill;
			tableLayoutPanelDraft.Location = new Point(0, 0);
			tableLayoutPanelDraft.Name = "tableLayoutPanelDraft";
			tableLayoutPanelDraft.RowCount = 1;
			tableLayoutPanelDraft.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
			tableLayoutPanelDraft.RowStyles.Add(new RowStyle(SizeType.Absolute, 504f));
			tableLayoutPanelDraft.Size = new Size(504, 504);
			tableLayoutPanelDraft.TabIndex = 0;

			tableLayoutPanelDraft.Dock = DockStyle.Fill;
			draftInfoCtrl = new DraftInfoCtrl();
			tableLayoutPanelDraft.SetRow(draftInfoCtrl, 0);
			tableLayoutPanelDraft.SetColumn(draftInfoCtrl, 1);
			tableLayoutPanelDraft.Controls.Add(draftInfoCtrl);
			draftInfoCtrl.Dock = DockStyle.Fill;
			// Double-clicking a row in the draft list opens that association in the edit view.
			draftInfoCtrl._DraftInfoContainer.DoubleClickEvent += new DraftInfoContainer.DoubleClickHandler(_DraftInfoContainer_DoubleClickEvent);
			countControl = new CountControl();
			countControl.Dock = DockStyle.Fill;
			countControl.SetNum();
		}

		/// <summary>
		/// On first focus, the gray placeholder is erased and the box switches to black; later
		/// focus changes keep typed text, since Black has R = 0.
		/// </summary>
		private void TbxSource_GotFocus(object sender, EventArgs e)
		{
			if (tbxSource.ForeColor.R == 178)
			{
				tbxSource.Text = string.Empty;
				tbxSource.ForeColor = Color.Black;
			}
		}

		private void TbxName_GotFocus(object sender, EventArgs e)
		{
			if (tbxName.ForeColor.R == 178)
			{
				tbxName.Text = string.Empty;
				tbxName.ForeColor = Color.Black;
			}
		}

		/// <summary>
		/// Recomputes the file-area layout; it is also called directly with null arguments after
		/// each add or removal.
		/// </summary>
		private void FileAssociationControl_SizeChanged(object sender, EventArgs e)
		{
			bool hasSheetEntry = false;
			foreach (Control control in flowPanelFile.Controls)
			{
				FileInfoItemControl fileInfoItemControl = control as FileInfoItemControl;
				if (fileInfoItemControl != null && fileInfoItemControl.FileInfo != null && !string.IsNullOrEmpty(fileInfoItemControl.FileInfo.SheetName))
				{
					hasSheetEntry = true;
					break;
				}
			}
			// The middle row grows to 340 when there are more than three entries or any entry
			// points at a worksheet, otherwise it is 280.
			if (flowPanelFile.Controls.Count > 3 | hasSheetEntry)
			{
				tableLayoutPanel1.RowStyles[2].Height = 340f;
			}
			else
			{
				tableLayoutPanel1.RowStyles[2].Height = 280f;
			}
			// Each width is the container width minus the child's left offset on both sides, e.g.
			// 402 - 2 × 14 = 374 for tbxName.
			tbxName.Width = topfolwPanel.Width - 2 * tbxName.Location.X;
			tbxSource.Width = buttonfolwPanel.Width - 2 * tbxSource.Location.X;
			tableLayoutPanel3.Width = middlefolwPanel.Width - 2 * tableLayoutPanel3.Location.X;
			flowPanelFile.Width = middlefolwPanel.Width - 2 * flowPanelFile.Location.X;
			foreach (Control item in flowPanelFile.Controls)
			{
				// Every item is kept 25 pixels narrower than the file panel.
				item.Width = flowPanelFile.Width - 25;
			}
			// Gives the file list whatever height remains under the heading and the tile row, e.g.
			// 344 - 21 - 118 - 6 = 199.
			flowPanelFile.Height = middlefolwPanel.Height - label4.Height - tableLayoutPanel3.Height - 6;
		}

		/// <summary>
		/// The tile is highlighted before the dialog opens, so it stays selected even if the dialog
		/// is cancelled.
		/// </summary>
		private void lblPdf_Click(object sender, EventArgs e)
		{
			SetSelect(FileSourceType.PDF);
			SourceInfoEntity fileEntity = getFileEntity(OpenFileDialog, "PDF文件 (.pdf)|*.pdf");
			if (fileEntity != null)
			{
				fileEntity.SourceType = SourceType.Pdf;
				AddFileInfoItemControl(fileEntity);
			}
		}

		private void lblImage_Click(object sender, EventArgs e)
		{
			SetSelect(FileSourceType.IMAGE);
			SourceInfoEntity fileEntity = getFileEntity(OpenFileDialog, "PDF文件 (.png)|*.png|.jpg|*.jpg|.jpeg|*.jpeg");
			if (fileEntity != null)
			{
				fileEntity.SourceType = SourceType.Image;
				AddFileInfoItemControl(fileEntity);
			}
		}

		/// <summary>
		/// An entry with a sheet name is opened in Excel at its stored area; any other entry is
		/// opened with Process.Start on its path. Any failure is ignored.
		/// </summary>
		private void FileInfoItemControl_LinkExcelHandle(SourceInfoEntity fileInfoEntity)
		{
			if (fileInfoEntity != null)
			{
				try
				{
					if (!string.IsNullOrEmpty(fileInfoEntity.SheetName))
					{
						ExcelParasInfo excelParasInfo = new ExcelParasInfo();
						excelParasInfo.SheetName = fileInfoEntity.SheetName;
						excelParasInfo.FilePath = fileInfoEntity.Path;
						excelParasInfo.CellAddress = fileInfoEntity.Area;
						GotoExcel(excelParasInfo);
					}
					else
					{
						Process.Start(fileInfoEntity.Path);
					}
				}
				catch (Exception)
				{
				}
			}
		}

		private void FileInfoItemControl_DelHandle(SourceInfoEntity fileInfoEntity)
		{
			if (fileInfoEntity != null)
			{
				string id = fileInfoEntity.ID;
				delFileInfo(id);
			}
		}

		private void ReadControl_AddFileInfoHandle(SourceInfoEntity fileInfoEntity)
		{
			SetSelect(FileSourceType.CLIP);
			AddFileInfoItemControl(fileInfoEntity);
		}

		/// <summary>
		/// Commits the edit view into the loaded entity: the name is taken as typed, the remark is
		/// stored as empty while it still shows the gray placeholder, and the file list is rebuilt
		/// from the items currently in flowPanelFile.
		/// </summary>
		private void btnSure_Click(object sender, EventArgs e)
		{
			if (AssociationInfoEntity == null)
			{
				MessageBox.Show("当前关联已删除！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return;
			}
			if (AssociationInfoEntity != null)
			{
				AssociationInfoEntity.Associate = AssociateState.SUCCESS;
			}
			AssociationInfoEntity.Name = tbxName.Text;
			AssociationInfoEntity.SourceRemark = ((tbxSource.ForeColor.R == 178) ? string.Empty : tbxSource.Text);
			AssociationInfoEntity.AssociateFiles = getAllSourceEntity();
			setImageState(AssociateState.SUCCESS);
		}

		private void btnDel_Click(object sender, EventArgs e)
		{
			WordVstoTest.Unities.WordHelper.InsertThreeStyleTable(null, out _, TableAlignType.LeftRight);
		}

		/// <summary>
		/// The button text tells which view is showing: text containing "双击" is set only by
		/// SwitchAction(true), so that branch leaves the statistics view for the edit view, using
		/// the draft row that is currently selected.
		/// </summary>
		private void btnSwitch_Click(object sender, EventArgs e)
		{
			if (btnSwitch.Text.Contains("双击"))
			{
				if (BookmarkDataCore.GetInstance().AllAssociation.Count == 0)
				{
					MessageBox.Show("当前无关联项，无法跳转！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				}
				else
				{
					Switch(false);
					InitCurrentAssociate(draftInfoCtrl._DraftInfoContainer.GetSelectRowAssInfo());
				}
			}
			else
			{
				Switch(true);
				if (AssociationInfoEntity != null)
				{
					InitData(AssociationInfoEntity.ID);
				}
			}
		}

		private void _DraftInfoContainer_DoubleClickEvent(ChoiceAssociationInfoEntity cAssInfo)
		{
			Switch(false);
			InitCurrentAssociate(cAssInfo);
		}

		/// <summary>
		/// Returns null when the dialog is cancelled or throws; otherwise it returns a new entity
		/// whose Path holds each selected name on its own line, trimmed, so a single selection
		/// gives just that path.
		/// </summary>
		private SourceInfoEntity getFileEntity(System.Windows.Forms.OpenFileDialog openFileDialog, string filter)
		{
			openFileDialog.Filter = filter;
			openFileDialog.FileName = "";
			try
			{
				if (DialogResult.OK == openFileDialog.ShowDialog())
				{
					string[] fileNames = openFileDialog.FileNames;
					StringBuilder stringBuilder = new StringBuilder();
					foreach (string fileName in fileNames)
					{
						stringBuilder.AppendLine(fileName);
					}
					// The next dialog opens in the folder of the last chosen file.
					openFileDialog.InitialDirectory = System.IO.Path.GetDirectoryName(openFileDialog.FileName);
					SourceInfoEntity sourceInfoEntity = new SourceInfoEntity();
					sourceInfoEntity.Path = stringBuilder.ToString().Trim();
					return sourceInfoEntity;
				}
			}
			catch (Exception)
			{
			}
			return null;
		}

		/// <summary>
		/// Removes the item whose FileInfo.ID matches; a call from another thread re-enters itself
		/// on the UI thread through Invoke.
		/// </summary>
		private void delFileInfo(string id)
		{
			try
			{
				if (InvokeRequired)
				{
					Invoke(new MethodInvoker(delegate
					{
						delFileInfo(id);
					}));
				}
				else
				{
					FileInfoItemControl fileInfoItemControl = null;
					foreach (FileInfoItemControl control in flowPanelFile.Controls)
					{
						if (control.FileInfo != null && control.FileInfo.ID == id)
						{
							fileInfoItemControl = control;
							break;
						}
					}
					if (fileInfoItemControl != null)
					{
						flowPanelFile.Controls.Remove(fileInfoItemControl);
						// An emptied list returns to the no-file state: the placeholder label is
						// shown and the no-file tile is selected.
						if (flowPanelFile.Controls.Count == 0)
						{
							SetSelect(FileSourceType.NONE);
							flowPanelFile.Controls.Add(lblNoneFileRemaid);
						}
					}
					FileAssociationControl_SizeChanged(null, null);
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Clears every item, including the placeholder, then re-adds the placeholder so the empty
		/// list always shows it.
		/// </summary>
		public void delFileInfoAll()
		{
			if (InvokeRequired)
			{
				Invoke(new MethodInvoker(delegate
				{
					delFileInfoAll();
				}));
				return;
			}
			flowPanelFile.Controls.Clear();
			SetSelect(FileSourceType.NONE);
			flowPanelFile.Controls.Add(lblNoneFileRemaid);
		}

		private bool isContainFile(string id)
		{
			foreach (Control control in flowPanelFile.Controls)
			{
				FileInfoItemControl fileInfoItemControl = control as FileInfoItemControl;
				if (fileInfoItemControl != null && fileInfoItemControl.FileInfo != null && fileInfoItemControl.FileInfo.ID == id)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Null entities and IDs already in the list are ignored; the duplicate check runs before
		/// marshalling to the UI thread.
		/// </summary>
		private void AddFileInfoItemControl(SourceInfoEntity fileInfoEntity)
		{
			if (fileInfoEntity != null && !isContainFile(fileInfoEntity.ID))
			{
				if (InvokeRequired)
				{
					Invoke(new MethodInvoker(delegate
					{
						AddFileInfoItemControl(fileInfoEntity);
					}));
					return;
				}
				if (flowPanelFile.Controls.Contains(lblNoneFileRemaid))
				{
					flowPanelFile.Controls.Remove(lblNoneFileRemaid);
				}
				FileInfoItemControl fileInfoItemControl = new FileInfoItemControl();
				fileInfoItemControl.FileInfo = fileInfoEntity;
				flowPanelFile.Controls.Add(fileInfoItemControl);
				fileInfoItemControl.Width = flowPanelFile.Width - 25;
				fileInfoItemControl.DelHandle += FileInfoItemControl_DelHandle;
				fileInfoItemControl.LinkExcelHandle += FileInfoItemControl_LinkExcelHandle;
				FileAssociationControl_SizeChanged(null, null);
			}
		}

		/// <summary>
		/// Collects FileInfo from the item controls only, so the placeholder label is skipped; an
		/// empty list yields an empty list, not null.
		/// </summary>
		private List<SourceInfoEntity> getAllSourceEntity()
		{
			List<SourceInfoEntity> list = new List<SourceInfoEntity>();
			foreach (Control control in flowPanelFile.Controls)
			{
				FileInfoItemControl fileInfoItemControl = control as FileInfoItemControl;
				if (fileInfoItemControl != null)
				{
					list.Add(fileInfoItemControl.FileInfo);
				}
			}
			return list;
		}

		private void setImageState(AssociateState associateState)
		{
			if(associateState != AssociateState.WORN)
			{
				return;
			}
		}

		/// <summary>
		/// The address splits on ':' with empty parts dropped: "B2:D5" gives B2 to D5, "C3" gives
		/// C3 to C3, null, "" or ":" give A1 to A1, and "A1:B2:C3" uses A1 to B2.
		/// </summary>
		public void GotoExcel(ExcelParasInfo info)
		{
			string filePath = info.FilePath;
			string sheetName = info.SheetName;
			if (info.CellAddress == null)
			{
				info.CellAddress = string.Empty;
			}
			string[] addressParts = info.CellAddress.Split(new string[1]
			{
				":"
			}, StringSplitOptions.RemoveEmptyEntries);
			string startRowCol = "A1";
			string endRowCol = "A1";
			if (addressParts != null)
			{
				if (addressParts.Length == 1)
				{
					startRowCol = (endRowCol = addressParts[0]);
				}
				else
				{
					if (addressParts.Length > 0)
					{
						startRowCol = addressParts[0];
					}
					if (addressParts.Length > 1)
					{
						endRowCol = addressParts[1];
					}
				}
			}
			Excel.Application application = null;
			bool foundOpen = false;
			try
			{
				Excel.Workbook workbook = null;
				// Throws when no Excel is running; the catch below then leaves foundOpen false, so
				// a new Excel is started.
				application = (Excel.Application)Marshal.GetActiveObject("Excel.Application");
				foreach (Excel.Workbook runningWorkbook in application.Workbooks)
				{
					string name = runningWorkbook.Name;
					// The full path is rebuilt from Path and Name and compared with an exact,
					// case-sensitive string match.
					if ((runningWorkbook.Path + "\\" + name).Equals(filePath))
					{
						workbook = runningWorkbook;
						foundOpen = true;
						break;
					}
				}
				if (foundOpen)
				{
					Excel.Worksheet worksheet = (Excel.Worksheet)workbook.Worksheets[sheetName];
					// Passing true scrolls the window so the range is at its top-left.
					application.Application.@Goto(worksheet.Range[startRowCol, endRowCol], true);
					application.Visible = true;
					application.WindowState = Excel.XlWindowState.xlMaximized;
					IntPtr hWnd = new IntPtr(application.Hwnd);
					SetFocus(hWnd);
					SetForegroundWindow(hWnd);
				}
			}
			catch (Exception)
			{
			}
			finally
			{
				// Releases the COM references to every workbook and to the running application;
				// this does not close Excel.
				if (application != null && application.Workbooks != null)
				{
					foreach (Excel.Workbook runningWorkbook in application.Workbooks)
					{
						Marshal.ReleaseComObject(runningWorkbook);
					}
					Marshal.ReleaseComObject(application);
				}
			}
			if (!foundOpen)
			{
				try
				{
					object missing = Type.Missing;
					// Only the reference to the previous instance is released here; that Excel is
					// not told to quit.
					if (_newExcelApp != null)
					{
						try
						{
							Marshal.ReleaseComObject(_newExcelApp);
							_newExcelApp = null;
						}
						catch (Exception)
						{
						}
					}
					_newExcelApp = new Excel.Application();
					// Alerts are off only while the workbook opens and are turned back on at the
					// end.
					_newExcelApp.DisplayAlerts = false;
					// Every optional argument of Open is passed as Type.Missing, so Excel uses its
					// defaults.
					Excel.Workbook newWorkbook = _newExcelApp.Workbooks.Open(filePath, missing, missing, missing, missing, missing, missing, missing, missing, missing, missing, missing, missing, missing, missing);
					Excel.Worksheet worksheet = (Excel.Worksheet)newWorkbook.Worksheets[sheetName];
					_newExcelApp.Application.Goto(worksheet.Range[startRowCol, endRowCol], true);
					_newExcelApp.Visible = true;
					_newExcelApp.WindowState = Excel.XlWindowState.xlMaximized;
					SetForegroundWindow((IntPtr)_newExcelApp.Hwnd);
					Marshal.ReleaseComObject(newWorkbook);
					Marshal.ReleaseComObject(worksheet);
					_newExcelApp.DisplayAlerts = true;
				}
				catch (Exception ex)
				{
					// On failure the half-built instance is quit and released, and the exception
					// message is shown.
					if (_newExcelApp != null)
					{
						try
						{
							_newExcelApp.DisplayAlerts = true;
							_newExcelApp.Quit();
							Marshal.ReleaseComObject(_newExcelApp);
						}
						catch (Exception)
						{
						}
						_newExcelApp = null;
					}
					MessageBox.Show(ex.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				}
				finally
				{
					if (_newExcelApp != null && _newExcelApp.Workbooks != null)
					{
						foreach (Excel.Workbook newAppWorkbook in _newExcelApp.Workbooks)
						{
							Marshal.ReleaseComObject(newAppWorkbook);
						}
						Marshal.ReleaseComObject(_newExcelApp);
					}
				}
			}
		}

		[DllImport("User32.dll", CharSet = CharSet.Auto)]
		public static extern int GetWindowThreadProcessId(IntPtr hwnd, out int ID);

		[DllImport("user32.dll")]
		private static extern bool SetForegroundWindow(IntPtr hWnd);

		[DllImport("user32.dll")]
		private static extern int SetFocus(IntPtr hWnd);

		/// <summary>
		/// Finds the process owning the given window handle and kills it.
		/// </summary>
		public static void KillProcess(IntPtr HWND)
		{
			int ID = 0;
			GetWindowThreadProcessId(HWND, out ID);
			Process.GetProcessById(ID).Kill();
		}

		/// <summary>
		/// First clears every tile to unselected, black and regular, then highlights only the
		/// chosen one; CLIP sets only ReadControl.IsSelect and changes no colour or font.
		/// </summary>
		public void SetSelect(FileSourceType sourceType)
		{
			if (InvokeRequired)
			{
				Invoke(new MethodInvoker(delegate
				{
					SetSelect(sourceType);
				}));
				return;
			}
			ReadControl.IsSelect = false;
			lblPdf.IsSelect = false;
			lblImage.IsSelect = false;
			lblFile.IsSelect = false;
			lblPdf.ForeColor = Color.Black;
			lblPdf.Font = new Font(lblPdf.Font.FontFamily, lblPdf.Font.Size, FontStyle.Regular);
			lblImage.ForeColor = Color.Black;
			lblImage.Font = new Font(lblImage.Font.FontFamily, lblImage.Font.Size, FontStyle.Regular);
			lblFile.ForeColor = Color.Black;
			lblFile.Font = new Font(lblFile.Font.FontFamily, lblFile.Font.Size, FontStyle.Regular);
			CurSelectType = sourceType;
			switch (sourceType)
			{
			case FileSourceType.CLIP:
				ReadControl.IsSelect = true;
				break;
			case FileSourceType.PDF:
				lblPdf.IsSelect = true;
				lblPdf.ForeColor = Color.FromArgb(73, 145, 242);
				lblPdf.Font = new Font(lblPdf.Font.FontFamily, lblPdf.Font.Size, FontStyle.Bold);
				break;
			case FileSourceType.IMAGE:
				lblImage.IsSelect = true;
				lblImage.ForeColor = Color.FromArgb(73, 145, 242);
				lblImage.Font = new Font(lblImage.Font.FontFamily, lblImage.Font.Size, FontStyle.Bold);
				break;
			case FileSourceType.NONE:
				lblFile.IsSelect = true;
				lblFile.ForeColor = Color.FromArgb(73, 145, 242);
				lblFile.Font = new Font(lblImage.Font.FontFamily, lblImage.Font.Size, FontStyle.Bold);
				break;
			}
		}

		/// <summary>
		/// Loads an entity for a paste: both boxes are grayed, so tbxSource keeps its current text
		/// but counts as empty in btnSure until it is focused and retyped.
		/// </summary>
		public void InitCtrlV(ChoiceAssociationInfoEntity choiceAssociationInfoEntity)
		{
			if (InvokeRequired)
			{
				Invoke(new MethodInvoker(delegate
				{
					InitCtrlV(choiceAssociationInfoEntity);
				}));
				return;
			}
			tbxSource.ForeColor = Color.FromArgb(178, 178, 178);
			tbxName.ForeColor = Color.FromArgb(178, 178, 178);
			tbxName.Text = choiceAssociationInfoEntity.Name;
			AssociationInfoEntity = choiceAssociationInfoEntity;
			setImageState(AssociateState.WORN);
			// The list is cleared before ReadControl.DoAdd runs.
			delFileInfoAll();
			ReadControl.DoAdd();
			SetSelect(FileSourceType.CLIP);
		}

		/// <summary>
		/// Resets the form for a new association; the name is shown gray too, so focusing tbxName
		/// erases it.
		/// </summary>
		public void InitNewAssociate(ChoiceAssociationInfoEntity choiceAssociationInfoEntity)
		{
			if (InvokeRequired)
			{
				Invoke(new MethodInvoker(delegate
				{
					InitNewAssociate(choiceAssociationInfoEntity);
				}));
				return;
			}
			tbxSource.ForeColor = Color.FromArgb(178, 178, 178);
			tbxName.ForeColor = Color.FromArgb(178, 178, 178);
			tbxName.Text = choiceAssociationInfoEntity.Name;
			tbxSource.Text = "非必填";
			AssociationInfoEntity = choiceAssociationInfoEntity;
			setImageState(AssociateState.WORN);
			delFileInfoAll();
			SetSelect(FileSourceType.NONE);
		}

		/// <summary>
		/// Loads a saved association with its files; the entity and its AssociateFiles must be
		/// non-null, because both are dereferenced.
		/// </summary>
		public void InitCurrentAssociate(ChoiceAssociationInfoEntity choiceAssociationInfoEntity)
		{
			if (InvokeRequired)
			{
				Invoke(new MethodInvoker(delegate
				{
					InitCurrentAssociate(choiceAssociationInfoEntity);
				}));
				return;
			}
			tbxSource.ForeColor = Color.FromArgb(0, 0, 0);
			tbxName.ForeColor = Color.FromArgb(0, 0, 0);
			tbxName.Text = choiceAssociationInfoEntity.Name;
			tbxSource.Text = choiceAssociationInfoEntity.SourceRemark;
			AssociationInfoEntity = choiceAssociationInfoEntity;
			setImageState(choiceAssociationInfoEntity.Associate);
			delFileInfoAll();
			foreach (SourceInfoEntity associateFile in choiceAssociationInfoEntity.AssociateFiles)
			{
				AddFileInfoItemControl(associateFile);
			}
			SetSelect(FileSourceType.CLIP);
			// An empty saved remark falls back to the gray placeholder, which btnSure later stores
			// as empty.
			if (string.IsNullOrEmpty(tbxSource.Text))
			{
				tbxSource.Text = "非必填";
				tbxSource.ForeColor = Color.FromArgb(178, 178, 178);
			}
		}

		public void SetClipInfo(SourceInfoEntity sourceInfoEntity)
		{
			ReadControl.FileInfo = sourceInfoEntity;
		}

		/// <summary>
		/// Marshals to the UI thread when needed; true shows the statistics view and false shows
		/// the edit view.
		/// </summary>
		public void Switch(bool isStatic)
		{
			if (InvokeRequired)
			{
				Invoke(new MethodInvoker(delegate
				{
					SwitchAction(isStatic);
				}));
			}
			else
			{
				SwitchAction(isStatic);
			}
		}

		private void SwitchAction(bool isStatic)
		{
			// Every add and remove is guarded by Contains, so repeated calls with the same
			// argument leave one copy of each panel in place.
			if (isStatic)
			{
				btnSwitch.Text = "<<    双击跳转编辑";
				lblRemaind.Visible = false;
				if (plBottom.Controls.Contains(tableLayoutPanel1))
				{
					plBottom.Controls.Remove(tableLayoutPanel1);
				}
				if (!plBottom.Controls.Contains(tableLayoutPanelDraft))
				{
					plBottom.Controls.Add(tableLayoutPanelDraft);
				}
				// The loaded association's ID takes precedence; SelectRowID is used only when no
				// association is loaded.
				if (AssociationInfoEntity != null)
				{
					InitData(AssociationInfoEntity.ID);
				}
				else
				{
					InitData(SelectRowID);
				}
				if (tableLayoutPanel4.Controls.Contains(lblRemaind))
				{
					tableLayoutPanel4.Controls.Remove(lblRemaind);
				}
				// The counter takes the reminder icon's cell (1,1) in the header, and the reverse
				// branch restores the icon there.
				if (!tableLayoutPanel4.Controls.Contains(countControl))
				{
					tableLayoutPanel4.Controls.Add(countControl, 1, 1);
				}
				countControl.SetNum();
			}
			else
			{
				btnSwitch.Text = "<<    返回统计视图";
				lblRemaind.Visible = true;
				if (!plBottom.Controls.Contains(tableLayoutPanel1))
				{
					plBottom.Controls.Add(tableLayoutPanel1);
				}
				if (plBottom.Controls.Contains(tableLayoutPanelDraft))
				{
					plBottom.Controls.Remove(tableLayoutPanelDraft);
				}
				if (!tableLayoutPanel4.Controls.Contains(lblRemaind))
				{
					tableLayoutPanel4.Controls.Add(lblRemaind, 1, 1);
				}
				if (tableLayoutPanel4.Controls.Contains(countControl))
				{
					tableLayoutPanel4.Controls.Remove(countControl);
				}
			}
		}

		/// <summary>
		/// Records the ID and empties the draft table.
		/// </summary>
		public void InitData(string selectRowID)
		{
			SelectRowID = selectRowID;
			draftInfoCtrl._DraftInfoContainer.ClearTable();
		}

		/// <summary>
		/// Sets both boxes without touching their colour, so text set while gray is still treated
		/// as placeholder.
		/// </summary>
		public void SetTitleSouce(string title, string source)
		{
			tbxName.Text = title;
			tbxSource.Text = source;
		}
	}
}

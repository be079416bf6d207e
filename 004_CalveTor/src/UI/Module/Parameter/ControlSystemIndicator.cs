/*
 * Hosts an indicator picker: the left side holds a category tree with a search box, the right side
 * shows a parameter editor for the chosen indicator, and OK and Cancel sit at the bottom. Ini and
 * IniForBrowser build the panels and hook the data events. When SystemIndicatorObj carries a
 * category code, they also start an async search whose result fills the tree and selects a node in
 * it. Double-clicking a node, or loading with a preset indicator, goes through SetParamter: a
 * cached entity is shown at once, otherwise a request is sent and DataPacketReceived finishes once
 * the matching reply arrives. OK hands the entity and the edited parameter lists to
 * ParameterManagerNew for ChartId.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CalveTor.Data.Define;
using CalveTor.Data.DataPacket;
using CalveTor.UI.Controls.BC;
using CalveTor.UI.Controls;
using CalveTor.UI.Base;
using CalveTor.Data.ConnectManager;


using CalveTor.UI.Module.Analysis;
using CalveTor.UI.Module.Analysis.SearchControl;
using CalveTor.UI.Module.Analysis.Tree;
using CalveTor.UI.Module.Analysis.TableNew;
using CalveTor.UI.CommonChart;
using CalveTor.Data.DataCore;
using CalveTor.Data.DataCore.Analysis.Entity;
using CalveTor.ParameterForm;
using System.Runtime.InteropServices.ComTypes;
using EmCore.Utils;
using CalveTor.Global;
using CalveTor.UI.Module.Parameter;
using CalveTor.Data.Define.CustomIndicator.Entity;

namespace CalveTor.UI.Module.Parameter
{
    public partial class ControlSystemIndicator : UserControl
    {
        //搜索框的实例对象
        private SearchTextBox searchIndicatorTextBox = null;
        /// <summary>
        /// Caption strip drawn under the tree; a click inside its bounds shows
        /// searchIndicatorTextBox, and a click anywhere else hides it.
        /// </summary>
        private SearchTextBoxChart search_box_chart = null;

        private BrowserIndexContainer _mainIndexTree;
        private PanelContainer panelContainer;
        private PanelContainer panelContainer1;
        private PanlChart panl_chart;
        private PanlChart panl_chart1;
        private VSplit vs_split;
        /// <summary>
        /// Width of the vertical splitter at the right edge of the left container; the tree is
        /// narrowed by this amount in IniLocation.
        /// </summary>
        private const int split_width = 9;
        /// <summary>
        /// Starts empty and is shared with the main tree as its TreeChartFamily.
        /// </summary>
        private List<CalveTorTreeChart> treeCharts;
        /// <summary>
        /// Last entity request sent by SetParamter. DataPacketReceived matches replies against its
        /// MsgId, and InsertSingeIndicator looks up its CategoryCode again once the reply lands.
        /// </summary>
        private IndicatorEntityDataPacket _indicatorEntityDataPacket;
        /// <summary>
        /// Parameter editor shown in pParam, or null when the current indicator has no parameters;
        /// btnOk_Click picks its save path by whether this is null.
        /// </summary>
        private FrmDataParamUCNew _frmDataParamUCNew;
        /// <summary>
        /// 选择的当前的系统指标的包装
        /// </summary>
        public IndicatorPression _systemIndicatorObj;
        /// <summary>
        /// 如果是多个系统指标的对话框，则选择的是_systemIndicatorObj1
        /// </summary>
        public IndicatorPression _systemIndicatorObj1;

        /// <summary>
        /// 指向外部的对话框
        /// </summary>
        public FrmSystemIndicator Form;

        /// <summary>
        /// 当前的Chart的ID，插入到该Chart中去
        /// </summary>
        public uint ChartId;
        /// <summary>
        /// Indicator whose parameters are being edited; each SetParamter(IndicatorEntity) call
        /// replaces it, and OK passes it to ParameterManagerNew.
        /// </summary>
        private IndicatorEntity CurIndicatorEntity;

        /// <summary>
        /// Filled by IndicatorEntityGenerated with the generated list and its first entry, but only
        /// when that entry has CurIndicatorEntity's indicator code.
        /// </summary>
        public IndicatorEntityEx CustomIndicatorEntityEx;
        public List<IndicatorEntityEx> CustomIndicatorEntityExList;
        public string SelectText { get { return ctrlIndicatorPos1.SelectText; } }

        public bool Front { get { return ctrlIndicatorPos1.Front; } }

        public IndicatorPression SystemIndicatorObj
        {
            get { return _systemIndicatorObj; }
            set { _systemIndicatorObj = value; }
        }
        /// <summary>
        /// Parameter list of CurIndicatorEntity as handed to the editor. The three lists below are
        /// rebuilt empty on each OK and filled by SaveMulParamters.
        /// </summary>
        private List<ParamterObject> CurrentList = null;
        private List<ParamterObject> MultiReportList = null;
        private List<ParamterObject> MultiTimeInterval = null;
        private List<ParamterObject> FirstDayMultiReportList = null;

        /// <summary>
        /// Request id handed to SearchIndicatorInfosAsync; it is created once per control instance.
        /// </summary>
        private  string _searchRequestId = Guid.NewGuid().ToString();

        /// <summary>
        /// Subscribes to DataCore search results for the control's lifetime.
        /// ControlSystemIndicator_Disposed removes this handler and the two added in IniForBrowser.
        /// </summary>
        public ControlSystemIndicator()
        {
            InitializeComponent();
            this.BackColor = SystemColors.Control;
            // Clicks on the button strip also go through the search box show-or-hide test.
            pButton.MouseDown +=new MouseEventHandler(panelContainer_MouseDown);
            DataCore.CreateInstance().SearchIndicatorDataReceived += ControlSystemIndicator_SearchIndicatorDataReceived;
            Disposed += ControlSystemIndicator_Disposed;
        }

        public void Ini(FrmSystemIndicator f, List<string> source, BrowserType browser_type)
        {
            Ini(f, source, false, null, browser_type);
        }
        /// <summary>
        /// front and selecttext are given to ctrlIndicatorPos1 before its view refreshes; the short
        /// overload passes false and null for them.
        /// </summary>
        public void Ini(FrmSystemIndicator f, List<string> source, bool front, string selecttext, BrowserType browser_type)
        {
            Form = f;
            ctrlIndicatorPos1.Front = front;
            ctrlIndicatorPos1.SelectText = selecttext;
            ctrlIndicatorPos1.DataSource = source;
            ctrlIndicatorPos1.UpdateView();
            IniForBrowser(browser_type);
        }
        /// <summary>
        /// 浏览器初始化
        /// </summary>
        /// <param name="browser_type"></param>
        public void IniForBrowser(BrowserType browser_type)
        {
            IniDrawControl(browser_type);
            iniRightPanel();
            // These two subscriptions are removed first so repeated IniForBrowser calls add them
            // once, and are removed again on Disposed.
            ConnectManager.CreateInstance().DataPacketReceived -= DataPacketReceived;
            DataCore.CreateInstance().CustomerIndicatorEntityGenerated -= IndicatorEntityGenerated;
            ConnectManager.CreateInstance().DataPacketReceived += DataPacketReceived;
            DataCore.CreateInstance().CustomerIndicatorEntityGenerated += IndicatorEntityGenerated; ;
            // SystemIndicator_Load opens the preset indicator when the control loads, so
            // SystemIndicatorObj has to be set before that point.
            Load += SystemIndicator_Load;

            // The search path is built from the category code and its shorter prefixes (see
            // GetPath). The trailing slash is then trimmed.
            if (SystemIndicatorObj != null && SystemIndicatorObj.CategoryCode != null)
            {
                string path = string.Empty;
                GetPath(ref path, SystemIndicatorObj.CategoryCode);
                path = path.EndsWith("/") ? path.Remove(path.Length - 1) : path;
                // The reply arrives through ControlSystemIndicator_SearchIndicatorDataReceived.
                DataCore.CreateInstance().SearchIndicatorInfosAsync(browser_type, _searchRequestId, path);
            }
            // IniLocation uses every panel built above, so it is hooked to SizeChanged only after
            // they exist.
            SizeChanged += ControlSystemIndicator_SizeChanged;
        }

        private void ControlSystemIndicator_SizeChanged(object sender, EventArgs e)
        {
            IniLocation();
        }

        private void ControlSystemIndicator_SearchIndicatorDataReceived(SearchIndicatorResultEntity obj)
        {
            try
            {
                if (obj == null || string.IsNullOrEmpty(obj.CategoryCodes) || obj.NodeList == null  || obj.CategoryCodes.Length==0)
                {
                    return;
                }

                // The last slash-separated segment names the node to select; for "a/ab/abc" the
                // tree selects "abc".
                var parts = obj.CategoryCodes.Split('/');
                var targetNodeId = parts.Length > 0 ? parts[parts.Length - 1] : "";

                //树添加子节点
                this.BeginInvoke(new MethodInvoker(() =>
                {
                    // BeginInvoke moves the tree work onto the control's thread. The nodes are
                    // added first, then the left container takes focus and the target node is
                    // selected.
                    _mainIndexTree.AddLeafNodes(obj.NodeList);
                    if (string.IsNullOrEmpty(targetNodeId))
                        return;
                    panelContainer.Focus();
                    _mainIndexTree.SelectNode(targetNodeId);
                }));
            }
            catch
            {
            }
        }

        /// <summary>
        /// Prepends categoryCode, then each prefix shortened by three characters while the code is
        /// longer than six. For "AAABBBCCCDDD", sb becomes "AAABBB/AAABBBCCC/AAABBBCCCDDD/". The
        /// trailing slash comes from the empty starting value.
        /// </summary>
        void GetPath(ref string sb, string categoryCode)
        {
            sb = categoryCode + "/" + sb;
            if (categoryCode.Length > 6)
            {
                categoryCode = categoryCode.Remove(categoryCode.Length - 3);
                GetPath(ref sb, categoryCode);
            }
        }

        /// <summary>
        /// Right-hand header strip captioned for parameter settings; pParam below it holds the
        /// editor, and IniLocation sets the sizes of both.
        /// </summary>
        private void iniRightPanel()
        {
            panelContainer1 = new PanelContainer();
            panelContainer1.BackColor = SystemColors.Control;
            panelContainer1.Parent = this;
            panelContainer1.MouseDown += panelContainer_MouseDown;
            Controls.Add(panelContainer1);

            panl_chart1 = new PanlChart(this);
            panl_chart1.IsSigleLine = true;
            panl_chart1.BottomLinePen = PenManager.Pen_169_169_169;
            panl_chart1.RightLinePen = new Pen(SystemColors.Control);
            panl_chart1.Caption = "参数设置:";
            panl_chart1.Background = new SolidBrush(SystemColors.Control);
            panl_chart1.FontBrush = BrushManager.Brush_56_56_56;
            panelContainer1.AddControls(panl_chart1);
        }
        /// <summary>
        /// 初始化画面控件
        /// </summary>
        private void IniDrawControl(BrowserType browser_type)
        {

            //1准备控件
            panelContainer = new PanelContainer();
            panelContainer.BackColor = SystemColors.Control;
            panelContainer.Parent = this;
            panelContainer.MouseDown += panelContainer_MouseDown;
            Controls.Add(panelContainer);

            panl_chart = new PanlChart(this);
            panl_chart.BottomLinePen = PenManager.Pen_169_169_169;
            panl_chart.IsSigleLine = true;
            panl_chart.RightLinePen = new Pen(SystemColors.Control);
            panl_chart.Caption = "待选指标:";
            panl_chart.Background = new SolidBrush(SystemColors.Control);
            panl_chart.FontBrush = BrushManager.Brush_56_56_56;
            panl_chart.ParentControl = panelContainer;
            panelContainer.AddControls(panl_chart);

            vs_split = new VSplit();
            vs_split.ShowImage = false;
            // Initial splitter rectangle; IniLocation replaces it on every resize.
            vs_split.ClientRectangle = new Rectangle(Left + panelContainer.Width - split_width, Top + panl_chart.ClientRectangle.Height + 1, split_width - 1, panelContainer.Height);
            panelContainer.AddControls(vs_split);

            //2相同代码的控件使用相同的代码初始化
            _mainIndexTree = new BrowserIndexContainer(browser_type, FunctionHelper.GetIndicatorCategoryType(browser_type), null);
            _mainIndexTree.TreeRightLineColor = CalveTor.UI.Base.PenManager.Pen_236_236_236;
            _mainIndexTree.ParentControl = this;
            _mainIndexTree.SelectMode = ESelectMode.Single;
            _mainIndexTree.SetDrawRightLine(true);
            _mainIndexTree.ParentControl = panelContainer;
            _mainIndexTree.IsShowRightMenu = false;
            // Double-clicking a node is how the user picks an indicator.
            _mainIndexTree.OnContainerNodeDoubleClick += _indexContainer_OnContainerNodeDoubleClick;
            panelContainer.AddControls(_mainIndexTree);

            //指标搜索框控件                          
            searchIndicatorTextBox = new SearchTextBox(panelContainer);
            // Hidden until a click lands inside search_box_chart.
            searchIndicatorTextBox.Visible = false;
            searchIndicatorTextBox.BrowserType = browser_type;
            panelContainer.Controls.Add(searchIndicatorTextBox);

            //显示指标搜索框内容的文本
            search_box_chart = new SearchTextBoxChart(this);
            search_box_chart.Context = "输入拼音码查找指标：";
            panelContainer.AddControls(search_box_chart);

            treeCharts = new List<CalveTorTreeChart>();
            _mainIndexTree.TreeChart.TreeChartFamily = treeCharts;
        }

        /// <summary>
        /// 初始化控件位置
        /// </summary>
        private void IniLocation()
        {
            // Lays out the left column, the right header and pParam, the tool strip and the button
            // strip from the current Width and Height. It runs on every SizeChanged.
            int margin = 6;
            int button_height = DPIHelper.Instance.GetDPIValue(34);
            int tool_height = DPIHelper.Instance.GetDPIValue(0);
            //左侧容器,位于左侧
            panelContainer.Location = new Point(0, 0);
            // The left column has a fixed width of 300 and takes the full height above the tool
            // strip and the button strip.
            panelContainer.Size = new Size(300, Height - button_height - tool_height);

            panl_chart.ClientRectangle = new Rectangle(Left, Top, panelContainer.Width - 1, DPIHelper.Instance.GetDPIValue(26));

            vs_split.ClientRectangle = new Rectangle(panelContainer.Right - split_width, panl_chart.Bottom + 1, split_width - 1, panelContainer.Height - panl_chart.Height);

            //筛选框左侧列表
            _mainIndexTree.ClientRectangle = new Rectangle(Left, panl_chart.Bottom + 1, panelContainer.Width - split_width, panelContainer.Height - panl_chart.Height + 1 - DPIHelper.Instance.GetDPIValue(27));
            searchIndicatorTextBox.Location = new Point(Left + 1, _mainIndexTree.Bottom + 2);
            search_box_chart.ClientRectangle = new Rectangle(Left, _mainIndexTree.Bottom + 1, _mainIndexTree.Width, DPIHelper.Instance.GetDPIValue(23));
            searchIndicatorTextBox.Width = search_box_chart.Width - DPIHelper.Instance.GetDPIValue(21);

            //右侧容器
            panelContainer1.Location = new Point(panelContainer.Right, 0);
            // The right header is only as tall as the left caption plus one pixel. pParam fills
            // the rest of the left column's height beside it.
            panelContainer1.Size = new Size(Width - panelContainer.Width, panl_chart.Height + 1);

            panl_chart1.ClientRectangle = new Rectangle(Left, panelContainer1.Top, panelContainer1.Width, panelContainer1.Height - 1);
            //右上方参数设置界面
            pParam.Location = new Point(panelContainer1.Left, panelContainer1.Bottom);
            pParam.Size = new Size(panelContainer1.Width, panelContainer.Height - panl_chart1.Height - 1);

            ctrlIndicatorPos1.Location = new Point(0, panelContainer.Bottom + 1);
            ctrlIndicatorPos1.Size = new Size(this.Width, tool_height);
            //底部确定取消按钮
            pButton.Location = new Point(0, ctrlIndicatorPos1.Bottom);
            pButton.Size = new Size(this.Width, button_height);
            int button_width = DPIHelper.Instance.GetDPIValue(70);
            int setButton_height = DPIHelper.Instance.GetDPIValue(22);
            // Cancel is right-aligned with a 6-pixel margin and centred vertically: if the scaled
            // heights are 34 and 22, its top is (34 - 22) / 2 = 6. OK sits one margin to its left
            // at the same top.
            btnCancel.Location = new Point(this.Right - margin - button_width, (pButton.Height - setButton_height) / 2);
            btnCancel.Size = new Size(button_width, setButton_height);
            btnOk.Location = new Point(btnCancel.Left - margin - button_width, btnCancel.Top);
            btnOk.Size = btnCancel.Size;
        }

        void SystemIndicator_Load(object sender, EventArgs e)
        {
            // Only a preset indicator is opened here. Otherwise the editor stays empty until a
            // node is double-clicked.
            if (SystemIndicatorObj != null)
            {
                SetParamter(SystemIndicatorObj.IndicatorId, SystemIndicatorObj.Paramters);
            }
        }

        private void ControlSystemIndicator_Disposed(object sender, EventArgs e)
        {
            DataCore.CreateInstance().SearchIndicatorDataReceived -= ControlSystemIndicator_SearchIndicatorDataReceived;
            ConnectManager.CreateInstance().DataPacketReceived -= DataPacketReceived;
            DataCore.CreateInstance().CustomerIndicatorEntityGenerated -= IndicatorEntityGenerated;
        }

        private void panelContainer_MouseDown(object sender, MouseEventArgs e)
        {
            // Shows or hides the search box depending on where the click landed.
            SetSearchIndicatorTextBox(e.Location);
        }

        private void _indexContainer_OnContainerNodeDoubleClick(object sender, EventArgs e)
        {
            CalveTor.UI.Module.Analysis.Tree.TreeNode treeNode = sender as CalveTor.UI.Module.Analysis.Tree.TreeNode;
            // The sender is the double-clicked tree node, and its Id is used as the category code.
            // Clearing _systemIndicatorObj keeps InsertSingeIndicator from copying the preset
            // parameters onto the new pick.
            _systemIndicatorObj = null;
            var categoryCode = treeNode.Id;
            // Posted through BeginInvoke, so the indicator opens after the double-click handler
            // returns.
            this.BeginInvoke(new InsertIndicatorId(OpenCustomIndictor), categoryCode);
        }
        void IndicatorEntityGenerated(object sender, IndicatorEntityEventArgs e)
        {
            // Keeps a generated list only when its first entry has CurIndicatorEntity's indicator
            // code, and creates an empty wrapper if none is set.
            if (CurIndicatorEntity != null && e.IndicatorExList[0].CustomerIndicatorEntity.IndicatorCode == CurIndicatorEntity.IndicatorCode)
            {
                CustomIndicatorEntityExList = e.IndicatorExList;
                CustomIndicatorEntityEx = e.IndicatorExList[0];
                if (_systemIndicatorObj == null)
                {
                    _systemIndicatorObj = new IndicatorPression();
                }
            }
        }
        private void DataPacketReceived(object sender, DataPacketEventArgs e)
        {
            try
            {
                // Acts only on IndicatorEntity replies whose MsgId equals the last request sent by
                // SetParamter. Failures are logged, not rethrown.
                if (e.DataPacket.RequestId != RequestType.IndicatorEntity)
                {
                    return;
                }
                if (e.DataPacket == null || _indicatorEntityDataPacket == null)return;
                if (e.DataPacket.MsgId != _indicatorEntityDataPacket.MsgId) return;
                this.BeginInvoke(new InsertIndicator(InsertSingeIndicator));
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }

        }
        private void btnOk_Click(object sender, EventArgs e)
        {
            if (_frmDataParamUCNew != null)
            {
                MultiReportList = new List<ParamterObject>();
                MultiTimeInterval = new List<ParamterObject>();
                FirstDayMultiReportList = new List<ParamterObject>();
                // SaveMulParamters fills the three fresh lists from the editor. On false the
                // dialog stays open and nothing is saved.
                if (DataParamFrmNew.SaveMulParamters(CurrentList, false, _frmDataParamUCNew, MultiTimeInterval, MultiReportList, FirstDayMultiReportList))
                {
                    
                    ParameterManagerNew.Intance.EditParameter(CurIndicatorEntity, MultiReportList, CurrentList, MultiTimeInterval, FirstDayMultiReportList, _frmDataParamUCNew.UnitCodeItem, ChartId, int.MaxValue);
                    Form.DialogResult = DialogResult.OK;
                    Form.Shell.Close();
                }
            }
            else
            {
                // Without an editor, the entity is saved only if one was chosen, but the shell
                // closes either way. DialogResult becomes OK only when something was saved.
                if (CurIndicatorEntity != null)
                {
                    ParameterManagerNew.Intance.EditParameter(CurIndicatorEntity, ChartId, int.MaxValue);
                    Form.DialogResult = DialogResult.OK;
                }
                Form.Shell.Close();
            }
        }
        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Cancel closes whichever form hosts the control, whereas OK closes Form.Shell.
            Form fm = this.FindForm();

            fm.DialogResult = DialogResult.Cancel;
            fm.Close();
        }

        private void SetSearchIndicatorTextBox(Point location)
        {
            // The bounds test is strict, so a click exactly on the strip's edge hides the box.
            // e.Location is relative to the control that raised MouseDown.
            if (location.X > search_box_chart.Left && location.X < search_box_chart.Right && location.Y > search_box_chart.Top && location.Y < search_box_chart.Bottom)
            {
                searchIndicatorTextBox.Visible = true;
            }
            else
            {
                searchIndicatorTextBox.Visible = false;
            }
        }

        private void OpenCustomIndictor(string id)
        {
            SetParamter(id, null);
        }
        /// <summary>
        /// Looks the entity up by id as a category code. On a hit, the given parameter string (if
        /// any) is applied and the editor is shown at once. On a miss, a request is sent and
        /// DataPacketReceived completes the job.
        /// </summary>
        private void SetParamter(string id, string paramters)
        {
            IndicatorEntity item = DataCore.CreateInstance().GetIndicatorEntityByCategoryCode(id, true);
            if (item != null)
            {
                if (paramters != null) item.Parameters = paramters;
                SetParamter(item);
            }
            else
            {
                _indicatorEntityDataPacket = new IndicatorEntityDataPacket(id);
                ConnectManager.CreateInstance().Request(_indicatorEntityDataPacket);
            }
        }
        private delegate void InsertIndicatorId(string id);
        private delegate void InsertIndicator();
        private void InsertSingeIndicator()
        {
            // Looks the entity up again by the requested category code now that the reply has
            // arrived. Parameters from a preset SystemIndicatorObj override the entity's own.
            IndicatorEntity indicatorEntity = DataCore.CreateInstance().GetIndicatorEntityByCategoryCode(_indicatorEntityDataPacket.CategoryCode, true);
            if (_systemIndicatorObj != null)
            {
                indicatorEntity.Parameters = _systemIndicatorObj.Paramters;
            }
            SetParamter(indicatorEntity);
        }
        private void SetParamter(IndicatorEntity indicatorEntity)
        {
            CurIndicatorEntity = indicatorEntity;
            // Disposing the previous editor also takes it out of pParam before the new one is
            // added.
            if (pParam.Controls.Count == 1)
            {
                pParam.Controls[0].Dispose();
            }
            if (indicatorEntity.ParameterList != null && indicatorEntity.ParameterList.Count > 0)
            {
                this.CurrentList = indicatorEntity.ParameterList;
                _frmDataParamUCNew = ParameterManagerNew.Intance.ModifySingleParameterForSpecial((uint)int.MaxValue, indicatorEntity, CurrentList, ParameterManagerNew.ParamIn.Tree,
                                                pParam.Size, -1, false);
                BaseForm form = pParam.FindForm() as BaseForm;
                if (form != null)
                {
                    // The host form is set to a 700 by 500 client size, DPI-scaled, before the
                    // width check below.
                    form.ClientSize = new Size(DPIHelper.Instance.GetDPIValue(700), DPIHelper.Instance.GetDPIValueFix(500));
                }
                // The editor needs 5 pixels beyond its own width. A 400-wide editor in a 263-wide
                // pParam gives min_width 405, so the outer host, the right container and its
                // caption strip each grow by 142.
                int min_width = _frmDataParamUCNew.Width + 5;
                if (pParam.Width < min_width)
                {
                    //当前的panel不足够大的话，将该窗口宽度调大
                    if (form != null)
                    {
                        form.Parent.Parent.Width = form.Width + min_width - pParam.Width;
                        panelContainer1.Width = panelContainer1.Width + min_width - pParam.Width;
                        panl_chart1.Width = panl_chart1.Width + min_width - pParam.Width;
                        form.Invalidate();
                    }
                }
                
                _frmDataParamUCNew.Location = new Point(2, 0);
                _frmDataParamUCNew.BackColor = SystemColors.Control;
                pParam.Controls.Add(_frmDataParamUCNew);
                _frmDataParamUCNew.Visible = true;
                _frmDataParamUCNew.BringToFront();
            }
            else
            {
                // An indicator without parameters leaves no editor, which sends btnOk_Click down
                // its simple save path.
                _frmDataParamUCNew = null;
            }
        }

    }
}

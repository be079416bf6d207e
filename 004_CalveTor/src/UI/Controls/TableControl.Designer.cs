using System.Collections.Generic;

namespace CalveTor.UI.Controls
{
    public partial class TableControl
    {
        public delegate void CellValueChange (int rowIndex, int colIndex, object Value);
        public delegate void ComboxItemSelectedHandler (BC.Item item, int colIndex);
        public delegate List<BC.Item> ComboxItemsInitializeHanlder (ComboxControlEx combox, int colIndex);
        public delegate void ControlVisibleChangedHandler (int rowIndex, int colIndex, object sender);
        public delegate void DeleteClickEventHanlder (UI.Module.Analysis.Table.GarmeRia row);
        public delegate void DoubleClickHandler (UI.Module.Analysis.Table.GarmeRia row);
        public delegate void EditClickEventHanlder (UI.Module.Analysis.Table.GarmeRia row);
        public delegate bool EditTextForBlockTreeColumnHandler ();
        public delegate void SelectedRowChangedHandler (UI.Module.Analysis.Table.GarmeRia row);
        public delegate void CellComboxItemsInitialize (int rowIndex, int colInder, ComboxControlEx combox, string value);

        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose( bool disposing )
        {
            if( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent ()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
        #endregion

        public event EditClickEventHanlder EditClickEvent;
        public event DeleteClickEventHanlder DeleteClickEvent;
        public event DoubleClickHandler DoubleClickEvent;
        public event SelectedRowChangedHandler SelectedRowChanged;
        public event ComboxItemsInitializeHanlder ComboxItemsInitialize;
        public event CellComboxItemsInitialize CellComboxItemsInitializeHandler;
        public event ComboxItemSelectedHandler ComboxItemSelected;
        public event ControlVisibleChangedHandler ControlVisibleChanged;
        public event CellValueChange CellValueChangeHandler;
        public event UI.Module.Analysis.Table.EMTableChart.CellSectedBeforeEventHandler CellSectedBeforeEventHandler;
        public event EditTextForBlockTreeColumnHandler EditTextForBlockTreeColumn;
    }
}

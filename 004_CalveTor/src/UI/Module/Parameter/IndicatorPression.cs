/*
 * Plain holder for one chosen indicator: its ids, category code, parameter string, captions,
 * column names and insert position, with public fields and no behaviour. ControlSystemIndicator
 * reads IndicatorId, CategoryCode and Paramters to reopen a preset indicator. It also creates an
 * empty one when a generated entity matches its current choice. Front starts as true.
 */
using CalveTor.Data.DataPacket;
using CalveTor.Data.Define;
using CalveTor.Data.Define.CustomIndicator.Entity;
using CalveTor.Global;
using CalveTor.ParameterForm;
using CalveTor.UI.Base;
using CalveTor.UI.CommonChart;
using CalveTor.UI.Controls;
using CalveTor.UI.Controls.BC;
using CalveTor.UI.Module.Analysis;
using CalveTor.UI.Module.Analysis.SearchControl;
using CalveTor.UI.Module.Analysis.Tree;
using CalveTor.UI.Module.Parameter;
using System;
using System.Runtime.InteropServices.ComTypes;
using System.Windows.Forms;
using CalveTor.Data.ConnectManager;
using CalveTor.Data.DataCore.Analysis;
using CalveTor.Data.DataCore.Analysis.Entity;

namespace CalveTor.UI.Module.Parameter
{
    public class IndicatorPression
    {
        public int CustomerIndicatorId;
        public string ColumnName;
        private string guid;


        /// <summary>
        /// 当前指标的Id
        /// </summary>
        public string IndicatorId;
        /// <summary>
        /// 当前指标的CategoryCode
        /// </summary>
        public string CategoryCode;

        /// <summary>
        /// Wraps the private guid field with no checks.
        /// </summary>
        public string Guid { get { return guid; } set { guid = value; } }
        public string Caption;

        public string Paramters;

        /// <summary>
        /// 前复权。如果为false后复权
        /// </summary>
        public bool Front = true;
        /// <summary>
        ///  插入的列表位置
        /// </summary>
        public int VisibleIndex;
        public double UnitValue;

        /// <summary>
        /// 如果当前指的是一个子指标（主要是财务用），则ParentColumnName绑定对象的列名
        /// </summary>
        public string ParentColumnName;

        public string ColumnCaption;

        public string RuleColumnName;

    }
}

/*
 * Result of an indicator search. It carries the request ID and the requested category codes
 * together with the resulting category node list, and each setter stores the given reference as it
 * is.
 */
using CalveTor.UI.Module.Analysis.Tree;
using System.Collections.Generic;

namespace CalveTor.Data.DataCore.Analysis.Entity
{
    public class SearchIndicatorResultEntity
    {
        private string _requestId;
        /// <summary>
        /// 请求的ID
        /// </summary>
        public string RequestId
        {
            get { return _requestId; }
            set { _requestId = value; }
        }

        private string _categoryCodes;
        /// <summary>
        /// 请求的大类
        /// </summary>
        public string CategoryCodes
        {
            get { return _categoryCodes; }
            set { _categoryCodes = value; }
        }

        private List<NodeData> _nodeList;
        /// <summary>
        /// 结果的大类树集合，有三层
        /// </summary>
        public List<NodeData> NodeList
        {
            get { return _nodeList; }
            // Stores the caller's list reference rather than a copy, so the receiver and the
            // sender share one list.
            set { _nodeList = value; }
        }

    }
}

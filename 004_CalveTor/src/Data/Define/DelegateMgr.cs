using System.Collections.Generic;
using CalveTor.Data.DataPacket;

namespace CalveTor.Data.Define
{
    /// <summary>
    /// 委托管理
    /// </summary>
    public class DelegateMgr
    {
        /// <summary>
        /// 数据加载完毕委托
        /// </summary>
        /// <param name="data"></param>
        public delegate void CommonDataReceiveHandler(object data);
        /// <summary>
        /// Same shape as CommonDataReceiveHandler, with an id string passed alongside the data. The
        /// other delegates follow below.
        /// </summary>
        public delegate void BlockHistoryReceiveHandler(object data, string id);

        /// <summary>
        /// 数据加载完毕委托
        /// </summary>
        public delegate void BlockTreeDataChangedHandler(string sysBlockTreeStr, string userBlockTreeStr, string categorys, List<CalveTor.UI.Module.Analysis.Tree.NodeData> portfolioBlockStream);

        /// <summary>
        /// 查询所有的查询商
        /// </summary>
        /// <returns></returns>
        public delegate object QueryAllBrokersHandler(int type);

        /// <summary>
        /// 上传完毕
        /// </summary>
        /// <returns></returns>
        public delegate string UploadFileHandler(string id, string filePath);
    }
}

/*
 * Wraps the list of Hashtable rows returned by the server in one settable property, with no
 * parsing or checks, so HashTable stays null until assigned.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Collections;
using CalveTor.Data.Define;
using System.Windows.Forms;
using CalveTor.UI.Module.Analysis.BlockSequenceBrowser;
using EmHost;


namespace CalveTor.Global
{
    /// <summary>
    /// 趋势浏览器从服务端下发的数据重构数据结构得类
    /// </summary>
    public class OldIndicatorEx
    {

        private List<System.Collections.Hashtable> hashTable;
        /// <summary>
        /// 服务器返回的数据
        /// </summary>
        public List<System.Collections.Hashtable> HashTable
        {
            get { return hashTable; }
            set { hashTable = value; }
        }

    }

}

/*
 * Request settings for a block category view: the top-level categories to include, the child
 * category to show and the browser type linked to it, held as plain properties with no checks.
 */
using System.Collections.Generic;
using CalveTor.Global;

namespace CalveTor.Data.DataCore.Analysis.Entity
{
    public class BlockCatRequestEntity
    {
        private List<string> _categoryList;
        /// <summary>
        /// 包含的大类
        /// </summary>
        public List<string> CategoryList
        {
            get { return _categoryList; }
            // Stores the caller's list reference, so later changes to that list show through this
            // property.
            set { _categoryList = value; }
        }

        private string _childCategoryCode;
        /// <summary>
        /// 显示的子类
        /// </summary>
        public string ChildCategoryCode
        {
            get { return _childCategoryCode; }
            set { _childCategoryCode = value; }
        }

        private BrowserType _browser;
        /// <summary>
        /// 联动浏览器
        /// </summary>
        public BrowserType Browser
        {
            get { return _browser; }
            set { _browser = value; }
        }
    }
}

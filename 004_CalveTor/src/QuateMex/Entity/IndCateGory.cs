/*
 * Carries one category entry, with its code, name, parent code, level and sort order, as
 * serializable properties. Each property reads and writes its backing field directly with no
 * checks, so nulls, duplicate codes or any level are stored as given. Links between categories
 * exist only as matching strings in CategoryCode and PCategoryCode; nothing here builds or
 * verifies the tree.
 */
namespace QuateMex.Entity
{
    using System;

    /// <summary>
    /// Serializable lets field-based formatters such as BinaryFormatter persist the private fields,
    /// so renaming them breaks data saved earlier.
    /// </summary>
    [Serializable]
    public class IndCateGory
    {
        /// <summary>
        /// The ID and update fields are doubles, so whole numbers above 2^53 cannot be held
        /// exactly.
        /// </summary>
        private double _ID;
        private string _CategoryCode;
        private string _CategoryName;
        private string _PCategoryCode;
        private string _SecuCategory;
        private string _CateGoryDesc;
        private int _CateGoryLevel;
        private int _OrderNum;
        private double _UpdatePerson;
        private double _UpdateID;
        private int _IsusAble;
        public double ID
        {
            get
            {
                return this._ID;
            }
            set
            {
                this._ID = value;
            }
        }
        /// <summary>
        /// 类别编码
        /// </summary>
        public string CategoryCode
        {
            get
            {
                return this._CategoryCode;
            }
            set
            {
                this._CategoryCode = value;
            }
        }

        /// <summary>
        /// 类别名称
        /// </summary>
        public string CategoryName
        {
            get
            {
                return this._CategoryName;
            }
            set
            {
                this._CategoryName = value;
            }
        }

        /// <summary>
        /// 父类别代码
        /// </summary>
        public string PCategoryCode
        {
            get
            {
                return this._PCategoryCode;
            }
            set
            {
                this._PCategoryCode = value;
            }
        }

        /// <summary>
        /// 证券分类类型
        /// </summary>
        public string SecuCategory
        {
            get
            {
                return this._SecuCategory;
            }
            set
            {
                this._SecuCategory = value;
            }
        }

        /// <summary>
        /// 类别描述    
        /// </summary>
        public string CateGoryDesc
        {
            get
            {
                return this._CateGoryDesc;
            }
            set
            {
                this._CateGoryDesc = value;
            }
        }

        /// <summary>
        /// 类别级别
        /// </summary>
        public int CateGoryLevel
        {
            get
            {
                return this._CateGoryLevel;
            }
            // No range is enforced on the level, so zero or negative values are accepted.
            set
            {
                this._CateGoryLevel = value;
            }
        }

        /// <summary>
        /// 菜单排序
        /// </summary>
        public int OrderNum
        {
            get
            {
                return this._OrderNum;
            }
            // The sort value is stored as given; ties between equal values are not resolved here.
            set
            {
                this._OrderNum = value;
            }
        }

        public double UpdatePerson
        {
            get
            {
                return this._UpdatePerson;
            }
            set
            {
                this._UpdatePerson = value;
            }
        }

        public double UpdateID
        {
            get
            {
                return this._UpdateID;
            }
            set
            {
                this._UpdateID = value;
            }
        }

        /// <summary>
        /// IsusAble is a plain int with no accepted range, so any value passes through unchanged.
        /// </summary>
        public int IsusAble
        {
            get { return _IsusAble; }
            set { _IsusAble = value; }
        }
    }
}

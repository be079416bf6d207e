using CalveTor.Data.DataCore.Parameter.Util;
using System;
using System.Collections.Generic;
using System.Data;

namespace CalveTor.Unit
{
    /// <summary>
    /// The unit choices of the unit parameter ("261"), read from the terminal's unit table
    /// (UnitDetails.xml: UNITTYPECODE, UNITTYPENAME, UNITRELATIONCODE, UNITRELATIONDESC,
    /// UNITCOEFFICIENT). A parameter value reads "code:unit[:chosen unit]", e.g. "101:元:万元".
    /// </summary>
    public class UnitDataHandle
    {
        private static List<UnitItem> _unitItems;

        /// <summary>
        /// One item per unit type, with its units and their divisors.
        /// </summary>
        public static List<UnitItem> UnitItems
        {
            get
            {
                if (_unitItems == null || _unitItems.Count == 0)
                    _unitItems = LoadUnitItems();
                return _unitItems;
            }
        }

        private static List<UnitItem> LoadUnitItems()
        {
            List<UnitItem> items = new List<UnitItem>();
            DataTable table = new ParameterTypeHelper().GetUnitDetails();
            if (table == null || !table.Columns.Contains("UNITTYPECODE"))
                return items;
            Dictionary<string, UnitItem> byCode = new Dictionary<string, UnitItem>();
            foreach (DataRow row in table.Rows)
            {
                string code = row["UNITTYPECODE"].ToString();
                string name = table.Columns.Contains("UNITRELATIONDESC") ? row["UNITRELATIONDESC"].ToString() : string.Empty;
                string coefficient = table.Columns.Contains("UNITCOEFFICIENT") ? row["UNITCOEFFICIENT"].ToString() : "1";
                UnitItem item;
                if (!byCode.TryGetValue(code, out item))
                {
                    string text = table.Columns.Contains("UNITTYPENAME") ? row["UNITTYPENAME"].ToString() : name;
                    item = new UnitItem(code, text, new List<UnitNameValue>());
                    byCode[code] = item;
                    items.Add(item);
                }
                item.Units.Add(new UnitNameValue(name, coefficient));
            }
            return items;
        }

        /// <summary>
        /// Drops the units read, so they are read again on next use.
        /// </summary>
        public static void Dispose()
        {
            _unitItems = null;
        }

        /// <summary>
        /// The unit item of the value's code; null when the code is unknown.
        /// </summary>
        public static UnitItem GetUnitItem(string value)
        {
            if (string.IsNullOrEmpty(value))
                return null;
            string code = value.Split(':')[0];
            return UnitItems.Find(t => t.Code == code);
        }

        /// <summary>
        /// The unit the value chose (its third part, else its second); null when unknown.
        /// </summary>
        public static UnitNameValue GetUnit(string value)
        {
            UnitItem item = GetUnitItem(value);
            if (item == null)
                return null;
            string[] parts = value.Split(':');
            string name = parts.Length > 2 ? parts[2] : (parts.Length > 1 ? parts[1] : string.Empty);
            return item.Units.Find(t => t.Name == name);
        }
    }
}

/*
 * Serializable grouping settings: whether the grouping is custom, its start, end and step kept as
 * strings, and its item list. Binary serialization also needs Item to be serializable.
 */
using System;
using System.Collections.Generic;

namespace CalveTor.Data.DataCore.Analysis.Entity
{
    [Serializable]
    public class GroupCategoryInfo
    {
        public bool IsCustomer { get; set; }
        public string Start { get; set; }
        public string End { get; set; }
        public string Step { get; set; }
        public List<CalveTor.UI.Controls.BC.Item> ItemList { get; set; }
    }
}

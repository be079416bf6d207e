/*
 * Two item classes for drop-down lists. Each holds a display name, a value string and a value-type
 * string. DropDownItem can also carry any object, and UnitDropDownItem carries a UnitCodeItem.
 * Both override ToString to return Name, so a list that shows items through ToString displays the
 * name while the other data stays with the item.
 */
using System;

namespace CalveTor.Entity
{
    /// <summary>
    /// 为dropdown准备的项
    /// </summary>
    public class DropDownItem
    {
        private string name;

        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        private string value;

        public string Value
        {
            get { return value; }
            set { this.value = value; }
        }
        private string valueType;

        public string ValueType
        {
            get { return valueType; }
            set { valueType = value; }
        }
        /// <summary>
        /// The item stores this object as given and never reads it.
        /// </summary>
        private object bindObject;

        public object BindObject
        {
            get { return bindObject; }
            set { bindObject = value; }
        }

        /// <summary>
        /// Returns null when Name was never set.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// 为dropdown准备的带有单位的项
    /// </summary>
    public class UnitDropDownItem
    {
        private string name;

        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        private string value;

        public string Value
        {
            get { return value; }
            set { this.value = value; }
        }
        private string valueType;

        public string ValueType
        {
            get { return valueType; }
            set { valueType = value; }
        }
        /// <summary>
        /// The unit the item belongs to. It stays null until assigned.
        /// </summary>
        private UnitCodeItem unitCodeItemProperty;

        /// <summary>
        /// 所属单位的对象
        /// </summary>
        public UnitCodeItem UnitCodeItemProperty
        {
            get { return unitCodeItemProperty; }
            set { unitCodeItemProperty = value; }
        }

        /// <summary>
        /// Same behaviour as DropDownItem.ToString: only the name is shown, not the unit.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}

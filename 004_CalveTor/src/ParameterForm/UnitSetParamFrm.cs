/*
 * Builds the unit choices for one unit group. The code before the first colon of the default picks
 * the group in UnitDataHandle.UnitItems, and every choice keeps that code and name in front of its
 * own unit.
 */
using System.Collections.Generic;
using CalveTor.Data.Define.CustomIndicator.Entity;
using CalveTor.Entity;
using CalveTor.Unit;

namespace CalveTor.ParameterForm
{
    /// <summary>
    /// Unit picker (元, 万元, 亿元...). The parameter's default has the form "code:name[:chosen]";
    /// the choices are the units of that code's group, each stored as "code:name:unit".
    /// </summary>
    public class UnitSetParamFrm : DropDownParamFrm
    {
        private const string DefaultUnit = "101:元";

        public override void InitializeData(ParamterObject _objParam)
        {
            DataType = _objParam ?? new ParamterObject();
            string value = DataType.DefaultValue == null ? "" : DataType.DefaultValue.ToString();
            // No colon, or a leading colon, falls back to the default unit.
            if (value.IndexOf(':') <= 0)
                value = DefaultUnit;
            // Example: "101:元" splits into two parts, so the default becomes "101:元:元", naming the
            // unit as both the name and the choice.
            string[] parts = value.Split(new[] { ':' }, System.StringSplitOptions.RemoveEmptyEntries);
            string code = parts[0];
            string name = parts.Length > 1 ? parts[1] : "";
            if (parts.Length == 2)
                value += ":" + name;
            DataType.DefaultValue = value;
            List<DropDownItem> list = new List<DropDownItem>();
            foreach (UnitItem unitItem in UnitDataHandle.UnitItems)
            {
                if (unitItem.Code != code)
                    continue;
                foreach (UnitNameValue unit in unitItem.Units)
                {
                    DropDownItem item = new DropDownItem();
                    item.Name = unit.Name;
                    item.Value = code + ":" + name + ":" + unit.Name;
                    list.Add(item);
                }
                // Only the first group with a matching code is used; no match leaves the list
                // empty.
                break;
            }
            InitializeData(DataType, list);
        }
    }
}

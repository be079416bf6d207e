/*
 * Unit data. UnitItem groups a code and a display text with a list of UnitNameValue entries.
 * UnitNameValue.GetValue turns a string such as "10W" into a number. It splits off the leading
 * digits and dots, parses them, and then multiplies by 10,000 for each W and 100,000,000 for each
 * Y in the rest of the string.
 */
using System;
using System.Collections.Generic;

namespace CalveTor.Unit
{
    public class UnitItem
    {
        private string code;

        public string Code
        {
            get { return code; }
            set { code = value; }
        }

        private string text;

        public string Text
        {
            get { return text; }
            set { text = value; }
        }

        private List<UnitNameValue> units;

        public List<UnitNameValue> Units
        {
            get { return units; }
            set { units = value; }
        }

        public UnitItem(string code, string text, List<UnitNameValue> units)
        {
            this.code = code;
            this.text = text;
            this.units = units;
        }

        /// <summary>
        /// Falls back to the default type name when text is null.
        /// </summary>
        public override string ToString()
        {
            if (text != null)
            {
                return text.ToString();
            }
            return base.ToString();
        }
    }

    public class UnitNameValue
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

        public UnitNameValue(string name, string value)
        {
            this.name = name;
            this.value = value;
        }

        public double GetValue()
        {
            if (value != null && value.Length > 0)
            {
                string numStr = "0123456789.";
                int unitInx = -1;
                int inx = 0;

                // The scan stops at the first character that is not a digit or a dot. A minus sign
                // counts as the start of the unit, so "-5" leaves an empty number part and yields
                // 0.
                foreach (char c in value)
                {
                    if (numStr.IndexOf(c) == -1)
                    {
                        unitInx = inx;
                        break;
                    }
                    inx++;
                }

                string numText = value;
                if (unitInx != -1) //截取单位前面的数值
                {
                    numText = value.Substring(0, unitInx);
                }

                string unitText = string.Empty;
                if (unitInx != -1 && unitInx < value.Length)
                {
                    unitText = value.Substring(unitInx);
                }

                double dblValue = 1;
                // TryParse sets dblValue to 0 when parsing fails, so the starting 1 never
                // survives. "W" alone gives 0 × 10000 = 0, and "1.2.3" gives 0.
                double.TryParse(numText, out dblValue);
                if (unitText != null && unitText.Length > 0)
                {
                    // Each W or Y multiplies again, and any other letter, lower case included, is
                    // ignored. "2WY" gives 2 × 10000 × 100000000 = 2,000,000,000,000, and "3w"
                    // gives 3.
                    foreach (char c in unitText)
                    {
                        switch (c)
                        {
                            case 'W':
                                dblValue *= 10000;
                                break;
                            case 'Y':
                                dblValue *= 100000000;
                                break;
                        }
                    }
                }

                return dblValue;
            }
            // Null or empty values give 0.
            return 0;
        }
    }
}

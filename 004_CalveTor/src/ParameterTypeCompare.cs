/*
 * Sorts ParameterType objects by TYPENAME via string CompareTo; a null argument or a null TYPENAME
 * on x throws.
 */
using System;
using System.Collections.Generic;
using CalveTor.Entity2;

namespace CalveTor
{
    public class ParameterTypeCompare : IComparer<ParameterType>
    {
        public int Compare(ParameterType x, ParameterType y)
        {
            return x.TYPENAME.CompareTo(y.TYPENAME);
        }
    }
}

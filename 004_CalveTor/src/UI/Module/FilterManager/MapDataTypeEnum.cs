/*
 * Names three value kinds a filter map may hold: string, date and double.
 */
using System;

namespace CalveTor.UI.Module.FilterManager
{
    public enum MapDataTypeEnum
    {
        String,
        DateTime,
        Double
    }
}

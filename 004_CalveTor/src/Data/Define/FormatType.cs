/*
 * Serializable holder of four string settings describing one display format, with no behaviour of
 * its own.
 */
using System;

namespace CalveTor.Data.Define
{
    [Serializable]
    public class FormatType
    {
        public string Description { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }
        public string Value { get; set; }

        public FormatType()
        {
        }
    }
}

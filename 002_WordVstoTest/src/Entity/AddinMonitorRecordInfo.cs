/*
 * Describes one usage event sent as JSON over the pipe. ParamKeys and ParamValues are parallel
 * lists matched by index, and both start empty.
 */
using System.Collections.Generic;

namespace WordVstoTest.Entity
{
    public class AddinMonitorRecordInfo
    {
        public AddinMonitorRecordInfo()
        {
            ParamKeys = new List<string>();
            ParamValues = new List<string>();
        }

        public string EventKey { get; set; }

        public List<string> ParamKeys { get; set; }

        public List<string> ParamValues { get; set; }
    }
}

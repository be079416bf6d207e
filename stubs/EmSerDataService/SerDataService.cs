// Stand-in for the terminal's EmSerDataService library: the list of data servers the terminal
// connects to and the block-member result the quote service answers with. The servers are named
// by the setting EmDataServers ("host:port;host:port"), this machine by default.
using System;
using System.Collections.Generic;

namespace EmSerDataService
{
    public class TcpServerEntity
    {
        public string Host { get; set; }
        public int Port { get; set; }
    }

    public static class ServiceAddressManager
    {
        public static List<TcpServerEntity> ServerList
        {
            get
            {
                string setting = Environment.GetEnvironmentVariable("EmDataServers");
                if (string.IsNullOrEmpty(setting)) setting = "localhost:0";
                var list = new List<TcpServerEntity>();
                foreach (string item in setting.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    string[] parts = item.Split(':');
                    int port;
                    list.Add(new TcpServerEntity { Host = parts[0], Port = parts.Length > 1 && int.TryParse(parts[1], out port) ? port : 0 });
                }
                return list;
            }
        }
    }

    /// <summary>A member of a block.</summary>
    public class BlockElementInfo
    {
        public string SecurityCode { get; set; }
        public string SecurityChineseName { get; set; }
        public int PublishCode { get; set; }
        public int CategoryType { get; set; }
    }

    /// <summary>The members of blocks, by block code (a Dictionary of string to List of BlockElementInfo).</summary>
    public class QuotoBlockElemenetResultData
    {
        public object DicBlockElementsMarshal { get; set; }
    }
}

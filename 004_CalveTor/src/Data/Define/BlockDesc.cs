/*
 * Describes the shape of a JSON response read by Newtonsoft.Json: a status flag, a reason text,
 * and a list of entries that each pair an EXPLAIN text with a PUBLISHCODE.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
namespace CalveTor.Data.Define
{
    public class BlockDesc
    {
        [JsonProperty("Status")]
        public bool Status { get; set; }
        [JsonProperty("Reason")]
        public string Reason { get; set; }
        [JsonProperty("Data")]
        public List<BlockDataDesc> Data { get; set; }
    }

    public class BlockDataDesc
    {
        [JsonProperty("EXPLAIN")]
        public string Explain { get; set; }
        [JsonProperty("PUBLISHCODE")]
        public string PublishCode { get; set; }
    }
}

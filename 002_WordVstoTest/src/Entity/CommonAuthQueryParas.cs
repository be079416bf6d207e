/*
 * Request body serialized to JSON for the permission query sent after login; PType is always sent
 * as "1".
 */
namespace WordVstoTest.Entity
{
    public class CommonAuthQueryParas
    {
        public string UID { get; set; }

        public string CToken { get; set; }

        public string UToken { get; set; }

        public string PType { get; set; }
    }
}

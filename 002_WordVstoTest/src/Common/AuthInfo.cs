/*
 * Holds the permission-service reply that UserManager deserializes after login. Only
 * Data.ReportEditorEnabled is read from it, and a null Data leaves the current setting unchanged.
 */
namespace WordVstoTest.Common
{
    public class AuthInfo
    {
        public string Msg { get; set; }

        public string Code { get; set; }

        public Data Data { get; set; }
    }


    public class Data
    {
        public string UID { get; set; }

        public string PType { get; set; }

        public string PCodes { get; set; }

        public bool IsShield { get; set; }

        public bool ExcelBrokerEnabled { get; set; }

        public bool ReportEditorEnabled { get; set; }

        public string Intermediary { get; set; }

    }
}

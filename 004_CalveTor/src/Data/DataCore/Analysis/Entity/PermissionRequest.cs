/*
 * Request holding code text and authority type, both as strings.
 */
namespace CalveTor.Data.DataCore.Analysis.Entity
{
    public class PermissionRequest
    {
        public string emCodes { get; set; }
        public string authorityType { get; set; }
    }
}

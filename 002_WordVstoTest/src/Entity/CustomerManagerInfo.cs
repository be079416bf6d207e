/*
 * Nested contact record carried as custminfo in the login info JSON.
 */
namespace WordVstoTest.Entity
{
    public class CustomerManagerInfo
    {
        public string mamangername;
        public string managerphone;
        public string manageremail;
    }
}

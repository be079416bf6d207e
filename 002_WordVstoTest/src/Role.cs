/*
 * Lists the two roles, giving Analysis the explicit value 0 and Check the value 1.
 */
namespace WordVstoTest
{
    public enum Role
    {
        Analysis = 0,
        Check = 1
    }
}

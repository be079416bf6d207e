/*
 * Outer login reply whose EmloginInfo string holds a second, nested JSON document.
 */
namespace WordVstoTest.Entity
{
    public class EmLoginRoot
    {
        public string EmloginInfo { get; set; }
        public bool IsDuringForceAuth { get; set; }
    }
}

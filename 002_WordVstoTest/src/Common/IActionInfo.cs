/*
 * Declares an internal contract exposing a settable completion flag for actions.
 */
namespace WordVstoTest.Common
{
    interface IActionInfo
    {
        bool IsCompleted { get; set; }
    }
}

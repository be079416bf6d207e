/*
 * Contract for switching to a view by string key and reporting the current key.
 */
namespace WordVstoTest.ViewModels
{
    public interface IPageChange
    {
        void ChangeToView(string stringKey);
        string CurrentKey { get; }
    }
}

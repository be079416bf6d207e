/*
 * Declares an interface whose only member is a read-only boolean focus flag.
 */
namespace CalveTor.ParameterForm
{
    public interface FocusState
    {
        bool FocusState { get; }
    }
}

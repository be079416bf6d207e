/*
 * Lists auditing states; Unauditing, UnRead and None equal NoRead (0), while Unread is a separate
 * value, 3.
 */
namespace WordVstoTest.Entity
{
    public enum AuditingState
    {
        NoRead,
        Read,
        Warn,
        Unauditing = NoRead,
        UnRead = NoRead,
        None = NoRead,
        Unread = 3,
        unknown = 4
    }
}

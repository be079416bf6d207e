/*
 * Lists data source kinds; Clip is an alias with the same value as ClipBoard.
 */
namespace WordVstoTest.Entity
{
    public enum SourceType
    {
        ClipBoard,
        Excel,
        Image,
        Pdf,
        Custom,
        Clip = ClipBoard
    }
}

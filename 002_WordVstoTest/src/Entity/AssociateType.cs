/*
 * Lists association kinds; Image and Other are aliases sharing the values of Img and Txt.
 */
namespace WordVstoTest.Entity
{
    public enum AssociateType
    {
        Img,
        Table,
        File,
        Txt,
        Image = Img,
        Other = Txt
    }
}

namespace WordVstoTest.Entity
{
    public enum AssociateState
    {
        /// <summary>
        /// First member, so a default AssociateState value is WORN, not SUCCESS.
        /// </summary>
        WORN,
        ///<summary> 成功 </summary>
        SUCCESS
    }
}

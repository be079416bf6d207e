/*
 * Classifies portfolio tree nodes by type and by ownership or sharing status.
 */
namespace CalveTor.UI.Module.Analysis.Tree
{
    public enum PortfolioNodeType
    {
        Default,
        Portfolios,
        Account
    }

    public enum PortfolioNodeStatus
    {
        None,
        MyManage,
        MyFollow,
        AllShare,
        /// <summary>
        /// Combined statuses are distinct values, not bit flags.
        /// </summary>
        MyManageAndAllShare,
        MyFollowAndAllShare
    }
}

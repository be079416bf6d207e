using System.Collections.Generic;

namespace CalveTor.Global
{
    /// <summary>
    /// Values shared by every page instance in the process, such as the jobs run only once.
    /// </summary>
    public static class BaseGlobalVariable
    {
        /// <summary>
        /// Keys of the one-time jobs already started.
        /// </summary>
        public static Dictionary<string, string> OnceJudgeDic = new Dictionary<string, string>();
    }
}

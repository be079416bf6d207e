// Stand-in for the terminal's EmAppBase sign-in (Authentication, AuthenticationV2): a plain user
// named by the setting EmUserID is signed in. It holds no paid entitlement: every entitlement
// question is answered "not granted".
using System;
using System.Collections.Generic;
using System.IO;

namespace EmAppBase
{
    public static class Authentication
    {
        public static string UserID { get { return AppSettings.Setting("EmUserID", "localuser"); } }

        /// <summary>The sign-in token; a plain user signed in on this machine has none from a server.</summary>
        public static string UToken { get { return string.Empty; } }

        /// <summary>An id of this machine and user.</summary>
        public static string UniqueID { get { return (Environment.MachineName + "_" + UserID).ToLowerInvariant(); } }

        /// <summary>The user's own folder, under the terminal folder.</summary>
        public static string UserInfoDir { get { return AppSettings.Folder(Path.Combine("users", UserID)); } }

        /// <summary>A user whose data was never synchronised on this machine.</summary>
        public static bool IsNewUserForDataSynchro
        {
            get { return !File.Exists(Path.Combine(UserInfoDir, "synchro.flag")); }
        }
    }

    public static class BaseConstEnum
    {
        public enum ZzAuthResponseType { containExpired }
    }

    public static class AuthenticationV2
    {
        /// <summary>
        /// The entitlement of the user to each code of a paid data set. The stand-in user holds
        /// none, so each code is answered false.
        /// </summary>
        public static Dictionary<string, bool> ZzBySecucodesAuthority(List<string> secuCodes, BaseConstEnum.ZzAuthResponseType type)
        {
            var result = new Dictionary<string, bool>();
            foreach (string code in secuCodes) result[code] = false;
            return result;
        }

        /// <summary>Whether the user holds the named paid right: the stand-in user holds none.</summary>
        public static bool HasAuthority(string authorityName)
        {
            return false;
        }
    }
}

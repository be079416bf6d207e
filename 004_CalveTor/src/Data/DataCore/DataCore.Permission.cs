using CalveTor.Data.DataCore.Analysis;
using CalveTor.Data.DataCore.Analysis.Entity;
using CalveTor.Data.Define;
using CalveTor.Global;
using System;
using System.Collections.Generic;
using System.IO;

namespace CalveTor.Data.DataCore
{
    /// <summary>
    /// Permissions: each answer comes from the signed-in account. Paid rights (export, fund data,
    /// the bond valuation sources, authority indicators) are asked of the account through
    /// AuthenticationV2.HasAuthority and are refused when it holds none.
    /// </summary>
    public partial class DataCore
    {
        // Permission of each security for each authority type, as answered for the account.
        private readonly Dictionary<string, CodePermisson> _codePermissionDict = new Dictionary<string, CodePermisson>();
        private List<string> _sensitiveWords;

        /// <summary>
        /// Data may be requested while an account is signed in.
        /// </summary>
        public bool IsHasFlow(object parentControl)
        {
            return !string.IsNullOrEmpty(EmAppBase.Authentication.UserID);
        }

        /// <summary>
        /// Export is a paid right of the account.
        /// </summary>
        public bool IsExport(BrowserType browserType)
        {
            return EmAppBase.AuthenticationV2.HasAuthority("Export");
        }

        /// <summary>
        /// An indicator whose definition carries an authority type needs the fund data right; the
        /// others need none.
        /// </summary>
        public bool IsHasFundPermission(string indicatorCode)
        {
            IndicatorEntity entity = IndicatorDataCore.GetIndicatorEntityByCategoryCode(indicatorCode, false);
            if (entity == null || !entity.AuthorityType.HasValue || entity.AuthorityType.Value <= 0)
                return true;
            return EmAppBase.AuthenticationV2.HasAuthority("Fund");
        }

        public bool IsHasZhongZhengQX()
        {
            return EmAppBase.AuthenticationV2.HasAuthority("ZhongZheng");
        }

        /// <summary>
        /// The authority the account holds for the browser type's authority indicators; empty when
        /// it holds none.
        /// </summary>
        public string GetPermission(BrowserType browserType)
        {
            string name = "Authority:" + browserType;
            return EmAppBase.AuthenticationV2.HasAuthority(name) ? name : string.Empty;
        }

        /// <summary>
        /// Records, for each security, whether the account holds the authority type.
        /// </summary>
        public void RequestCodePermisson(string codes, string authorityType)
        {
            if (string.IsNullOrEmpty(codes))
                return;
            int type;
            int.TryParse(authorityType, out type);
            bool has = EmAppBase.AuthenticationV2.HasAuthority("Authority:" + authorityType);
            lock (_codePermissionDict)
            {
                foreach (string code in codes.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    CodePermisson permission = new CodePermisson();
                    permission.Secucode = code;
                    permission.AuthorityType = type;
                    permission.Auth = has ? 1 : 0;
                    permission.StartDate = DateTime.MinValue;
                    permission.EndDate = DateTime.MaxValue;
                    _codePermissionDict[code + "|" + type] = permission;
                }
            }
        }

        /// <summary>
        /// True when the security's values must not be shown: a permission was asked for it and
        /// the account does not hold it.
        /// </summary>
        public bool IsFibbenShowData(BrowserType browserType, StockEntity stockEntity)
        {
            if (stockEntity == null)
                return false;
            lock (_codePermissionDict)
            {
                foreach (CodePermisson permission in _codePermissionDict.Values)
                {
                    if (permission.Secucode == stockEntity.StockCode && !permission.IsHasAuth)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True when the indicator is an authority indicator and the account does not hold its
        /// authority for the security.
        /// </summary>
        public bool IsForbidIndicatorAndCode(int indicatorId, string code)
        {
            IndicatorEntity indicator = GetIndicatorEntityByCustomerId(indicatorId, false);
            if (indicator == null || !indicator.AuthorityType.HasValue || indicator.AuthorityType.Value <= 0)
                return false;
            CodePermisson permission;
            lock (_codePermissionDict)
                if (_codePermissionDict.TryGetValue(code + "|" + indicator.AuthorityType.Value, out permission))
                    return !permission.IsHasAuth;
            return !EmAppBase.AuthenticationV2.HasAuthority("Authority:" + indicator.AuthorityType.Value);
        }

        /// <summary>
        /// True when the text holds a word of the terminal's list of words not allowed in names
        /// (SensitiveWords.txt in the configuration folder, one word a line).
        /// </summary>
        public bool IsCheckSensitiveStr(string text)
        {
            if (string.IsNullOrEmpty(text))
                return false;
            if (_sensitiveWords == null)
            {
                List<string> words = new List<string>();
                try
                {
                    string path = Path.Combine(EmAppBase.ServiceHelper.GetService<EmAppBase.IApp>().ConfigDir, "SensitiveWords.txt");
                    if (File.Exists(path))
                        foreach (string line in File.ReadAllLines(path))
                            if (!string.IsNullOrEmpty(line.Trim()))
                                words.Add(line.Trim());
                }
                catch (Exception ex)
                {
                    LogUtility.LogTableMessage("数据中心：读取敏感词失败 " + ex.Message);
                }
                _sensitiveWords = words;
            }
            foreach (string word in _sensitiveWords)
                if (text.IndexOf(word, StringComparison.OrdinalIgnoreCase) >= 0)
                    return true;
            return false;
        }
    }
}

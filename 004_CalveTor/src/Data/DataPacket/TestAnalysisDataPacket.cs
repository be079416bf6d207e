/*
 * Two packets for back-test templates. TestAnalysisDataPacket sends a fixed GetFilterCommand
 * request carrying the current user id, and passes any reply to the base decoder.
 * TestAnalysisUpdateDataPacket copies an id-to-url dictionary at construction and encodes each url
 * byte by byte as percent-hex. It then sends the entries joined by '◇' in a
 * Group_UpdateBackTestTemplateUrl command. Its decoder treats a reply as success when it is null,
 * empty or starts with '1|'.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CalveTor.Data.Define;
using CalveTor.Global;

namespace CalveTor.Data.DataPacket
{
    public class TestAnalysisDataPacket : DataPacketBase
    {
        public TestAnalysisDataPacket()
            : base()
        {
            this.RequestId = RequestType.TestAnysis;
        }

        public override string Coding()
        {
            var sb = new StringBuilder();
            // The three lines are the Rpt header, the command name and the user id; Trim drops the
            // final newline.
            sb.AppendLine("$-" + CommonEnumerators.GetIndicatorRequestTypeCmd(CommonEnumerators.IndicatorRequestType.Rpt));
            sb.AppendLine("$name=" + "GetFilterCommand");
            sb.AppendLine("$UID=" + EmAppBase.Authentication.UserID);
            return sb.ToString().Trim();
        }

        public override bool Decoding(byte[] bytes)
        {
            // Exceptions from the base decoder are logged and turned into a false result.
            try
            {
                if (bytes == null)
                {
                    LogUtility.LogTableMessage("数据中心关键点|模板命令数据返回，无数据, bytes=null");
                    return true;
                }
                //解析字符串，返回DataTable
                BaseDecoding(bytes, new Dictionary<int, List<string>>());
                return true;
            }
            catch (Exception ex)
            {
                LogUtility.LogMessage("获取模板命令数据解包失败," + ex.Message + ex.StackTrace);
                return false;
            }
        }
    }

    public class TestAnalysisUpdateDataPacket : DataPacketBase
    {
        /// <summary>
        /// Stays null when the constructor receives null.
        /// </summary>
        private Dictionary<string, string> idUrlDict = null;
        public TestAnalysisUpdateDataPacket(Dictionary<string, string> dict)
            : base()
        {
            // Entries are copied into a new dictionary, so later changes to the caller's
            // dictionary do not reach the packet.
            if (dict != null)
            {
                if (idUrlDict == null) idUrlDict = new Dictionary<string, string>();
                foreach (var key in dict.Keys)
                {
                    idUrlDict[key] = dict[key];
                }
            }
            this.RequestId = RequestType.TestAnysisUpdate;
        }

        public override string Coding()
        {
            // command=Group_UpdateBackTestTemplateUrl&combinStyle=5&userAccount=aaa&strategyIdsData=60|aaa◇66|bbb
            var sb = new StringBuilder();
            // The header and command name are inlined with CRLF; the remaining parameters share
            // one line, separated by commas.
            sb.Append("$-gop\r\n$name=Group_UpdateBackTestTemplateUrl\r\n$combinStyle=5,");
            sb.Append("userAccount=" + EmAppBase.Authentication.UserID + ",");
            string strategyIdsData = "";
            foreach (var key in idUrlDict.Keys)
            {
                // A separator goes before every entry except the first; e.g. {60: "a", 66: "b"}
                // becomes '60|%61◇66|%62'.
                if (!string.IsNullOrEmpty(strategyIdsData)) strategyIdsData += "◇";
                strategyIdsData += key + "|" + StringToHex(idUrlDict[key], Encoding.UTF8);
            }
            sb.Append("strategyIdsData=" + strategyIdsData);
            return sb.ToString().Trim();
        }

        //字符串转16进制字符串
        private string StringToHex(string url, Encoding code)
        {
            // The url is turned into UTF-8 bytes, and each byte is written as '%' plus
            // Convert.ToString's base-16 digits; e.g. 'a' (0x61) gives '%61'.
            byte[] buffer = code.GetBytes(url);
            string outString = string.Empty;
            for (int i = 0; i < buffer.Length; i++)
            {
                outString += "%" + Convert.ToString(buffer[i], 16);
            }   
            return outString;
        }

        public override bool Decoding(byte[] bytes)
        {
            try
            {
                if (bytes == null)
                {
                    LogUtility.LogTableMessage("数据中心关键点|更新回策组合对应的模板 数据返回，无数据, bytes=null");
                    return true;
                }
                // Apart from a null or empty reply, only text starting with '1|' counts as
                // accepted; any other text is logged and returns false, as does an exception.
                string content = Encoding.UTF8.GetString(bytes);
                if (string.IsNullOrEmpty(content)) return true;
                if (content.StartsWith("1|")) return true;
                LogUtility.LogTableMessage("数据中心关键点|更新回策组合对应的模板 数据返回，data=" + content);
            }
            catch (Exception ex)
            {
                LogUtility.LogMessage("更新回策组合对应的模板 解包失败," + ex.Message + ex.StackTrace);
            }
            return false;
        }

        /// <summary>
        /// Drops the dictionary and the table dictionary, logging any exception.
        /// </summary>
        private void Dispose()
        {
            try
            {
                idUrlDict = null;
                TableDict = null;
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }
    }
}

// Stand-in for the terminal's EmHost native lookups (CppDllimport): securities and blocks by
// code, and the condition-stock blocks. The terminal's native tables are not here: securities
// and blocks come from the ISecurityDirectory set in CppDllimport.Directory (by default the data
// service stand-in), condition-stock blocks from the user's folder.
using System.Collections.Generic;
using System.Linq;

namespace EmHost
{
    /// <summary>A security as the terminal's keyword table holds it.</summary>
    public struct KwItemCpy
    {
        public int id;
        public int type;
        public string code;
        public string name;
    }

    /// <summary>A block as the terminal's block table holds it.</summary>
    public struct BkDataCpy
    {
        public string code;
        public string name;
        public string bkinnercode;
    }

    public interface ISecurityDirectory
    {
        /// <summary>The securities of the codes known, in the order asked.</summary>
        KwItemCpy[] GetKwItems(List<string> codes);
        /// <summary>The block published under the code; code empty when there is none.</summary>
        BkDataCpy GetBlock(string publishCode);
    }

    /// <summary>Securities and blocks as the data service stand-in's data set holds them.</summary>
    public class DataServiceDirectory : ISecurityDirectory
    {
        public KwItemCpy[] GetKwItems(List<string> codes)
        {
            return DorsaTec.DataService.DataServer.Default.FindSecurities(codes)
                .Select(s => new KwItemCpy { id = s.PublishCode, type = s.Category, code = s.Code, name = s.Name }).ToArray();
        }

        public BkDataCpy GetBlock(string publishCode)
        {
            var b = DorsaTec.DataService.DataServer.Default.FindBlock(publishCode);
            return b == null ? new BkDataCpy() : new BkDataCpy { code = b.Code, name = b.Name, bkinnercode = b.Attr("SECUCODE") };
        }
    }

    public static class CppDllimport
    {
        public static ISecurityDirectory Directory { get; set; } = new DataServiceDirectory();

        public static KwItemCpy[] GetKwItems(List<string> codes)
        {
            var directory = Directory;
            return directory == null ? new KwItemCpy[0] : directory.GetKwItems(codes);
        }

        public static BkDataCpy GetBlock(string publishCode)
        {
            var directory = Directory;
            return directory == null ? new BkDataCpy() : directory.GetBlock(publishCode);
        }

        /// <summary>How many condition-stock blocks the user made from the template.</summary>
        public static int ExistConditionStock(string templateId)
        {
            return PublicInterfaceForModel.ReadConditionStocks().FindAll(b => b.templetId == templateId).Count;
        }
    }
}

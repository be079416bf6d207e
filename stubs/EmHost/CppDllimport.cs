// Stand-in for the terminal's EmHost native lookups (CppDllimport): securities and blocks by
// code, and the condition-stock blocks. The terminal's native tables are not here: securities
// and blocks come from the ISecurityDirectory set in CppDllimport.Directory (the data service
// stand-in), condition-stock blocks from the user's folder.
using System.Collections.Generic;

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

    public static class CppDllimport
    {
        public static ISecurityDirectory Directory { get; set; }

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

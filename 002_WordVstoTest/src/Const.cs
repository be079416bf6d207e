/*
 * Shared string constants used as keys across the add-in.
 */
namespace WordVstoTest
{
    public class Const
    {
        public const string ASSOCIATE = "Associate";
        public const string STATIC = "Static";
        public const string CHECK = "Check";
        public const string TOTAL = "Total";
        public const string DOUBLE_CHART = "doubleChart";
        public const string THREESTYLE_TABLE = "ThreeStyleTable";

    }
}

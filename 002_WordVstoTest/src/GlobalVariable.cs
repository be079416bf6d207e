/*
 * Holds process-wide counters and flags. The static counters in GlobalVariable return a new number
 * on every read, and DataVariable offers the same per instance through GetNext. CommonData owns
 * one DataVariable.
 */
namespace WordVstoTest
{
    public class DataVariable
    {
        /// <summary>
        /// Reading this property does not advance the counter; only GetNext does.
        /// </summary>
        public int NameCount
        {
            get { return nameCount; }
            set { nameCount = value; }
        }

        public int nameCount = 1;

        public int GetNext()
        {
            // Post-increment: the first call returns 1 and leaves nameCount at 2.
            return nameCount++;
        }
    }
    public class CommonData
    {
        public DataVariable DataVariable { get; set; }
        public CommonData()
        {
            DataVariable = new DataVariable();
        }
    }

    public class GlobalVariable
    {
        private static int nameCount = 1;
        public static int NameCount
        {
            get
            {
                // Every read advances the counter: 1 on the first read, 2 on the next. A read only
                // for display still uses up a number.
                return GlobalVariable.nameCount++;
            }
        }

        private static int checkNameCount = 1;

        public static int CheckNameCount
        {
            get
            {
                // Separate sequence from NameCount, advancing in the same way on each read.
                return GlobalVariable.checkNameCount++;
            }
        }
        public static string CurrentGuid = null;
        public static bool IsSameGuid = false;

        public static bool IsLogin = false;
    }
}

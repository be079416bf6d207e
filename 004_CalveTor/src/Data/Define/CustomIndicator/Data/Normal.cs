namespace CalveTor.Data.Define.CustomIndicator.Data
{
    public static class Normal
    {
        /// <summary>
        /// True when the text is a whole number, as callers parse it with int.Parse next.
        /// </summary>
        public static bool IsNumeric(string value)
        {
            int number;
            return int.TryParse(value, out number);
        }
    }
}

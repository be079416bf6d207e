/*
 * Wraps a Regex built from a pattern and provides patterns for runs of paragraph breaks at the
 * start or end of text.
 */
using System.Text.RegularExpressions;

namespace WordVstoTest
{
    public class RegexHelper
    {
        public const string ForTPattern = @"^(\r)*";//段落换行的前置正则
        public const string EndTPattern = @"(\r)*$";//段落换行的后置正则
        private string _pattern = null;
        /// <summary>
        /// Builds the Regex at once, so an invalid pattern throws here. Replacing Regex later does
        /// not update _pattern.
        /// </summary>
        public RegexHelper(string pattern)
        {
            _pattern = pattern;
            this.Regex = new Regex(_pattern);
        }
        public Regex Regex { get; set; }
    }
}

namespace RenveRex.Localization
{
    public static class TranslationExtensions
    {
        /// <summary>
        /// Returns the orig string or the defaultStr if the orig string was empty or null
        /// </summary>
        /// <param name="orig"></param>
        /// <param name="defaultStr"></param>
        /// <returns></returns>
        public static string OnEmptySetTo(this string orig,
                                                  string defaultStr)
        {
            // Only null or zero length counts as empty; a whitespace-only string is returned as it
            // stands, not replaced.
            if(string.IsNullOrEmpty(orig))
            {
                return defaultStr;
            }
            return orig;
        }
    }
}

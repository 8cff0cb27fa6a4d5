namespace com.bratanix
{
    public static class StringExtender
    {
        /// <summary>
        /// The number in s, or def when s is not one.
        /// </summary>
        public static int ToIntDef(this string s, int def)
        {
            int i;
            return int.TryParse(s, out i) ? i : def;
        }
    }
}

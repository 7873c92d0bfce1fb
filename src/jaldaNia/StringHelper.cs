/*
 * Reports whether a string holds only ASCII digits, commas and periods.
 */
using System.Runtime.CompilerServices;

namespace jaldaNia
{
    public static class StringHelper
    {
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static bool IsValidNumber(string str)
        {
            char[] chars = str.ToCharArray();
            int i = chars.Length;
            // Scans backward; empty input returns true, and "1.2.3" passes because neither the
            // number nor the position of separators is checked.
            while (i-- > 0)
            {
                if (chars[i] >= '0' && chars[i] <= '9')
                    continue;
                if (chars[i] == ',' || chars[i] == '.')
                    continue;
                return false;
            }
            return true;
        }
    }
}

/*
 * Adds a dictionary lookup extension that returns a fallback value instead of throwing when the
 * key is absent.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace jaldaNia
{
        public static class DictionaryHelper
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            public static V GetValue<T, V>(this Dictionary<T, V> dict, T key, V defaultValue = default(V))
        {
                return dict.ContainsKey(key) ? dict[key] : defaultValue;
            }
    }
}

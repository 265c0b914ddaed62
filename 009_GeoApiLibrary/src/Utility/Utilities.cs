/*
 * Extension that joins the items' ToString texts with a separator, skipping empty ones: {"a", "",
 * "b"} gives "a,b". A null collection gives an empty string.
 */
using System.Collections.Generic;
using System.Linq;

namespace GeoApiLibrary.Utility
{
    public static class Utilities
    {
        public static string JoinNonEmpty<T>(this IEnumerable<T> collection, string separator = ",")
        {
            if (collection == null) return string.Empty;
            return string.Join(separator, collection.Select(i => i.ToString()).Where(s => !string.IsNullOrEmpty(s)).ToArray());
        }
    }
}

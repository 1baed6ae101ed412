namespace Fenravik.Core.Utils
{
    public static class IEnumerableUtil
    {
        public static int GetIEnumerableCount<T>(IEnumerable<T> items)
        {
            // check the source to see if Count can be directly read instead of enumerating all items
            if (items.TryGetNonEnumeratedCount(out var count))
            {
                return count;
            }

            // have to enumerate all items now to get the count
            return items.Count();
        }
    }
}

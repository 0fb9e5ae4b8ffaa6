/*
 * Checks CMMRUCache's eviction at a capacity of two entries.
 */
using com.prirevia.mobile.common;
using Xunit;

namespace com.prirevia.mobile.tests
{
    public class CacheTests
    {
        [Fact]
        public void MRUCacheDropsTheOldestEntryWhenFull()
        {
            CMMRUCache cache = new CMMRUCache(2);
            cache.put("a", 1);
            cache.put("b", 2);
            // Rewriting a makes b the oldest, so putting c evicts b while a keeps 10.
            cache.put("a", 10);
            cache.put("c", 3);
            Assert.Equal(10, cache.get_Renamed("a"));
            Assert.Null(cache.get_Renamed("b"));
            Assert.Equal(3, cache.get_Renamed("c"));
        }
    }
}

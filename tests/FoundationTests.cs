/*
 * Tests the shared helpers: zlib streams, a comma list integer set, a hashtable that keeps
 * insertion order, URL escaping, HTML stripping, list capacity growth and an object stack. Each
 * test works on its own objects and checks results by value.
 */
using System.Collections;
using System.IO;
using System.Text;
using com.prirevia.mobile.common;
using com.prirevia.mobile.jzlib;
using Xunit;

namespace com.prirevia.mobile.tests
{
    public class FoundationTests
    {
        private static string inflate(byte[] compressed)
        {
            ZInputStream zin = new ZInputStream(new MemoryStream(compressed));
            MemoryStream plain = new MemoryStream();
            // A 7 byte buffer makes the inflater return its output across many small reads, so
            // chunk boundaries are exercised; the loop stops once read gives zero or less.
            byte[] buffer = new byte[7];
            int n;
            while ((n = zin.read(buffer, 0, buffer.Length)) > 0)
                plain.Write(buffer, 0, n);
            return Encoding.UTF8.GetString(plain.ToArray());
        }

        [Fact]
        public void ZlibStreamRoundTrips()
        {
            MemoryStream compressed = new MemoryStream();
            ZOutputStream zout = new ZOutputStream(compressed, JZlib.Z_BEST_COMPRESSION);
            byte[] text = Encoding.UTF8.GetBytes("<answers><a>1</a><a>1</a><a>1</a></answers>");
            zout.Write(text, 0, text.Length);
            zout.Close();
            byte[] bytes = compressed.ToArray();
            // A zlib stream starts with 0x78 for deflate with a 32K window, and its first two
            // bytes read as a 16 bit number must be a multiple of 31.
            Assert.Equal((byte) 0x78, bytes[0]);
            Assert.Equal(0, ((bytes[0] << 8) | bytes[1]) % 31);
            Assert.Equal("<answers><a>1</a><a>1</a><a>1</a></answers>", inflate(bytes));
        }

        [Fact]
        public void ZlibStreamOfAnotherWriterInflates()
        {
            // zlib.compress(b"Prompt answers: a=1&b=2&b=2&b=2", 6) of another zlib library
            byte[] bytes = {120, 156, 11, 40, 202, 207, 45, 40, 81, 72, 204, 43, 46, 79, 45, 42, 182, 82, 72, 180, 53, 84, 75, 178, 53, 130, 97, 0, 173, 159, 9, 180};
            Assert.Equal("Prompt answers: a=1&b=2&b=2&b=2", inflate(bytes));
        }

        [Fact]
        public void IntSetReadsAndWritesTheInboxIdList()
        {
            // Spaces and the trailing newline are skipped, and the second 7 is a duplicate, so
            // three ids remain; remove reports true for a present id.
            CMIntSet ids = CMIntSet.fromString(" 12, 7,30,7\n");
            Assert.Equal(3, ids.Count);
            Assert.True(ids.remove(7));
            Assert.Equal("12,30", ids.ToString());
            Assert.Equal("12,30", CMIntSet.fromString(ids.ToString()).ToString());
        }

        [Fact]
        public void LinkedHashtableIndexerAndRemoveKeepInsertionOrder()
        {
            CMLinkedHashtable table = new CMLinkedHashtable();
            table["b"] = "1";
            table["a"] = "2";
            table.put("c", "3");
            // Assigning "b" again changes its value but keeps its first position. After "a" is
            // removed, reading it gives null rather than an exception.
            table["b"] = "4";
            table.Remove("a");
            Assert.Equal(new object[] {"b", "c"}, new ArrayList(table.Keys).ToArray());
            Assert.Equal("4", table["b"]);
            Assert.Null(table["a"]);
        }

        [Fact]
        public void UrlEncodingRoundTripsWithEitherEscape()
        {
            // Space becomes "+", reserved characters become %XX, and é becomes its two UTF-8
            // bytes. The second overload uses '*' in place of '%' for both encoding and decoding.
            Assert.Equal("a+b%26c%3Dd%2F%C3%A9", CMUrlHelper.encodeUrl("a b&c=d/\u00e9"));
            Assert.Equal("a b&c=d/\u00e9", CMUrlHelper.decodeUrl("a+b%26c%3Dd%2F%C3%A9"));
            Assert.Equal("x*7Cy*3D*2A", CMUrlHelper.encodeUrl("x|y=*", '*'));
            Assert.Equal("x|y=*", CMUrlHelper.decodeUrl("x*7Cy*3D*2A", '*'));
        }

        [Fact]
        public void StripHtmlKeepsTheTextAfterAMetaTagAndAStyleComment()
        {
            Assert.Equal("Hello", CMHtmlHelper.stripHtml("<meta charset=\"utf-8\"><p>Hello</p>"));
            Assert.Equal("Hello", CMHtmlHelper.stripHtml("<style><!-- p { color: red } --></style><p>Hello</p>"));
        }

        [Fact]
        public void SetCapacityGrowsTheListWithNulls()
        {
            ArrayList spots = new ArrayList();
            spots.Add("first");
            // SetCapacity raises Count to 4 by padding with nulls, so index 3 can be assigned and
            // index 2 reads null.
            SupportClass.SetCapacity(spots, 4);
            spots[3] = "fourth";
            Assert.Equal(4, spots.Count);
            Assert.Null(spots[2]);
        }

        [Fact]
        public void ObjectStackSizeCountsItsItems()
        {
            CMObjectStack stack = new CMObjectStack(5);
            Assert.Equal(0, stack.size());
            stack.push("a");
            stack.push("b");
            Assert.Equal(2, stack.size());
            // With two items pushed, objectAt(1) gives the first one pushed, "a".
            Assert.Equal("a", stack.objectAt(1));
        }
    }
}

/*
 * Builds report databases through VMMemDatabase's writer and records what the engine paints.
 * EngineReport opens the writer when constructed; each code or text call then appends one
 * instruction and returns the builder, so instructions chain in the order the engine reads them.
 * Strings are written once and referred to by index. sales and chart build the two fixture
 * reports, and toBytes serializes either one. RecordingPainter keeps each text, rectangle, fill
 * and image it is asked to draw, shifted by the offset added so far, while TestImage holds only a
 * size.
 */
using System.Collections;
using System.IO;
using com.prirevia.mobile.vm;
using com.prirevia.mobile.vm.node;

namespace com.prirevia.mobile.tests
{
    /// <summary>
    /// Builds report databases through VMMemDatabase's writer: the two-page sales report the engine
    /// tests read, and a chart.
    /// </summary>
    public class EngineReport
    {
        private VMMemDatabase db = new VMMemDatabase();
        /// <summary>
        /// Maps each string to the index onWriterWriteString returned for it.
        /// </summary>
        private Hashtable strings = new Hashtable();

        public EngineReport()
        {
            // The writer is opened before any instruction or string is written.
            db.onWriterOpen();
        }

        public VMMemDatabase Database
        {
            get { return db; }
        }

        /// <summary>
        /// Appends one instruction with two integer parameters and returns the builder for
        /// chaining.
        /// </summary>
        public EngineReport code(int opcode, int p1, int p2)
        {
            db.onWriterWriteCode(opcode, p1, p2);
            return this;
        }

        public EngineReport code(int opcode)
        {
            // Both parameters default to 0.
            return code(opcode, 0, 0);
        }

        /// <summary>An instruction whose parameters are strings</summary>
        public EngineReport text(int opcode, string s)
        {
            // The string goes in as its index in p1; p2 is 0.
            return code(opcode, str(s), 0);
        }

        public EngineReport text(int opcode, string s1, string s2)
        {
            return code(opcode, str(s1), str(s2));
        }

        /// <summary>
        /// Writes a string only the first time it is seen; later calls return the cached index. In
        /// sales, for example, "Region" is written once and shared by the drill name type and the
        /// header cell, and "North" is shared by its cell and the drill parameter. A null string
        /// throws, because Hashtable rejects null keys.
        /// </summary>
        public int str(string s)
        {
            if (!strings.ContainsKey(s))
                strings[s] = db.onWriterWriteString(s);
            return (int) strings[s];
        }

        /// <summary>The bytes of the database (GAPS.md section 7)</summary>
        public byte[] toBytes()
        {
            MemoryStream output = new MemoryStream();
            // Serializes everything written so far, instructions, strings and blobs, into memory.
            db.serialize(output);
            return output.ToArray();
        }

        /// <summary>The text node under the node whose text is the given one, or null</summary>
        public static Node findText(Node node, string text)
        {
            // Checks the node itself first, then its children depth first in child order, and
            // returns the first match.
            if (node is TextNode && ((TextNode) node).Text == text)
                return node;
            for (int i = 0; i < node.ChildCount; i++)
            {
                Node found = findText(node.getChild(i), text);
                if (found != null)
                    return found;
            }
            return null;
        }

        private EngineReport cell(string s)
        {
            // Each cell is one cell instruction with parameters 1 and 1, followed by its text.
            return code(VM.INT_TABLE_CELL, 1, 1).text(VM.INT_TEXT, s);
        }

        /// <summary>
        /// Page 1: a title, a table of regions (the revenue of North in a red cell), a drill-through
        /// group with its context, a drill up/down group and a closing text, with a drill target
        /// after the page begin. Page 2: a block, a text and a footer of its own.
        /// </summary>
        public static EngineReport sales()
        {
            EngineReport r = new EngineReport();
            // The version and page count are plain numbers, while the title and timestamp are
            // string indexes.
            r.code(VM.INT_META, VM.P1_META_VERSION, 1).code(VM.INT_META, VM.P1_META_TITLE, r.str("Sales"));
            r.code(VM.INT_META, VM.P1_META_TIMESTAMP, r.str("2024-05-01 10:30:00.000")).code(VM.INT_META, VM.P1_META_PAGECOUNT, 2);
            r.code(VM.INT_PAGE_BEGIN, 0, 0);
            // The drill target block closes with INT_DRILL_END before the body begins.
            r.code(VM.INT_DRILL_BEGIN).text(VM.INT_DRILL_CMPATH, "/content/report[@name='Details']").text(VM.INT_DRILL_LABEL, "Details");
            r.text(VM.INT_DRILL_NAMETYPE, "Region", "xs:string").text(VM.INT_DRILL_SEARCHPATH, "/content/package").code(VM.INT_DRILL_END);
            r.code(VM.INT_BODY_BEGIN).text(VM.INT_TEXT, "Sales by region");
            r.code(VM.INT_TABLE_BEGIN);
            r.code(VM.INT_TABLE_ROW).cell("Region").cell("Revenue");
            // North's revenue cell is written out by hand instead of with cell, because the back
            // colour instruction must come between the cell and its text.
            r.code(VM.INT_TABLE_ROW).cell("North").code(VM.INT_TABLE_CELL, 1, 1).code(VM.INT_BACK_COLOR, 0xff0000, 0).text(VM.INT_TEXT, "100");
            r.code(VM.INT_TABLE_ROW).cell("South").cell("200");
            r.code(VM.INT_TABLE_END);
            // The group holds a drill-through context, index 0 with the parameter Region=North,
            // opened and closed before its bold text.
            r.code(VM.INT_GROUP_BEGIN).code(VM.INT_SET_STYLE, 8, 0).code(VM.INT_DRILL_CONTEXT_BEGIN).code(VM.INT_DRILL_INDEX, 0, 0);
            r.text(VM.INT_DRILL_PARAMETER, "Region", "North").code(VM.INT_DRILL_CONTEXT_END);
            r.code(VM.INT_FONT, VM.FONT_BOLD, 0).text(VM.INT_TEXT, "North details").code(VM.INT_GROUP_END);
            // The drill up/down group carries the member path as a string and widget 7 ahead of
            // its text.
            r.code(VM.INT_GROUP_BEGIN).code(VM.INT_SET_STYLE, 32, 0).text(VM.INT_DRILL_UPDOWN_CONTEXT, "[Sales].[Years].[2024]");
            r.code(VM.INT_DRILL_WIDGET, 7, 0).text(VM.INT_TEXT, "Year 2024").code(VM.INT_GROUP_END);
            r.text(VM.INT_TEXT, "Total for North and South");
            r.code(VM.INT_BODY_END).code(VM.INT_PAGE_END, 0, 0);
            // Page 2 begins and ends with page parameter 1, and INT_END follows the last page.
            r.code(VM.INT_PAGE_BEGIN, 1, 0);
            r.code(VM.INT_BODY_BEGIN).code(VM.INT_BLOCK_BEGIN).text(VM.INT_TEXT, "Second page: notes").code(VM.INT_BLOCK_END);
            r.text(VM.INT_TEXT, "the north grew").code(VM.INT_BODY_END);
            r.code(VM.INT_FOOTER_BEGIN).text(VM.INT_TEXT, "Page 2 of 2").code(VM.INT_FOOTER_END);
            r.code(VM.INT_PAGE_END, 1, 0).code(VM.INT_END);
            return r;
        }

        /// <summary>A title and a chart 200 by 100 with an image and three spots in a row</summary>
        public static EngineReport chart()
        {
            EngineReport r = new EngineReport();
            // The chart report declares a single page.
            r.code(VM.INT_META, VM.P1_META_PAGECOUNT, 1).code(VM.INT_PAGE_BEGIN, 0, 0).code(VM.INT_BODY_BEGIN).text(VM.INT_TEXT, "Sales");
            r.code(VM.INT_CHART_BEGIN).code(VM.INT_SIZE, 200, 100).code(VM.INT_IMAGE, 0, 0);
            for (int i = 0; i < 3; i++)
            {
                // x at 1/4, 2/4 and 3/4, y at 1/2, in 16.16 fixed point
                r.code(VM.INT_SPOT_BEGIN, (i + 1) * 16384, 32768).code(VM.INT_SPOT_INDEX, i, 0);
                // Each spot's neighbours are the previous and next indexes, so spot 0 points left
                // to -1 and spot 2 points right to 3, indexes that no spot has.
                r.code(VM.INT_SPOT_LEFT, i - 1, 0).code(VM.INT_SPOT_RIGHT, i + 1, 0).text(VM.INT_LABEL, "bar " + i).code(VM.INT_SPOT_END);
            }
            r.code(VM.INT_CHART_END).code(VM.INT_BODY_END).code(VM.INT_PAGE_END, 0, 0).code(VM.INT_END);
            // The image data goes in as a blob after INT_END has closed the instructions.
            r.db.onWriterWriteBlob(new byte[] { 0x89, 0x50, 0x4e, 0x47 }, IVMWriter_Fields.BLOBFORMAT_IMAGE);
            return r;
        }
    }

    /// <summary>
    /// A painter that records what it draws, in absolute coordinates. A character is 6 by 10
    /// pixels at text scale 1; scaled text is supported unless Scaled is false.
    /// </summary>
    public class RecordingPainter : IVMPainter
    {
        /// <summary>
        /// One recorded drawString call, with the colour and font flags current at the time it was
        /// drawn.
        /// </summary>
        public class Text
        {
            public int x, y, color, font;
            public string text;
        }

        public ArrayList texts = new ArrayList();
        public ArrayList rects = new ArrayList();
        public ArrayList fills = new ArrayList();
        public ArrayList images = new ArrayList();
        /// <summary>
        /// When false, isSupportedTextScale accepts only a scale of exactly 1.
        /// </summary>
        public bool Scaled = true;
        /// <summary>
        /// dx and dy accumulate every addOffset and are added to each recorded position; nothing
        /// resets them.
        /// </summary>
        private int dx, dy, color, font;
        private double scale = 1;
        /// <summary>
        /// The target image of a painter made by createImagePainter; null for a painter made by the
        /// public constructor.
        /// </summary>
        private TestImage image;

        public RecordingPainter()
        {
        }

        private RecordingPainter(TestImage image)
        {
            this.image = image;
        }

        /// <summary>
        /// Returns the first recorded text equal to s, or null.
        /// </summary>
        public Text find(string s)
        {
            foreach (Text t in texts)
                if (t.text == s)
                    return t;
            return null;
        }

        public void addOffset(int dx, int dy) { this.dx += dx; this.dy += dy; }
        /// <summary>
        /// Any encoded image becomes a 16 by 16 image, whatever its bytes.
        /// </summary>
        public IVMImage createImage(int imageType, byte[] bytes) { return new TestImage(16, 16); }
        public IVMImage createImage(string url) { return null; }
        public IVMImage createImage(int cx, int cy) { return new TestImage(cx, cy); }
        /// <summary>
        /// An image painter records into its own lists, not into this painter's.
        /// </summary>
        public IVMPainter createImagePainter(int cxImage, int cyImage) { return new RecordingPainter(new TestImage(cxImage, cyImage)); }
        public void dispose() { }
        public void drawImage(int x, int y, IVMImage image) { images.Add(new VMRect(x + dx, y + dy, image.onImageGetSize().x, image.onImageGetSize().y)); }
        public bool drawStretchedImage(int x, int y, int cx, int cy, IVMImage image) { return true; }
        public void drawLine(int x1, int y1, int x2, int y2) { }
        public string drawRect(bool[] borderDisplay, int[] borderColors, int x, int y, int cx, int cy) { rects.Add(new VMRect(x + dx, y + dy, cx, cy)); return null; }
        public void drawRect(int x, int y, int cx, int cy) { rects.Add(new VMRect(x + dx, y + dy, cx, cy)); }
        /// <summary>
        /// A fill records the colour last set through Color.
        /// </summary>
        public string fillRect(int x, int y, int cx, int cy) { fills.Add(new int[] { x + dx, y + dy, cx, cy, color }); return null; }
        public int FontHeight { get { return (int) (10 * scale); } }
        public IVMImage Image { get { return image; } }
        public int BackgroundColor { set { } }
        public int Color { set { color = value; } }
        /// <summary>
        /// Hands the image over and clears it, so a second call returns null.
        /// </summary>
        public IVMImage releaseImage() { IVMImage released = image; image = null; return released; }
        public VMPoint measureString(string s) { return new VMPoint(getWidth(s), getHeight(s)); }
        public int getHeight(string s) { return (int) (10 * scale); }
        /// <summary>
        /// Widths are truncated: "abc" at scale 1.5 measures (int) (6 * 1.5 * 3) = 27 wide and
        /// (int) (10 * 1.5) = 15 high.
        /// </summary>
        public int getWidth(string s) { return (int) (6 * scale * s.Length); }
        public bool isSupportedTextScale(double scale) { return Scaled || scale == 1; }
        /// <summary>
        /// The scale set here applies to every later measurement and to FontHeight.
        /// </summary>
        public void setFont(int flags, double scale) { font = flags; this.scale = scale; }

        public void drawString(int x, int y, string s)
        {
            Text t = new Text();
            t.x = x + dx;
            t.y = y + dy;
            t.text = s;
            t.color = color;
            t.font = font;
            texts.Add(t);
        }
    }

    /// <summary>
    /// An image that reports the size it was made with; its pixel, save and load calls do nothing.
    /// </summary>
    public class TestImage : IVMImage
    {
        private VMPoint size;

        public TestImage(int cx, int cy) { size = new VMPoint(cx, cy); }
        public void onImageDispose() { }
        public void onImageGetRGB(int[] rgb, int offset, int scanLength, int x, int y, int cx, int cy) { }
        public VMPoint onImageGetSize() { return size; }
        public void onImageSetRGB(int[] rgb, int offset, int scanLength, int x, int y, int cx, int cy) { }
        public void onImageSaveEncodedImage(int imageType, Stream out_Renamed) { }
        public void onSerializableSave(BinaryWriter out_Renamed) { }
        public void onSerializableLoad(BinaryReader in_Renamed) { }
    }
}

// Part of the stand-in reporting server (see StandInServer.cs): turns the rows of a report run
// into a render, one report database per page, or one of the whole render for a demo folder,
// written with the client's own VMMemDatabase.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using com.prirevia.mobile.common;
using com.prirevia.mobile.jzlib;
using com.prirevia.mobile.vm;

namespace com.prirevia.mobile.standin
{
    /// <summary>A report run kept for the inbox: what was asked and the page databases</summary>
    class Render
    {
        public int Id;
        public string Owner, CmPath, DrillParams = "";
        public DateTime Time = DateTime.Now;
        public Report Report;
        public Dictionary<string, Answer> Answers = new Dictionary<string, Answer>();
        public Dictionary<string, string> Fixed = new Dictionary<string, string>();
        public int Level;
        public string[] LevelPath = new string[0];
        public byte[][] Pages;

        public byte[] page(int index, bool compressed)
        {
            if (!compressed)
                return Pages[index];
            MemoryStream output = new MemoryStream();
            ZOutputStream z = new ZOutputStream(output, JZlib.Z_BEST_COMPRESSION);
            z.Write(Pages[index], 0, Pages[index].Length);
            z.Close();
            return output.ToArray();
        }
    }

    class RenderBuilder
    {
        public const int ROWS_PER_PAGE = 15;
        public const int CHART_WIDTH = 220, CHART_HEIGHT = 120;
        /// <summary>The widget id of the table, sent back by drill up/down</summary>
        public const int TABLE_WIDGET = 1;

        private VMMemDatabase db;
        private Dictionary<string, int> strings;

        private void code(int opcode, int p1, int p2)
        {
            db.onWriterWriteCode(opcode, p1, p2);
        }

        private void code(int opcode)
        {
            code(opcode, 0, 0);
        }

        private int str(string s)
        {
            int id;
            if (!strings.TryGetValue(s, out id))
                strings[s] = id = db.onWriterWriteString(s);
            return id;
        }

        private void text(string s)
        {
            code(VM.INT_TEXT, str(s), 0);
        }

        /// <summary>
        /// Builds the pages of the render from the filtered rows: with levels, the rows grouped by
        /// the levels down to the render's level with numeric columns summed; else the rows as
        /// they are. Whole puts every page in one database, Pages[0].
        /// </summary>
        public void build(Render render, List<string[]> rows, string[] notes, Report[] drillTargets, bool whole = false)
        {
            Report r = render.Report;
            string[] columns = r.Columns;
            List<string[]> table = rows;
            if (r.Levels.Length > 0)
            {
                string[] levels = r.Levels.Take(render.Level + 1).ToArray();
                int[] sums = Enumerable.Range(0, columns.Length).Where(c => !r.Levels.Contains(columns[c]) && r.numeric(c)).ToArray();
                columns = levels.Concat(sums.Select(c => columns[c])).ToArray();
                table = rows.GroupBy(row => r.path(row, levels.Length)).Select(g => levels.Select(l => g.First()[r.col(l)])
                    .Concat(sums.Select(c => number(g.Sum(row => double.Parse(row[c], CultureInfo.InvariantCulture))))).ToArray()).ToList();
            }
            int pageCount = Math.Max(1, (table.Count + ROWS_PER_PAGE - 1) / ROWS_PER_PAGE);
            render.Pages = new byte[whole ? 1 : pageCount][];
            for (int page = 0; page < pageCount; page++)
            {
                if (!whole || page == 0)
                {
                    db = new VMMemDatabase();
                    strings = new Dictionary<string, int>();
                    db.onWriterOpen();
                    code(VM.INT_META, VM.P1_META_VERSION, 1);
                    code(VM.INT_META, VM.P1_META_TITLE, str(CMUrlHelper.encodeSourcePathElement(r.Title)));
                    code(VM.INT_META, VM.P1_META_TIMESTAMP, str(render.Time.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture)));
                    code(VM.INT_META, VM.P1_META_PAGECOUNT, pageCount);
                    code(VM.INT_META, VM.P1_META_SOURCEPATH, str(r.SourcePath));
                    code(VM.INT_META, VM.P1_META_CMPATH, str(render.CmPath));
                    code(VM.INT_META, VM.P1_META_IDENTIFIER, str(r.StoreId));
                    code(VM.INT_META, VM.P1_META_DRILLPARAMS, str(render.DrillParams));
                    code(VM.INT_META, VM.P1_META_DESCRIPTION, str(r.Description));
                }
                code(VM.INT_PAGE_BEGIN, page, 0);
                foreach (Report drillTarget in drillTargets)
                {
                    code(VM.INT_DRILL_BEGIN);
                    code(VM.INT_DRILL_CMPATH, str(drillTarget.CmPath), 0);
                    code(VM.INT_DRILL_LABEL, str(drillTarget.Title), 0);
                    code(VM.INT_DRILL_NAMETYPE, str(r.DrillColumn), str("xs:string"));
                    code(VM.INT_DRILL_END);
                }
                code(VM.INT_BODY_BEGIN);
                code(VM.INT_GROUP_BEGIN);
                code(VM.INT_FONT, VM.FONT_BOLD, 0);
                text(r.Title);
                code(VM.INT_GROUP_END);
                foreach (string note in notes)
                {
                    code(VM.INT_NEXT_LINE);
                    text(note);
                }
                if (page == 0 && r.ChartColumn != null && table.Count > 0)
                    chart(table, columns, r.ChartColumn, r.Levels.Length > 0 ? render.Level : 0);
                List<string[]> slice = table.Skip(page * ROWS_PER_PAGE).Take(ROWS_PER_PAGE).ToList();
                if (slice.Count == 0)
                {
                    code(VM.INT_NEXT_LINE);
                    text("No rows match the prompts.");
                }
                else
                    this.table(render, columns, slice, drillTargets);
                code(VM.INT_BODY_END);
                code(VM.INT_FOOTER_BEGIN);
                text("Page " + (page + 1) + " of " + pageCount);
                code(VM.INT_FOOTER_END);
                code(VM.INT_PAGE_END, page, 0);
                if (whole && page < pageCount - 1)
                    continue;
                code(VM.INT_END);
                MemoryStream output = new MemoryStream();
                db.serialize(output);
                render.Pages[whole ? 0 : page] = output.ToArray();
            }
        }

        public static string number(double d)
        {
            return d.ToString("0.##", CultureInfo.InvariantCulture);
        }

        private void table(Render render, string[] columns, List<string[]> rows, Report[] drillTargets)
        {
            Report r = render.Report;
            int drill = drillTargets.Length == 0 ? -1 : Array.IndexOf(columns, r.DrillColumn);
            int level = r.Levels.Length > 0 ? render.Level : -1;
            code(VM.INT_TABLE_BEGIN);
            code(VM.INT_TABLE_FREEZE, 0, 1);
            code(VM.INT_TABLE_ROW);
            foreach (string c in columns)
            {
                code(VM.INT_TABLE_CELL, 1, 1);
                code(VM.INT_BACK_COLOR, 0xDDDDDD, 0);
                code(VM.INT_FONT, VM.FONT_BOLD, 0);
                text(c);
            }
            foreach (string[] row in rows)
            {
                code(VM.INT_TABLE_ROW);
                for (int c = 0; c < columns.Length; c++)
                {
                    code(VM.INT_TABLE_CELL, 1, 1);
                    int style = (c == drill ? 8 : 0) | (c == level && level > 0 ? 32 : 0) | (c == level && level < r.Levels.Length - 1 ? 64 : 0);
                    if (style == 0)
                    {
                        text(row[c]);
                        continue;
                    }
                    // the cell itself carries the drill styles and contexts, as the selection is a cell
                    code(VM.INT_SET_STYLE, style, 0);
                    for (int t = 0; (style & 8) != 0 && t < drillTargets.Length; t++)
                    {
                        // a context per target, by its index among the page's targets
                        code(VM.INT_DRILL_CONTEXT_BEGIN);
                        code(VM.INT_DRILL_INDEX, t, 0);
                        code(VM.INT_DRILL_PARAMETER, str(r.DrillColumn), str(row[c]));
                        code(VM.INT_DRILL_CONTEXT_END);
                    }
                    if ((style & 96) != 0)
                    {
                        // the context names the cell's member: its values down the levels
                        code(VM.INT_DRILL_UPDOWN_CONTEXT, str(string.Concat(row.Take(level + 1).Select(v => "[" + v + "]"))), 0);
                        code(VM.INT_DRILL_WIDGET, TABLE_WIDGET, 0);
                    }
                    text(row[c]);
                }
            }
            code(VM.INT_TABLE_END);
        }

        /// <summary>A bar chart of the column summed by the category column, with a spot per bar</summary>
        private void chart(List<string[]> rows, string[] columns, string column, int category)
        {
            int c = Array.IndexOf(columns, column);
            if (c < 0)
                return;
            List<KeyValuePair<string, double>> bars = rows.GroupBy(row => row[category])
                .Select(g => new KeyValuePair<string, double>(g.Key, g.Sum(row => double.Parse(row[c], CultureInfo.InvariantCulture)))).ToList();
            double max = Math.Max(1, bars.Max(b => b.Value));
            int slot = CHART_WIDTH / bars.Count, floor = CHART_HEIGHT - 10;
            byte[] png;
            using (Bitmap bitmap = new Bitmap(CHART_WIDTH, CHART_HEIGHT))
            {
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    g.Clear(Color.White);
                    g.DrawLine(Pens.Black, 4, floor, CHART_WIDTH - 4, floor);
                    for (int i = 0; i < bars.Count; i++)
                    {
                        int h = (int) ((floor - 10) * bars[i].Value / max);
                        g.FillRectangle(i % 2 == 0 ? Brushes.SteelBlue : Brushes.DarkOrange, i * slot + slot / 4, floor - h, slot / 2, h);
                    }
                }
                MemoryStream output = new MemoryStream();
                bitmap.Save(output, ImageFormat.Png);
                png = output.ToArray();
            }
            code(VM.INT_NEXT_LINE);
            code(VM.INT_CHART_BEGIN);
            code(VM.INT_SIZE, CHART_WIDTH, CHART_HEIGHT);
            code(VM.INT_IMAGE, db.onWriterWriteBlob(png, IVMWriter_Fields.BLOBFORMAT_IMAGE), 0);
            for (int i = 0; i < bars.Count; i++)
            {
                int h = (int) ((floor - 10) * bars[i].Value / max);
                // the spot sits on the top of its bar, as a fraction of the chart in 16.16 fixed point
                code(VM.INT_SPOT_BEGIN, (int) (65536L * (i * slot + slot / 2) / CHART_WIDTH), (int) (65536L * (floor - h) / CHART_HEIGHT));
                code(VM.INT_SPOT_INDEX, i, 0);
                code(VM.INT_SPOT_LEFT, i - 1, 0);
                code(VM.INT_SPOT_RIGHT, i + 1 < bars.Count ? i + 1 : -1, 0);
                code(VM.INT_LABEL, str(bars[i].Key + ": " + number(bars[i].Value)), 0);
                code(VM.INT_SPOT_END);
            }
            code(VM.INT_CHART_END);
        }
    }
}

/*
 * Tests the report engine end to end. Each test builds a report as code with EngineReport, turns
 * it into bytes and opens it as a VMRender through a memory database. It then shows the render
 * through a SceneManager on a 240 by 320 screen. The helpers chain: open makes the render,
 * sceneManager wraps it at 100% zoom, page builds the scene of one page, and paint records what a
 * scene draws so tests can look up texts, fills, rectangles and images. tableScene goes one level
 * deeper by focusing the table and selecting one of its cells.
 */
using System;
using System.Collections;
using System.IO;
using com.prirevia.mobile.drill;
using com.prirevia.mobile.event_Renamed;
using com.prirevia.mobile.jzlib;
using com.prirevia.mobile.task;
using com.prirevia.mobile.vm;
using com.prirevia.mobile.vm.node;
using com.prirevia.mobile.vm.render;
using com.prirevia.mobile.winmo.core;
using Xunit;

namespace com.prirevia.mobile.tests
{
    public class EngineTests
    {
        /// <summary>
        /// Width and height of the screen that every page, focus and key call below is built for;
        /// the clip test and the wrapped text test are measured against this size.
        /// </summary>
        private const int CX = 240, CY = 320;

        private static VMRender open(EngineReport report)
        {
            // The report's bytes are read back through VMMemDatabase.fromInputStream and opened
            // under render id 42, the id that the compressed database test expects back from
            // RenderId.
            VMRender render = new VMRender();
            render.openRender(42, VMMemDatabase.fromInputStream(new MemoryStream(report.toBytes())));
            return render;
        }

        /// <summary>A scene manager on the stack, showing pages at 100%</summary>
        private static SceneManager sceneManager(VMRender render)
        {
            ResourceManager resources = new ResourceManager();
            // The options carry the NULL event manager and serializer, with "S2" passed as given;
            // PageInitialZoom set to 100 is what the zoom test starts from before stepping to 125.
            VMOptions options = new VMOptions(IEventManager_Fields.NULL, resources, ISerializer_Fields.NULL, "S2");
            options.PageInitialZoom = 100;
            // The manager is pushed on a fresh stack and taken back with peek, so the tests drive
            // the manager that sits on top of that stack.
            SceneManagerStack stack = new SceneManagerStack();
            stack.push(new SceneManager(options, render, resources, null, IVMCache_Fields.NULL, null));
            return stack.peek();
        }

        private static VMScene page(SceneManager manager, int index)
        {
            // The index is zero based: page 1 is the second page and paints "Page 2 of 2".
            // gotoPage also makes the index the manager's CurrentPage, and it gets a throwaway
            // painter and the NULL task monitor.
            return manager.gotoPage(index, CX, CY, new RecordingPainter(), null, 0, ITaskMonitor_Fields.NULL);
        }

        private static RecordingPainter paint(VMScene scene)
        {
            RecordingPainter painter = new RecordingPainter();
            // A null clip paints the whole scene, unlike PaintLeavesOutTheGroupsOutsideTheClip,
            // which passes a rectangle.
            scene.paintScene(painter, null);
            return painter;
        }

        /// <summary>The selectable node of the scene that holds the text</summary>
        private static Node selectable(VMScene scene, string text)
        {
            // Scans the selectables in order and returns the first whose subtree holds the text,
            // so "Revenue" yields the whole table node because it sits in a header cell; it
            // returns null when no selectable matches.
            for (int i = 0; i < scene.Selection.SelectableCount; i++)
                if (EngineReport.findText(scene.Selection.getSelectable(i), text) != null)
                    return scene.Selection.getSelectable(i);
            return null;
        }

        /// <summary>The scene of the table on page 1, with the cell of the text selected</summary>
        private static VMScene tableScene(SceneManager manager, string text)
        {
            // The table is selected through its "Revenue" header, then focusSelectedObject builds
            // a new scene for it. The cell is the parent of the text node, and the focused scene,
            // not the page scene, is returned.
            VMScene scene = page(manager, 0);
            scene.Selection.select(selectable(scene, "Revenue"));
            VMScene tables = manager.focusSelectedObject(CX, CY, new RecordingPainter(), null, 0, ITaskMonitor_Fields.NULL);
            tables.Selection.select(EngineReport.findText(tables.RootNode, text).Parent);
            return tables;
        }

        private static string cell(VMScene scene)
        {
            // The cast assumes a cell is selected; rows and columns count from zero, so the header
            // "Region" reads as "0,0".
            CellNode cell = (CellNode) scene.Selection.SelectedNode;
            return cell.Row + "," + cell.Column;
        }

        [Fact]
        public void ARenderOpensFromTheCompressedDatabaseOfTheServer()
        {
            MemoryStream compressed = new MemoryStream();
            // The sales report is deflated at best compression, as a server would send it, then
            // read back through ZInputStream into a ClientMemDatabase rather than a VMMemDatabase.
            ZOutputStream zout = new ZOutputStream(compressed, JZlib.Z_BEST_COMPRESSION);
            byte[] bytes = EngineReport.sales().toBytes();
            zout.Write(bytes, 0, bytes.Length);
            zout.Close();

            VMRender render = new VMRender();
            render.openRender(42, ClientMemDatabase.fromInputStream(new ZInputStream(new MemoryStream(compressed.ToArray()))));

            Assert.Equal(2, render.PageCount);
            Assert.Equal("Sales", render.Meta.label);
            Assert.Equal(new DateTime(2024, 5, 1, 10, 30, 0), render.Meta.renderTime);
            Assert.Equal(42, render.RenderId);
        }

        [Fact]
        public void ARenderHeldWhollyInOneBlobOpensWithItsMeta()
        {
            VMMemDatabase wrapper = new VMMemDatabase();
            // The whole report goes in as a single blob at offset 0, with -1 for both of the other
            // arguments, and no stream is involved.
            wrapper.onWriterWriteBlob(EngineReport.sales().toBytes(), 0, -1, -1);

            VMRender render = new VMRender();
            render.openRender(42, wrapper);

            Assert.Equal(2, render.PageCount);
            Assert.Equal("Sales", render.Meta.label);
        }

        [Fact]
        public void EachPageIsBuiltFromItsOwnCode()
        {
            SceneManager manager = sceneManager(open(EngineReport.sales()));

            // Going to page 1 and then back to page 0 shows that each page holds only its own
            // texts, with nothing left over from the other.
            RecordingPainter second = paint(page(manager, 1));
            Assert.Equal(1, manager.CurrentPage);
            Assert.NotNull(second.find("Second page: notes"));
            Assert.NotNull(second.find("the north grew"));
            Assert.NotNull(second.find("Page 2 of 2"));
            Assert.Null(second.find("Sales by region"));

            RecordingPainter first = paint(page(manager, 0));
            Assert.NotNull(first.find("Sales by region"));
            Assert.Null(first.find("the north grew"));
        }

        [Fact]
        public void TheTableHoldsItsRowsAndCells()
        {
            VMScene scene = page(sceneManager(open(EngineReport.sales())), 0);
            // The sales table has a header row and two data rows of two columns: cell 1,1 holds
            // 100 and cell 2,0 holds South.
            TableNode table = (TableNode) selectable(scene, "Revenue");

            Assert.Equal(3, table.RowCount);
            Assert.Equal(2, table.ColumnCount);
            Assert.Same(EngineReport.findText(table, "100").Parent, table.findTableCell(1, 1));
            Assert.Same(EngineReport.findText(table, "South").Parent, table.findTableCell(2, 0));
            // the cells of a column share its width, those of a row its height
            Assert.Equal(table.findTableCell(0, 1).Rect.cx, table.findTableCell(2, 1).Rect.cx);
            Assert.Equal(table.findTableCell(1, 0).Rect.cy, table.findTableCell(1, 1).Rect.cy);
        }

        [Fact]
        public void ARowUnderARowspanWithAWideLastCellIsBuilt()
        {
            EngineReport r = new EngineReport();
            // By the test's name, A's cell spans both rows and C is the wide last cell of the
            // second row; row 0 holds A and B, row 1 holds only C.
            r.code(VM.INT_META, VM.P1_META_PAGECOUNT, 1).code(VM.INT_PAGE_BEGIN, 0, 0).code(VM.INT_BODY_BEGIN).code(VM.INT_TABLE_BEGIN);
            r.code(VM.INT_TABLE_ROW).code(VM.INT_TABLE_CELL, 1, 2).text(VM.INT_TEXT, "A").code(VM.INT_TABLE_CELL, 1, 1).text(VM.INT_TEXT, "B");
            r.code(VM.INT_TABLE_ROW).code(VM.INT_TABLE_CELL, 2, 1).text(VM.INT_TEXT, "C");
            r.code(VM.INT_TABLE_END).code(VM.INT_BODY_END).code(VM.INT_PAGE_END, 0, 0).code(VM.INT_END);

            VMScene scene = page(sceneManager(open(r)), 0);

            // C starts beside A, which holds the first column of both rows
            CellNode c = (CellNode) EngineReport.findText(scene.RootNode, "C").Parent;
            Assert.Equal("1,1", c.Row + "," + c.Column);
        }

        [Fact]
        public void AWrappedTextThatEndsInASpaceKeepsItsLastWordsWhole()
        {
            EngineReport r = new EngineReport();
            r.code(VM.INT_META, VM.P1_META_PAGECOUNT, 1).code(VM.INT_PAGE_BEGIN, 0, 0).code(VM.INT_BODY_BEGIN);
            // The sentence is too long for one line at width 240 and ends in a space. Two drawn
            // texts with "the year" whole show that it wraps onto exactly two lines without
            // cutting the last words.
            r.text(VM.INT_TEXT, "Revenue grew in the north and fell in the south, while the east and the west held level all through the year ");
            r.code(VM.INT_BODY_END).code(VM.INT_PAGE_END, 0, 0).code(VM.INT_END);

            RecordingPainter painter = paint(page(sceneManager(open(r)), 0));

            Assert.Equal(2, painter.texts.Count);
            Assert.NotNull(painter.find("the year"));
        }

        [Fact]
        public void PaintDrawsEachTextInItsNodeWithItsOwnStyle()
        {
            VMScene scene = page(sceneManager(open(EngineReport.sales())), 0);
            RecordingPainter painter = paint(scene);

            // text is drawn inside its node, past the padding of 2
            foreach (string text in new string[] { "Sales by region", "Region", "100", "Total for North and South" })
            {
                // Found text nodes and drawn texts are compared by absolute position, so a padding
                // of 2 shows as an offset of 2 on both x and y.
                VMRect rect = EngineReport.findText(scene.RootNode, text).getAbsoluteRect();
                RecordingPainter.Text drawn = painter.find(text);
                Assert.Equal(rect.x + 2, drawn.x);
                Assert.Equal(rect.y + 2, drawn.y);
            }
            // the font set in the drill group holds for its text only
            Assert.Equal(VM.FONT_BOLD, painter.find("North details").font);
            Assert.Equal(VM.FONT_NORMAL, painter.find("Total for North and South").font);
            // the cell of 100 is filled red, and every cell gets its borders
            VMRect red = EngineReport.findText(scene.RootNode, "100").Parent.getAbsoluteRect();
            // Each fill is recorded as an int array with x at index 0, y at 1 and the colour at 4.
            // Six or more rectangles match the 3 by 2 cells of the table, each with its borders.
            Assert.Contains(painter.fills.ToArray(), f => ((int[]) f)[0] == red.x && ((int[]) f)[1] == red.y && ((int[]) f)[4] == 0xff0000);
            Assert.True(painter.rects.Count >= 6);
        }

        [Fact]
        public void PaintLeavesOutTheGroupsOutsideTheClip()
        {
            VMScene scene = page(sceneManager(open(EngineReport.sales())), 0);
            VMRect group = selectable(scene, "Year 2024").getAbsoluteRect();
            RecordingPainter painter = new RecordingPainter();

            // The clip spans the full width but only the height band of the "Year 2024" group, so
            // the "North details" group below falls outside it and is not painted.
            scene.paintScene(painter, new VMRect(0, group.y, CX, group.cy));

            Assert.NotNull(painter.find("Year 2024"));
            Assert.Null(painter.find("North details"));
        }

        [Fact]
        public void ZoomStepsInAndOutAndGoesToALevel()
        {
            SceneManager manager = sceneManager(open(EngineReport.sales()));
            VMScene scene = page(manager, 0);
            int width = EngineReport.findText(scene.RootNode, "Total for North and South").Rect.cx;
            RecordingPainter painter = new RecordingPainter();

            // One step in goes from 100 to 125 and one step out comes back to 100, restoring the
            // original width exactly.
            Assert.Equal(125, manager.zoomSceneIn(true, painter, 0, ITaskMonitor_Fields.NULL).ZoomLevel);
            Assert.True(EngineReport.findText(scene.RootNode, "Total for North and South").Rect.cx > width);

            manager.zoomSceneIn(false, painter, 0, ITaskMonitor_Fields.NULL);
            Assert.Equal(100, scene.ZoomLevel);
            Assert.Equal(width, EngineReport.findText(scene.RootNode, "Total for North and South").Rect.cx);

            manager.zoomSceneByZoomLevel(painter, 200, 0, ITaskMonitor_Fields.NULL);
            Assert.Equal(200, scene.ZoomLevel);
            // Only the content scales, not the padding of 2 on each side. A node 84 wide at 100%
            // holds 80 of content, so at 200% it is 2 * 80 + 4 = 164.
            Assert.Equal(2 * (width - 4) + 4, EngineReport.findText(scene.RootNode, "Total for North and South").Rect.cx);
        }

        [Fact]
        public void TextThePainterCannotScaleIsZoomedAsAnImage()
        {
            SceneManager manager = sceneManager(open(EngineReport.sales()));
            VMScene scene = page(manager, 1);
            RecordingPainter painter = new RecordingPainter();
            // Scaled false tells the scene that this painter cannot draw scaled text. At 200% the
            // text of page 2 is then drawn as images at the text node's position, and no text is
            // drawn at all.
            painter.Scaled = false;

            manager.zoomSceneByZoomLevel(painter, 200, 0, ITaskMonitor_Fields.NULL);
            scene.paintScene(painter, null);

            Assert.Empty(painter.texts);
            VMRect rect = EngineReport.findText(scene.RootNode, "the north grew").getAbsoluteRect();
            Assert.Contains(painter.images.ToArray(), i => ((VMRect) i).x == rect.x && ((VMRect) i).y == rect.y);
        }

        [Fact]
        public void KeysMoveTheSelectionFromCellToCell()
        {
            SceneManager manager = sceneManager(open(EngineReport.sales()));
            VMScene scene = tableScene(manager, "Region");

            // From "Region" at 0,0, right moves to 0,1. Down, sent with 2 as its second argument
            // where right had 1, lands on row 2.
            scene.sendKey(VM.KEY_RIGHT, 1, 5);
            Assert.Equal("0,1", cell(scene));
            scene.sendKey(VM.KEY_DOWN, 2, 5);
            Assert.Equal("2,1", cell(scene));
            // keys the scene manager hands on reach the scene too
            manager.sendKey(VM.KEY_LEFT, CX, CY, new RecordingPainter(), null, 0, null);
            Assert.Equal("2,0", cell(scene));
            manager.sendKey(VM.KEY_UP, CX, CY, new RecordingPainter(), null, 0, null);
            Assert.Equal("1,0", cell(scene));
        }

        [Fact]
        public void FocusShowsTheRowOrColumnOfACellAndMarksIt()
        {
            SceneManager manager = sceneManager(open(EngineReport.sales()));
            VMScene table = tableScene(manager, "100");

            // Focusing the row of the cell of 100 shows only its header cell and value. Marking in
            // that row scene also marks the same cell in the table scene and enables the unmark
            // command.
            VMScene row = manager.focusSelectedRowOrColumn(SceneManagerFocusMode_Fields.SMFM_ROW, CX, CY, new RecordingPainter(), null, 0);
            Assert.Equal(new string[] { "North", "100" }, texts(paint(row)));

            manager.markSelectedNode(true);
            Assert.True(row.Selection.SelectedNode.checkStyle(Node.STYLE_MARKED));
            Assert.True(EngineReport.findText(table.RootNode, "100").Parent.checkStyle(Node.STYLE_MARKED));
            Assert.NotEqual(0L, row.EnabledCommands & VM.COMMAND_UNMARK_CELL);

            // the next row's focus keeps the row of the marked cell
            VMScene next = manager.moveRowColumn(1, 0, CX, CY, new RecordingPainter(), null, 0);
            Assert.Equal(new string[] { "North", "South", "100", "200" }, texts(paint(next)));

            // Switching to column mode shows the column header and both values of the column of
            // 100.
            VMScene column = manager.changeFocusMode(SceneManagerFocusMode_Fields.SMFM_COLUMN, CX, CY, new RecordingPainter(), null, 0);
            Assert.Equal(new string[] { "Revenue", "100", "200" }, texts(paint(column)));
        }

        private static string[] texts(RecordingPainter painter)
        {
            // Texts are listed in the order the painter recorded them, so the array comparisons
            // above also check drawing order.
            string[] texts = new string[painter.texts.Count];
            for (int i = 0; i < texts.Length; i++)
                texts[i] = ((RecordingPainter.Text) painter.texts[i]).text;
            return texts;
        }

        [Fact]
        public void ASceneIsRebuiltFromItsScenePath()
        {
            SceneManager manager = sceneManager(open(EngineReport.sales()));
            tableScene(manager, "200");
            VMScene column = manager.focusSelectedRowOrColumn(SceneManagerFocusMode_Fields.SMFM_COLUMN, CX, CY, new RecordingPainter(), null, 0);

            // The render rebuilds the column scene from its path alone for page 0, without the
            // manager; an equal path and the same drawn texts show that the path is enough.
            VMScene rebuilt = manager.Render.buildSceneFromScenePath(0, column.ScenePath, CX, CY, new RecordingPainter(), null, null, IVMCache_Fields.NULL, ITaskMonitor_Fields.NULL);

            Assert.Equal(column.ScenePath, rebuilt.ScenePath);
            Assert.Equal(texts(paint(column)), texts(paint(rebuilt)));
        }

        [Fact]
        public void FindTagsTheMatchesAndFindNextStepsThroughThem()
        {
            VMScene scene = page(sceneManager(open(EngineReport.sales())), 0);

            // The search ignores case, since "NORTH" matches three texts that use "North". It
            // selects the first match, and findNextString then steps through the rest and wraps
            // back to the first.
            Assert.Equal(3, scene.findString("NORTH"));
            Assert.Same(selectable(scene, "North"), scene.Selection.SelectedNode);
            Assert.Equal(1, scene.findNextString());
            Assert.Same(selectable(scene, "North details"), scene.Selection.SelectedNode);
            scene.findNextString();
            Assert.Same(selectable(scene, "Total for North and South"), scene.Selection.SelectedNode);
            scene.findNextString();
            Assert.Same(selectable(scene, "North"), scene.Selection.SelectedNode);

            // the found word is drawn apart, highlighted
            RecordingPainter painter = paint(scene);
            // The highlighted word is drawn as its own text, so "North details" paints as "North"
            // and " details".
            Assert.NotNull(painter.find("North"));
            Assert.NotNull(painter.find(" details"));
        }

        [Fact]
        public void DrillThroughReadsTheTargetsOfThePageAndTheContextOfTheNode()
        {
            VMScene scene = page(sceneManager(open(EngineReport.sales())), 0);
            scene.Selection.select(selectable(scene, "North details"));
            // The drill through command bit is set only once a node with drill data is selected.
            // The target labels and CM path come from the page, while the "Region=North;"
            // parameters come from the node's drill context.
            Assert.NotEqual(0L, scene.EnabledCommands & VM.COMMAND_DRILL_THROUGH);

            VMDrillHelper helper = new VMDrillHelper(scene);

            Assert.Equal(new string[] { "Details" }, helper.DrillTargetLabels);
            Assert.Equal("/content/report[@name='Details']", helper.getSelectedTargetCMPath(0));
            ArrayList contexts = scene.Selection.SelectedNode.getDrillContext(scene);
            Assert.Single(contexts);
            Assert.Equal("Region=North;", ((DrillContext) contexts[0]).generateDrillParamsString());
        }

        [Fact]
        public void DrillUpDownReadsTheContextAndWidgetOfTheNode()
        {
            VMScene scene = page(sceneManager(open(EngineReport.sales())), 0);
            scene.Selection.select(selectable(scene, "Year 2024"));
            // Selecting the "Year 2024" group enables drill up, and the helper reads the member
            // context and widget id 7 that the report gave the group.
            Assert.NotEqual(0L, scene.EnabledCommands & VM.COMMAND_DRILL_UP);

            VMDrillUpDownHelper helper = new VMDrillUpDownHelper(scene);

            Assert.Equal("[Sales].[Years].[2024]", helper.Context);
            Assert.Equal(7, helper.WidgetID);
        }

        [Fact]
        public void KeysMoveBetweenTheSpotsOfAChartLaidOutAtTheChartsSize()
        {
            SceneManager manager = sceneManager(open(EngineReport.chart()));
            VMScene scene = page(manager, 0);
            // Selectable 1 of page 0 is the chart; focusing it builds a scene whose selectables
            // are only the chart's spots.
            scene.Selection.select(scene.Selection.getSelectable(1));
            VMScene chart = manager.focusSelectedObject(CX, CY, new RecordingPainter(), null, 0, ITaskMonitor_Fields.NULL);

            // the chart's image is left out: its three spots sit at 1/4, 2/4 and 3/4 of 200 by 100
            Assert.Equal(3, chart.Selection.SelectableCount);
            VMRect area = chart.Selection.getSpot(0).Parent.getAbsoluteRect();
            for (int i = 0; i < 3; i++)
            {
                VMRect spot = chart.Selection.getSpot(i).getAbsoluteRect();
                // With integer division, the spots sit at 199 * 1 / 4 = 49, 99 and 149 across and
                // at 99 / 2 = 49 down. Each spot's corner lies 4 left of and above that point,
                // giving offsets 45, 95 and 145 across and 45 down.
                Assert.Equal(199 * (i + 1) / 4 - 4, spot.x - area.x);
                Assert.Equal(99 / 2 - 4, spot.y - area.y);
            }

            // The first spot starts selected; right twice reaches the third and left steps back
            // one, so keys follow the spots' order across the chart.
            Assert.Same(chart.Selection.getSpot(0), chart.Selection.SelectedNode);
            chart.sendKey(VM.KEY_RIGHT, 1, 5);
            chart.sendKey(VM.KEY_RIGHT, 1, 5);
            Assert.Same(chart.Selection.getSpot(2), chart.Selection.SelectedNode);
            chart.sendKey(VM.KEY_LEFT, 1, 5);
            Assert.Same(chart.Selection.getSpot(1), chart.Selection.SelectedNode);
        }
    }
}

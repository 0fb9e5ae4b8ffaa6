/*
 * Reads the metadata and page layout of a render through an IVMReader and builds VMScene objects
 * for a whole page, a single focused node, or a row or column focus. openRender must run first,
 * because every page lookup and scene build reads reader and m_startAddress. Pages are found on
 * demand by scanning code records for start- and end-of-page instructions, and each is cached in
 * m_pageList. buildSceneFromScenePath rebuilds a nested view by replaying a scene path segment by
 * segment, each segment building a new scene from the one before.
 */
using System;
using com.prirevia.mobile.model.data;
using com.prirevia.mobile.client;
using com.prirevia.mobile.common;
using com.prirevia.mobile.task;
using com.prirevia.mobile.vm.render;

namespace com.prirevia.mobile.vm
{
	public class VMRender
	{
		/// <summary>
		/// A scene path is a list of segments joined by '-', each a focus letter followed by a node
		/// path, e.g. "fX-rY-cZ".
		/// </summary>
		public const char SCENEPATHCHAR_DELIMITER = '-';
		public const char SCENEPATHCHAR_FOCUS_OBJECT = 'f';
		public const char SCENEPATHCHAR_FOCUS_COLUMN = 'c';
		public const char SCENEPATHCHAR_FOCUS_ROW = 'r';

		private static readonly Type CLASS = typeof(VMRender);

		private Render meta = new Render();

		/// <summary>
		/// Address returned by onReaderOpen, where the meta scan and the first page search begin.
		/// </summary>
		private int m_startAddress;

		private String m_timestamp;

		private int m_version;

		private String m_gatewayUrl;

		private int m_sourceCode;

		/// <summary>
		/// Pages in the order they were found by scanning.
		/// </summary>
		private CMList m_pageList;

		public virtual Render Meta
		{
			get 
			{
				return meta;
			}
		}

		public virtual int RenderId
		{
			get 
			{
				if (meta == null)
				{
					return - 1;
				}
				return meta.renderID;
			}
		}

		public virtual String GatewayUrl
		{
			get 
			{
				return m_gatewayUrl;
			}
		}

		public virtual String Timestamp
		{
			get 
			{
				return m_timestamp;
			}
		}

		public virtual int Version
		{
			get 
			{
				return m_version;
			}
		}

		public virtual int PageCount
		{
			get 
			{
				return meta.pageCount;
			}    
		}

		public virtual int SourceCode
		{
			get 
			{
				return m_sourceCode;
			}
		}

		public virtual byte[] SmallThumbnailImage
		{
			get 
			{
				return meta.smallThumbnailImage;
			}
		}

		public virtual byte[] DashboardImage
		{
			get 
			{
				return meta.dashboardImage;
			}
		}

		public virtual String Description
		{
			get 
			{
				return meta.description;
			}
		}

		/// <summary>
		/// openRender may replace this with a VMMemDatabase built from the reader that was passed
		/// in.
		/// </summary>
		public IVMReader reader;

		public VMRender()
		{
			m_pageList = new CMList(5);
		}

		public virtual void openRender(int renderID, IVMReader aReader)
		{
			this.reader = aReader;

			meta.renderID = renderID;
			m_startAddress = reader.onReaderOpen();

			loadMeta();

			int pageCount = PageCount;
			// A page count of zero triggers a reload through VMMemDatabase, and the meta is read
			// again from it.
			if (pageCount == 0)
			{
				VMMemDatabase memDb = VMMemDatabase.fromReader(reader);
				reader = memDb;

				m_startAddress = reader.onReaderOpen();
				loadMeta();
				pageCount = PageCount;
			}

			if (VM.wouldLog(CLASS, VM.DEBUG))
			{
				VM.log(CLASS, VM.DEBUG, "pages loaded: " + pageCount);
			}
		}

		/// <summary>
		/// Always starts from the page scene, and a null or empty path returns it unchanged. Three
		/// passes follow in fixed order: object, row, column. Each pass consumes consecutive
		/// leading segments with its letter, so segments out of order are skipped. For "rX-fY",
		/// pass 1 consumes "rX", and "fY" matches no later pass and is ignored.
		/// </summary>
		public virtual VMScene buildSceneFromScenePath(int pageIndex, String scenePath, int cxViewport, int cyViewport, IVMPainter painter, IVMSceneHost host, IClientApplication clientApplication, IVMCache cache, ITaskMonitor taskMonitor)
		{

			VMScene scene = buildPageScene(pageIndex, cxViewport, cyViewport, painter, host, clientApplication, cache, taskMonitor);

			if (scenePath == null || scenePath.Equals(""))
			{
				return scene;
			}

			if (VM.wouldLog(CLASS, VM.VERBOSE))
			{
				VM.log(CLASS, VM.VERBOSE, "cracking scene path: " + scenePath);
			}

			for (int i = 0; i < 3; i++)
			{

				char focus = '\u0000';
				if (scenePath == null || scenePath.Equals(""))
				{
					break;
				}
				switch (i)
				{

					case 0 : 
						focus = SCENEPATHCHAR_FOCUS_OBJECT;
						break;

					case 1 : 
						focus = SCENEPATHCHAR_FOCUS_ROW;
						break;

					case 2 : 
						focus = SCENEPATHCHAR_FOCUS_COLUMN;
						break;
				}

				// For "fA-rB" the delimiter is at index 2, so nodePath is "A" and the rest is
				// "rB". A last segment without a delimiter takes everything after its letter and
				// ends the path.
				while (scenePath != null && scenePath[0] == focus)
				{

					// select the node indicated in scenepath
					int delimiter = scenePath.IndexOf(SCENEPATHCHAR_DELIMITER, 1);

					String nodePath;
					if (delimiter == - 1)
					{
						nodePath = scenePath.Substring(1);
						scenePath = null; // fall thru
					}
					else
					{
						nodePath = scenePath.Substring(1, delimiter - 1);
						scenePath = scenePath.Substring(delimiter + 1);
						// A trailing delimiter leaves an empty rest, and that is turned into null
						// so the loop never indexes an empty string.
						if (scenePath.Equals(""))
						{
							scenePath = null; // fall thru
						}
					}

					Node node = NodeFinder.findNodeByNodePath(scene, nodePath);
					// The node is selected before the build because buildFocusScene works from the
					// parent scene's current selection.
					scene.Selection.select(node);

					// create a view for the scene
					switch (focus)
					{

						case SCENEPATHCHAR_FOCUS_OBJECT : 
							scene = buildObjectScene(scene, node, cxViewport, cyViewport, painter, host, clientApplication, cache, taskMonitor);
							break;

						case SCENEPATHCHAR_FOCUS_ROW : 
							scene = buildFocusScene(scene, Focus.ROW, cxViewport, cyViewport, painter, host, taskMonitor);
							break;

						case SCENEPATHCHAR_FOCUS_COLUMN : 
							scene = buildFocusScene(scene, Focus.COLUMN, cxViewport, cyViewport, painter, host, taskMonitor);
							break;
					}

					if (VM.wouldLog(CLASS, VM.VERBOSE))
					{
						VM.log(CLASS, VM.VERBOSE, "- new scene: " + scene.ScenePath);
					}
				}
			}

			return scene;
		}

		/// <summary>
		/// Throws for an unknown page. The scene gets an empty path and is built from the page's
		/// start address up to the end-of-page instruction, with no fixed end address.
		/// </summary>
		public virtual VMScene buildPageScene(int pageIndex, int cxViewport, int cyViewport, IVMPainter painter, IVMSceneHost host, IClientApplication clientApplication, IVMCache cache, ITaskMonitor taskMonitor)
		{

			Page page = findPage(pageIndex);
			if (page == null)
			{
				throw new CMException(CMErrors.VM_BAD_PARAMETER, "invalid page number: " + pageIndex);
			}

			VMScene scene = new VMScene(this, pageIndex, "", 1, cxViewport, cyViewport, host, clientApplication, cache);

			SceneBuilder builder = new SceneBuilder(scene);
			builder.buildScene(page.startAddress, - 1, VMOpcodeHelper.INSTRUCTION_EOP, painter, taskMonitor);

			return scene;
		}

		/// <summary>
		/// Only the page index is taken from the parent. The new path is 'f' plus the node path,
		/// not added onto the parent's path. The build covers the node's start to end addresses.
		/// </summary>
		public virtual VMScene buildObjectScene(VMScene parentScene, Node focusNode, int cxViewport, int cyViewport, IVMPainter painter, IVMSceneHost host, IClientApplication clientApplication, IVMCache cache, ITaskMonitor taskMonitor)
		{

			if (parentScene == null)
			{
				throw new CMException(CMErrors.VM_BAD_PARAMETER, "null parent scene");
			}
			if (focusNode == null)
			{
				throw new CMException(CMErrors.VM_BAD_PARAMETER, "null selected node");
			}

			// focus on single node
			int startAddress = focusNode.StartAddress;
			int endAddress = focusNode.EndAddress;

			String scenePath = SCENEPATHCHAR_FOCUS_OBJECT + focusNode.NodePath;

			VMScene scene = new VMScene(this, parentScene.PageIndex, scenePath, 2, cxViewport, cyViewport, host, clientApplication, cache);

			SceneBuilder builder = new SceneBuilder(scene);
			builder.buildScene(startAddress, endAddress, - 1, painter, taskMonitor);

			return scene;
		}

		/// <summary>
		/// Requires a selection in the parent. The path is the parent's path, '-', 'c' or 'r', then
		/// the selected node's path; e.g. parent "fA" with a row focus on node B gives "fA-rB".
		/// Building is handed to a SceneBuilder over the parent scene.
		/// </summary>
		public virtual VMScene buildFocusScene(VMScene parentScene, int focus, int cxViewport, int cyViewport, IVMPainter painter, IVMSceneHost host, ITaskMonitor taskMonitor)
		{

			if (parentScene == null)
			{
				throw new CMException(CMErrors.VM_BAD_PARAMETER, "null parent scene");
			}
			if (parentScene.Selection.SelectedNode == null)
			{
				throw new CMException(CMErrors.VM_BAD_PARAMETER, "nothing selected in parent");
			}

			String newPath = parentScene.ScenePath;

			// delimiter
			newPath += SCENEPATHCHAR_DELIMITER;

			String msg;

			switch (focus)
			{

				case com.prirevia.mobile.vm.Focus.COLUMN : 
					newPath += SCENEPATHCHAR_FOCUS_COLUMN;
					break;

				case com.prirevia.mobile.vm.Focus.ROW : 
					newPath += SCENEPATHCHAR_FOCUS_ROW;
					break;

				default : 
					msg = "invalid focus: " + focus;
					if (VM.wouldLog(CLASS, VM.WARN))
					{
						VM.log(CLASS, VM.WARN, msg);
					}
					throw new CMException(CMErrors.VM_BAD_PARAMETER, msg);

			}

			newPath += parentScene.Selection.SelectedNode.NodePath;

			SceneBuilder builder = new SceneBuilder(parentScene);
			VMScene focusScene = builder.buildFocusScene(newPath, focus, cxViewport, cyViewport, painter, host, taskMonitor);

			return focusScene;
		}

		/// <summary>
		/// Uses the same cached page lookup as buildPageScene, and throws for an unknown page.
		/// </summary>
		public virtual int getPageStartAddress(int pageIndex)
		{

			Page page = findPage(pageIndex);
			if (page == null)
			{
				throw new CMException(CMErrors.VM_BAD_PARAMETER, "invalid page number: " + pageIndex);
			}

			return page.startAddress;
		}

		/// <summary>
		/// Reads consecutive code records from m_startAddress, one meta value each, and stops at
		/// the first non-meta instruction or when the reader cannot load an address. p1 picks the
		/// field, and p2 is either the value itself or an id for onReaderLoadString or
		/// onReaderLoadBlob. Fields absent from a scan keep their earlier values, including values
		/// from a previous scan.
		/// </summary>
		private void loadMeta()
		{
			int pc = m_startAddress;

			CodeRecord code = new CodeRecord();
			for (; ; )
			{

				// load code
				if (!(reader.onReaderLoadCode(pc, code)))
				{
					break;
				}
				int instruction = VMOpcodeHelper.decodeOpcodeToInstruction(code.opcode);

				if (instruction != VMOpcodeHelper.INSTRUCTION_META)
				{
					return ;
				}

				// load meta
				switch (code.p1)
				{

					case VMOpcodeHelper.OPCODE_META_TIMESTAMP : 
						m_timestamp = reader.onReaderLoadString(code.p2);
						// With no timestamp string, the render time becomes the current local
						// time.
						if (m_timestamp == null)
						{
							meta.renderTime = DateTime.Now;
						}
						else
						{
							meta.renderTime = CMStringHelper.parseDateTime(m_timestamp);
						}
						break;

					case VMOpcodeHelper.OPCODE_META_RENDERLABEL : 
						meta.label = CMUrlHelper.decodeSourcePathElement(reader.onReaderLoadString(code.p2));
						break;

					case VMOpcodeHelper.OPCODE_META_VERSION : 
						m_version = code.p2;
						break;

					case VMOpcodeHelper.OPCODE_META_PATH : 
						meta.sourcePath = reader.onReaderLoadString(code.p2);							
						break;

					case VMOpcodeHelper.OPCODE_META_GATEWAYURL : 
						m_gatewayUrl = reader.onReaderLoadString(code.p2);							
						break;

					case VMOpcodeHelper.OPCODE_META_CMPATH : 
						meta.cmPath = reader.onReaderLoadString(code.p2);							
						break;

					case VMOpcodeHelper.OPCODE_META_IDENTIFIER : 
						meta.identifier = reader.onReaderLoadString(code.p2);
						// Both the identifier and the store id are loaded from the same string id.
						meta.storeID = reader.onReaderLoadString(code.p2);
						break;

					case VMOpcodeHelper.OPCODE_META_PAGECOUNT : 
						meta.pageCount = code.p2;
						break;

					case VMOpcodeHelper.OPCODE_META_STATUS : 
						meta.status = code.p2;
						break;

					case VMOpcodeHelper.OPCODE_META_DRILLPARAMSSTRING : 
						meta.drillParamsStr = reader.onReaderLoadString(code.p2);							
						break;

					case VMOpcodeHelper.OPCODE_META_RENDERSOURCECODE : 
						m_sourceCode = code.p2;
						meta.sourceCode = code.p2;
						break;

					case VMOpcodeHelper.OPCODE_META_RENDERTHUMBNAIL : 
						// A p2 of -1 loads no image, leaving the field as it was.
						if (code.p2 != - 1)
						{
							meta.smallThumbnailImage = reader.onReaderLoadBlob(code.p2);
						}
						break;

					case VMOpcodeHelper.OPCODE_META_DASHBOARDTHUMBNAIL : 
						if (code.p2 != - 1)
						{
							meta.dashboardImage = reader.onReaderLoadBlob(code.p2);
						}
						break;

					case VMOpcodeHelper.OPCODE_META_DESCRIPTION : 
						meta.description = reader.onReaderLoadString(code.p2);
						break;

					// Unknown meta kinds are logged and skipped, and the scan goes on to the next
					// record.
					default : 
						if (VM.wouldLog(CLASS, VM.INFO))
						{
							VM.log(CLASS, VM.INFO, "ignoring unknown meta: " + code.p1);
						}
						break;
				}

				pc++;
			}
		}

		/// <summary>
		/// Pages are found by scanning for start-of-page instructions and are cached in order, so a
		/// lookup past the cache resumes from the end of the last cached page. A page is the one
		/// whose start-of-page carries its number, which finds it in a database of the whole render
		/// and in the database of that one page alike. A page not found returns null.
		/// </summary>
		private Page findPage(int pageIndex)
		{

			// Negative numbers return null without any scanning.
			if (pageIndex < 0)
			{
				return null;
			}

			// try retrieving the cached CMList entry
			Page page;
			for (int i = 0; i < m_pageList.size(); i++)
			{
				page = (Page)m_pageList.elementAt(i);
				if (page.pageNumber == pageIndex)
				{
					return page;
				}
			}

			// find page; page pointers are cached
			int endAddress;
			// The search resumes after the last cached page. Every page passed over is cached too,
			// so later lookups for earlier pages are served from the list.
			if (m_pageList.size() == 0)
			{
				endAddress = m_startAddress;
			}
			else
			{
				page = (Page)m_pageList.elementAt(m_pageList.size() - 1);
				endAddress = page.endAddress;
			}

			CodeRecord code = new CodeRecord();
			int startAddress = findInstruction(endAddress, VMOpcodeHelper.INSTRUCTION_SOP, 0);
			while (startAddress >= 0)
			{

				// The start-of-page record's p1 is taken as the page number.
				reader.onReaderLoadCode(startAddress, code);
				page = new Page();
				page.pageNumber = code.p1;
				page.startAddress = startAddress;
				// Set to -1 when no end-of-page instruction is found before a stop.
				page.endAddress = findInstruction(startAddress, VMOpcodeHelper.INSTRUCTION_EOP, 0);

				m_pageList.pushLast(page);
				if (page.pageNumber == pageIndex)
				{
					return page;
				}

				startAddress = findInstruction(page.endAddress, VMOpcodeHelper.INSTRUCTION_SOP, 0);
			}

			return null;
		}

		// returns -1 if not found
		private int findInstruction(int startAddress, int instruction, int stopInstruction)
		{

			CodeRecord record = new CodeRecord();

			// The start address is tested first, then each later address one at a time. Scanning
			// stops with -1 at stopInstruction, at a NOP, or when the reader cannot load the
			// address.
			int pc = startAddress;

			while (reader.onReaderLoadCode(pc, record))
			{

				int instructionCode = VMOpcodeHelper.decodeOpcodeToInstruction(record.opcode);
				if (instructionCode == instruction)
				{
					return pc;
				}
				if (instructionCode == stopInstruction || instructionCode == VMOpcodeHelper.INSTRUCTION_NOP)
				{
					break;
				}

				pc++;
			}

			return - 1;
		}

		/// <summary>
		/// After a reload in openRender this disposes the VMMemDatabase, not the reader that was
		/// passed in.
		/// </summary>
		public virtual void dispose()
		{
			reader.dispose();
		}

		/// <summary>
		/// Start and end addresses are those of the page's start-of-page and end-of-page records.
		/// </summary>
		private class Page
		{
			internal int pageNumber;
			internal int startAddress;
			internal int endAddress;

			public Page()
			{
			}
		}
	}
}

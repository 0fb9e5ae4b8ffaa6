using System;
using System.Collections;
using com.prirevia.mobile.common;

namespace com.prirevia.mobile.vm.render
{

    /// <summary>The state of the size, layout and paint passes over a node tree.
    ///
    /// Pushing a node offsets the painter by the node's rectangle (when painting), saves the style
    /// and runs the node's code up to its first child, so that font, colours, borders and size
    /// instructions apply to the node and its children. Popping runs the rest of the node's code,
    /// ends the node's size or paint, and restores the style and the painter.
    /// </summary>
    ///
    public class RenderState : State
    {

	/// <summary>The exec mode of the paint pass</summary>
	///
	public const int STATE_PAINT = 3;

	/// <summary>Measured to compare text sizes between layouts</summary>
	///
	private const string SAMPLE_TEXT = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";

	/// <summary>A stack with a Java-style pop</summary>
	///
	public class AnonymousClassStack : ArrayList
	{
	    public virtual void push(object o)
	    {
		Add(o);
	    }

	    public virtual object pop()
	    {
		object o = this[Count - 1];
		RemoveAt(Count - 1);
		return o;
	    }
	}

	/// <summary>The style in force while a node is current</summary>
	///
	private class Style
	{
	    internal int font;
	    internal int textColor;
	    internal int backColor;
	    internal int flow;
	    internal int[] borderColors;
	    internal bool[] borderDisplay;
	    internal VMRect clipRect;
	    internal int dx;
	    internal int dy;
	}

	/// <summary>The painter in use (also read as Painter)</summary>
	///
	public IVMPainter painter;

	private VMRect clipRect;
	private int pageWidth;
	private int zoomLevel;
	private double zoomScale;
	private bool layoutToViewport;
	private int sampleTextSize = - 1;
	private double widthConversion;
	private bool paintSelection = true;

	private int font = VM.FONT_NORMAL;
	private int textColor = VMColor.DEFAULT_TEXT_COLOR;
	private int backColor = IVMColor_Fields.NODE_CLEAR_COLOR;
	private int flow = VM.FLOW_LEFT_TO_RIGHT;
	private int[] borderColors = new int[]{VMColor.DEFAULT_BORDER_COLOR, VMColor.DEFAULT_BORDER_COLOR, VMColor.DEFAULT_BORDER_COLOR, VMColor.DEFAULT_BORDER_COLOR};
	private bool[] borderDisplay = new bool[]{true, true, true, true};

	/// <summary>The width and height set by the Size instruction, per node</summary>
	///
	private Hashtable sizes = new Hashtable();

	private AnonymousClassStack styles = new AnonymousClassStack();

	public RenderState(int exec, IVMReader reader, IVMPainter painter, VMRect clipRect, int pageWidth)
	    : this(exec, reader, painter, clipRect, pageWidth, pageWidth, 100, 1.0, null, 0, false, - 1)
	{
	}

	/// <param name="unzoomedSampleTextSize">the sample text size of the unzoomed layout, or -1</param>
	///
	public RenderState(int exec, IVMReader reader, IVMPainter painter, VMRect clipRect, int pageWidth, int viewportWidth, int zoomLevel, double zoomScale, MobileServiceProxy mobileServiceProxy, int tileSize, bool layoutToViewport, int unzoomedSampleTextSize)
	    : base(exec, reader)
	{
	    this.painter = painter;
	    this.clipRect = clipRect;
	    this.pageWidth = pageWidth;
	    this.zoomLevel = zoomLevel;
	    this.zoomScale = zoomScale;
	    this.layoutToViewport = layoutToViewport;
	    // Sizes given by the report follow the text: they grow as the sample text grows against
	    // the unzoomed layout.
	    if (unzoomedSampleTextSize > 0)
		widthConversion = ((double) SampleTextSize) / unzoomedSampleTextSize;
	    else
		widthConversion = zoomScale;
	}

	public virtual IVMPainter Painter
	{
	    get
	    {
		return painter;
	    }
	}

	public virtual int Exec
	{
	    get
	    {
		return exec;
	    }
	}

	/// <summary>The absolute rectangle to paint, or null for all</summary>
	///
	public virtual VMRect ClipRect
	{
	    get
	    {
		return clipRect;
	    }
	}

	/// <summary>Any zoom level other than 100 percent counts as zoomed</summary>
	///
	public virtual bool Zoomed
	{
	    get
	    {
		return zoomLevel != 100;
	    }
	}

	public virtual double ZoomScale
	{
	    get
	    {
		return zoomScale;
	    }
	}

	public virtual int PageWidth
	{
	    get
	    {
		return pageWidth;
	    }
	}

	/// <summary>The factor from report sizes to this layout's pixels</summary>
	///
	public virtual double WidthConversion
	{
	    get
	    {
		return widthConversion;
	    }
	}

	public virtual bool LayoutToViewport
	{
	    get
	    {
		return layoutToViewport;
	    }
	}

	/// <summary>The width of a sample text in the normal font at the scale text is drawn</summary>
	///
	public virtual int SampleTextSize
	{
	    get
	    {
		if (sampleTextSize == - 1)
		{
		    double scale = Zoomed && painter.isSupportedTextScale(zoomScale) ? zoomScale : 1;
		    painter.setFont(VM.FONT_NORMAL, scale);
		    sampleTextSize = painter.getWidth(SAMPLE_TEXT);
		}
		return sampleTextSize;
	    }
	}

	/// <summary>Whether the current node is the scene's selected node</summary>
	///
	public virtual bool Selected
	{
	    get
	    {
		Node node = CurrentNode;
		return paintSelection && node != null && node == selectedNode(node);
	    }
	}

	/// <summary>Whether an ancestor of the current node is the scene's selected node</summary>
	///
	public virtual bool AncestorSelected
	{
	    get
	    {
		Node node = CurrentNode;
		if (!paintSelection || node == null)
		    return false;
		Node selected = selectedNode(node);
		for (Node n = node.Parent; n != null; n = n.Parent)
		{
		    if (n == selected)
			return true;
		}
		return false;
	    }
	}

	/// <summary>Whether the current node or an ancestor is tagged by a find</summary>
	///
	public virtual bool AncestorTagged
	{
	    get
	    {
		Node node = CurrentNode;
		if (node == null || node.getScene() == null || TagString == null)
		    return false;
		Selection selection = node.getScene().Selection;
		for (Node n = node; n != null; n = n.Parent)
		{
		    if (selection.isTagged(n))
			return true;
		}
		return false;
	    }
	}

	/// <summary>The text found in the scene, lower case, or null</summary>
	///
	public virtual string TagString
	{
	    get
	    {
		Node node = CurrentNode;
		if (node == null || node.getScene() == null || node.getScene().Selection.TagString == null)
		    return null;
		return node.getScene().Selection.TagString.ToLower();
	    }
	}

	public virtual int TextColor
	{
	    get
	    {
		return textColor;
	    }
	    set
	    {
		textColor = value;
	    }
	}

	public virtual int BackColor
	{
	    get
	    {
		return backColor;
	    }
	    set
	    {
		backColor = value;
	    }
	}

	/// <summary>The font style flags, VM.FONT_*</summary>
	///
	public virtual int Font
	{
	    get
	    {
		return font;
	    }
	    set
	    {
		font = value;
	    }
	}

	public virtual int Flow
	{
	    set
	    {
		flow = value;
	    }
	}

	/// <summary>False keeps selection marks out of the painting</summary>
	///
	public virtual bool PaintSelection
	{
	    set
	    {
		paintSelection = value;
	    }
	}

	/// <summary>The colours of the left, top, right and bottom borders</summary>
	///
	public virtual int[] BorderColors
	{
	    get
	    {
		return borderColors;
	    }
	}

	public virtual void setBorderColor(int side, int color)
	{
	    borderColors[side] = color;
	}

	/// <summary>Which of the left, top, right and bottom borders are drawn</summary>
	///
	public virtual bool[] getBorderDisplay()
	{
	    return borderDisplay;
	}

	public virtual void setBorderDisplay(int side, bool display)
	{
	    borderDisplay[side] = display;
	}

	/// <summary>Gives the current node a width and height in report pixels</summary>
	///
	public virtual void setSize(int cx, int cy)
	{
	    if (CurrentNode != null)
		sizes[CurrentNode] = new int[]{cx, cy};
	}

	/// <summary>The width the report gives the node in this layout, or 0</summary>
	///
	public virtual int getWidth(Node node)
	{
	    int[] size = (int[]) sizes[node];
	    return size == null ? 0 : (int) (size[0] * widthConversion);
	}

	private int getHeight(Node node)
	{
	    int[] size = (int[]) sizes[node];
	    return size == null ? 0 : (int) (size[1] * widthConversion);
	}

	private bool Painting
	{
	    get
	    {
		return exec == STATE_PAINT || exec == VM.EXEC_ZOOM_PAINT;
	    }
	}

	private static Node selectedNode(Node node)
	{
	    return node.getScene() == null ? null : node.getScene().Selection.SelectedNode;
	}

	public override void pushCurrentNode(Node node)
	{
	    pushCurrentNode(node, null);
	}

	/// <param name="clip">a rectangle relative to the node that limits its painting, or null</param>
	///
	public virtual void pushCurrentNode(Node node, VMRect clip)
	{
	    Style style = new Style();
	    style.font = font;
	    style.textColor = textColor;
	    style.backColor = backColor;
	    style.flow = flow;
	    style.borderColors = (int[]) borderColors.Clone();
	    style.borderDisplay = (bool[]) borderDisplay.Clone();
	    style.clipRect = clipRect;
	    if (Painting)
	    {
		VMRect rect = node.getRenderRect(this);
		style.dx = rect.x;
		style.dy = rect.y;
		painter.addOffset(style.dx, style.dy);
	    }
	    styles.push(style);

	    if (clip != null)
	    {
		VMRect absoluteClip = node.relativeToAbsolute(clip, this);
		if (clipRect != null)
		    absoluteClip.intersectRect(clipRect);
		clipRect = absoluteClip;
	    }

	    base.pushCurrentNode(node);
	    Executive.executeNodeEnter(node, this);
	}

	public override void popCurrentNode(int endAddressOffset)
	{
	    Node node = CurrentNode;
	    if (node != null)
	    {
		Executive.executeNodeExit(node, this);
		if (exec == VM.EXEC_SIZE)
		    node.onSizeEnd(getWidth(node), getHeight(node), this);
		else if (Painting)
		    node.onPaintEnd(this);
	    }
	    base.popCurrentNode(endAddressOffset);

	    Style style = (Style) styles.pop();
	    font = style.font;
	    textColor = style.textColor;
	    backColor = style.backColor;
	    flow = style.flow;
	    borderColors = style.borderColors;
	    borderDisplay = style.borderDisplay;
	    clipRect = style.clipRect;
	    if (style.dx != 0 || style.dy != 0)
		painter.addOffset(- style.dx, - style.dy);
	}

	public override void dispose()
	{
	    sizes.Clear();
	    styles.Clear();
	    base.dispose();
	}
    }
}

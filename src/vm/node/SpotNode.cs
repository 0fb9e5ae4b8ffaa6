namespace com.prirevia.mobile.vm.node
{
    /// <summary>
    /// This class represents one spot used for spot navigation.
    /// <para>It is used for spot navigation only.</para>
    /// </summary>
    public class SpotNode : Node
    {
        /// <summary>
        /// Spot outlines are never drawn unless this constant is switched on; the spot is painted
        /// only when selected.
        /// </summary>
        private const bool DEBUG_SHOW_SPOTS = false;
        /// <summary>
        /// A spot is laid out as a fixed 8 by 8 box centred on its normalized point, so layout
        /// subtracts half of each size.
        /// </summary>
        private const int SPOT_CX = 8;
        private const int SPOT_CY = 8;

        /// <summary>
        /// Index and the four neighbour links start at -1; the values are stored and handed out
        /// here but never read or checked by this class.
        /// </summary>
        private int index = -1;
        private int leftSpot = -1;
        private int upSpot = -1;
        private int rightSpot = -1;
        private int downSpot = -1;

        /// <summary>
        /// Fractions of the host node's width and height, kept as given; nothing here limits them
        /// to the 0..1 range.
        /// </summary>
        private double normalizedX;
        private double normalizedY;

        /// <summary>
        /// The spot is a regular node.
        /// </summary>
        public override bool Selectable
        {
            get { return true; }
        }

        /// <summary>
        /// Provides the key event handler bases on some node context.
        /// </summary>
        public override IKeyHandler KeyHandler
        {
            get {
                // Inside a group node of group type 5 the group's shared spot key handler takes
                // over, so arrow keys move between sibling spots instead of through the node tree.
                if (Parent != null
                    && Parent.Type == 4
                    && ((GroupNode)Parent).GroupType == 5) {

                    return ((GroupNode)Parent).SpotKeyHandler;
                }
                else {
                    return base.KeyHandler;
                }
            }
        }

        IMouseHandler mouseHandler;
        /// <summary>
        /// Provide its own mouse event handler.
        /// </summary>
        public override IMouseHandler MouseHandler {
            get {
                // Created lazily on first use and then reused, so every mouse event for this spot
                // reaches the same handler.
                if (mouseHandler == null) {
                    mouseHandler = new SpotMouseHandler(getScene());
                }
                return mouseHandler;
            }
        }

        /// <summary>
        /// A numeric value to indicate the index of this spot.
        /// </summary>
        public virtual int Index
        {
            get { return index; }
            set { this.index = value; }
        }

        /// <summary>
        /// A numeric value to indicate the spot to this spot's left side.
        /// </summary>
        public virtual int LeftSpot
        {
            get { return leftSpot; }
            set { leftSpot = value; }
        }

        /// <summary>
        /// A numeric value to indicate the spot to this spot's up side.
        /// </summary>
        public virtual int UpSpot
        {
            get { return upSpot; }
            set { upSpot = value; }
        }

        /// <summary>
        /// A numeric value to indicate the spot to this spot's right side.
        /// </summary>
        public virtual int RightSpot
        {
            get { return rightSpot; }
            set { rightSpot = value; }
        }

        /// <summary>
        /// A numeric value to indicate the spot to this spot's down side.
        /// </summary>
        public virtual int DownSpot
        {
            get { return downSpot; }
            set { this.downSpot = value; }
        }

        /// <summary>
        /// Constructs a new SpotNode
        /// </summary>
        /// <param name="normalizedX">
        /// An float number refers to the x position of spot inside the host node.
        /// </param>
        /// <param name="normalizedY">
        /// An float number refers to the y position of spot inside the host node.
        /// </param>
        public SpotNode(double normalizedX, double normalizedY)
            : base(5, 1048592) {

            this.normalizedX = normalizedX;
            this.normalizedY = normalizedY;
        }

        /// <summary>
        /// Constructs a new SpotNode according to the other SpotNode.
        /// </summary>
        /// <param name="other">
        /// The template for this SpotNode.
        /// </param>
        public SpotNode(SpotNode other) : base(other) {
            this.normalizedX = other.normalizedX;
            this.normalizedY = other.normalizedY;
            this.index = other.index;
            this.leftSpot = other.leftSpot;
            this.upSpot = other.upSpot;
            this.rightSpot = other.rightSpot;
            this.downSpot = other.downSpot;
        }

        /// <summary>
        /// Clone this SpotNode.
        /// </summary>
        /// <returns>The cloned SpotNode</returns>
        public override Node cloneNode()
        {
            return new SpotNode(this);
        }

        /// <summary>
        /// Gets the log String.
        /// </summary>
        /// <param name="format">
        /// An integer numeric value to indicate the format of the log String.<para>Only need to support
        /// format VM.LOGTREEFORMAT_CSV.</para>
        /// </param>
        /// <param name="clipRect">An VMRect object for clipping the node in the log String.</param>
        /// <param name="trimmed">Whether the node is trimmed by the clipRect.</param>
        /// <param name="state">Provides the information for paint or build a report page.</param>
        public override string getLogLine(int format, VMRect clipRect, bool trimmed, render.RenderState state)
        {
            System.Text.StringBuilder logString = new System.Text.StringBuilder();

            // The CSV format puts a quote right after the "spot" tag; every other format puts a
            // space there, and the base class adds the rest of the line.
            logString.Append("spot");
            if (format == VM.LOGTREEFORMAT_CSV) {
                logString.Append("\"");
            }
            else {
                logString.Append(" ");
            }
            logString.Append(base.getLogLine(format, clipRect, trimmed, state));

            return logString.ToString();
        }

        /// <summary>
        /// Size the node.
        /// </summary>
        public virtual void size(VMScene scene)
        {
        }

        /// <summary>
        /// Layout the node.
        /// </summary>
        /// <param name="state">Provides the information for paint or build a report page.</param>
        /// <param name="x">A numeric value.</param>
        /// <param name="y">A numeric value.</param>
        public override void layout(render.RenderState state, int x, int y)
        {
            // A spot is positioned relative to its host, so an unparented spot is left wherever it
            // was.
            Node parentNode = Parent;

            if (parentNode == null) {
                return;
            }

            // Subtracting 1 keeps the spot's centre on the last pixel of the host. For example, a
            // host 101 wide with normalizedX 0.5 centres the spot at x 50.
            int cx = parentNode.LayoutRect.cx - 1;
            int cy = parentNode.LayoutRect.cy - 1;

            // A host that is one pixel wide or high, or smaller, gives no room, and the earlier
            // layout is kept.
            if (cx <= 0) {
                return;
            }
            if (cy <= 0) {
                return;
            }

            int nx = com.prirevia.mobile.common.CMMathHelper.multiplyIntByDouble(cx, this.normalizedX);
            int ny = com.prirevia.mobile.common.CMMathHelper.multiplyIntByDouble(cy, this.normalizedY);

            // Centres the box on the computed point. With ny 50 and height 8 the spot covers y 46
            // to 53 and can hang over the host's edge.
            setLayout(nx - SPOT_CX / 2, ny - SPOT_CY / 2, SPOT_CX, SPOT_CY, state);
        }

        /// <summary>
        /// Paint the node.
        /// </summary>
        /// <param name="renderState">Provides the information for paint or build a report page.</param>
        public override void paint(render.RenderState renderState)
        {
            // The push and the pop must stay paired even when nothing is drawn, so that the render
            // state's node stack stays balanced.
            renderState.pushCurrentNode(this);

            if (renderState.Selected) {
                paintSelection(renderState);
            }

            renderState.popCurrentNode(0);
        }

        /// <summary>
        /// Paint the node as in its "selected" state.
        /// </summary>
        /// <param name="state">Provides the information for paint or build a report page.</param>
        /// <seealso cref="paint"/>
        public override void paintSelection(render.RenderState state)
        {
            // The rectangle starts at 0,0 and takes only the size of the render rect, so drawing
            // happens in coordinates local to this spot.
            VMRect oRect = new VMRect();
            oRect.cx = getRenderRect(state).cx;
            oRect.cy = getRenderRect(state).cy;

            state.Painter.Color = VMColor.DEFAULT_BACK_COLOR;
            state.Painter.drawRect(oRect.x, oRect.y, oRect.cx, oRect.cy);

            // Three nested layers, each shrunk by one pixel per side: a background-coloured outer
            // frame, a selection border, then a filled interior.
            oRect.inflateRect(-1, -1);
            state.Painter.Color = VMColor.SELECTION_BORDER_COLOR;
            state.Painter.drawRect(oRect.x, oRect.y, oRect.cx, oRect.cy);

            state.Painter.Color = VMColor.SELECTION_FILL_COLOR;
            oRect.inflateRect(-1, -1);
            state.Painter.fillRect(oRect.x, oRect.y, oRect.cx, oRect.cy);
        }
    }
}

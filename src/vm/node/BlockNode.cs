namespace com.prirevia.mobile.vm.node
{
    using System;
    using INBase = com.prirevia.mobile.vm.instruction.INBase;
    using VM = com.prirevia.mobile.vm.VM;
    using VMPoint = com.prirevia.mobile.vm.VMPoint;
    using VMRect = com.prirevia.mobile.vm.VMRect;
    using RenderState = com.prirevia.mobile.vm.render.RenderState;
    
    public class BlockNode : Node
    {
        /// <summary>
        /// Block nodes always claim the full width.
        /// </summary>
        public override bool FullWidth
        {
            get
            {
                return true;
            }
            
        }

        public BlockNode() : base(TYPE_BLOCK, BLOCK_ISLINE)
        {
        }
        
		public BlockNode(BlockNode other):base((Node) other)
		{}
		
		public override Node cloneNode()
		{
			return new BlockNode(this);
		}

		public override System.String getLogLine(int format, VMRect clipRect, bool trimmed, RenderState state)
		{
			System.Text.StringBuilder buf = new System.Text.StringBuilder();
			if (format == VM.LOGTREEFORMAT_CSV)
			{
				buf.Append("block\"");
			}
			else
			{
				buf.Append("block ");
			}
			buf.Append(base.getLogLine(format, clipRect, trimmed, state));
			return buf.ToString();
		}

        /// <summary> apply preferred sizes here</summary>
        public override VMPoint getPreferredSize(RenderState state)
        {
            int cx;

            // Grows to at least the parent's preferred width. Without a parent, it grows to the
            // viewport width when the layout targets the viewport.
            if (Parent != null)
            {
                // some things happen to lay out better if we grow it to the parent
                // only do this when this node has the potential to grow beyond its parent
                cx = System.Math.Max(cx = Parent.PreferredSizeX, PreferredSizeX);
            }
            else if (state.LayoutToViewport)
            {
                // support: "render to fit" option, needed when printing
                // only do this when this node has the potential to grow beyond the viewport
                cx = System.Math.Max(getScene().Viewport.ViewportWidth, PreferredSizeX);
            }
            else
            {
                cx = PreferredSizeX;
            }

            int cy = PreferredSizeY;
            return (new VMPoint(cx, cy));
        }
		
		/// <summary> we want to ensure that the layout is the whole width, and to the left, since it
		/// may not be anchored by something as containing as a TD</summary>
		public override void  setLayout(int x, int y, int cx, int cy, RenderState state)
		{
			// Blocks are always placed at the left edge whatever x was passed in.
			x = 0;
			if (Parent != null)
			{
				cx = System.Math.Max(Parent.PreferredSizeX, cx);
			}
			else if (state != null && state.LayoutToViewport)
			{
				cx = System.Math.Max(getScene().Viewport.ViewportWidth, cx);
			}
			
			base.setLayout(x, y, cx, cy, state);
		}
	}
}

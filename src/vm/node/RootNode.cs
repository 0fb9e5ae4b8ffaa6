/*
 * Top node of a scene's tree. It is attached to its scene at construction, reports a margin of 0
 * and lays its children out with the vertical stack layout. Its log line is prefixed with "root".
 * In CSV format it also logs, at INFO, a header row naming the ten columns before the line is
 * built.
 */
namespace com.prirevia.mobile.vm.node
{
    using System;
    using CMException = com.prirevia.mobile.common.CMException;
    using INBase = com.prirevia.mobile.vm.instruction.INBase;
    using VM = com.prirevia.mobile.vm.VM;
    using VMPoint = com.prirevia.mobile.vm.VMPoint;
    using VMRect = com.prirevia.mobile.vm.VMRect;
    using RenderState = com.prirevia.mobile.vm.render.RenderState;
    using VMScene = com.prirevia.mobile.vm.VMScene;
    using StackLayout = com.prirevia.mobile.vm.layout.StackLayout;
    
    
    public class RootNode : Node
    {
        public override int Margin
        {
            get
            {
                return 0;
            }
            
        }

		
		/// <summary>
		/// Passes 0 for both base arguments and links the node to its scene straight away.
		/// </summary>
		public RootNode(VMScene scene) : base(0, 0)
		{
			setScene(scene);
		}
		
		public RootNode(RootNode other):base((Node) other)
		{}
		
		public override Node cloneNode()
		{
			return new RootNode(this);
		}
		
		public override com.prirevia.mobile.vm.layout.ILayout getLayout()
		{
			return com.prirevia.mobile.vm.layout.StackLayout.verticalInstance();
		}
		
		public override System.String getLogLine(int format, VMRect clipRect, bool trimmed, RenderState state)
		{
			System.Text.StringBuilder buf = new System.Text.StringBuilder();
			// The CSV header goes to the log, not into the returned string, and only when INFO
			// logging is enabled.
			if (format == VM.LOGTREEFORMAT_CSV)
			{
				System.Text.StringBuilder b = new System.Text.StringBuilder();
				b.Append("\"element\",");
				b.Append("\"path\",");
				b.Append("\"rel-top:x\",");
				b.Append("\"rel-top:y\",");
				b.Append("\"size:x\",");
				b.Append("\"size:y\",");
				b.Append("\"abs-top:x\",");
				b.Append("\"abs-top:y\",");
				b.Append("\"intersects\",");
				b.Append("\"text\"");
				if (VM.wouldLog(typeof(Node), com.prirevia.mobile.common.CMLogger_Fields.INFO))
				{
					VM.log(typeof(Node), com.prirevia.mobile.common.CMLogger_Fields.INFO, b.ToString());
				}
			}
			buf.Append("root");
			if (format == VM.LOGTREEFORMAT_CSV)
			{
				buf.Append("\"");
			}
			else
			{
				buf.Append(" ");
			}
			buf.Append(base.getLogLine(format, clipRect, trimmed, state));
			return buf.ToString();
		}
	}
}

namespace com.prirevia.mobile.vm.instruction
{
	using RenderState = com.prirevia.mobile.vm.render.RenderState;
	using State = com.prirevia.mobile.vm.render.State;

	/// <summary>
	/// Set background color: <0x57><color> <no parameters>.
	/// 
	/// Colors are RGB form (0-100% each), and are stored in little-endian form
	///          &lt;0x0F000000&gt; means color has gone unset
	/// 31        24        16         8         0
	/// +---------+---------+---------+---------+
	/// | unused  |   red   |  green  |  blue   |
	/// +---------+---------+---------+---------+
	/// </summary>
	public class INBackColor : INBase
	{
		public INBackColor() : base(87, "BackColor")
		{
		}

		public override void execute(State state, int p1, int p2)
		{
			switch (state.exec)
			{
				case BucketTypes_Fields.SCAN:
				case BucketTypes_Fields.RENDERING:
				case BucketTypes_Fields.BOUND_QUERYEDIT:
				{
					RenderState rendState = (RenderState) state;
					// This sentinel means no color was set, so the current background color is
					// kept rather than overwritten.
					if (p1 != 0x0F000000)
					{
						rendState.BackColor = p1;
					}
				}
					break;
				// Accepted in the bounding-box pass but has no effect there.
				case BucketTypes_Fields.BBOX:
					// Bounding boxes don't know about colors.
					break;
				default :
					return;

			}
		}
	}
}

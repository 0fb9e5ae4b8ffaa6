namespace com.prirevia.mobile.vm.layout
{
	using IVMToolkit = com.prirevia.mobile.vm.facade.IVMToolkit;
	using IVMPainter = com.prirevia.mobile.vm.render.IVMPainter;

	/// <summary>
	/// Geometry layout.
	/// </summary>
	public interface ILayout
	{

		/// <summary>
		/// Gets the type of layout (see LAYOUTTYPE_XXX).
		/// </summary>
		int LayoutType
		{
			get;

		}

		/// <summary>
		/// Do a layout calculation, storing the results in the object's geometry.
		/// </summary>
		/// <param name="engine">the object doing the layout code</param>
		/// <param name="x0">x-coordinate of anchoring point</param>
		/// <param name="y0">y-coordinate of anchoring point</param>
		/// <returns> true on success, false on failure </returns>
		bool computeLayout(IVMToolkit engine, IVMPainter painter, int x0, int y0);
	}

    public struct ILayout_Fields
    {
        /// <summary>
        /// Values returned by ILayout.LayoutType.
        /// </summary>
        public static readonly int LAYOUTTYPE_FLOW = 0;

        public static readonly int LAYOUTTYPE_STACK = 1;

        public static readonly int LAYOUTTYPE_TABLE = 2;
    }
}

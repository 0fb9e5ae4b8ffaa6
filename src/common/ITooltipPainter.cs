namespace com.prirevia.mobile.common
{

	/// <summary>
	/// This interface tries to read more naturally in the view of the text
	/// sizer above.  I might be pushing the interesection of the venn diagram
	/// too far here.
	/// 
	/// </summary>
	public interface ITooltipPainter : ITextSizer
	{
		/// <summary>
		/// Lines are drawn inside rect; measure them first with the inherited sizer methods.
		/// </summary>
		void paintTooltip(object context, com.prirevia.mobile.vm.VMRect rect, string[] lines);

		/// <summary>
		/// Must receive the same rect that was painted to remove the tooltip fully.
		/// </summary>
		void eraseTooltip(object context, com.prirevia.mobile.vm.VMRect rect);

	}

}

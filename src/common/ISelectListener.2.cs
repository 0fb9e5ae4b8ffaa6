namespace com.prirevia.mobile.common
{

	/// <summary>
	/// event when the user selects an item
	/// 
	/// </summary>
	public interface ISelectListener
	{
			/// <summary>
			/// The source lets listeners that serve several controls tell which one fired.
			/// </summary>
			void selected(object src, object item);

	}

}

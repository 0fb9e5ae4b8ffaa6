namespace com.prirevia.mobile.common
{
	public struct ISelectListener_Fields
	{
		/// <summary>
		/// Shared no-op listener for callers that need a listener but do not handle selections.
		/// </summary>
		public static readonly ISelectListener EMPTY = new AnonymousClassISelectListener();
	}
	
	public class AnonymousClassISelectListener : ISelectListener
	{
		virtual public void  selected(System.Object src, System.Object item)
		{
		}
	}

	/// <summary>Receives selection events as appropriate. 
	/// event when the user selects an item
	/// 
	/// </summary>
	public interface ISelectListener
	{
		/// <summary>Set the item that is selected. 
		/// The source lets listeners that serve several controls tell which one fired.
		/// </summary>
		void selected(object src, object item);
	}
}

/*
 * Read-only view of a form: its elements, action, page text, title and error code.
 */
namespace com.prirevia.mobile.html
{
	/// <summary>
	/// @date 2003-12-23
	/// </summary>
	public interface IHTForm
	{
		HTFormElement[] FormElements {get;}
		

		string FormAction {get;}

		string PageText {get;}

		string ErrorCode {get;}

		string PageTitle {get;}

		bool hasUpdatableElements();
	}
}

/*
 * Carries a StringChoice array and a selectedIndex integer as plain public fields.
 */
namespace com.prirevia.mobile.model.ui
{
	public class StringChoiceResponse
	{
		public StringChoice[] choices;
		public int selectedIndex;
	}
}

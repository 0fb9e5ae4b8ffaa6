namespace com.prirevia.mobile.model.ui
{
	/// <summary>This is a wrapper to store the text and value of a choice that it
	/// can have the text shown on the screen and a different value being used
	/// by the application.
	/// </summary>
	public class StringChoice
	{
		public System.String label;
		public System.String value_Renamed;
		
		/// <summary>
		/// label is what the screen shows; value_Renamed is what the application uses, and the two
		/// may differ.
		/// </summary>
		public StringChoice(System.String label, System.String value_Renamed)
		{
			this.label = label;
			this.value_Renamed = value_Renamed;
		}
		
		/// <summary>
		/// Returns only the label so list controls display the text and not the value.
		/// </summary>
		public override System.String ToString()
		{
			return label;
		}
	}
}

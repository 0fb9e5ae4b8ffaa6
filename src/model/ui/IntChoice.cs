namespace com.prirevia.mobile.model.ui
{
	/// <summary>
	/// Represents an option item in the list
	/// with the intended display label
	/// and its corresponding value.
	/// </summary>
	public class IntChoice
	{
		public string label;
		/// <summary>
		/// Holds the numeric value of the choice; the label is what a list control shows.
		/// </summary>
		public int value_Renamed;
		public IntChoice(string label, int value_Renamed)
		{
			
			this.label = label;
			this.value_Renamed = value_Renamed;
		}
		
		/// <summary>
		/// Returns the label string for the choice
		/// </summary>
		/// <returns> the label </returns>
		public override string ToString()
		{
			// List controls show items through ToString, so the label is what appears on screen.
			return label;
		}
	}
}

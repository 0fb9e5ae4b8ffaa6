namespace com.prirevia.mobile.model.ui
{
    /// <summary> This class represents a response to an IntChoice user query.
    /// It provides for a careful separation between the location of the
    /// data in the array        and the array index. The caller may manipulate the choices
    /// array using a selection criterion, and the data will be correctly
    /// mappend back to the model.
    /// </summary>

    public class IntChoiceResponse
    {
        public IntChoice[] choices;
        public int selectedIndex;

        /// <summary>
        /// choices must not be null. Null entries are skipped and the first matching entry wins.
        /// When nothing matches, selectedIndex becomes -1.
        /// </summary>
        public virtual void selectByValue(int value_Renamed)
        {
            for (int i = 0; i < choices.Length; i++)
            {
                if (choices[i] != null && choices[i].value_Renamed == value_Renamed)
                {
                    selectedIndex = i;
                    return;
                }
            }
            selectedIndex = - 1;
        }
    }
}

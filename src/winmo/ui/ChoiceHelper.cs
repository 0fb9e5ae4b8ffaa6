/*
 * Selects the combo index of the first IntChoice whose value matches, so the list and the combo
 * items must share one order; with no match the selection is left unchanged.
 */
using System.Collections;
using System.Windows.Forms;

namespace com.prirevia.mobile.winmo.ui
{
	public class ChoiceHelper
	{
		public static void setIntChoiceByValue(ComboBox field, ArrayList choiceList, int value)
		{
			int i = -1;
			for (int j = 0; j < choiceList.Count; j++) {
				if (((com.prirevia.mobile.model.ui.IntChoice)choiceList[j]).value_Renamed == value) {
					i = j;
					break;
				}
			}
			if (i != -1) {
				field.SelectedIndex = i;
			}
		}
	}
}

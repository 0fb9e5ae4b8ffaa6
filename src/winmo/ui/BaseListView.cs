using System;
using System.Collections;
using System.Windows.Forms;
using com.prirevia.mobile.prompts;
using System.Collections.Generic;

namespace com.prirevia.mobile.winmo.ui
{
	public class BaseListView : ListView
	{
		private PDateTimeBox formatProvider = null;

        public BaseListView(int Width, bool checkBox)
        {
            View = View.Details;

            // A single column, 50 pixels narrower than the given width, with its header hidden.
            Columns.Add("", Width - 50, HorizontalAlignment.Left);

            HeaderStyle = ColumnHeaderStyle.None;
            Visible = true;
            CheckBoxes = checkBox;
        }
		
		public void setFormatProvider(PDateTimeBox type)
		{
            formatProvider = type;
		}
		/// <summary>
		/// Resets the list view. Must be done before processing any server responses.
		/// </summary>
		public void updateItems(System.Collections.ICollection options)
		{
			// Items are cleared first, and the options are copied to an array so the collection is
			// read once through CopyTo.
			Items.Clear();
            object[] copiedOptions = new object[options.Count];
            options.CopyTo(copiedOptions, 0);

			// BeginUpdate/EndUpdate suppress redraws while items are added in bulk.
			this.BeginUpdate();
            for (int i = 0; i < copiedOptions.Length; i++)
            {
                ListViewItem currentItem;
                // A DateTime is formatted through the provider only when one has been set;
                // otherwise ToString is used.
                if (copiedOptions[i] is DateTime && formatProvider != null)
                {
                    DateTime aux = (DateTime)copiedOptions[i];
                    currentItem = new ListViewItem(formatProvider.toString(ref aux));
                }
                else
                {
                    currentItem = new ListViewItem(copiedOptions[i].ToString());
                }
                Items.Add(currentItem);
            }
            this.EndUpdate();
            this.Refresh();
		}
		
		/// <summary>
		/// Sets a bunch of items as selected.  Called to restore a previous
		/// multiple-select prompt value.
		/// </summary>
		/// <param name="options">
		/// The list of options as passed to updateItems().
		/// </param>
		/// <param name="checkedList">
		/// The list of values to check/select.
		/// </param>
		public void checkItems(System.Collections.IList options, Hashtable checkedList)
		{
			// An empty list changes nothing. Matching items are only ever checked or selected,
			// never cleared.
			if(checkedList.Count != 0)
			{
				this.BeginUpdate();
				
                foreach( ListViewItem currItem in this.Items)
                {
                    // Options are looked up by item index, so they must be the same list, in the
                    // same order, that was passed to updateItems. Hashtable.Contains tests keys.
                    if( checkedList.Contains(options[currItem.Index]) )
                    {
                        // Checkbox lists tick each match. Other lists select and focus each match,
                        // so the last match keeps the focus.
                        if( CheckBoxes )
                        {
                            currItem.Checked = true;
                        }    
                        else
                        {
                            currItem.Selected = true;
                            currItem.Focused = true;
                        }
                    }
                }

                
                this.EndUpdate();
                this.Refresh();
			}
		}
		
	}
}

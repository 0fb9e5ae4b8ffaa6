/*
 * Shows a modal prompt for a search string and hands it back to the caller. The constructor takes
 * the title, menu labels and prompt text from the resource manager, builds a two-item menu, and
 * stacks a label above a text box through the layout's Add. The caller shows the form with
 * ShowDialog, checks the returned DialogResult, and reads TextToFind only after that.
 */
using System;
using System.Windows.Forms;

using com.prirevia.mobile.common;

namespace com.prirevia.mobile.winmo.ui
{
    /// <summary>
    /// Asks for the text to find in the report. Find closes with DialogResult.OK, Cancel with
    /// DialogResult.Cancel.
    /// </summary>
    public class FindForm : VLayoutForm
    {
        private TextBox findField;

        /// <summary>
        /// The text entered, or null when it is empty.
        /// </summary>
        public string TextToFind
        {
            get
            {
                // An empty box reads as null, so a caller has only one value to test for "nothing
                // entered".
                if (findField.Text.Length == 0)
                    return null;
                return findField.Text;
            }
        }

        public FindForm(IResourceManager resourceManager)
        {
            this.Text = resourceManager.loadString("FINDDIALOG_TITLE");
            this.Menu = new MainMenu();

            MenuItem find = new MenuItem();
            find.Text = resourceManager.loadString("FINDDIALOG_FIND");
            find.Click += new EventHandler(this.OnClickFind);
            Menu.MenuItems.Add(find);

            MenuItem cancel = new MenuItem();
            cancel.Text = resourceManager.loadString("FINDDIALOG_CANCEL");
            cancel.Click += new EventHandler(this.OnClickCancel);
            Menu.MenuItems.Add(cancel);

            Label label = new Label();
            label.Text = resourceManager.loadString("FINDDIALOG_FINDWHAT");
            Add(label);

            findField = new TextBox();
            Add(findField);
        }

        private void OnClickFind(Object sender, EventArgs args)
        {
            // DialogResult is set before Close so that ShowDialog hands this value back to the
            // caller.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void OnClickCancel(Object sender, EventArgs args)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }
    }
}

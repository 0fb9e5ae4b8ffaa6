using System;
using System.Windows.Forms;

using com.prirevia.mobile.common;

namespace com.prirevia.mobile.winmo.ui
{
    /// <summary>
    /// Picks one entry of a list: a page of the report, numbered from 1, or one of the labels it is
    /// given, such as drill-through targets. OK closes with DialogResult.OK, Cancel with
    /// DialogResult.Cancel; SelectedPage is the zero-based index chosen.
    /// </summary>
    public class GotoPageForm : VLayoutForm
    {
        private ListBox choices;

        public int SelectedPage
        {
            get
            {
                return choices.SelectedIndex;
            }
        }

        public GotoPageForm(IResourceManager resourceManager, int currentPage, int pageCount)
            : this(resourceManager.loadString("PAGE_SELECT"), resourceManager, currentPage, pageCount, null)
        {
        }

        /// <summary>
        /// A null labels array numbers the entries 1 to count.
        /// </summary>
        public GotoPageForm(string title, IResourceManager resourceManager, int current, int count, string[] labels)
        {
            this.Text = title;
            this.Menu = new MainMenu();

            MenuItem ok = new MenuItem();
            ok.Text = resourceManager.loadString("MENU_OK");
            ok.Click += new EventHandler(this.OnClickOK);
            Menu.MenuItems.Add(ok);

            MenuItem cancel = new MenuItem();
            cancel.Text = resourceManager.loadString("MENU_CANCEL");
            cancel.Click += new EventHandler(this.OnClickCancel);
            Menu.MenuItems.Add(cancel);

            choices = new ListBox();
            for (int i = 0; i < count; i++)
            {
                choices.Items.Add(labels != null ? labels[i] : Convert.ToString(i + 1));
            }
            if (current >= 0 && current < count)
            {
                choices.SelectedIndex = current;
            }
            choices.DoubleClick += new EventHandler(this.OnClickOK);
            Add(choices);
        }

        private void OnClickOK(Object sender, EventArgs args)
        {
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

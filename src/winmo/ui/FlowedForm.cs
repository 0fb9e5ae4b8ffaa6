/*
 * Turns an array of form elements into a stacked input page and writes the user's answers back
 * into those same element objects. The constructor keeps the elements alongside a parallel fields
 * array with the same indexes, and fills a slot only when its element gets an editable control.
 * OnClickOK walks both arrays together and copies text or the selected index back into each
 * element, according to the control's type. Only the menu handlers change the result field, so the
 * caller reads Result after ShowDialog returns.
 */
using System;
using System.Windows.Forms;

using com.prirevia.mobile.common;
using com.prirevia.mobile.html;

namespace com.prirevia.mobile.winmo.ui
{
    /// <summary>
    /// A sign-in page built from form elements, one below the other: static text as labels, text
    /// and password inputs as boxes, selects as drop-downs; hidden inputs are not shown. OK writes
    /// the answers back into the elements. Result is one of the ICredentialPrompter_Fields
    /// results; closing the form any other way counts as cancelled.
    /// </summary>
    public class FlowedForm : VLayoutForm
    {
        private HTFormElement[] formElements;
        private Control[] fields;
        private int result = ICredentialPrompter_Fields.RESULT_CANCELLED;

        public int Result
        {
            get
            {
                return result;
            }
        }

        public FlowedForm(IResourceManager resourceManager, string pageTitle, HTFormElement[] formElements, int displayOptions)
        {
            this.formElements = formElements;
            // The array has the same length as formElements, so index i pairs a control with its
            // element; slots stay null for static text and for every type the switch below does
            // not handle.
            this.fields = new Control[formElements.Length];

            // A null or empty page title falls back to the localized default title.
            this.Text = pageTitle != null && pageTitle.Length > 0 ? pageTitle : resourceManager.loadString("AUTHENTICATE_TITLE");
            this.Menu = new MainMenu();

            MenuItem ok = new MenuItem();
            ok.Text = resourceManager.loadString("MENU_OK");
            ok.Click += new EventHandler(this.OnClickOK);
            Menu.MenuItems.Add(ok);

            MenuItem cancel = new MenuItem();
            cancel.Text = resourceManager.loadString("MENU_CANCEL");
            cancel.Click += new EventHandler(this.OnClickCancel);
            Menu.MenuItems.Add(cancel);

            // displayOptions is a bit set, and the anonymous item is added only when its flag bit
            // is on.
            if ((displayOptions & ICredentialPrompter_Fields.DISPLAY_OPTION_OFFER_ANONYMOUS) != 0)
            {
                MenuItem anonymous = new MenuItem();
                anonymous.Text = resourceManager.loadString("MENU_LOG_ON_ANONYMOUS");
                anonymous.Click += new EventHandler(this.OnClickAnonymous);
                Menu.MenuItems.Add(anonymous);
            }

            for (int i = 0; i < formElements.Length; i++)
            {
                HTFormElement element = formElements[i];
                switch (element.Type)
                {
                    case HTFormElement.TYPE_STATIC_TEXT:
                        Label label = new Label();
                        // Static text shows the element's Name, not its Value.
                        label.Text = element.Name;
                        Add(label);
                        break;

                    case HTFormElement.TYPE_INPUT_PASSWORD:
                    case HTFormElement.TYPE_INPUT_TEXT:
                    case HTFormElement.TYPE_INPUT_DATETIME:
                        TextBox box = new TextBox();
                        // The box starts out holding the element's current Value.
                        box.Text = element.Value;
                        if (element.Type == HTFormElement.TYPE_INPUT_PASSWORD)
                            box.PasswordChar = '*';
                        fields[i] = box;
                        Add(box);
                        break;

                    case HTFormElement.TYPE_SELECT:
                        ComboBox select = new ComboBox();
                        // The DropDownList style lets the user pick only from the listed items and
                        // not type a value of their own.
                        select.DropDownStyle = ComboBoxStyle.DropDownList;
                        if (element.DisplayValues != null)
                        {
                            select.Items.AddRange(element.DisplayValues);
                            // An out-of-range selection leaves nothing selected; for example, with
                            // three display values, an index of 3 or of -1 is skipped.
                            if (element.SelectedDisplayValue >= 0 && element.SelectedDisplayValue < element.DisplayValues.Length)
                                select.SelectedIndex = element.SelectedDisplayValue;
                        }
                        fields[i] = select;
                        Add(select);
                        break;
                }
            }
        }

        private void OnClickOK(Object sender, EventArgs args)
        {
            for (int i = 0; i < formElements.Length; i++)
            {
                // Null slots fail both type checks, so static text and hidden elements keep their
                // values unchanged.
                if (fields[i] is TextBox)
                    formElements[i].Value = fields[i].Text;
                else if (fields[i] is ComboBox)
                    formElements[i].SelectedDisplayValue = ((ComboBox) fields[i]).SelectedIndex;
            }
            result = ICredentialPrompter_Fields.RESULT_OK;
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void OnClickCancel(Object sender, EventArgs args)
        {
            result = ICredentialPrompter_Fields.RESULT_CANCELLED;
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private void OnClickAnonymous(Object sender, EventArgs args)
        {
            // This closes with DialogResult.OK, just as OK does, so callers must read Result to
            // tell the two apart; the entered values are not copied back.
            result = ICredentialPrompter_Fields.RESULT_WANTS_ANONYMOUS;
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
    }
}

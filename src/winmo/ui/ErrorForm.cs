/*
 * Shows an exception as a full-screen, read-only, scrolling text with OK and Details in the menu.
 * The exception is cracked once in the constructor, and Details only rebuilds the text from the
 * stored result.
 */
using System;
using System.Windows.Forms;

using com.prirevia.mobile.common;

namespace com.prirevia.mobile.winmo.ui
{
    /// <summary>
    /// Shows an error's message as ExceptionCracker reads it; Details adds the error code and the
    /// details below the message.
    /// </summary>
    public class ErrorForm : MobForm
    {
        private ExceptionCracker.Data data;
        private TextBox messageField;
        private MenuItem detailsItem;

        public ErrorForm(Exception ex, IResourceManager resourceManager)
        {
            // Kept for the form's lifetime so that OnClickDetails can show the code and details
            // without reading the exception again.
            data = ExceptionCracker.crackException(ex, resourceManager);

            this.Text = resourceManager.loadString("ERRORDIALOG_TITLE");
            this.Menu = new MainMenu();

            MenuItem ok = new MenuItem();
            ok.Text = resourceManager.loadString("ERRORDIALOG_OK");
            ok.Click += new EventHandler(this.OnClickOK);
            Menu.MenuItems.Add(ok);

            detailsItem = new MenuItem();
            detailsItem.Text = resourceManager.loadString("ERRORDIALOG_DETAILS");
            detailsItem.Click += new EventHandler(this.OnClickDetails);
            Menu.MenuItems.Add(detailsItem);

            messageField = new TextBox();
            messageField.Multiline = true;
            messageField.ReadOnly = true;
            messageField.WordWrap = true;
            messageField.ScrollBars = ScrollBars.Vertical;
            messageField.Dock = DockStyle.Fill;
            messageField.Text = data.message;
            Controls.Add(messageField);
        }

        private void OnClickOK(Object sender, EventArgs args)
        {
            // Setting OK before closing lets a caller that shows the form as a dialog read OK
            // back.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void OnClickDetails(Object sender, EventArgs args)
        {
            messageField.Text = data.message + "\r\n\r\n" + data.errorCodeString + "\r\n" + data.details;
            // After one click the full text is already shown, so the item is disabled, leaving OK
            // as the only action.
            detailsItem.Enabled = false;
        }
    }
}

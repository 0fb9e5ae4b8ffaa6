/*
 * Builds a modal dialog that asks for the server address. The constructor collects the cached
 * recent addresses, picks the address to start with, adds the Connect and Cancel menu, an optional
 * error line, and a prompt over an editable drop-down. The caller checks DialogResult after the
 * form closes and then reads getServerURL.
 */
using System;
using System.Collections;
using System.Windows.Forms;

using com.prirevia.mobile.common;
using com.prirevia.mobile.winmo.core;

namespace com.prirevia.mobile.winmo.ui
{
    /// <summary>
    /// Asks for the server address, with the reason the last attempt failed when there is one; the
    /// addresses used lately are offered in the drop-down. Connect closes with DialogResult.OK,
    /// Cancel with DialogResult.Cancel.
    /// </summary>
    public class LogonForm : VLayoutForm
    {
        private ComboBox urlField;

        public LogonForm(Options options, IResourceManager resourceManager, string serverUrl, Exception lastException)
        {
            ArrayList recentUrls = new ArrayList();
            // The cache enumeration is copied into a list because it serves both as the
            // drop-down's items and as a fallback address.
            IEnumerator urls = options.URLCache.elements();
            while (urls.MoveNext())
                recentUrls.Add(urls.Current);

            // The starting address is the first non-empty one of: the passed address, the saved
            // server URL, the first cached address, then the scheme prefix alone. For example,
            // with no passed address, an empty saved URL and a cache of two entries, the first
            // entry is used.
            if (serverUrl == null || serverUrl.Length == 0)
                serverUrl = options.getServerUrl();
            if ((serverUrl == null || serverUrl.Length == 0) && recentUrls.Count > 0)
                serverUrl = (string) recentUrls[0];
            if (serverUrl == null || serverUrl.Length == 0)
                serverUrl = "http://";

            this.Text = resourceManager.loadString("SERVER_WELCOME");
            this.Menu = new MainMenu();

            MenuItem connect = new MenuItem();
            connect.Text = resourceManager.loadString("SERVER_CONNECT");
            connect.Click += new EventHandler(this.OnClickConnect);
            Menu.MenuItems.Add(connect);

            MenuItem cancel = new MenuItem();
            cancel.Text = resourceManager.loadString("MENU_CANCEL");
            cancel.Click += new EventHandler(this.OnClickCancel);
            Menu.MenuItems.Add(cancel);

            if (lastException != null)
            {
                Label error = new Label();
                // Only the message that ExceptionCracker produces for the exception is shown, not
                // the exception itself.
                error.Text = ExceptionCracker.crackException(lastException, resourceManager).message;
                Add(error);
            }

            Label label = new Label();
            label.Text = resourceManager.loadString("SERVER_ENTER_URL");
            Add(label);

            urlField = new ComboBox();
            urlField.Items.AddRange(recentUrls.ToArray());
            // Setting Text after the items are added shows the chosen address even when it is not
            // one of the cached entries.
            urlField.Text = serverUrl;
            Add(urlField);
        }

        public string getServerURL()
        {
            // Surrounding whitespace is dropped; the result may still be empty.
            return urlField.Text.Trim();
        }

        private void OnClickConnect(Object sender, EventArgs args)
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

using System;
using System.Windows.Forms;

using com.prirevia.mobile.common;

namespace com.prirevia.mobile.winmo.ui
{
    /// <summary>
    /// Shows a short HTML page, such as help or about, as read-only text: paragraphs, lists, line
    /// breaks and list items start new lines and the tags are stripped.
    /// </summary>
    public class HtmlForm : MobForm
    {
        public HtmlForm(string title, string body, IResourceManager resourceManager)
        {
            this.Text = title;
            this.Menu = new MainMenu();

            MenuItem close = new MenuItem();
            close.Text = resourceManager.loadString("MENU_CLOSE");
            close.Click += new EventHandler(this.OnClickClose);
            Menu.MenuItems.Add(close);

            string text = body.Replace("</p>", "</p>\r\n").Replace("</ul>", "</ul>\r\n").Replace("<br>", "<br>\r\n").Replace("<li>", "\r\n - ");

            TextBox page = new TextBox();
            page.Multiline = true;
            page.ReadOnly = true;
            page.WordWrap = true;
            page.ScrollBars = ScrollBars.Vertical;
            page.Dock = DockStyle.Fill;
            page.Text = CMHtmlHelper.stripHtml(text).Trim();
            Controls.Add(page);
        }

        private void OnClickClose(Object sender, EventArgs args)
        {
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
    }
}

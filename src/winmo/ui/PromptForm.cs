namespace com.prirevia.mobile.winmo.ui
{
	using System;
	using DialogResult = System.Windows.Forms.DialogResult;
	using MainMenu = System.Windows.Forms.MainMenu;
	using MenuItem = System.Windows.Forms.MenuItem;
	using ListView = System.Windows.Forms.ListView;
	using ListViewItem = System.Windows.Forms.ListViewItem;
	
	/// <summary>
	/// The list of a report's prompts. OK closes with DialogResult.OK so the answers are run;
	/// Cancel closes with DialogResult.Cancel, which abandons the prompting.
	/// </summary>
	public class PromptForm:MobForm
	{
		private ListView buttons;
		
		public PromptForm(com.prirevia.mobile.common.IResourceManager resourceManager, System.String title)
		{
			if (title == null)
				title = "";
			this.Text = title;
			// The list of prompts is laid out for the whole screen, as the device shows every form.
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Bounds = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea;
			this.Menu = new MainMenu();
			
			MenuItem ok = new MenuItem();
			ok.Text = resourceManager.loadString("MENU_OK");
			ok.Click += new System.EventHandler(this.OnClickOK);
			Menu.MenuItems.Add(ok);
			
			MenuItem cancel = new MenuItem();
			cancel.Text = resourceManager.loadString("MENU_CANCEL");
			cancel.Click += new System.EventHandler(this.OnClickCancel);
			Menu.MenuItems.Add(cancel);
		}
		
		/// <summary>
		/// Adds a row to the list of buttons below the prompts, creating the list on first use.
		/// </summary>
		public virtual void  addButton(ListViewItem item)
		{
			if (buttons == null)
			{
				buttons = new ListView();
				buttons.View = System.Windows.Forms.View.List;
				buttons.Dock = System.Windows.Forms.DockStyle.Bottom;
				Controls.Add(buttons);
			}
			buttons.Items.Add(item);
		}
		
		private void  OnClickOK(System.Object sender, System.EventArgs args)
		{
			this.DialogResult = DialogResult.OK;
			this.Close();
		}
		
		private void  OnClickCancel(System.Object sender, System.EventArgs args)
		{
			this.DialogResult = DialogResult.Cancel;
			this.Close();
		}
	}
}

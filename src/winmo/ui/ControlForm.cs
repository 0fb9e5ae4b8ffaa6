/*
 * Shows a full-screen form whose menu holds a single OK item. Pressing OK runs OnValidation, which
 * checks the prompt list, if there is one, and closes the form with an OK result only when that
 * check passes; otherwise the form stays open.
 */
namespace com.prirevia.mobile.winmo.ui
{
	using System;
	using DialogResult = System.Windows.Forms.DialogResult;
	
	using AutoScaleMode = System.Windows.Forms.AutoScaleMode;
	using MainMenu = System.Windows.Forms.MainMenu;
	using MenuItem = System.Windows.Forms.MenuItem;
	
	public class ControlForm:VLayoutForm
	{
		private PromptList promptList;
		
		public ControlForm(com.prirevia.mobile.common.IResourceManager resourceManager, System.String title, PromptList promptList)
		{
			// A null title becomes an empty string so that the form's Text is always set to a
			// string.
			if (title == null)
				title = "";
			this.promptList = promptList;
			// The controls are laid out for the whole screen, as the device shows every form.
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Bounds = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea;
			
			this.Menu = new MainMenu();
			this.AutoScaleMode = AutoScaleMode.Dpi;
			
			this.Text = title;
			this.AutoScroll = true;
			
			MenuItem ok = new MenuItem();
			Menu.MenuItems.Add(ok);
			// The OK label is looked up by key through the resource manager.
			ok.Text = resourceManager.loadString("MENU_OK");
			ok.Click += new System.EventHandler(this.OnClickOK);
		}
		
		protected override void  OnClosed(System.EventArgs e)
		{
			base.OnClosed(e);
		}
		
		/// <summary>
		/// Returns true and closes the form when validation passes, and returns false with the form
		/// left open when it fails. With no prompt list, validation counts as passed.
		/// </summary>
		public bool OnValidation()
		{
			bool result = true;
			if (promptList != null)
				result = promptList.validate(false);
			
			if (result)
			{
				// The result is set before Close so that the form closes with OK as its result.
				this.DialogResult = DialogResult.OK;
				this.Close();
				return true;
			}
			return false;
		}
		
		private void  OnClickOK(System.Object sender, System.EventArgs args)
		{
			this.OnValidation();
		}
		
		private void  OnClickCancel(System.Object sender, System.EventArgs args)
		{
			this.DialogResult = DialogResult.Cancel;
			this.Close();
		}
		
		//Static variables
		private static System.Type CLASS = typeof(ControlForm);
	}
}

namespace com.prirevia.mobile.winmo.ui
{
	using System;
	using System.Windows.Forms;
	using CMException = com.prirevia.mobile.common.CMException;
	using IResourceManager = com.prirevia.mobile.common.IResourceManager;
	
	/// <summary>
	/// Shows why a prompt's answer was refused. Close gives DialogResult.OK and leaves the prompt
	/// as it is; Fix gives DialogResult.Retry, so the prompt's page stays open for correction.
	/// </summary>
	public class PromptValidationError:MobForm
	{
		public PromptValidationError(CMException e, IResourceManager rm)
		{
			this.Text = ConstantsManager.APPLICATION_NAME;
			this.Menu = new MainMenu();
			
			MenuItem close = new MenuItem();
			close.Text = rm.loadString("MENU_CLOSE");
			close.Click += new System.EventHandler(this.OnClickClose);
			Menu.MenuItems.Add(close);
			
			MenuItem fix = new MenuItem();
			fix.Text = rm.loadString("PROMPTS_FIX");
			fix.Click += new System.EventHandler(this.OnClickFix);
			Menu.MenuItems.Add(fix);
			
			TextBox message = new TextBox();
			message.Multiline = true;
			message.ReadOnly = true;
			message.WordWrap = true;
			message.Dock = DockStyle.Fill;
			message.Text = e.getLocalizedMessage(rm);
			Controls.Add(message);
		}
		
		private void  OnClickClose(System.Object sender, System.EventArgs args)
		{
			this.DialogResult = DialogResult.OK;
			this.Close();
		}
		
		private void  OnClickFix(System.Object sender, System.EventArgs args)
		{
			this.DialogResult = DialogResult.Retry;
			this.Close();
		}
	}
}

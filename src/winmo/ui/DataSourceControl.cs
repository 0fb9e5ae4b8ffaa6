/*
 * Builds a Datasource prompt page with a heading, an optional list of saved sign-ons, and username
 * and password boxes. value_Renamed chooses between them. A focused saved sign-on returns its
 * name; otherwise the typed credentials come back as a two-element array.
 */
using System;
using System.Windows.Forms;
using com.prirevia.mobile.common;
using com.prirevia.mobile.prompts;
namespace com.prirevia.mobile.winmo.ui
{
	/// <summary>
	/// A control for Datasource prompts, enabling the user to select a previously sign-on from a list
	/// or manually enter a username/password.
	/// </summary>
	public class DataSourceControl:LabeliousControl
	{
 		/// <summary>
 		/// Reads and writes the heading label, which reportProblem also overwrites with error text.
 		/// </summary>
 		override public System.String Label
		{
			get
			{
				return label.Text;
			}
			
			set
			{
				label.Text = value;
			}
			
		}
		
		private PDataSource item;
		private System.Windows.Forms.ListView signons;
		private System.Windows.Forms.Label userLabel;
		private System.Windows.Forms.TextBox username;
		private System.Windows.Forms.Label pwdLabel;
		private System.Windows.Forms.TextBox password;
		private System.Windows.Forms.Label label;
		
		public DataSourceControl(System.Windows.Forms.Form form, PDataSource item, IResourceManager rm):base(form)
		{
			this.item = item;
			
			label = new System.Windows.Forms.Label();
			label.Text = rm.loadString("PROMPTS_SELECTSIGNONTITLE");
	 		add(label);
			
			System.String[] list = item.listSignons();
			// The list is built only when saved sign-ons exist, so signons can stay null, and
			// value_Renamed checks for that.
			if (list.Length > 0)
			{
				System.String[] list2 = new System.String[list.Length + 1];
				// A blank first row lets the user leave the list without choosing a saved sign-on;
				// value_Renamed treats index 0 as that choice.
				list2[0] = "";
				System.Array.Copy(list, 0, list2, 1, list.Length);
				
				signons = new System.Windows.Forms.ListView();
				signons.View = System.Windows.Forms.View.Details;
				// A single column as wide as the form, with its header hidden, makes the ListView
				// appear as a plain list.
				signons.Columns.Add("",form.Width, System.Windows.Forms.HorizontalAlignment.Left);
				signons.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
				for (int loop = 0; loop < list2.Length; loop++)
				{
					if (list2[loop] != null)
						signons.Items.Add(new System.Windows.Forms.ListViewItem(list2[loop]));
				}
				add(signons);
			}

			userLabel = new System.Windows.Forms.Label();
			userLabel.Text = rm.loadString("PROMPTS_USERID")+":";
			add(userLabel);

			username = new System.Windows.Forms.TextBox();
			add(username);


			pwdLabel = new System.Windows.Forms.Label();
			pwdLabel.Text = rm.loadString("PROMPTS_PASSWORD");
			add(pwdLabel);
			
			password = new System.Windows.Forms.TextBox();
			password.PasswordChar = '*';
			add(password);
		}
		
		override public void  reportProblem(System.String message)
		{
			label.Text = message;
		}
		
		override public System.Object value_Renamed()
		{
			// Once the control is disposed, no child control is read and null is returned.
			if (Disposed)
				return null;

			// Index 0 is the blank row, so only rows from 1 upward return a sign-on name.
			// Otherwise {username, password} is returned, and both may be empty strings.
			if (this.signons != null && this.signons.FocusedItem != null && this.signons.FocusedItem.Index > 0)
			{
				return this.signons.FocusedItem.Text;
			}
			else
			{
				return new System.String[]{this.username.Text, this.password.Text};
			}
		}

		public override void Focus()
		{

		}
	}
}

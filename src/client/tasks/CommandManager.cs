/*
 * Keeps the UI commands in step with the selected object. selected asks the registry for the
 * object's state. If that state differs from the last one, the registry's commands for it are
 * compared with the active array: new ones are added to the source, dropped ones are removed, and
 * the source's default select listener is rebound. The active array and the last state carry over
 * between calls.
 */
using System;

namespace com.prirevia.mobile.client.tasks
{
	public class CommandManager:com.prirevia.mobile.common.ISelectListener
	{
		virtual public int CurrentState
		{
			get
			{
				return last;
			}
			
			set
			{
				last = value;
			}
			
		}
		virtual public CommandRegistry CommandRegistry
		{
			get
			{
				return cf;
			}
		}
		virtual public BaseCommand[] ActiveCommands
		{
			get
			{
				return commands;
			}
		}
		
		private CommandRegistry cf;
		private BaseCommand[] commands = new BaseCommand[0];
		/// <summary>
		/// Starts at Int32.MinValue, so the first selection updates the commands unless the
		/// registry reports that same value.
		/// </summary>
		private int last = System.Int32.MinValue;
		private System.Object selected_Renamed_Field;
		
		public CommandManager(CommandRegistry cf)
		{
			this.cf = cf;
		}
		
		private void  updateCommands(System.Object src, int state)
		{
			// An unchanged state returns here, so the default command is not looked up again for a
			// newly selected object.
			if (CurrentState == state)
				return ;
			
			BaseCommand[] tmp = cf.getCommands(state);
			
			BaseCommand[] remove = new BaseCommand[commands.Length];
			BaseCommand[] add = new BaseCommand[tmp.Length];
			
			// ADD
			bool flag = true;
			int nAdd = 0;
			int j, i;
			// Commands are matched with ==, so by reference. With active {A, B} and tmp {B, C},
			// add gets C and remove gets A.
			for (i = 0; i < tmp.Length; ++i)
			{
				for (j = 0; j < commands.Length; ++j)
				{
					if (commands[j] == tmp[i])
					{
						flag = false;
						break;
					}
				}
				if (flag)
					add[nAdd++] = tmp[i];
				flag = true;
			}
			
			// REMOVE
			flag = false;
			int nRemove = 0;
			int k, l;
			for (k = 0; k < commands.Length; ++k)
			{
				for (l = 0; l < tmp.Length; ++l)
				{
					if (commands[k] == tmp[l])
					{
						flag = true;
						break;
					}
				}
				if (!flag)
					remove[nRemove++] = commands[k];
				flag = false;
			}
			
			// ADD ALL NEW COMMANDS
			addCommands(src, add, nAdd);
			
			// REMOVE ALL COMMANDS NOT OF THIS STATE
			removeCommands(src, remove, nRemove);
			
			BaseCommand c = cf.getDefaultCommand(selected_Renamed_Field);
			if (c != null)
				setDefaultCommand(src, c);
			else
				setDefaultCommand(src, null);
			
			// FINALLY UPDATE THE CURRENT COMMANDS
			commands = tmp;
		}
		
		public virtual void  addCommands(System.Object src, BaseCommand[] rc, int size)
		{
			for (int i = 0; i < size; ++i)
			{
				if (rc[i] != null)
					rc[i].addToUI(src);
			}
		}
		
		public virtual void  removeCommands(System.Object src, BaseCommand[] rc, int size)
		{
			for (int i = 0; i < size; ++i)
			{
				if (rc[i] != null)
					rc[i].removeFromUI(src);
			}
		}
		
		/// <summary>
		/// Does nothing unless src is an ISelectSource. A null command installs the EMPTY listener,
		/// and a command that is not an ISelectListener leaves the current listener in place.
		/// </summary>
		public virtual void  setDefaultCommand(System.Object src, BaseCommand c)
		{
			if (!(src is com.prirevia.mobile.common.ISelectSource))
				return ;
			com.prirevia.mobile.common.ISelectSource s = (com.prirevia.mobile.common.ISelectSource) src;
			if (c == null)
			{
				s.SelectListener = com.prirevia.mobile.common.ISelectListener_Fields.EMPTY;
				return ;
			}
			if (c is com.prirevia.mobile.common.ISelectListener)
				s.SelectListener = (com.prirevia.mobile.common.ISelectListener) c;
		}
		
		/// <summary>
		/// The object is stored before the update because updateCommands reads it to find the
		/// default command.
		/// </summary>
		public virtual void  selected(System.Object src, System.Object o)
		{
			selected_Renamed_Field = o;
			int state = cf.getState(selected_Renamed_Field);
			updateCommands(src, state);
			CurrentState = state;
		}
	}
}

/*
 * Maps task metadata to the commands that carry it out, with the taskmaster translating an
 * object's state into task masks. register keys each command by its Task. getCommands turns a mask
 * into TaskMeta values and caches the resulting command array for each mask. getDefaultCommand
 * goes from state to mask to TaskMeta to command. Cached arrays reflect the registrations at the
 * time they were built, so a command registered later appears for an already cached mask only
 * after clear.
 */
using System;
using System.Collections;
using com.prirevia.mobile.common;

namespace com.prirevia.mobile.client.tasks
{
	public class CommandRegistry
	{
		private ITaskmaster taskmaster;
		private Hashtable commands = System.Collections.Hashtable.Synchronized(new System.Collections.Hashtable());
		private Hashtable commandsForMaskCache = System.Collections.Hashtable.Synchronized(new System.Collections.Hashtable());

		public CommandRegistry(ITaskmaster taskmaster)
		{
			this.taskmaster = taskmaster;
		}
		public virtual void  register(BaseCommand command)
		{
			// Lookups work only if the TaskMeta objects made by the taskmaster equal this key as
			// Hashtable keys; registering the same task again replaces the earlier command.
			object key = command.Task;

            if (commands is CMLinkedHashtable)
                ((CMLinkedHashtable)commands).put(key, command);
            else
                commands[key] = command;
		}

        /// <summary>
        /// To be used only between session switches
        /// </summary>
		public virtual void  clear()
		{
			commands.Clear();
            commandsForMaskCache.Clear();
		}
		
		public virtual BaseCommand getDefaultCommand(System.Object o)
		{
			int mask = taskmaster.defaultTaskForState(o);
			// A mask of -1 means the state has no default task.
			if (mask == - 1)
				return null;

			TaskMeta task = taskmaster.createTaskMeta(mask);
			// Gives null when no command is registered for the task.
			return (BaseCommand) commands[task];
		}
		
		public virtual int getState(System.Object o)
		{
			return taskmaster.tasksForState(o);
		}
		
		public virtual BaseCommand[] getCommands(int mask)
		{
			// The same array instance is handed to every caller asking for this mask.
			if (commandsForMaskCache.ContainsKey(mask))
				return (BaseCommand[])commandsForMaskCache[mask];

			TaskMeta[] tasks = taskmaster.taskMetasForMask(mask);
			BaseCommand[] cmds = new BaseCommand[tasks.Length];

			for (int i = 0; i < tasks.Length; i++)
			{
				// An entry is null when no command was registered for that task.
				cmds[i] = (BaseCommand) commands[tasks[i]];
			}

            if (commandsForMaskCache is CMLinkedHashtable)
                ((CMLinkedHashtable)commandsForMaskCache).put(mask, cmds);
            else
                commandsForMaskCache[mask] = cmds;

			return cmds;
		}
    }
}

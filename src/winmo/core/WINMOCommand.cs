/*
 * Wraps a task as a menu command: the constructor builds one MenuItem labelled from the task and
 * wires the given click handler to it, and addToUI and removeFromUI attach or detach that same
 * item under a parent MenuItem.
 */
using System.Windows.Forms;

using com.prirevia.mobile.client.tasks;

namespace com.prirevia.mobile.winmo.core
{
    public class WINMOCommand:BaseCommand
    {

        private readonly MenuItem action;
        private readonly System.EventHandler d;
        

        public WINMOCommand(TaskMeta task,System.EventHandler d):base(task)
        {
            this.d = d;
            action = new MenuItem();
            action.Text = task.Label;
            action.Click += d;
        }

        public MenuItem getMenuItem()
        {
            return action;
        }

        public override void addToUI(object canvas)
        {
            // A canvas that is not a MenuItem is ignored, so nothing is added and no error is
            // raised.
            if (canvas is MenuItem)
            {
                MenuItem item = (MenuItem)canvas;
                item.MenuItems.Add(action);
            }
        }

        public override void removeFromUI(object canvas)
        {
            if (canvas is MenuItem)
            {
                MenuItem item = (MenuItem)canvas;
                item.MenuItems.Remove(action);
            }
        }
    }
}

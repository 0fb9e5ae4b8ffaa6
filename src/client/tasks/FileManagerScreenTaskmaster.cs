using com.prirevia.mobile.common;

namespace com.prirevia.mobile.client.tasks {
    /// <summary>
    /// This is the Taskmaster class for the File Manager screen
    /// The available mobile tasks are: 
    ///     TASK_OPEN -> MENU_OPEN
    ///     TASK_CLOSE -> MENU_CLOSE
    /// </summary>
    // The FileManagerTaskmaster class extends BaseTaskmaster class
    public class FileManagerScreenTaskmaster : BaseTaskmaster {
        private IResourceManager resourceManager;

        public FileManagerScreenTaskmaster(IResourceManager resourceManager) {
            this.resourceManager = resourceManager;
        }

        /// <summary>
        /// Only the two single-bit ids below are known. Any other id returns null, which
        /// taskMetasForMask skips.
        /// </summary>
        public override TaskMeta createTaskMeta(int id) {
            switch(id) {
                case TASK_CLOSE:
                    return new TaskMeta(id, resourceManager.loadString("MENU_CLOSE"), null);
                case TASK_OPEN:
                    return new TaskMeta(id, resourceManager.loadString("MENU_OPEN"), null);
                //no break needed due to return
                default:
                    return null;
            }
        }

        /// <summary>
        /// Each task id must be a distinct single bit so ids can be ORed into a mask. TASK_CLOSE |
        /// TASK_OPEN is 0x6.
        /// </summary>
        public const int TASK_CLOSE = 0x0002;
        public const int TASK_OPEN = 0x0004;

        /* If a row is selected, make the default mobile task TASK_OPEN */
        public override int defaultTaskForState(object item) {
            // The item is not inspected, so TASK_OPEN is the default for every state, including
            // null.
            return TASK_OPEN;
        }

        /* Return TASK_CLOSE always */
        public override int tasksForState(object o) {
            // The mask is always TASK_CLOSE alone, so taskMetasForMask gives a one-item MENU_CLOSE
            // menu.
            int result = FileManagerScreenTaskmaster.TASK_CLOSE;
            if (o != null) {
                string state = (string)o;
            }
            return result;
        }
    }
}

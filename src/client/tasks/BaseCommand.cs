namespace com.prirevia.mobile.client.tasks
{
    /// <summary>
    /// A Base Command Class to send commands to the server
    /// This class is extended by all the other Command classes.
    /// </summary>
    public abstract class BaseCommand
    {
        /// <summary>
        /// The TaskMeta supplies the id and label the command is built from.
        /// </summary>
        private TaskMeta task;
        // BaseCommand constructor takes in the taskMeta for the command
        public BaseCommand(TaskMeta task)
        {
            this.task = task;
        }
        /*! A shared instance of a zero length array of BaseCommand to avoid creating tons of instances of zero length array */
        public static readonly BaseCommand[] EMPTY = new BaseCommand[0] ;
        //addToUI method takes canvas parameter
        abstract public void addToUI(object canvas);
        //remvoeFromUI method takes canvas parameter
        abstract public void removeFromUI(object canvas);

        // Getter method to obtain the TaskMeta for the command
        virtual public TaskMeta Task
        {
            get
            {
                return task;
            }
        }
    }
}

/*
 * Maps ids and items to task metadata; task sets travel as int bitmasks.
 */
namespace com.prirevia.mobile.client.tasks
{
    public interface ITaskmaster
    {
        TaskMeta createTaskMeta(int id);
        int defaultTaskForState(object item);

        int tasksForState(object item);

        TaskMeta[] taskMetasForMask(int mask);


    }


}

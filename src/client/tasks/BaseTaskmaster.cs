using System;
using com.prirevia.mobile.common;

namespace com.prirevia.mobile.client.tasks {
    /// <summary>
    /// This class is extended by all Taskmaster classes
    /// </summary>
    public abstract class BaseTaskmaster : ITaskmaster {
        // Create a task
        public abstract TaskMeta createTaskMeta(int taskId);
        // Default task for state
        public abstract int defaultTaskForState(object item);
        // Tasks for state
        public abstract int tasksForState(object o);
        // Task metas for mask
        public TaskMeta[] taskMetasForMask(int _mask) {
            /* Count the bits in a fast way:
             * http://aggregate.org/MAGIC/#Population%20Count%20(Ones%20Count) */
            int count = 0;
            // The mask is shifted unsigned, so a task on the top bit (a negative mask) is counted
            // and offered too.
            uint mask = (uint) _mask;
            // Counts set bits one at a time. For mask 0x6 this gives count 2.
            for (uint x = mask; x != 0; x >>= 1) {
                count += (int) (x & 0x1);
            }
        
            /* let's assign all the taks we need! */
            TaskMeta[] taskMetas = new TaskMeta[count];
            int assignedIndex = 0;
            int bitPos = 0;
            // Bit n asks for task id 1 << n. For mask 0x6 that means createTaskMeta(0x2) and
            // createTaskMeta(0x4).
            for (uint x = mask; x > 0; x >>= 1) {
                if((x & 0x1) > 0) {
                    TaskMeta taskMeta = createTaskMeta(0x1 << bitPos) ;
                    // A subclass returns null for ids it does not know, so fewer slots than count
                    // may be filled.
                    if(taskMeta != null) {
                        taskMetas[assignedIndex++] = taskMeta ;
                    }
                }
                ++bitPos ;
            }
        
            // Trims the array to the tasks actually created. Callers must not write into the
            // shared empty array.
            if(assignedIndex > 0) {
                /* we should allocate an array that is 'just enough' */
                TaskMeta[] narrowedTaskMetas = new TaskMeta[assignedIndex] ;
                Array.Copy(taskMetas, 0, narrowedTaskMetas, 0, assignedIndex) ;
                return narrowedTaskMetas ;
            } else {
                /* return shared instance */
                return ITaskmaster_Fields.EMPTY ;
            }
        }
    }
}

/*
 * Schedules a repeating GPS warm-up task on the thread pool, and start() acts only when the GPS
 * option has changed. It then cancels any task this runner started before and schedules a new one
 * only if a location request is needed.
 */
namespace com.prirevia.mobile.client {
    public class GPSWarmUpTaskRunner {
        private  com.prirevia.mobile.client.tasks.GPSWarmUpTask gpstask;
        private  com.prirevia.mobile.task.ICancellable taskHandle;
        private  com.prirevia.mobile.task.ThreadPool threadPool;
        private  int GPS_CHECKING_INTERVAL = 600; //in seconds
        
        public GPSWarmUpTaskRunner(com.prirevia.mobile.task.ThreadPool threadPool, com.prirevia.mobile.vm.VMOptions options, IClientApplication client, com.prirevia.mobile.location.LocationServices locationService, com.prirevia.mobile.common.IResourceManager resManager) 
        {
            gpstask = new com.prirevia.mobile.client.tasks.GPSWarmUpTask(options, client, locationService, resManager);
            this.threadPool = threadPool;
            taskHandle = null;
        }
        
        public virtual void  start() 
        {
            // only start the task if the option has been turned on
            if (gpstask.gpsOptionChanged()) {
                // if some task is already running, cancel it
                if (taskHandle != null) {
                    // Cancelling first keeps at most one interval task from this runner alive. If
                    // no new request is needed, the old task simply stays cancelled.
                    taskHandle.cancel();
                }

                if (gpstask.sendLocationRequestNeeded()) {
                    taskHandle = threadPool.executeIntervalBackground(gpstask, GPS_CHECKING_INTERVAL * 1000); 
                } 
            } 
        }
    }
}

/*
 * Wraps one scene zoom as a monitorable task. run hands the stored scene manager, direction flag,
 * painter and tile size to zoomSceneIn together with the task monitor, and returns the resulting
 * VMScene as the task result.
 */
namespace com.prirevia.mobile.client.tasks {
    /// <summary>
    /// Task that zooms a scene in or out.
    /// </summary>
    public class ZoomSceneInTask : com.prirevia.mobile.task.IMonitorableTask {
        /// <summary>
        /// The three ID properties return fixed resource keys, the same for zooming in and out.
        /// </summary>
        public virtual System.String InitialText1ID {
            get {
                return "ZOOM_SCENE_1";
            }
            
        }
        public virtual System.String InitialText2ID {
            get {
                return "ZOOM_SCENE_2";
            }
            
        }
        public virtual System.String InitialButtonTextID {
            get {
                return "ZOOM_SCENE_BUTTON";
            }
            
        }
        private  com.prirevia.mobile.vm.render.SceneManager sceneManager;
        private  bool isZoomIn;
        private  com.prirevia.mobile.vm.IVMPainter painter;
        private  int tileSize;
        
        public ZoomSceneInTask(com.prirevia.mobile.vm.render.SceneManager sceneManager, bool isZoomIn, com.prirevia.mobile.vm.IVMPainter painter, int tileSize) 
        {
            this.sceneManager = sceneManager;
            this.isZoomIn = isZoomIn;
            this.painter = painter;
            this.tileSize = tileSize;
        }
        
        public virtual System.Object run(com.prirevia.mobile.task.ITaskMonitor taskMonitor) 
        {
            com.prirevia.mobile.vm.VMScene scene = this.sceneManager.zoomSceneIn(this.isZoomIn, this.painter, this.tileSize, taskMonitor);
            // This is checked after the zoom returns, so a cancellation during the zoom throws
            // instead of handing back a scene.
            taskMonitor.throwIfCancelled();
            return scene;
        }
    }
}

/*
 * Holds what is needed to build a scene from the selected object, and when run hands all of it,
 * with the task monitor, to the scene manager's focusSelectedObject and returns the scene it
 * builds. The constructor only stores its arguments, so no work happens until run is called. The
 * monitor is passed into the scene manager and is then checked for cancellation once more before
 * the scene is returned.
 */
namespace com.prirevia.mobile.client.tasks {
    /// <summary>
    /// Task that turns the selected object into a new scene.
    /// </summary>
    public class FocusSelectedObjectTask : com.prirevia.mobile.task.IMonitorableTask {
        /// <summary>
        /// The three text IDs are fixed strings, the same for every instance and independent of the
        /// stored scene inputs.
        /// </summary>
        public virtual System.String InitialText1ID {
            get {
                return "OPEN_1";
            }
            
        }
        public virtual System.String InitialText2ID {
            get {
                return "OPEN_2";
            }
            
        }
        public virtual System.String InitialButtonTextID {
            get {
                return "OPEN_BUTTON";
            }
            
        }
        private  com.prirevia.mobile.vm.render.SceneManager sceneManager;
        private  int cxViewport;
        private  int cyViewport;
        private  com.prirevia.mobile.vm.IVMPainter painter;
        private  com.prirevia.mobile.vm.IVMSceneHost host;
        private  int tileSize;
        
        public FocusSelectedObjectTask(com.prirevia.mobile.vm.render.SceneManager sceneManager, int cxViewport, int cyViewport, com.prirevia.mobile.vm.IVMPainter painter, com.prirevia.mobile.vm.IVMSceneHost host, int tileSize) 
        {
            this.sceneManager = sceneManager;
            this.cxViewport = cxViewport;
            this.cyViewport = cyViewport;
            this.painter = painter;
            this.host = host;
            this.tileSize = tileSize;
        }
        
        public virtual System.Object run(com.prirevia.mobile.task.ITaskMonitor taskMonitor) 
        {
            // The viewport size, painter, host and tile size are passed on unchanged, and the
            // monitor is given to the scene manager so the build itself can see it.
            // throwIfCancelled runs after the build returns, so the scene is returned, typed as
            // Object, only if that check lets run go on.
            com.prirevia.mobile.vm.VMScene scene = this.sceneManager.focusSelectedObject(this.cxViewport, this.cyViewport, this.painter, this.host, this.tileSize, taskMonitor);
            taskMonitor.throwIfCancelled();
            return scene;
        }
    }
}

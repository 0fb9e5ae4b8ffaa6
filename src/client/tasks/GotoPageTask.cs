/*
 * Wraps one page change as a monitorable task: the constructor captures the target page index,
 * viewport size, painter, scene host and tile size, and run passes them with the caller's monitor
 * to SceneManager.gotoPage, returning the resulting VMScene. Three virtual properties supply fixed
 * text identifiers that subclasses can override.
 */
namespace com.prirevia.mobile.client.tasks
{
    using System;
    using SceneManager = com.prirevia.mobile.vm.render.SceneManager;
    using ITaskMonitor = com.prirevia.mobile.task.ITaskMonitor;
    using IMonitorableTask = com.prirevia.mobile.task.IMonitorableTask;
    using IVMPainter = com.prirevia.mobile.vm.IVMPainter;
    using IVMSceneHost = com.prirevia.mobile.vm.IVMSceneHost;
    using VMScene = com.prirevia.mobile.vm.VMScene;

    public class GotoPageTask : IMonitorableTask
    {
        virtual public string InitialText1ID
        {
            get
            {
                return "OPEN_1";
            }
            
        }

        virtual public string InitialText2ID
        {
            get
            {
                return "OPEN_2";
            }
            
        }

        virtual public string InitialButtonTextID
        {
            get
            {
                return "OPEN_BUTTON";
            }
        }

        /// <summary>
        /// All fields are set once by the constructor and only read by run, so each call to run
        /// repeats the same navigation with the same arguments.
        /// </summary>
        private SceneManager sceneManager;
        private int newPageIndex;
        private int cxViewport;
        private int cyViewport;
        private IVMPainter painter;
        private IVMSceneHost host;
        private int tileSize;

        public GotoPageTask(SceneManager sceneManager, int newPageIndex, int cxViewport, int cyViewport, IVMPainter painter, IVMSceneHost host, int tileSize)
        {
            this.sceneManager = sceneManager;
            this.newPageIndex = newPageIndex;
            this.cxViewport = cxViewport;
            this.cyViewport = cyViewport;
            this.painter = painter;
            this.host = host;
            this.tileSize = tileSize;
        }

        public virtual System.Object run(ITaskMonitor taskMonitor)
        {
            VMScene result = sceneManager.gotoPage(newPageIndex, cxViewport, cyViewport, painter, host, tileSize, taskMonitor);
            // This check comes after gotoPage returns, so a cancellation requested during
            // navigation surfaces here instead of the scene being returned.
            taskMonitor.throwIfCancelled(); // to be consistent with the DataLoadTask
            return result;
        }
    }
}

/*
 * Wraps one scene zoom as a monitorable task. The constructor stores the scene manager, painter,
 * zoom level and tile size. run passes them, together with the caller's monitor, to
 * SceneManager.zoomSceneByZoomLevel and returns the scene it gets back. The three ID properties
 * return fixed text keys.
 */
using System;
using com.prirevia.mobile.task;
using com.prirevia.mobile.vm;
using com.prirevia.mobile.vm.render;

namespace com.prirevia.mobile.client.tasks
{
    public class ZoomSceneByZoomLevelTask : IMonitorableTask
    {
        private SceneManager sceneManager;
        private IVMPainter painter;
        private int zoomLevel;
        private int tileSize;

        public ZoomSceneByZoomLevelTask(SceneManager sceneManager, IVMPainter painter, int zoomLevel, int tileSize)
        {
            this.sceneManager = sceneManager;
            this.painter = painter;
            this.zoomLevel = zoomLevel;
            this.tileSize = tileSize;
        }

        public virtual string InitialText1ID
        {
            get
            {
                return "ZOOM_SCENE_1";
            }
        }

        public virtual string InitialText2ID
        {
            get
            {
                return "ZOOM_SCENE_2";
            }
        }

        public virtual string InitialButtonTextID
        {
            get
            {
                return "ZOOM_SCENE_BUTTON";
            }
        }

        public virtual Object run(ITaskMonitor taskMonitor)
        {
            VMScene scene = sceneManager.zoomSceneByZoomLevel(painter, zoomLevel, tileSize, taskMonitor);
            // The cancellation check comes after the zoom call returns, so the scene is only
            // returned if throwIfCancelled lets control pass.
            taskMonitor.throwIfCancelled();
            return scene;
        }
    }
}

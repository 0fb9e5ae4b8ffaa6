/*
 * Builds a scene's node tree by running its program, lays the tree out, and can derive a separate
 * focus scene from the current selection. buildScene executes the program under the scene lock,
 * checks nesting, and builds the selectable nodes; it then calls layoutScene outside the lock.
 * layoutScene runs a size pass in state mode 1 and then a layout pass in mode 2. It takes the lock
 * only to publish its results to the scene. The task monitor is checked between steps and throws
 * on cancellation.
 */
using System;
using System.Threading;

using com.prirevia.mobile.common;
using com.prirevia.mobile.task;
using com.prirevia.mobile.vm.node;

namespace com.prirevia.mobile.vm.render
{
	public class SceneBuilder
	{
		private static readonly Type  CLASS = typeof(SceneBuilder);
		private VMScene scene;

		public SceneBuilder(VMScene scene)
		{
			this.scene= scene;
		}

		public virtual void buildScene(int startAddress, int endAddress, int endInstruction, IVMPainter painter, ITaskMonitor taskMonitor)
		{
			BuildState buildState = null;
			lock (scene.Lock)
			{
				try
				{
					if (VM.wouldLog(CLASS,  VM.INFO))
					{
						VM.log(CLASS,  VM.INFO, "build begin");
					}
					// DateTime ticks are turned into milliseconds; only the difference with
					// millis2 is logged, so the fixed offset cancels out.
					long millis= (DateTime.Now.Ticks - 621355968000000000L) / 10000L;
					
					buildState= new BuildState(scene.Render.reader, startAddress);

					// The root is pushed so the program's nodes nest under it; it must be the
					// current node again once execution ends.
					buildState.pushBuildNode(scene.RootNode, true);

					Executive.executeProgram(buildState, startAddress, endAddress, endInstruction);
					// Any unmatched push or pop in the program leaves another node current, and
					// the build is rejected before the root is popped.
					if (buildState.CurrentNode != scene.RootNode)
					{
						throw new CMException(CMErrors.VM_BAD_PROGRAM, "badly nested scene objects");
					}
					buildState.popCurrentNode(0);

					scene.Selection.buildSelectableNodes();

					long millis2= (DateTime.Now.Ticks - 621355968000000000L) / 10000L;
					if (VM.wouldLog(CLASS,  VM.INFO))
					{
						VM.log(CLASS,  VM.INFO, "build end in " + Convert.ToString(millis2 - millis) + "ms");
					}
				}
				finally
				{
					// buildState is disposed even when execution or the nesting check throws; it
					// is null only if its constructor failed.
					if (buildState != null)
					{
						buildState.dispose();
					}
				}
			}

			// Layout runs outside the lock at zoom 100 and scale 1.0 across the viewport width,
			// with no proxy, tile size 0 and layoutToViewport false.
			layoutScene(painter, scene.Viewport.ViewportWidth, 100, 1.0, null, 0, taskMonitor, false);
		}

        /// <param name="tileSize">The requested size of a tile on the results screen in pixels.</param>
		public virtual void layoutScene(IVMPainter painter, int pageWidth, int zoomLevel, double zoomScale, 
										MobileServiceProxy mobileServiceProxy, int tileSize, ITaskMonitor taskMonitor, bool layoutToViewport)
		{
			VMNullPainter nullPainter = null;
			RenderState layoutState = null;
            // Any zoom level other than 100 counts as zoomed and later sets scene style 1; a level
            // of 100 clears that style.
            bool zoomEnabled = zoomLevel != 100;
            try
			{
				if (VM.wouldLog(CLASS,  VM.INFO))
				{
					VM.log(CLASS,  VM.INFO, "layout begin");
				}

				long localStartTicks= (DateTime.Now.Ticks - 621355968000000000L) / 10000L;
				scene.RootNode.resetLayout();

				taskMonitor.throwIfCancelled();

				// Both passes paint through a VMNullPainter that wraps the real painter; it is
				// disposed in finally.
				nullPainter =  new VMNullPainter(painter);
				layoutState =  new RenderState(1, scene.Render.reader, nullPainter, (VMRect)null, pageWidth, scene.Viewport.ViewportWidth, zoomLevel, zoomScale, mobileServiceProxy, tileSize, layoutToViewport, scene.UnzoomedSampleTextSize);

				// The first layout that is not fitted to the viewport records the sample text size
				// once, with -1 meaning not yet recorded. Later layouts pass the stored value into
				// RenderState.
				if (!layoutToViewport && scene.UnzoomedSampleTextSize == -1) //This must be the unzoomed readingview layout since we don't care about the viewport needs.  We should save the unzoomed sample text size in case we need it for the resizing.
				{
					scene.UnzoomedSampleTextSize = layoutState.SampleTextSize;
				}

				scene.RootNode.size(layoutState);
				taskMonitor.throwIfCancelled();
				// sizeState keeps the mode 1 state so it can be disposed after the mode 2 state is
				// created; from then on, finally disposes the layout-pass state.
				RenderState sizeState = layoutState;

                layoutState = new RenderState(2, scene.Render.reader, nullPainter, (VMRect)null, pageWidth,                scene.Viewport.ViewportWidth, zoomLevel, zoomScale, mobileServiceProxy, tileSize, layoutToViewport, scene.UnzoomedSampleTextSize);
				sizeState.dispose();
				scene.RootNode.layout(layoutState, 0, 0);

				taskMonitor.throwIfCancelled();
				
				// Only publishing results to the scene holds the lock, so the size and layout
				// passes run without it.
				lock(scene.Lock)
				{
					if(zoomEnabled)
					{
						scene.Style = 1;
					}
					else
					{
						scene.clearStyle(1);
					}

					scene.RootNode.onLayoutEnd(layoutState);

					taskMonitor.throwIfCancelled();

					int cx= scene.RootNode.Rect.cx;
					int cy= scene.RootNode.Rect.cy;
					scene.Viewport.setCanvasSize(cx, cy);
					
					scene.Selection.sortSelectableNodes();
					scene.Selection.reselect();

					if (scene.SceneZoomer != null)
					{
						scene.SceneZoomer.PaintLevel = zoomLevel;
						scene.SceneZoomer.PaintScale = zoomScale;
						scene.SceneZoomer.PaintPageWidth = pageWidth;
					}
				}

				long localEndTicks= (DateTime.Now.Ticks - 621355968000000000L) / 10000L;
				if (VM.wouldLog(CLASS,  VM.INFO))
				{
					VM.log(CLASS,  VM.INFO, "layout end in " + Convert.ToString(localEndTicks - localStartTicks) + "ms");
				}
				
				if (VM.wouldLog(CLASS,  VM.DEBUG))
				{
					if (VM.wouldLog(CLASS,  VM.DEBUG))
					{
						VM.log(CLASS,  VM.DEBUG, "tree after layout:");
					}
					scene.RootNode.logTree("", layoutState);
				}
			}
			finally
			{
				if (layoutState != null)
				{
					layoutState.dispose();
				}
				if (nullPainter != null)
				{
					nullPainter.dispose();
				}
			}
		}

		public virtual VMScene buildFocusScene(String scenePath, int focus, int cxViewport, int cyViewport, IVMPainter painter, IVMSceneHost host, ITaskMonitor taskMonitor)
		{
			VMScene result;
			lock (scene.Lock)
			{
				// With nothing selected there is no source for a focus tree, and null is returned.
				Node selectedNode= scene.Selection.SelectedNode;
				if (selectedNode == null)
				{
					result = null;
				}
				else
				{
					if (VM.wouldLog(CLASS,  VM.INFO))
					{
						VM.log(CLASS,  VM.INFO, "focus begin");
					}
					long localStartMillis= (DateTime.Now.Ticks - 621355968000000000L) / 10000L;

					// The focus scene is created in mode 3 with the given viewport size. It shares
					// the render, page index, client application and cache with this scene.
					int mode= 3;

					VMScene.Hints hints;
					VMScene temp= new VMScene(scene.Render, scene.PageIndex, scenePath, mode, cxViewport, cyViewport,host, scene.ClientApplication, scene.ClientCache);

					// Focus 2 sets style 8 and focus 1 sets style 4; any other value leaves the
					// style unchanged.
					switch (focus)
					{
						case 2:
							temp.Style = 8;
							break;
						case 1:
							temp.Style = 4;
							break;
					}

					hints = new VMScene.Hints();
					// createFocusTree fills the new root and may record a node to select in hints;
					// a null return abandons the scene and returns null.
					if (selectedNode.createFocusTree(temp.RootNode, focus, hints) == null)
					{
						if (VM.wouldLog(CLASS,  VM.WARN))
						{
							VM.log(CLASS,  VM.WARN, "failed to create focus tree");
						}
						result = null;
					}
					else
					{
						temp.Selection.buildSelectableNodes();

						SceneBuilder builder= new SceneBuilder(temp);
						// The focus scene is laid out unzoomed to cxViewport while the source
						// scene's lock is still held.
						builder.layoutScene(painter, cxViewport, 100, 1.0, null, 0, taskMonitor, false);

						if (hints.selected != null)
						{
							temp.Selection.select(hints.selected);
						}
						else
						{
							temp.Selection.selectFirst(1, 0);
						}

						long localEndMillis= (DateTime.Now.Ticks - 621355968000000000L) / 10000L;
						if (VM.wouldLog(CLASS,  VM.INFO))
						{
							VM.log(CLASS,  VM.INFO, "focus end in " + Convert.ToString(localEndMillis - localStartMillis) + "ms");
						}

						if (VM.wouldLog(CLASS,  VM.DEBUG))
						{
							if (VM.wouldLog(CLASS,  VM.DEBUG))
							{
								VM.log(CLASS,  VM.DEBUG, "focus tree:");
							}
							temp.RootNode.logTree("", (RenderState) null);
						}
					
						result = temp;
					}
				}
			}
			return result;
		}
	}
}

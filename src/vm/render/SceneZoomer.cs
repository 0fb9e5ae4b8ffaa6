/*
 * Turns a requested page width, page height, percentage or fit mode into a scale and page width.
 * It then rebuilds the scene's layout at that scale through SceneBuilder and resizes the viewport
 * canvas to the laid-out root. Every zoom path ends in zoomSceneCommon, which reads the level,
 * scale and pageWidth fields the caller has just set, so those must be assigned first. The
 * unzoomed size given at construction or to rezoom is the base for every ratio.
 */
namespace com.prirevia.mobile.vm.render
{
	
	using CMException = com.prirevia.mobile.common.CMException;
	using CMMathHelper = com.prirevia.mobile.common.CMMathHelper;
	using MobileServiceProxy = com.prirevia.mobile.common.MobileServiceProxy;
	using ITaskMonitor = com.prirevia.mobile.task.ITaskMonitor;
	using VM = com.prirevia.mobile.vm.VM;
	using IVMPainter = com.prirevia.mobile.vm.IVMPainter;
	using VMPoint = com.prirevia.mobile.vm.VMPoint;
	
	
	public class SceneZoomer
	{
		/// <summary>
		/// The direction of zoomSceneByPageSize that fits the page width.
		/// </summary>
		public const int ZOOM_PAGE_WIDTH = VMScene.ZOOM_ON_WIDTH;

		public virtual int ZoomLevel
		{
			get
			{
				// A level asked for in percent is the level itself, as the scale of its layout is
				// cut to whole pixels; a fit is derived from the scale. For example, scale 0.75
				// gives 75.
				if (level > 0)
				{
					return level;
				}
				int width = com.prirevia.mobile.common.CMMathHelper.multiplyIntByDouble(100, scale);
				return width;
			}
			
		}
		public virtual int PageWidth
		{
			get
			{
				return pageWidth;
			}
			
		}
		public virtual double Scale
		{
			get
			{
				return scale;
			}
			
		}
		public virtual int PaintLevel
		{
			get
			{
				return paintLevel;
			}
			
			set
			{
				this.paintLevel = value;
			}
			
		}
		public virtual double PaintScale
		{
			get
			{
				return paintScale;
			}
			
			set
			{
				this.paintScale = value;
			}
			
		}
		public virtual int PaintPageWidth
		{
			get
			{
				return paintPageWidth;
			}
			
			set
			{
				this.paintPageWidth = value;
			}
			
		}
	

		private static readonly System.Type CLASS = typeof(SceneZoomer);
		
		/// <summary>
		/// Shrinks every fit scale by 2%, so a scene laid out at the computed scale stays a little
		/// inside the viewport.
		/// </summary>
		private const double ZOOM_SCALE_FUDGE = 0.98;

        
		private VMScene scene;
		private VMPoint unzoomedSize;
		/// <summary>
		/// A percentage, or a negative fit constant stored by zoomSceneByZoomLevel; rezoom replays
		/// it.
		/// </summary>
		private int level;
		private double scale;
		private int pageWidth;
		private int paintLevel;
		private double paintScale;
		private int paintPageWidth;
		
		/// <summary>
		/// Starts at 100% with scale 1 and page width 0 until a zoom method runs.
		/// </summary>
		public SceneZoomer(VMScene scene, int unzoomedWidth, int unzoomedHeight)
		{
			this.scene = scene;
			this.unzoomedSize = new VMPoint(unzoomedWidth, unzoomedHeight);
			this.level = 100;
			this.scale = 1.0;
			this.pageWidth = 0;
			this.paintLevel = 100;
			this.paintScale = 1.0;
			this.paintPageWidth = 0;
		}
		
		public virtual void  zoomSceneByPageWidth(IVMPainter painter, int pageWidth, MobileServiceProxy mobileServiceProxy, int tileSize, ITaskMonitor taskMonitor)
		{
			// A page width below 1 is rejected. The scale is the page width over the unzoomed
			// width, so 180 over 240 gives 0.75 and level 75.
			if (pageWidth < 1)
			{
				string message = "invalid page width: " + pageWidth;
				throw new CMException(CMException.INVALID_ARGUMENT, message);
			}
			this.pageWidth = pageWidth;
			scale = ((double) pageWidth) / unzoomedSize.x;
			level = CMMathHelper.multiplyIntByDouble(100, scale);
			zoomSceneCommon(painter, mobileServiceProxy, tileSize, taskMonitor);
		}
		
		public virtual void  zoomSceneByPageHeight(IVMPainter painter, int pageHeight, MobileServiceProxy mobileServiceProxy, int tileSize, ITaskMonitor taskMonitor)
		{
			if (pageHeight < 1)
			{
				string message = "invalid page height: " + pageHeight;
				throw new CMException(CMException.INVALID_ARGUMENT, message);
			}
			// The scale fits the height and the page width follows from it: unzoomed 400x800 at
			// page height 400 gives scale 0.5, page width 200 and level 50.
			scale = ((double) pageHeight) / unzoomedSize.y;
			pageWidth = (int) (scale * unzoomedSize.x);
			level = CMMathHelper.multiplyIntByDouble(100, scale);
			zoomSceneCommon(painter, mobileServiceProxy, tileSize, taskMonitor);
		}
		
		/// <summary> Discrete step zooming up and down.</summary>
		/// <returns> the resulting zoom level
		/// </returns>
		public virtual int zoomSceneIn(bool isZoomIn, IVMPainter painter, MobileServiceProxy mobileServiceProxy, int tileSize, ITaskMonitor taskMonitor)
		{
			// Steps by 25 from the current level, rounded to a multiple of 25 and kept within 10
			// to 300. From 80, zooming in gives 100 and zooming out gives 75; from 10, zooming out
			// stays at 10.
			int newLevel = this.ZoomLevel;
			if (isZoomIn)
			{
				newLevel += 25;
				//start at next higher multiple of 25 in case current level is multiple of 20
				newLevel = (newLevel / 25) * 25;
				//enforce range
				newLevel = System.Math.Min(newLevel, 300);
			}
			else
			{
				newLevel -= 25;
				//start at next lower multiple of 25 in case current level is multiple of 20
				newLevel = (newLevel + 24) / 25 * 25;
				//enforce range
				newLevel = System.Math.Max(newLevel, 10);
			}
			
			// At a limit no zoom is done; the unchanged level is logged as a fault and still
			// returned.
			if (newLevel != this.ZoomLevel)
			{
				zoomSceneByZoomLevel(painter, newLevel, mobileServiceProxy, tileSize, taskMonitor);
			}
			else
			{
				if (VM.wouldLog(CLASS, com.prirevia.mobile.common.CMLogger_Fields.FAULT))
				{
					VM.log(CLASS, com.prirevia.mobile.common.CMLogger_Fields.FAULT, "zoom level already at " + newLevel);
				}
			}
			return newLevel;
		}
		
		/// <param name="zoomLevel">as a percentage, or one of the special VMScene constants
		/// (-1 for zoom to width, -2 for zoom to fit)
		/// </param>
		public virtual void  zoomSceneByZoomLevel(IVMPainter painter, int zoomLevel, MobileServiceProxy mobileServiceProxy, int tileSize, ITaskMonitor taskMonitor)
		{
			// Percentages are clamped to 10..300, while the two fit constants pass through
			// untouched.
			switch (zoomLevel)
			{
				
				case VMScene.ZOOM_FIT_WIDTH: 
				case VMScene.ZOOM_FIT_PAGE: 
					 break;
				
				default: 
					zoomLevel = System.Math.Min(zoomLevel, 300);
					zoomLevel = System.Math.Max(zoomLevel, 10);
					break;
				
			}

			double fudge = 1.0;
			int workWith;
			switch (zoomLevel)
			{
				
				// Fit to width targets the viewport width, reduced by the 2% fudge.
				case VMScene.ZOOM_FIT_WIDTH: 
					workWith = scene.Viewport.ViewportWidth;
					fudge = ZOOM_SCALE_FUDGE;
					break;
				
				case VMScene.ZOOM_FIT_PAGE: 
					
					// Fit to page compares aspect ratios. If the scene is narrower than the
					// viewport, the width chosen is the one whose height fills the viewport.
					// Viewport 240x320 (0.75) and scene 200x400 (0.5) give width 160 and scale
					// 160/200*0.98 = 0.784.
					double wanted = (double) scene.Viewport.ViewportWidth / scene.Viewport.ViewportHeight;
					double have = (double) unzoomedSize.x / unzoomedSize.y;
					if (have < wanted)
					{
						int vph = scene.Viewport.ViewportHeight;
						workWith = com.prirevia.mobile.common.CMMathHelper.multiplyIntByDouble(vph, have);
					}
					else
					{
						workWith = scene.Viewport.ViewportWidth;
					}
					fudge = ZOOM_SCALE_FUDGE;
					break;
				
				default: 
					// A percentage scales the unzoomed width, so the scale comes back to roughly
					// the level over 100.
					workWith = com.prirevia.mobile.common.CMMathHelper.multiplyIntByDouble(unzoomedSize.x, (double) zoomLevel / 100);
					break;
				
			}
			level = zoomLevel;
			pageWidth = workWith;
			int div = unzoomedSize.x;
			scale = ((double) workWith) / div;
			scale *= fudge;
			// A scale under 0.01 stops here with an error log and no layout.
			if (scale < 0.01)
			{
				if (VM.wouldLog(CLASS, com.prirevia.mobile.common.CMLogger_Fields.ERROR))
				{
					VM.log(CLASS, com.prirevia.mobile.common.CMLogger_Fields.ERROR, "invalid scale: " + scale);
				}
				return ;
			}
			
			zoomSceneCommon(painter, mobileServiceProxy, tileSize, taskMonitor);
			
			// fine tune scale if we're doing zoom to fit
			int req_x = 0, req_y = 0;
			switch (zoomLevel)
			{
				
				case VMScene.ZOOM_FIT_WIDTH: 
					req_x = scene.RootNode.Rect.cx;
					break;
				
				case VMScene.ZOOM_FIT_PAGE: 
					req_x = scene.RootNode.Rect.cx;
					req_y = scene.RootNode.Rect.cy;
					break;
				}
			
			// fudge2 is the largest ratio of root size to viewport size, counting only dimensions
			// that differ. Percentages leave both sizes at 0, so fudge2 stays 0 and the method
			// returns.
			double fudge2 = 0;
			if ((req_x != 0) && (req_x != scene.Viewport.ViewportWidth))
			{
				fudge2 = ((double) req_x) / scene.Viewport.ViewportWidth;
			}
			if ((req_y != 0) && (req_y != scene.Viewport.ViewportHeight))
			{
				fudge2 = System.Math.Max(fudge2, ((double) req_y) / scene.Viewport.ViewportHeight);
			}
			
			if (fudge2 < 0.01)
			{
				return ;
			}
			
			if (VM.wouldLog(CLASS, com.prirevia.mobile.common.CMLogger_Fields.FAULT))
			{
				VM.log(CLASS, com.prirevia.mobile.common.CMLogger_Fields.FAULT, "correcting too large scene (" + req_x + "," + req_y + ") by a factor of " + fudge2);
			}
			// The scale is divided by that ratio and shrunk by 2% again before a second layout,
			// while page width and level stay as set. A root 300 wide in a 240 viewport gives
			// ratio 1.25, so 0.784 becomes about 0.615. A ratio below 1 enlarges the scene
			// instead.
			scale /= fudge2;
			scale *= ZOOM_SCALE_FUDGE;
			zoomSceneCommon(painter, mobileServiceProxy, tileSize, taskMonitor);
		}
		
		public virtual void  rezoom(IVMPainter painter, MobileServiceProxy mobileServiceProxy, int unzoomedWidth, int unzoomedHeight, int tileSize)
		{
			// Replaces the base size and replays the stored level, so a fit mode is recomputed
			// against the new size, with the null task monitor.
			this.unzoomedSize = new VMPoint(unzoomedWidth, unzoomedHeight);
			this.zoomSceneByZoomLevel(painter, level, mobileServiceProxy, tileSize, com.prirevia.mobile.task.ITaskMonitor_Fields.NULL);
		}
		
		public virtual void  unzoomScene()
		{
			// Acts only for a scene with SCENE_IS_STYLE set. The canvas goes back to the unzoomed
			// size plus 1 in each direction, with no new layout and no change to level or scale.
			if (!scene.checkStyle(Node.SCENE_IS_STYLE))
			{
				return ;
			}
			scene.Viewport.setCanvasSize(unzoomedSize.x + 1, unzoomedSize.y + 1);
			scene.Selection.reselect();
		}
		
		private void  zoomSceneCommon(IVMPainter painter, MobileServiceProxy mobileServiceProxy, int tileSize, ITaskMonitor taskMonitor)
		{
			if (VM.wouldLog(CLASS, com.prirevia.mobile.common.CMLogger_Fields.INFO))
			{
				VM.log(CLASS, com.prirevia.mobile.common.CMLogger_Fields.INFO, "zoom scale = " + scale);
			}
			if (VM.wouldLog(CLASS, com.prirevia.mobile.common.CMLogger_Fields.INFO))
			{
				VM.log(CLASS, com.prirevia.mobile.common.CMLogger_Fields.INFO, "zoom target size = " + pageWidth + "x" + com.prirevia.mobile.common.CMMathHelper.multiplyIntByDouble(unzoomedSize.y, scale));
			}
			// A render whose ID is negative gets no service proxy, so SceneBuilder receives null
			// in its place.
			if (scene.Render.Meta.renderID < 0 && mobileServiceProxy != null)
			{
				if (VM.wouldLog(CLASS, com.prirevia.mobile.common.CMLogger_Fields.FAULT))
				{
					VM.log(CLASS, com.prirevia.mobile.common.CMLogger_Fields.FAULT, "forcing renders to be generated (not on server)");
				}
				mobileServiceProxy = null;
			}
			SceneBuilder builder = new SceneBuilder(scene);
			
			builder.layoutScene(painter, pageWidth, level, scale, mobileServiceProxy, tileSize, taskMonitor, true);
			
			if (VM.wouldLog(CLASS, com.prirevia.mobile.common.CMLogger_Fields.INFO))
			{
				if (VM.wouldLog(CLASS, com.prirevia.mobile.common.CMLogger_Fields.INFO))
				{
					VM.log(CLASS, com.prirevia.mobile.common.CMLogger_Fields.INFO, "tree after zooming:");
				}
				scene.RootNode.logTree("");
			}
			
			// The viewport returns to the origin, and the canvas takes the root's laid-out size
			// before the selection is reapplied.
			scene.Viewport.x = 0;
			scene.Viewport.y = 0;
			int set_canvas_cx = scene.RootNode.Rect.cx;
			int set_canvas_cy = scene.RootNode.Rect.cy;
			
			scene.Viewport.setCanvasSize(set_canvas_cx, set_canvas_cy);
			
			scene.Selection.reselect();
		}

	}
}

/*
 * Builds the zoom menu used by the page, text and image zoom settings: two "fit" entries followed
 * by thirteen percentage entries. Each build method wraps the menu in an IntChoiceResponse with
 * the current option value preselected. A caller can pass one prebuilt list to all three to avoid
 * reloading strings; passing null builds a fresh list.
 */
using System;
using com.prirevia.mobile.common;
using com.prirevia.mobile.vm;
using com.prirevia.mobile.vm.render;

namespace com.prirevia.mobile.model.ui
{
	public class ZoomLevelHelper
	{
		public static IntChoice[] buildZoomChoiceList(IResourceManager resourceManager)
		{
			IntChoice[] zoomList = new IntChoice[15];
			
			// -1 and -2 mark the fit modes and cannot collide with the percentage values, which
			// are all at least 10.
			zoomList[0] = new IntChoice(resourceManager.loadString("OPTIONS_FIT_TO_WIDTH"), -1);
			zoomList[1] = new IntChoice(resourceManager.loadString("OPTIONS_FIT_TO_PAGE"), -2);
			
			for (int i = 0, zoom = 0; i < zoomList.Length-2; i++ /* account for the -width and -page entries */)
			{
				// zoom runs 0, 25, … 300 over thirteen iterations. The Max turns the first 0 into
				// 10, giving 10, 25, 50, … 300, and the Min never lowers any of these.
				int v = Math.Max(10, zoom);
				v = Math.Min(300, v);
				String buttonLabel = resourceManager.formatString("OPTIONS_ZOOM_N_PERCENT", Convert.ToString(v));
				zoomList[i+2] = new IntChoice(buttonLabel, v);
				zoom += 25;
			}
			return zoomList;
		}
		
		public static IntChoiceResponse buildPageInitialZoomList(IntChoice[] zoomList, IResourceManager resourceManager, VMOptions options)
		{
			IntChoiceResponse r = new IntChoiceResponse();
			if (zoomList == null)
			{
				zoomList = buildZoomChoiceList(resourceManager);
			}
			r.choices = zoomList;
			// The stored setting is matched by value, e.g. 100 selects the 100 percent entry and
			// -1 selects fit to width.
			r.selectByValue(options.PageInitialZoom);
			return r;
		}
		
		public static IntChoiceResponse buildTextInitialZoomList(IntChoice[] zoomList, IResourceManager resourceManager, VMOptions options)
		{
			IntChoiceResponse r = new IntChoiceResponse();
			if (zoomList == null)
			{
				zoomList = buildZoomChoiceList(resourceManager);
			}
			r.choices = zoomList;
			r.selectByValue(options.TextInitialZoom);
			return r;
		}
		
		public static IntChoiceResponse buildImageInitialZoomList(IntChoice[] zoomList, IResourceManager resourceManager, VMOptions options)
		{
			IntChoiceResponse r = new IntChoiceResponse();
			if (zoomList == null)
			{
				zoomList = buildZoomChoiceList(resourceManager);
			}
			r.choices = zoomList;
			r.selectByValue(options.ImageInitialZoom);
			return r;
		}
	}
}

using System;

using com.prirevia.mobile.common;
using com.prirevia.mobile.vm.render;

namespace com.prirevia.mobile.vm
{
	/// <summary>
	/// Loads drillUp/Down context for a given node and keeps a hold of it.
	/// </summary>
	public class VMDrillUpDownHelper
	{
		private static System.Type CLASS = typeof(VMDrillUpDownHelper);

		private VMScene scene;

		/// <summary>
		/// drillUp/Down context of the selected node
		/// </summary>
		private string context;

		/// <summary>
		/// id of selected widget, containing drill context.
		/// </summary>
		private int widgetId;

		/// <summary>
		/// Get drillUp/Down context
		/// </summary>
		/// <returns> the drillUp/Down context, or null if none was loaded </returns>
		public virtual string Context
		{
			get
			{
				return context;
			}
		}

		/// <summary>
		/// Get drillUp/Down widget id
		/// </summary>
		/// <returns> the widget id, or -1 if none was loaded </returns>
		public virtual int WidgetID
		{
			get
			{
				return widgetId;
			}
		}

		/// <summary>
		/// Create a helper that loads the drillUp/Down context of the selected node.
		/// </summary>
		/// <param name="scene"> which scene does this helper belong to? </param>
		public VMDrillUpDownHelper(VMScene scene)
		{
			this.scene = scene;

			// The helper never holds a null context without also holding -1 as the widget id;
			// callers can test either one.
			Node node = scene.Selection.SelectedNode; // selected node
			try
			{
				DrillUpDownState stateDA = scene.loadDrillUpDownContext(node);
				context = stateDA.DrillUpDownContext;
				widgetId = stateDA.DrillUpDownWidget;
			}
			catch (CMException x)
			{
				if (VM.wouldLog(CLASS, VM.ERROR))
				{
					VM.log(CLASS, VM.ERROR, "no drillup/down context loaded", x);
				}
				context = null;
				widgetId = -1;
			}
		}
	}
}

using System;
using System.Collections;

using com.prirevia.mobile.common;
using com.prirevia.mobile.drill;

namespace com.prirevia.mobile.vm
{
	/// <summary>
	/// Encapsulation of Drill processing:
	/// - Use the provided report and selected element to go to the server to get a drill context
	/// - Parse reponses from the scene, looking for drill targets and encapsulating information about them.
	/// - (Drill targets give the report author the chance to say "instead of letting the user drill to object foo, send
	///    them to bar instead",  This is typically used for URL targets.)
	/// The main public methods of this class are:
	/// getDrillTargetLabels is used to get a menu of choices for presenting to the user which correspond to drill targets.
	/// drill() takes the URL of a given drill-target or drill-through object and follows it to the server.
	/// </summary>
	public class VMDrillHelper : DrillHelper
	{
		private static System.Type CLASS = typeof(VMDrillHelper);

		// which scene are we a drill helper for?
		private VMScene scene;

		/// <exception cref="CMException"> if the scene is null.
		/// </exception>
		public override string[] DrillTargetLabels
		{
			get
			{
				if (scene == null)
				{
					string message = "scene is null";
					throw new CMException(CMErrors.ERROR_DRILLTHROUGH_FAILURE, message);
				}
				return base.DrillTargetLabels;
			}
		}

		/// <summary>
		/// Create a helper that loads the drill contexts and drill targets for the selected node.
		/// </summary>
		/// <param name="scene"> which scene does this helper belong to? </param>
		public VMDrillHelper(VMScene scene)
		{
			this.scene = scene;

			// The scene must not be null here, because its selection is read before any check; the
			// null test in DrillTargetLabels cannot catch that case.
			Node node = scene.Selection.SelectedNode; // selected node
			// Start with an empty list so that contexts is never null, even when no node is
			// selected or the node lacks the drill style bit.
			contexts = ArrayList.Synchronized(new ArrayList(10));
			if (node != null && node.checkStyle(262144))
			{
				contexts = node.getDrillContext(scene);
			}

			try
			{
				drillTargets = scene.loadDrillTargetsInfo();
			}
			catch (Exception x)
			{
				if (VM.wouldLog(CLASS, VM.ERROR))
				{
					VM.log(CLASS, VM.ERROR, "no drill targets loaded", x);
				}
				drillTargets = ArrayList.Synchronized(new ArrayList(10));
			}
		}
	}
}

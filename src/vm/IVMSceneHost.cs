namespace com.prirevia.mobile.vm
{
	/// <summary>
	/// Define an interface for communication between scenes and hosting
	/// entities.  Scenes call into the host through this interface.
	/// </summary>
	public interface IVMSceneHost
	{

				/// <summary>
				/// Asks the host to repaint the given area of the scene.
				/// </summary>
				void onSceneInvalidateRect(VMScene scene, VMRect rect);

				/// <summary>
				/// The new selection is passed in; the scene does not track old and new.
				/// </summary>
				void onSceneSelectionChanged(VMScene scene, Node newSelection);

				void onSceneShowTooltip(VMScene scene, string tooltip);

				void onSceneHideTooltip(VMScene scene);

	}

}

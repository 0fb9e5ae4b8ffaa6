namespace com.prirevia.mobile.vm.render
{
	/// <summary>
	/// Constants of the scene managers.
	/// </summary>
	public struct ISceneManager_Fields
	{
		/// <summary>
		/// Logical size of a text block when the host gives none.
		/// </summary>
		public const int DEFAULT_BACKGROUND_RESOLUTION = 240;
	}
}

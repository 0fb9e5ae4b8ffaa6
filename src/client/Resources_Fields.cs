namespace com.prirevia.mobile.client
{
	using CMErrors = com.prirevia.mobile.common.CMErrors;

	/// <summary>
	/// The error codes the controller raises, each one of the CMErrors codes.
	/// </summary>
	public struct Resources_Fields
	{
		public const int RESOURCES_GENERAL = CMErrors.ERROR_GENERIC;
		public const int RESOURCES_RENDER_EMPTY = CMErrors.ERROR_FAILED_TO_BUILD_SCENE;
		public const int RESOURCES_INVALID_GO_DESKTOP = CMErrors.ERROR_CONNECT_TO_MOBILE_SERVER_FAILED;
		public const int RESOURCES_RENDER_NOT_FOUND = CMErrors.ERROR_RENDER_READ_FAILED;
		public const int RESOURCES_EVERYTHING_LOGGED_OFF = CMErrors.ERROR_LEASE_EXPIRED;
		public const int RESOURCES_INVALID_SERVER = CMErrors.ERROR_SERVER_VERION_IS_OLDER;
	}

	/// <summary>
	/// The directions sent with a drill up or down request.
	/// </summary>
	public struct TaskMetadataController_Fields
	{
		public const string DRILLUP_DIRECTION = "UP";
		public const string DRILLDOWN_DIRECTION = "DOWN";
	}
}

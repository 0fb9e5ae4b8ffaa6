namespace com.prirevia.mobile.task{
	/**
	 * A callback interface to notify when Futures have completed.
	 */
	public struct IFutureCallback_Fields {
		/// <summary>
		/// Callback whose done does nothing, for callers that need no notice.
		/// </summary>
		public readonly static IFutureCallback NOOP = new AnonymousClassIFutureCallback();
	}
	
	public class AnonymousClassIFutureCallback : IFutureCallback {
		public virtual  void done(Future future){ }
	}	
}

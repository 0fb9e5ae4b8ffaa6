using com.prirevia.mobile.common;
using com.prirevia.mobile.vm;

namespace com.prirevia.mobile.request
{
	/// <summary>
	/// Creates the platform's server requests, aimed at the effective server address of the
	/// options.
	/// </summary>
	public abstract class IServerRequestFactory
	{
		public const int REQUEST_TYPE_GET = 0;
		public const int REQUEST_TYPE_POST = 1;

		protected internal VMOptions options;
		protected internal ICredentialPrompter credentialPrompter;

		public IServerRequestFactory(VMOptions options, ICredentialPrompter credentialPrompter)
		{
			this.options = options;
			this.credentialPrompter = credentialPrompter;
		}

		/// <summary>
		/// Builds the platform request for the given method and address.
		/// </summary>
		protected internal abstract IServerRequest create(int requestType, URI uri);

		/// <summary>
		/// A request to a copy of the effective server address, so later changes to the request's
		/// address leave the options alone.
		/// </summary>
		public virtual IServerRequest createServerRequest(int requestType)
		{
			return create(requestType, options.EffectiveServerUri.copy());
		}

		/// <summary>
		/// A request to path, taken relative to the effective server address.
		/// </summary>
		public virtual IServerRequest createServerRequest(string path, int requestType)
		{
			URI uri = options.EffectiveServerUri.copy();
			uri.appendToPath(path);
			return create(requestType, uri);
		}
	}
}

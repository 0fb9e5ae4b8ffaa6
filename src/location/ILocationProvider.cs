namespace com.prirevia.mobile.location
{

	/// <summary>
	/// Top level representation of a device's current location.
	/// </summary>
	public interface ILocationProvider
	{
		StatusListener StatusListener
		{
			set;
		}


		string Status
		{
			get;
		}


		/// <summary>
		/// The latest known position.
		/// </summary>
		Loc Location
		{
			get;
		}


		/// <summary>
		/// Stops location updates; afterwards the provider is not reused.
		/// </summary>
		void stop();
	}
}

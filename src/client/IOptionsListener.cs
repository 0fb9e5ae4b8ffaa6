namespace com.prirevia.mobile.client
{

    /// <summary>
    /// Provides an interface for any class that wished to be called back
    /// during a serverChanged action.
    /// </summary>
    public interface IOptionsListener
    {

        /// <summary>
        /// Called when user selects a new connection
        /// </summary>
        void serverChanged();

    }

}

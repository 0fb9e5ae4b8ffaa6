namespace com.prirevia.mobile.location
{
    // an interface for components interested in knowing changes in status from a
    // location provider.  This decouples the callee (typically the mobileClient)
    // from knowing the implementation of the provider.
    // The component calling the interface first delegates and creates the
    // provider, and then passes over a reference to an implementing class of
    // this interface.
    public interface StatusListener
    {
        /// <summary>
        /// Write-only so the provider can push status text without knowing the listener type.
        /// </summary>
        string Status { set; }
    }
}

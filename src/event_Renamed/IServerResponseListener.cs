namespace com.prirevia.mobile.event_Renamed
{
    using CMIntSet = com.prirevia.mobile.common.CMIntSet;
    using IConfiguration = com.prirevia.mobile.configuration.IConfiguration;

    /// <summary>
    /// Members are write-only, so implementers only receive values pushed to them.
    /// Defines an interface for handling responses from a web server.
    /// This interface is required so that ServerObject does not have
    /// a dependency on any particular application.
    /// </summary>
    public interface IServerResponseListener
    {
        /// <summary>
        /// Setters only: the server pushes values into the listener after a response is read.
        /// </summary>
        IConfiguration Settings {set;}

        /// <summary>
        /// Set of inbox identifiers reported by the server.
        /// </summary>
        com.prirevia.mobile.common.CMIntSet S2Inbox {set;}

        int NextCall {set;}
    }

    public struct IServerResponseListener_Fields
    {
        public readonly static IServerResponseListener NULL;
        static IServerResponseListener_Fields()
        {
            {
                // Shared no-op instance that can stand in where a listener is required but none is
                // wanted.
                NULL = new AnonymousClassIServerResponseListener();
            }
        }
    }
}

namespace com.prirevia.mobile.event_Renamed
{
    using CMIntSet = com.prirevia.mobile.common.CMIntSet;
    using IConfiguration = com.prirevia.mobile.configuration.IConfiguration;

    /// <summary>
    /// Members are write-only, so implementers only receive values pushed to them.
    /// </summary>
    public interface IServerResponseListener
    {
        IConfiguration Settings
        {
            set;
        }

        CMIntSet S2Inbox
        {
            set;
        }

        int NextCall
        {
            set;
        }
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

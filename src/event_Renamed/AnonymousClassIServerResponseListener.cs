/*
 * Implements IServerResponseListener with three setters whose bodies are empty, so every value
 * pushed to it is discarded and nothing is stored.
 */
namespace com.prirevia.mobile.event_Renamed
{
    using IConfiguration = com.prirevia.mobile.configuration.IConfiguration;
    
    public class AnonymousClassIServerResponseListener : IServerResponseListener
    {
        virtual public IConfiguration Settings
        {
            set
            {
            }
        }
        
        virtual public com.prirevia.mobile.common.CMIntSet S2Inbox
        {
            set
            {
            }
        }
        virtual public int NextCall
        {
            set
            {
            }
        }
    }
}

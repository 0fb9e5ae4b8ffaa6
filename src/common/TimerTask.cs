/*
 * Abstract base for a unit of timed work; Run has an empty body, so a subclass that does not
 * override it does nothing when run.
 */
using com.prirevia.mobile.client;
using com.prirevia.mobile.configuration;
using com.prirevia.mobile.event_Renamed;
using com.prirevia.mobile.location;
using com.prirevia.mobile.task;
using com.prirevia.mobile.vm;
using com.prirevia.mobile.vm.render;
using System.Windows.Forms;
using com.prirevia.mobile.inbox;

namespace com.prirevia.mobile.common
{
    public abstract class TimerTask
    {
        public virtual void Run()
        {
            // do nothing
        }
    }
}

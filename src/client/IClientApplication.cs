/*
 * Contract the platform-specific client fulfils for the shared code: it reports device facts such
 * as ID, platform and screen size, runs work on the UI thread, builds platform services like
 * caches, inbox sources, painters and location providers, and is told of logon, logoff, close and
 * exceptions.
 */
using System;

namespace com.prirevia.mobile.client
{

    using IInboxSource = com.prirevia.mobile.inbox.IInboxSource;

    using IVMCache = com.prirevia.mobile.vm.IVMCache;
    using IVMImage = com.prirevia.mobile.vm.IVMImage;
    using IVMPainter = com.prirevia.mobile.vm.IVMPainter;
    using VMPoint = com.prirevia.mobile.vm.VMPoint;
    using VMRender = com.prirevia.mobile.vm.VMRender;
    using SceneManagerStack = com.prirevia.mobile.vm.render.SceneManagerStack;

    using Callable = com.prirevia.mobile.task.Callable;

    using IConfiguration = com.prirevia.mobile.configuration.IConfiguration;

    using ILocationProvider = com.prirevia.mobile.location.ILocationProvider;

    /*
     * Lets the client application communicate with the viewer platform.
     */
    public interface IClientApplication
    {

        com.prirevia.mobile.common.ITimer Timer
        {
            get;

        }

        string DeviceID
        {
            get;
        }

        string SupportedSyncMethods
        {
            get;
        }

        com.prirevia.mobile.vm.VMPoint ScreenDimensions
        {
            get;
        }

        string PlatformID
        {
            get;
        }

        void dispose();

        /// <summary>
        /// The work is passed as a Callable object rather than a delegate.
        /// </summary>
        void invokeOnUIThread(Callable task);

        /// <summary>
        /// Paired with untriggerNewRendersAlert, which clears what this raises.
        /// </summary>
        void triggerNewRendersAlert();

        void untriggerNewRendersAlert();

        IInboxSource createInboxSource(string syncType, IVMCache cache);

        void onException(string activity, Exception ex);

        void onLogon();

        void onLogoff();

        void onClose();

        void onCall(string number);

        void onLookUp(string text);

        /// <summary>
        /// The cache is chosen from a key type string together with raw key bytes.
        /// </summary>
        com.prirevia.mobile.vm.IVMCache createCache(string keyType, byte[] key);

        com.prirevia.mobile.vm.IVMPainter getPainter(VMRender render, IVMCache cache);

        void showRender(SceneManagerStack sceneManagerStack);

        void removeRender();

        bool locationServicesAreSupported();

        ILocationProvider createLocationProvider(IConfiguration settings);

        /// <summary>
        /// Title and text are passed as IDs, and the answer comes back as an int rather than a
        /// bool.
        /// </summary>
        int askYesNoQuestion(string titleID, string textID);

        void composeEmail(string subject, string body);

        /// <summary>
        /// Appends to the caller's StringBuilder instead of returning a string.
        /// </summary>
        void dump(System.Text.StringBuilder sb);
    }

}

/*
 * Windows Mobile implementation of the client application interface. It holds the shared services
 * passed in at construction and hands them on to inbox sources, scene controllers and caches.
 * Errors, yes/no questions and renders are shown as modal dialogs that block until closed. A
 * device ID is built from the platform's unique-ID call, and location support is probed once and
 * then cached. Inbox and Controller are forwarded to each scene controller exactly as they were
 * set, which is null if they were never set.
 */
using System;
using System.Runtime.InteropServices;
using com.prirevia.mobile.client;
using com.prirevia.mobile.common;
using com.prirevia.mobile.configuration;
using com.prirevia.mobile.event_Renamed;
using com.prirevia.mobile.location;
using com.prirevia.mobile.task;
using com.prirevia.mobile.vm;
using com.prirevia.mobile.vm.render;
using System.Drawing;
using System.Windows.Forms;
using com.prirevia.mobile.inbox;
using System.Text;
using com.prirevia.mobile.winmo.ui;

namespace com.prirevia.mobile.winmo.core
{
    internal class ClientApplication : IClientApplication
    {
        /// <summary>
        /// Logging category for this class.
        /// </summary>
        private static readonly Type CLASS = typeof(ClientApplication);
        /// <summary>
        /// GPRS RadioSignalStrength threshold at which a devices automatically downloads the Image definition and binary content of a report
        /// </summary>
        private static int DOWNLOADRENDERIMAGE_RADIOSIGNAL_THRESHOLD = 50;
        private MobileServiceProxy mobileService;
        IEventManager eventManager;
        Options options;
        IResourceManager resourceManager;
        FontCache fontCache;
        /// <summary>
        /// The Windows Forms based timer from this namespace, exposed through the Timer property;
        /// showRender gives each scene controller its own separate instance.
        /// </summary>
        Timer timer;
        IMonitorableTaskRunner monitorableTaskRunner;
        Controller controller;
        VMInbox inbox;
        private ThreadPool threadPool;


        /// <summary>
        /// Stores each collaborator as given and creates the application-wide timer.
        /// </summary>
        public ClientApplication(MobileServiceProxy mobileService, IEventManager eventManager, Options options, IResourceManager resourceManager, IMonitorableTaskRunner monitorableTaskRunner, FontCache fontCache, ThreadPool threadPool)
        {
            this.mobileService = mobileService;
            this.eventManager = eventManager;
            this.options = options;
            this.resourceManager = resourceManager;
            this.fontCache = fontCache;
            this.monitorableTaskRunner = monitorableTaskRunner;
            this.threadPool = threadPool;
            timer = new Timer();
        }

        /// <summary>
        /// Write-only; the value is passed into every SceneController that showRender creates.
        /// </summary>
        public VMInbox Inbox
        {
            set{
                this.inbox = value;
            }
        }

        public Controller Controller
        {
            set
            {
                this.controller = value;
            }
        }

        public void dispose()
        {
        }

        public void invokeOnUIThread(Callable task)
        {

        }

        /// <summary>
        /// Every call builds a new S2Inbox from the shared proxy, thread pool, event manager,
        /// resources and options, plus the given cache.
        /// </summary>
        public IInboxSource createInboxSource(String syncType, IVMCache cache)
        {
                return new S2Inbox(mobileService, threadPool, cache, eventManager, resourceManager, options);
        }

        public void onException(String activity, Exception ex)
        {
            // Cancellation is swallowed without any UI; any other exception opens a modal error
            // form.
            if (ex is CancellationException)
            {
                return;
            }
            com.prirevia.mobile.winmo.ui.ErrorForm errorForm = new com.prirevia.mobile.winmo.ui.ErrorForm(ex, resourceManager);
            errorForm.ShowDialog();
        }

        public String DeviceID
        {
            get
            {

                // Each byte becomes two uppercase hex digits after the "WM:" prefix; for example,
                // a byte 0x0A adds "0A", so 20 bytes give "WM:" followed by 40 hex characters.
                byte[] btOut = this.GetDeviceID("IBM Prirevia Mobile");
                StringBuilder idOut = new StringBuilder("WM:");
                for (int i = 0; i < btOut.Length; i++)
                {
                    idOut.Append(btOut[i].ToString("X2"));
                }
                return idOut.ToString();
            }
        }

        public void triggerNewRendersAlert()
        {

        }
        public void untriggerNewRendersAlert()
        {
        }

        /**
         * @see com.prirevia.mobile.client.IClientApplication#onLogon()
         */
        public void onLogon()
        {

        }

        /**
         * @see com.prirevia.mobile.client.IClientApplication#onLogoff()
         */
        public void onLogoff()
        {
        }

        public void onClose()
        {
        }

        public String SupportedSyncMethods
        {
            get
            {
                // Only manual S2 synchronisation is reported.
                return CMSessionCookie_Fields.SYNC_METHOD_MANUAL_S2;
            }
        }

        public void onCall(String number)
        {
        }
        public void onLookUp(String text)
        {
            
        }

        public IVMPainter getPainter(VMRender render, IVMCache cache)
        {
            // Every call creates a new painter over a fresh 1x1 bitmap that shares the
            // application's font cache.
            Bitmap im = new Bitmap(1, 1);
            Painter painter = new Painter(im, fontCache);
            return painter;
        }

        public ITimer Timer
        {
            get
            {
                return timer;
            }
        }

        public IVMCache createCache(String keyType, byte[] key)
        {
            // Every call creates a new cache for the given key type and key.
            return new Cache(null, false, keyType, key);
        }

        public VMPoint ScreenDimensions
        {
            get
            {
                // Width comes from this rectangle and height is read from the same bounds, so both
                // describe the primary screen.
                Rectangle rect = Screen.PrimaryScreen.Bounds;
                return new VMPoint(rect.Width, Screen.PrimaryScreen.Bounds.Height);
            }
        }

        public String PlatformID
        {
            get
            {
                return CMSessionCookie_Fields.PLATFORM_WM;
            }
        }

        public void showRender(SceneManagerStack sceneManagerStack)
        {
            // Every call builds a fresh SceneController with its own new Timer and the shared
            // services.
            SceneController sceneController = new SceneController(options, resourceManager, eventManager, sceneManagerStack, fontCache, new Timer(), this, monitorableTaskRunner, 240, mobileService, this.inbox, this.controller);
            // ShowDialog blocks until the render form is closed.
            Form frm = sceneController.openRender();
            frm.ShowDialog();
        }

        public void removeRender()
        {

        }

        /// <summary>
        /// Must follow WM device identification process:
        /// Get the unique device ID as specified in the Windows Mobile common demo 
        /// GetDeviceUniqueID uses application specific information to obtain a unique identifier that is used to compare search results 
        /// from previous requests and determine if a new notification has been received.
        /// Additional help: http://msdn2.microsoft.com/en-us/library/ms905744.aspx
        /// http://msdn.microsoft.com/en-us/library/aa458942.aspx
        /// </summary>
        /// <param name="AppString">Appication string to base Device Identifier on</param>
        /// <returns></returns>
        private Byte[] GetDeviceID(String AppString)
        {
            // Each character is cast to a byte, which keeps only its low 8 bits; this gives one
            // byte per character for an ASCII string.
            Byte[] appdata = new Byte[AppString.Length];
            int i;
            for (i = 0; i < AppString.Length; i++)
            {
                appdata[i] = (Byte)AppString[i];
            }

            //and get the required sizes
            int cbAppData = appdata.Length;
            // A 20-byte buffer is returned in full; the length reported through cbDeviceID is not
            // applied to it.
            Byte[] deviceID = new Byte[20];
            uint cbDeviceID = 20;

            device.CoreDll.GetDeviceUniqueID(appdata, cbAppData, 1, deviceID, out cbDeviceID);
            return deviceID;

        }

        /// <summary>
        /// Caches the probe: once testedLocation is set, later calls return supported without
        /// probing again.
        /// </summary>
        private bool testedLocation = false;
        private bool supported = false;
        public bool locationServicesAreSupported()
        {
            try
            {
                // The probe constructs and then stops a provider; if either step throws, supported
                // stays false.
                if (!this.testedLocation)
                {
                    IntermediateDriverLocationProvider provider = new IntermediateDriverLocationProvider();
                    provider.stop();
                    supported = true;
                }
            }
            catch (Exception ex)
            {
                VM.log(CLASS, VM.LOG_DEBUG, "location services not supported: " + ex);
            }
            finally
            {
                // Set even after a failure, so a failed probe is never retried.
                this.testedLocation = true;
            }
            return supported;
        }

        public ILocationProvider createLocationProvider(IConfiguration settings)
        {
            // Returns a new provider on each call.
            return new IntermediateDriverLocationProvider();
        }

        public int askYesNoQuestion(String titleID, String textID)
        {
            // Any '&' characters are stripped from both loaded strings before they are shown.
            String txt = resourceManager.loadString(textID).Replace("&", "");
            String title = resourceManager.loadString(titleID).Replace("&", "");
            DialogResult result = MessageBox.Show(txt, title, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
            // Yes is the default button; any result other than Yes, such as closing the box, maps
            // to NO.
            if (result != DialogResult.Yes)
            {
                return IClientApplication_Fields.NO;
            }
            return IClientApplication_Fields.YES;
        }

        public void composeEmail(string subject, string body)
        {
        }

        public void dump(StringBuilder sb)
        {
        }
    }
}

/*
 * Coordinates a mobile reporting client. At construction it wires the service proxy, options,
 * inbox, cache and location services together, and afterwards it drives logon, logoff, startup,
 * shutdown, inbox refresh and report opening. Long operations are wrapped in nested task classes
 * and handed to the monitorable task runner. The runner's returned value, a scene manager stack or
 * null, decides whether the client application is asked to show a render. The controller also
 * registers as a listener on its event manager, so login and options-changed events restart GPS
 * warm-up and may swap the inbox source through changeSyncMethodIfNecessary. Shared state lives in
 * the options object, the cache, the current inbox source and the single scene manager stack, and
 * the cache has to be created by logon or start before renders are opened.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Text;

using com.prirevia.mobile.task;
using com.prirevia.mobile.event_Renamed;
using com.prirevia.mobile.common;
using com.prirevia.mobile.vm;
using com.prirevia.mobile.configuration;
using com.prirevia.mobile.request;
using com.prirevia.mobile.inbox;
using com.prirevia.mobile.model.ui;
using com.prirevia.mobile.vm.render;
using com.prirevia.mobile.location;
using com.prirevia.mobile.model.data;

namespace com.prirevia.mobile.client
{
    /// <summary>
    /// Acts as event listener, cookie manager, server response listener and options listener for
    /// the objects it is built with. The constructor registers it in all four roles, so each of
    /// them is active as soon as construction finishes.
    /// </summary>
    public class Controller : IEventListener, ICookieManager, IServerResponseListener, IOptionsListener
    {
        /// <summary>
        /// Modes for RunReportTask. MODE_RUN runs a report by path and MODE_DRILLTHROUGH drills
        /// through by context. The two drill modes call drillUpDownReport with an up or a down
        /// direction. The mode also picks the progress text IDs, and any other value gets null
        /// texts and sends no request.
        /// </summary>
        public const int MODE_RUN = 1;
        public const int MODE_DRILLTHROUGH = 2;
        public const int MODE_DRILL_UP = 3;
        public const int MODE_DRILL_DOWN = 4;

        /// <summary>
        /// Logging category for the VM.wouldLog and VM.log calls in the controller and in most
        /// nested tasks. RunReportTask declares its own CLASS field, which hides this one inside
        /// that task.
        /// </summary>
        private static readonly Type CLASS = typeof(Controller);

        private com.prirevia.mobile.common.MobileServiceProxy mobileService;
        private IEventManager eventManager;
        private VMOptions options;
        private VMInbox inbox;
        private IClientApplication clientApplication;
        private IMonitorableTaskRunner monitorableTaskRunner;
        private ISerializer serializer;
        /// <summary>
        /// Starts as the NULL cache and is replaced by the logon task or by start(). A render
        /// opened before then passes the NULL cache to the scene manager stack and to getPainter.
        /// </summary>
        private IVMCache cache = IVMCache_Fields.NULL;
        private ThreadPool threadPool;
        private LocationServices locationServices;
        private IResourceManager resourceManager;
        private GPSWarmUpTaskRunner gpsWarmUpRunner;
        private SceneManagerStack sceneManagerStack;
        private LeaseKeyChecker leaseKeyChecker;
        private IConfiguration serverSettings;
        private About serverAbout;
        /// <summary>
        /// Guards NextCall, so that cancelling the previous scheduled refresh and scheduling the
        /// next one happen as one step.
        /// </summary>
        private Object lock_Renamed = new Object();
        /// <summary>
        /// Handle for the pending background refresh scheduled by NextCall. It starts as the NULL
        /// cancellable so that the first cancel() call has a target.
        /// </summary>
        private ICancellable nextCallCancellable = ICancellable_Fields.NULL;

        /// <summary>
        /// Logon options are bit flags tested with a bitwise AND in the logon task. The default of
        /// 0 keeps the server version check, and 1 skips it.
        /// </summary>
        public static int LOGON_OPTION_DEFAULT = 0;
        public static int LOGON_OPTION_IGNORE_VERSION_RESTRICTIONS = 1;

        /// <summary>
        /// Only options is checked for null. The other collaborators are used directly, so a null
        /// mobileService or eventManager fails with a NullReferenceException further down. The
        /// lease key checker, scene manager stack, location services and GPS warm-up runner are
        /// created here and held only by this controller.
        /// </summary>
        public Controller(IEventManager eventManager, VMOptions options, VMInbox inbox,
                          IClientApplication clientApplication,
                          com.prirevia.mobile.common.MobileServiceProxy mobileService,
                          IMonitorableTaskRunner monitorableTaskRunner, ISerializer serializer,
                          ThreadPool threadPool, IResourceManager resourceManager)
        {
            if (options == null)
            {
                throw new NullReferenceException("controller: options can't be null");
            }

            this.eventManager = eventManager;
            this.options = options;
            this.inbox = inbox;
            this.clientApplication = clientApplication;
            this.mobileService = mobileService;
            this.monitorableTaskRunner = monitorableTaskRunner;
            this.leaseKeyChecker = new LeaseKeyChecker(eventManager, this.options);
            this.serializer = serializer;
            this.sceneManagerStack = new SceneManagerStack();
            this.threadPool = threadPool;
            this.locationServices = new LocationServices(clientApplication, this.options, eventManager);
            this.resourceManager = resourceManager;

            // Location services and the inbox become request modifiers on the proxy. The
            // controller takes the cookie manager and response listener roles, so setCookie and
            // CookiesHeader below answer the proxy's cookie calls.
            this.mobileService.addServerRequestModifier(this.locationServices);
            this.mobileService.addServerRequestModifier(this.inbox);
            this.mobileService.CookieManager = this;
            this.mobileService.LeaseKeyChecker = this.leaseKeyChecker;
            this.mobileService.ServerResponseListener = this;

            // The options get this device's platform ID and report their changes back to this
            // controller as its options listener.
            this.options.Platform = clientApplication.PlatformID;
            this.options.OptionsListener = this;

            // Reads the LocationServices property, so locationServices must already be assigned
            // above before this runner is built.
            this.gpsWarmUpRunner = new GPSWarmUpTaskRunner(this.threadPool, this.options, this.clientApplication,
                                                           LocationServices, this.resourceManager);

            // Registered last, after every field is set, so any event delivered to onEvent finds
            // the GPS runner, options and inbox in place.
            this.eventManager.addEventListener(this);
        }

        public virtual LocationServices LocationServices
        {
            get
            {
                return locationServices;
            }
        }

        /// <summary>
        /// Set the server's 'about' information. This method can be called through
        /// the host object's 'controller.about=' property.
        /// 
        /// Events Posted: None
        /// </summary>
        public virtual About About
        {
            // Keeps the about data in memory for ServerAbout and also in the options, saving the
            // options file on every set. The logon task sets it only after the version check has
            // passed.
            set
            {
                serverAbout = value;
                this.options.About = value;
                this.options.save();
            }
        }

        public virtual IConfiguration ServerSettings
        {
            get
            {
                return serverSettings;
            }
        }

        public virtual About ServerAbout
        {
            get
            {
                return serverAbout;
            }
        }

        /// <summary>
        /// The single stack shared by every opened render. sharedOpenRenderLogic pushes onto it and
        /// returns this same instance, and openRenderByID compares the task result with it by
        /// reference.
        /// </summary>
        public virtual SceneManagerStack SceneManagerStack
        {
            get
            {
                return sceneManagerStack;
            }
        }

        /// <summary>
        /// Builds the file name under which the inbox is saved and loaded, from the server URL and
        /// the user name. When either is missing it returns null, and callers then skip saving and
        /// loading. For a server URL S and user ann, the text S:ann.ibx is URL-encoded by
        /// CMUrlHelper and returned.
        /// </summary>
        private string InboxName
        {
            get
            {
                if (VM.wouldLog(CLASS, VM.INFO))
                {
                    VM.log(CLASS, VM.INFO, "Controller.getInboxName: ");
                }

                // Both null checks come before the concatenation. Otherwise C# would turn a null
                // user name into empty text and build a name like S:.ibx, which matches no user.
                if (options.getServerUrl() == null)
                {
                    return null;
                }

                if (options.UserName == null)
                {
                    return null;
                }

                if (VM.wouldLog(CLASS, VM.INFO))
                {
                    VM.log(CLASS, VM.INFO, "Controller.getInboxName: " + options.getServerUrl() + ":" + options.UserName);
                }

                return CMUrlHelper.encodeUrl(options.getServerUrl() + ":" + options.UserName + ".ibx");
            }
        }

        public virtual IMonitorableTaskRunner MonitorableTaskRunner
        {
            get
            {
                return monitorableTaskRunner;
            }
        }

        /// <summary>
        /// Request a logon to the server. This method will request a server URL from
        /// the user via the credential prompter, store this in the options file, and
        /// log the user in.
        /// 
        /// Events Posted: Event 6 during, plus any events posted by the operations 
        /// performed.
        /// </summary>
        /// <param name="credentialPrompter">, an object implementing the
        /// credential prompter interface</param>
        public virtual void logon(ICredentialPrompter credentialPrompter)
        {
            logon(credentialPrompter, LOGON_OPTION_DEFAULT);
        }

        /// <summary>
        /// Prompts for the server URL and offers the stored one as the default. A null or empty
        /// answer ends the logon with nothing changed. The URL is saved before the task runs, so it
        /// persists even when the logon later fails.
        /// </summary>
        public virtual void logon(ICredentialPrompter credentialPrompter, int logonOptions)
        {
            if (VM.wouldLog(CLASS, VM.INFO))
            {
                VM.log(CLASS, VM.INFO, "logon requested; offer prompt for server...");
            }

            string url = credentialPrompter.promptServerUrl(options.getServerUrl(), null);

            if (url == null || url.Length == 0)
            {
                return;
            }

            if (VM.wouldLog(CLASS, VM.INFO))
            {
                VM.log(CLASS, VM.INFO, "setting the serverUrl to: " + url);
            }

            options.setServerUrl(url, true);
            options.save();

            if (VM.wouldLog(CLASS, VM.INFO))
            {
                VM.log(CLASS, VM.INFO, "Running the monitorable task to log in...");
            }

            // The task keeps the prompter and the logon options, so a retry started from inside
            // the task prompts through the same object with the same flags.
            IMonitorableTask task = new LogonMonitorableTask(this, logonOptions, credentialPrompter);

            if (VM.wouldLog(CLASS, VM.INFO))
            {
                VM.log(CLASS, VM.INFO, "Created task to log in...");
            }

            monitorableTaskRunner.run(task);

            if (VM.wouldLog(CLASS, VM.INFO))
            {
                VM.log(CLASS, VM.INFO, "Submitted task to run...");
            }
        }

        /// <summary>
        /// Runs the eight monitored logon steps: settings; key and cache; cache purge; server about
        /// and version; sync method; inbox load and refresh; the logon callback; and the LOGIN
        /// event. totalSteps returns 8, matching the eight nextStep calls in run.
        /// </summary>
        private sealed class LogonMonitorableTask : SteppedMonitorableTask, IMonitorableTask
        {
            private void InitBlock(Controller enclosingInstance)
            {
                this.enclosingInstance = enclosingInstance;
            }
            /// <summary>
            /// Text IDs shown by the progress display before the first step. run later switches the
            /// monitor to the download texts for the inbox refresh.
            /// </summary>
            public string InitialText1ID
            {
                get
                {
                    return "LOGON_1";
                }

            }
            public string InitialText2ID
            {
                get
                {
                    return "LOGON_2";
                }

            }
            public string InitialButtonTextID
            {
                get
                {
                    return "LOGON_BUTTON";
                }

            }
            private Controller enclosingInstance;
            public Controller Enclosing_Instance
            {
                get
                {
                    return enclosingInstance;
                }

            }
            private int logonOptions;
            private ICredentialPrompter credentialPrompter;
            internal LogonMonitorableTask(Controller enclosingInstance, int logonOptions, ICredentialPrompter credentialPrompter)
            {
                InitBlock(enclosingInstance);
                this.logonOptions = logonOptions;
                this.credentialPrompter = credentialPrompter;
            }

            /// <summary>
            /// Before the first authentication, a runtime or other error restarts the logon prompt
            /// and a cancel returns quietly. Once the session is authenticated, errors propagate,
            /// and non-runtime exceptions are wrapped in a CMException.
            /// </summary>
            public object run(ITaskMonitor taskMonitor)
            {
                try
                {
                    if (VM.wouldLog(CLASS, VM.INFO))
                    {
                        VM.log(CLASS, VM.INFO, "logging on...");
                    }

                    taskMonitor.nextStep();
                    Hashtable encodedSettings = null;

                    // Settings are requested with false before the first authentication and with
                    // true afterwards. What the flag changes is decided inside getSettings.
                    if (Enclosing_Instance.options.AuthenticationState == VMOptions.AUTH_STATE_NOT_AUTHENTICATED)
                    {
                        encodedSettings = Enclosing_Instance.mobileService.getSettings(false, taskMonitor);
                    }
                    else
                    {
                        encodedSettings = Enclosing_Instance.mobileService.getSettings(true, taskMonitor);
                    }
                    taskMonitor.nextStep();
                    // The key type and key returned by the server build the cache. Through
                    // setCacheEncryptionValue they also decide whether the options record the
                    // cache as encrypted.
                    KeyResponseHandler krh = Enclosing_Instance.mobileService.getKey(taskMonitor, Enclosing_Instance.clientApplication.PlatformID);
                    taskMonitor.nextStep();
                    Enclosing_Instance.cache = Enclosing_Instance.clientApplication.createCache(krh.KeyType, krh.Key);

                    // This may save the options and post an options-changed event for the other
                    // listeners; the event manager hands no event back to its source, so the sync
                    // method is chosen below.
                    Enclosing_Instance.setCacheEncryptionValue(krh, Enclosing_Instance.options);

                    // The Settings setter stores the decoded settings and posts
                    // CODE_SETTINGS_CHANGED, so listeners see the new settings before the version
                    // check runs.
                    Enclosing_Instance.Settings = new HashtableConfiguration(encodedSettings);

                    // Stale database files are purged only for an authenticated or demo session
                    // with a writable cache. cleanCache describes which files go.
                    if (Enclosing_Instance.options.AuthenticationState == VMOptions.AUTH_STATE_AUTHENTICATED || Enclosing_Instance.options.AuthenticationState == VMOptions.AUTH_STATE_DEMO)
                    {
                        if (Enclosing_Instance.cache.canWrite())
                        {
                            cleanCache();
                        }
                    }

                    taskMonitor.nextStep();

                    // More new-login logic here: 
                    About about = Enclosing_Instance.mobileService.getAbout(taskMonitor, false);

                    taskMonitor.nextStep();

                    // Only check the version if asked, and don't check for
                    // version on a login prompt after a lease expiration

                    if ((logonOptions & LOGON_OPTION_IGNORE_VERSION_RESTRICTIONS) == 0)
                    {
                        int serverVersionMajor,
                        serverVersionMinor;
                        // Stays -1 when the server sends no third version value.
                        int serverVersionMinor2 = - 1;
                        try
                        {
                            // The server version is in the following format:
                            //
                            // 8.0.738.710
                            //  | | |   |
                            //  | | |    -- third dotted value (the other value we'll never see)
                            //  | | -------- also contains build number
                            //  | ----------second dotted value
                            //  ------------ first dotted value
                            //
                            serverVersionMajor = System.Int32.Parse(about.versionMajor);
                            serverVersionMinor = System.Int32.Parse(about.versionMinor);
                            if (about.versionMinor2 != null)
                            {
                                serverVersionMinor2 = System.Int32.Parse(about.versionMinor2);
                            }
                            bool needUpdate = false;
                            // Worked cases: 9.5 sets needUpdate through the major check and 10.0
                            // through the minor check, while 10.1 and any 11.x pass. A non-numeric
                            // part, such as an empty versionMinor, raises FormatException and is
                            // reported as a general error instead.
                            if (serverVersionMajor < 10)
                            {
                                needUpdate = true;
                            }
                            if (serverVersionMajor == 10 && serverVersionMinor < 1)
                            {
                                needUpdate = true;
                            }
                            if (serverVersionMajor == 10 && serverVersionMinor == 1 && serverVersionMinor2 < - 1)
                            {
                                needUpdate = true;
                            }
                            //
                            // Added log out for version restriction
                            //
                            if (needUpdate)
                            {
                                // Logs off first, so the options are cleared and saved before the
                                // invalid-server error reaches the task runner.
                                Enclosing_Instance.logoff();
                                throw new CMException(Resources_Fields.RESOURCES_INVALID_SERVER);
                            }
                        }
                        catch (System.FormatException)
                        {
                            // Only a parse failure lands here. The invalid-server CMException
                            // thrown above is not a FormatException, so it passes straight to the
                            // outer CMException handler.
                            throw new CMException(Resources_Fields.RESOURCES_GENERAL, "Could not parse the server version");
                        }
                    }

                    // Set only after the version check, so the about data of a rejected server
                    // never reaches the options file.
                    Enclosing_Instance.About = about;

                    taskMonitor.nextStep();

                    // Passes false because the inbox is refreshed explicitly with this task's
                    // monitor a few lines below. A true here would start a second, separately
                    // monitored refresh.
                    Enclosing_Instance.changeSyncMethodIfNecessary(false);

                    try
                    {
                        if (VM.wouldLog(CLASS, VM.WARN))
                        {
                            VM.log(CLASS, VM.WARN, "Attempting to load inbox");
                        }

                        // If InboxName is null the load is skipped. A CMException from the load is
                        // only logged, and the inbox keeps whatever it held before.
                        string inboxName = Enclosing_Instance.InboxName;

                        if (VM.wouldLog(CLASS, VM.WARN))
                        {
                            VM.log(CLASS, VM.WARN, "Ok, this is what we are looking for: " + inboxName);
                        }

                        // No inbox with this filename exists, not a problem...
                        if (inboxName != null)
                        {
                            Enclosing_Instance.serializer.load(Enclosing_Instance.inbox, inboxName);
                        }
                    }
                    catch (CMException)
                    {
                        if (VM.wouldLog(CLASS, VM.WARN))
                        {
                            VM.log(CLASS, VM.WARN, "couldn't load inbox");
                        }
                    }

                    // The refresh reuses this task's monitor with the download texts, so its
                    // progress appears in the logon dialog instead of a new one.
                    taskMonitor.setDescriptions("DOWNLOADING_1", "DOWNLOADING_2", "DOWNLOADING_BUTTON");
                    Enclosing_Instance.inbox.InboxSource.refresh(taskMonitor);

                    taskMonitor.nextStep();
                    Enclosing_Instance.clientApplication.onLogon();
                    taskMonitor.nextStep();
                    // The false argument means onEvent raises no new-renders alert for this login.
                    // start() posts true instead.
                    Enclosing_Instance.eventManager.postEvent(new Event(this, IEvent_Fields.CODE_LOGIN, false));

                    if (VM.wouldLog(CLASS, VM.DEBUG))
                    {
                        VM.log(CLASS, VM.DEBUG, "finished logging on");
                    }

                    return null;
                }
                catch (CMException ex)
                {
                    // Caught first and rethrown unchanged, so the broader handlers below neither
                    // re-wrap a CMException nor restart the logon because of it.
                    if (VM.wouldLog(CLASS, VM.INFO))
                    {
                        VM.log(CLASS, VM.INFO, "Controller.logon(...).new SteppedMonitorableTask() {...}.run: CMException thrown: " + ex);
                    }

                    throw ex;
                }
                catch (CancellationException cex)
                {
                    if (VM.wouldLog(CLASS, VM.INFO))
                    {
                        VM.log(CLASS, VM.INFO, "Controller.logon(...).new SteppedMonitorableTask() cancelled!");
                    }

                    if (VM.wouldLog(CLASS, VM.INFO))
                    {
                        VM.log(CLASS, VM.INFO, "Authstate: " + Enclosing_Instance.options.AuthenticationState + " =? " + VMOptions.AUTH_STATE_NOT_AUTHENTICATED);
                    }

                    // The first time the user logs in, if he cancels,
                    // return him to the initial state.
                    if (Enclosing_Instance.options.AuthenticationState == VMOptions.AUTH_STATE_NOT_AUTHENTICATED)
                    {
                        return null;
                    }

                    // In an authenticated or demo session, the cancellation propagates to the
                    // runner instead of being treated as a return to the initial state.
                    throw cex;
                }
                catch (System.SystemException ex)
                {
                    if (VM.wouldLog(CLASS, VM.INFO))
                    {
                        VM.log(CLASS, VM.INFO, "Controller.logon(...).new SteppedMonitorableTask() {...}.run: RuntimeException thrown: " + ex);
                    }

                    // While not authenticated, any runtime error runs logon again, which prompts
                    // for the URL again. An empty answer to that prompt ends the cycle.
                    if (Enclosing_Instance.options.AuthenticationState == VMOptions.AUTH_STATE_NOT_AUTHENTICATED)
                    {
                        // Instead of treating the exception as an error, re-initiate login.
                        // The most likely cause is a malformed URL!
                        Enclosing_Instance.logon(credentialPrompter, logonOptions);
                        return null;
                    }

                    throw ex;
                }
                catch (System.Exception ex)
                {
                    if (VM.wouldLog(CLASS, VM.INFO))
                    {
                        VM.log(CLASS, VM.INFO, "Controller.logon(...).new SteppedMonitorableTask() {...}.run: Throwable thrown: " + ex);
                    }

                    if (Enclosing_Instance.options.AuthenticationState == VMOptions.AUTH_STATE_NOT_AUTHENTICATED)
                    {
                        // Instead of treating the exception as an error, re-initiate login.
                        // The most likely cause is a malformed URL!
                        Enclosing_Instance.logon(credentialPrompter, logonOptions);
                        return null;
                    }

                    // Non-runtime exceptions after authentication are wrapped, so callers always
                    // get a CMException carrying the desktop error resource and the cause.
                    throw new CMException(Resources_Fields.RESOURCES_INVALID_GO_DESKTOP, ex);
                }
            }

            /// <summary>
            /// Deletes every .db or .dbz cache entry whose second dot-separated field does not
            /// equal the current user ID. For bob.42.corp.x.db the first dot is at 3, the search
            /// for the second starts at 5 and finds 6, and Substring(4, 2) gives 42. That entry is
            /// kept only when UserID is 42, ignoring case. With no second dot or a non-numeric
            /// field, index stays -1, so the entry is deleted unless UserID is -1.
            /// </summary>
            private void cleanCache()
            {
                Entry[] list = Enclosing_Instance.cache.list();
                for (int i = 0; i < list.Length; i++)
                {
                    // For now, only purge caches with db and db compressed files. Eventually we can purge all formats if we like...
                    if (list[i].filename.EndsWith(".db") || list[i].filename.EndsWith(".dbz"))
                    {
                        int index = - 1;
                        // A db file name is in the following format: user.number.domain.date.db or user.number.domain.date.dbz
                        int firstIndex = list[i].filename.IndexOf('.');
                        if (firstIndex >= 0)
                        {
                            // Starting the search at firstIndex + 2 requires at least one
                            // character between the dots. A name like a..db finds no second dot,
                            // and its index stays -1.
                            int secondIndex = list[i].filename.IndexOf('.', firstIndex + 2);
                            if (secondIndex >= firstIndex + 2)
                            {
                                try
                                {
                                    index = int.Parse(list[i].filename.Substring(firstIndex + 1, secondIndex - (firstIndex + 1)));
                                }
                                catch (System.FormatException)
                                {
                                }
                            }
                        }
                        // Only if the number in the file name does not match the UserID we want to purge it.
                        if (!Enclosing_Instance.options.UserID.ToUpper().Equals(System.Convert.ToString(index).ToUpper()))
                        {
                            // A failed delete is logged, and the loop goes on to the next entry.
                            try
                            {
                                Enclosing_Instance.cache.delete(list[i].filename);
                                if (VM.wouldLog(CLASS, VM.INFO))
                                {
                                    VM.log(CLASS, VM.INFO, "deleted cache entry '" + list[i].filename + "'");
                                }
                            }
                            catch (System.Exception ex)
                            {
                                if (VM.wouldLog(CLASS, VM.WARN))
                                {
                                    VM.log(CLASS, VM.WARN, "error deleting cache entry '" + list[i].filename + "'", ex);
                                }
                            }
                        }
                    }
                }
            }
            public int totalSteps()
            {
                return 8;
            }
        }

        /// <summary>
        /// Logoff from the server. This method will clear any session cookies,
        /// but preserve the inbox and the user's credentials in the VMOptions file.
        /// 
        /// Events Posted: Event 6 during, plus any events posted by the operations 
        /// performed.
        /// </summary>
        public virtual void logoff()
        {
            // Saves the inbox, then clears server state and demo mode and saves the options. It
            // then replaces the inbox source with the empty inbox before calling onLogoff.
            // Credentials stay unless the caller clears them first, as serverChanged does.
            if (VM.wouldLog(CLASS, VM.INFO))
            {
                VM.log(CLASS, VM.INFO, "Logging off...");
            }

            // just try to save the inbox...
            try
            {
                // The inbox is saved before the options are cleared, while its name can still be
                // built from the URL and user name. A CMException from the save is dropped so the
                // logoff continues, but other exceptions still propagate.
                string inboxName = InboxName;

                if (inboxName != null)
                {
                    serializer.save(inbox, inboxName);
                }
            }
            catch (CMException)
            { }

            this.options.clearServerState();
            this.options.setDemoMode(false, null);
            this.options.save();
            inbox.InboxSource = EmptyInbox.instance;

            clientApplication.onLogoff();
        }

        /// <summary>
        /// Refresh the inbox. This method will request a refresh of the inbox,
        /// which will be offered to the inbox source in for of a task monitor.
        /// Inbox sources are supposed to do a best effort with the task monitor
        /// provided, so this method may or may not cause user-visible events to
        /// occur.
        /// 
        /// Events Posted: Event 6 during, plus any events posted by the operations 
        /// performed.
        /// </summary>
        /// <param name="taskMonitor">, provided to the inbox source to provide
        /// progress information</param>
        public virtual void refreshInbox(ITaskMonitor taskMonitor)
        {
            if (VM.wouldLog(CLASS, VM.INFO))
            {
                VM.log(CLASS, VM.INFO, "Refreshing inbox...");
            }

            // Delegates to whichever inbox source is current. refreshInbox(false) passes a null
            // monitor straight through.
            inbox.InboxSource.refresh(taskMonitor);
        }

        public virtual void refreshInbox(bool showMonitor)
        {
            if (VM.wouldLog(CLASS, VM.INFO))
            {
                VM.log(CLASS, VM.INFO, "Refreshing inbox; show monitor? " + showMonitor);
            }

            // With false, the refresh runs on the calling thread with no monitor. With true, it is
            // wrapped in a task with download texts and handed to the monitorable task runner.
            if (!showMonitor)
            {
                refreshInbox(null);
                return;
            }

            monitorableTaskRunner.run(new AnonymousClassIMonitorableTask(this));
        }

        /// <summary>
        /// Monitored wrapper used by refreshInbox(true). run calls back into refreshInbox with the
        /// runner's monitor and returns null.
        /// </summary>
        private class AnonymousClassIMonitorableTask : IMonitorableTask
        {
            public AnonymousClassIMonitorableTask(Controller enclosingInstance)
            {
                InitBlock(enclosingInstance);
            }
            private void InitBlock(Controller enclosingInstance)
            {
                this.enclosingInstance = enclosingInstance;
            }
            public virtual string InitialText1ID
            {
                get
                {
                    return "DOWNLOADING_1";
                }

            }
            public virtual string InitialText2ID
            {
                get
                {
                    return "DOWNLOADING_2";
                }

            }
            public virtual string InitialButtonTextID
            {
                get
                {
                    return "DOWNLOADING_BUTTON";
                }

            }
            private Controller enclosingInstance;
            public Controller Enclosing_Instance
            {
                get
                {
                    return enclosingInstance;
                }

            }
            public virtual System.Object run(ITaskMonitor taskMonitor)
            {
                if (VM.wouldLog(CLASS, VM.INFO))
                {
                    VM.log(CLASS, VM.INFO, "refreshing inbox");
                }

                Enclosing_Instance.refreshInbox(taskMonitor);

                if (VM.wouldLog(CLASS, VM.INFO))
                {
                    VM.log(CLASS, VM.INFO, "refreshed inbox");
                }

                return null;
            }
        }

        /// <summary>
        /// Start the application (start runnable tasks) after the initial setup
        /// is completed.
        /// </summary>
        /// <param name="demoInboxSource">, an inbox source to use as a demo inbox.
        /// If this is not null, the controller is put in demo mode with the given
        /// source.</param>
        public virtual void start(IInboxSource demoInboxSource, IVMCache demoCache, string demoInboxName)
        {
            // start restores the saved inbox and applies the optional demo source and demo cache.
            // For an authenticated or demo session it rebuilds the cache and sync method, then
            // posts the startup events. In that branch the cache taken from demoCache is replaced
            // by a newly created one.
            string inboxName = InboxName;

            if (inboxName != null)
            {
                // attempt to load the inbox
                try
                {
                    serializer.load(inbox, inboxName);
                }
                catch (CMException e)
                {
                    if (VM.wouldLog(CLASS, VM.ERROR))
                    {
                        VM.log(CLASS, VM.ERROR, "couldn't load inbox", e);
                    }
                }
            }

            // A demo source switches the options into demo mode and posts CODE_INBOX_LOADED
            // through setDemoInbox.
            if (demoInboxSource != null)
            {
                setDemoInbox(demoInboxSource, demoInboxName);
            }

            if (demoCache != null)
            {
                cache = demoCache;
            }

            if (this.options.AuthenticationState == VMOptions.AUTH_STATE_AUTHENTICATED || this.options.AuthenticationState == VMOptions.AUTH_STATE_DEMO)
            {
                // With encryption on, the key is fetched without a monitor. Any failure is treated
                // as an expired lease and logs off, the previous cache stays in place, and the
                // sync method and GPS steps below still run.
                if (options.CacheEncryption == VMOptions.CACHE_ENCRYPTION_ENCRYPTED)
                {
                    // Cache Encryption is enabled, we will download a highly secret encryption key
                    try
                    {
                        if (VM.wouldLog(CLASS, VM.DEBUG))
                        {
                            VM.log(CLASS, VM.DEBUG, "getting key...");
                        }

                        KeyResponseHandler krh = mobileService.getKey(null, this.clientApplication.PlatformID);

                        if (VM.wouldLog(CLASS, VM.DEBUG))
                        {
                            VM.log(CLASS, VM.DEBUG, "creating cache...");
                        }

                        cache = clientApplication.createCache(krh.KeyType, krh.Key);
                    }
                    catch (System.Exception)
                    {
                        if (VM.wouldLog(CLASS, VM.INFO))
                        {
                            VM.log(CLASS, VM.INFO, "lease has expired");
                        }

                        logoff(); // clear pessimistically
                    }
                }
                else
                {
                    if (VM.wouldLog(CLASS, VM.DEBUG))
                    {
                        VM.log(CLASS, VM.DEBUG, "creating cache...");
                    }

                    // Without encryption, the cache is created with KEY_NONE and no key, so no
                    // server call is made.
                    cache = clientApplication.createCache(CMUrlConstants.KEY_NONE, null);
                }
                // Cache Encryption should always be determine when we know if this is
                // the first call ( the first call where cache == IVMCache.NULL)
                changeSyncMethodIfNecessary(false);

                // If we're already authenticated, start GPS warmup task.
                gpsWarmUpRunner.start();
            }

            // Runs in every authentication state, so location use follows the saved option even
            // when no one is logged on.
            locationServices.refreshState(this.options.UseLocation);

            // Posted in this order: options, then inbox, then login, for the other listeners; the
            // event manager hands none of them back to this controller.
            eventManager.postEvent(new Event(this, IEvent_Fields.CODE_OPTIONS_CHANGED, this.options));
            // CODE_INBOX_LOADED and the LOGIN event with true follow the options event. The true
            // argument makes LOGIN listeners raise the new-renders alert.
            eventManager.postEvent(new Event(this, IEvent_Fields.CODE_INBOX_LOADED));
            eventManager.postEvent(new Event(this, IEvent_Fields.CODE_LOGIN, true));
        }

        /// <summary>
        /// Explicitly save the inbox, in case we modified state from outside.
        /// 
        /// Events Posted: None.
        /// </summary> 
        public virtual void saveInbox()
        {
            // just try to save the inbox...

            try
            {
                // Skipped when InboxName is null. Any exception from building the name or from the
                // save is logged and swallowed, not only CMException.
                string inboxName = InboxName;

                if (inboxName != null)
                {
                    serializer.save(inbox, inboxName);
                }
            }
            catch (System.Exception e)
            {
                if (VM.wouldLog(CLASS, VM.ERROR))
                {
                    VM.log(CLASS, VM.ERROR, "problem saving state", e);
                }
            }
        }

        public virtual void stop()
        {
            // Saves the inbox and options, then disposes the inbox and the client application, in
            // that order. The first exception ends the sequence and is only logged, so the steps
            // after it, disposal included, are skipped.
            try
            {
                string inboxName = InboxName;

                if (inboxName != null)
                {
                    serializer.save(inbox, inboxName);
                }

                serializer.save(options, VMOptions.SERIALIZED_NAME);

                if (this.inbox != null)
                {
                    this.inbox.dispose();
                }

                if (clientApplication != null)
                {
                    clientApplication.dispose();
                }
            }
            catch (System.Exception e)
            {
                if (VM.wouldLog(CLASS, VM.ERROR))
                {
                    VM.log(CLASS, VM.ERROR, "unclean shutdown", e);
                }
            }
        }

        public virtual void setDemoInbox(IInboxSource demoInboxSource, string demoInboxName)
        {
            // Replaces the inbox source without saving the options, records demo mode under the
            // given name, and posts CODE_INBOX_LOADED.
            inbox.InboxSource = demoInboxSource;
            options.setDemoMode(true, demoInboxName);

            eventManager.postEvent(new Event(this, IEvent_Fields.CODE_INBOX_LOADED));
        }

        public virtual void runReport(IResourceManager resourceManager, string storeID)
        {
            if (VM.wouldLog(CLASS, VM.DEBUG))
            {
                VM.log(CLASS, VM.DEBUG, "begin: runReport");
            }

            // Runs a report by store ID as a MODE_RUN task and treats the runner's returned object
            // as the scene stack.
            RunReportTask rrt = new RunReportTask(this, resourceManager, MODE_RUN, storeID);

            SceneManagerStack sMgrStack = (SceneManagerStack)monitorableTaskRunner.run(rrt);

            // A null stack comes back when the service returned no render. It is only logged, and
            // nothing is shown.
            if (sMgrStack == null)
            {
                if (VM.wouldLog(CLASS, VM.DEBUG))
                {
                    VM.log(CLASS, VM.DEBUG, "no stack; showing tooltip");
                }
            }
            else
            {
                if (VM.wouldLog(CLASS, VM.DEBUG))
                {
                    VM.log(CLASS, VM.DEBUG, "displaying render");
                }

                clientApplication.showRender(sMgrStack);
            }

            if (VM.wouldLog(CLASS, VM.DEBUG))
            {
                VM.log(CLASS, VM.DEBUG, "end: runReport");
            }
        }
        public virtual void drillUpDown(IResourceManager resourceManager, int sourceRenderID,
                                         int mode, string context,
                                         int widgetId, int pageIndex)
        {
            if (VM.wouldLog(CLASS, VM.DEBUG))
            {
                VM.log(CLASS, VM.DEBUG, "begin: runDrillUpDown");
            }

            // The mode picks the request inside RunReportTask. MODE_DRILL_UP and MODE_DRILL_DOWN
            // send sourceRenderID, the context, widgetId and pageIndex to drillUpDownReport. A
            // mode with no matching branch sends no request and returns null, so nothing is shown.
            RunReportTask rrt = new RunReportTask(this, resourceManager, mode, context, 
                                                  sourceRenderID, widgetId, pageIndex);

            SceneManagerStack sMgrStack = (SceneManagerStack)monitorableTaskRunner.run(rrt);

            if (sMgrStack == null)
            {
                if (VM.wouldLog(CLASS, VM.DEBUG))
                {
                    VM.log(CLASS, VM.DEBUG, "no stack; showing tooltip");
                }
            }
            else
            {
                if (VM.wouldLog(CLASS, VM.DEBUG))
                {
                    VM.log(CLASS, VM.DEBUG, "displaying render");
                }

                clientApplication.showRender(sMgrStack);
            }
            if (VM.wouldLog(CLASS, VM.DEBUG))
            {
                VM.log(CLASS, VM.DEBUG, "end: runDrillUpDown");
            }
        }

        public virtual void drillThrough(IResourceManager resourceManager, string context)
        {
            if (VM.wouldLog(CLASS, VM.DEBUG))
            {
                VM.log(CLASS, VM.DEBUG, "begin: runReport");
            }

            // Same flow as runReport, except that the context goes to drillThroughReport and the
            // progress texts are the drill-through ones.
            RunReportTask rrt = new RunReportTask(this, resourceManager, MODE_DRILLTHROUGH, context);

            SceneManagerStack sMgrStack = (SceneManagerStack)monitorableTaskRunner.run(rrt);

            if (sMgrStack == null)
            {
                if (VM.wouldLog(CLASS, VM.DEBUG))
                {
                    VM.log(CLASS, VM.DEBUG, "no stack; showing tooltip");
                }
            }
            else
            {
                if (VM.wouldLog(CLASS, VM.DEBUG))
                {
                    VM.log(CLASS, VM.DEBUG, "displaying render");
                }

                clientApplication.showRender(sMgrStack);
            }

            if (VM.wouldLog(CLASS, VM.DEBUG))
            {
                VM.log(CLASS, VM.DEBUG, "end: runReport");
            }
        }

        /// <summary>
        /// Shared by the open-render task and RunReportTask. It checks the lease, loads the render
        /// from the inbox, pushes it on the scene stack and lays out the requested page. It
        /// advances the monitor three times, which is the 3 in the open task's totalSteps.
        /// Cancellation is checked after each step, and the shared stack itself is returned.
        /// </summary>
        private SceneManagerStack sharedOpenRenderLogic(ITaskMonitor taskMonitor, int renderID, int pageIndex, IResourceManager resourceManager)
        {
            // Only inbox sources that enforce leases are checked. An expired lease logs off before
            // the error is thrown, so no server state from the expired session is kept.
            if (inbox.InboxSource.enforceLeases() && leaseKeyChecker.LeaseExpired)
            {
                if (VM.wouldLog(CLASS, VM.ERROR))
                {
                    VM.log(CLASS, VM.ERROR, "lease has expired");
                }

                logoff();
                throw new CMException(Resources_Fields.RESOURCES_EVERYTHING_LOGGED_OFF);
            }

            // The inbox may fetch the render with this monitor. Those steps are the
            // GET_RENDER_TOTAL_STEPS counted in the open task, and a null result becomes a
            // render-not-found error.
            VMRender render = inbox.getRenderByRenderID(renderID, pageIndex, taskMonitor);

            if (render == null)
            {
                throw new CMException(Resources_Fields.RESOURCES_RENDER_NOT_FOUND, "failed to get the report from the inbox.");
            }

            // The render is marked opened before the scene is built, so a cancel in the later
            // steps still leaves it marked.
            inbox.markRenderAsOpened(render.Meta.renderID, true);
            taskMonitor.throwIfCancelled();
            taskMonitor.nextStep();

            // ALWAYS create it on the stack since it'll never auto-go back at this point
            sceneManagerStack.pushRender(options, render, resourceManager, clientApplication, cache, mobileService);

            taskMonitor.throwIfCancelled();
            taskMonitor.nextStep();
            // Screen dimension change while running
            int width = clientApplication.ScreenDimensions.x;
            int height = clientApplication.ScreenDimensions.y;
            IVMPainter painter = clientApplication.getPainter(render, cache);
            // The first page laid out is pageIndex, which is 0 when RunReportTask opens a freshly
            // run report.
            sceneManagerStack.peek().gotoPage(pageIndex, width, height, painter, null, ISceneManager_Fields.DEFAULT_BACKGROUND_RESOLUTION, taskMonitor);
            taskMonitor.throwIfCancelled();
            taskMonitor.nextStep();

            return sceneManagerStack;
        }

        /// <summary>
        /// Open a render. This method will, if the render is already in the inbox
        /// sink the position it has been inserted at in the inbox and fire an
        /// OPEN_RENDER event.
        /// 
        /// Events Posted: Event 5 during, plus any events sent by operations 
        /// performed.
        /// </summary>
        /// <param name="renderID">, the server-issued render ID</param>
        public virtual void openRenderByID(int renderID, IResourceManager resourceManager)
        {
            openRenderByID(renderID, 0, resourceManager);
        }
        /// <summary>
        /// Open a render and go to the page index specified. This method will, 
        /// if the render is already in the inbox
        /// sink the position it has been inserted at in the inbox and fire an
        /// OPEN_RENDER event.
        /// 
        /// Events Posted: Event 5 during, plus any events sent by operations 
        /// performed.
        /// </summary>
        /// <param name="renderID">, the server-issued render ID</param>
        public virtual void openRenderByID(int renderID, int pageIndex, IResourceManager resourceManager)
        {
            SceneManagerStack sMgr = null;

            try
            {
                // The task result is kept for the reference check below. Any exception from the
                // runner goes to clientApplication.onException, and the method returns without
                // showing anything.
                sMgr = (SceneManagerStack)monitorableTaskRunner.run(new AnonymousClassSteppedMonitorableTask(renderID, pageIndex, resourceManager, this));
            }
            catch (System.Exception e)
            {
                if (clientApplication != null)
                {
                    clientApplication.onException("openRender", e);
                }

                return;
            }

            try
            {
                // The render is shown only when the task returned the controller's own stack. A
                // null or different object is logged as an empty render.
                if (sMgr != null && sMgr == sceneManagerStack)
                {
                    clientApplication.showRender(sceneManagerStack);
                }
                else if (VM.wouldLog(CLASS, VM.WARN))
                {
                    VM.log(CLASS, VM.WARN, Resources_Fields.RESOURCES_RENDER_EMPTY + " - null or invalid sceneManagerStack");
                }
            }
            catch (System.Exception ex)
            {
                if (clientApplication != null)
                {
                    clientApplication.onException("openRender", ex);
                }
            }
        }

        public virtual void composeDiagnosticEmail(System.Exception ex, ExceptionCracker.Data data)
        {
            // Builds a plain-text body in sections divided by separators: a prompt for the user's
            // notes, a fixed product line, the error data and the exception when given, then dumps
            // from the options, the service proxy and the client application. The body is then
            // handed to the client's email composer. Either argument may be null, and its section
            // is then left out.
            StringBuilder body = new StringBuilder();
            body.Append("(Provide additional details here.)\n\n");
            body.Append(ILogger_Fields.SEPARATOR);
            body.Append("IBM Prirevia Mobile 10.1.1210 for RIM OS Windows Mobile 5/6\n");

            if (data != null)
            {
                body.Append(ILogger_Fields.SEPARATOR);
                body.Append("Error '" + data.errorCodeString + "' (" + data.errorCode + ")\n");
                body.Append(data.message + "\n");
                body.Append(data.details + "\n");
            }

            if (ex != null)
            {
                body.Append(ILogger_Fields.SEPARATOR);
                body.Append(ex.ToString() + "\n");
            }

            body.Append(ILogger_Fields.SEPARATOR);
            options.dump(body);
            body.Append(ILogger_Fields.SEPARATOR);
            mobileService.dump(body);
            body.Append(ILogger_Fields.SEPARATOR);
            clientApplication.dump(body);

            clientApplication.composeEmail("Go! Mobile Diagnostics", body.ToString());
        }

        /// <summary>
        /// Monitored task behind openRenderByID. Its step count is the three steps of
        /// sharedOpenRenderLogic plus the steps the inbox source takes to fetch the render.
        /// </summary>
        private class AnonymousClassSteppedMonitorableTask : SteppedMonitorableTask, IMonitorableTask
        {
            private int renderID;
            private int pageIndex;
            private IResourceManager resourceManager;
            public AnonymousClassSteppedMonitorableTask(int renderID, int pageIndex, IResourceManager resourceManager, Controller enclosingInstance)
            {
                InitBlock(renderID, pageIndex, resourceManager, enclosingInstance);
            }
            private void InitBlock(int renderID, int pageIndex, IResourceManager resourceManager, Controller enclosingInstance)
            {
                this.renderID = renderID;
                this.pageIndex = pageIndex;
                this.resourceManager = resourceManager;
                this.enclosingInstance = enclosingInstance;
            }
            public virtual string InitialText1ID
            {
                get
                {
                    return "OPEN_1";
                }

            }
            public virtual string InitialText2ID
            {
                get
                {
                    return "OPEN_2";
                }

            }
            public virtual string InitialButtonTextID
            {
                get
                {
                    return "OPEN_BUTTON";
                }

            }
            private Controller enclosingInstance;
            public Controller Enclosing_Instance
            {
                get
                {
                    return enclosingInstance;
                }

            }
            public virtual int totalSteps()
            {
                return (3 + IInboxSource_Fields.GET_RENDER_TOTAL_STEPS);
            }

            public virtual System.Object run(ITaskMonitor taskMonitor)
            {
                return Enclosing_Instance.sharedOpenRenderLogic(taskMonitor, renderID, pageIndex, resourceManager);
            }
        }

        /// <summary>
        /// Background job scheduled by NextCall. It refreshes the inbox without a monitor and logs
        /// any exception, so a failed refresh does not propagate out of the background thread.
        /// </summary>
        private class AnonymousClassRunnable : IThreadRunnable
        {
            public AnonymousClassRunnable(Controller enclosingInstance)
            {
                InitBlock(enclosingInstance);
            }
            private void InitBlock(Controller enclosingInstance)
            {
                this.enclosingInstance = enclosingInstance;
            }
            private Controller enclosingInstance;
            public Controller Enclosing_Instance
            {
                get
                {
                    return enclosingInstance;
                }

            }

            public override string ToString()
            {
                return "refresh inbox";
            }

            public virtual void Run()
            {
                try
                {
                    Enclosing_Instance.refreshInbox(false);
                }
                catch (System.Exception e)
                {
                    if (VM.wouldLog(CLASS, VM.ERROR))
                    {
                        VM.log(CLASS, VM.ERROR, "Problem refreshing the inbox", e);
                    }
                }
            }
        }

        /// <summary>
        /// Handle an event given by the event system.
        /// </summary>
        /// <param name="event">, the event given by the event system.</param>
        public virtual void onEvent(IEvent event_Renamed)
        {
            if (VM.wouldLog(CLASS, VM.DEBUG))
            {
                VM.log(CLASS, VM.DEBUG, "event " + event_Renamed.ToString());
            }

            // Reacts to repaint, login and options events. Every other code is ignored after the
            // debug log.
            switch (event_Renamed.Code)
            {
                case IEvent_Fields.CODE_INBOX_NEEDS_REPAINT:
                case IEvent_Fields.CODE_LOGIN:
                {
                    // Only a boolean true argument raises the new-renders alert. For example,
                    // start() posts LOGIN with true and gets the alert, while the logon task posts
                    // false and does not. A null or non-boolean argument skips the alert.
                    if (event_Renamed.Argument != null && event_Renamed.Argument is bool)
                    {
                        bool loadNewReports = (bool)event_Renamed.Argument;

                        if (loadNewReports)
                        {
                            clientApplication.triggerNewRendersAlert();
                        }
                    }

                    // 1. The user just logged in and got to the inbox screen.
                    // 2. The user just reentered the inbox screen, so re-wake this task up
                    // The task runner will decide whether to actually run it or not.
                    gpsWarmUpRunner.start();

                    break;
                }

                case IEvent_Fields.CODE_OPTIONS_CHANGED:
                {
                    // The sync method changes only for an authenticated or demo session, and true
                    // refreshes a replaced source with a visible monitor. A CMException is logged
                    // so that the GPS runner still starts.
                    if (options.AuthenticationState == VMOptions.AUTH_STATE_AUTHENTICATED || options.AuthenticationState == VMOptions.AUTH_STATE_DEMO)
                    {
                        try
                        {
                            changeSyncMethodIfNecessary(true);
                        }
                        catch (CMException e)
                        {
                            if (VM.wouldLog(CLASS, VM.ERROR))
                            {
                                VM.log(CLASS, VM.ERROR, "error while changing sync method", e);
                            }
                        }
                    }

                    gpsWarmUpRunner.start();

                    break;
                }

            }
        }

        /// <summary>
        /// Set a cookie on the controller. This method is called by the mobile
        /// service proxy on a setCookie() call.
        /// 
        /// Events Posted: None.
        /// </summary>
        /// <param name="key">, the cookie key and name (RS_XYZ=)</param>
        /// <param name="value">, the cookie value</param>
        public virtual void setCookie(string key, string value)
        {
            // Every cookie is stored in the options first, whatever its key.
            options.setCookie(key, value);

            // After the session cookie is set, its platform and device ID properties are corrected
            // to match this device's values. An empty session cookie signs out, so none is made
            // again.
            if (key.Equals(CMSessionCookie_Fields.COOKIE_NAME) && value != null && value.Length != 0)
            {
                // if we set the 'big' cookie, update the platform/deviceid properties
                // these should always match what we have the in the control client
                if (CMStringHelper.compareStrings(options.getSessionCookieProperty(CMSessionCookie_Fields.PLATFORM),
                                                clientApplication.PlatformID) != 0)
                {
                    // Written only when CMStringHelper.compareStrings reports the stored property
                    // differs from this device's value. A matching value leaves the options
                    // untouched.
                    options.setSessionCookieProperty(CMSessionCookie_Fields.PLATFORM, clientApplication.PlatformID);
                }

                if (CMStringHelper.compareStrings(options.getSessionCookieProperty(CMSessionCookie_Fields.DEVICEID),
                                                clientApplication.DeviceID) != 0)
                {
                    options.setSessionCookieProperty(CMSessionCookie_Fields.DEVICEID, clientApplication.DeviceID);
                }
            }
        }

        /// <summary>
        /// Notify that the server has changed. This resets any locally held lease
        /// key.
        /// 
        /// Events Posted: Event 6 during logoff, others by operations performed.
        /// </summary>
        public virtual void serverChanged()
        {
            // Credentials are cleared first, so logoff, which keeps credentials itself, runs with
            // them already gone from the options.
            options.clearCredentials();
            logoff();
        }

        private void changeSyncMethodIfNecessary(bool refreshInboxRequired)
        {
            // The effective method is always written to the session cookie. The inbox source is
            // replaced only when the method differs from the current source's method. The demo
            // inbox never syncs, so in demo mode it is kept.
            string s = options.AuthenticationState == VMOptions.AUTH_STATE_DEMO ? CMSessionCookie_Fields.SYNC_METHOD_NONE : PreferredSyncHelper.getEffectiveSyncMethod(options, clientApplication, cache);
            string r = inbox.InboxSource.SyncMethod;

            options.setSessionCookieProperty(CMSessionCookie_Fields.EFFECTIVE_SYNC_METHOD, s);

            // The replacement source is built with the current cache, so the cache must already be
            // set, as logon and start ensure before calling here. When s is SYNC_METHOD_NONE, the
            // empty inbox is used and createInboxSource is not called.
            if (!s.Equals(r))
            {
                var newSource =
                    s.Equals(CMSessionCookie_Fields.SYNC_METHOD_NONE) ? EmptyInbox.instance : clientApplication.createInboxSource(s, cache);
                inbox.InboxSource = newSource;

                // With false, as at logon and start, the new source is left unrefreshed here. The
                // callers refresh it themselves or rely on later refreshes.
                if (refreshInboxRequired)
                {
                    refreshInbox(true);
                }

                if (VM.wouldLog(CLASS, VM.DEBUG))
                {
                    VM.log(CLASS, VM.DEBUG, "changed sync method from '" + r + "' to '" + s + "'");
                }
            }
        }

        private void setCacheEncryptionValue(KeyResponseHandler krh, VMOptions options)
        {
            // Maps the key type to the encryption option, comparing case-insensitively. Null or
            // any casing of NONE means unencrypted, and any other type means encrypted. Example: a
            // key type of none while the options say encrypted flips the option to unencrypted,
            // saves it and posts CODE_OPTIONS_CHANGED. A value that already matches writes and
            // posts nothing.
            bool isChanged = false;
            // Set cache encryption from our newly obtained keytype
            if (krh.KeyType == null || krh.KeyType.ToUpper().Equals("NONE".ToUpper()))
            {
                if (options.CacheEncryption != VMOptions.CACHE_ENCRYPTION_UNENCRYPTED)
                {
                    options.CacheEncryption = VMOptions.CACHE_ENCRYPTION_UNENCRYPTED;
                    isChanged = true;
                }
            }
            else
            {
                if (options.CacheEncryption != VMOptions.CACHE_ENCRYPTION_ENCRYPTED)
                {
                    options.CacheEncryption = VMOptions.CACHE_ENCRYPTION_ENCRYPTED;
                    isChanged = true;
                }
            }

            if (isChanged)
            {
                options.save();
                eventManager.postEvent(new Event(this, IEvent_Fields.CODE_OPTIONS_CHANGED, options));
            }
        }

        public virtual IConfiguration Settings
        {
            
            set
            {
                if (VM.wouldLog(CLASS, VM.DEBUG))
                {
                    VM.log(CLASS, VM.DEBUG, "received server settings");
                }
                // Replaces the settings and posts CODE_SETTINGS_CHANGED with them on every set,
                // even when the same object is set again.
                serverSettings = value;
                // addition of a new event, which tells the UI the settings have been updated.
                eventManager.postEvent(new Event(this, IEvent_Fields.CODE_SETTINGS_CHANGED, value));
            }
        }

        public virtual CMIntSet S2Inbox
        {
            set
            {
                // The value is handed on only when the current source is an S2Inbox. With any
                // other source it is dropped.
                IInboxSource source = inbox.InboxSource;
                if (source is S2Inbox)
                {
                    S2Inbox s2Inbox = (S2Inbox) source;
                    s2Inbox.Inbox = value;
                }
            }
        }

        public virtual string CookiesHeader
        {
            get
            {
                // Read from the options, where setCookie stores each cookie.
                return this.options.CookiesHeader;
            }
        }

        public virtual int NextCall
        {
            set
            {
                // Schedules the next background refresh, passing value multiplied by 1000 to
                // executeBackground, so 30 becomes 30000. Only an S2Inbox source schedules
                // anything. The earlier job is cancelled first, so at most one refresh is pending
                // from this setter.
                lock (lock_Renamed)
                {
                    if (this.inbox.InboxSource is S2Inbox)
                    {
                        this.nextCallCancellable.cancel();
                        this.nextCallCancellable = this.threadPool.executeBackground(new AnonymousClassRunnable(this), value * 1000);
                    }
                }
            }

        }

        /// <summary>
        /// Requests a report run or drill from the server, polls the inbox until the resulting
        /// render appears, then opens it through sharedOpenRenderLogic. Mode, path or context,
        /// source render, widget and page are fixed at construction.
        /// </summary>
        private class RunReportTask : IMonitorableTask, IEventListener, ICancellable
        {
            private Controller enclosingInstance;
            private IResourceManager resourceManager;
            private int mode;
            private string pathOrContext;
            private int sourceRenderID;
            private int widgetId;
            private int pageIndex;
            /// <summary>
            /// Hides the controller's CLASS, so this task logs under its own type.
            /// </summary>
            private System.Type CLASS;
            private void InitBlock(Controller enclosingInstance)
            {
                this.enclosingInstance = enclosingInstance;
                this.CLASS = typeof(RunReportTask);
            }
            public virtual string InitialText1ID
            {
                get
                {
                    // An unknown mode returns null for all three text IDs. How the monitor shows a
                    // null ID is up to the monitor.
                    switch (mode)
                    {
                        case MODE_RUN:
                            return "COMPILE_REPORT_1";
                        case MODE_DRILLTHROUGH:
                            return "DRILL_THROUGH_1";
                        case MODE_DRILL_UP:
                            return "DRILL_UP_1";
                        case MODE_DRILL_DOWN:
                            return "DRILL_DOWN_1";
                        default:
                            return null;
                    }
                }

            }
            public virtual string InitialText2ID
            {
                get
                {
                    switch (mode)
                    {
                        case MODE_RUN:
                            return "COMPILE_REPORT_2";
                        case MODE_DRILLTHROUGH:
                            return "DRILL_THROUGH_2";
                        case MODE_DRILL_UP:
                            return "DRILL_UP_2";
                        case MODE_DRILL_DOWN:
                            return "DRILL_DOWN_2";
                        default:
                            return null;
                    }
                }

            }
            public virtual string InitialButtonTextID
            {
                get
                {
                    switch (mode)
                    {
                        case MODE_RUN:
                            return "COMPILE_REPORT_BUTTON";
                        case MODE_DRILLTHROUGH:
                            return "DRILL_THROUGH_BUTTON";
                        case MODE_DRILL_UP:
                            return "DRILL_UP_BUTTON";
                        case MODE_DRILL_DOWN:
                            return "DRILL_DOWN_BUTTON";
                        default:
                            return null;
                    }
                }

            }
            public Controller Enclosing_Instance
            {
                get
                {
                    return enclosingInstance;
                }

            }
            private Object lock_Renamed = new Object();
            public RunReportTask(Controller enclosingInstance, IResourceManager resourceManager, int mode, string pathOrContext)
            {
                InitBlock(enclosingInstance);
                this.resourceManager = resourceManager;
                this.mode = mode;
                this.pathOrContext = pathOrContext;
                // The two-argument form is used for run and drill-through, which read none of
                // these. Their values are -1, -1 and page 0.
                sourceRenderID = -1;
                widgetId = -1;
                pageIndex = 0;
            }

            public RunReportTask(Controller enclosingInstance, IResourceManager resourceManager, int mode, string pathOrContext, int sourceRenderId, int widgetId, int pageIndex)
            {
                InitBlock(enclosingInstance);
                this.resourceManager = resourceManager;
                this.mode = mode;
                this.pathOrContext = pathOrContext;
                this.sourceRenderID = sourceRenderId;
                this.widgetId = widgetId;
                this.pageIndex = pageIndex;
            }
            public virtual object run(ITaskMonitor taskMonitor)
            {
                if (VM.wouldLog(CLASS, VM.DEBUG))
                {
                    VM.log(CLASS, VM.DEBUG, "begin run report task for '" + pathOrContext + "'");
                }

                Render render = null;

                if (mode == MODE_RUN)
                {
                    render = Enclosing_Instance.mobileService.runReport(pathOrContext, taskMonitor);
                }
                else if(mode == MODE_DRILLTHROUGH)
                {
                    render = Enclosing_Instance.mobileService.drillThroughReport(pathOrContext, taskMonitor);
                }
                else if (mode == MODE_DRILL_UP)
                {
                    render = Enclosing_Instance.mobileService.drillUpDownReport(sourceRenderID,
                        TaskMetadataController_Fields.DRILLUP_DIRECTION, pathOrContext, widgetId, pageIndex, taskMonitor);
                }
                else if (mode == MODE_DRILL_DOWN)
                {
                    render = Enclosing_Instance.mobileService.drillUpDownReport(sourceRenderID,
                        TaskMetadataController_Fields.DRILLDOWN_DIRECTION, pathOrContext, widgetId, pageIndex, taskMonitor);
                }
                if (VM.wouldLog(CLASS, VM.DEBUG))
                {
                    VM.log(CLASS, VM.DEBUG, "ran report for '" + pathOrContext + "'");
                }

                // A null render from the service ends the task with null, which the callers log as
                // no stack.
                if (render == null)
                {
                    return null;
                }

                // Only MODE_RUN gets the report-specific second line. Drill modes show the
                // please-wait text, and the same split applies to the open texts below.
                if (mode == MODE_RUN)
                {
                    taskMonitor.setDescriptions("DOWNLOAD_REPORT_1", "DOWNLOAD_REPORT_2", "DOWNLOAD_REPORT_BUTTON");
                }
                else
                {
                    taskMonitor.setDescriptions("DOWNLOAD_REPORT_1", "PROGRESS_PLEASE_WAIT", "DOWNLOAD_REPORT_BUTTON");
                }
                // Registers this task as the monitor's cancellable for the polling loop and resets
                // it to the NULL cancellable afterwards.
                taskMonitor.CancellableObject = this;

                bool foundRender = false;

                // when compiling, wake up every so often and check the inbox for the render
                while (true)
                {
                    // The loop ends only when the render is found or when throwIfCancelled throws,
                    // so it waits as long as the inbox takes to receive the render. Each pass
                    // sleeps INBOX_POLLING_TIME and then searches the inbox by render ID.
                    taskMonitor.throwIfCancelled();

                    if (VM.wouldLog(CLASS, VM.DEBUG))
                    {
                        VM.log(CLASS, VM.DEBUG, "sleeping...");
                    }

                    System.Threading.Thread.Sleep(VMInbox.INBOX_POLLING_TIME);

                    // if we find the report in the inbox, then get out of the loop (and show the report)
                    if (Enclosing_Instance.inbox.findItemFromRenderID(render.renderID) != null)
                    {
                        if (VM.wouldLog(CLASS, VM.DEBUG))
                        {
                            VM.log(CLASS, VM.DEBUG, "found render " + render.renderID);
                        }

                        foundRender = true;
                        break;
                    }

                    if (VM.wouldLog(CLASS, VM.DEBUG))
                    {
                        VM.log(CLASS, VM.DEBUG, "didn't find render " + render.renderID);
                    }
                }

                taskMonitor.CancellableObject = ICancellable_Fields.NULL;

                SceneManagerStack stack = null;

                if (foundRender)
                {
                    // otherwise, show the rendering stuff
                    if (mode == MODE_RUN)
                    {
                        taskMonitor.setDescriptions("OPEN_1", "OPEN_2", "OPEN_BUTTON");
                    }
                    else
                    {
                        taskMonitor.setDescriptions("OPEN_1", "PROGRESS_PLEASE_WAIT", "OPEN_BUTTON");
                    }

                    if (VM.wouldLog(CLASS, VM.DEBUG))
                    {
                        VM.log(CLASS, VM.DEBUG, "start: setting up scene");
                    }

                    // Always opens page 0 of the new render, whatever pageIndex the task was built
                    // with. That field only feeds the drill request.
                    stack = Enclosing_Instance.sharedOpenRenderLogic(taskMonitor, render.renderID, 0, resourceManager);

                    if (VM.wouldLog(CLASS, VM.DEBUG))
                    {
                        VM.log(CLASS, VM.DEBUG, "end: setting up scene");
                    }
                }
                else
                {
                    if (VM.wouldLog(CLASS, VM.DEBUG))
                    {
                        VM.log(CLASS, VM.DEBUG, "no scene; user must have cancelled");
                    }
                }

                return stack;
            }
            public virtual void onEvent(IEvent event_Renamed)
            {
                // Only logs the codes it receives. CODE_INBOX_NEEDS_REPAINT gets its own log text.
                int eventCode = event_Renamed.Code;
                if (eventCode == IEvent_Fields.CODE_INBOX_NEEDS_REPAINT)
                {
                    if (VM.wouldLog(CLASS, VM.DEBUG))
                    {
                        VM.log(CLASS, VM.DEBUG, "received 'inbox loaded' event");
                    }
                }
                else
                {
                    if (VM.wouldLog(CLASS, VM.DEBUG))
                    {
                        VM.log(CLASS, VM.DEBUG, "received " + event_Renamed.Code + " event");
                    }
                }
            }

            public virtual void cancel()
            {
                // Only logs. The polling loop stops on cancellation through throwIfCancelled, not
                // through this method.
                if (VM.wouldLog(CLASS, VM.DEBUG))
                {
                    VM.log(CLASS, VM.DEBUG, "cancelled");
                }
            }
        }
    }
}

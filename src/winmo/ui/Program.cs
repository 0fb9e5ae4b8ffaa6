/*
 * Starts the mobile client. It builds the shared services, loads saved options, wires the request
 * pipeline and controller together, picks online or offline demo mode, and runs the inbox form
 * until it closes. Several objects need each other, so some are created first and given their
 * partners through properties once those exist. The shutdown calls run only after the form returns
 * normally; any exception on that path is logged and shown in a message box instead.
 */
using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using com.prirevia.mobile.common;
using com.prirevia.mobile.configuration;
using com.prirevia.mobile.vm;
using com.prirevia.mobile.vm.node;
using com.prirevia.mobile.vm.render;
using com.prirevia.mobile.winmo.ui;
using com.prirevia.mobile.winmo.core;
using com.prirevia.mobile.request;
using com.prirevia.mobile.core;
using com.prirevia.mobile.task;
using com.prirevia.mobile.client;
using com.prirevia.mobile.inbox;
using com.prirevia.mobile.drill;
using com.prirevia.mobile.event_Renamed;

namespace com.prirevia.mobile.winmo.ui
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            ThreadPool tpool = new ThreadPool();
            EventManager eventManager = new EventManager(tpool);
            // The logger is installed right after the event manager it is given, so every later
            // step can log.
            VM.logger = new FileSystemLogger(eventManager, 3, null, "prirevia_mobile.log");
            VM.log(typeof(Program), VM.LOGLEVEL_TRACE, "loggers started");

            ISerializer serializer = new RegistrySerializer();

            WINMOSystem.initialize();
            ResourceManager resourceManager = new ResourceManager();
            Options options = new Options(eventManager, resourceManager, serializer);
            // Saved options are loaded over the constructor defaults. A CMException only gets a
            // trace log, and startup continues with the defaults.
            try
            {
                serializer.load(options, VMOptions.SERIALIZED_NAME);
            }
            catch (CMException e)
            {
                if (VM.wouldLog(typeof(Program), VM.LOGLEVEL_TRACE))
                    VM.log(typeof(Program), VM.LOGLEVEL_TRACE, "couldn't load options: " + e);
            }

            // The locale is taken from options only after the load, so a saved forced locale
            // applies.
            resourceManager.Locale = options.ForceLocale;
            resourceManager.Mappings = generateResourceMappings();

            IMonitorableTaskRunner taskRunner = new WaitDialog.Runner(resourceManager);
            CredentialPrompter credentialPrompter = new CredentialPrompter(options, resourceManager);
            XmlParserFactory parserFactory = new XmlParserFactory();
            ServerRequestFactory requestFactory = new ServerRequestFactory(options, credentialPrompter);
            HtmlResponseHandler htmlResponseHandler = new HtmlResponseHandler(options, credentialPrompter);
            LocationNeededResponseHandler locationNeededResponseHandler = new LocationNeededResponseHandler(options);
            // The proxy receives its recoverable response handlers as one array in this order. The
            // location and HTML handlers are kept in variables so they can be given the client
            // application and controller later.
            com.prirevia.mobile.common.MobileServiceProxy mobileServices = new com.prirevia.mobile.common.MobileServiceProxy(requestFactory, null, options, parserFactory, eventManager, new IRecoverableResponseHandler[]
            {
                new MobXmlFailureResponseHandler(parserFactory),
                locationNeededResponseHandler,
                htmlResponseHandler,
                new BasicAuthenticationFaultHandler(resourceManager, options, credentialPrompter),
                new HttpRedirectResponseHandler(options),
                new BadServerResponseHandler(options, credentialPrompter),
                new SoapResponseHandler(parserFactory),
                new NTLMChallengeHandler(resourceManager, options, credentialPrompter, requestFactory),
                new OtherAuthenticationFaultHandler(),
                new UnrecoverableHttpErrorResponseHandler(),
            }
            );
            // The prompter is built from the proxy it is attached to, so it can only be set after
            // the proxy exists.
            mobileServices.PromptPrompter = new PromptPrompter(resourceManager, tpool, mobileServices);
            ClientApplication clientApplication = new ClientApplication(mobileServices, eventManager, options, resourceManager, taskRunner, new com.prirevia.mobile.vm.FontCache(new com.prirevia.mobile.winmo.core.FontFactory(options)), tpool);
            // These assignments close the dependency loops, since the handlers and the client
            // application were built before the controller and inbox they are given.
            locationNeededResponseHandler.ClientApplication = clientApplication;
            com.prirevia.mobile.vm.VMInbox inbox = new com.prirevia.mobile.vm.VMInbox(eventManager, options);
            Controller controller = new Controller(eventManager, options, inbox, clientApplication, mobileServices, taskRunner, serializer, tpool, resourceManager);
            locationNeededResponseHandler.LocationServices = controller.LocationServices;
            htmlResponseHandler.Controller = controller;
            clientApplication.Controller = controller;
            clientApplication.Inbox = inbox;
            ITimer timer = new com.prirevia.mobile.winmo.core.Timer();
            // Selection and tooltip colors follow the system colors, and the selection border and
            // fill both use the highlight color.
            VMColor.SELECTION_BORDER_COLOR = SystemColors.Highlight.ToArgb();
            VMColor.SELECTION_FILL_COLOR = SystemColors.Highlight.ToArgb();
            VMColor.SELECTION_TEXT_COLOR = SystemColors.HighlightText.ToArgb();
            VMColor.TOOLTIP_BACKGROUND = SystemColors.Info.ToArgb();
            VMColor.TOOLTIP_BORDER = SystemColors.WindowFrame.ToArgb();
            VMColor.TOOLTIP_FOREGROUND = SystemColors.InfoText.ToArgb();

            try
            {
                // The directory holding the running assembly. It is used for server.properties,
                // the demo inbox and the demo cache.
                string codeLocation = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath);
                #region For published server settings
                // Bundled server settings are applied only before the user has authenticated. They
                // replace the controller's settings with the file's entries.
                if (options.AuthenticationState == VMOptions.AUTH_STATE_NOT_AUTHENTICATED)
                {
                    try
                    {
                        string serverPropertiesPath = codeLocation + "\\server.properties";

                        FileStream fs = new FileStream(serverPropertiesPath, FileMode.Open, FileAccess.Read);
                        ServerProperties servers = new ServerProperties();
                        servers.load(fs);
                        controller.Settings = new HashtableConfiguration(servers.getHashtable());
                    }
                    catch (FileNotFoundException)
                    {
                        //Do nothing, server.properties is optional
                    }
                }
                #endregion

                IInboxSource inboxSource = new DirectoryDemoInbox(codeLocation);

                // Offline demo mode is chosen whenever the application directory holds demo
                // renders. Otherwise the controller starts online with no inbox source, cache or
                // inbox name.
                if (inboxSource.listRenders() == null || inboxSource.listRenders().Length == 0)
                {
                    //Going in online mode
                    controller.start(null, null, null);
                }
                else
                {
                    //Going in offline mode
                    controller.start(inboxSource, new com.prirevia.mobile.winmo.core.Cache(codeLocation, true, CMUrlConstants.KEY_NONE, null), DirectoryDemoInbox.getDemoInboxName(codeLocation));
                    // The demo cache reads from the application directory with demo mode on, so it
                    // reports itself not writable, and it is created with KEY_NONE and no key.
                    // Demo options are loaded from the same directory after the controller starts.
                    DirectoryDemoInbox.loadDemoInboxOptionFromFile(codeLocation, options);
                }

                InboxForm inboxForm = new InboxForm(clientApplication, controller, inbox, options, resourceManager, eventManager, mobileServices, timer, taskRunner, credentialPrompter);
                // Application.Run blocks until the inbox form closes; only then is the controller
                // stopped and the VM disposed.
                Application.Run(inboxForm);

                controller.stop();

                VM.dispose();
            }
            catch (Exception e)
            {
                VM.log(typeof(Program), VM.ERROR, e);
                MessageBox.Show(e.Message, "IBM Prirevia Mobile", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
            }
        }

        public static string[][] generateResourceMappings()
        {
            // Each inner pair is two resource keys handed to ResourceManager.Mappings, and a new
            // array is built on every call.
            string[][] mappings =
                {
                        new string[] {"DOWNLOADING_1", "DOWNLOADING_INBOX_1"},
                        new string[] {"INBOX_SUCCESSFULLY_REFRESHED_REPORTS", "INBOX_RESTORED_INBOX"},
                        new string[] {"INBOX_PROBLEM_REFRESHING_REPORTS", "INBOX_FAILED_TO_RESTORE_INBOX"},
                };
            return mappings;
        }
    }
}

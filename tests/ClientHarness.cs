using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using com.prirevia.mobile.client;
using com.prirevia.mobile.common;
using com.prirevia.mobile.configuration;
using com.prirevia.mobile.event_Renamed;
using com.prirevia.mobile.html;
using com.prirevia.mobile.inbox;
using com.prirevia.mobile.location;
using com.prirevia.mobile.prompts;
using com.prirevia.mobile.request;
using com.prirevia.mobile.task;
using com.prirevia.mobile.vm;
using com.prirevia.mobile.vm.node;
using com.prirevia.mobile.vm.render;
using com.prirevia.mobile.winmo.core;
using ThreadPool = com.prirevia.mobile.task.ThreadPool;

namespace com.prirevia.mobile.tests
{
    /// <summary>
    /// The program wired as Program.cs wires it, against a stand-in server of its own, with small
    /// doubles for what waits on a person (the sign-in form, the prompt form, the wait dialog and
    /// the windows the client application opens) and for the registry. Each harness keeps its
    /// cache in a folder of its own.
    /// </summary>
    public sealed class ClientHarness : IDisposable
    {
        public const string USER = "alice", PASSWORD = "alice123";

        public readonly StandInServer Server;
        public readonly ThreadPool Pool = new ThreadPool();
        public readonly EventManager Events;
        public readonly ResourceManager Resources = new ResourceManager();
        public readonly Store Serializer;
        public readonly Options Options;
        public readonly SignIn Credentials;
        public readonly Answers Prompter = new Answers();
        public readonly IMonitorableTaskRunner Runner = IMonitorableTaskRunner_Fields.NULL;
        public readonly MobileServiceProxy Proxy;
        public readonly Application App;
        public readonly VMInbox Inbox;
        public readonly Controller Controller;
        public readonly string Folder;

        private bool ownsServer, ownsFolder;
        private List<IEventListener> listeners = new List<IEventListener>();

        /// <param name="server">the server of another harness, as another device of the user has it</param>
        /// <param name="folder">the cache folder of another harness, as the next run on the same device has it</param>
        /// <param name="saved">the saved options and inboxes of another harness, likewise</param>
        public ClientHarness(string user = USER, string password = PASSWORD, StandInServer server = null, string folder = null, Store saved = null)
        {
            typeof(Controller).Assembly.GetType("com.prirevia.mobile.winmo.core.WINMOSystem").GetMethod("initialize").Invoke(null, null);
            Serializer = saved ?? new Store();
            ownsServer = server == null;
            ownsFolder = folder == null;
            Server = server ?? new StandInServer(false);
            Folder = folder ?? Path.Combine(Path.GetTempPath(), "prirevia-client-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            Events = new EventManager(Pool);
            Options = new Options(Events, Resources, Serializer);
            Credentials = new SignIn(Server.Url, user, password);
            ICMXMLParserFactory parserFactory = make<ICMXMLParserFactory>("winmo.core.XmlParserFactory");
            IServerRequestFactory requestFactory = make<IServerRequestFactory>("winmo.core.ServerRequestFactory", Options, Credentials);
            HtmlResponseHandler htmlResponseHandler = new HtmlResponseHandler(Options, Credentials);
            LocationNeededResponseHandler locationNeededResponseHandler = new LocationNeededResponseHandler(Options);
            Proxy = new MobileServiceProxy(requestFactory, null, Options, parserFactory, Events, new IRecoverableResponseHandler[]
            {
                new MobXmlFailureResponseHandler(parserFactory),
                locationNeededResponseHandler,
                htmlResponseHandler,
                new BasicAuthenticationFaultHandler(Resources, Options, Credentials),
                new HttpRedirectResponseHandler(Options),
                new BadServerResponseHandler(Options, Credentials),
                new SoapResponseHandler(parserFactory),
                make<IRecoverableResponseHandler>("winmo.core.NTLMChallengeHandler", Resources, Options, Credentials, requestFactory),
                new OtherAuthenticationFaultHandler(),
                new UnrecoverableHttpErrorResponseHandler(),
            });
            Proxy.PromptPrompter = Prompter;
            FontCache fonts = new FontCache(make<FontCache.IFontFactory>("winmo.core.FontFactory", Options));
            App = new Application(make<IClientApplication>("winmo.core.ClientApplication", Proxy, Events, Options, Resources, Runner, fonts, Pool), Folder);
            locationNeededResponseHandler.ClientApplication = App;
            Inbox = new VMInbox(Events, Options);
            Controller = new Controller(Events, Options, Inbox, App, Proxy, Runner, Serializer, Pool, Resources);
            locationNeededResponseHandler.LocationServices = Controller.LocationServices;
            htmlResponseHandler.Controller = Controller;
        }

        /// <summary>An object of a type the program keeps to itself, by its name under com.prirevia.mobile</summary>
        public static T make<T>(string type, params object[] args)
        {
            Type t = typeof(Controller).Assembly.GetType("com.prirevia.mobile." + type, true);
            return (T) Activator.CreateInstance(t, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, args, null);
        }

        /// <summary>Starts online and signs in, as the inbox form's first logon does</summary>
        public ClientHarness logon()
        {
            Controller.start(null, null, null);
            Controller.logon(Credentials);
            return this;
        }

        /// <summary>
        /// The program started again on the same device after this one stopped: the saved
        /// options are loaded, as Program.cs does, and the controller started online.
        /// </summary>
        public ClientHarness restart()
        {
            ClientHarness next = new ClientHarness(USER, PASSWORD, Server, Folder, Serializer);
            next.Serializer.load(next.Options, VMOptions.SERIALIZED_NAME);
            next.Controller.start(null, null, null);
            return next;
        }

        /// <summary>Waits up to 20 seconds for the condition, which must then hold</summary>
        public static void waitFor(Func<bool> condition, string what)
        {
            DateTime end = DateTime.Now.AddSeconds(20);
            while (!condition())
            {
                if (DateTime.Now > end)
                    throw new TimeoutException("waited in vain for " + what);
                Thread.Sleep(50);
            }
        }

        /// <summary>Pumps the screens' messages until the condition holds, 20 seconds at most</summary>
        public static void pumpUntil(Func<bool> condition, string what)
        {
            DateTime end = DateTime.Now.AddSeconds(20);
            while (!condition())
            {
                if (DateTime.Now > end)
                    throw new TimeoutException("waited in vain for " + what);
                System.Windows.Forms.Application.DoEvents();
                Thread.Sleep(20);
            }
            System.Windows.Forms.Application.DoEvents();
        }

        /// <summary>Does the action, drives the dialog of type T that it shows and closes it</summary>
        public static void drive<T>(Action action, Action<T> drive) where T : System.Windows.Forms.Form
        {
            Exception failed = null;
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 50;
            timer.Tick += delegate
            {
                T dialog = System.Windows.Forms.Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                if (dialog == null)
                    return;
                timer.Stop();
                try
                {
                    drive(dialog);
                }
                catch (Exception e)
                {
                    failed = e;
                }
                dialog.Close();
            };
            timer.Start();
            try
            {
                action();
            }
            finally
            {
                timer.Dispose();
            }
            if (failed != null)
                throw new Exception("the dialog failed", failed);
        }

        /// <summary>The inbox screen over these objects, made as Program.Main makes it, and shown</summary>
        public com.prirevia.mobile.winmo.ui.InboxForm showInbox()
        {
            com.prirevia.mobile.winmo.ui.InboxForm form = new com.prirevia.mobile.winmo.ui.InboxForm(App, Controller, Inbox, Options, Resources, Events, Proxy,
                make<ITimer>("winmo.core.Timer"), Runner, Credentials);
            form.Show();
            return form;
        }

        /// <summary>The ids of the renders the inbox lists, once the inbox holds count of them</summary>
        public int[] waitForRenders(int count)
        {
            waitFor(() => Inbox.AllRenders.Length >= count, count + " renders in the inbox");
            return Inbox.AllRenders;
        }

        /// <summary>Runs the report as the portal and search screens do, and returns the scene shown</summary>
        public VMScene run(string storeID)
        {
            App.Shown = null;
            Controller.runReport(Resources, storeID);
            return Shown;
        }

        /// <summary>The scene of the render the client application was last given to show</summary>
        public VMScene Shown
        {
            get { return App.Shown == null ? null : App.Shown.peek().CurrentScene; }
        }

        /// <summary>The texts of the scene, each followed by '|'</summary>
        public static string text(VMScene scene)
        {
            StringBuilder sb = new StringBuilder();
            text(scene.RootNode, sb);
            return sb.ToString();
        }

        private static void text(Node node, StringBuilder sb)
        {
            if (node is TextNode)
                sb.Append(((TextNode) node).Text).Append('|');
            for (int i = 0; i < node.ChildCount; i++)
                text(node.getChild(i), sb);
        }

        /// <summary>
        /// The scene of the table holding the text, with the cell of the text selected, as the
        /// scene screen has it when the user focuses the table and moves to the cell
        /// </summary>
        public VMScene cell(string text)
        {
            SceneManager manager = App.Shown.peek();
            VMScene scene = manager.CurrentScene;
            for (int i = 0; i < scene.Selection.SelectableCount; i++)
                if (EngineReport.findText(scene.Selection.getSelectable(i), text) != null)
                    scene.Selection.select(scene.Selection.getSelectable(i));
            VMPoint screen = App.ScreenDimensions;
            VMScene table = manager.focusSelectedObject(screen.x, screen.y, App.getPainter(null, null), null, 0, ITaskMonitor_Fields.NULL);
            table.Selection.select(EngineReport.findText(table.RootNode, text).Parent);
            return table;
        }

        /// <summary>
        /// Posts an event, as the options screen does, and returns once the listeners the
        /// program registered have had it (they come before a listener added now)
        /// </summary>
        public void deliver(int code, object argument)
        {
            Heard heard = new Heard(code);
            listeners.Add(heard);
            Events.addEventListener(heard);
            Events.postEvent(new Event(Options, code, argument));
            if (!heard.Done.WaitOne(20000))
                throw new TimeoutException("event " + code + " was not delivered");
        }

        private sealed class Heard : IEventListener
        {
            private int code;
            public readonly ManualResetEvent Done = new ManualResetEvent(false);

            public Heard(int code)
            {
                this.code = code;
            }

            public void onEvent(IEvent e)
            {
                if (e.Code == code)
                    Done.Set();
            }
        }

        /// <summary>
        /// Opens the page of the render as the scene screen's paging does, again while the page
        /// is still downloading; the errors of the last try stay in App.Errors
        /// </summary>
        public VMScene open(int renderID, int pageIndex)
        {
            DateTime end = DateTime.Now.AddSeconds(20);
            while (true)
            {
                App.Errors.Clear();
                App.Shown = null;
                Controller.openRenderByID(renderID, pageIndex, Resources);
                if (App.Shown != null || DateTime.Now > end)
                    return Shown;
                Thread.Sleep(100);
            }
        }

        public void Dispose()
        {
            if (ownsServer)
                Server.Dispose();
            if (!ownsFolder)
                return;
            try
            {
                Directory.Delete(Folder, true);
            }
            catch (IOException)
            {
            }
        }

        /// <summary>
        /// Where the program saves its options and inboxes (the registry on the device): kept in
        /// memory, a serialized object per name
        /// </summary>
        public sealed class Store : ISerializer
        {
            private Dictionary<string, byte[]> saved = new Dictionary<string, byte[]>();

            public void save(IVMSerializable o, string name)
            {
                MemoryStream bytes = new MemoryStream();
                BinaryWriter writer = new BinaryWriter(bytes);
                o.onSerializableSave(writer);
                writer.Flush();
                lock (saved)
                    saved[name] = bytes.ToArray();
            }

            public void load(IVMSerializable o, string name)
            {
                byte[] bytes;
                lock (saved)
                    if (!saved.TryGetValue(name, out bytes))
                        throw new CMException(CMErrors.ERROR_REGISTRY, "no saved '" + name + "'");
                o.onSerializableLoad(new BinaryReader(new MemoryStream(bytes)));
            }
        }

        /// <summary>The sign-in form: answers the server address and the login page's user and password</summary>
        public sealed class SignIn : ICredentialPrompter
        {
            private string url, user, password;
            public int Prompts;

            public SignIn(string url, string user, string password)
            {
                this.url = url;
                this.user = user;
                this.password = password;
            }

            public string promptServerUrl(string serverUrl, Exception lastException)
            {
                return url;
            }

            public int promptCredentials(string pageTitle, HTFormElement[] formElements, int displayOptions)
            {
                Prompts++;
                foreach (HTFormElement e in formElements)
                {
                    if (e.Type == HTFormElement.TYPE_INPUT_TEXT)
                        e.Value = user;
                    else if (e.Type == HTFormElement.TYPE_INPUT_PASSWORD)
                        e.Value = password;
                }
                return ICredentialPrompter_Fields.RESULT_OK;
            }
        }

        /// <summary>
        /// The prompt form: each showing takes the next set of answers (prompt name to the value its
        /// control gives, or a function of the prompts giving it) and hands them to the prompts
        /// through PromptsProcessor, as PromptController does; answers the prompts reject are kept
        /// and the form is shown again with the next set.
        /// </summary>
        public sealed class Answers : IPromptPrompter, Prompts.IValuableFactory
        {
            public readonly Queue<Dictionary<string, object>> Sets = new Queue<Dictionary<string, object>>();
            public readonly List<CMException> Rejected = new List<CMException>();
            private Dictionary<string, object> set;
            private Prompts prompts;

            public Answers answer(Dictionary<string, object> answers)
            {
                Sets.Enqueue(answers);
                return this;
            }

            public bool prompt(Prompts prompts)
            {
                this.prompts = prompts;
                while (Sets.Count > 0)
                {
                    set = Sets.Dequeue();
                    PromptsProcessor processor = new PromptsProcessor(prompts, this);
                    if (processor.processPrompts() == IPromptPrompter_Fields.RESULT_OK)
                        return true;
                    Rejected.AddRange(processor.ValidationResults);
                }
                return false;
            }

            public Prompts.IValuable create(Prompt item)
            {
                object value;
                if (!set.TryGetValue(item.Name, out value))
                    return new Value(null);
                Func<Prompts, object> f = value as Func<Prompts, object>;
                return new Value(f == null ? value : f(prompts));
            }

            private sealed class Value : Prompts.IValuable
            {
                private object value;
                private bool viewed;

                public Value(object value)
                {
                    this.value = value;
                }

                public object value_Renamed()
                {
                    return value;
                }

                public void setViewed()
                {
                    viewed = true;
                }

                public bool isViewed()
                {
                    return viewed;
                }

                public void reportProblem(string message)
                {
                }
            }
        }

        /// <summary>
        /// The program's client application, less the windows that wait on a person: a render to
        /// show and an error are kept, a question is answered yes, and the cache is the harness's
        /// folder.
        /// </summary>
        public sealed class Application : IClientApplication
        {
            private IClientApplication real;
            private string folder;
            public SceneManagerStack Shown;
            public readonly List<Exception> Errors = new List<Exception>();
            public int Logons, Logoffs;

            public Application(IClientApplication real, string folder)
            {
                this.real = real;
                this.folder = folder;
            }

            public ITimer Timer { get { return real.Timer; } }
            public string DeviceID { get { return real.DeviceID; } }
            public string SupportedSyncMethods { get { return real.SupportedSyncMethods; } }
            public VMPoint ScreenDimensions { get { return real.ScreenDimensions; } }
            public string PlatformID { get { return real.PlatformID; } }
            public void dispose() { real.dispose(); }
            public void invokeOnUIThread(Callable task) { real.invokeOnUIThread(task); }
            public void triggerNewRendersAlert() { real.triggerNewRendersAlert(); }
            public void untriggerNewRendersAlert() { real.untriggerNewRendersAlert(); }
            public IInboxSource createInboxSource(string syncType, IVMCache cache) { return real.createInboxSource(syncType, cache); }
            public void onException(string activity, Exception ex) { Errors.Add(ex); }
            public void onLogon() { Logons++; real.onLogon(); }
            public void onLogoff() { Logoffs++; real.onLogoff(); }
            public void onClose() { real.onClose(); }
            public void onCall(string number) { real.onCall(number); }
            public void onLookUp(string text) { real.onLookUp(text); }
            public IVMCache createCache(string keyType, byte[] key) { return make<IVMCache>("winmo.core.Cache", folder, false, keyType, key); }
            public IVMPainter getPainter(VMRender render, IVMCache cache) { return real.getPainter(render, cache); }
            public void showRender(SceneManagerStack sceneManagerStack) { Shown = sceneManagerStack; }
            public void removeRender() { real.removeRender(); }
            public bool locationServicesAreSupported() { return real.locationServicesAreSupported(); }
            public ILocationProvider createLocationProvider(IConfiguration settings) { return real.createLocationProvider(settings); }
            public int askYesNoQuestion(string titleID, string textID) { return IClientApplication_Fields.YES; }
            public void composeEmail(string subject, string body) { real.composeEmail(subject, body); }
            public void dump(StringBuilder sb) { real.dump(sb); }
        }
    }
}

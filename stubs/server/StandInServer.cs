// StandInServer: a stand-in for the reporting server the client talks to, for running and testing
// the client here, where the real server can't be had. It answers the requests of
// common/MobileServiceProxy.cs over HttpListener on 127.0.0.1, from a folder of report data
// (see ReportData.cs), and builds renders with the client's own report database writer.
//
//     mono StandInServer.exe <port> <datafolder> [--basic | --ntlm] [--no-schedules]
//     mono StandInServer.exe <datafolder> --demo <folder>
//
// The service answers at http://127.0.0.1:<port>/prirevia/mobile. Sign-in is an HTML login form
// checked against the folder's users.txt, HTTP Basic with --basic, or with --ntlm the NTLM
// exchange of a Windows sign-in, a plain stand-in for that service: Mono's NTLM message classes
// read the messages, and the answer must fit the password users.txt holds. At start the reports
// scheduled for users are run into their inboxes, unless --no-schedules. The folder's
// documentation folder is published at http://127.0.0.1:<port>/documentation/ and at
// http://127.0.0.1:<port>/prirevia/documentation/. With --demo it serves nothing: it writes
// demo databases for the client's demo inbox into the folder and exits.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Xml;
using com.prirevia.mobile.common;
using com.prirevia.mobile.jzlib;
using Mono.Security.Protocol.Ntlm;

namespace com.prirevia.mobile.standin
{
    /// <summary>A request: its arguments (query or form body), cookies and signed-in user</summary>
    class Request
    {
        public HttpListenerContext Context;
        public Dictionary<string, string> Args = new Dictionary<string, string>();
        public Dictionary<string, string> Cookies = new Dictionary<string, string>();
        public User User;
        public bool NewSession;

        public string arg(string name)
        {
            string v;
            return Args.TryGetValue(name, out v) ? v : null;
        }
    }

    class StandInServer
    {
        public const string SERVICE_PATH = "/prirevia/mobile";
        public const string DOCUMENTATION_PATH = "/" + ReportData.DOCUMENTATION + "/";
        public const string VERSION = "10.1.0";

        private ReportData data;
        private bool basic, ntlm;
        private Dictionary<string, Type2Message> challenges = new Dictionary<string, Type2Message>();
        private Dictionary<string, string> passports = new Dictionary<string, string>();
        private Dictionary<int, Render> renders = new Dictionary<int, Render>();
        private Dictionary<string, Report> conversations = new Dictionary<string, Report>();
        private Dictionary<int, StringBuilder> chunks = new Dictionary<int, StringBuilder>();
        private int nextId = 1;

        static void Main(string[] args)
        {
            if (args.Length < 2 || (args[1] == "--demo" && args.Length < 3))
            {
                Console.Error.WriteLine("usage: StandInServer.exe <port> <datafolder> [--basic | --ntlm] [--no-schedules]");
                Console.Error.WriteLine("       StandInServer.exe <datafolder> --demo <folder>");
                Environment.Exit(2);
            }
            StandInServer server = new StandInServer();
            if (args[1] == "--demo")
            {
                server.data = new ReportData(args[0]);
                server.writeDemo(args[2]);
                return;
            }
            server.data = new ReportData(args[1]);
            server.basic = args.Contains("--basic");
            server.ntlm = args.Contains("--ntlm");
            if (!args.Contains("--no-schedules"))
                server.runSchedules();
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + int.Parse(args[0]) + "/");
            listener.Start();
            Console.WriteLine("stand-in server at http://127.0.0.1:" + args[0] + SERVICE_PATH + " serving " + server.data.Folder
                + (server.basic ? " (Basic sign-in)" : server.ntlm ? " (NTLM sign-in)" : " (form sign-in)"));
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                ThreadPool.QueueUserWorkItem(delegate { server.serve(context); });
            }
        }

        private void serve(HttpListenerContext context)
        {
            try
            {
                Request q = new Request();
                q.Context = context;
                string raw = context.Request.RawUrl;
                string path = raw.Split('?')[0];
                if (raw.Contains("?"))
                    parseArgs(raw.Substring(raw.IndexOf('?') + 1), q.Args);
                if (context.Request.HttpMethod == "POST")
                    using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                        parseArgs(reader.ReadToEnd(), q.Args);
                foreach (string c in (context.Request.Headers["Cookie"] ?? "").Split(';'))
                    if (c.IndexOf('=') > 0)
                        q.Cookies[c.Substring(0, c.IndexOf('=')).Trim()] = c.Substring(c.IndexOf('=') + 1).Trim();
                Console.WriteLine(context.Request.HttpMethod + " " + path + " op=" + q.arg(CMUrlConstants.PARAM_OPERATION[0]));
                if (path == "/" || path == "/prirevia" || path == "/prirevia/")
                {
                    // the service lives one level down
                    context.Response.RedirectLocation = SERVICE_PATH + raw.Substring(path.Length);
                    send(q, 302, "text/plain", new byte[0]);
                    return;
                }
                string published = path.StartsWith("/prirevia/") ? path.Substring("/prirevia".Length) : path;
                if (published.StartsWith(DOCUMENTATION_PATH))
                {
                    // the published documentation, such as the mobile help, is read without sign-in;
                    // the client asks for it one level above the service or beside it
                    string file = Path.Combine(data.Folder, ReportData.DOCUMENTATION, published.Substring(DOCUMENTATION_PATH.Length));
                    if (path.Contains("..") || !File.Exists(file))
                        send(q, 404, "text/plain", Encoding.UTF8.GetBytes("not found"));
                    else
                        send(q, 200, "text/html; charset=utf-8", File.ReadAllBytes(file));
                    return;
                }
                if (path != SERVICE_PATH && path != SERVICE_PATH + "/admin/status")
                {
                    send(q, 404, "text/plain", Encoding.UTF8.GetBytes("not found"));
                    return;
                }
                lock (this)
                {
                    dispatch(q, path);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                try
                {
                    Request q = new Request();
                    q.Context = context;
                    failure(q, 1160, e.Message);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>k=v pairs joined by '&amp;', values URL-encoded</summary>
        private static void parseArgs(string s, Dictionary<string, string> args)
        {
            foreach (string pair in s.Split('&'))
                if (pair.IndexOf('=') > 0)
                    args[pair.Substring(0, pair.IndexOf('='))] = Uri.UnescapeDataString(pair.Substring(pair.IndexOf('=') + 1).Replace('+', ' '));
        }

        private void dispatch(Request q, string path)
        {
            string op = q.arg(CMUrlConstants.PARAM_OPERATION[0]);
            if (!authenticate(q, op == CMUrlConstants.SERVLET_ABOUT || path.EndsWith("/admin/status")))
                return;
            if (q.User != null && q.arg(CMUrlConstants.PARAM_DELETED_IDS[0]) != null)
            {
                CMIntSet deleted = CMIntSet.fromString(q.arg(CMUrlConstants.PARAM_DELETED_IDS[0]));
                Console.WriteLine("deleted by " + q.User.Name + ": " + deleted);
                for (int i = 0; i < deleted.Count; i++)
                    q.User.Inbox.Remove(deleted.get_Renamed(i));
            }
            if (path.EndsWith("/admin/status"))
            {
                Console.WriteLine("client log: " + q.arg("msg"));
                success(q, "");
                return;
            }
            switch (op)
            {
                case CMUrlConstants.SERVLET_ABOUT:
                    success(q, "<about><product>Prirevia Mobile stand-in server</product><vendor>Prirevia</vendor><version>" + VERSION + "</version></about>");
                    break;
                case CMUrlConstants.SERVLET_GET_SETTINGS:
                    success(q, string.Concat(settings(q.User).Select(s => "<setting name=\"" + ReportData.esc(s.Key) + "\">" + ReportData.esc(s.Value) + "</setting>")));
                    break;
                case CMUrlConstants.SERVLET_GET_KEY:
                    key(q);
                    break;
                case CMUrlConstants.SERVLET_BROWSE_PORTAL:
                    List<string[]> items = data.list(q.arg(CMUrlConstants.PARAM_REPORT_PATH[0]) ?? "");
                    if (items == null)
                        failure(q, 1101, q.arg(CMUrlConstants.PARAM_REPORT_PATH[0]));
                    else
                        success(q, portalItems(items));
                    break;
                case CMUrlConstants.SERVLET_BROWSE_ATOM_FEED:
                    atomFeed(q);
                    break;
                case CMUrlConstants.SERVLET_SEARCH:
                    string keyword = q.arg(CMUrlConstants.PARAM_QUERY[0]) ?? "";
                    List<Report> found = data.Reports.Where(r => r.Title.IndexOf(keyword, StringComparison.OrdinalIgnoreCase) >= 0).ToList();
                    success(q, "<count>" + found.Count + "</count>" + string.Concat(found.Select(r => "<report><label>" + ReportData.esc(r.Title)
                        + "</label><cmPath>" + ReportData.esc(r.CmPath) + "</cmPath><sourcePath>" + ReportData.esc(r.SourcePath) + "</sourcePath></report>")));
                    break;
                case CMUrlConstants.SERVLET_COMPILE_REPORT:
                    Report report = data.find(q.arg(CMUrlConstants.PARAM_RESOURCE[0]) ?? q.arg(CMUrlConstants.PARAM_REPORT_PATH[0]) ?? "");
                    if (report == null)
                    {
                        failure(q, 1101, q.arg(CMUrlConstants.PARAM_RESOURCE[0]) ?? q.arg(CMUrlConstants.PARAM_REPORT_PATH[0]));
                        return;
                    }
                    Render render = new Render();
                    render.Report = report;
                    render.CmPath = report.CmPath;
                    run(q, render, true);
                    break;
                case CMUrlConstants.SERVLET_DRILLTHROUGH:
                    drillThrough(q);
                    break;
                case CMUrlConstants.SERVLET_DRILL_UP_DOWN:
                    drillUpDown(q);
                    break;
                case CMUrlConstants.SERVLET_DOWNLOAD_DB:
                    downloadDB(q);
                    break;
                case CMUrlConstants.SERVLET_CHUNKREQUEST:
                    int id;
                    if (!int.TryParse(q.arg(CMUrlConstants.PARAM_RESOURCE[0]), out id) || !chunks.ContainsKey(id))
                        chunks[id = nextId++] = new StringBuilder();
                    chunks[id].Append(q.arg(CMUrlConstants.PARAM_CONTENT_BODY[0]));
                    success(q, "<chunkedRequest id=\"" + id + "\" length=\"" + chunks[id].Length + "\"/>");
                    break;
                case CMUrlConstants.SERVLET_BROWSE_TREE_PROMPT:
                    treePrompt(q);
                    break;
                case CMUrlConstants.SERVLET_CCS:
                    searchAndSelect(q);
                    break;
                case CMUrlConstants.SERVLET_DASHBOARD:
                    string method = q.arg(CMUrlConstants.PARAM_METHOD[0]) ?? "";
                    int renderID;
                    if (method == "clear" || method == "remove" || method == "delete")
                        q.User.Dashboard = -1;
                    else if (int.TryParse(q.arg(CMUrlConstants.PARAM_RENDERID[0]), out renderID) && q.User.Inbox.Contains(renderID))
                        q.User.Dashboard = renderID;
                    else
                    {
                        failure(q, 1165, q.arg(CMUrlConstants.PARAM_RENDERID[0]));
                        return;
                    }
                    q.NewSession = true;
                    success(q, "");
                    break;
                case CMUrlConstants.SERVLET_FAVOURITE:
                    favourite(q);
                    break;
                default:
                    failure(q, 1137, op);
                    break;
            }
        }

        /// <summary>
        /// Finds the signed-in user: by Basic credentials with --basic, by the NTLM exchange with
        /// --ntlm until there is a session, else by the CAM form's answer or the passport cookie.
        /// False when the answer (a login form, 401 or failure) is sent already.
        /// </summary>
        private bool authenticate(Request q, bool optional)
        {
            string passportUser;
            string passport;
            q.Cookies.TryGetValue("cam_passport", out passport);
            bool session = passport != null && passports.TryGetValue(passport, out passportUser) && data.Users.ContainsKey(passportUser);
            if (ntlm && !session)
                return ntlmSignIn(q);
            if (basic)
            {
                string header = q.Context.Request.Headers["Authorization"];
                string[] credentials = header != null && header.StartsWith("Basic ")
                    ? Encoding.UTF8.GetString(Convert.FromBase64String(header.Substring(6))).Split(new char[] { ':' }, 2) : null;
                User u = credentials == null ? null : check(credentials[0].Substring(credentials[0].IndexOf('\\') + 1), credentials[1]);
                if (u == null)
                {
                    q.Context.Response.AddHeader(CMUrlConstants.HEADER_AUTHENTICATE, "Basic realm=\"Prirevia stand-in\"");
                    send(q, 401, "text/plain", Encoding.UTF8.GetBytes("sign in"));
                    return false;
                }
                q.User = u;
                q.NewSession = !session || passports[passport] != u.Name;
                return true;
            }
            string name = q.arg("CAMUsername");
            if (name != null)
            {
                q.User = check(name, q.arg("CAMPassword") ?? "");
                if (q.User == null)
                {
                    failure(q, 1103, name);
                    return false;
                }
                q.NewSession = true;
                return true;
            }
            if (q.arg("h_CAM_action") == "logonAs")
            {
                send(q, 200, "text/html", Encoding.UTF8.GetBytes("<html><head><title>Log on to Prirevia</title></head><body><p>Please type your "
                    + "credentials for authentication.</p><form method=\"post\" action=\"" + SERVICE_PATH + "\"><table><tr><td>User ID:</td><td>"
                    + "<input type=\"text\" name=\"CAMUsername\" value=\"\"/></td></tr><tr><td>Password:</td><td><input type=\"password\" "
                    + "name=\"CAMPassword\" value=\"\"/></td></tr></table><input type=\"hidden\" name=\"h_CAM_action\" value=\"logonAs\"/>"
                    + "<input type=\"submit\" value=\"OK\"/></form></body></html>"));
                return false;
            }
            if (session)
            {
                q.User = data.Users[passports[passport]];
                return true;
            }
            if (optional)
                return true;
            failure(q, 1112, "");
            return false;
        }

        /// <summary>
        /// NTLM's three messages on one connection: the first gets a challenge, kept for the
        /// connection; the third signs in the user it names when its answer fits the user's
        /// password. Anything else is asked to sign in.
        /// </summary>
        private bool ntlmSignIn(Request q)
        {
            string header = q.Context.Request.Headers["Authorization"] ?? "";
            string connection = q.Context.Request.RemoteEndPoint.ToString();
            byte[] message = header.StartsWith("NTLM ") ? Convert.FromBase64String(header.Substring(5)) : new byte[0];
            Type2Message challenge;
            if (message.Length > 8 && message[8] == 1)
            {
                challenge = new Type2Message();
                challenges[connection] = challenge;
                q.Context.Response.AddHeader(CMUrlConstants.HEADER_AUTHENTICATE, "NTLM " + Convert.ToBase64String(challenge.GetBytes()));
                send(q, 401, "text/plain", Encoding.UTF8.GetBytes("sign in"));
                return false;
            }
            if (message.Length > 8 && message[8] == 3 && challenges.TryGetValue(connection, out challenge))
            {
                challenges.Remove(connection);
                Type3Message answer = new Type3Message(message);
                User u;
                byte[] lm, nt;
                if (data.Users.TryGetValue(answer.Username, out u))
                {
                    ChallengeResponse2.Compute(challenge, NtlmAuthLevel.LM_and_NTLM, u.Name, u.Password, answer.Domain, out lm, out nt);
                    if (nt.SequenceEqual(answer.NT))
                    {
                        q.User = u;
                        q.NewSession = true;
                        return true;
                    }
                }
                Console.WriteLine("NTLM sign-in refused: " + answer.Username);
            }
            q.Context.Response.AppendHeader(CMUrlConstants.HEADER_AUTHENTICATE, "Negotiate");
            q.Context.Response.AppendHeader(CMUrlConstants.HEADER_AUTHENTICATE, "NTLM");
            send(q, 401, "text/plain", Encoding.UTF8.GetBytes("sign in"));
            return false;
        }

        private User check(string name, string password)
        {
            User u;
            return data.Users.TryGetValue(name, out u) && u.Password == password ? u : null;
        }

        private Dictionary<string, string> settings(User u)
        {
            Dictionary<string, string> s = new Dictionary<string, string>();
            s["Server.Time"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
            s[CMServerSettings.LEASE_DURATION_HOURS] = "24";
            s[CMServerSettings.CREDENTIAL_CACHE_DURATION_HOURS] = "8";
            s[CMServerSettings.LOCATION_ENABLED] = "true";
            s[CMServerSettings.CACHE_WINMO_STORAGE_ENC] = "false";
            s[CMServerSettings.REPORTS_WINMOMAXMESSAGESIZEBYTES] = "512";
            foreach (KeyValuePair<string, string> e in u.Settings)
                s[e.Key] = e.Value;
            return s;
        }

        /// <summary>An AES key of the user's own when the user's settings ask to encrypt the cache</summary>
        private void key(Request q)
        {
            string platform = (q.arg(CMUrlConstants.PARAM_RESOURCE[0]) ?? "").Replace("/?platform=", "");
            string setting;
            bool encrypt = platform == CMSessionCookie_Fields.PLATFORM_WM && settings(q.User).TryGetValue(CMServerSettings.CACHE_WINMO_STORAGE_ENC, out setting) && setting == "true";
            byte[] key = encrypt ? SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes(data.Folder + ":" + q.User.Name)).Take(16).ToArray() : new byte[0];
            q.Context.Response.AddHeader(CMUrlConstants.HEADER_KEY_TYPE, encrypt ? CMUrlConstants.KEY_AES_128 : CMUrlConstants.KEY_NONE);
            send(q, 200, CMUrlConstants.CONTENT_TYPE_MOB_KEY, key);
        }

        private static string portalItems(List<string[]> items)
        {
            return string.Concat(items.Select(i => "<item><label>" + ReportData.esc(i[1]) + "</label><itemType>" + i[0] + "</itemType><cmPath>"
                + ReportData.esc(i[3]) + "</cmPath><sourcePath>" + ReportData.esc(i[2]) + "</sourcePath></item>"));
        }

        private void atomFeed(Request q)
        {
            string link = q.arg(CMUrlConstants.PARAM_ATOM_LINK[0]) ?? "";
            List<string[]> items = data.list(link);
            if (items == null)
            {
                failure(q, 1101, link);
                return;
            }
            StringBuilder sb = new StringBuilder("<atom:feed xmlns:atom=\"http://www.w3.org/2005/Atom\" xmlns:cm=\"http://developer.prirevia.com/schemas/cm\">");
            foreach (string[] i in items)
            {
                Report r = data.find(i[2]);
                sb.Append("<atom:entry><atom:id>" + ReportData.esc(r == null ? i[2] : r.StoreId) + "</atom:id><atom:title>" + ReportData.esc(i[1])
                    + "</atom:title><atom:updated>" + (r == null ? Directory.GetLastWriteTimeUtc(data.Folder + i[2]) : r.Updated).ToString("yyyy-MM-ddTHH:mm:ssZ")
                    + "</atom:updated><atom:content type=\"text/html\">" + ReportData.esc(r == null ? "" : r.Description) + "</atom:content><atom:link type=\"text/html\" href=\""
                    + ReportData.esc(i[2]) + "\"/><cm:searchPath>" + ReportData.esc(i[3]) + "</cm:searchPath><cm:storeID>" + ReportData.esc(r == null ? i[2] : r.StoreId)
                    + "</cm:storeID><cm:objectClass>" + i[0] + "</cm:objectClass></atom:entry>");
            }
            success(q, sb.Append("</atom:feed>").ToString());
        }

        /// <summary>The answers of the request: the form body, or the chunks it names (base64 of zlib)</summary>
        private Dictionary<string, Answer> answers(Request q)
        {
            string store = q.arg(CMUrlConstants.PARAM_TEMP_STOREID[0]);
            string body = q.arg(CMUrlConstants.PARAM_CONTENT_BODY[0]);
            if (store != null)
            {
                MemoryStream input = new MemoryStream(CMBase64.decode(chunks[int.Parse(store.Substring(store.LastIndexOf('/') + 1))].ToString()));
                ZInputStream z = new ZInputStream(input);
                MemoryStream output = new MemoryStream();
                byte[] buffer = new byte[4096];
                int n;
                while ((n = z.read(buffer, 0, buffer.Length)) > 0)
                    output.Write(buffer, 0, n);
                body = Encoding.UTF8.GetString(output.ToArray());
            }
            return body == null || body.Length == 0 ? null : ReportData.parseAnswers(body);
        }

        /// <summary>
        /// Runs the render's report: the prompts while answers are missing, the location when the
        /// report needs it, else the filtered rows as a new render in the user's inbox.
        /// </summary>
        private void run(Request q, Render render, bool prompt)
        {
            Report r = render.Report;
            if (prompt)
            {
                Dictionary<string, Answer> given = answers(q);
                List<PromptDef> open = r.Prompts.Where(p => !render.Fixed.ContainsKey(p.Column)).ToList();
                if (open.Count > 0 && (given == null || open.Any(p => (p.Required || p.Type == "signon") && (!given.ContainsKey(p.Column) || given[p.Column].Empty))))
                {
                    string conversation = "c" + nextId++;
                    conversations[conversation] = r;
                    success(q, "<rds:describePrompts xmlns:rds=\"http://developer.prirevia.com/schemas/rds/types/2\"><prompts label=\"" + ReportData.esc(CMUrlHelper.encodeUrl(r.Title))
                        + "\" storeid=\"" + r.StoreId + "\"><conversationID>" + conversation + "</conversationID><hasNextPage>false</hasNextPage>"
                        + string.Concat(open.Select(p => ReportData.promptXml(r, p, null, q.User.Name))) + "</prompts></rds:describePrompts>");
                    return;
                }
                render.Answers = given ?? render.Answers;
                foreach (PromptDef p in r.Prompts.Where(p => p.Type == "signon" && render.Answers.ContainsKey(p.Column)))
                {
                    Answer a = render.Answers[p.Column];
                    if (a.Signon != ReportData.signonPath(p, q.User.Name) && (a.User == null || check(a.User, a.Password ?? "") == null))
                    {
                        failure(q, 1103, p.Column);
                        return;
                    }
                }
            }
            List<string> notes = new List<string>();
            if (r.NeedsLocation)
            {
                string latitude = q.arg(CMUrlConstants.PARAM_LOCATION_LATITUDE[0]);
                if (latitude == null && q.arg(CMUrlConstants.PARAM_LOCATION_AVAILABLE[0]) != "false")
                {
                    send(q, 200, "text/xml", Encoding.UTF8.GetBytes("<response status=\"location-needed\"></response>"));
                    return;
                }
                notes.Add(latitude == null ? "Your location is not available." : "Your location: " + latitude + ", "
                    + q.arg(CMUrlConstants.PARAM_LOCATION_LONGITUDE[0]) + " (within " + q.arg(CMUrlConstants.PARAM_LOCATION_ACCURACY[0]) + " m)");
            }
            deliver(render, q.User, notes);
            success(q, "<render><renderID>" + render.Id + "</renderID><label>" + ReportData.esc(r.Title) + "</label><renderTime>"
                + render.Time.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture) + "</renderTime><size>" + render.Pages.Length + "</size><cmPath>"
                + ReportData.esc(render.CmPath) + "</cmPath><sourcePath>" + ReportData.esc(r.SourcePath) + "</sourcePath><sourceCode>0</sourceCode><description>"
                + ReportData.esc(r.Description) + "</description></render>");
        }

        /// <summary>
        /// Builds the render from the rows its answers, fixed values and level path leave, and puts
        /// it in the user's inbox.
        /// </summary>
        private void deliver(Render render, User user, List<string> notes, bool whole = false)
        {
            Report r = render.Report;
            List<string[]> rows = r.Rows.Where(row => r.Prompts.All(p => ReportData.accepts(r, p, render.Answers.ContainsKey(p.Column) ? render.Answers[p.Column] : null, row))
                && render.Fixed.All(f => row[r.col(f.Key)] == f.Value)
                && (render.LevelPath.Length == 0 || (r.path(row, r.Levels.Length) + "/").StartsWith(string.Join("/", render.LevelPath) + "/"))).ToList();
            foreach (KeyValuePair<string, Answer> a in render.Answers.Where(a => a.Value.Values.Count + a.Value.Ranges.Count > 0))
                notes.Add(a.Key + ": " + string.Join(", ", a.Value.Values.Concat(a.Value.Ranges.Select(x => (x[0] ?? "") + " to " + (x[1] ?? "")))));
            foreach (KeyValuePair<string, string> f in render.Fixed)
                notes.Add(f.Key + ": " + f.Value);
            if (render.LevelPath.Length > 0)
                notes.Add(string.Join(" > ", r.Levels.Take(render.LevelPath.Length)) + ": " + string.Join(" > ", render.LevelPath));
            render.Id = nextId++;
            render.Owner = user.Name;
            new RenderBuilder().build(render, rows, notes.ToArray(), r.DrillTargets.Select(t => data.find(t)).ToArray(), whole);
            renders[render.Id] = render;
            user.Inbox.Add(render.Id);
        }

        /// <summary>
        /// Runs each report scheduled for users ("deliver = alice, bob" in its file) once, with no
        /// answers, into their inboxes, as the schedule's run delivers it.
        /// </summary>
        private void runSchedules()
        {
            foreach (Report r in data.Reports)
                foreach (string name in r.Deliver.Where(n => data.Users.ContainsKey(n)))
                {
                    Render render = new Render();
                    render.Report = r;
                    render.CmPath = r.CmPath;
                    deliver(render, data.Users[name], new List<string>());
                }
        }

        /// <summary>
        /// Runs each report that needs no prompt answers once, with none, and writes the render
        /// into the folder as a demo database of the whole render named by its render ID.
        /// </summary>
        private void writeDemo(string folder)
        {
            Directory.CreateDirectory(folder);
            User demo = new User();
            demo.Name = "demo";
            foreach (Report r in data.Reports.Where(r => !r.Prompts.Any(p => p.Required || p.Type == "signon")))
            {
                Render render = new Render();
                render.Report = r;
                render.CmPath = r.CmPath;
                deliver(render, demo, new List<string>(), true);
                File.WriteAllBytes(Path.Combine(folder, render.Id + ".db"), render.Pages[0]);
                Console.WriteLine("demo database " + Path.Combine(folder, render.Id + ".db") + ": " + r.Title);
            }
        }

        /// <summary>The context (DrillHelper.getSelectedTargetXML) names the target and its parameters</summary>
        private void drillThrough(Request q)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(q.arg(CMUrlConstants.PARAM_CONTEXT_XML[0]) ?? "");
            Render render = new Render();
            render.Report = data.find(ReportData.child((XmlElement) doc.GetElementsByTagName("DrillTarget")[0], "cmPath") ?? "");
            if (render.Report == null)
            {
                failure(q, 1101, "drill through target");
                return;
            }
            render.CmPath = render.Report.CmPath;
            foreach (XmlElement p in ((XmlElement) doc.GetElementsByTagName("DrillContext")[0]).GetElementsByTagName("Parameter"))
            {
                render.DrillParams += ReportData.child(p, "name") + "=" + ReportData.child(p, "value") + ";";
                if (render.Report.col(ReportData.child(p, "name")) >= 0)
                    render.Fixed[render.Report.Columns[render.Report.col(ReportData.child(p, "name"))]] = ReportData.child(p, "value");
            }
            run(q, render, true);
        }

        /// <summary>The context is the cell's member, "[level 0 value][level 1 value]..."</summary>
        private void drillUpDown(Request q)
        {
            int sourceID;
            Render source;
            if (!int.TryParse(q.arg(CMUrlConstants.PARAM_RENDERID[0]), out sourceID) || !renders.TryGetValue(sourceID, out source) || source.Report.Levels.Length == 0)
            {
                failure(q, 1165, q.arg(CMUrlConstants.PARAM_RENDERID[0]));
                return;
            }
            string context = q.arg(CMUrlConstants.PARAM_CONTEXT_XML[0]) ?? "";
            string[] member = context.Trim('[', ']').Split(new string[] { "][" }, StringSplitOptions.None);
            string direction = q.arg(CMUrlConstants.PARAM_DRILL_DIRECTION[0]);
            int level = member.Length - 1 + (direction == "UP" ? -1 : 1);
            if (context.Length == 0 || level < 0 || level >= source.Report.Levels.Length)
            {
                failure(q, 1137, direction + " " + context);
                return;
            }
            Render render = new Render();
            render.Report = source.Report;
            render.CmPath = source.CmPath;
            render.Answers = source.Answers;
            render.Fixed = source.Fixed;
            render.Level = level;
            render.LevelPath = member.Take(level).ToArray();
            render.DrillParams = "DRILL" + direction + ";src=" + sourceID + ";ctx=" + context + ";wid=" + q.arg(CMUrlConstants.PARAM_WIDGETID[0])
                + ";pid=" + q.arg(CMUrlConstants.PARAM_PAGE_INDEX[0]);
            run(q, render, false);
        }

        /// <summary>A page database of a render, from the offset asked, zlib when asked</summary>
        private void downloadDB(Request q)
        {
            int id, page, offset = 0;
            Render render;
            if (!int.TryParse(q.arg(CMUrlConstants.PARAM_RENDERID[0]), out id) || !renders.TryGetValue(id, out render) || render.Owner != q.User.Name
                || !int.TryParse(q.arg(CMUrlConstants.PARAM_PAGE_INDEX[0]), out page) || page < 0 || page >= render.Pages.Length)
            {
                failure(q, 1165, q.arg(CMUrlConstants.PARAM_RENDERID[0]));
                return;
            }
            byte[] bytes = render.page(page, q.arg(CMUrlConstants.PARAM_COMPRESSED[0]) == CMUrlConstants.VALUE_BOOLEAN_TRUE);
            int.TryParse(q.arg(CMUrlConstants.PARAM_OFFSET[0]), out offset);
            // a page goes in pieces no longer than the largest message the device takes
            int length = Math.Max(0, Math.Min(int.Parse(settings(q.User)[CMServerSettings.REPORTS_WINMOMAXMESSAGESIZEBYTES]), bytes.Length - offset));
            q.Context.Response.AddHeader(CMUrlConstants.HEADER_DB_LENGTH, bytes.Length.ToString());
            q.Context.Response.AddHeader(CMUrlConstants.HEADER_OFFSET, offset.ToString());
            send(q, 200, CMUrlConstants.CONTENT_TYPE_MOB_DB, bytes.Skip(offset).Take(length).ToArray());
        }

        /// <summary>The children of a tree prompt's node: the next level's values under its path</summary>
        private void treePrompt(Request q)
        {
            Report r;
            if (!conversations.TryGetValue(q.arg(CMUrlConstants.PARAM_REPORT_PATH[0]) ?? "", out r))
            {
                failure(q, 1137, q.arg(CMUrlConstants.PARAM_REPORT_PATH[0]));
                return;
            }
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(q.arg(CMUrlConstants.PARAM_CONTENT_BODY[0]));
            string node = doc.GetElementsByTagName("*").OfType<XmlElement>().First(e => e.LocalName == "useValue").InnerText;
            int depth = node.Split('/').Length;
            IEnumerable<string> children = depth >= r.Levels.Length ? new string[0]
                : r.Rows.Where(row => r.path(row, depth) == node).Select(row => row[r.col(r.Levels[depth])]).Distinct();
            success(q, "<rds:treePromptNode xmlns:rds=\"http://developer.prirevia.com/schemas/rds/types/2\">" + ReportData.options(children, node + "/") + "</rds:treePromptNode>");
        }

        /// <summary>The values of a search-and-select prompt's column that match the search</summary>
        private void searchAndSelect(Request q)
        {
            string resource = q.arg(CMUrlConstants.PARAM_RESOURCE[0]) ?? "";
            Report r = data.find(resource.Substring(resource.LastIndexOf('/') + 1));
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(q.arg(CMUrlConstants.PARAM_CONTENT_BODY[0]) ?? "");
            XmlElement search = doc.GetElementsByTagName("searchPValue").OfType<XmlElement>().FirstOrDefault();
            PromptDef p = r == null || search == null ? null : r.Prompts.FirstOrDefault(x => x.Type == "search" && x.Column == ReportData.child(search, "parameterName"));
            if (p == null)
            {
                failure(q, 1137, resource);
                return;
            }
            StringComparison cmp = string.Equals(ReportData.child(search, "caseInsensitive"), "false", StringComparison.OrdinalIgnoreCase) ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
            bool anywhere = string.Equals(ReportData.child(search, "matchAnywhere"), "true", StringComparison.OrdinalIgnoreCase);
            string[] words = (ReportData.child(search, "value") ?? "").Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            Func<string, string, bool> matches = (v, w) => anywhere ? v.IndexOf(w, cmp) >= 0 : v.Split(' ').Any(part => part.StartsWith(w, cmp));
            List<string> found = r.values(p.Column).Where(v => string.Equals(ReportData.child(search, "matchAll"), "true", StringComparison.OrdinalIgnoreCase) ? words.All(w => matches(v, w)) : words.Any(w => matches(v, w))).ToList();
            success(q, "<rds:GetPromptDescriptionResponse xmlns:rds=\"http://developer.prirevia.com/schemas/rds/types/2\"><prompts label=\"" + ReportData.esc(CMUrlHelper.encodeUrl(r.Title))
                + "\" storeid=\"" + r.StoreId + "\"><conversationID>" + ReportData.esc(ReportData.child(doc.DocumentElement, "conversationID")) + "</conversationID>"
                + ReportData.promptXml(r, p, found, q.User.Name) + "</prompts></rds:GetPromptDescriptionResponse>");
        }

        /// <summary>The user's favourite reports: listed, added to or removed from</summary>
        private void favourite(Request q)
        {
            string method = q.arg(CMUrlConstants.PARAM_METHOD[0]) ?? "list";
            if (method != "list")
            {
                Report r = data.find(q.arg(CMUrlConstants.PARAM_RESOURCE[0]) ?? q.arg(CMUrlConstants.PARAM_REPORT_PATH[0]) ?? "");
                if (r == null)
                {
                    failure(q, 1101, q.arg(CMUrlConstants.PARAM_REPORT_PATH[0]));
                    return;
                }
                q.User.Favourites.Remove(r.SourcePath);
                if (method != "remove" && method != "delete")
                    q.User.Favourites.Add(r.SourcePath);
            }
            success(q, portalItems(q.User.Favourites.Select(f => data.find(f)).Select(r => new string[] { "report", r.Title, r.SourcePath, r.CmPath }).ToList()));
        }

        /// <summary>
        /// A success response; for a signed-in user whose sync method is S2, with the inbox list.
        /// A new session gets its passport and session cookies.
        /// </summary>
        private void success(Request q, string content)
        {
            StringBuilder sb = new StringBuilder("<response status=\"success\">").Append(content);
            if (q.User != null)
            {
                string session;
                string sync = q.Cookies.TryGetValue(CMSessionCookie_Fields.COOKIE_NAME, out session) && !q.NewSession
                    ? new CMPropertiesCookie(session).getProperty(CMSessionCookie_Fields.EFFECTIVE_SYNC_METHOD) : null;
                if (sync == null || sync.Contains(CMSessionCookie_Fields.SYNC_METHOD_S2))
                    sb.Append("<s2 user=\"" + ReportData.esc(q.User.Name) + "\"><inbox>" + string.Join(",", q.User.Inbox) + "</inbox></s2>");
            }
            send(q, 200, "text/xml", Encoding.UTF8.GetBytes(sb.Append("</response>").ToString()));
        }

        private void failure(Request q, int code, string param)
        {
            send(q, 200, "text/xml", Encoding.UTF8.GetBytes("<response status=\"failure\"><error><code>" + code + "</code><param>" + ReportData.esc(param)
                + "</param><message>error " + code + "</message><details>" + ReportData.esc(param) + "</details></error></response>"));
        }

        private void send(Request q, int status, string contentType, byte[] body)
        {
            HttpListenerResponse response = q.Context.Response;
            if (q.NewSession && q.User != null)
            {
                string passport = "101:" + Guid.NewGuid().ToString("N");
                passports[passport] = q.User.Name;
                CMPropertiesCookie session = new CMPropertiesCookie();
                session.setProperty(CMSessionCookie_Fields.USER_NAME, q.User.Name);
                // the client names its cached pages renderID.userID.page and reads the user id back as a number
                session.setProperty(CMSessionCookie_Fields.USER_ID, (data.Users.Keys.ToList().IndexOf(q.User.Name) + 1).ToString());
                session.setProperty(CMSessionCookie_Fields.DISPLAY_NAME, q.User.Display);
                session.setProperty(CMSessionCookie_Fields.AVAILABLE_SERVICE_MONIKERS, CMSessionCookie_Fields.SYNC_METHOD_S2 + "," + CMSessionCookie_Fields.LOCATION);
                session.setProperty(CMSessionCookie_Fields.EFFECTIVE_SYNC_METHOD, CMSessionCookie_Fields.SYNC_METHOD_S2);
                if (q.User.Dashboard >= 0)
                    session.setProperty(CMSessionCookie_Fields.DASHBOARD_ID, q.User.Dashboard.ToString());
                response.AppendHeader("Set-Cookie", "cam_passport=" + passport);
                response.AppendHeader("Set-Cookie", CMSessionCookie_Fields.COOKIE_NAME + "=" + session);
            }
            response.StatusCode = status;
            response.ContentType = contentType;
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
            response.OutputStream.Close();
        }
    }
}

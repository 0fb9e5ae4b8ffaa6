// Part of the stand-in reporting server (see StandInServer.cs): the data folder it serves. The
// folder's sub-folders are portal folders, each *.txt in them a report, and users.txt its users.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

namespace com.prirevia.mobile.standin
{
    /// <summary>A line of users.txt: "name:password:display name[:setting=value;...]"</summary>
    class User
    {
        public string Name, Password, Display;
        public Dictionary<string, string> Settings = new Dictionary<string, string>();
        public List<string> Favourites = new List<string>();
        public List<int> Inbox = new List<int>();
        public int Dashboard = -1;
    }

    /// <summary>A prompt of a report: the column it filters and its type</summary>
    class PromptDef
    {
        public string Column, Type;
        public bool Required, Range, Multi;
    }

    /// <summary>An answer to a prompt, as Conversation.asPromptAnswers sends it</summary>
    class Answer
    {
        public List<string> Values = new List<string>();
        public List<string[]> Ranges = new List<string[]>();
        public string Signon, User, Password;

        public bool Empty { get { return Values.Count == 0 && Ranges.Count == 0 && Signon == null && User == null; } }
    }

    /// <summary>
    /// A report file: settings ("key = value") up to the first blank line, then a line of column
    /// names and the rows, comma separated.
    /// </summary>
    class Report
    {
        public string Title, Description = "", SourcePath, CmPath, StoreId;
        public List<PromptDef> Prompts = new List<PromptDef>();
        public string DrillColumn, ChartColumn;
        /// <summary>The drill-through targets, one "drill" line each, all on the drill column</summary>
        public List<string> DrillTargets = new List<string>();
        public string[] Levels = new string[0];
        /// <summary>The users whose inboxes a schedule delivers the report to</summary>
        public string[] Deliver = new string[0];
        public bool NeedsLocation;
        public string[] Columns;
        public List<string[]> Rows = new List<string[]>();
        public DateTime Updated;

        public static Report load(string file, string sourcePath)
        {
            Report r = new Report();
            r.SourcePath = sourcePath;
            r.Title = Path.GetFileNameWithoutExtension(file);
            r.Updated = File.GetLastWriteTimeUtc(file);
            string[] parts = sourcePath.Substring(1).Split('/');
            StringBuilder cm = new StringBuilder("/content");
            for (int i = 0; i < parts.Length; i++)
                cm.Append(i < parts.Length - 1 ? "/folder[@name='" : "/report[@name='").Append(parts[i]).Append("']");
            r.CmPath = cm.ToString();
            byte[] hash = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(sourcePath));
            r.StoreId = "i" + BitConverter.ToString(hash, 0, 4).Replace("-", "").ToLowerInvariant();
            bool settings = true;
            foreach (string raw in File.ReadAllLines(file))
            {
                string line = raw.Trim();
                if (line.StartsWith("#"))
                    continue;
                if (settings)
                {
                    if (line.Length == 0)
                    {
                        settings = false;
                        continue;
                    }
                    int eq = line.IndexOf('=');
                    string key = line.Substring(0, eq).Trim(), value = line.Substring(eq + 1).Trim();
                    string[] words = value.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    switch (key)
                    {
                        case "title": r.Title = value; break;
                        case "description": r.Description = value; break;
                        case "chart": r.ChartColumn = value; break;
                        case "location": r.NeedsLocation = value == "yes"; break;
                        case "levels": r.Levels = value.Split('>').Select(s => s.Trim()).ToArray(); break;
                        case "deliver": r.Deliver = value.Split(',').Select(s => s.Trim()).ToArray(); break;
                        case "drill":
                            int comma = value.LastIndexOf(',');
                            r.DrillTargets.Add("/" + value.Substring(0, comma).Trim());
                            r.DrillColumn = value.Substring(comma + 1).Trim();
                            break;
                        case "prompt":
                            PromptDef p = new PromptDef();
                            p.Column = words[0];
                            p.Type = words[1];
                            p.Required = words.Contains("required");
                            p.Range = words.Contains("range");
                            p.Multi = words.Contains("multi");
                            r.Prompts.Add(p);
                            break;
                    }
                }
                else if (line.Length > 0)
                {
                    string[] cells = line.Split(',').Select(s => s.Trim()).ToArray();
                    if (r.Columns == null)
                        r.Columns = cells;
                    else
                        r.Rows.Add(cells);
                }
            }
            return r;
        }

        public int col(string name)
        {
            return Array.FindIndex(Columns, c => c.Equals(name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>The distinct values of a column, in the order of the rows</summary>
        public List<string> values(string column)
        {
            int c = col(column);
            return Rows.Select(row => row[c]).Distinct().ToList();
        }

        /// <summary>The row's values of the first depth levels, joined by '/'</summary>
        public string path(string[] row, int depth)
        {
            return string.Join("/", Levels.Take(depth).Select(l => row[col(l)]));
        }

        /// <summary>A column is numeric when each of its values is a number</summary>
        public bool numeric(int c)
        {
            double d;
            return Rows.All(row => double.TryParse(row[c], NumberStyles.Float, CultureInfo.InvariantCulture, out d));
        }
    }

    class ReportData
    {
        /// <summary>The folder of the data folder the server publishes as its documentation, not a portal folder</summary>
        public const string DOCUMENTATION = "documentation";

        public string Folder;
        public Dictionary<string, User> Users = new Dictionary<string, User>();
        public List<Report> Reports = new List<Report>();

        public ReportData(string folder)
        {
            Folder = Path.GetFullPath(folder);
            foreach (string line in File.ReadAllLines(Path.Combine(Folder, "users.txt")))
            {
                if (line.Trim().Length == 0 || line.StartsWith("#"))
                    continue;
                string[] f = line.Split(new char[] { ':' }, 4);
                User u = new User();
                u.Name = f[0];
                u.Password = f[1];
                u.Display = f[2];
                if (f.Length > 3)
                    foreach (string s in f[3].Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                        u.Settings[s.Substring(0, s.IndexOf('=')).Trim()] = s.Substring(s.IndexOf('=') + 1).Trim();
                Users[u.Name] = u;
            }
            foreach (string file in Directory.GetFiles(Folder, "*.txt", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
            {
                string relative = file.Substring(Folder.Length).Replace('\\', '/');
                if (relative.IndexOf('/', 1) > 0)
                    Reports.Add(Report.load(file, relative.Substring(0, relative.Length - 4)));
            }
        }

        /// <summary>A report by its source path, search path or store id</summary>
        public Report find(string identifier)
        {
            return Reports.FirstOrDefault(r => r.SourcePath == identifier || r.CmPath == identifier || r.StoreId == identifier);
        }

        /// <summary>The folders and reports right under a folder ("" or "/" is the root), or null</summary>
        public List<string[]> list(string path)
        {
            path = "/" + path.Trim('/');
            if (path.Contains("..") || (path != "/" && !Directory.Exists(Folder + path)))
                return null;
            List<string[]> items = new List<string[]>();
            foreach (string dir in Directory.GetDirectories(Folder + path).OrderBy(d => d, StringComparer.Ordinal))
            {
                if (path == "/" && Path.GetFileName(dir) == DOCUMENTATION)
                    continue;
                string source = (path == "/" ? "" : path) + "/" + Path.GetFileName(dir);
                items.Add(new string[] { "folder", Path.GetFileName(dir), source, "/content" + string.Concat(source.Substring(1).Split('/').Select(s => "/folder[@name='" + s + "']")) });
            }
            foreach (Report r in Reports)
                if (r.SourcePath.Substring(0, r.SourcePath.LastIndexOf('/')) == (path == "/" ? "" : path))
                    items.Add(new string[] { "report", r.Title, r.SourcePath, r.CmPath });
            return items;
        }

        public static string esc(string s)
        {
            return SecurityElement.Escape(s ?? "");
        }

        /// <summary>The prompt element of one prompt (PromptsContentHandler reads it)</summary>
        public static string promptXml(Report r, PromptDef p, IEnumerable<string> searchOptions, string user)
        {
            string common = "<name>" + esc(p.Column) + "</name><columnName>" + esc(p.Column) + "</columnName><required>" + (p.Required ? "true" : "false")
                + "</required><multiSelect>" + (p.Multi ? "true" : "false") + "</multiSelect><range>" + (p.Range ? "true" : "false") + "</range>";
            switch (p.Type)
            {
                case "text":
                case "number":
                    return "<PTextBox>" + common + "<numericOnly>" + (p.Type == "number" ? "true" : "false") + "</numericOnly></PTextBox>";
                case "list":
                    return "<PListBox>" + common + options(r.values(p.Column), null) + "</PListBox>";
                case "date":
                case "datetime":
                case "time":
                case "interval":
                    StringBuilder sb = new StringBuilder("<PDateTimeBox>" + common + "<valueType>" + p.Type.ToUpperInvariant() + "</valueType><displaySeconds>true</displaySeconds><displayMilliSeconds>"
                        + (p.Type == "interval" ? "true" : "false") + "</displayMilliSeconds>");
                    if (p.Type == "date" || p.Type == "datetime")
                    {
                        List<DateTime> dates = r.values(p.Column).Select(v => DateTime.Parse(v, CultureInfo.InvariantCulture)).ToList();
                        sb.Append("<firstDate>" + dates.Min().ToString("yyyy-MM-dd") + "</firstDate><lastDate>" + dates.Max().ToString("yyyy-MM-dd") + "</lastDate>");
                    }
                    return sb.Append("</PDateTimeBox>").ToString();
                case "tree":
                    return "<PTreePrompt>" + common + "<canExpand>true</canExpand>" + options(r.values(r.Levels[0]), null) + "</PTreePrompt>";
                case "search":
                    return "<PSearchAndSelect><id>ss_" + esc(p.Column) + "</id>" + common + "<parameter>" + esc(p.Column)
                        + "</parameter><caseInsensitive>true</caseInsensitive><matchAll>false</matchAll><matchAnywhere>true</matchAnywhere>"
                        + options(searchOptions ?? new string[0], null) + "</PSearchAndSelect>";
                case "signon":
                    return "<PDataSource><name>" + esc(p.Column) + "</name><connection><name>" + esc(p.Column) + "</name><searchPath>" + esc(connectionPath(p))
                        + "</searchPath><selected>true</selected></connection><signon><name>" + esc(user) + "</name><searchPath>" + esc(signonPath(p, user))
                        + "</searchPath><selected>false</selected></signon></PDataSource>";
            }
            throw new ArgumentException("unknown prompt type " + p.Type);
        }

        public static string connectionPath(PromptDef p)
        {
            return "/dataSource[@name='" + p.Column + "']/connection";
        }

        public static string signonPath(PromptDef p, string user)
        {
            return connectionPath(p) + "/signon[@name='" + user + "']";
        }

        /// <summary>Options whose use values are the prefix plus the value, displayed as the value</summary>
        public static string options(IEnumerable<string> values, string prefix)
        {
            return string.Concat(values.Select(v => "<options><useValue>" + esc(prefix + v) + "</useValue><displayValue>" + esc(v) + "</displayValue></options>"));
        }

        /// <summary>The promptValues of a promptAnswers document, by prompt name</summary>
        public static Dictionary<string, Answer> parseAnswers(string xml)
        {
            Dictionary<string, Answer> answers = new Dictionary<string, Answer>();
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            foreach (XmlElement pv in doc.GetElementsByTagName("*").OfType<XmlElement>().Where(e => e.LocalName == "promptValues"))
            {
                Answer a = new Answer();
                foreach (XmlElement e in pv.GetElementsByTagName("*"))
                {
                    switch (e.LocalName)
                    {
                        case "SimplePValue": a.Values.Add(child(e, "useValue")); break;
                        case "RangePValue": a.Ranges.Add(new string[] { child(element(e, "start"), "useValue"), child(element(e, "end"), "useValue") }); break;
                        case "signon": a.Signon = child(e, "searchPath"); break;
                        case "username": a.User = e.InnerText; break;
                        case "password": a.Password = e.InnerText; break;
                    }
                }
                a.Values.RemoveAll(v => v == null || v.Length == 0);
                answers[child(pv, "name")] = a;
            }
            return answers;
        }

        /// <summary>The first child element of the given name, or null</summary>
        public static XmlElement element(XmlElement e, string name)
        {
            return e == null ? null : e.ChildNodes.OfType<XmlElement>().FirstOrDefault(x => x.LocalName == name);
        }

        /// <summary>The text of the first child element of the given name, or null</summary>
        public static string child(XmlElement e, string name)
        {
            XmlElement c = element(e, name);
            return c == null ? null : c.InnerText;
        }

        /// <summary>Whether a row passes a prompt's answer</summary>
        public static bool accepts(Report r, PromptDef p, Answer a, string[] row)
        {
            if (a == null || p.Type == "signon" || (a.Values.Count == 0 && a.Ranges.Count == 0))
                return true;
            string cell = p.Type == "tree" ? r.path(row, r.Levels.Length) : row[r.col(p.Column)];
            foreach (string v in a.Values)
            {
                switch (p.Type)
                {
                    case "text": if (cell.IndexOf(v, StringComparison.OrdinalIgnoreCase) >= 0) return true; break;
                    case "list":
                    case "search": if (cell.Equals(v, StringComparison.OrdinalIgnoreCase)) return true; break;
                    case "tree": if (cell == v || cell.StartsWith(v + "/")) return true; break;
                    case "interval": if (key(p.Type, cell).CompareTo(key(p.Type, v)) <= 0) return true; break;
                    default: if (key(p.Type, cell).CompareTo(key(p.Type, v)) == 0) return true; break;
                }
            }
            foreach (string[] range in a.Ranges)
            {
                if ((string.IsNullOrEmpty(range[0]) || key(p.Type, range[0]).CompareTo(key(p.Type, cell)) <= 0)
                    && (string.IsNullOrEmpty(range[1]) || key(p.Type, cell).CompareTo(key(p.Type, range[1])) <= 0))
                    return true;
            }
            return false;
        }

        /// <summary>A value as the prompt type compares it</summary>
        public static IComparable key(string type, string s)
        {
            switch (type)
            {
                case "number": return double.Parse(s, CultureInfo.InvariantCulture);
                case "date": return DateTime.Parse(s, CultureInfo.InvariantCulture).Date;
                case "datetime": return DateTime.Parse(s, CultureInfo.InvariantCulture);
                case "time": return TimeSpan.Parse(s, CultureInfo.InvariantCulture);
                case "interval":
                    Match m = Regex.Match(s, @"^P(\d+)DT(\d+)H(\d+)M([\d.]+)S$");
                    if (!m.Success)
                        return TimeSpan.Parse(s, CultureInfo.InvariantCulture);
                    return new TimeSpan(int.Parse(m.Groups[1].Value), int.Parse(m.Groups[2].Value), int.Parse(m.Groups[3].Value), 0)
                        + TimeSpan.FromSeconds(double.Parse(m.Groups[4].Value, CultureInfo.InvariantCulture));
                default: return s.ToLowerInvariant();
            }
        }
    }
}

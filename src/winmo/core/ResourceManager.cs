using System;
using System.Collections;
using System.Globalization;
using System.IO;
using com.prirevia.mobile.common;
using com.prirevia.mobile.core;
using com.prirevia.mobile.vm;

namespace com.prirevia.mobile.winmo.core
{
    /// <summary>
    /// Strings come from the string table application_prop, a properties file, of the locale's
    /// resources. A locale without a table of its own gets the English one, and a key its table
    /// lacks is looked up in English. Placeholders {0}, {1}, ... take the format arguments.
    /// </summary>
    public class ResourceManager : IResourceManager
    {
        private static readonly Type CLASS = typeof(ResourceManager);

        private Hashtable english;
        private Hashtable strings;
        private ResourceMapper mapper = new ResourceMapper(null);

        public ResourceManager()
        {
            english = loadTable(CultureInfo.InvariantCulture);
            strings = english;
        }

        /// <summary>
        /// A culture name such as "fr" or "zh-cn"; null or empty follows the system's language.
        /// </summary>
        public string Locale
        {
            set
            {
                CultureInfo culture = CultureInfo.CurrentUICulture;
                try
                {
                    if (value != null && value.Length > 0)
                        culture = new CultureInfo(value);
                }
                catch (ArgumentException)
                {
                    VM.log(CLASS, VM.SEVERITY_WARNING, "unknown locale '" + value + "'");
                    culture = CultureInfo.InvariantCulture;
                }
                strings = loadTable(culture);
            }
        }

        public string[][] Mappings
        {
            set
            {
                mapper = new ResourceMapper(value);
            }
        }

        private static Hashtable loadTable(CultureInfo culture)
        {
            ServerProperties table = new ServerProperties();
            table.load(new MemoryStream((byte[]) Properties.Resources.ResourceManager.GetObject("application_prop", culture)));
            return table.getHashtable();
        }

        /// <summary>
        /// A key found nowhere comes back as itself.
        /// </summary>
        public string loadString(string key)
        {
            key = mapper.mapKey(key);
            string s = (string) strings[key];
            if (s == null)
                s = (string) english[key];
            if (s == null)
            {
                VM.log(CLASS, VM.SEVERITY_WARNING, "no string for '" + key + "'");
                s = key;
            }
            return s;
        }

        public string formatString(string key, string arg)
        {
            return formatString(key, new string[] { arg });
        }

        public string formatString(string key, string[] args)
        {
            string s = loadString(key);
            for (int i = 0; i < args.Length; i++)
                s = s.Replace("{" + i + "}", args[i]);
            return s;
        }
    }
}

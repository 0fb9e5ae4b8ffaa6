/*
 * Reads and writes line-based text and "key=value" settings on streams, and holds small helpers: a
 * growable int buffer, history log codes, a cookie-style property bag and a fixed-size int stack.
 * loadTextResource is the base for toHashtable and getProperty, which split each line at '='.
 * loadOptionFromStream feeds the parsed table into VMOptions and saves it. The cookie class keeps
 * its properties in a hashtable and caches their serialized text until a change clears it.
 */
namespace com.prirevia.mobile.common
{
	using VM = com.prirevia.mobile.vm.VM;
	
	public class StreamHelper
	{
		/// <summary>
		/// Reads the whole stream into memory before decoding it as UTF-8, then splits on '\n' and
		/// '\r'. Runs of separators produce no entries, so "a\r\n\r\nb" yields ["a", "b"], and a
		/// last line with no newline is still added.
		/// </summary>
		public static System.Collections.ArrayList loadTextResource(System.IO.Stream in_Renamed)
		{
			System.Collections.ArrayList v = System.Collections.ArrayList.Synchronized(new System.Collections.ArrayList(10));
			System.IO.MemoryStream data = new System.IO.MemoryStream();
			
			byte[] bytebuffer = new byte[1024];
			int bytesRead = - 1;
			while ((bytesRead = in_Renamed.Read(bytebuffer, 0, bytebuffer.Length)) > 0)
			{
				data.Write(bytebuffer, 0, bytesRead);
			}
			string str = (System.Text.Encoding.UTF8.GetString(data.ToArray(), 0, (int) data.Length));
			
			int start = - 1;
			for (int i = 0; i < str.Length; i++)
			{
				if (str[i] == '\n' || str[i] == '\r')
				{
					if (start != - 1)
					{
						v.Add(str.Substring(start, (i) - (start)));
						start = - 1;
					}
				}
				else if (start == - 1)
					start = i;
			}
			if (start != - 1)
				v.Add(str.Substring(start, (str.Length) - (start)));
			
			return v;
		}

		public static void  saveAsProperties(System.Collections.Hashtable h, System.IO.StreamWriter out_Renamed, string separator)
		{
			// A CMLinkedHashtable is walked through its own keys(); any other table is walked in
			// its own enumeration order.
			System.Collections.IEnumerator eKeys = ((h is CMLinkedHashtable)?((CMLinkedHashtable) h).keys():h.Keys.GetEnumerator());
			while (eKeys.MoveNext())
			{
				string key = (string) eKeys.Current;
				// Entries whose value is null are not written. Keys and values must be strings, or
				// the casts throw InvalidCastException.
				if (key != null)
				{
					string val = ((string) h[key]);
					if (val != null)
					{
						out_Renamed.WriteLine(key + separator + val);
					}
				}
			}
		}

		/// <summary>
		/// Keys are matched case-sensitively here, unlike in getProperty. A missing zoom key passes
		/// null to int.Parse, which throws ArgumentNullException before save is called; missing
		/// text keys just set null.
		/// </summary>
		public static void  loadOptionFromStream(System.IO.Stream is_Renamed, com.prirevia.mobile.vm.VMOptions option)
		{
			System.Collections.Hashtable properties = toHashtable(is_Renamed);
			option.setServerUrl((string) properties["ServerUrl"], false);
			option.PageInitialZoom = int.Parse((string) properties["PageInitialZoom"]);
			option.TextInitialZoom = int.Parse((string) properties["TextInitialZoom"]);
			option.ImageInitialZoom = int.Parse((string) properties["ImageInitialZoom"]);
			option.EmailMessage = (string) properties["EmailMessage"];
			option.EmailSubject = (string) properties["EmailSubject"];
			option.ForceLocale = (string) properties["ForceLocale"];
			option.save();
		}

		/// <summary>
		/// Keeps only lines that split into exactly two parts at '=' and drops the rest. An
		/// IOException returns an empty table, since reading finishes before any line is parsed.
		/// </summary>
		private static System.Collections.Hashtable toHashtable(System.IO.Stream in_Renamed)
		{
			System.Collections.Hashtable h = System.Collections.Hashtable.Synchronized(new System.Collections.Hashtable());
			try
			{
				System.Collections.ArrayList list = loadTextResource(in_Renamed);
				for (int i = 0; i < list.Count; i++)
				{
					string s = (string) list[i];
					string[] sarray = CMStringHelper.split(s, '=', true);
					if (sarray != null && sarray.Length == 2)
					{
						SupportClass.PutElement(h, sarray[0], sarray[1]);
					}
				}
			}
			catch (System.IO.IOException)
			{
			}
			return h;
		}
		
		/// <summary>
		/// Reads the whole stream, so it can answer only one key per stream. The key is compared
		/// case-insensitively through ToUpper, and the first matching line wins. Returns null when
		/// nothing matches or reading fails.
		/// </summary>
		public static string getProperty(System.IO.Stream in_Renamed, string key)
		{
			try
			{
				System.Collections.ArrayList list = loadTextResource(in_Renamed);
				for (int i = 0; i < list.Count; i++)
				{
					string s = (string) list[i];
					string[] sarray = CMStringHelper.split(s, '=', true);
					if (sarray != null && sarray.Length == 2 && sarray[0].ToUpper().Equals(key.ToUpper()))
					{
						return sarray[1];
					}
				}
				return null;
			}
			catch (System.IO.IOException)
			{
				return null;
			}
		}
		
		public StreamHelper()
		{
		}
	}
	
	/// <summary>
	/// Int list whose backing array is allocated on the first add and grows in steps of the given
	/// capacity, 200 by default.
	/// </summary>
	public sealed class IntVector
	{
		public IntVector():this(CAPACITY)
		{
		}
		
		public IntVector(int capacity)
		{
			this.capacity = capacity;
		}
		
		public void  add(int i)
		{
			if (data == null)
			{
				data = new int[capacity];
			}
			else
			{
				if (length_Renamed_Field == data.Length)
				{
					// Growth is linear: with capacity 200 the array sizes go 200, 400, 600 as the
					// 201st and 401st values arrive.
					int[] newData = new int[length_Renamed_Field + capacity];
					System.Array.Copy(data, 0, newData, 0, length_Renamed_Field);
					data = newData;
				}
			}
			data[length_Renamed_Field++] = i;
			return ;
		}
		
		/// <summary>
		/// Indexes the backing array directly; before the first add, data is null and this throws
		/// NullReferenceException.
		/// </summary>
		public int get_Renamed(int i)
		{
			return data[i];
		}
		
		public void  set_Renamed(int i, int value_Renamed)
		{
			data[i] = value_Renamed;
		}
		
		/// <summary>
		/// Returns an exact-length copy and resets to empty, dropping the backing array; the next
		/// add allocates a fresh one.
		/// </summary>
		public int[] toArrayAndFlush()
		{
			int[] newData = new int[length_Renamed_Field];
			if (data != null)
			{
				System.Array.Copy(data, 0, newData, 0, length_Renamed_Field);
			}
			data = null;
			length_Renamed_Field = 0;
			return newData;
		}
		
		public int length()
		{
			return length_Renamed_Field;
		}
		
		private const int CAPACITY = 200;
		
		private int length_Renamed_Field;
		
		private int[] data;
		private int capacity;
	}
	/// <summary>
	/// Integer codes for kinds of history log entries, numbered 1 to 7.
	/// </summary>
	public struct IHistoryLogger_Fields
	{
		public static readonly int LOG_ON = 1;
		public static readonly int RUN_REPORT_START = 2;
		public static readonly int RUN_REPORT_FINISH = 3;
		public static readonly int DOWNLOAD_REPORT = 4;
		public static readonly int SCHEDULED_REPORT_START = 5;
		public static readonly int SCHEDULED_REPORT_FINISH = 6;
		public static readonly int VIEW_REPORT = 7;
	}
	
	/// <summary>
	/// Property bag serialized as a quoted, '|'-separated list of name=value pairs and parsed back
	/// from that form; values pass through CMUrlHelper with '*' in both directions.
	/// </summary>
	public class CMPropertiesCookie
	{
		public virtual bool Dirty
		{
			get
			{
				return dirty;
			}
			
		}
		private System.Collections.Hashtable properties;
		
		/// <summary> Returns true if any properties have been set after the cookie
		/// has been created.
		/// </summary>
		private bool dirty = false;
		
		private string cookie; // cache the output as cookie;
		
		/// <summary> Creates an empty Cookie object.</summary>
		public CMPropertiesCookie()
		{
			properties = System.Collections.Hashtable.Synchronized(new System.Collections.Hashtable());
			cookie = "";
		}
		
		/// <summary>
		/// Strips one pair of surrounding quotes, then splits on '|'. Empty segments, segments
		/// without '=' and empty names are skipped, and a value whose decoding throws
		/// ArgumentOutOfRangeException is dropped.
		/// </summary>
		public CMPropertiesCookie(string cookie)
		{
			properties = System.Collections.Hashtable.Synchronized(new System.Collections.Hashtable());
			if (cookie == null || cookie.Length == 0)
			{
				this.cookie = "";
				return ;
			}
			if (cookie.StartsWith("\"") && cookie.EndsWith("\""))
			{
				cookie = cookie.Substring(1);
				cookie = cookie.Substring(0, (cookie.Length - 1) - (0));
			}
			// The unquoted input is kept as the cached text, so ToString returns it without quotes
			// until setProperty clears it.
			this.cookie = cookie;
			int index = 0;
			while (index < cookie.Length)
			{
				int endIndex = cookie.IndexOf('|', index);
				if (endIndex == -1)
				{
					endIndex = cookie.Length;
				}
				if (index < endIndex)
				{
					string property = cookie.Substring(index, (endIndex) - (index));
					int propertyEndIndex = property.IndexOf('=');
					if (propertyEndIndex != - 1)
					{
						string propertyName = property.Substring(0, (propertyEndIndex) - (0));
						if (propertyName != null && propertyName.Length > 0)
						{
							try
							{
								string value_Renamed = CMUrlHelper.decodeUrl(property.Substring(propertyEndIndex + 1), '*');
								SupportClass.PutElement(properties, propertyName, value_Renamed);
							}
							catch (System.ArgumentOutOfRangeException)
							{
							}
						}
					}
				}
				index = endIndex + 1;
			}
		}
		
		/// <summary>
		/// Uses the caller's table itself, so later changes to it show up here; the text is built
		/// on the first ToString.
		/// </summary>
		public CMPropertiesCookie(System.Collections.Hashtable properties)
		{
			this.properties = properties;
			cookie = null;
		}
		
		public virtual string getProperty(string property)
		{
			return (string) properties[property];
		}
		
		/// <summary>
		/// Only a value that compareStrings finds different clears the cached text and marks the
		/// cookie dirty.
		/// </summary>
		public virtual void  setProperty(string property, string value_Renamed)
		{
			if (CMStringHelper.compareStrings(value_Renamed, (string) properties[property]) != 0)
			{
				SupportClass.PutElement(properties, property, value_Renamed);
				cookie = null;
				dirty = true;
			}
		}
		
		public override string ToString()
		{
			// Rebuilt only after the constructor that takes a table, or after a setProperty that
			// changed a value; pair order follows the table's key enumeration.
			if (cookie == null)
			{
				System.Text.StringBuilder cookieStrBuffer = new System.Text.StringBuilder();
				cookieStrBuffer.Append("\"");
				string separator = "";
				System.Collections.IEnumerator eKeys = ((properties is CMLinkedHashtable)?((CMLinkedHashtable) properties).keys():properties.Keys.GetEnumerator());
				while (eKeys.MoveNext())
				{
					string name = (string) eKeys.Current;
					string value_Renamed = ((string) properties[name]);
					cookieStrBuffer.Append(separator);
					cookieStrBuffer.Append(name);
					cookieStrBuffer.Append('=');
					cookieStrBuffer.Append(CMUrlHelper.encodeUrl(value_Renamed, '*'));
					separator = "|";
				}
				cookieStrBuffer.Append("\"");
				cookie = cookieStrBuffer.ToString();
			}
			return cookie;
		}
		
		public override bool Equals(System.Object o)
		{
			if (o == null || !(o is CMPropertiesCookie))
			{
				return false;
			}
			
			CMPropertiesCookie anotherCookie = (CMPropertiesCookie) o;
			// The cookies are equal when their counts match and every key of this cookie has an
			// equal value in the other.
			if (properties.Count != anotherCookie.properties.Count)
			{
				return false;
			}
			
			System.Collections.IEnumerator eKeys = ((properties is CMLinkedHashtable)?((CMLinkedHashtable) properties).keys():properties.Keys.GetEnumerator());
			while (eKeys.MoveNext())
			{
				string key = (string) eKeys.Current;
				string value_Renamed = (string) properties[key];
				string myValue = (string) anotherCookie.properties[key];
				if (!value_Renamed.Equals(myValue))
					return false;
			}
			return true;
		}
		
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}
	
	/// <summary>
	/// Fixed-capacity stack in which m_top is the index of the top item, -1 when empty. A push past
	/// maxDepth, or a pop or peek on an empty stack, throws CMException.
	/// </summary>
	public class CMIntStack
	{
		public virtual bool Empty
		{
			get
			{
				return m_top == - 1;
			}
			
		}
		private int[] m_items;
		
		private int m_top;
		
		public CMIntStack(int maxDepth)
		{
			m_items = new int[maxDepth];
			m_top = - 1;
		}
		
		public virtual int peek()
		{
			if (m_top == - 1)
			{
				throw new CMException(CMErrors.STACK, "stack empty");
			}
			return m_items[m_top];
		}
		
		public virtual void  push(int item)
		{
			if (m_top == m_items.Length - 1)
			{
				throw new CMException(CMErrors.STACK, "stack overflow");
			}
			m_items[++m_top] = item;
		}
		
		public virtual int pop()
		{
			if (m_top == - 1)
			{
				throw new CMException(CMErrors.STACK, "stack empty");
			}
			return m_items[m_top--];
		}
	}
}

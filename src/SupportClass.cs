global using SaxAttributesSupport = com.prirevia.mobile.SupportClass.SaxAttributesSupport;
using System;
using System.Collections;
using System.Globalization;
using System.Runtime.CompilerServices;

namespace com.prirevia.mobile
{
    /// <summary>
    /// Helpers that stand in for the Java library calls the converted code makes.
    /// </summary>
    public class SupportClass
    {
        /// <summary>
        /// The bytes of the string in UTF-8.
        /// </summary>
        public static byte[] ToByteArray(String sourceString)
        {
            return System.Text.Encoding.UTF8.GetBytes(sourceString);
        }

        /// <summary>
        /// Stores the value under the key and returns the value it replaced, or null.
        /// </summary>
        public static Object PutElement(IDictionary collection, Object key, Object newValue)
        {
            Object element = collection[key];
            collection[key] = newValue;
            return element;
        }

        /// <summary>
        /// Writes the exception with its stack trace, like Java's printStackTrace.
        /// </summary>
        public static void WriteStackTrace(Exception throwable, System.IO.TextWriter stream)
        {
            stream.WriteLine(throwable.ToString());
            stream.Flush();
        }

        /// <summary>
        /// Sets the count of the list like Java's setSize: a longer list is cut, a shorter one is
        /// filled with nulls.
        /// </summary>
        public static void SetCapacity(ArrayList vector, int newCapacity)
        {
            if (newCapacity > vector.Count)
                vector.AddRange(new Object[newCapacity - vector.Count]);
            else if (newCapacity < vector.Count)
                vector.RemoveRange(newCapacity, vector.Count - newCapacity);
        }

        public class StackSupport
        {
            /// <summary>
            /// Removes and returns the top of the stack, the list's last element.
            /// </summary>
            public static Object Pop(ArrayList stack)
            {
                Object obj = stack[stack.Count - 1];
                stack.RemoveAt(stack.Count - 1);
                return obj;
            }
        }

        public class IListSupport
        {
            public static void EnsureCapacity(ArrayList list, int capacity)
            {
                if (list.Capacity < capacity)
                    list.Capacity = capacity;
            }
        }

        public class CharacterHelperClass
        {
            public static char ConvertToChar(int value)
            {
                return (char) value;
            }
        }

        /// <summary>
        /// Keeps a date for each Calendar and reads or sets its fields by Java's Calendar field
        /// numbers.
        /// </summary>
        public class CalendarManager
        {
            public const int HOUR_OF_DAY = 11;
            public const int MINUTE = 12;
            public const int SECOND = 13;
            public const int MILLISECOND = 14;

            public static readonly CalendarManager manager = new CalendarManager();

            private ConditionalWeakTable<Calendar, StrongBox<DateTime>> dates = new ConditionalWeakTable<Calendar, StrongBox<DateTime>>();

            public void SetDateTime(Calendar calendar, DateTime date)
            {
                dates.GetValue(calendar, c => new StrongBox<DateTime>()).Value = date;
            }

            public DateTime GetDateTime(Calendar calendar)
            {
                return dates.GetValue(calendar, c => new StrongBox<DateTime>(DateTime.Now)).Value;
            }

            public int Get(Calendar calendar, int field)
            {
                DateTime date = GetDateTime(calendar);
                switch (field)
                {
                    case HOUR_OF_DAY:
                        return date.Hour;
                    case MINUTE:
                        return date.Minute;
                    case SECOND:
                        return date.Second;
                    case MILLISECOND:
                        return date.Millisecond;
                }
                throw new ArgumentException("unsupported calendar field " + field);
            }

            public void Set(Calendar calendar, int field, int value)
            {
                DateTime date = GetDateTime(calendar);
                SetDateTime(calendar, date.AddTicks((value - Get(calendar, field)) * TicksPerUnit(field)));
            }

            private static long TicksPerUnit(int field)
            {
                switch (field)
                {
                    case HOUR_OF_DAY:
                        return TimeSpan.TicksPerHour;
                    case MINUTE:
                        return TimeSpan.TicksPerMinute;
                    case SECOND:
                        return TimeSpan.TicksPerSecond;
                    case MILLISECOND:
                        return TimeSpan.TicksPerMillisecond;
                }
                throw new ArgumentException("unsupported calendar field " + field);
            }
        }

        /// <summary>
        /// The attributes of one element, in document order.
        /// </summary>
        public class SaxAttributesSupport
        {
            private ArrayList attributes = new ArrayList();

            private class Attribute
            {
                public String uri, localName, qName, type, value;
            }

            public void Add(String uri, String localName, String qName, String type, String value)
            {
                Attribute a = new Attribute();
                a.uri = uri;
                a.localName = localName;
                a.qName = qName;
                a.type = type;
                a.value = value;
                attributes.Add(a);
            }

            public int GetLength()
            {
                return attributes.Count;
            }

            public String GetFullName(int index)
            {
                return index >= 0 && index < attributes.Count ? ((Attribute) attributes[index]).qName : null;
            }

            public String GetValue(int index)
            {
                return index >= 0 && index < attributes.Count ? ((Attribute) attributes[index]).value : null;
            }

            /// <summary>
            /// The value of the attribute with this qualified name, or null.
            /// </summary>
            public String GetValue(String qName)
            {
                foreach (Attribute a in attributes)
                {
                    if (a.qName == qName)
                        return a.value;
                }
                return null;
            }
        }
    }
}

namespace cogmobconv
{
    public class SupportClass : com.prirevia.mobile.SupportClass
    {
    }
}

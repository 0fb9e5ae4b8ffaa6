/*
 * Reads typed settings from a caller-supplied Hashtable whose values are strings, and writes
 * string or integer settings back into it. Each getter returns the given default when the key is
 * absent. The numeric getters also return the default when the stored text fails to parse. The
 * setters store text, so later getters can parse it again.
 */
namespace com.prirevia.mobile.configuration {
    using System.Collections;
    using com.prirevia.mobile.common;
    
    public class HashtableConfiguration : IConfiguration {
        
        /// <summary>
        /// Holds the caller's table by reference rather than a copy, so changes made through either
        /// side are visible to the other.
        /// </summary>
        private System.Collections.Hashtable hashtable;
        
        public HashtableConfiguration(System.Collections.Hashtable hashtable) {
            this.hashtable = hashtable;
        }
        
        public virtual string getString(string propName, string defaultValue) {
            string ret = ((string)(this.hashtable[propName]));
            if ((ret == null)) {
                return defaultValue;
            }
            return ret;
        }
        
        public virtual int getInt(string propName, int defaultValue) {
            string str = ((string)(this.hashtable[propName]));
            if ((str == null)) {
                return defaultValue;
            }
            try {
                return int.Parse(str);
            }
            catch (System.FormatException) {
                // Text such as "12a" or an empty string ends up here and yields the default
                // instead of an exception.
                return defaultValue;
            }
        }
        
        public virtual bool getBoolean(string propName, bool defaultValue) {
            string str = ((string)(this.hashtable[propName]));
            if ((str == null)) {
                return defaultValue;
            }
            // The comparison ignores case, so "TRUE" or "True" give true. Any other stored text,
            // including "1" or "yes", gives false rather than the default.
            if ((str.ToUpper().Equals("true".ToUpper()) == true)) {
                return true;
            }
            return false;
        }
        
        public virtual long getLong(string propName, long defaultValue) {
            string str = ((string)(this.hashtable[propName]));
            if ((str == null)) {
                return defaultValue;
            }
            try {
                return long.Parse(str);
            }
            catch (System.FormatException) {
                return defaultValue;
            }
        }
        
        public virtual float getFloat(string propName, float defaultValue) {
            string str = ((string)(this.hashtable[propName]));
            if ((str == null)) {
                return defaultValue;
            }
            try {
                return float.Parse(str);
            }
            catch (System.FormatException) {
                return defaultValue;
            }
        }
        
        public virtual void setString(string propName, string value) {
            // A CMLinkedHashtable is written through its own put method. Any other table gets
            // plain indexer assignment, which adds the key or replaces its value.
            if ((this.hashtable is CMLinkedHashtable)) {
                ((CMLinkedHashtable)(this.hashtable)).put(propName, value);
            }
            else {
                this.hashtable[propName] = value;
            }
        }
        
        public virtual void setInt(string propName, int value) {
            if ((this.hashtable is CMLinkedHashtable)) {
                ((CMLinkedHashtable)(this.hashtable)).put(propName, System.Convert.ToString(value));
            }
            else {
                // Stores the decimal text form, so 42 becomes "42", which getInt parses back to
                // 42.
                this.hashtable[propName] = System.Convert.ToString(value);
            }
        }
    }
}

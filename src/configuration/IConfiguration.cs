/*
 * Typed lookups of named properties; each getter takes a caller-supplied default alongside the
 * name.
 */
namespace com.prirevia.mobile.configuration
{
		public interface IConfiguration
		{

			string getString(string propName, string defaultValue);

			int getInt(string propName, int defaultValue);
		
			bool getBoolean(string propName, bool defaultValue);

			long getLong(string propName, long defaultValue);

			float getFloat(string propName, float defaultValue);
		}
}

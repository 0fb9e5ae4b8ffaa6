using System.Text;

namespace com.prirevia.mobile.common
{

	/// <summary>
	/// @date: 2004-03-03
	/// </summary>
	public interface ILogger
	{

		void log(string s);

		void log(byte[] b);

		/// <summary>
		/// Advances to the next log segment.
		/// </summary>
		void next();

		void dump(StringBuilder sb);

	}

}

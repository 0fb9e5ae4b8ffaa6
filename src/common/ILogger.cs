using System;
using System.Text;

namespace com.prirevia.mobile.common
{
	/// <summary> This interface defines how the general class VM logs messages.
	/// 
	/// @date: 2004-03-03
	/// </summary>
	public interface ILogger
	{
		/// <summary> Log a line.
		/// 
		/// </summary>
		void log(string s);
		
		/// <summary> Log bytes.
		/// 
		/// </summary>
		void log(byte[] b);
		
		/// <summary> Go to next line of output.
		/// Advances to the next log segment.
		/// </summary>
		void next();
		
		/// <summary> Dump out the logger's contents.
		///			
		/// </summary>
		void dump(StringBuilder sb);
	}

	public struct ILogger_Fields
	{
		/// <summary> A separator of lines in the log.
		/// 
		/// </summary>
		public static readonly System.String SEPARATOR = "-------\n";
		
		/// <summary> A NULL logger. 
		/// 
		/// </summary>
		public static readonly ILogger NULL = new AnonymousClassILogger();
	}

	/// <summary>
	/// Discards everything; dump leaves the builder unchanged.
	/// </summary>
	public class AnonymousClassILogger : ILogger
	{
		public virtual void  log(System.String s)
		{
		}
		
		public virtual void  log(byte[] b)
		{
		}
		
		public virtual void  next()
		{
		}
		
		public virtual void  dump(System.Text.StringBuilder sb)
		{
		}
	}
}

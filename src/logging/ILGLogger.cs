/*
 * Logs by source type and int severity; wouldLog asks beforehand whether logging would happen.
 */
using System;
namespace com.prirevia.mobile.logging
{

	/// <summary>
	/// @date: 2004-03-03
	/// </summary>
	public interface ILGLogger
	{

		bool wouldLog(Type clazz, int severity);

		void log(Type clazz, int severity, string message, Exception t);

		void dispose();

	}

}

/*
 * Turns a raw byte Stream into a StreamReader for reading characters.
 */
using System.IO;

namespace com.prirevia.mobile.tagsoup
{

	/// <summary>
	/// @date 2004-11-08
	/// </summary>
	public interface AutoDetector
	{

		StreamReader autoDetectingReader(Stream i);

	}

}

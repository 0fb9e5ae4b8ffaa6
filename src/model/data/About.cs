/*
 * Holds product, vendor and four version parts as plain public strings, with no parsing.
 */
using System.Xml.Serialization;
namespace com.prirevia.mobile.model.data
{
	public sealed class About
	{
		public string product;
		public string vendor;
		public string versionMajor;
		public string versionMinor;
		public string versionMinor2;
		public string versionBuild;
	}
}

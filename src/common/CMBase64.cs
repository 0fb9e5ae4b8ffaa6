namespace com.prirevia.mobile.common
{
	using System;

	/// <summary> Base64 encoder/decoder class.
	/// </summary>
	public class CMBase64
	{
		
        public static System.String encodeBytes(byte[] source)
        {
            return System.Convert.ToBase64String(source, 0, source.Length);
        }

        /// <summary>
        /// off and len must lie inside source; every 3 input bytes become 4 output characters, so 6
        /// bytes encode to 8 characters.
        /// </summary>
        public static System.String encodeBytes(byte[] source, int off, int len)
        {
            return System.Convert.ToBase64String(source, off, len);
        }

        /// <summary> Decode a Base64 string back to a byte array </summary>
        public static byte[] decode(System.String s)
        {
            // Input that is not valid Base64 makes FromBase64String throw FormatException.
            return System.Convert.FromBase64String(s);
        }
	}
}

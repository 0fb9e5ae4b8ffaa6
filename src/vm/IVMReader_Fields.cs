/*
 * Supplies one shared formatter that turns code, string and blob records into single tab-separated
 * text lines for printing.
 */
using System;

using com.prirevia.mobile.common;

namespace com.prirevia.mobile.vm
{
	public struct IVMReader_Fields
	{
		public static readonly Formatter PrintFormatter = new AnonymousClassFormatter();
	}

	internal class AnonymousClassFormatter : Formatter
	{
		private const int MAX_BLOB_BYTES = 16;

		public virtual string format(CodeRecord codeRecord)
		{
			System.Text.StringBuilder b = new System.Text.StringBuilder();
			b.Append(CMStringHelper.formatAddress(codeRecord.address));
			b.Append(":\t");
			// The opcode is printed in hexadecimal and p1 and p2 in decimal, so INT_TEXT (0x54)
			// appears as 54.
			b.Append(System.Convert.ToString(codeRecord.opcode, 16));
			b.Append("\t");
			b.Append(codeRecord.p1);
			b.Append("\t");
			b.Append(codeRecord.p2);
			return b.ToString();
		}

		public virtual string format(StringRecord stringRecord)
		{
			System.Text.StringBuilder b = new System.Text.StringBuilder();
			b.Append(stringRecord.id);
			b.Append(":\t");
			b.Append(stringRecord.string_Renamed);
			return b.ToString();
		}

		public virtual string format(BlobRecord blobRecord)
		{
			System.Text.StringBuilder b = new System.Text.StringBuilder();
			b.Append(blobRecord.id);
			b.Append(":\t");
			// Only the first 16 bytes are Base64-encoded. A 40-byte blob prints those 16, then ...
			// and (40 bytes); a 10-byte blob prints all ten and (10 bytes).
			int end = (int)Math.Min((long)blobRecord.blob.Length, (long)MAX_BLOB_BYTES);
			String dots = CMBase64.encodeBytes(blobRecord.blob, 0, end);
			if (end < blobRecord.blob.Length)
			{
				dots = dots + "...";
			}
			dots = dots + " (" + blobRecord.blob.Length + " bytes)";
			b.Append(dots);
			return b.ToString();
		}
	}

}

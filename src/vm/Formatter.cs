namespace com.prirevia.mobile.vm
{

	/// <summary>
	/// Converts property values in to formatted equivalents
	/// @date September 2004
	/// </summary>
	public interface Formatter
	{
				/// <summary>
				/// One overload per record kind; each returns the record's display text.
				/// </summary>
				string format(CodeRecord codeRecord);

				string format(StringRecord stringRecord);

				string format(BlobRecord blobRecord);
	}

}

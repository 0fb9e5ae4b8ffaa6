using com.prirevia.mobile.model.data;

namespace com.prirevia.mobile.vm
{
	/// <summary>
	/// An entry of the inbox list: a render's metadata and its display flags.
	/// </summary>
	public class InboxItem
	{
		/// <summary>The item has render metadata</summary>
		public const int FLAG_HAS_METADATA = 1;
		/// <summary>The render has been opened</summary>
		public const int FLAG_ALREADY_OPENED = 2;
		/// <summary>The render is new on the home screen</summary>
		public const int FLAG_IS_HOME_RENDER = 8;

		private Render metadata;
		private int flags;

		public InboxItem(Render metadata)
		{
			this.metadata = metadata;
		}

		public Render Metadata
		{
			get { return metadata; }
		}

		/// <summary>The label shown in the list, or null without metadata.</summary>
		public string Label
		{
			get { return metadata == null ? null : metadata.label; }
		}

		public int getFlags()
		{
			return flags;
		}

		public void setFlags(int flags)
		{
			this.flags = flags;
		}
	}
}

using System.IO;

namespace com.prirevia.mobile.vm
{

	/// <summary>
	/// Defines an interface for handling saving the state of images to disk.
	/// </summary>
	public interface IVMSerializable
	{
			/// <summary>
			/// Save and load must use the same field order so the data reads back.
			/// </summary>
			void onSerializableSave(BinaryWriter out_Renamed);

			void onSerializableLoad(BinaryReader in_Renamed);

	}

}

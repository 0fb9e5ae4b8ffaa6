namespace com.prirevia.mobile.vm
{

	/// <summary>
	/// Provides external mechanism for loading and restoring a VM object to or
	/// from a byte stream.
	/// </summary>
	public interface ISerializer
	{

		/// <param name="object_Renamed"> a non-null object. Beware of a large object. </param>
		void save(IVMSerializable object_Renamed, string name);

		/// <param name="object_Renamed"> a non-null object. Beware of a large object. </param>
		void load(IVMSerializable object_Renamed, string name);

	}

}

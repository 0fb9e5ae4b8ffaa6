using System;

namespace com.prirevia.mobile.common
{
	/// <summary> Maps resource keys (name-value pairs).
	/// 
	/// </summary>
	public class ResourceMapper
	{
		internal System.String[][] mappings;

		public ResourceMapper(System.String[][] mappings)
		{
			this.mappings = mappings;
		}
		
		/// <summary> Map a key to its logical value.
		/// 
		/// </summary>
		public virtual System.String mapKey(System.String key)
		{
			if (mappings != null)
			{
				for (int i = 0; i < mappings.Length; i++)
				{
					// Compares references, not contents, so only the identical string instance
					// matches. An unmatched key, or null mappings, returns the key unchanged.
					if ((System.Object) mappings[i][0] == (System.Object) key)
					{
						return mappings[i][1];
					}
				}
			}
			return key;
		}
	}
}

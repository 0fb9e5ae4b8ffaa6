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
					// Compares contents, so any string equal to a mapped key
					// matches. An unmatched key, or null mappings, returns the key unchanged.
					if (System.String.Equals(mappings[i][0], key))
					{
						return mappings[i][1];
					}
				}
			}
			return key;
		}
	}
}

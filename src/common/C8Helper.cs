using System;

namespace com.prirevia.mobile.common
{
	///<summary>This class contains convenience methods to simplify interaction with a C8
	/// doing the bogus C8-specific stuff that ISN'T completely in C8Impl. </summary>

	public class C8Helper
	{
		/// <summary>Takes an object class as returned in ObjDesc and cracks it.</summary>
		/// <param name="cmObjectClass">a CM object class, as returned in ObjDesc. </param>
		/// <returns> a constant from C8 identifying the type of object. Any CM object class
		/// which is not already known to this method is interpreted as UNKNOWN. </returns>
		/// <since> 1.1.0 </since>
		public static int crackObjectClass(System.String cmObjectClass)
		{
			// Null and any unlisted class give 0. Matching is exact and case-sensitive. Each "cm:"
			// name and its bare form map to the same value.
			if (cmObjectClass == null)
				return 0;
			else if (cmObjectClass.Equals("cm:content"))
				return 1;
			else if (cmObjectClass.Equals("cm:securedFunction"))
				return 4;
			else if (cmObjectClass.Equals("cm:folder"))
				return 1;
			else if (cmObjectClass.Equals("cm:package"))
				return 2;
			else if (cmObjectClass.Equals("cm:report"))
				return 3;
			else if (cmObjectClass.Equals("cm:query"))
				return 3;
			else if (cmObjectClass.Equals("cm:analysis"))
				return 3;
			else if (cmObjectClass.Equals("cm:reportView"))
				return 3;
			else if (cmObjectClass.Equals("cm:shortcut"))
				return 5;
			else if (cmObjectClass.Equals("cm:dashboard"))
				return 6;
			else if (cmObjectClass.Equals("content"))
				return 1;
			else if (cmObjectClass.Equals("folder"))
				return 1;
			else if (cmObjectClass.Equals("package"))
				return 2;
			else if (cmObjectClass.Equals("report"))
				return 3;
			else if (cmObjectClass.Equals("query"))
				return 3;
			else if (cmObjectClass.Equals("analysis"))
				return 3;
			else if (cmObjectClass.Equals("reportView"))
				return 3;
			else if (cmObjectClass.Equals("shortcut"))
				return 5;
			else if (cmObjectClass.Equals("dashboard"))
				return 6;
			else
				return 0;
		}
	}
}

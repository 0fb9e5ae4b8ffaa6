/*
 * Returns the value of the first attribute whose full name equals the target once both are
 * lowercased, or null when none matches.
 */
using System;

namespace com.prirevia.mobile.common{

	public class AttributesHelper{

	public static System.String getValueInsensitive(cogmobconv.SupportClass.SaxAttributesSupport attrs, System.String target)  {
		  for (int idx = 0; idx < attrs.GetLength(); idx++)  {
			System.String chk = attrs.GetFullName(idx);
			if(System.String.CompareOrdinal(target.ToLower(), chk.ToLower())== 0) {
			  return attrs.GetValue(idx);
			}
		  }
		  return null;
		}
	}
}

/*
 * Anything that takes an ISelectListener through a write-only property.
 */
namespace com.prirevia.mobile.common
{
		public interface ISelectSource
		{
				ISelectListener SelectListener {set;}
		}


}

/*
 * Measures one line of text in an opaque context, both sides or one.
 */
namespace com.prirevia.mobile.common
{
		public interface ITextSizer
		{
			com.prirevia.mobile.vm.VMPoint measureText(object context, string line);
			int getWidth(object context, string line);

			int getHeight(object context, string line);
		}
}

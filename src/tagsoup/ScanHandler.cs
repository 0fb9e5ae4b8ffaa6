/*
 * Callbacks that Scanner.scan issues while reading; each token arrives as length chars of buff
 * starting at offset rather than as a string, one method per token kind, and Entity is the only
 * member that hands a value back to the caller.
 */
namespace com.prirevia.mobile.tagsoup
{
	public interface ScanHandler
	{
		void adup(char[] buff, int offset, int length);

		int Entity
		{
			get;
		}


		void aname(char[] buff, int offset, int length);

		void aval(char[] buff, int offset, int length);

		void cdsect(char[] buff, int offset, int length);

		void decl(char[] buff, int offset, int length);

		void entity(char[] buff, int offset, int length);

		void eof(char[] buff, int offset, int length);

		void etag(char[] buff, int offset, int length);

		void gi(char[] buff, int offset, int length);

		void pcdata(char[] buff, int offset, int length);

		void pi(char[] buff, int offset, int length);

		void pitarget(char[] buff, int offset, int length);

		void stagc(char[] buff, int offset, int length);
		void stage(char[] buff, int offset, int length);

		void cmnt(char[] buff, int offset, int length);

	}

}

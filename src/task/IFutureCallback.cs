/*
 * Declares one callback, done, which receives a Future.
 */
namespace com.prirevia.mobile.task
{
		public interface IFutureCallback
		{
			void done(Future future);

		}
}

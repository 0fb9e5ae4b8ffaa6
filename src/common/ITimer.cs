/*
 * Schedules IThreadRunnable work after a delay in milliseconds; cancellable and disposable.
 */
namespace com.prirevia.mobile.common
{
		public interface ITimer
		{
			void cancel();

			void schedule(IThreadRunnable task, long delayInMillis);

			void dispose();
		}
}

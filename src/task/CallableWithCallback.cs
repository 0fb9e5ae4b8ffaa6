/*
 * Runs a Callable and gives its outcome to an IFutureCallback: Successful with the result, or
 * Failed with any exception it throws.
 */
namespace com.prirevia.mobile.task
{
	
	public class CallableWithCallback : IThreadRunnable
	{
		private Callable callable;
		private IFutureCallback callback;
		
		public CallableWithCallback(Callable callable, IFutureCallback callback)
		{
			this.callable = callable;
			this.callback = callback;
		}
		
		public virtual void  Run()
		{
            try
            {
                callback.done(new Successful(callable.call()));
            }
            catch (System.Exception e)
            {
                callback.done(new Failed(e));
            }
		}
	}
}

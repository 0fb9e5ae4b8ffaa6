namespace com.prirevia.mobile.task
{
	/// <summary>
	/// A finished future holding its task's result.
	/// </summary>
	public class Successful : Future
	{
		private object result;

		public Successful(object result)
		{
			this.result = result;
		}

		public virtual bool isDone()
		{
			return true;
		}

		public virtual object get_Renamed()
		{
			return result;
		}
	}

	/// <summary>
	/// A finished future whose task threw: get rethrows that exception.
	/// </summary>
	public class Failed : Future
	{
		private System.Exception exception;

		public Failed(System.Exception exception)
		{
			this.exception = exception;
		}

		public virtual bool isDone()
		{
			return true;
		}

		public virtual object get_Renamed()
		{
			throw exception;
		}
	}
}

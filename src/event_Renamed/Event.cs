namespace com.prirevia.mobile.event_Renamed
{
	/// <summary>
	/// An event with its source, one of the IEvent_Fields codes and an optional argument.
	/// </summary>
	public class Event : IEvent
	{
		private object source;
		private int code;
		private object argument;

		public Event(object source, int code) : this(source, code, null)
		{
		}

		public Event(object source, int code, object argument)
		{
			this.source = source;
			this.code = code;
			this.argument = argument;
		}

		public virtual object Source
		{
			get
			{
				return source;
			}
		}

		public virtual int Code
		{
			get
			{
				return code;
			}
		}

		public virtual object Argument
		{
			get
			{
				return argument;
			}
		}

		public override string ToString()
		{
			return "event " + code + " from " + source + (argument == null ? "" : ": " + argument);
		}
	}
}

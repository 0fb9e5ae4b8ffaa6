namespace com.prirevia.mobile.common
{
			/// <summary>
			/// permits the throw of anything named "Exception" from its interface method.
			/// </summary>
			public interface IExceptionalRunner
			{
					/// <summary>
					/// Implementations may throw; callers must be prepared to catch.
					/// </summary>
					void run();
			}
}

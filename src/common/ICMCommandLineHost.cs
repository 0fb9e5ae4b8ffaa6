namespace com.prirevia.mobile.common
{

	 /// <summary>
	 /// Callbacks return how many arguments they consumed so the parser can advance past them.
	 /// </summary>
	 public interface ICMCommandLineHost
	 {
			/// <summary>
			/// callback with the "--help" flag
			/// </summary>
			/// <param name="context"> callback context </param>
			void onCommandLineHelp(object context);

			/// <summary>
			/// callback with any -flags.  the next arg is also provided
			/// if it appears to be a value rather than a flag
			/// </summary>
			/// <param name="context"> callback context </param>
			/// <param name="flag"> should logically start with "-" </param>
			/// <param name="nextArg"> might be null, might be flag, might be value </param>
			/// <returns> count of 1 or 2 </returns>
			int onCommandLineParseFlag(object context, string flag, string nextArg);

			/// <summary>
			/// callback with parameters (those tokens without a leading "-")
			/// </summary>
			/// <param name="context"> </param>
			/// <param name="param"> </param>
			/// <returns> always 1 </returns>
			int onCommandLineParseParameter(object context, string param);

	 }

}

namespace com.prirevia.mobile.common
{
	using System;

	/// <summary>
	/// Takes an exception apart into what the error screens and the diagnostics mail show.
	/// </summary>
	public class ExceptionCracker
	{
		public class Data
		{
			public string errorCodeString;
			public int errorCode;
			public string message;
			public string details;
		}

		/// <summary>
		/// A CMException gives its code and localized message; any other exception is a
		/// generic error (CMErrors.ERROR_GENERIC) whose message names the exception.
		/// </summary>
		public static Data crackException(Exception ex, IResourceManager resourceManager)
		{
			Data data = new Data();
			data.errorCodeString = ex.GetType().Name;
			if (ex is CMException)
			{
				CMException cme = (CMException) ex;
				data.errorCode = cme.ErrorCode;
				data.message = cme.getLocalizedMessage(resourceManager);
				data.details = cme.Details != null ? cme.Details : ex.Message;
			}
			else
			{
				data.errorCode = CMErrors.ERROR_GENERIC;
				data.message = resourceManager.formatString(Convert.ToString(CMErrors.ERROR_GENERIC), ex.Message);
				data.details = ex.ToString();
			}
			if (ex.InnerException != null)
				data.details += "\n" + ex.InnerException.ToString();
			return data;
		}
	}
}

namespace com.prirevia.mobile.common
{
	using System;

	/// <summary>
	/// An error of the system: one of the CMErrors codes, the arguments of its message and,
	/// for the diagnostics, details and a cause.
	/// </summary>
	public class CMException : Exception
	{
		public const int ERROR_BUG = CMErrors.SERVER_INTERNAL;
		public const int ERROR_HTTP_403_FORBIDDEN = CMErrors.SERVER_403;
		public const int ERROR_HTTP_413_TOO_LARGE_RESPONSE = CMErrors.SERVER_413;
		public const int ERROR_INTERNAL = CMErrors.VM_BAD_PROGRAM;
		public const int INTERNAL_ERROR = CMErrors.VM_BAD_PROGRAM;
		public const int CM_RENDER_INTERNAL = CMErrors.VM_BAD_PROGRAM;
		public const int INVALID_ARGUMENT = CMErrors.VM_BAD_PARAMETER;
		public const int MOBILE_NOT_SUPPORTED = CMErrors.UNSUPPORTED_FEATURE;

		private int errorCode;
		private string[] arguments;
		private string details;
		private object attachedArgument;

		public CMException(int errorCode) : this(errorCode, null, null, null, null)
		{
		}

		public CMException(int errorCode, string message) : this(errorCode, message, null, null, null)
		{
		}

		public CMException(int errorCode, string[] arguments) : this(errorCode, null, arguments, null, null)
		{
		}

		public CMException(int errorCode, Exception cause) : this(errorCode, cause.Message, null, null, cause)
		{
		}

		public CMException(int errorCode, string message, Exception cause) : this(errorCode, message, null, null, cause)
		{
		}

		public CMException(int errorCode, string[] arguments, string details) : this(errorCode, null, arguments, details, null)
		{
		}

		public CMException(int errorCode, string[] arguments, string details, Exception cause) : this(errorCode, null, arguments, details, cause)
		{
		}

		private CMException(int errorCode, string message, string[] arguments, string details, Exception cause)
			: base(message != null ? message : "error " + errorCode + (arguments == null ? "" : " (" + string.Join(", ", arguments) + ")"), cause)
		{
			this.errorCode = errorCode;
			this.arguments = arguments;
			this.details = details;
		}

		public virtual int ErrorCode
		{
			get
			{
				return errorCode;
			}
		}

		public virtual string Details
		{
			get
			{
				return details;
			}
		}

		/// <summary>
		/// What the error belongs to, e.g. the prompt control whose value failed validation.
		/// </summary>
		public virtual object AttachedArgument
		{
			get
			{
				return attachedArgument;
			}
			set
			{
				attachedArgument = value;
			}
		}

		/// <summary>
		/// The message the resources hold for the error code, filled with the arguments.
		/// </summary>
		public virtual string getLocalizedMessage(IResourceManager resourceManager)
		{
			string key = Convert.ToString(errorCode);
			return arguments == null ? resourceManager.loadString(key) : resourceManager.formatString(key, arguments);
		}

		public override string ToString()
		{
			return base.ToString() + (details == null ? "" : "\n" + details);
		}
	}
}

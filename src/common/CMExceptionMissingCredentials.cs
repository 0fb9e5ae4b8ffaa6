namespace com.prirevia.mobile.common
{
	using System;
	using HTFormElement = com.prirevia.mobile.html.HTFormElement;

	/// <summary>
	/// Thrown when a logon needs answers that neither the user nor the saved credentials gave.
	/// </summary>
	public class CMExceptionMissingCredentials : CMException
	{
		public CMExceptionMissingCredentials(HTFormElement[] elements) : base(CMErrors.SERVER_MISSING_CREDENTIAL, names(elements))
		{
		}

		private static string names(HTFormElement[] elements)
		{
			string[] n = new string[elements.Length];
			for (int i = 0; i < elements.Length; i++)
				n[i] = elements[i].Name;
			return "missing credentials: " + string.Join(", ", n);
		}
	}
}

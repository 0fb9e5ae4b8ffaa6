using System;
using com.prirevia.mobile.model.data;

namespace com.prirevia.mobile.xml
{
	/// <summary>
	/// Reads the about element of a response: product, vendor and the dotted server version
	/// (major.minor.build[.minor2]).
	/// </summary>
	public class XMLAboutHandler : XMLResponseHandler
	{
		/// <summary>
		/// These must stay apart from the base handler's states, such as STATE_RESPONSE.
		/// </summary>
		private const int STATE_ABOUT = 8;
		private const int STATE_PRODUCT = 9;
		private const int STATE_VENDOR = 10;
		private const int STATE_VERSION = 11;

		private About about;

		/// <summary>
		/// Null until an about element has been read.
		/// </summary>
		public virtual About AboutInformation
		{
			get
			{
				return about;
			}
		}

		public XMLAboutHandler() : base()
		{
			addStateTransition("about", STATE_RESPONSE, STATE_ABOUT);
			addStateTransition("product", STATE_ABOUT, STATE_PRODUCT);
			addStateTransition("vendor", STATE_ABOUT, STATE_VENDOR);
			addStateTransition("version", STATE_ABOUT, STATE_VERSION);
		}

		public override void onStateHandlerStartState(int state, SaxAttributesSupport attrs)
		{
			base.onStateHandlerStartState(state, attrs);
			// Each about element gets a new About, so a later one replaces the earlier one.
			if (state == STATE_ABOUT)
				about = new About();
		}

		public override void onStateHandlerEndState(int state, String characters)
		{
			base.onStateHandlerEndState(state, characters);
			switch (state)
			{
				// Reachable only from STATE_ABOUT, where about has already been created.
				case STATE_PRODUCT:
					about.product = characters;
					break;

				case STATE_VENDOR:
					about.vendor = characters;
					break;

				case STATE_VERSION:
					String[] parts = characters.Split('.');
					about.versionMajor = parts[0];
					about.versionMinor = parts.Length > 1 ? parts[1] : "0";
					about.versionBuild = parts.Length > 2 ? parts[2] : "0";
					if (parts.Length > 3)
						about.versionMinor2 = parts[3];
					break;
			}
		}
	}
}

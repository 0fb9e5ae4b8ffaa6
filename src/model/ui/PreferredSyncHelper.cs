/*
 * Works out the sync method choices for an options screen, and the sync method that is actually
 * used. It draws on the client's supported-method string, the stored preference and a session
 * cookie property. Both static methods test membership with substring searches on those strings
 * rather than splitting them into names, so a name that is part of a longer entry also matches.
 */
using System;
using System.Collections;
using com.prirevia.mobile.common;
using com.prirevia.mobile.vm;

namespace com.prirevia.mobile.model.ui {
	public class PreferredSyncHelper {
		private static readonly System.Type CLASS = typeof(PreferredSyncHelper);
		public static StringChoiceResponse getPreferredSyncChoices(IResourceManager res, VMOptions options, com.prirevia.mobile.client.IClientApplication clientApplication) {
			String allClientSupportedMethods = clientApplication.SupportedSyncMethods;
			ArrayList v = ArrayList.Synchronized(new ArrayList(10));
			StringChoiceResponse result = new StringChoiceResponse();
			int i = 0;
			result.selectedIndex = i;
			// Only SYNC_METHOD_S2 is offered. When the client's string does not contain it, the
			// result has an empty choices array and selectedIndex 0.
			if (allClientSupportedMethods.IndexOf(CMSessionCookie_Fields.SYNC_METHOD_S2) != -1) {
				v.Add(new StringChoice(res.loadString("GEEKOPTIONS_SYNC_METHOD_S2"), com.prirevia.mobile.common.CMSessionCookie_Fields.SYNC_METHOD_S2));
				// i is the position this choice takes in v, so selectedIndex points at the
				// preferred method's entry; with a single candidate that position is always 0.
				if (options.PreferredSyncMethod.Equals(CMSessionCookie_Fields.SYNC_METHOD_S2)) {
					result.selectedIndex = i;
				}
				i++;
			}
			result.choices = new StringChoice[v.Count];
			v.CopyTo(result.choices);
			return result;
		}

		public static String getEffectiveSyncMethod(VMOptions options, com.prirevia.mobile.client.IClientApplication clientApplication, IVMCache cache) {
			String preferredSyncMethod = options.PreferredSyncMethod;
			String clientSupportedMethods = clientApplication.SupportedSyncMethods;
			String availableMethods = options.getSessionCookieProperty(CMSessionCookie_Fields.AVAILABLE_SERVICE_MONIKERS);
			String modeAllowsSync = CMSessionCookie_Fields.SYNC_METHOD_MANUAL_S2;
			String effectiveSyncMethod = CMSessionCookie_Fields.SYNC_METHOD_MANUAL_S2;
			// The preference survives only if it occurs in all three strings; otherwise
			// SYNC_METHOD_MANUAL_S2 is used. Because modeAllowsSync is that same constant, a
			// preference not found in its text always falls back, as does a null cookie property.
			if (preferredSyncMethod != null && availableMethods != null && availableMethods.IndexOf(preferredSyncMethod) != -1 && clientSupportedMethods.IndexOf(preferredSyncMethod) != -1 && modeAllowsSync.IndexOf(preferredSyncMethod) != -1) {
				effectiveSyncMethod = preferredSyncMethod;
			}
			if (VM.wouldLog(CLASS, VM.SEVERITY_DEBUG)) {
				VM.log(CLASS, VM.SEVERITY_DEBUG, "sync methods: available on server '" + availableMethods + "'; supported by client '" + clientSupportedMethods + "'; permission to use: " + modeAllowsSync + "; preferred '" + preferredSyncMethod + "'; effective '" + effectiveSyncMethod + "'");
			}
			return effectiveSyncMethod;
		}
	}
}

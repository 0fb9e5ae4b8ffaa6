/*
 * Builds the language picker's choices, each pairing a label loaded from the resource manager with
 * a locale code, and chooses which one starts selected. A null or empty forced locale in the
 * options selects entry 0, the auto-detect entry. Otherwise findLanguageIndex picks the first
 * entry whose code is a prefix of the forced locale, and falls back to 0 when none matches.
 */
using System;
using com.prirevia.mobile.common;
using com.prirevia.mobile.vm;

namespace com.prirevia.mobile.model.ui
{
	public class LanguageHelper
	{
		private static readonly System.Type CLASS = typeof(LanguageHelper);
		
		public static StringChoiceResponse getLanguageChoices(IResourceManager resourceManager, VMOptions options)
		{
			StringChoiceResponse response = new StringChoiceResponse();
            // A list of IBM Prirevia supported languages
            response.choices = new StringChoice[18];
			// Entry 0 carries a null code, which findLanguageIndex skips, so auto-detect is
			// reached only through the empty-locale path or the fallback.
			response.choices[0] = new StringChoice(resourceManager.loadString("GEEKOPTIONS_LANGUAGE_AUTODETECT"), null);
			response.choices[1] = new StringChoice(resourceManager.loadString("GEEKOPTIONS_LANGUAGE_EN"), "en");
			response.choices[2] = new StringChoice(resourceManager.loadString("GEEKOPTIONS_LANGUAGE_DE"), "de");
			response.choices[3] = new StringChoice(resourceManager.loadString("GEEKOPTIONS_LANGUAGE_FR"), "fr");
			response.choices[4] = new StringChoice(resourceManager.loadString("GEEKOPTIONS_LANGUAGE_JA"), "ja");
			response.choices[5] = new StringChoice(resourceManager.loadString("GEEKOPTIONS_LANGUAGE_ES"), "es");
            response.choices[6] = new StringChoice(resourceManager.loadString("GEEKOPTIONS_LANGUAGE_FI"), "fi");
            response.choices[7] = new StringChoice(resourceManager.loadString("GEEKOPTIONS_LANGUAGE_IT"), "it");
            response.choices[8] = new StringChoice(resourceManager.loadString("GEEKOPTIONS_LANGUAGE_NL"), "nl");
            response.choices[9] = new StringChoice(resourceManager.loadString("GEEKOPTIONS_LANGUAGE_PT"), "pt");
            response.choices[10] = new StringChoice(resourceManager.loadString("GEEKOPTIONS_LANGUAGE_RU"), "ru");
            response.choices[11] = new StringChoice(resourceManager.loadString("GEEKOPTIONS_LANGUAGE_SV"), "sv");
            response.choices[12] = new StringChoice(resourceManager.loadString("GEEKOPTIONS_LANGUAGE_ZH_CN"), "zh-cn");
            response.choices[13] = new StringChoice(resourceManager.loadString("GEEKOPTIONS_LANGUAGE_TR"), "tr");
            response.choices[14] = new StringChoice(resourceManager.loadString("GEEKOPTIONS_LANGUAGE_RO"), "ro");
            response.choices[15] = new StringChoice(resourceManager.loadString("GEEKOPTIONS_LANGUAGE_CS"), "cs");
            response.choices[16] = new StringChoice(resourceManager.loadString("GEEKOPTIONS_LANGUAGE_HU"), "hu");
            response.choices[17] = new StringChoice(resourceManager.loadString("GEEKOPTIONS_LANGUAGE_PL"), "pl");

            if (options.ForceLocale == null || options.ForceLocale.Length == 0)
            {
                response.selectedIndex = 0;
            }
            else
            {
                response.selectedIndex = findLanguageIndex(options.ForceLocale, response.choices);
            }
			return response;
		}
		
		/// <summary>
		/// Scans in array order and returns the first entry whose code the language starts with, so
		/// "pt-BR" yields 9 ("pt") and "de" yields 2. The comparison is case-sensitive, so "EN"
		/// matches nothing.
		/// </summary>
		private static int findLanguageIndex(String language, StringChoice[] languages)
		{
			// map to first language
			for (int i = 0; i < languages.Length; i++)
			{
				if (!(languages[i].value_Renamed == null) && language.StartsWith(languages[i].value_Renamed))
				{
					return i;
				}
			}
			
			if (VM.wouldLog(CLASS, VM.ERROR))
			{
				VM.log(CLASS, VM.ERROR, "language not found: " + language);
			}
			// An unmatched locale is logged at error level and mapped to auto-detect rather than
			// failing.
			return 0;
		}
	}
}

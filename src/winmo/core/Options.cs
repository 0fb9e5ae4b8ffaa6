/*
 * Platform options that add a font name to the shared VMOptions. The constructor sets a default
 * font name and size, and Program creates the instance before calling serializer.load on it.
 * MIN_FONT_SIZE and MAX_FONT_SIZE are public bounds that the constructor's own assignments do not
 * consult.
 */
using com.prirevia.mobile.common;
using com.prirevia.mobile.event_Renamed;
using com.prirevia.mobile.vm.render;
using com.prirevia.mobile.vm;

namespace com.prirevia.mobile.winmo.core
{
    public class Options : VMOptions
    {
        public static int MIN_FONT_SIZE = 4;
        public static int MAX_FONT_SIZE = 34;

        private const string DEFAULT_FONT_NAME = "Segoe";
        private const int DEFAULT_FONT_SIZE = 10;

        private string fontName;

        public Options(IEventManager eventManager, IResourceManager resourceManager, ISerializer serializer)
            : base(eventManager, resourceManager, serializer, CMSessionCookie_Fields.SYNC_METHOD_S2)
        {
            this.FontName = DEFAULT_FONT_NAME;
            this.FontSize = DEFAULT_FONT_SIZE;
        }

        public string FontName
        {
            get { return fontName; }
            set { fontName = value; }
        }
    }
}

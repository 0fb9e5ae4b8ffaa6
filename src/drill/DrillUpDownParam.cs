/*
 * Holds the parameters of a drill up or down request and renders them as a fingerprint string.
 * Every field except pageIndex also has a public property, so pageIndex is only set by the
 * constructor and read by toFingerPrint.
 */
namespace com.prirevia.mobile.drill {

    /// <summary>
    /// Container class for Drill Up Down AH response code.
    /// </summary>
    public sealed class DrillUpDownParam {
        /// <summary>
        /// To keep the information of what is the report where the user is performing drill up and down.
        /// </summary>
        private  int renderIDFrom;
        private  System.String direction;
        private  System.String drillContext;
        private  int widgetId;
        private  int pageIndex;

        public int RenderIDFrom {
            get {
                return this.renderIDFrom;
            }
            set {
                this.renderIDFrom = value;
            }
        }
        public System.String Direction {
            get {
                return this.direction;
            }
            set {
                this.direction = value;
            }
        }
        public System.String DrillContext {
            get {
                return this.drillContext;
            }
            set {
                this.drillContext = value;
            }
        }
        public int WidgetId {
            get {
                return this.widgetId;
            }
            set {
                this.widgetId = value;
            }
        }

        public DrillUpDownParam(int renderIDFrom, System.String direction, System.String drillContext, int widgetId, int pageIndex) {
            this.renderIDFrom = renderIDFrom;
            this.direction = direction;
            this.drillContext = drillContext;
            this.widgetId = widgetId;
            this.pageIndex = pageIndex;
        }
        
        /// <summary>
        /// Puts the direction right after DRILL and then the labelled fields. For example,
        /// renderIDFrom 12, direction "X", context "c", widget 3 and page 0 give
        /// "DRILLX;src=12;ctx=c;wid=3;pid=0". A null string adds nothing, so equal field values
        /// always give equal fingerprints.
        /// </summary>
        public System.String toFingerPrint() {
            return "DRILL" + direction + ";src=" + renderIDFrom + ";ctx=" + drillContext + ";wid=" + widgetId + ";pid=" + pageIndex;
        }
    }//end-class: DrillUpDownParam
}

/*
 * Scene-tree node for a group, whose group type decides its behaviour. Header and footer groups
 * are full width and can stretch to the viewport during layout. Chart groups lazily get spot key
 * and mouse handlers bound to their scene. A group is selectable, and always checks the cache,
 * when it has the text or images style.
 */
namespace com.prirevia.mobile.vm.node {
    public class GroupNode : Node {
        public const  int GROUPTYPE_NULL = 0;
        public const  int GROUPTYPE_EXPLICIT = 1;
        public const  int GROUPTYPE_HEADER = 2;
        public const  int GROUPTYPE_FOOTER = 3;
        public const  int GROUPTYPE_IMAGE = 4;
        public const  int GROUPTYPE_CHART = 5;
        /// <summary>A group of the code, which shows nothing of its own</summary>
        public const  int INVISIBLE = GROUPTYPE_EXPLICIT;
        private  int groupType;
        private  SpotKeyHandler keyHandler;
        private  DefaultMouseHandler mouseHandler;
        
        public virtual int GroupType {
            get {
                return groupType;
            }
            
        }
        public virtual IKeyHandler SpotKeyHandler {
            get {
                // The handler is created on first access and then reused. Only chart groups (type
                // 5) get one from this getter, and other types return the field unfilled.
                if (keyHandler == null && groupType == 5) {
                    keyHandler = new SpotKeyHandler(this.getScene());
                }
                
                return keyHandler;
            }
            
        }
        public override IMouseHandler MouseHandler {
            get {
                // The mouse handler follows the same lazy pattern: a chart group builds a
                // SpotMouseHandler once and returns it afterwards.
                if (mouseHandler == null && groupType == 5) {
                    mouseHandler = new SpotMouseHandler(this.getScene());
                }
                
                return mouseHandler;
            }
            
        }
        //6.0c multi-series charts
        public override bool Selectable {
            get {
                return checkStyle(STYLE_HAS_TEXT) || checkStyle(STYLE_HAS_IMAGES);
            }
            
        }
        //6.0c
        public override bool FullWidth {
            get {
                //a group is full width if its style is header or footer
                if (groupType == 2 || groupType == 3) {
                    return true;
                }
                //else set the default as false
                return false;
            }
            
        }
        public GroupNode(int groupType) : base(4, 524328) {
            this.groupType = groupType;
        }
        
        public GroupNode(GroupNode other) : base(other) {
            // Only the group type is copied here and the cached handlers are not, so a chart clone
            // builds its own on first access.
            groupType = other.groupType;
        }
        
        public override Node cloneNode() {
            return new GroupNode(this);
        }
        
        public override System.String getLogLine(int format, VMRect clipRect, bool trimmed, com.prirevia.mobile.vm.render.RenderState state) {
            System.Text.StringBuilder s = new System.Text.StringBuilder();
            
            switch (groupType) {
                case GROUPTYPE_HEADER: 
                    s.Append("header");
                    break;
                
                case GROUPTYPE_FOOTER: 
                    s.Append("footer");
                    break;
                
                case GROUPTYPE_IMAGE: 
                    s.Append("image");
                    break;
                
                case GROUPTYPE_CHART: 
                    s.Append("chart");
                    break;
                
                default: 
                    s.Append("group");
                    break;
                
            }

            // Example: a header in CSV format starts with header followed by a quote, otherwise
            // with header and a space, and then the base class line follows.
            if (format == VM.LOGTREEFORMAT_CSV) {
                s.Append("\"");
            }

            else {
                s.Append(" ");
            }

            s.Append(base.getLogLine(format, clipRect, trimmed, state));
            
            return s.ToString();
        }

        //6.0c multiseries charts
        public override VMPoint getPreferredSize(com.prirevia.mobile.vm.render.RenderState state) {
            //work out the x and y values to use
            int x;
            // Only header and footer groups take the viewport width, and only when the state lays
            // out to the viewport. The height is always PreferredSizeY.
            if (groupType == GROUPTYPE_HEADER || groupType == GROUPTYPE_FOOTER) {
                if (state.LayoutToViewport) {
                    x = getScene().Viewport.ViewportWidth;
                } else {
                    x = PreferredSizeX;
                }
            } else {
                x = PreferredSizeX;                
            }
            int y = PreferredSizeY;
            return new VMPoint(x, y);
        }

        //6.0c
        public override void setLayout(int x, int y, int cx, int cy, com.prirevia.mobile.vm.render.RenderState state) {
            //a group is Row layed out if its style is Header or footer
            if ((groupType == GROUPTYPE_HEADER || groupType == GROUPTYPE_FOOTER) && state != null && state.LayoutToViewport) {
                // Widens the group to reach at least the viewport's right edge. With viewport 240
                // and x 10, cx 100 becomes 230 while cx 300 stays 300, and a null state skips the
                // widening.
                cx = System.Math.Max(getScene().Viewport.ViewportWidth - x, cx);
            }

            base.setLayout(x, y, cx, cy, state);
        }

        //6.0c multiseries charts
        public override bool alwaysCheckCache() {
            // Returns the same value as Selectable.
            if (this.Selectable) {
                return true;
            }
            else {
                return false;
            }
        }
    }

    /// <summary>
    /// The group types of charts.
    /// </summary>
    public struct GroupNode_Fields {
        /// <summary>
        /// Both constants equal GROUPTYPE_CHART, so group type alone cannot tell them apart.
        /// </summary>
        public const int XY = GroupNode.GROUPTYPE_CHART;
        public const int XP = GroupNode.GROUPTYPE_CHART;
    }
}

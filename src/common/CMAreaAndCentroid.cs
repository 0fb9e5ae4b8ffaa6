namespace com.prirevia.mobile.common {
    /// <summary>
    /// This class wraps the results of calculating the area and centroid of a
    /// polygon.
    /// </summary>
    public class CMAreaAndCentroid {
        
        /// <summary>
        /// Result holder for a polygon area and its centroid coordinates.
        /// </summary>
        public double area;
        public double centroidX;
        public double centroidY;
    }
}

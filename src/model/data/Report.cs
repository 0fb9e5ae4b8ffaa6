/*
 * Plain record of a report's store ID, label and two paths.
 */
using com.prirevia.mobile.model.data;

namespace com.prirevia.mobile.model.data
{
    public sealed class Report
    {
        public string storeID;
        public string label;
        public string cmPath;
        public string sourcePath;
    }
}

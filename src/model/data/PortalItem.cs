namespace com.prirevia.mobile.model.data
{
    /**
     * Container for a portal item
     */
    public sealed class PortalItem
    {
        public string storeID, label, cmPath, sourcePath;
        public int itemType;
        /// <summary>itemType of an item whose type XMLHelper.crackItemType doesn't know.</summary>
        public const int UNKNOWN = 0;
        public PortalItem(){
        }
    }
}

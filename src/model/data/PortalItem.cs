namespace com.prirevia.mobile.model.data
{
    /**
     * Container for a portal item
     */
    public sealed class PortalItem
    {
        public string storeID, label, cmPath, sourcePath;
        public int itemType;
        public PortalItem(){
        }
    }
}

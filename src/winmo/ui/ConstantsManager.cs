/*
 * Re-exposes the product name and a set of resource keys from CMIDs and CMProductName as constants
 * of this namespace. Being const, their values are copied into the code that uses them at compile
 * time.
 */
namespace com.prirevia.mobile.winmo.ui
{
    using CMIDs = com.prirevia.mobile.common.CMIDs;
    using CMProductName = com.prirevia.mobile.common.CMProductName;

    /// <summary>
    /// The application's name and the resource keys the screens name directly.
    /// </summary>
    public sealed class ConstantsManager
    {
        public const string APPLICATION_NAME = CMProductName.PRODUCT_NAME;

        /// <summary>
        /// Each key has the value of the CMIDs member of the same name, so a key is changed in
        /// CMIDs, not here.
        /// </summary>
        public const string MENU_DRILL_THROUGH = CMIDs.MENU_DRILL_THROUGH;
        public const string HELP_NAVIGATE_1 = CMIDs.HELP_NAVIGATE_1;
        public const string HELP_NAVIGATE_9 = CMIDs.HELP_NAVIGATE_9;
        public const string HELP_NAVIGATE_2 = CMIDs.HELP_NAVIGATE_2;
        public const string HELP_NAVIGATE_8 = CMIDs.HELP_NAVIGATE_8;
        public const string HELP_NAVIGATE_4 = CMIDs.HELP_NAVIGATE_4;
        public const string HELP_NAVIGATE_6 = CMIDs.HELP_NAVIGATE_6;
        public const string HELP_OTHER_ENTER = CMIDs.HELP_OTHER_ENTER;
        public const string HELP_OTHER_Q = CMIDs.HELP_OTHER_Q;
        public const string HELP_OTHER_A = CMIDs.HELP_OTHER_A;
        public const string HELP_OTHER_5 = CMIDs.HELP_OTHER_5;
    }
}

namespace GameAnalyticsSDK
{
    /// <summary>
    /// Numeric values follow declaration order, 0 to 3; inserting a member would shift them.
    /// </summary>
    public enum GAProgressionStatus
    {
        /**
		 ---0---
		 * Unexpected progression status. Do not use this if not intended.
		 */
        Undefined, //GAProgressionStatus = 0,

        /**
         ---1---
		 * A user started some progression.
		 */
        Start,  //GAProgressionStatus = 1,

        /**
         ---2---
		 * A user completed some progression successfully.
		 */
        Complete, //GAProgressionStatus = 2,

        /**
         ---3---
		 * A user failed to complete some progression.
		 */
        Fail, //GAProgressionStatus = 3,
    }
}

/*
 * Gender values for analytics, with Undefined as zero.
 */
namespace GameAnalyticsSDK
{
    public enum GAGender
    {
        Undefined, //0
        male, //1
        female,//2
    }
}

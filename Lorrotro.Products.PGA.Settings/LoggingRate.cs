/*
 * Five logging rates, numbered 0 to 4, and LR_MAX equals 5, which is their count.
 */
namespace Lorrotro.Products.PGA.Settings
{
    public enum LoggingRate
    {
        LR_30S,
        LR_1M,
        LR_5M,
        LR_15M,
        LR_30M,
        LR_MAX
    };
}

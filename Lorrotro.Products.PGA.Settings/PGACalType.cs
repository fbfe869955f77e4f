/*
 * Two calibration kinds: LOW_CAL is 0 and HIGH_CAL is 1.
 */
namespace Lorrotro.Products.PGA.Settings
{
    public enum PGACalType
    {
        LOW_CAL,
        HIGH_CAL
    };
}

/*
 * Two calibration point indexes: CALPOINT_LO is 0 and CALPOINT_HI is 1.
 */
namespace Lorrotro.Products.PGA.Settings
{
    public enum PGACalpointID
    {
        CALPOINT_LO = 0,
        CALPOINT_HI,
    };
}

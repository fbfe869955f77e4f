/*
 * Two bound indexes, 0 and 1, and MAX_BOUND equals 2, which is their count.
 */
namespace Lorrotro.Products.PGA.Settings
{
    public enum PGAAnalogBounds
    {
        LOWER_BOUND,
        UPPER_BOUND,
        MAX_BOUND
    };
}

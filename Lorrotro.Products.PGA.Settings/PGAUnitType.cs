/*
 * Ten unit types numbered 0 to 9, and MAX_UNIT_TYPES equals 10, so any unit added before it raises
 * the count.
 */
namespace Lorrotro.Products.PGA.Settings
{
    public enum PGAUnitType
    {
        UNIT_TYPE_PERCENT,
        UNIT_TYPE_MBAR,
        UNIT_TYPE_PPM,
        UNIT_TYPE_PPMSEV,
        UNIT_TYPE_PCSEV,
        UNIT_TYPE_ATA,
        UNIT_TYPE_MATA,
        UNIT_TYPE_PA,
        UNIT_TYPE_TORR,
        UNIT_TYPE_PSI,
        MAX_UNIT_TYPES,
    };
}

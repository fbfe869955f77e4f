/*
 * Four brands numbered 0 to 3 by position, with no count member.
 */
namespace Lorrotro.Products.PGA.Settings
{
    public enum PGABrand
    {
        BRAND_LORROTRO,
        BRAND_RALTAVIO,
        BRAND_HBOT,
        BRAND_ADM
    };
}

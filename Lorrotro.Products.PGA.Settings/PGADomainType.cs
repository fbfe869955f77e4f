/*
 * Two domain types, 0 and 1, and DOMAIN_MAX equals 2, which is their count.
 */
namespace Lorrotro.Products.PGA.Settings
{
    public enum PGADomainType
    {
        DOMAIN_PERCENT,
        DOMAIN_PP,
        DOMAIN_MAX
    };
}

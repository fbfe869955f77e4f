/*
 * Two link types, 0 and 1, and DL_MAX takes 2, which is their count.
 */
namespace Lorrotro.Products.PGA.Settings
{
    public enum DataLinkEnum_t
    {
        DL_TYPE_ANALOG,
        DL_TYPE_SERIAL,
        DL_MAX
    };
}

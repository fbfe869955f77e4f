/*
 * Two device kinds, numbered 0 and 1 by their position.
 */
namespace Lorrotro.Products.PGA.Settings
{
    public enum AspidaDeviceType
    {
        ASPIDA_HOSPITATLITY,
        ASPIDA_SUB,
    };
}

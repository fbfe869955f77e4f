/*
 * A single serial channel, Channel0, with value 0 and no count member.
 */
namespace Lorrotro.Products.PGA.Settings
{
    public enum PGASerialChannel
    {
        Channel0 = 0
    };
}

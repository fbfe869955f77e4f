/*
 * Three log format versions, VERSION_0 to VERSION_2, valued 0 to 2 by position.
 */
namespace Lorrotro.Products.PGA.Settings
{
    public enum PGALogFormatVersion {
        VERSION_0,
        VERSION_1,
        VERSION_2
    }
}

/*
 * Two alarm directions: LOW_GOING is 0 and HIGH_GOING is 1.
 */
namespace Lorrotro.Products.PGA.Settings
{
    public enum PGAAlarmDirection
    {
        LOW_GOING,
        HIGH_GOING
    };
}

/*
 * Thirteen output states numbered 0 to 12 by position, so inserting one renumbers every later
 * member.
 */
namespace Lorrotro.Products.PGA.Settings
{
    public enum PGAAlarmOutput
    {
        OFF,
        KEY_BEEP,
        SUCCESS_BEEP,
        ERROR_BEEP,
        LOW_BATT,
        MANDOWN_PREWARN,
        FAULT,
        SEVERITY_LOW,
        SEVERITY_MED,
        SEVERITY_HIGH,
        TEST,
        MANDOWN_FULL,
        REMINDER
    };
}

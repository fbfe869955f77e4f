/*
 * Four alarms with explicit values 0 to 3, and ALARM_MAX follows as 4.
 */
namespace Lorrotro.Products.PGA.Settings
{
    public enum PGAAlarm
    {
        ALARM_1  = 0,
        ALARM_2  = 1,
        ALARM_3  = 2,
        ALARM_4  = 3,
        ALARM_MAX
    }
}

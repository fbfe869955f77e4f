/*
 * Two sensor indexes with explicit values 0 and 1, and MAX_SENSORS follows as 2.
 */
namespace Lorrotro.Products.PGA.Settings
{
    public enum PGASensorID
    {
        SENSOR_1  = 0,
        SENSOR_2  = 1,
        MAX_SENSORS
    };
}

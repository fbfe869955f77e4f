/*
 * Two analog sensor indexes, 0 and 1, and MAX_ANALOG_SENSORS equals 2.
 */
namespace Lorrotro.Products.PGA.Settings
{
    public enum PGAAnalogSensorID
    {
        ANALOG_SENSOR_1 = 0,
        ANALOG_SENSOR_2,
        MAX_ANALOG_SENSORS
    };
}

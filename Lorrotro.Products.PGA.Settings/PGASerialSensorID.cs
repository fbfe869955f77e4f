/*
 * Two serial sensor indexes, 0 and 1, and MAX_SERIAL_SENSORS equals 2.
 */
namespace Lorrotro.Products.PGA.Settings
{
    public enum PGASerialSensorID
    {
        SERIAL_SENSOR_1 = 0,
        SERIAL_SENSOR_2,
        MAX_SERIAL_SENSORS
    };
}

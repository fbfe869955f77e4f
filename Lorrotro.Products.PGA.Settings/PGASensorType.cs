/*
 * Four sensor types numbered 0 to 3, and TYPE_MAX equals 4, which is their count.
 */
namespace Lorrotro.Products.PGA.Settings
{
    public enum PGASensorType
    {
        SENSOR_CO2 = 0,
        SENSOR_O2,
        SENSOR_CO,
        SENSOR_H2,
        TYPE_MAX
    };
}

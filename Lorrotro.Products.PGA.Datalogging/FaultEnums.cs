/*
 * Numeric codes that the diagnostics report uses to turn raw fault-log bytes into readable names.
 * The IncidentSourceEnum_t value of an entry's source byte picks whether its ID byte is cast to
 * ActionsEnum_t, SensorFaultsEnum_t or SystemFaultsEnum_t. PGAFaultID is used instead for one
 * device type. Changing a value changes which name a stored byte prints as.
 */
namespace Lorrotro.Products.PGA.Datalogging
{
    internal enum ActionsEnum_t
    {
        ACT_CAL_LO = 0,
        ACT_CAL_HI = 1,
        ACT_CAL_PASS = 2,
        ACT_CAL_FAIL = 3,
        ACT_WDOG = 4,
        ACT_FATAL = 5,
    }

    internal enum IncidentSourceEnum_t
    {
        SYSTEM_FAULT = 0,
        SENSOR_FAULT = 1,
        DEVICE_ACTION = 2,
    }

    /// <summary>
    /// Casting a byte with no matching member to any of these enums is legal in C#, and ToString
    /// then returns the number itself.
    /// </summary>
    public enum PGAFaultID
    {
        FAULT_UNDEFINED = 0,
        FAULT_FATAL_ERROR = 1,
        FAULT_OEM_COMMS = 2,
        FAULT_SENSOR_CONFIG = 3,
        FAULT_O2_RANGE = 4,
        FAULT_O2_CONNECTION = 5,
        CALIB_O2_FRESH_AIR = 6,
        CALIB_O2_ZERO = 7,
        CALIB_O2_SPAN = 8,
        CALIB_CO2_ZERO = 9,
        CALIB_CO2_SPAN = 10,
        FAULT_CHARGE = 11,
        FAULT_OEM_CRC_OTHER = 12,
        FAULT_OEM_CRC_CONFIG = 13,
        FAULT_OEM_FATAL = 14,
        FAULT_OEM_FAIL = 15,
        FAULT_OEM_LAMP = 16,
        FAULT_OEM_RANGE = 17,
    }

    internal enum SensorFaultsEnum_t
    {
        SEN_FLT_INPUT_UNDER_RANGE = 0,
        SEN_FLT_INPUT_OVER_RANGE = 1,
        SEN_FLT_UNDER_RANGE = 2,
        SEN_FLT_OVER_RANGE = 3,
        SEN_FLT_COMMS = 4,
        SEN_FLT_FAIL = 5,
        SEN_FLT_HARDWARE = 6,
        /// <summary>
        /// SEN_FLT_MAX and SYS_FLT_MAX are counts, so an ID equal to them prints as that name even
        /// though no fault sits there.
        /// </summary>
        SEN_FLT_MAX = 7,
    }

    internal enum SystemFaultsEnum_t
    {
        SYS_FLT_ADC_UNDER_RANGE = 0,
        SYS_FLT_ADC_OVER_RANGE = 1,
        SYS_FLT_CHARGE = 2,
        SYS_FLT_FLASH_CRC = 3,
        SYS_FLT_CONFIG_CRC = 4,
        SYS_FLT_MAX = 5,
    }
}

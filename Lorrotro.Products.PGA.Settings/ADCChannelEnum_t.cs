/*
 * Numbers the channels 0 to 6, and NO_OF_ADC_CHANNELS takes 7, which is their count.
 */
namespace Lorrotro.Products.PGA.Settings
{
    public enum ADCChannelEnum_t
    {
        ADC_VREFINT = 0,
        ADC_THERM0,
        ADC_THERM1,
        ADC_EXT_PWR,
        ADC_O2_THERM,
        ADC_O2,
        ADC_BATT,
        NO_OF_ADC_CHANNELS,
    }
}

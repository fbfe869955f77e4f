/*
 * Six calibration states numbered 0 to 5, where CAL_IDLE is 0 and CAL_UNKNOWN is 5.
 */
namespace Lorrotro.Products.PGA.Settings
{
    public enum PGACalStatus
    {
        CAL_IDLE,
        CAL_PENDING,
        CAL_TIMEOUT_FAIL,
        CAL_FAULT_FAIL,
        CAL_SUCCESS,		
        CAL_UNKNOWN
    };
}

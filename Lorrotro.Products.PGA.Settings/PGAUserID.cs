/*
 * USER_UNKNOWN is 0, user IDs start at 1, and MAX_USERS equals 3.
 */
namespace Lorrotro.Products.PGA.Settings
{
    public enum PGAUserID
    {
        USER_UNKNOWN  = 0,
        USER_ID_0     = 1,
        USER_ID_1     = 2,
        MAX_USERS
    };
}

using System;

namespace Lorrotro.Products.PGA.Conversions
{
    public class PGADateTime
    {
        private static DateTime _PGADateTimeReference = new DateTime(2000,1,1,0,0,0);
        private static DateTime _MaxDateTime = new DateTime(2050,1,1,0,0,0);

        /// <summary>
        /// The counter is seconds since 2000-01-01, so 86400 gives 2000-01-02 00:00:00.
        /// </summary>
        public static DateTime RTCCounterToDateTime(uint PGACounter)
        {
            // convert the raw seconds measurement into a time span.
            TimeSpan TheTimeSpan = new TimeSpan(0,0,(int)PGACounter);

            // combine the time span with the reference to give a date/time.
            return _PGADateTimeReference + TheTimeSpan;
        }

        public static uint DateTimeToRTCCounter(DateTime TheDateTime)
        {
            // if the date is out of range then this will not work.
            if(TheDateTime<_PGADateTimeReference || TheDateTime>_MaxDateTime)
            {
                throw new ArgumentException("Requested date time is invalid for use on PGA");
            }

            // Truncates fractional seconds, so 2000-01-01 00:00:01.9 gives 1. The 2050 upper bound
            // keeps the count well inside uint range.
            return (uint)(TheDateTime-_PGADateTimeReference).TotalSeconds;
        }
    }
}

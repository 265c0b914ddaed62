/*
 * Value type grouping three public, mutable doubles for hours, minutes and seconds.
 */
using System;

namespace PolyImageProNet
{
    public struct GPSTime
    {
        public GPSTime(
            Double dHours,
            Double dMinutes,
            Double dSeconds
        )
        {
            // Each argument is stored as given, with no range checks or carrying between fields.
            hours = dHours;
            minutes = dMinutes;
            seconds = dSeconds;
        }

        public Double hours;
        public Double minutes;
        public Double seconds;
    }
}

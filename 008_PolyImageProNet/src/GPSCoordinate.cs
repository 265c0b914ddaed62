/*
 * Value type grouping three public, mutable doubles for degrees, minutes and seconds.
 */
using System;

namespace PolyImageProNet
{
    public struct GPSCoordinate
    {
        public GPSCoordinate(
            Double dDegrees,
            Double dMinutes,
            Double dSeconds
        )
        {
            // Each argument is stored as given, with no range checks or normalization.
            degrees = dDegrees;
            minutes = dMinutes;
            seconds = dSeconds;
        }

        public Double degrees;
        public Double minutes;
        public Double seconds;
    }
}

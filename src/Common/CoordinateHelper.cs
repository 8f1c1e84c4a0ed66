/*
 * Computes the compass bearing between two locations along a rhumb line.
 */
using System;
using Microsoft.Maui.Devices.Sensors;

namespace KransdarTransport.Common
{
    public class CoordinateHelper
    {
        public static double DegreeBearing(Location pos1, Location pos2)
        {
            var lat1 = pos1.Latitude;
            var lat2 = pos2.Latitude;
            var lon1 = pos1.Longitude;
            var dLon = ToRad(pos2.Longitude - lon1);
            // dPhi is the difference in Mercator-projected latitude, so the bearing holds constant
            // along the path.
            var dPhi = Math.Log(Math.Tan(ToRad(lat2) / 2 + Math.PI / 4) / Math.Tan(ToRad(lat1) / 2 + Math.PI / 4));
            // Wraps the longitude difference into the range minus pi to pi, so a route across the
            // antimeridian takes the short way round.
            if (Math.Abs(dLon) > Math.PI)
                dLon = dLon > 0 ? -(2 * Math.PI - dLon) : (2 * Math.PI + dLon);
            // Atan2 gives degrees from north, clockwise, in the range minus 180 to 180; due east
            // gives 90.
            return ToDegrees(Math.Atan2(dLon, dPhi));
        }
        public static double ToRad(double degrees)
        {
            return degrees * (Math.PI / 180);
        }

        public static double ToDegrees(double radians)
        {
            return radians * 180 / Math.PI;
        }
    }
}

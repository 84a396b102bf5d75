/*
 * Produces random doubles within a range, rounded to a given number of decimals, from one shared
 * Random.
 */
using System;

namespace Talvetix.IPS.Core.Utilities
{
    public static class BeaconReadingGenerator
    {

        static Random _random = new Random();

        static double RandomDouble(double minimum, double maximum, int precision)
        {
            return Math.Round(_random.NextDouble() * (maximum - minimum) + minimum, precision);
        }
    }
}

/*
 * Decimal rounding with midpoints away from zero: 2.345 to two places gives 2.35, and -2.345 gives
 * -2.35.
 */
using System;

namespace WindowsControlLibrary.Misc
{
    public static class FMath
    {
        /// <summary>Kaufmännisch gerundet (5 rundet auf).</summary>
        public static decimal Round(decimal Wert, int Nachkommastellen) => Math.Round(Wert, Nachkommastellen, MidpointRounding.AwayFromZero);
    }
}

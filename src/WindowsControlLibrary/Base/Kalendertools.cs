/*
 * Extension method that returns a date's weekday together with its German name; the array follows
 * DayOfWeek order, with Sunday at index 0.
 */
using System;

namespace WindowsControlLibrary.Base
{
    public static class Kalendertools
    {
        private static readonly string[] namen = { "Sonntag", "Montag", "Dienstag", "Mittwoch", "Donnerstag", "Freitag", "Samstag" };

        public static (DayOfWeek Tag, string Bezeichnung) Wochentag(this DateTime Datum) => (Datum.DayOfWeek, namen[(int)Datum.DayOfWeek]);
    }
}

/*
 * Turns a DateTime into an apostrophe-quoted SQL literal, precise to the second, with invariant
 * digits whatever the current culture.
 */
using System;
using System.Globalization;

namespace DatabaseLibrary.Tools
{
    public static class DbTools
    {
        /// <summary>Das Datum als SQL-Literal in Apostrophen.</summary>
        public static string DateTimeToDBValueApostr(DateTime Datum) => "'" + Datum.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + "'";
    }
}

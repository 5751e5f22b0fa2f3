/*
 * Reads holiday dates from the feiertag table for a date range.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DatabaseLibrary;
using DatabaseLibrary.Tools;

namespace Daten.Mgmt.Kalender
{
    /// <summary>
    /// Start is cut to midnight but Ende keeps its time, so an Ende at midnight excludes that day;
    /// the first column of each row is cast straight to DateTime.
    /// </summary>
    public static class FeiertagTools
    {
        /// <summary>Die Feiertage (Tabelle feiertag) von Start bis vor Ende.</summary>
        public static List<DateTime> GetGültigeFeiertage(DateTime Start, DateTime Ende) =>
            DbConnection.Current.getDataTable($"SELECT dateDatum FROM feiertag WHERE dateDatum >= {DbTools.DateTimeToDBValueApostr(Start.Date)} AND dateDatum < {DbTools.DateTimeToDBValueApostr(Ende)} ORDER BY dateDatum")
                .Rows.Cast<DataRow>().Select(s => (DateTime)s[0]).ToList();
    }
}

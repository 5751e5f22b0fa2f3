/*
 * Loads a whole query result into memory on construction and walks it with a row cursor, either
 * through Read() or through EOF and Next(); the typed getters read the current row.
 */
using System;
using System.Data;

namespace DatabaseLibrary
{
    /// <summary>
    /// Ergebnis einer Abfrage, vollständig geladen; wird mit Read() oder EOF/Next() durchlaufen.
    /// </summary>
    public class ZephirDataTable : IDisposable
    {
        private readonly DataTable tabelle;
        private int zeile;
        private bool gelesen;

        public ZephirDataTable(DbConnection Verbindung, string sql)
        {
            tabelle = Verbindung.getDataTable(sql);
        }

        public bool EOF => zeile >= tabelle.Rows.Count;

        public void Next() => zeile++;

        public bool Read()
        {
            // The first Read() stays on row 0 and each later one advances first, so a while
            // (Read()) loop visits every row once.
            if (gelesen) Next();
            gelesen = true;
            return !EOF;
        }

        private object Wert(string Spalte) => tabelle.Rows[zeile][Spalte];

        public int GetInt32(string Spalte) => Convert.ToInt32(Wert(Spalte));
        /// <summary>
        /// A NULL reads as 0 here and as null in GetString; GetInt32 and GetDateTime have no NULL
        /// case.
        /// </summary>
        public decimal GetDecimal(string Spalte) => Wert(Spalte) is DBNull ? 0 : Convert.ToDecimal(Wert(Spalte));
        public string GetString(string Spalte) => Wert(Spalte) is DBNull ? null : Convert.ToString(Wert(Spalte));
        public DateTime GetDateTime(string Spalte) => Convert.ToDateTime(Wert(Spalte));

        public void Dispose() { }
    }
}

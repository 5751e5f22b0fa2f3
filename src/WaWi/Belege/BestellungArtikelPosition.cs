/*
 * Purchase line item read from table bestellungartikelpositionen, keyed by
 * BestellungArtikelPositionenID, with its position type and its requested and confirmed due dates.
 */
using System;
using System.Data;
using DatabaseLibrary.Base;
using WaWi.Belege.Interfaces;
using WindowsControlLibrary.Base;

namespace WaWi.Belege
{
    /// <summary>
    /// Artikelposition eines Einkaufbelegs (Mengen in Verkaufseinheiten).
    /// </summary>
    public class BestellungArtikelPosition : Datensatz, IArtikelPosition
    {
        protected override string Tabelle => "bestellungartikelpositionen";
        protected override string Schlüsselspalte => "BestellungArtikelPositionenID";

        public PositionsTyp PositionsTyp { get; set; }

        /// <summary>Angefragter Liefertermin.</summary>
        public DatumWert FälligkeitsDatum { get; set; }

        /// <summary>Vom Lieferanten bestätigter Liefertermin.</summary>
        public DatumWert FälligkeitsDatumBestätigt { get; set; }

        protected override void Lesen(DataRow Zeile)
        {
            // Plain enum cast; values other than 0 stay unnamed numbers.
            PositionsTyp = (PositionsTyp)Wert<int>(Zeile, "epositionstyp");
            FälligkeitsDatum = Wert<DateTime?>(Zeile, "dateLieferfrist");
            // Null DatumWert when the column holds no date.
            FälligkeitsDatumBestätigt = Wert<DateTime?>(Zeile, "dateFaellig2");
        }
    }
}

/*
 * A rough-scheduling row in grobterminierungposition, which adds a duration in days (fpDauer) to
 * the shared position columns. GrobterminierungHelper fills the duration and dates.
 * IsGrobTerminiert is true as soon as the order has any row.
 */
using System.Collections.Generic;
using System.Data;
using DatabaseLibrary;
using PPS.Fertigungsaufträge;

namespace PPS.Planung.Terminierung.Grobterminierung
{
    /// <summary>
    /// Grob terminierter Arbeitsgang eines Fertigungsauftrags mit seiner Dauer in Tagen.
    /// </summary>
    public class GrobterminierungPosition : TerminierungPosition<GrobterminierungPosition>
    {
        protected override string Tabelle => "grobterminierungposition";

        public decimal Dauer { get; set; }

        protected override void Lesen(DataRow Zeile)
        {
            // The base reads the shared columns first, and this class adds only its own.
            base.Lesen(Zeile);
            Dauer = Wert<decimal>(Zeile, "fpDauer");
        }

        protected override void Schreiben(IDictionary<string, object> Spalten)
        {
            base.Schreiben(Spalten);
            // Dauer is stored as a decimal, so part days are kept.
            Spalten["fpDauer"] = Dauer;
        }

        public static bool IsGrobTerminiert(Fertigungsauftrag Fertigungsauftrag, DbConnection DBConnection) => IsTerminiert(Fertigungsauftrag, DBConnection);
    }
}

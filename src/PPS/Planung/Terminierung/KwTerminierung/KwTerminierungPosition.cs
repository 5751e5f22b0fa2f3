/*
 * A calendar-week scheduling row in kwterminierungposition, which adds a count of whole weeks to
 * the shared position columns. KwTerminierungHelper sets Wochen and derives the dates.
 * IsKwTerminiert checks for any row.
 */
using System.Collections.Generic;
using System.Data;
using DatabaseLibrary;
using PPS.Fertigungsaufträge;

namespace PPS.Planung.Terminierung.KwTerminierung
{
    /// <summary>
    /// Arbeitsgang eines Fertigungsauftrags, terminiert auf ganze Kalenderwochen.
    /// </summary>
    public class KwTerminierungPosition : TerminierungPosition<KwTerminierungPosition>
    {
        protected override string Tabelle => "kwterminierungposition";

        /// <summary>
        /// For example, 2 means the position starts on the Monday one week before the Monday of its
        /// end week.
        /// </summary>
        public int Wochen { get; set; }

        protected override void Lesen(DataRow Zeile)
        {
            base.Lesen(Zeile);
            Wochen = Wert<int>(Zeile, "Wochen");
        }

        protected override void Schreiben(IDictionary<string, object> Spalten)
        {
            base.Schreiben(Spalten);
            Spalten["Wochen"] = Wochen;
        }

        public static bool IsKwTerminiert(Fertigungsauftrag Fertigungsauftrag, DbConnection DBConnection) => IsTerminiert(Fertigungsauftrag, DBConnection);
    }
}

/*
 * Calculation basis row per technology position. Lesen reads the position ID and turns the
 * outsourcing supplier ID into a KalkFremdleistung.
 */
using System.Data;
using DatabaseLibrary.Base;

namespace PPS.Planung.Technologien.Kalkulation.Datenklassen
{
    /// <summary>
    /// Kalkulationsgrundlage einer Technologieposition; bei Fremdleistung mit dem kalkulierten Lieferanten.
    /// </summary>
    public class KalkAGGrundlagen : Datensatz
    {
        protected override string Tabelle => "kalkaggrundlagen";

        public int TechnologiePositionID { get; set; }
        public KalkFremdleistung KalkFremdleistung { get; set; }

        protected override void Lesen(DataRow Zeile)
        {
            TechnologiePositionID = Wert<int>(Zeile, "TechnologiePositionID");
            var lieferantenID = Wert<int>(Zeile, "FremdLieferantenID");
            // A supplier ID of 0 leaves KalkFremdleistung null. Otherwise only LieferantenID is
            // set on the new object.
            KalkFremdleistung = lieferantenID == 0 ? null : new KalkFremdleistung { LieferantenID = lieferantenID };
        }
    }
}

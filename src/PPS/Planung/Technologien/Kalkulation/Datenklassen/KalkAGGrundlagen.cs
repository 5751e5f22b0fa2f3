using System.Collections.Generic;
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

        public int TechnologieID { get; set; }
        public int TechnologiePositionID { get; set; }
        public KalkFremdleistung KalkFremdleistung { get; set; }

        internal static List<KalkAGGrundlagen> ZuTechnologie(int TechnologieID) => LadeListe<KalkAGGrundlagen>($"TechnologieID = {TechnologieID}");

        protected override void Lesen(DataRow Zeile)
        {
            TechnologieID = Wert<int>(Zeile, "TechnologieID");
            TechnologiePositionID = Wert<int>(Zeile, "TechnologiePositionID");
            var lieferantenID = Wert<int>(Zeile, "FremdLieferantenID");
            KalkFremdleistung = lieferantenID == 0 ? null : new KalkFremdleistung { LieferantenID = lieferantenID };
        }

        protected override void Schreiben(IDictionary<string, object> Spalten)
        {
            Spalten["TechnologieID"] = TechnologieID;
            Spalten["TechnologiePositionID"] = TechnologiePositionID;
            Spalten["FremdLieferantenID"] = KalkFremdleistung?.LieferantenID ?? 0;
        }
    }
}

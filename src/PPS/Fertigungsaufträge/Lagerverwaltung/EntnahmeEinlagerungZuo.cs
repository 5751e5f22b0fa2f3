using System.Data;
using DatabaseLibrary.Base;
using PPS.Planung;
using WindowsControlLibrary.SpecialControls.Einheiten;

namespace PPS.Fertigungsaufträge.Lagerverwaltung
{
    /// <summary>
    /// Eine Entnahme vom Lager für eine Fertigungsauftragsposition auf einem Materialentnahmeschein.
    /// </summary>
    public class EntnahmeEinlagerungZuo : Datensatz
    {
        protected override string Tabelle => "entnahmeeinlagerungzuo";

        public int PositionID { get; set; }
        /// <summary>Die Position zu PositionID; der Druck setzt sie aus den Positionen des Auftrags.</summary>
        public FertigungsauftragPosition Auftragsposition { get; set; }
        public int EntnahmeVorschlagID { get; set; }
        public WertEinheit Menge { get; set; }
        public string LagerPlatzBezeichnungKomplett { get; set; }

        protected override void Lesen(DataRow Zeile)
        {
            PositionID = Wert<int>(Zeile, "PositionID");
            EntnahmeVorschlagID = Wert<int>(Zeile, "EntnahmevorschlagID");
            Menge = Einheitenspalte.Lesen(Zeile, "fpMenge");
            LagerPlatzBezeichnungKomplett = Wert<string>(Zeile, "LagerPlatzBezeichnungKomplett");
        }
    }
}

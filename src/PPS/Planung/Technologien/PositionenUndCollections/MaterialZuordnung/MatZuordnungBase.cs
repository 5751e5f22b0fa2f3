using System.Data;
using DatabaseLibrary.Base;
using WaWi.Artikel.Lagerverwaltung;

namespace PPS.Planung.Technologien.PositionenUndCollections.MaterialZuordnung
{
    /// <summary>
    /// Zuordnung von Material oder einer Baugruppe zu einer Technologieposition.
    /// </summary>
    public abstract class MatZuordnungBase : Datensatz
    {
        public int TechPosID { get; set; }
        public string Bezeichnung { get; set; }
        public string Bemerkung { get; set; }

        /// <summary>Lagerbereich, aus dem entnommen wird.</summary>
        public int LagerBereichID { get; set; }

        /// <summary>Die ID, auf die FertigungsauftragPosition.TechPosMatZuordnungID verweist.</summary>
        public int MatZuOrdnungID => ID;

        public LagerBereich GetLagerBereich() => LagerBereichID == 0 ? null : new LagerBereich(LagerBereichID);

        protected override void Lesen(DataRow Zeile)
        {
            TechPosID = Wert<int>(Zeile, "TechPosID");
            Bezeichnung = Wert<string>(Zeile, "Bezeichnung");
            Bemerkung = Wert<string>(Zeile, "Bemerkung");
            LagerBereichID = Wert<int>(Zeile, "LagerBereichID");
        }
    }
}

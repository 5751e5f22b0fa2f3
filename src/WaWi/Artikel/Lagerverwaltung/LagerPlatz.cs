using System.Collections.Generic;
using System.Data;
using DatabaseLibrary.Base;

namespace WaWi.Artikel.Lagerverwaltung
{
    /// <summary>
    /// Lagerplatz in einem Lagerbereich.
    /// </summary>
    public class LagerPlatz : Datensatz
    {
        protected override string Tabelle => "lagerplatz";

        public LagerPlatz() { }
        public LagerPlatz(int ID) : base(ID) { }

        public int LagerBereichID { get; set; }
        public string Nummer { get; set; }
        public string Bezeichnung { get; set; }

        public LagerBereich LagerBereich => LagerBereichID == 0 ? null : new LagerBereich(LagerBereichID);
        public Lager Lager => LagerBereich?.Lager;

        /// <summary>Lager-, Bereichs- und Platznummer, z. B. "L1-B2-P3".</summary>
        public string FullNumber => $"{Lager?.Nummer}-{LagerBereich?.Nummer}-{Nummer}";
        public string FullName => $"{Lager?.Bezeichnung} / {LagerBereich?.Bezeichnung} / {Bezeichnung}";

        protected override void Lesen(DataRow Zeile)
        {
            LagerBereichID = Wert<int>(Zeile, "LagerBereichID");
            Nummer = Wert<string>(Zeile, "Nummer");
            Bezeichnung = Wert<string>(Zeile, "Bezeichnung");
        }

        protected override void Schreiben(IDictionary<string, object> Spalten)
        {
            Spalten["LagerBereichID"] = LagerBereichID;
            Spalten["Nummer"] = Nummer;
            Spalten["Bezeichnung"] = Bezeichnung;
        }
    }
}

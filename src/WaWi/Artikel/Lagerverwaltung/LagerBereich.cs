using System.Collections.Generic;
using System.Data;
using DatabaseLibrary.Base;

namespace WaWi.Artikel.Lagerverwaltung
{
    /// <summary>
    /// Bereich eines Lagers.
    /// </summary>
    public class LagerBereich : Datensatz
    {
        protected override string Tabelle => "lagerbereich";

        public LagerBereich() { }
        public LagerBereich(int ID) : base(ID) { }

        public int LagerID { get; set; }
        public string Nummer { get; set; }
        public string Bezeichnung { get; set; }
        public int DefaultLagerPlatzID { get; set; }

        public Lager Lager => LagerID == 0 ? null : new Lager(LagerID);
        public LagerPlatz DefaultLagerPlatz => DefaultLagerPlatzID == 0 ? null : new LagerPlatz(DefaultLagerPlatzID);

        protected override void Lesen(DataRow Zeile)
        {
            LagerID = Wert<int>(Zeile, "LagerID");
            Nummer = Wert<string>(Zeile, "Nummer");
            Bezeichnung = Wert<string>(Zeile, "Bezeichnung");
            DefaultLagerPlatzID = Wert<int>(Zeile, "DefaultLagerPlatzID");
        }

        protected override void Schreiben(IDictionary<string, object> Spalten)
        {
            Spalten["LagerID"] = LagerID;
            Spalten["Nummer"] = Nummer;
            Spalten["Bezeichnung"] = Bezeichnung;
            Spalten["DefaultLagerPlatzID"] = DefaultLagerPlatzID;
        }
    }
}

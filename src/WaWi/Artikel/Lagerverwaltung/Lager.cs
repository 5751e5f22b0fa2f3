using System.Collections.Generic;
using System.Data;
using DatabaseLibrary.Base;

namespace WaWi.Artikel.Lagerverwaltung
{
    /// <summary>
    /// Lager, gegliedert in Lagerbereiche mit Lagerplätzen.
    /// </summary>
    public class Lager : Datensatz
    {
        protected override string Tabelle => "lager";

        public Lager() { }
        public Lager(int ID) : base(ID) { }

        public string Nummer { get; set; }
        public string Bezeichnung { get; set; }
        public int DefaultBereichID { get; set; }

        public LagerBereich DefaultBereich => DefaultBereichID == 0 ? null : new LagerBereich(DefaultBereichID);

        protected override void Lesen(DataRow Zeile)
        {
            Nummer = Wert<string>(Zeile, "Nummer");
            Bezeichnung = Wert<string>(Zeile, "Bezeichnung");
            DefaultBereichID = Wert<int>(Zeile, "DefaultBereichID");
        }

        protected override void Schreiben(IDictionary<string, object> Spalten)
        {
            Spalten["Nummer"] = Nummer;
            Spalten["Bezeichnung"] = Bezeichnung;
            Spalten["DefaultBereichID"] = DefaultBereichID;
        }
    }
}

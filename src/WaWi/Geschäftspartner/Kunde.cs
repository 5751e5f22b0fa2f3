using System.Collections.Generic;
using System.Data;
using DatabaseLibrary.Base;

namespace WaWi.Geschäftspartner
{
    /// <summary>
    /// Kunde (Geschäftspartner des Verkaufs und der Kundenbeistellungen).
    /// </summary>
    public class Kunde : Datensatz
    {
        protected override string Tabelle => "kunde";

        public Kunde() { }
        public Kunde(int ID) : base(ID) { }

        public int Nummer { get; set; }
        public string FirmBez1 { get; set; }

        protected override void Lesen(DataRow Zeile)
        {
            Nummer = Wert<int>(Zeile, "Nummer");
            FirmBez1 = Wert<string>(Zeile, "FirmBez1");
        }

        protected override void Schreiben(IDictionary<string, object> Spalten)
        {
            Spalten["Nummer"] = Nummer;
            Spalten["FirmBez1"] = FirmBez1;
        }
    }
}

using System.Collections.Generic;
using System.Data;
using DatabaseLibrary.Base;

namespace WaWi.Pakete
{
    /// <summary>
    /// Packplan: wie ein Artikel in Stufen verpackt wird.
    /// </summary>
    public class Packplan : Datensatz
    {
        protected override string Tabelle => "packplan";

        public Packplan() { }
        public Packplan(int ID) : base(ID) { }

        public string Nummer { get; set; }
        public string Bezeichnung { get; set; }

        public List<PackplanPosition> Positionen => LadeListe<PackplanPosition>($"PackplanID = {ID}");

        protected override void Lesen(DataRow Zeile)
        {
            Nummer = Wert<string>(Zeile, "Nummer");
            Bezeichnung = Wert<string>(Zeile, "Bezeichnung");
        }

        protected override void Schreiben(IDictionary<string, object> Spalten)
        {
            Spalten["Nummer"] = Nummer;
            Spalten["Bezeichnung"] = Bezeichnung;
        }
    }
}

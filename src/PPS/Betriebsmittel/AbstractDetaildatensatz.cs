using System.Collections.Generic;
using System.Data;
using DatabaseLibrary.Base;

namespace PPS.Betriebsmittel
{
    /// <summary>
    /// Stammdatensatz mit Nummer und Bezeichnung (Grundlage der Ressourcen).
    /// </summary>
    public abstract class AbstractDetaildatensatz : Datensatz
    {
        protected AbstractDetaildatensatz() { }
        protected AbstractDetaildatensatz(int ID) : base(ID) { }

        public string Nummer { get; set; }
        public string Bezeichnung { get; set; }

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

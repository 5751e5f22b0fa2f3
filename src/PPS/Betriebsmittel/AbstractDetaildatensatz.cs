using System.Data;
using DatabaseLibrary.Base;

namespace PPS.Betriebsmittel
{
    /// <summary>
    /// Stammdatensatz mit Nummer und Bezeichnung (Grundlage der Ressourcen, Werkbereiche, Lager und Packpläne).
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
    }
}

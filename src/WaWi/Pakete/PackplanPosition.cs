using System.Data;
using DatabaseLibrary.Base;

namespace WaWi.Pakete
{
    /// <summary>
    /// Stufe eines Packplans: eine Verpackung und wie viel vom Artikel sie aufnimmt.
    /// </summary>
    public class PackplanPosition : Datensatz
    {
        protected override string Tabelle => "packplanposition";

        public int Nummer { get; set; }

        /// <summary>Sachnummer der Verpackung.</summary>
        public string Sachnummer { get; set; }
        public string Bezeichnung { get; set; }
        public string Verpackungstyp { get; set; }
        public string Verpackungeinheit { get; set; }

        /// <summary>Menge des Artikels je Verpackung.</summary>
        public decimal Inhaltmenge { get; set; }
        public bool Neuerabschnitt { get; set; }
        public string Anweisungstext { get; set; }

        /// <summary>Anzahl Verpackungen für die Menge der Packanweisung.</summary>
        public decimal Verpackungmenge { get; set; }
        public string Inhalteinheit { get; set; }

        protected override void Lesen(DataRow Zeile)
        {
            Nummer = Wert<int>(Zeile, "Nummer");
            Sachnummer = Wert<string>(Zeile, "Sachnummer");
            Bezeichnung = Wert<string>(Zeile, "Bezeichnung");
            Verpackungstyp = Wert<string>(Zeile, "Verpackungstyp");
            Verpackungeinheit = Wert<string>(Zeile, "Verpackungeinheit");
            Inhaltmenge = Wert<decimal>(Zeile, "fpInhaltmenge");
            Neuerabschnitt = Wert<bool>(Zeile, "Neuerabschnitt");
            Anweisungstext = Wert<string>(Zeile, "Anweisungstext");
        }
    }
}

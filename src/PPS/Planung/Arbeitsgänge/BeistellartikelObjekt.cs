using System.Collections.Generic;
using System.Data;
using DatabaseLibrary.Base;
using WaWi.Artikel.Artikelstamm;

namespace PPS.Planung.Arbeitsgänge
{
    /// <summary>
    /// Artikel, der dem Lieferanten einer Fremdleistung beigestellt wird.
    /// </summary>
    public class BeistellartikelObjekt : Datensatz
    {
        protected override string Tabelle => "beistellartikelobjekt";

        public int ArbeitsgangID { get; set; }
        public int Typ { get; set; }
        public int VariantenID { get; set; }
        public string Artikelnummer2 { get; set; }
        public string Bezeichnung { get; set; }
        public decimal Menge { get; set; }
        public string Einheit { get; set; }

        /// <summary>Menge je Auftrag statt je Stück.</summary>
        public bool MengeFix { get; set; }

        public Variante Artikel => Variante.Load(VariantenID);

        internal static List<BeistellartikelObjekt> ZuArbeitsgang(int ArbeitsgangID) => LadeListe<BeistellartikelObjekt>($"ArbeitsgangID = {ArbeitsgangID}");

        protected override void Lesen(DataRow Zeile)
        {
            ArbeitsgangID = Wert<int>(Zeile, "ArbeitsgangID");
            Typ = Wert<int>(Zeile, "eTyp");
            VariantenID = Wert<int>(Zeile, "VariantenID");
            Artikelnummer2 = Wert<string>(Zeile, "Artikelnummer2");
            Bezeichnung = Wert<string>(Zeile, "Bezeichnung");
            Menge = Wert<decimal>(Zeile, "fpMenge");
            Einheit = Wert<string>(Zeile, "Einheit");
            MengeFix = Wert<bool>(Zeile, "MengeFix");
        }

        protected override void Schreiben(IDictionary<string, object> Spalten)
        {
            Spalten["ArbeitsgangID"] = ArbeitsgangID;
            Spalten["eTyp"] = Typ;
            Spalten["VariantenID"] = VariantenID;
            Spalten["Artikelnummer2"] = Artikelnummer2;
            Spalten["Bezeichnung"] = Bezeichnung;
            Spalten["fpMenge"] = Menge;
            Spalten["Einheit"] = Einheit;
            Spalten["MengeFix"] = MengeFix;
        }
    }
}

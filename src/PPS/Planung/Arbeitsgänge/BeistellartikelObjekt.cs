/*
 * Read-only record of an article provided to the supplier of an outsourced operation, loaded
 * through Arbeitsgang.Beistellungen. Lesen maps the columns of beistellartikelobjekt, and Artikel
 * resolves the variant from VariantenID.
 */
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

        public int Typ { get; set; }
        public int VariantenID { get; set; }
        public string Artikelnummer2 { get; set; }
        public string Bezeichnung { get; set; }
        public decimal Menge { get; set; }
        public string Einheit { get; set; }

        /// <summary>Menge je Auftrag statt je Stück.</summary>
        public bool MengeFix { get; set; }

        /// <summary>
        /// Calls Variante.Load on every access; nothing is cached.
        /// </summary>
        public Variante Artikel => Variante.Load(VariantenID);

        protected override void Lesen(DataRow Zeile)
        {
            Typ = Wert<int>(Zeile, "eTyp");
            VariantenID = Wert<int>(Zeile, "VariantenID");
            Artikelnummer2 = Wert<string>(Zeile, "Artikelnummer2");
            Bezeichnung = Wert<string>(Zeile, "Bezeichnung");
            // Menge is read as a bare decimal; its unit is held separately as text in Einheit.
            Menge = Wert<decimal>(Zeile, "fpMenge");
            Einheit = Wert<string>(Zeile, "Einheit");
            MengeFix = Wert<bool>(Zeile, "MengeFix");
        }
    }
}

/*
 * Base article read from table basisartikel: drawing number, version, type, supplier, default
 * variant, and two units with the factor between them. Related objects are built on each access
 * from their stored IDs, and 0 means none. The factor converts quantities both ways between PPS
 * units and sales units.
 */
using System;
using System.Data;
using DatabaseLibrary.Base;
using WaWi.Geschäftspartner;
using WindowsControlLibrary.Base;
using WindowsControlLibrary.SpecialControls.Einheiten;

namespace WaWi.Artikel.Artikelstamm
{
    /// <summary>
    /// Basisartikel mit seinen Einheiten; gelagert und bestellt werden seine Varianten.
    /// </summary>
    public class Basisartikel : Datensatz
    {
        protected override string Tabelle => "basisartikel";

        public Basisartikel(int ID) : base(ID) { }

        public string Zeichnungsnummer { get; set; }
        public string Version { get; set; }
        public DatumWert VersionVon { get; set; }
        public ArtikelTyp ArtikelTyp { get; set; }
        public int LieferantID { get; set; }
        public int DefaultVariantenID { get; set; }
        public Einheit PPSEinheit { get; set; }
        public Einheit VkEinheit { get; set; }

        /// <summary>Verkaufseinheiten je PPS-Einheit.</summary>
        public decimal FaktorPpsZuVk { get; set; } = 1;

        /// <summary>
        /// Second name for VkEinheit; both return the same object.
        /// </summary>
        public Einheit VKEinheit => VkEinheit;
        /// <summary>
        /// A new Lieferant is built on every access; ID 0 gives null.
        /// </summary>
        public Lieferant Lieferant => LieferantID == 0 ? null : new Lieferant(LieferantID);
        public Variante DefaultVariante => DefaultVariantenID == 0 ? null : Variante.Load(DefaultVariantenID);

        /// <summary>
        /// E.g. with factor 12, 3 PPS units give 36 sales units.
        /// </summary>
        public decimal PpsEinheitZuVkEinheit(decimal Menge) => Menge * FaktorPpsZuVk;
        /// <summary>
        /// The inverse: with factor 12, 36 sales units give 3. A factor of 0 read from the row
        /// makes this decimal division throw.
        /// </summary>
        public decimal VkEinheitZuPpsEinheit(decimal Menge) => Menge / FaktorPpsZuVk;

        /// <summary>
        /// ID 0 stands for no unit and skips the table lookup.
        /// </summary>
        private static Einheit EinheitLesen(int ID) => ID == 0 ? null : EinheitenTabelle.GetEinheitByID(ID);

        protected override void Lesen(DataRow Zeile)
        {
            Zeichnungsnummer = Wert<string>(Zeile, "Zeichnungsnummer");
            Version = Wert<string>(Zeile, "Version");
            // A missing date, as a null DateTime?, becomes a null DatumWert through the implicit
            // conversion.
            VersionVon = Wert<DateTime?>(Zeile, "dateVersionVon");
            // An unknown ID leaves ArtikelTyp null.
            ArtikelTyp = EnumWrapper.GetByID<ArtikelTyp>(Wert<int>(Zeile, "eArtikelTyp"));
            LieferantID = Wert<int>(Zeile, "LieferantID");
            DefaultVariantenID = Wert<int>(Zeile, "DefaultVariantenID");
            PPSEinheit = EinheitLesen(Wert<int>(Zeile, "PpsEinheitID"));
            VkEinheit = EinheitLesen(Wert<int>(Zeile, "VkEinheitID"));
            // Replaces the initializer's default of 1 with whatever the column holds.
            FaktorPpsZuVk = Wert<decimal>(Zeile, "fpFaktorPpsZuVk");
        }
    }
}

/*
 * Links a variant to a packing plan through a row of table packplanzuordnung.
 */
using System.Data;
using DatabaseLibrary.Base;
using WaWi.Artikel.Artikelstamm;

namespace WaWi.Pakete
{
    /// <summary>
    /// Ordnet einer Variante ihren Packplan zu.
    /// </summary>
    public class PackplanZuordnung : Datensatz
    {
        protected override string Tabelle => "packplanzuordnung";

        public PackplanZuordnung(int ID) : base(ID) { }

        public int PackplanID { get; set; }
        public int VariantenID { get; set; }

        /// <summary>
        /// ID 0 gives null; otherwise a new Packplan is built on each access.
        /// </summary>
        public Packplan Packplan => PackplanID == 0 ? null : new Packplan(PackplanID);
        /// <summary>
        /// No check for 0: Load runs for any VariantenID.
        /// </summary>
        public Variante Artikel => Variante.Load(VariantenID);

        protected override void Lesen(DataRow Zeile)
        {
            PackplanID = Wert<int>(Zeile, "PackplanID");
            VariantenID = Wert<int>(Zeile, "VariantenID");
        }
    }
}

/*
 * Material assignment row. Lesen first lets MatZuordnungBase fill the shared columns, then reads
 * the variant, the two quantities as value-with-unit pairs and the two flags. The article is
 * loaded lazily and supplies the print name when no own description is set.
 */
using System.Data;
using WaWi.Artikel.Artikelstamm;
using WindowsControlLibrary.SpecialControls.Einheiten;

namespace PPS.Planung.Technologien.PositionenUndCollections.MaterialZuordnung
{
    /// <summary>
    /// Material (Artikelvariante), das eine Technologieposition verbraucht: je Stück (MengeVar) und je Auftrag (MengeFix).
    /// </summary>
    public class MaterialPosition : MatZuordnungBase
    {
        protected override string Tabelle => "materialposition";

        private Variante artikel;

        public int VariantenID { get; set; }
        public WertEinheit MengeVar { get; set; }
        public WertEinheit MengeFix { get; set; }

        /// <summary>Direkt bestellt, nicht aus dem Lager.</summary>
        public bool IsDirektArtikel { get; set; }

        /// <summary>Vom Kunden beigestellt.</summary>
        public bool IsKundenbeistellung { get; set; }

        /// <summary>
        /// An ID of 0 gives null. Since null is not cached, the check repeats on each access, but
        /// nothing is loaded.
        /// </summary>
        public Variante Artikel => artikel ??= VariantenID == 0 ? null : Variante.Load(VariantenID);
        /// <summary>
        /// The own Bezeichnung wins; if it is empty, the article's is used, and when both are
        /// missing the result is null.
        /// </summary>
        public string PrintBezeichnung => string.IsNullOrEmpty(Bezeichnung) ? Artikel?.Bezeichnung : Bezeichnung;

        protected override void Lesen(DataRow Zeile)
        {
            base.Lesen(Zeile);
            VariantenID = Wert<int>(Zeile, "VariantenID");
            // Either quantity is null when its value column is DBNull.
            MengeVar = Einheitenspalte.Lesen(Zeile, "fpMengeVar");
            MengeFix = Einheitenspalte.Lesen(Zeile, "fpMengeFix");
            IsDirektArtikel = Wert<bool>(Zeile, "IsDirektArtikel");
            IsKundenbeistellung = Wert<bool>(Zeile, "IsKundenbeistellung");
        }
    }
}

using System;

namespace WaWi.Artikel.Lagerverwaltung
{
    /// <summary>
    /// Offene Bestellposition einer Variante mit ihrem Liefertermin und der noch offenen Menge.
    /// </summary>
    public class BestellungenInfo
    {
        public int Belegnummer { get; set; }

        /// <summary>Angefragter Liefertermin.</summary>
        public DateTime DateLieferdatum { get; set; }

        /// <summary>Bestätigter Liefertermin; default, wenn nicht bestätigt.</summary>
        public DateTime DateBestätigt { get; set; }

        public DateTime DateLieferOderBestätigt => DateBestätigt == default ? DateLieferdatum : DateBestätigt;

        /// <summary>Noch nicht gelieferte Menge in Verkaufseinheiten.</summary>
        public decimal WarenrestVKE { get; set; }
    }
}

namespace WaWi.Artikel.Lagerverwaltung
{
    /// <summary>
    /// Bestand und reservierte Menge einer Variante (in Verkaufseinheiten).
    /// </summary>
    public class LagerInfo
    {
        public decimal Bestand { get; set; }
        public decimal Reserviert { get; set; }

        /// <summary>Frei verwendbar für den Aufrufer (die Terminierung merkt sich hier die Bestellungen).</summary>
        public object Tag { get; set; }
    }
}

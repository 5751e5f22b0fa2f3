namespace PPS.Ressourcen
{
    /// <summary>
    /// Kostensätze einer Ressource: fix je Einsatz und je Minute Rüsten, Personal- bzw. Maschinenzeit.
    /// </summary>
    public class Kostenobjekt
    {
        /// <summary>
        /// Charged once per use, unlike the three per-minute rates below.
        /// </summary>
        public decimal KostenFix { get; set; }
        public decimal KostenTS { get; set; }
        public decimal KostenTWP { get; set; }
        public decimal KostenTMP { get; set; }
    }
}

namespace PPS.Planung.Technologien.Kalkulation.Datenklassen
{
    /// <summary>
    /// Kalkulierte Fremdleistung einer Technologieposition.
    /// </summary>
    public class KalkFremdleistung
    {
        /// <summary>Lieferant, mit dem kalkuliert wurde.</summary>
        public int LieferantenID { get; set; }
    }
}

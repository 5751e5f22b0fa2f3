/*
 * Numeric mask and submask codes that Tools.EncodeID packs into form numbers.
 */
namespace FormularModul
{
    /// <summary>
    /// Masken und Untermasken, unter denen die Formulare abgelegt sind.
    /// </summary>
    public static class Formularmasken
    {
        public enum Maske
        {
            BDE_PPS = 1,
            Fertigungsauftrag = 2,
            /// <summary>
            /// Produktion shares 2 with Fertigungsauftrag, so Lohnliste is 3 and Ressource 5; for
            /// example, PPSModul 2, Lohnliste 3, Lohnschein 3 and variant 1 encode as 2030301.
            /// </summary>
            Produktion = 2,
            Lohnliste,
            Materialscheine,
            Ressource
        }

        public enum SubMaske
        {
            BDE_PPS_Ausdruck = 1,
            Produktion_Produktion_Auftrag_Drucken = 2,
            Lohnschein,
            Etikettendruck_PPS,
            Fehlersammelkarte,
            Qualitaetskontrolle,
            LohnListeWerkbereich,
            Materialentnahmeschein,
            /// <summary>
            /// The explicit 9 equals the value the sequence reaches after Materialentnahmeschein
            /// (8); Materialliste is then 10 and Ressourcen 13.
            /// </summary>
            Produktion_Packliste_Komponenten_Drucken = 9,
            Materialliste,
            MaterialListeMitUA,
            Produktion_Produktion_Aufsplitten_Werkbereich,
            Ressourcen
        }
    }
}

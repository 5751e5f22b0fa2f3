/*
 * Fixed set of step kinds for a booking, each a single static instance with an ID and a label.
 * IsFremdleistung compares against the Fremdleistung instance.
 */
using WindowsControlLibrary.Base;

namespace PPS.Planung.Terminierung
{
    /// <summary>
    /// Schritt einer Belegung; die IDs sind die Codes von laufendezeiterfassung.eArbeitsschritt.
    /// </summary>
    public class Arbeitsschritt : EnumWrapper
    {
        public static readonly Arbeitsschritt Rüsten = new Arbeitsschritt(1, "Rüsten");
        public static readonly Arbeitsschritt Durchlauf = new Arbeitsschritt(2, "Durchlauf");
        public static readonly Arbeitsschritt DurchlaufMaschine = new Arbeitsschritt(3, "Durchlauf Maschine");
        public static readonly Arbeitsschritt DurchlaufArbeitskraft = new Arbeitsschritt(4, "Durchlauf Arbeitskraft");
        public static readonly Arbeitsschritt Fremdleistung = new Arbeitsschritt(5, "Fremdleistung");
        public static readonly Arbeitsschritt Unterauftrag = new Arbeitsschritt(6, "Unterauftrag");

        private Arbeitsschritt(int ID, string Bezeichnung) : base(ID, Bezeichnung) { }

        public bool IsFremdleistung => this == Fremdleistung;
        /// <summary>
        /// Everything except Fremdleistung counts as own work, including Unterauftrag.
        /// </summary>
        public bool IsEigenleistung => !IsFremdleistung;
    }
}

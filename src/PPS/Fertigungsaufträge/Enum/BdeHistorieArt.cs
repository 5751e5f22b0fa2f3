/*
 * A fixed set of four kinds of BDE entry, each an EnumWrapper instance with an ID and a display
 * text.
 */
using WindowsControlLibrary.Base;

namespace PPS.Fertigungsaufträge.Enum
{
    /// <summary>
    /// Art einer BDE-Meldung (arbeitsgangstatus.eStatus).
    /// </summary>
    public class BdeHistorieArt : EnumWrapper
    {
        public static readonly BdeHistorieArt ZeiterfassungTS = new BdeHistorieArt(1, "Zeiterfassung Rüsten");
        public static readonly BdeHistorieArt ZeiterfassungTP = new BdeHistorieArt(2, "Zeiterfassung Bearbeiten");
        public static readonly BdeHistorieArt Mengenerfassung = new BdeHistorieArt(3, "Mengenerfassung");
        public static readonly BdeHistorieArt Mehrarbeit = new BdeHistorieArt(4, "Mehrarbeit");

        /// <summary>
        /// Private, so the four static fields stay the only instances.
        /// </summary>
        private BdeHistorieArt(int ID, string Bezeichnung) : base(ID, Bezeichnung) { }
    }
}

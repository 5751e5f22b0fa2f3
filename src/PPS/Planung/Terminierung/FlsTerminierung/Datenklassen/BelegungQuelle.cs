/*
 * Fixed set of origins a booking can come from, each a single static instance with a numeric ID
 * and a display label.
 */
using WindowsControlLibrary.Base;

namespace PPS.Planung.Terminierung.FlsTerminierung.Datenklassen
{
    /// <summary>Herkunft einer Belegung.</summary>
    public class BelegungQuelle : EnumWrapper
    {
        public static readonly BelegungQuelle Planung = new BelegungQuelle(1, "Planung");
        public static readonly BelegungQuelle Unterauftrag = new BelegungQuelle(2, "Unterauftrag");
        public static readonly BelegungQuelle Aktiv = new BelegungQuelle(3, "Aktiv");
        public static readonly BelegungQuelle LfdZeiterfassung = new BelegungQuelle(4, "Laufende Zeiterfassung");
        public static readonly BelegungQuelle BdeZeit = new BelegungQuelle(5, "BDE-Zeit");
        public static readonly BelegungQuelle BdeMenge = new BelegungQuelle(6, "BDE-Menge");
        public static readonly BelegungQuelle Einkauf = new BelegungQuelle(7, "Einkauf");

        /// <summary>
        /// The private constructor keeps code outside the class from creating values beyond the
        /// seven static fields.
        /// </summary>
        private BelegungQuelle(int ID, string Bezeichnung) : base(ID, Bezeichnung) { }
    }
}

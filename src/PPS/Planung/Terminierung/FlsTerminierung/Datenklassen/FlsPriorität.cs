/*
 * Two fixed priority levels as EnumWrapper instances, and the ID of each level is also its numeric
 * priority.
 */
using WindowsControlLibrary.Base;

namespace PPS.Planung.Terminierung.FlsTerminierung.Datenklassen
{
    /// <summary>Priorität eines Auftrags; höhere werden zuerst eingeplant.</summary>
    public class FlsPriorität : EnumWrapper
    {
        public static readonly FlsPriorität Normal = new FlsPriorität(0, "Normal");
        public static readonly FlsPriorität Hoch = new FlsPriorität(1, "Hoch");

        private FlsPriorität(int ID, string Bezeichnung) : base(ID, Bezeichnung) { }

        /// <summary>
        /// Priorität is the ID itself, so Hoch (1) ranks above Normal (0).
        /// </summary>
        public int Priorität => ID;
    }
}

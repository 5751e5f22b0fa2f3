/*
 * Two-valued order type. FlsFertigungsauftrag picks Muster when the order's IstMuster flag is set,
 * and Serie otherwise.
 */
using WindowsControlLibrary.Base;

namespace PPS.Planung.Terminierung.FlsTerminierung.Datenklassen
{
    /// <summary>Serien- oder Musterauftrag (Fertigungsauftrag.IstMuster).</summary>
    public class FaTyp : EnumWrapper
    {
        public static readonly FaTyp Serie = new FaTyp(1, "Serie");
        public static readonly FaTyp Muster = new FaTyp(2, "Muster");

        private FaTyp(int ID, string Bezeichnung) : base(ID, Bezeichnung) { }
    }
}

/*
 * Holds the scheduling object of one order. The first access asks VerweisManager.Instanz for it,
 * and later accesses reuse it until ResetCache clears it. Art and GetAgStartEnde forward to that
 * object, so each one triggers the lookup if nothing is cached.
 */
using System;
using PPS.Fertigungsaufträge;

namespace PPS.Planung.Terminierung
{
    /// <summary>
    /// Die Terminierung eines Fertigungsauftrags, gewählt vom VerweisManager und bis ResetCache behalten.
    /// </summary>
    public class TerminierungManager
    {
        private readonly Fertigungsauftrag fertigungsauftrag;
        private FaTerminierung terminierung;

        public TerminierungManager(Fertigungsauftrag Fertigungsauftrag)
        {
            fertigungsauftrag = Fertigungsauftrag;
        }

        public FaTerminierung Terminierung => terminierung ??= Daten.Pps.VerweisManager.Instanz.GetTerminierung(fertigungsauftrag);

        public Terminierungsart Art => Terminierung.Art;

        public void GetAgStartEnde(int TechPosID, out DateTime? von, out DateTime? bis) => Terminierung.GetAgStartEnde(TechPosID, out von, out bis);

        public void ResetCache() => terminierung = null;
    }
}

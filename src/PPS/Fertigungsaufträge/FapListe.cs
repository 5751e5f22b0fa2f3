using System.Collections.Generic;

namespace PPS.Fertigungsaufträge
{
    /// <summary>
    /// Die Unterpositionen einer Fertigungsauftragsposition.
    /// </summary>
    public class FapListe : List<FertigungsauftragPosition>
    {
        /// <summary>Eine flache Kopie der Liste.</summary>
        public FapListe Klone()
        {
            var kopie = new FapListe();
            kopie.AddRange(this);
            return kopie;
        }
    }
}

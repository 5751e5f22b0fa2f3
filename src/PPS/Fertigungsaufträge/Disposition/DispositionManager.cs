using System;
using System.Collections.Generic;
using System.Linq;
using PPS.Einrichtung;
using WindowsControlLibrary.Interfaces;

namespace PPS.Fertigungsaufträge.Disposition
{
    /// <summary>
    /// Hält die Bedarfstermine der Materialpositionen eines Fertigungsauftrags auf dessen Terminierung.
    /// </summary>
    public class DispositionManager
    {
        private readonly Fertigungsauftrag fertigungsauftrag;

        public DispositionManager(Fertigungsauftrag Fertigungsauftrag)
        {
            fertigungsauftrag = Fertigungsauftrag;
        }

        /// <summary>
        /// Setzt den Bedarfstermin jeder Materialposition auf den FA-Start oder, wenn nicht per FA-Start disponiert wird,
        /// auf den Start ihres Arbeitsgangs (ohne terminierten Arbeitsgang ebenfalls den FA-Start) und speichert ihn.
        /// </summary>
        public void UpdateDisposition()
        {
            bool perFaStart = PPSEinrichtung.GetEinrichtung().DispositionPerFaStart;
            foreach (var material in fertigungsauftrag.GetAllePositionen(new List<FapTyp> { FapTyp.Material }).Where(p => !p.IsHidden))
            {
                DateTime? agStart = null;
                if (!perFaStart && material.OberPosition != null)
                    fertigungsauftrag.TerminierungManager.GetAgStartEnde(material.OberPosition.TechPosID, out agStart, out _);
                material.Bedarfstermin = agStart ?? fertigungsauftrag.FaStart;
                material.Save();
            }
        }
    }
}

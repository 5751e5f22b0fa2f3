using System.Collections.Generic;

namespace PPS.Planung.Technologien.Kalkulation.Datenklassen
{
    /// <summary>
    /// Aktuelle Kalkulation einer Technologie: ihre Grundlagen je Technologieposition.
    /// </summary>
    public class Kalkulation
    {
        public Kalkulation(List<KalkAGGrundlagen> Grundlagen) => KalkulationsGrundlagen = Grundlagen;

        public List<KalkAGGrundlagen> KalkulationsGrundlagen { get; }
    }
}

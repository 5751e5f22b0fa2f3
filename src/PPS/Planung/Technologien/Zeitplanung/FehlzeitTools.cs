using System.Collections.Generic;
using System.Linq;

namespace PPS.Planung.Technologien.Zeitplanung
{
    public static class FehlzeitTools
    {
        /// <summary>Tiefe Kopie, damit Änderungen die Vorlage nicht berühren.</summary>
        public static IEnumerable<Fehlzeit> Copy(this IEnumerable<Fehlzeit> Fehlzeiten) => Fehlzeiten.Select(s => new Fehlzeit(s.Von, s.Bis, s.Reservierungen)).ToList();
    }
}

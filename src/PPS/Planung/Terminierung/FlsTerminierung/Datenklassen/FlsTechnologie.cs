/*
 * A technology as a dimension element, keyed by its ID. The Technologie record is built on first
 * use and only supplies the display text, number and name.
 */
using PPS.Planung.Technologien;

namespace PPS.Planung.Terminierung.FlsTerminierung.Datenklassen
{
    public class FlsTechnologie : FlsDimensionElement
    {
        private readonly int technologieID;
        private Technologie technologie;

        public FlsTechnologie(int TechnologieID)
        {
            technologieID = TechnologieID;
        }

        private Technologie Technologie => technologie ??= new Technologie(technologieID);

        public override string ToString() => Technologie.TechnologieNummer + " " + Technologie.Bezeichnung;
    }
}

using System.Collections.Generic;
using System.Linq;

namespace WindowsControlLibrary.BaseControls.PlantafelControl
{
    /// <summary>
    /// Hinweis der Planung zu einem Element der Plantafel.
    /// </summary>
    public class Meldung
    {
        public Meldung(MeldungPriorität Priorität, int Typ, IDimensionElement DimensionElement, IFokusElement BetroffenesFokusElement, IEnumerable<IDatenElement> DatenElemente, string Beschreibung)
        {
            this.Priorität = Priorität;
            this.Typ = Typ;
            this.DimensionElement = DimensionElement;
            this.BetroffenesFokusElement = BetroffenesFokusElement;
            this.DatenElemente = DatenElemente;
            this.Beschreibung = Beschreibung;
        }

        public Meldung(MeldungPriorität Priorität, int Typ, IDimensionElement DimensionElement, IFokusElement BetroffenesFokusElement, string Beschreibung)
            : this(Priorität, Typ, DimensionElement, BetroffenesFokusElement, Enumerable.Empty<IDatenElement>(), Beschreibung)
        {
        }

        public MeldungPriorität Priorität { get; }
        public int Typ { get; }
        public IDimensionElement DimensionElement { get; }
        public IFokusElement BetroffenesFokusElement { get; }
        public IEnumerable<IDatenElement> DatenElemente { get; }
        public string Beschreibung { get; }
    }
}

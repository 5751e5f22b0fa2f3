/*
 * Planning message tied to a board row and to the element it concerns. Priority, row, affected
 * element and text are set once in the constructor and are read-only after that.
 */
using System.Collections.Generic;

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
            this.DimensionElement = DimensionElement;
            this.BetroffenesFokusElement = BetroffenesFokusElement;
            this.Beschreibung = Beschreibung;
        }

        /// <summary>
        /// Shorter form that passes null for the data elements.
        /// </summary>
        public Meldung(MeldungPriorität Priorität, int Typ, IDimensionElement DimensionElement, IFokusElement BetroffenesFokusElement, string Beschreibung)
            : this(Priorität, Typ, DimensionElement, BetroffenesFokusElement, null, Beschreibung)
        {
        }

        public MeldungPriorität Priorität { get; }
        public IDimensionElement DimensionElement { get; }
        public IFokusElement BetroffenesFokusElement { get; }
        public string Beschreibung { get; }
    }
}

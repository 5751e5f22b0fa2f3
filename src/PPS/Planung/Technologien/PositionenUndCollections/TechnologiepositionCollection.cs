using System.Collections.Generic;

namespace PPS.Planung.Technologien.PositionenUndCollections
{
    /// <summary>
    /// Die Positionen einer Technologie, nach Positionsnummer.
    /// </summary>
    public class TechnologiepositionCollection : List<TechnologiePosition>
    {
        public TechnologiepositionCollection(Technologie Technologie) : base(TechnologiePosition.ZuTechnologie(Technologie)) { }
    }
}

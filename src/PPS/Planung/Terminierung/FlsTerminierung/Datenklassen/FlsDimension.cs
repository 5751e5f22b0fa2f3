using System;
using System.Collections.Generic;

namespace PPS.Planung.Terminierung.FlsTerminierung.Datenklassen
{
    /// <summary>
    /// Die Elemente einer Dimension der Plantafel nach ihrem Schlüssel; ein Element wird beim ersten Abruf angelegt.
    /// </summary>
    public class FlsDimension<T>
    {
        private readonly Dictionary<int, T> elemente = new Dictionary<int, T>();

        public FlsDimension(FlsPlantafel Parent)
        {
            this.Parent = Parent;
        }

        public FlsPlantafel Parent { get; }
        public IEnumerable<T> Elemente => elemente.Values;

        protected T Get(int ID, bool NurVorhandene, Func<T> Neu)
        {
            if (!elemente.TryGetValue(ID, out var element) && !NurVorhandene)
                elemente.Add(ID, element = Neu());
            return element;
        }
    }
}

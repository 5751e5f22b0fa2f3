using System.Collections.Generic;

namespace PPS.Planung.Beschreibungstexte
{
    /// <summary>
    /// Ein Text in mehreren Sprachen (Schlüssel: SprachID); gespeichert wird er in der Basissprache.
    /// </summary>
    public class Beschreibungstext
    {
        public const int Basissprache = 1;

        public Beschreibungstext(string Text)
        {
            if (!string.IsNullOrEmpty(Text))
                Texte[Basissprache] = Text;
        }

        public Dictionary<int, string> Texte { get; } = new Dictionary<int, string>();

        /// <summary>Der Text in der Sprache, ersatzweise in der Basissprache; null, wenn es keinen gibt.</summary>
        public string this[int SprachID] => Texte.TryGetValue(SprachID, out var text) || Texte.TryGetValue(Basissprache, out text) ? text : null;

        public override string ToString() => this[Basissprache];
    }
}

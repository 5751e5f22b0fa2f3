/*
 * Groups an operation's own-production data. The time and scrap objects exist from construction
 * and are filled by Arbeitsgang.Lesen. The resource list is loaded by the operation's ID on first
 * access and then kept.
 */
using System.Collections.Generic;

namespace PPS.Planung.Arbeitsgänge
{
    /// <summary>
    /// Eigenleistung eines Arbeitsgangs: Zeiten, Ausschuss und die eingesetzten Ressourcen.
    /// </summary>
    public class Eigenleistung
    {
        private readonly Arbeitsgang arbeitsgang;
        private List<EigenleistungRessourcen> ressourcen;

        public Eigenleistung(Arbeitsgang Arbeitsgang) => arbeitsgang = Arbeitsgang;

        public Zeitobjekt Zeitobjekt { get; } = new Zeitobjekt();
        public AusschussObjekt AusschussObjekt { get; } = new AusschussObjekt();
        public List<EigenleistungRessourcen> Ressourcen => ressourcen ??= EigenleistungRessourcen.ZuArbeitsgang(arbeitsgang.ID);
    }
}

/*
 * A closed set of nine production-order position kinds with IDs 1 to 9, plus predicates that group
 * them into resource classes.
 */
using WindowsControlLibrary.Base;

namespace WindowsControlLibrary.Interfaces
{
    /// <summary>Art einer Fertigungsauftragsposition.</summary>
    public class FapTyp : EnumWrapper
    {
        public static readonly FapTyp Technologie = new FapTyp(1, "Technologie");
        public static readonly FapTyp Arbeitsgang = new FapTyp(2, "Arbeitsgang");
        public static readonly FapTyp Material = new FapTyp(3, "Material");
        public static readonly FapTyp Maschine = new FapTyp(4, "Maschine");
        public static readonly FapTyp Maschinenpool = new FapTyp(5, "Maschinenpool");
        public static readonly FapTyp Werkzeug = new FapTyp(6, "Werkzeug");
        public static readonly FapTyp Arbeitskraft = new FapTyp(7, "Arbeitskraft");
        public static readonly FapTyp Arbeitskraftpool = new FapTyp(8, "Arbeitskraftpool");
        public static readonly FapTyp Arbeitskraftgruppe = new FapTyp(9, "Arbeitskraftgruppe");

        private FapTyp(int ID, string Bezeichnung) : base(ID, Bezeichnung) { }

        /// <summary>Eine einzelne Ressource (kein Pool, keine Gruppe).</summary>
        public bool IsElementarRessource => this == Maschine || this == Werkzeug || this == Arbeitskraft;
        /// <summary>
        /// The pools are exactly Maschinenpool and Arbeitskraftpool.
        /// </summary>
        public bool IsPoolRessource => this == Maschinenpool || this == Arbeitskraftpool;
        /// <summary>
        /// True for every kind except Technologie, Arbeitsgang and Material. Arbeitskraftgruppe
        /// counts as a resource but is neither elementary nor a pool.
        /// </summary>
        public bool IsRessource => IsElementarRessource || IsPoolRessource || this == Arbeitskraftgruppe;
        /// <summary>
        /// Arbeitskraft, Arbeitskraftpool and Arbeitskraftgruppe.
        /// </summary>
        public bool IsHumanRessource => this == Arbeitskraft || this == Arbeitskraftpool || this == Arbeitskraftgruppe;
    }
}

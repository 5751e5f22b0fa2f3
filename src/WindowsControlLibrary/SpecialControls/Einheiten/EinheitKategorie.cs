using WindowsControlLibrary.Base;

namespace WindowsControlLibrary.SpecialControls.Einheiten
{
    /// <summary>Was eine Einheit misst; nur Einheiten derselben Kategorie lassen sich ineinander umrechnen.</summary>
    public class EinheitKategorie : EnumWrapper
    {
        public static readonly EinheitKategorie Menge = new EinheitKategorie(1, "Menge");
        public static readonly EinheitKategorie Zeit = new EinheitKategorie(2, "Zeit");
        public static readonly EinheitKategorie Gewicht = new EinheitKategorie(3, "Gewicht");

        private EinheitKategorie(int ID, string Bezeichnung) : base(ID, Bezeichnung) { }
    }
}

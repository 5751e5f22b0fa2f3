/*
 * Fixed set of article kinds with IDs 1 and 2, which Basisartikel looks up from column eArtikelTyp
 * through EnumWrapper.GetByID.
 */
using WindowsControlLibrary.Base;

namespace WaWi.Artikel.Artikelstamm
{
    public class ArtikelTyp : EnumWrapper
    {
        public static readonly ArtikelTyp Material = new ArtikelTyp(1, "Material");
        public static readonly ArtikelTyp Erzeugnis = new ArtikelTyp(2, "Erzeugnis");

        private ArtikelTyp(int ID, string Bezeichnung) : base(ID, Bezeichnung) { }
    }
}

/*
 * A unit of measure read from table einheit. Lesen maps the caption, looks up the category by its
 * stored ID, and reads the conversion factor. LadeAlle reads every row.
 */
using System.Collections.Generic;
using System.Data;
using DatabaseLibrary.Base;
using WindowsControlLibrary.Base;

namespace WindowsControlLibrary.SpecialControls.Einheiten
{
    /// <summary>Eine Maßeinheit (Tabelle einheit).</summary>
    public class Einheit : Datensatz
    {
        protected override string Tabelle => "einheit";

        public string Bezeichnung { get; private set; }
        public EinheitKategorie Kategorie { get; private set; }

        /// <summary>Wie viele Grundeinheiten der Kategorie eine Einheit ist (Zeit: Sekunden).</summary>
        public decimal Faktor { get; private set; }

        /// <summary>
        /// The filter "1 = 1" matches every row.
        /// </summary>
        internal static List<Einheit> LadeAlle() => LadeListe<Einheit>("1 = 1");

        protected override void Lesen(DataRow Zeile)
        {
            Bezeichnung = Wert<string>(Zeile, "Bezeichnung");
            // Column eKategorie stores the category's ID, which is resolved to the static
            // instance.
            Kategorie = EnumWrapper.GetByID<EinheitKategorie>(Wert<int>(Zeile, "eKategorie"));
            Faktor = Wert<decimal>(Zeile, "fpFaktor");
        }

        /// <summary>
        /// A unit prints as its caption, for example when it is inserted into formatted text.
        /// </summary>
        public override string ToString() => Bezeichnung;
    }
}

/*
 * A company record read through Datensatz from table mandant: the constructor passes the ID to the
 * base, and Lesen copies Firmenkurzbez from the row.
 */
using System.Data;
using DatabaseLibrary.Base;

namespace WindowsControlLibrary.Mandanten
{
    /// <summary>Die Firma, für die das Programm arbeitet (Tabelle mandant).</summary>
    public class Mandant : Datensatz
    {
        protected override string Tabelle => "mandant";

        /// <summary>
        /// A settable static shared by all callers; nothing in this class sets it.
        /// </summary>
        public static Mandant Current { get; set; }

        public string Firmenkurzbez { get; private set; }

        public Mandant(int ID) : base(ID) { }

        protected override void Lesen(DataRow Zeile) => Firmenkurzbez = Wert<string>(Zeile, "Firmenkurzbez");
    }
}

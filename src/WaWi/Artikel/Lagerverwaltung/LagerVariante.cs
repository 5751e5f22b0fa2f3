/*
 * Row of table lagervariante naming a storage area that holds a variant. Only the area ID is read,
 * and LagerBereich wraps it with no check for 0.
 */
using System.Data;
using DatabaseLibrary.Base;

namespace WaWi.Artikel.Lagerverwaltung
{
    /// <summary>
    /// Lagerbereich, in dem eine Variante geführt wird.
    /// </summary>
    public class LagerVariante : Datensatz
    {
        protected override string Tabelle => "lagervariante";

        public int LagerBereichID { get; set; }

        public LagerBereich LagerBereich => new LagerBereich(LagerBereichID);

        protected override void Lesen(DataRow Zeile) => LagerBereichID = Wert<int>(Zeile, "LagerBereichID");
    }
}

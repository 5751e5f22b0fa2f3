/*
 * Sales document read from table verkaufsbeleg, holding the customer's order number and the
 * customer ID.
 */
using System.Data;
using DatabaseLibrary.Base;
using WaWi.Geschäftspartner;

namespace WaWi.Belege
{
    /// <summary>
    /// Verkaufsbeleg (Auftrag eines Kunden), für den gefertigt wird.
    /// </summary>
    public class Verkaufsbeleg : Datensatz
    {
        protected override string Tabelle => "verkaufsbeleg";

        /// <summary>
        /// Cache for Geschäftspartner.
        /// </summary>
        private Kunde kunde;

        public Verkaufsbeleg(int ID) : base(ID) { }

        /// <summary>Bestellnummer des Kunden.</summary>
        public string BelegNummer2 { get; set; }
        public int KundenID { get; set; }

        /// <summary>
        /// Built once from KundenID with no check for 0, and kept even if KundenID changes later.
        /// </summary>
        public Kunde Geschäftspartner => kunde ??= new Kunde(KundenID);

        protected override void Lesen(DataRow Zeile)
        {
            BelegNummer2 = Wert<string>(Zeile, "BelegNummer2");
            KundenID = Wert<int>(Zeile, "KundenID");
        }
    }
}

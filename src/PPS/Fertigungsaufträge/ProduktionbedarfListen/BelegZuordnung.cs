/*
 * A record that assigns a manufacturing order to a sales document, read from the belegzuordnung
 * table. Quantities and the delivery date are stored in the row itself, while the customer data is
 * read through the document. Beleg is loaded once from BelegID, and KundenID, KundenNummer and
 * KundenBez each go through it, so whichever is read first loads the document. Load returns all
 * assignments of one order by its AuftragID, and BelegNummern turns them into their document
 * numbers as text, with a fresh query on each call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DatabaseLibrary.Base;
using PPS.Fertigungsaufträge.Enum;
using PPS.Planung;
using WaWi.Belege;
using WindowsControlLibrary.Base;
using WindowsControlLibrary.SpecialControls.Einheiten;

namespace PPS.Fertigungsaufträge.ProduktionbedarfListen
{
    /// <summary>
    /// Ordnet einem Fertigungsauftrag einen Verkaufsbeleg zu, für den er fertigt.
    /// </summary>
    public class BelegZuordnung : Datensatz
    {
        protected override string Tabelle => "belegzuordnung";

        private Verkaufsbeleg beleg;

        public int BelegID { get; set; }
        public BelegTyp BelegTyp { get; set; }
        public int BelegNummer { get; set; }
        public string KundenLieferAdresse { get; set; }
        public DatumWert Liefertermin { get; set; }
        public WertEinheit Menge { get; set; }
        public WertEinheit ZusatzMenge { get; set; }

        public Verkaufsbeleg Beleg => beleg ??= new Verkaufsbeleg(BelegID);
        public int KundenID => Beleg.KundenID;
        public int KundenNummer => Beleg.Geschäftspartner.Nummer;
        public string KundenBez => Beleg.Geschäftspartner.FirmBez1;

        public static List<BelegZuordnung> Load(int FaID) => LadeListe<BelegZuordnung>($"AuftragID = {FaID}");

        public static IEnumerable<string> BelegNummern(int FaID) => Load(FaID).Select(z => z.BelegNummer.ToString());

        protected override void Lesen(DataRow Zeile)
        {
            BelegID = Wert<int>(Zeile, "BelegID");
            // The cast accepts any stored number; a reserving type such as Bestellung has the sign
            // bit set and is stored as a negative number.
            BelegTyp = (BelegTyp)Wert<int>(Zeile, "BelegTyp");
            BelegNummer = Wert<int>(Zeile, "BelegNummer");
            KundenLieferAdresse = Wert<string>(Zeile, "KundenLieferAdresse");
            Liefertermin = Wert<DateTime?>(Zeile, "dtLiefertermin");
            Menge = Einheitenspalte.Lesen(Zeile, "fpMenge");
            ZusatzMenge = Einheitenspalte.Lesen(Zeile, "fpZusatzMenge");
        }
    }
}

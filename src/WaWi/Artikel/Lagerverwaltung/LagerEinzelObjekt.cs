/*
 * One stock item of a variant on a storage place, read from table lagereinzelobjekt with quantity,
 * batch, serial number and three optional dates.
 */
using System;
using System.Data;
using DatabaseLibrary.Base;
using WindowsControlLibrary.Base;

namespace WaWi.Artikel.Lagerverwaltung
{
    /// <summary>
    /// Bestand einer Variante auf einem Lagerplatz (Charge bzw. Seriennummer); mit KundenID eine Kundenbeistellung.
    /// </summary>
    public class LagerEinzelObjekt : Datensatz
    {
        protected override string Tabelle => "lagereinzelobjekt";

        public int VariantenID { get; set; }
        public int LagerPlatzID { get; set; }
        public decimal Menge { get; set; }
        public string Charge { get; set; }
        public string Serial { get; set; }
        public string Zeichnungsnummer { get; set; }
        public DatumWert EinkaufsDatum { get; set; }
        public DatumWert HerstellungsDatum { get; set; }
        public DatumWert MHD { get; set; }

        /// <summary>
        /// Unlike most navigation properties here, there is no check for 0: a new LagerPlatz is
        /// built for any ID.
        /// </summary>
        public LagerPlatz Lagerplatz => new LagerPlatz(LagerPlatzID);

        protected override void Lesen(DataRow Zeile)
        {
            VariantenID = Wert<int>(Zeile, "VariantenID");
            LagerPlatzID = Wert<int>(Zeile, "LagerPlatzID");
            // Quantity from column fpMenge; its unit is not set in this class.
            Menge = Wert<decimal>(Zeile, "fpMenge");
            Charge = Wert<string>(Zeile, "Charge");
            Serial = Wert<string>(Zeile, "Serial");
            Zeichnungsnummer = Wert<string>(Zeile, "Zeichnungsnummer");
            // Each of the three dates becomes a null DatumWert when the column yields a null
            // DateTime?.
            EinkaufsDatum = Wert<DateTime?>(Zeile, "dateEinkauf");
            HerstellungsDatum = Wert<DateTime?>(Zeile, "dateHerstellung");
            MHD = Wert<DateTime?>(Zeile, "dateMHD");
        }
    }
}

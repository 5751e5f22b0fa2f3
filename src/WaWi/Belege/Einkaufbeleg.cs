/*
 * Purchase document read from table einkaufbeleg, keyed by BelegID, with the supplier name and two
 * dates. Its line items are loaded by BestellungID on the first access to ArtikelPositionen and
 * then kept for the life of the object.
 */
using System;
using System.Collections.Generic;
using System.Data;
using DatabaseLibrary.Base;
using WindowsControlLibrary.Base;

namespace WaWi.Belege
{
    /// <summary>
    /// Einkaufbeleg (Bestellanforderung, Bestellung, Kundenbeistellung) mit seinen Artikelpositionen.
    /// </summary>
    public class Einkaufbeleg : Datensatz
    {
        protected override string Tabelle => "einkaufbeleg";
        protected override string Schlüsselspalte => "BelegID";

        /// <summary>
        /// Cache; later changes to the line items in the database do not show here.
        /// </summary>
        private List<BestellungArtikelPosition> artikelPositionen;

        public Einkaufbeleg(int ID) : base(ID) { }

        public string LieferantenBez { get; set; }
        public DatumWert BelegDatum { get; set; }
        public DatumWert FälligkeitsDatum { get; set; }

        public List<BestellungArtikelPosition> ArtikelPositionen => artikelPositionen ??= LadeListe<BestellungArtikelPosition>($"BestellungID = {ID}");

        protected override void Lesen(DataRow Zeile)
        {
            // The supplier name is stored on the document itself, not looked up through a
            // Lieferant.
            LieferantenBez = Wert<string>(Zeile, "aLieferantenBez");
            BelegDatum = Wert<DateTime?>(Zeile, "dateErstellung");
            FälligkeitsDatum = Wert<DateTime?>(Zeile, "dateFaellig");
        }
    }
}

using System;
using System.Data;
using DatabaseLibrary.Base;
using WaWi.Belege;

namespace PPS.Fertigungsaufträge
{
    /// <summary>
    /// Verknüpft eine fremd gefertigte Fertigungsauftragsposition mit der Position einer Bestellung.
    /// </summary>
    public class Fremdleistung : Datensatz
    {
        protected override string Tabelle => "fremdleistung";

        private Einkaufbeleg bestellBeleg;

        /// <summary>ID der Bestellposition (bestellungartikelpositionen).</summary>
        public int BapID { get; set; }

        public Einkaufbeleg BestellBeleg => bestellBeleg ??= new Einkaufbeleg(Convert.ToInt32(Db.getScalar($"SELECT BestellungID FROM bestellungartikelpositionen WHERE BestellungArtikelPositionenID = {BapID}")));

        protected override void Lesen(DataRow Zeile) => BapID = Wert<int>(Zeile, "BapID");
    }
}

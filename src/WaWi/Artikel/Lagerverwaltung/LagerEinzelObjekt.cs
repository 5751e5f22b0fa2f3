using System;
using System.Collections.Generic;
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
        public int KundenID { get; set; }
        public decimal Menge { get; set; }
        public decimal Reserviert { get; set; }
        public string Charge { get; set; }
        public string Serial { get; set; }
        public string Zeichnungsnummer { get; set; }
        public DatumWert EinkaufsDatum { get; set; }
        public DatumWert HerstellungsDatum { get; set; }
        public DatumWert MHD { get; set; }

        public LagerPlatz Lagerplatz => new LagerPlatz(LagerPlatzID);

        internal static List<LagerEinzelObjekt> ZuVariante(int VariantenID) => LadeListe<LagerEinzelObjekt>($"VariantenID = {VariantenID}");

        protected override void Lesen(DataRow Zeile)
        {
            VariantenID = Wert<int>(Zeile, "VariantenID");
            LagerPlatzID = Wert<int>(Zeile, "LagerPlatzID");
            KundenID = Wert<int>(Zeile, "KundenID");
            Menge = Wert<decimal>(Zeile, "fpMenge");
            Reserviert = Wert<decimal>(Zeile, "fpReserviert");
            Charge = Wert<string>(Zeile, "Charge");
            Serial = Wert<string>(Zeile, "Serial");
            Zeichnungsnummer = Wert<string>(Zeile, "Zeichnungsnummer");
            EinkaufsDatum = Wert<DateTime?>(Zeile, "dateEinkauf");
            HerstellungsDatum = Wert<DateTime?>(Zeile, "dateHerstellung");
            MHD = Wert<DateTime?>(Zeile, "dateMHD");
        }

        protected override void Schreiben(IDictionary<string, object> Spalten)
        {
            Spalten["VariantenID"] = VariantenID;
            Spalten["LagerPlatzID"] = LagerPlatzID;
            Spalten["KundenID"] = KundenID;
            Spalten["fpMenge"] = Menge;
            Spalten["fpReserviert"] = Reserviert;
            Spalten["Charge"] = Charge;
            Spalten["Serial"] = Serial;
            Spalten["Zeichnungsnummer"] = Zeichnungsnummer;
            Spalten["dateEinkauf"] = (DateTime?)EinkaufsDatum;
            Spalten["dateHerstellung"] = (DateTime?)HerstellungsDatum;
            Spalten["dateMHD"] = (DateTime?)MHD;
        }
    }
}

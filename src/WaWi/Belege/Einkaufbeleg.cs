using System;
using System.Collections.Generic;
using System.Data;
using DatabaseLibrary.Base;
using PPS.Bestellungen;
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

        private List<BestellungArtikelPosition> artikelPositionen;

        public Einkaufbeleg() { }
        public Einkaufbeleg(int ID) : base(ID) { }

        public int BelegNummer { get; set; }
        public EinkaufBelegTyp BelegTyp { get; set; }
        public int GeschäftspartnerID { get; set; }
        public string LieferantenBez { get; set; }

        /// <summary>Bezug des Belegs, z. B. die Nummer des Verkaufsbelegs, für den bestellt wird.</summary>
        public string ObjektBez { get; set; }
        public DatumWert BelegDatum { get; set; }
        public DatumWert FälligkeitsDatum { get; set; }

        public List<BestellungArtikelPosition> ArtikelPositionen => artikelPositionen ??= BestellungArtikelPosition.ZuBeleg(ID);

        protected override void Lesen(DataRow Zeile)
        {
            BelegNummer = Wert<int>(Zeile, "BelegNummer");
            BelegTyp = (EinkaufBelegTyp)Wert<int>(Zeile, "BelegTyp");
            GeschäftspartnerID = Wert<int>(Zeile, "Geschaeftspartnerid");
            LieferantenBez = Wert<string>(Zeile, "aLieferantenBez");
            ObjektBez = Wert<string>(Zeile, "aObjektBez");
            BelegDatum = Wert<DateTime?>(Zeile, "dateErstellung");
            FälligkeitsDatum = Wert<DateTime?>(Zeile, "dateFaellig");
        }

        protected override void Schreiben(IDictionary<string, object> Spalten)
        {
            Spalten["BelegNummer"] = BelegNummer;
            Spalten["BelegTyp"] = (int)BelegTyp;
            Spalten["Geschaeftspartnerid"] = GeschäftspartnerID;
            Spalten["aLieferantenBez"] = LieferantenBez;
            Spalten["aObjektBez"] = ObjektBez;
            Spalten["dateErstellung"] = (DateTime?)BelegDatum;
            Spalten["dateFaellig"] = (DateTime?)FälligkeitsDatum;
        }
    }
}

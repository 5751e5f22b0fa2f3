using System;
using System.Collections.Generic;
using System.Data;
using DatabaseLibrary.Base;
using WaWi.Belege.Interfaces;
using WindowsControlLibrary.Base;

namespace WaWi.Belege
{
    /// <summary>
    /// Artikelposition eines Einkaufbelegs (Mengen in Verkaufseinheiten).
    /// </summary>
    public class BestellungArtikelPosition : Datensatz, IArtikelPosition
    {
        protected override string Tabelle => "bestellungartikelpositionen";
        protected override string Schlüsselspalte => "BestellungArtikelPositionenID";

        public int BestellungID { get; set; }
        public int ArtikelID { get; set; }
        public int LagerID { get; set; }
        public decimal Menge { get; set; }
        public decimal AbgerufeneMenge { get; set; }
        public PositionsTyp PositionsTyp { get; set; }

        /// <summary>Angefragter Liefertermin.</summary>
        public DatumWert FälligkeitsDatum { get; set; }

        /// <summary>Vom Lieferanten bestätigter Liefertermin.</summary>
        public DatumWert FälligkeitsDatumBestätigt { get; set; }

        internal static List<BestellungArtikelPosition> ZuBeleg(int BelegID) => LadeListe<BestellungArtikelPosition>($"BestellungID = {BelegID}");

        protected override void Lesen(DataRow Zeile)
        {
            BestellungID = Wert<int>(Zeile, "BestellungID");
            ArtikelID = Wert<int>(Zeile, "Artikelid");
            LagerID = Wert<int>(Zeile, "LagerID");
            Menge = Wert<decimal>(Zeile, "fpmenge");
            AbgerufeneMenge = Wert<decimal>(Zeile, "fpabgerufenemenge");
            PositionsTyp = (PositionsTyp)Wert<int>(Zeile, "epositionstyp");
            FälligkeitsDatum = Wert<DateTime?>(Zeile, "dateLieferfrist");
            FälligkeitsDatumBestätigt = Wert<DateTime?>(Zeile, "dateFaellig2");
        }

        protected override void Schreiben(IDictionary<string, object> Spalten)
        {
            Spalten["BestellungID"] = BestellungID;
            Spalten["Artikelid"] = ArtikelID;
            Spalten["LagerID"] = LagerID;
            Spalten["fpmenge"] = Menge;
            Spalten["fpabgerufenemenge"] = AbgerufeneMenge;
            Spalten["epositionstyp"] = (int)PositionsTyp;
            Spalten["dateLieferfrist"] = (DateTime?)FälligkeitsDatum;
            Spalten["dateFaellig2"] = (DateTime?)FälligkeitsDatumBestätigt;
        }
    }
}

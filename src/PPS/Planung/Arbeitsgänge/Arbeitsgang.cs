/*
 * Operation master record mapped to the arbeitsgang table. Lesen fills the plain fields and,
 * through Einheitenspalte, the value-with-unit pairs, including the times and fixed scrap held by
 * the lazily created Eigenleistung. Schreiben puts back the same set of columns. Related data, the
 * Werkbereich and the supplied articles, is resolved from the stored IDs when accessed.
 */
using System.Collections.Generic;
using System.Data;
using DatabaseLibrary.Base;
using PPS.Organisationseinheiten;
using WindowsControlLibrary.SpecialControls.Einheiten;

namespace PPS.Planung.Arbeitsgänge
{
    /// <summary>
    /// Arbeitsgang (Stammdaten): was in einem Werkbereich in Eigen- oder Fremdleistung getan wird, mit Vorgabezeiten und Ressourcen.
    /// </summary>
    public class Arbeitsgang : Datensatz
    {
        protected override string Tabelle => "arbeitsgang";

        /// <summary>
        /// Created on first access and then kept, so Lesen and Schreiben work on the same time and
        /// scrap objects.
        /// </summary>
        private Eigenleistung eigenleistung;

        public Arbeitsgang(int KomponentenID) : base(KomponentenID) { }

        public int ArbeitsgangNummer { get; set; }
        public string Bezeichnung { get; set; }
        public int WerkbereichID { get; set; }
        public string Referenzdaten { get; set; }
        public string BeschreibungRTF { get; set; }
        public string Langtext { get; set; }
        public WertEinheit Bearbeitungsmenge { get; set; }
        public bool CanEigen { get; set; }
        public bool CanFremd { get; set; }

        /// <summary>Durchschnittliche Dauer in Tagen (von der Grobterminierung fortgeschrieben).</summary>
        public decimal DurchschnittDauer { get; set; }

        public Eigenleistung Eigenleistung => eigenleistung ??= new Eigenleistung(this);
        /// <summary>
        /// An ID of 0 means no area and gives null. Otherwise GetWerkbereich reuses a cached
        /// instance only while Werkbereich.CacheDataFromDB is set, and creates a new one on each
        /// access when it is not.
        /// </summary>
        public Werkbereich Werkbereich => WerkbereichID == 0 ? null : Werkbereich.GetWerkbereich(WerkbereichID);
        /// <summary>
        /// Not cached: each access runs a new query for the rows with this ArbeitsgangID.
        /// </summary>
        public IEnumerable<BeistellartikelObjekt> Beistellungen => LadeListe<BeistellartikelObjekt>($"ArbeitsgangID = {ID}");

        protected override void Lesen(DataRow Zeile)
        {
            ArbeitsgangNummer = Wert<int>(Zeile, "ArbeitsgangNummer");
            Bezeichnung = Wert<string>(Zeile, "Bezeichnung");
            WerkbereichID = Wert<int>(Zeile, "WerkbereichID");
            Referenzdaten = Wert<string>(Zeile, "Referenzdaten");
            BeschreibungRTF = Wert<string>(Zeile, "BeschreibungRTF");
            Langtext = Wert<string>(Zeile, "Langtext");
            // Einheitenspalte.Lesen returns null when the value column is DBNull, so
            // Bearbeitungsmenge and each time below may be null.
            Bearbeitungsmenge = Einheitenspalte.Lesen(Zeile, "fpBearbeitungsmenge");
            CanEigen = Wert<bool>(Zeile, "CanEigen");
            CanFremd = Wert<bool>(Zeile, "CanFremd");
            DurchschnittDauer = Wert<decimal>(Zeile, "fpDurchschnittDauer");
            // The times go through the Eigenleistung property, which creates the Eigenleistung
            // during Lesen if it does not exist yet.
            Eigenleistung.Zeitobjekt.TS = Einheitenspalte.Lesen(Zeile, "fpTS");
            Eigenleistung.Zeitobjekt.TWP = Einheitenspalte.Lesen(Zeile, "fpTWP");
            Eigenleistung.Zeitobjekt.TMP = Einheitenspalte.Lesen(Zeile, "fpTMP");
            Eigenleistung.Zeitobjekt.TT = Einheitenspalte.Lesen(Zeile, "fpTT");
            Eigenleistung.Zeitobjekt.TQ = Einheitenspalte.Lesen(Zeile, "fpTQ");
            Eigenleistung.AusschussObjekt.AusschussFix = Einheitenspalte.Lesen(Zeile, "fpAusschussFix");
        }

        /// <summary>
        /// Writes the same columns Lesen reads; the resource list of Eigenleistung is not written
        /// here.
        /// </summary>
        protected override void Schreiben(IDictionary<string, object> Spalten)
        {
            Spalten["ArbeitsgangNummer"] = ArbeitsgangNummer;
            Spalten["Bezeichnung"] = Bezeichnung;
            Spalten["WerkbereichID"] = WerkbereichID;
            Spalten["Referenzdaten"] = Referenzdaten;
            Spalten["BeschreibungRTF"] = BeschreibungRTF;
            Spalten["Langtext"] = Langtext;
            // A null WertEinheit writes null into both the value column and its WE unit column.
            Einheitenspalte.Schreiben(Spalten, "fpBearbeitungsmenge", Bearbeitungsmenge);
            Spalten["CanEigen"] = CanEigen;
            Spalten["CanFremd"] = CanFremd;
            Spalten["fpDurchschnittDauer"] = DurchschnittDauer;
            Einheitenspalte.Schreiben(Spalten, "fpTS", Eigenleistung.Zeitobjekt.TS);
            Einheitenspalte.Schreiben(Spalten, "fpTWP", Eigenleistung.Zeitobjekt.TWP);
            Einheitenspalte.Schreiben(Spalten, "fpTMP", Eigenleistung.Zeitobjekt.TMP);
            Einheitenspalte.Schreiben(Spalten, "fpTT", Eigenleistung.Zeitobjekt.TT);
            Einheitenspalte.Schreiben(Spalten, "fpTQ", Eigenleistung.Zeitobjekt.TQ);
            Einheitenspalte.Schreiben(Spalten, "fpAusschussFix", Eigenleistung.AusschussObjekt.AusschussFix);
        }
    }
}

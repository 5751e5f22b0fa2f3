/*
 * Article variant read from table variante, keyed by VariantenID. It links to its base article,
 * its default storage place, its stock items and the storage areas that hold it. The base article
 * and stock items are cached on first access; storage areas and the default place are built fresh
 * each time. Instances come only from Load, because the constructor is private.
 */
using System.Collections.Generic;
using System.Data;
using DatabaseLibrary.Base;
using PPS.Planung;
using WaWi.Artikel.Lagerverwaltung;
using WindowsControlLibrary.SpecialControls.Einheiten;

namespace WaWi.Artikel.Artikelstamm
{
    /// <summary>
    /// Variante eines Basisartikels: die Ausprägung, die gelagert, bestellt und verbraucht wird.
    /// </summary>
    public class Variante : Datensatz
    {
        protected override string Tabelle => "variante";
        protected override string Schlüsselspalte => "VariantenID";

        /// <summary>
        /// Cache for BasisArtikel.
        /// </summary>
        private Basisartikel basisArtikel;
        /// <summary>
        /// Cache for LagerEinzelObjekte; once loaded, later stock changes in the database do not
        /// show in this instance.
        /// </summary>
        private List<LagerEinzelObjekt> lagerEinzelObjekte;

        private Variante(int ID) : base(ID) { }

        public static Variante Load(int ID) => new Variante(ID);

        /// <summary>
        /// Same value as ID, under the key column's name.
        /// </summary>
        public int VariantenID => ID;
        public string Artikelnummer { get; set; }
        public string Nummer => Artikelnummer;
        public string Artikelnummer2 { get; set; }
        public string Bezeichnung { get; set; }
        public string Beschreibung { get; set; }
        public int BasisArtikelID { get; set; }
        public WertEinheit GewichtEinzel { get; set; }
        public int DefaultLagerPlatzID { get; set; }

        /// <summary>
        /// Kept after the first access even if BasisArtikelID changes later; with ID 0 it stays
        /// null and is checked again next time.
        /// </summary>
        public Basisartikel BasisArtikel => basisArtikel ??= BasisArtikelID == 0 ? null : new Basisartikel(BasisArtikelID);
        public LagerPlatz DefaultLager => DefaultLagerPlatzID == 0 ? null : new LagerPlatz(DefaultLagerPlatzID);
        /// <summary>
        /// Loaded once per instance, filtered by this variant's ID.
        /// </summary>
        public List<LagerEinzelObjekt> LagerEinzelObjekte => lagerEinzelObjekte ??= LadeListe<LagerEinzelObjekt>($"VariantenID = {ID}");
        /// <summary>
        /// Not cached: every access runs the query again.
        /// </summary>
        public List<LagerVariante> LagerVarianten => LadeListe<LagerVariante>($"VariantenID = {ID}");

        protected override void Lesen(DataRow Zeile)
        {
            Artikelnummer = Wert<string>(Zeile, "Artikelnummer");
            Artikelnummer2 = Wert<string>(Zeile, "Artikelnummer2");
            Bezeichnung = Wert<string>(Zeile, "Bezeichnung");
            Beschreibung = Wert<string>(Zeile, "Beschreibung");
            BasisArtikelID = Wert<int>(Zeile, "BasisArtikelID");
            // Weight together with its unit, read through Einheitenspalte instead of Wert.
            GewichtEinzel = Einheitenspalte.Lesen(Zeile, "fpGewichtEinzel");
            DefaultLagerPlatzID = Wert<int>(Zeile, "DefaultLagerPlatzID");
        }
    }
}

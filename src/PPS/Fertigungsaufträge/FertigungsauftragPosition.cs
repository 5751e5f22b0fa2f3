/*
 * Maps one row of fertigungsauftragsposition, keyed by PositionID, to a node of an order's
 * position tree. Loading runs through the base class into Lesen, and Save collects columns from
 * Schreiben. The technology position, article variant, storage place and external-service links
 * are loaded on first access and then cached. Only the parent's ID comes from the row; the
 * OberPosition and Auftrag links are set from outside the class, and this class never fills
 * UnterPositionen.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DatabaseLibrary.Base;
using PPS.Planung;
using PPS.Planung.Technologien.PositionenUndCollections;
using WaWi.Artikel.Artikelstamm;
using WaWi.Artikel.Lagerverwaltung;
using WindowsControlLibrary.Base;
using WindowsControlLibrary.Interfaces;
using WindowsControlLibrary.SpecialControls.Einheiten;

namespace PPS.Fertigungsaufträge
{
    /// <summary>
    /// Ein Knoten im Positionsbaum eines Fertigungsauftrags; KomponentenID verweist je nach Typ auf Arbeitsgang, Ressource, Variante oder Technologie.
    /// </summary>
    public class FertigungsauftragPosition : Datensatz
    {
        protected override string Tabelle => "fertigungsauftragsposition";
        /// <summary>
        /// Replaces the default key column (table name plus "ID"); Laden, Übernehmen and Save's
        /// WHERE clause all use PositionID.
        /// </summary>
        protected override string Schlüsselspalte => "PositionID";

        /// <summary>
        /// Caches for the lazy properties below; each is filled once on first access and not
        /// cleared by this class.
        /// </summary>
        private TechnologiePosition techPosition;
        private Variante waWiArtikel;
        private LagerPlatz lagerplatz;
        private List<Fremdleistung> fremdleistungen;

        /// <summary>
        /// The stored parent ID; a NULL column reads as 0. Schreiben prefers OberPosition's ID when
        /// that link is set.
        /// </summary>
        internal int OberPositionID { get; private set; }
        public int AuftragID { get; set; }
        public Fertigungsauftrag Auftrag { get; internal set; }
        public FertigungsauftragPosition OberPosition { get; internal set; }
        public FapListe UnterPositionen { get; } = new FapListe();
        /// <summary>Die gelöschten Unterpositionen, die für Historie und Druck erhalten bleiben.</summary>
        public FapListe VerdeckteUnterPositionen { get; } = new FapListe();

        public FapTyp Typ { get; set; }
        public int PositionsNummer { get; set; }
        /// <summary>
        /// Positions whose parent has no parent show only their own number. Example: root R, child
        /// A with number 2, grandchild B with number 3: A gives "2", and B gives A's text plus ".3"
        /// = "2.3". R's own number never appears.
        /// </summary>
        public string PositionsNummerText => OberPosition?.OberPosition == null ? PositionsNummer.ToString() : $"{OberPosition.PositionsNummerText}.{PositionsNummer}";
        public int KomponentenID { get; set; }
        public string KomponentenNummer { get; set; }
        public string Bezeichnung { get; set; }
        public int TechPosID { get; set; }
        public int TechPosMatZuordnungID { get; set; }
        public bool IsHidden { get; set; }
        public bool IstFremdfertigung { get; set; }
        public bool IstEigenfertigung => Typ == FapTyp.Arbeitsgang && !IstFremdfertigung;
        /// <summary>
        /// The default 1 applies only to new objects; a loaded NULL column gives 0 through Wert.
        /// </summary>
        public decimal SollAgDurchläufe { get; set; } = 1;
        /// <summary>Fortschritt in Prozent (0-100).</summary>
        public decimal FortschrittStatus { get; set; }
        public WertEinheit SollGesamtmenge { get; set; }
        public WertEinheit IstMenge { get; set; }
        public WertEinheit IstGutmenge { get; set; }
        public WertEinheit IstAusschuss { get; set; }
        public WertEinheit Nacharbeit { get; set; }
        public WertEinheit Eingelagert { get; set; }
        public WertEinheit SollzeitTS { get; set; }
        public WertEinheit SollzeitTWP { get; set; }
        public WertEinheit SollzeitTMP { get; set; }
        public int LieferantenID { get; set; }
        public int LagerPlatzID { get; set; }
        /// <summary>Bedarfstermin einer Materialposition, gesetzt von der Disposition.</summary>
        public DateTime? Bedarfstermin { get; set; }
        /// <summary>
        /// Built only in Lesen, so it stays null for a position that was never loaded.
        /// </summary>
        public GelöschteFAPDaten GelöschteFAPDaten { get; private set; }

        /// <summary>
        /// With TechPosID 0 this returns null without a query; otherwise the first access loads the
        /// position, and later calls return the cached object.
        /// </summary>
        public TechnologiePosition TechPosition => TechPosID > 0 ? techPosition ??= new TechnologiePosition(TechPosID) : null;
        public Variante WaWiArtikel => Typ == FapTyp.Material && KomponentenID > 0 ? waWiArtikel ??= Variante.Load(KomponentenID) : null;
        public LagerPlatz Lagerplatz => LagerPlatzID > 0 ? lagerplatz ??= new LagerPlatz(LagerPlatzID) : null;
        /// <summary>
        /// The first access queries with the current ID, and the list is kept afterwards; LadeListe
        /// sorts by the fremdleistung key column.
        /// </summary>
        public List<Fremdleistung> Fremdleistungen => fremdleistungen ??= LadeListe<Fremdleistung>($"FapID = {ID}");
        /// <summary>
        /// The Fremdleistung with the lowest key, or null if none exists.
        /// </summary>
        public Fremdleistung Fremdleistung => Fremdleistungen.FirstOrDefault();

        public override string ToString() => $"{PositionsNummerText} {Bezeichnung}";

        /// <summary>
        /// Called by Übernehmen after ID is set; NULL columns give 0, null or false through Wert.
        /// </summary>
        protected override void Lesen(DataRow Zeile)
        {
            AuftragID = Wert<int>(Zeile, "AuftragID");
            OberPositionID = Wert<int>(Zeile, "OberPositionID");
            // Stored as an integer, and Schreiben writes Typ.ID back, so both directions must use
            // the same ID.
            Typ = EnumWrapper.GetByID<FapTyp>(Wert<int>(Zeile, "eTyp"));
            PositionsNummer = Wert<int>(Zeile, "PositionsNummer");
            KomponentenID = Wert<int>(Zeile, "KomponentenID");
            KomponentenNummer = Wert<string>(Zeile, "KomponentenNummer");
            Bezeichnung = Wert<string>(Zeile, "Bezeichnung");
            TechPosID = Wert<int>(Zeile, "TechPosID");
            TechPosMatZuordnungID = Wert<int>(Zeile, "TechPosMatZuordnungID");
            IsHidden = Wert<bool>(Zeile, "IsHidden");
            IstFremdfertigung = Wert<bool>(Zeile, "IstFremdfertigung");
            SollAgDurchläufe = Wert<decimal>(Zeile, "fpSollAgDurchlaeufe");
            FortschrittStatus = Wert<decimal>(Zeile, "fpFortschrittStatus");
            // Einheitenspalte.Schreiben in Schreiben uses the same column names, so a rename must
            // change both places.
            SollGesamtmenge = Einheitenspalte.Lesen(Zeile, "fpSollGesamtmenge");
            IstMenge = Einheitenspalte.Lesen(Zeile, "fpIstMenge");
            IstGutmenge = Einheitenspalte.Lesen(Zeile, "fpIstGutmenge");
            IstAusschuss = Einheitenspalte.Lesen(Zeile, "fpIstAusschuss");
            Nacharbeit = Einheitenspalte.Lesen(Zeile, "fpNacharbeit");
            Eingelagert = Einheitenspalte.Lesen(Zeile, "fpEingelagert");
            SollzeitTS = Einheitenspalte.Lesen(Zeile, "fpSollzeitTS");
            SollzeitTWP = Einheitenspalte.Lesen(Zeile, "fpSollzeitTWP");
            SollzeitTMP = Einheitenspalte.Lesen(Zeile, "fpSollzeitTMP");
            LieferantenID = Wert<int>(Zeile, "LieferantenID");
            LagerPlatzID = Wert<int>(Zeile, "LagerPlatzID");
            // Wert converts to the underlying DateTime, and a NULL column gives null.
            Bedarfstermin = Wert<DateTime?>(Zeile, "dateBedarf");
            // GelKurzText and the fpELT columns are read here only; Schreiben never writes them.
            GelöschteFAPDaten = new GelöschteFAPDaten
            {
                Nummer = KomponentenNummer,
                Bezeichnung1 = Bezeichnung,
                KurzText = Wert<string>(Zeile, "GelKurzText"),
                ELTA_InSekunden = Wert<decimal>(Zeile, "fpELTA"),
                ELTSBearb_InSekunden = Wert<decimal>(Zeile, "fpELTSBearb"),
                ELTSMasch_InSekunden = Wert<decimal>(Zeile, "fpELTSMasch"),
                ELTW_InSekunden = Wert<decimal>(Zeile, "fpELTW"),
                ELTT_InSekunden = Wert<decimal>(Zeile, "fpELTT")
            };
        }

        protected override void Schreiben(IDictionary<string, object> Spalten)
        {
            Spalten["AuftragID"] = AuftragID;
            // Example: an OberPosition with ID 57 gives 57; with no link and a stored 0 it gives
            // null, which becomes DBNull. A new parent still has ID 0, so it must be saved first.
            Spalten["OberPositionID"] = OberPosition?.ID ?? (OberPositionID == 0 ? (int?)null : OberPositionID);
            Spalten["eTyp"] = Typ.ID;
            Spalten["PositionsNummer"] = PositionsNummer;
            Spalten["KomponentenID"] = KomponentenID;
            Spalten["KomponentenNummer"] = KomponentenNummer;
            Spalten["Bezeichnung"] = Bezeichnung;
            Spalten["TechPosID"] = TechPosID;
            Spalten["TechPosMatZuordnungID"] = TechPosMatZuordnungID;
            Spalten["IsHidden"] = IsHidden;
            Spalten["IstFremdfertigung"] = IstFremdfertigung;
            Spalten["fpSollAgDurchlaeufe"] = SollAgDurchläufe;
            Spalten["fpFortschrittStatus"] = FortschrittStatus;
            Einheitenspalte.Schreiben(Spalten, "fpSollGesamtmenge", SollGesamtmenge);
            Einheitenspalte.Schreiben(Spalten, "fpIstMenge", IstMenge);
            Einheitenspalte.Schreiben(Spalten, "fpIstGutmenge", IstGutmenge);
            Einheitenspalte.Schreiben(Spalten, "fpIstAusschuss", IstAusschuss);
            Einheitenspalte.Schreiben(Spalten, "fpNacharbeit", Nacharbeit);
            Einheitenspalte.Schreiben(Spalten, "fpEingelagert", Eingelagert);
            Einheitenspalte.Schreiben(Spalten, "fpSollzeitTS", SollzeitTS);
            Einheitenspalte.Schreiben(Spalten, "fpSollzeitTWP", SollzeitTWP);
            Einheitenspalte.Schreiben(Spalten, "fpSollzeitTMP", SollzeitTMP);
            Spalten["LieferantenID"] = LieferantenID;
            Spalten["LagerPlatzID"] = LagerPlatzID;
            // A null date becomes DBNull when the command parameters are built.
            Spalten["dateBedarf"] = Bedarfstermin;
        }
    }
}

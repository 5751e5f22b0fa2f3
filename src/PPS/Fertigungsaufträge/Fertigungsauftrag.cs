/*
 * A manufacturing order record in the fertigungsauftrag table, with lazily loaded dependents: the
 * position tree, direct sub-orders (rows whose root is this ID), document assignments, technology
 * and scheduling manager. The position tree is built once from a flat list on the first
 * HauptPosition access, and GetAllePositionen walks it depth-first; Save and the history queries
 * build on that walk. Editing takes a lock in the row: QueryEditmode claims the Sperre column with
 * a fresh token, and LeaveEditmode releases it only if the token still matches. Save checks the
 * desired dates, writes the order and its positions in one transaction, and afterwards updates
 * disposition and resets the scheduling cache.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DatabaseLibrary;
using DatabaseLibrary.Base;
using PPS.Fertigungsaufträge.Disposition;
using PPS.Fertigungsaufträge.ProduktionbedarfListen;
using PPS.Planung;
using PPS.Planung.Beschreibungstexte;
using PPS.Planung.Technologien;
using PPS.Planung.Terminierung;
using WindowsControlLibrary.Base;
using WindowsControlLibrary.Interfaces;
using WindowsControlLibrary.SpecialControls.Einheiten;

namespace PPS.Fertigungsaufträge
{
    /// <summary>
    /// Ein Fertigungsauftrag mit seinem Positionsbaum (HauptPosition → Arbeitsgänge → Ressourcen, Material, Baugruppen).
    /// </summary>
    public class Fertigungsauftrag : Datensatz
    {
        protected override string Tabelle => "fertigungsauftrag";
        protected override string Schlüsselspalte => "AuftragID";

        private FertigungsauftragPosition hauptPosition;
        /// <summary>
        /// Set before the load starts and by the HauptPosition setter, so positions are read from
        /// the database at most once per instance.
        /// </summary>
        private bool positionenGeladen;
        private List<Fertigungsauftrag> unterAufträge;
        private List<BelegZuordnung> belegZuordnungen;
        private Technologie technologie;
        private TerminierungManager terminierungManager;
        /// <summary>
        /// The token this instance wrote to the Sperre column; null while it holds no lock.
        /// </summary>
        private string sperre;

        public Fertigungsauftrag() { }

        public Fertigungsauftrag(int ID) : base(ID) { }

        public FertigungsauftragArt Art { get; set; }
        public int AuftragNummer { get; set; }
        /// <summary>
        /// The type's short code followed by the number, e.g. code KA and number 1001 give KA1001;
        /// without Art only the number remains.
        /// </summary>
        public string VolleNummer => $"{Art?.Kürzel}{AuftragNummer}";
        /// <summary>
        /// New orders start as Erstellt; Lesen overwrites this for loaded ones.
        /// </summary>
        public FertigungsauftragStatus Status { get; set; } = FertigungsauftragStatus.Erstellt;
        /// <summary>Übergeordneter Auftrag eines Unterauftrags (Spalte root), sonst 0.</summary>
        public int ParentFaID { get; set; }
        public int TechnologieID { get; set; }
        public int WerkbereichID { get; set; }
        public string Bearbeiter { get; set; }
        public bool IstMuster { get; set; }
        /// <summary>Bitmaske aus FADruckOptionen.</summary>
        public int Druckoptionen { get; set; } = -1;
        public string ZeichnungsNummer { get; set; }
        public string Version { get; set; }
        public DatumWert VersionVon { get; set; }
        public DatumWert AngelegtAm { get; set; }
        public DatumWert WunschStart { get; set; }
        public DatumWert WunschEnde { get; set; }
        public DatumWert LieferFrist { get; set; }
        public DateTime? FaStart { get; set; }
        public DateTime? FaEnde { get; set; }
        public WertEinheit Sollmenge { get; set; }
        /// <summary>Geladen ohne gespeicherte Zusatzmenge: 0 in der Einheit der Sollmenge.</summary>
        public WertEinheit Zusatzmenge { get; set; }
        public Beschreibungstext LangText { get; set; }
        /// <summary>
        /// Adds Zusatzmenge converted into the unit of Sollmenge; e.g. Sollmenge 100 and
        /// Zusatzmenge 5 in the same unit give 105 in that unit. Without Zusatzmenge, Sollmenge
        /// itself is returned.
        /// </summary>
        public WertEinheit MengeGesamt => Zusatzmenge == null ? Sollmenge : new WertEinheit(Sollmenge.Wert + Zusatzmenge.Convert(Sollmenge.AktEinheit).Wert, Sollmenge.AktEinheit);

        /// <summary>
        /// Null when TechnologieID is 0 or less; the first instance built is kept for later reads.
        /// </summary>
        public Technologie Technologie => TechnologieID > 0 ? technologie ??= new Technologie(TechnologieID) : null;

        public FertigungsauftragPosition HauptPosition
        {
            get
            {
                // Reading the tree starts its one-time load.
                PositionenLaden();
                return hauptPosition;
            }
            set
            {
                hauptPosition = value;
                // A tree set here replaces loading, so the database rows are not read for this
                // instance afterwards.
                positionenGeladen = true;
            }
        }

        /// <summary>
        /// Only direct sub-orders (root equals this ID); the list is kept until ResetUnteraufträge.
        /// </summary>
        public IEnumerable<Fertigungsauftrag> UnterAufträge => unterAufträge ??= LadeListe<Fertigungsauftrag>($"root = {ID}");

        public List<BelegZuordnung> BelegZuordnungCollection => belegZuordnungen ??= BelegZuordnung.Load(ID);

        public TerminierungManager TerminierungManager => terminierungManager ??= new TerminierungManager(this);

        /// <summary>
        /// A new manager on every access, unlike the cached TerminierungManager.
        /// </summary>
        public DispositionManager DispositionManager => new DispositionManager(this);

        /// <summary>ID des obersten Auftrags über FaID (FaID selbst, wenn er keinen übergeordneten hat).</summary>
        public static int LoadAbsoluteRootID(int FaID)
        {
            int root;
            // Climbs one parent per query until root is NULL or 0; e.g. 30 with root 20, 20 with
            // root 10, and 10 without a root take three queries and give 10.
            while ((root = Convert.ToInt32(Db.getScalar($"SELECT IFNULL(root, 0) FROM fertigungsauftrag WHERE AuftragID = {FaID}"))) > 0)
                FaID = root;
            return FaID;
        }

        /// <summary>Liefert über Hauptauftrag den obersten Auftrag von Start.</summary>
        public void GetHauptFEA(Fertigungsauftrag Start, ref Fertigungsauftrag Hauptauftrag)
        {
            int id = LoadAbsoluteRootID(Start.ID);
            // Start itself when it is already the top order, otherwise a new instance loaded by
            // the top ID.
            Hauptauftrag = id == Start.ID ? Start : new Fertigungsauftrag(id);
        }

        /// <summary>Alle Positionen (auch die verdeckten), jede vor ihren Unterpositionen.</summary>
        public List<FertigungsauftragPosition> GetAllePositionen()
        {
            var liste = new List<FertigungsauftragPosition>();
            // This access loads the tree if needed; without a main position the list stays empty.
            if (HauptPosition != null)
                Sammeln(HauptPosition, liste);
            return liste;
        }

        /// <summary>
        /// Filtering keeps the walk order.
        /// </summary>
        public List<FertigungsauftragPosition> GetAllePositionen(List<FapTyp> Typen) => GetAllePositionen().Where(p => Typen.Contains(p.Typ)).ToList();

        /// <summary>Die Materialpositionen, mit MitUnteraufträgen auch die aller Unteraufträge.</summary>
        public List<FertigungsauftragPosition> GetGesamtMaterial(bool MitUnteraufträgen)
        {
            var liste = GetAllePositionen(new List<FapTyp> { FapTyp.Material });
            // Each sub-order adds its own material and, through the recursion, that of its
            // sub-orders, after this order's material.
            if (MitUnteraufträgen)
                foreach (var ua in UnterAufträge)
                    liste.AddRange(ua.GetGesamtMaterial(true));
            return liste;
        }

        /// <summary>
        /// Only visible work steps directly under the main position; empty when there is no main
        /// position.
        /// </summary>
        public IEnumerable<FertigungsauftragPosition> GetDirekteAGPositionen() =>
            HauptPosition?.UnterPositionen.Where(p => p.Typ == FapTyp.Arbeitsgang) ?? Enumerable.Empty<FertigungsauftragPosition>();

        public IEnumerable<BdeHistorie> GetHistory() => Historie(false);

        /// <summary>Die BDE-Historie der gelöschten (verdeckten) Positionen.</summary>
        public IEnumerable<BdeHistorie> GetHistoryGelöschteAG() => Historie(true);

        /// <summary>
        /// The next UnterAufträge access queries the database again.
        /// </summary>
        public void ResetUnteraufträge() => unterAufträge = null;

        public override bool QueryEditmode()
        {
            // Locks only on entry into edit mode of a saved order; a new order has no row to lock
            // yet.
            if (!Editiermodus && !IsNew)
            {
                var token = Guid.NewGuid().ToString("N");
                // The condition Sperre IS NULL lets one statement claim the lock; 0 changed rows
                // means someone else holds it or the row is missing.
                if (Db.nonquery($"UPDATE fertigungsauftrag SET Sperre = '{token}' WHERE AuftragID = {ID} AND Sperre IS NULL") == 0)
                    throw new EditmodeFailedException($"Der Fertigungsauftrag {VolleNummer} wird bereits bearbeitet.");
                sperre = token;
            }
            return base.QueryEditmode();
        }

        public override void LeaveEditmode()
        {
            // Clears the column only if it still holds this instance's token, so a lock held by
            // someone else stays in place.
            if (sperre != null)
                Db.nonquery($"UPDATE fertigungsauftrag SET Sperre = NULL WHERE AuftragID = {ID} AND Sperre = '{sperre}'");
            sperre = null;
            base.LeaveEditmode();
        }

        /// <summary>Speichert den Auftrag, mit MitPositionen auch seinen Positionsbaum.</summary>
        /// <param name="Prüfen">Wunsch-Start und Wunsch-Ende auf ihre Reihenfolge prüfen.</param>
        /// <param name="TerminierungZurücksetzen">Die zwischengespeicherte Terminierung danach neu laden lassen.</param>
        public void Save(bool MitPositionen = true, bool Prüfen = true, bool DispositionAktualisieren = true, bool TerminierungZurücksetzen = true)
        {
            // Checked before anything is written; equal dates pass.
            if (Prüfen && WunschStart != null && WunschEnde != null && WunschStart.Datum > WunschEnde.Datum)
                throw new ZephirException($"Der Wunsch-Start von {VolleNummer} liegt nach dem Wunsch-Ende.");
            using (var transaktion = Transaction.Wrap(Db))
            {
                try
                {
                    // Creation date comes from the database clock, and only for new orders that
                    // have none.
                    if (IsNew && AngelegtAm == null)
                        AngelegtAm = Db.GetDate();
                    // The order row is written first; each position then gets this order and its
                    // ID.
                    base.Save();
                    if (MitPositionen)
                        foreach (var position in GetAllePositionen())
                        {
                            // Hidden positions are saved too, since GetAllePositionen includes
                            // them.
                            position.Auftrag = this;
                            position.AuftragID = ID;
                            position.Save();
                        }
                }
                catch
                {
                    // Any failure undoes the order and its positions and rethrows the original
                    // exception.
                    transaktion.Rollback();
                    throw;
                }
            }
            // Runs outside the transaction, and only after a successful save.
            if (DispositionAktualisieren)
                DispositionManager.UpdateDisposition();
            // Only a manager that was already created is reset.
            if (TerminierungZurücksetzen)
                terminierungManager?.ResetCache();
        }

        protected override void Lesen(DataRow Zeile)
        {
            Art = EnumWrapper.GetByID<FertigungsauftragArt>(Wert<int>(Zeile, "eArt"));
            AuftragNummer = Wert<int>(Zeile, "AuftragNummer");
            Status = EnumWrapper.GetByID<FertigungsauftragStatus>(Wert<int>(Zeile, "eStatus"));
            ParentFaID = Wert<int>(Zeile, "root");
            TechnologieID = Wert<int>(Zeile, "TechnologieID");
            WerkbereichID = Wert<int>(Zeile, "WerkbereichID");
            Bearbeiter = Wert<string>(Zeile, "Bearbeiter");
            IstMuster = Wert<bool>(Zeile, "IstMuster");
            Druckoptionen = Wert<int>(Zeile, "Druckoptionen");
            ZeichnungsNummer = Wert<string>(Zeile, "Zeichnungsnummer");
            Version = Wert<string>(Zeile, "Version");
            VersionVon = Wert<DateTime?>(Zeile, "dateVersionVon");
            AngelegtAm = Wert<DateTime?>(Zeile, "dateAngelegt");
            WunschStart = Wert<DateTime?>(Zeile, "dateWunschStart");
            WunschEnde = Wert<DateTime?>(Zeile, "dateWunschFertig");
            LieferFrist = Wert<DateTime?>(Zeile, "dtLiefertermin");
            FaStart = Wert<DateTime?>(Zeile, "dateFaStart");
            FaEnde = Wert<DateTime?>(Zeile, "dateFaEnde");
            Sollmenge = Einheitenspalte.Lesen(Zeile, "fpSollmenge");
            Zusatzmenge = Einheitenspalte.Lesen(Zeile, "fpZusatzmenge") ?? Sollmenge * 0;
            LangText = new Beschreibungstext(Wert<string>(Zeile, "LangText"));
        }

        protected override void Schreiben(IDictionary<string, object> Spalten)
        {
            Spalten["eArt"] = Art?.ID;
            Spalten["AuftragNummer"] = AuftragNummer;
            // Status must not be null here.
            Spalten["eStatus"] = Status.ID;
            // 0 or less is stored as NULL, which LoadAbsoluteRootID reads back as 0 through
            // IFNULL.
            Spalten["root"] = ParentFaID > 0 ? ParentFaID : (int?)null;
            Spalten["TechnologieID"] = TechnologieID;
            Spalten["WerkbereichID"] = WerkbereichID;
            Spalten["Bearbeiter"] = Bearbeiter;
            Spalten["IstMuster"] = IstMuster;
            Spalten["Druckoptionen"] = Druckoptionen;
            Spalten["Zeichnungsnummer"] = ZeichnungsNummer;
            Spalten["Version"] = Version;
            Spalten["dateVersionVon"] = (DateTime?)VersionVon;
            Spalten["dateAngelegt"] = (DateTime?)AngelegtAm;
            Spalten["dateWunschStart"] = (DateTime?)WunschStart;
            Spalten["dateWunschFertig"] = (DateTime?)WunschEnde;
            Spalten["dtLiefertermin"] = (DateTime?)LieferFrist;
            Spalten["dateFaStart"] = FaStart;
            Spalten["dateFaEnde"] = FaEnde;
            Einheitenspalte.Schreiben(Spalten, "fpSollmenge", Sollmenge);
            Einheitenspalte.Schreiben(Spalten, "fpZusatzmenge", Zusatzmenge);
            Spalten["LangText"] = LangText?.ToString();
        }

        private void PositionenLaden()
        {
            if (positionenGeladen)
                return;
            // Set first, so an access during the load does not start a second one.
            positionenGeladen = true;
            // Sorted by number, so child lists and the choice of main position follow
            // PositionsNummer.
            var alle = LadeListe<FertigungsauftragPosition>($"AuftragID = {ID}").OrderBy(p => p.PositionsNummer).ToList();
            var nachID = alle.ToDictionary(p => p.ID);
            foreach (var position in alle)
            {
                position.Auftrag = this;
                // The dictionary holds every loaded row, so a parent that comes later in the order
                // is still found. A position without a loaded parent becomes the main position
                // only if it is visible and none was chosen before; other such positions stay
                // outside the tree.
                if (nachID.TryGetValue(position.OberPositionID, out var ober))
                {
                    position.OberPosition = ober;
                    (position.IsHidden ? ober.VerdeckteUnterPositionen : ober.UnterPositionen).Add(position);
                }
                else if (!position.IsHidden && hauptPosition == null)
                    hauptPosition = position;
            }
        }

        private static void Sammeln(FertigungsauftragPosition Position, List<FertigungsauftragPosition> Liste)
        {
            Liste.Add(Position);
            // Pre-order, with visible children before hidden ones; setting OberPosition also gives
            // a tree assigned through the setter its parent links.
            foreach (var unter in Position.UnterPositionen.Concat(Position.VerdeckteUnterPositionen))
            {
                unter.OberPosition = Position;
                Sammeln(unter, Liste);
            }
        }

        private List<BdeHistorie> Historie(bool Verdeckt)
        {
            // Only saved positions in the requested hidden state, keyed by ID so entries can be
            // matched back.
            var positionen = GetAllePositionen().Where(p => p.IsHidden == Verdeckt && !p.IsNew).ToDictionary(p => p.ID);
            // No query without positions, since an empty IN list is not valid SQL.
            var liste = positionen.Count == 0 ? new List<BdeHistorie>() : LadeListe<BdeHistorie>($"PositionID IN ({string.Join(", ", positionen.Keys)})");
            foreach (var eintrag in liste)
                eintrag.Position = positionen[eintrag.FapID];
            return liste;
        }
    }
}

/*
 * Tests scheduling with Terminierer on planning variants and the "plantafel" command. xUnit
 * creates one instance per test, so the constructor gives each test the next Monday and a fresh
 * variant. Maschine inserts a resource with Monday-to-Friday shifts from 06:00 to 14:00. Auftrag
 * adds an order with one operation per given minute count, and Artikel and Material add stock
 * locations and material needs. Einplanen saves the variant, reloads it into a new board, enables
 * material planning and schedules. Belegung reads the resulting single allocation of one
 * operation. The tests cover shift gaps, machine overlap, operation sequence, pool members, fixed
 * allocations, purchase orders and customer supplies.
 */
using System;
using System.IO;
using System.Linq;
using DatabaseLibrary;
using Daten;
using PPS.Fertigungsaufträge;
using PPS.Hauptprogramm;
using PPS.Planung.Terminierung;
using PPS.Planung.Terminierung.FlsTerminierung;
using PPS.Planung.Terminierung.FlsTerminierung.Datenklassen;
using PPS.Ressourcen;
using WindowsControlLibrary.SpecialControls.Einheiten;
using Xunit;

namespace Pps.Tests
{
    /// <summary>Einplanen auf Maschinen mit Schichten Mo-Fr 06:00-14:00; jeder Test plant eine eigene Planungsvariante.</summary>
    public class FlsPlantafelTests : TestBasis
    {
        /// <summary>
        /// Always 1 to 7 days after today's database date. (DayOfWeek + 6) % 7 counts the days
        /// since Monday, so on a Friday it is 4 and montag lies 3 days ahead.
        /// </summary>
        private readonly DateTime montag;
        /// <summary>
        /// Not readonly, because the first test replaces the variant with the productive board.
        /// </summary>
        private FlsPlantafel plantafel;

        public FlsPlantafelTests()
        {
            var heute = DbConnection.Current.GetDate();
            montag = heute.AddDays(7 - ((int)heute.DayOfWeek + 6) % 7);
            // Each variant gets its own FlsHistorie.
            plantafel = new FlsPlantafel(new FlsHistorie()) { Nummer = "Test" };
        }

        private static DbConnection Db => DbConnection.Current;

        /// <summary>
        /// Shifts are inserted for Wochentag 1 to 5 only, eight hours a day. The returned value is
        /// the resource header ID, which Auftrag and the pool take.
        /// </summary>
        private static int Maschine()
        {
            var header = Db.Insert("INSERT INTO ressourcenheader (eFapTyp) VALUES (4)", null);
            Db.nonquery($"INSERT INTO maschine (RessourcenHeaderID, Nummer, Bezeichnung) VALUES ({header}, 'T{header}', 'Testmaschine {header}')");
            for (var tag = 1; tag <= 5; tag++)
                Db.nonquery($"INSERT INTO schicht (RessourcenHeaderID, Wochentag, Beginn, Ende) VALUES ({header}, {tag}, '06:00', '14:00')");
            return header;
        }

        /// <summary>Ein Fertigungsauftrag mit je einem Arbeitsgang (Durchlauf) der angegebenen Minuten auf der Ressource.</summary>
        private FlsAuftrag Auftrag(PlanungModus Modus, DateTime? WunschStart, DateTime? WunschEnde, int RessourcenHeaderID, params int[] Minuten)
        {
            var technologie = Db.Insert("INSERT INTO technologie (TechnologieNummer) VALUES ('Test')", null);
            var fa = Db.Insert($"INSERT INTO fertigungsauftrag (AuftragNummer, eArt, eStatus, TechnologieID) VALUES ({NeueNummer()}, 1, 1, {technologie})", null);
            // The head position has eTyp 1. The operation positions below it have eTyp 2 and point
            // to it through OberPositionID.
            var haupt = Db.Insert($"INSERT INTO fertigungsauftragsposition (AuftragID, eTyp, KomponentenID) VALUES ({fa}, 1, {technologie})", null);
            // Forward orders in these tests set only WunschStart, and backward orders only
            // WunschEnde.
            var auftrag = new FlsAuftrag(plantafel, fa) { PlanungModus = Modus, WunschStart = WunschStart, WunschEnde = WunschEnde };
            for (var i = 0; i < Minuten.Length; i++)
            {
                // Operations are numbered 10, 20 and so on. fpTMP holds that operation's minutes.
                var ag = Db.Insert($"INSERT INTO arbeitsgang (ArbeitsgangNummer, CanEigen, fpTMP, fpTMPWE) VALUES ({10 * (i + 1)}, 1, {Minuten[i]}, 12)", null);
                var techPos = Db.Insert($"INSERT INTO technologieposition (TechnologieID, PosID, ArbeitsgangID) VALUES ({technologie}, {10 * (i + 1)}, {ag})", null);
                var fap = Db.Insert($"INSERT INTO fertigungsauftragsposition (AuftragID, OberPositionID, eTyp, PositionsNummer, KomponentenID, TechPosID) VALUES ({fa}, {haupt}, 2, {10 * (i + 1)}, {ag}, {techPos})", null);
                var belegung = new FlsBelegung(auftrag, fap, techPos, 10 * (i + 1));
                // The allocation's duration is that operation's minute value, as a Durchlauf step
                // from the Planung source.
                belegung.SetVonFapAg(null, null, Arbeitsschritt.Durchlauf, BelegungQuelle.Planung, new WertEinheit(Minuten[i], EinheitenTabelle.GetEinheitByID(EinheitenTabelle.cZeitEinheitMinuten)));
                // The assignment ties the allocation to the resource found by its header ID, a
                // machine or a pool.
                new FlsZuordnung(belegung).SetVonFapRessource(new FertigungsauftragPosition(), Ressource.GetByRessourcenHeaderID(RessourcenHeaderID), 1);
            }
            return auftrag;
        }

        /// <summary>Eine Variante ohne Bestand und ein Lager mit Lagerbereich.</summary>
        private static (int Variante, int Lager, int Bereich) Artikel()
        {
            // Each call creates a separate stock location, article variant and storage area, so
            // tests do not share stock.
            var lager = Db.Insert("INSERT INTO lager (Nummer) VALUES ('L')", null);
            var variante = Db.Insert($"INSERT INTO variante (BasisArtikelID) VALUES ({Db.Insert("INSERT INTO basisartikel (LieferantID) VALUES (0)", null)})", null);
            return (variante, lager, Db.Insert($"INSERT INTO lagerbereich (LagerID) VALUES ({lager})", null));
        }

        /// <summary>Der erste Arbeitsgang des Auftrags braucht Menge Stück der Variante aus dem Lagerbereich.</summary>
        private static void Material(FlsAuftrag Auftrag, int Variante, int Bereich, int Menge, bool Kundenbeistellung = false)
        {
            // Uses the first entry of FlsFapAgList, the operation numbered 10.
            var ag = Auftrag.FlsFapAgList.Values.First();
            var mp = Db.Insert($"INSERT INTO materialposition (TechPosID, LagerBereichID, VariantenID, IsKundenbeistellung) VALUES ({ag.TechPosID}, {Bereich}, {Variante}, {(Kundenbeistellung ? 1 : 0)})", null);
            // The material position has eTyp 3 under the operation. Its target quantity is Menge
            // and its good quantity is set to 0.
            Db.nonquery("INSERT INTO fertigungsauftragsposition (AuftragID, OberPositionID, eTyp, KomponentenID, TechPosID, TechPosMatZuordnungID, fpSollGesamtmenge, fpSollGesamtmengeWE, fpIstGutmenge, fpIstGutmengeWE) " +
                        $"VALUES ({Auftrag.FaID}, {ag.FapAgID}, 3, {Variante}, {ag.TechPosID}, {mp}, {Menge}, 1, 0, 1)");
        }

        /// <summary>Speichert die Variante, lädt sie neu und plant sie ein, mit Materialplanung wie die Terminierung.</summary>
        private FlsPlantafel Einplanen()
        {
            // Saved and then reloaded, so scheduling works on what was written to the database
            // rather than on the in-memory objects.
            plantafel.Save();
            var geladen = new FlsPlantafel(new FlsHistorie(true), plantafel.ID);
            geladen.Load(true);
            // Only dimension elements that carry a planning order get the flag. Without it the
            // material conditions of the later tests would not take effect.
            foreach (var fa in geladen.FlsFaDimension.Elemente.Where(w => w.FlsAuftrag != null))
                fa.FlsAuftrag.MaterialplanungstypBerücksichtigen = true;
            new Terminierer(geladen).PlantafelEinplanen();
            return geladen;
        }

        /// <summary>
        /// Ag is the position in FlsFapAgList. Single requires that operation to have exactly one
        /// allocation after scheduling.
        /// </summary>
        private static FlsBelegung Belegung(FlsPlantafel Plantafel, FlsAuftrag Auftrag, int Ag = 0) =>
            Plantafel.FlsFaDimension.GetDimensionElement(Auftrag.FaID).FlsAuftrag.FlsFapAgList.Values.ElementAt(Ag).FlsBelegungList.Single();

        [Fact]
        public void Plantafel_zeigt_die_Belegungen_des_Produktivleitstands()
        {
            // This test works on the productive board itself, because the command shows that
            // board.
            plantafel = new FlsPlantafel(new FlsHistorie(), FlsPlantafel.GetPlantafelID(PlantafelTyp.PlanungProduktiv));
            plantafel.Load(false);
            var auftrag = Auftrag(PlanungModus.Vorwärts, montag.AddHours(13), null, Maschine(), 120);
            plantafel.Save();
            // Invalidating the cache makes the command build its view from the board just saved.
            if (FlexCache.HasInstanz)
                FlexCache.SetInvalid(FlexCache.Get(ProgressDialogNone.Instanz), false);
            var ausgabe = new StringWriter();
            var vorher = Console.Out;
            Console.SetOut(ausgabe);
            try
            {
                Assert.Equal(0, Program.Main(new[] { "plantafel" }));
            }
            finally
            {
                Console.SetOut(vorher);
                // The order is marked deleted and saved in finally, so the productive board loses
                // it even when the command fails.
                auftrag.SetDeleted();
                plantafel.Save();
            }
            // The order starts Monday 13:00 with 120 minutes. 60 minutes fit before the 14:00
            // shift end, and the other 60 run Tuesday 06:00-07:00, so the printed span ends
            // Tuesday 07:00.
            Assert.Contains($"{montag.AddHours(13):dd.MM.yy HH:mm} - {montag.AddDays(1).AddHours(7):dd.MM.yy HH:mm}", ausgabe.ToString());
        }

        [Fact]
        public void Vorwärts_und_rückwärts_über_die_Schichtlücke()
        {
            var vorwärts = Auftrag(PlanungModus.Vorwärts, montag.AddHours(13), null, Maschine(), 120);
            // Backward from Tuesday 07:00, 60 minutes lead back to 06:00 and the other 60 to
            // Monday 13:00. Both orders therefore span the same brutto range across the night.
            var rückwärts = Auftrag(PlanungModus.Rückwärts, null, montag.AddDays(1).AddHours(7), Maschine(), 120);

            var geplant = Einplanen();

            foreach (var belegung in new[] { Belegung(geplant, vorwärts), Belegung(geplant, rückwärts) })
            {
                Assert.Equal(montag.AddHours(13), belegung.BruttoStart);
                Assert.Equal(montag.AddDays(1).AddHours(7), belegung.BruttoEnde);
            }
        }

        [Fact]
        public void Zwei_Aufträge_auf_einer_Maschine_überlappen_nicht()
        {
            var maschine = Maschine();
            var vorwärts = Auftrag(PlanungModus.Vorwärts, montag.AddHours(6), null, maschine, 120);
            // Both orders share one machine. The backward order takes 300 minutes, 07:00-12:00.
            // Only 60 minutes are free before 07:00, too few for the forward order's 120, so it
            // runs 12:00-14:00.
            var rückwärts = Auftrag(PlanungModus.Rückwärts, null, montag.AddHours(12), maschine, 300);

            var geplant = Einplanen();

            Assert.Equal(montag.AddHours(7), Belegung(geplant, rückwärts).BruttoStart);
            Assert.Equal(montag.AddHours(12), Belegung(geplant, vorwärts).BruttoStart);
            Assert.Equal(montag.AddHours(14), Belegung(geplant, vorwärts).BruttoEnde);
        }

        [Fact]
        public void Arbeitsgänge_folgen_einander()
        {
            // The 60-minute operation runs 06:00-07:00 and the 90-minute one 07:00-08:30, so the
            // order ends at 08:30.
            var auftrag = Auftrag(PlanungModus.Vorwärts, montag.AddHours(6), null, Maschine(), 60, 90);

            var geplant = Einplanen();

            Assert.Equal(Belegung(geplant, auftrag, 0).BruttoEnde, Belegung(geplant, auftrag, 1).BruttoStart);
            Assert.Equal(montag.AddHours(8.5), geplant.FlsFaDimension.GetDimensionElement(auftrag.FaID).FaEnde);
        }

        [Fact]
        public void Pool_wählt_das_freie_Mitglied()
        {
            var belegt = Maschine();
            var frei = Maschine();
            // The pool is a resource header with its own poolbase row, and ressourcenmitglied
            // links both machines to it as members.
            var pool = Db.Insert("INSERT INTO ressourcenheader (eFapTyp) VALUES (5)", null);
            Db.nonquery($"INSERT INTO poolbase (RessourcenHeaderID, Nummer, Bezeichnung, eFapTyp) VALUES ({pool}, 'P{pool}', 'Testpool', 5)");
            Db.nonquery($"INSERT INTO ressourcenmitglied (RessourcenHeaderID, MitgliedHeaderID) VALUES ({pool}, {belegt}), ({pool}, {frei})");
            // 480 minutes fill the whole 06:00-14:00 shift of 'belegt', and this order gets the
            // higher priority.
            Auftrag(PlanungModus.Vorwärts, montag.AddHours(6), null, belegt, 480).PrioritätLevel1 = FlsPriorität.Hoch;
            var auftrag = Auftrag(PlanungModus.Vorwärts, montag.AddHours(6), null, pool, 60);

            var geplant = Einplanen();

            var belegung = Belegung(geplant, auftrag);
            // The assignment reserves the member machine 'frei', where the order can start at the
            // shift begin.
            Assert.Equal(frei, belegung.FlsZuordnungList.Single().RessourceReserviert.RessourcenHeaderID);
            Assert.Equal(montag.AddHours(6), belegung.BruttoStart);
        }

        [Fact]
        public void Fixe_Belegung_bleibt_wo_sie_ist()
        {
            var maschine = Maschine();
            // The fixed allocation is edited on the in-memory variant before saving, and placed at
            // 08:00-09:00 on the machine.
            var fix = Belegung(plantafel, Auftrag(PlanungModus.Vorwärts, montag.AddHours(6), null, maschine, 60));
            fix.BruttoStart = montag.AddHours(8);
            fix.BruttoEnde = montag.AddHours(9);
            fix.FlsZuordnungList.Single().RessourceReserviert = plantafel.FlsRessourceDimension.GetDimensionElement(maschine);
            fix.SetPlanungTyp(PlanungTyp.Fix, RessourcenSyncModus.Alles);
            // 180 minutes starting at 06:00 do not fit into the two free hours before the fixed
            // slot, so the order runs 09:00-12:00.
            var dynamisch = Auftrag(PlanungModus.Vorwärts, montag.AddHours(6), null, maschine, 180);

            var geplant = Einplanen();

            Assert.Equal(montag.AddHours(8), Belegung(geplant, fix.FlsAuftrag).BruttoStart);
            Assert.Equal(montag.AddHours(9), Belegung(geplant, fix.FlsAuftrag).BruttoEnde);
            Assert.Equal(montag.AddHours(9), Belegung(geplant, dynamisch).BruttoStart);
            Assert.Equal(montag.AddHours(12), Belegung(geplant, dynamisch).BruttoEnde);
        }

        [Fact]
        public void Spätere_Aufträge_sehen_unbestätigte_aber_keine_verbrauchten_Bestellungen()
        {
            var (variante, lager, bereich) = Artikel();
            var bestellung = Db.Insert($"INSERT INTO einkaufbeleg (BelegNummer, BelegTyp) VALUES ({NeueNummer()}, -2147483646)", null);
            // Two lines of 5 pieces: one due Tuesday 08:00 without dateFaellig2, one due Wednesday
            // 08:00 with dateFaellig2 set.
            Db.nonquery("INSERT INTO bestellungartikelpositionen (BestellungID, Artikelid, LagerID, fpmenge, dateLieferfrist, dateFaellig2) VALUES " +
                        $"({bestellung}, {variante}, {lager}, 5, '{montag.AddDays(1).AddHours(8):yyyy-MM-dd HH:mm}', NULL), " +
                        $"({bestellung}, {variante}, {lager}, 5, '{montag.AddDays(2).AddHours(8):yyyy-MM-dd HH:mm}', '{montag.AddDays(2).AddHours(8):yyyy-MM-dd HH:mm}')");
            var bestätigt = Auftrag(PlanungModus.Vorwärts, montag.AddHours(6), null, Maschine(), 60);
            bestätigt.PrioritätLevel1 = FlsPriorität.Hoch;
            // The high-priority order needs 5 pieces and counts only confirmed orders. Its
            // expected start is the Wednesday delivery.
            bestätigt.Materialplanungstyp = Materialplanungstyp.BestellungenBestätigt;
            Material(bestätigt, variante, bereich, 5);
            var auftrag = Auftrag(PlanungModus.Vorwärts, montag.AddHours(6), null, Maschine(), 60);
            auftrag.Materialplanungstyp = Materialplanungstyp.Bestellungen;
            // The second order needs 10 pieces and counts all orders. Its expected start is the
            // Tuesday delivery.
            Material(auftrag, variante, bereich, 10);

            var geplant = Einplanen();

            Assert.Equal(montag.AddDays(2).AddHours(8), Belegung(geplant, bestätigt).BruttoStart);
            Assert.Equal(montag.AddDays(1).AddHours(8), Belegung(geplant, auftrag).BruttoStart);
        }

        [Fact]
        public void Gedeckte_Kundenbeistellung_verschiebt_den_Start_nicht()
        {
            var (variante, _, bereich) = Artikel();
            var kunde = Db.Insert($"INSERT INTO kunde (Nummer) VALUES ({NeueNummer()})", null);
            var auftrag = Auftrag(PlanungModus.Vorwärts, montag.AddHours(6), null, Maschine(), 60);
            auftrag.Materialplanungstyp = Materialplanungstyp.Bestellungen;
            Material(auftrag, variante, bereich, 5, true);
            var beleg = Db.Insert($"INSERT INTO verkaufsbeleg (KundenID) VALUES ({kunde})", null);
            // The sales document for the customer is linked to the production order, so the
            // supplied material belongs to this customer.
            Db.nonquery($"INSERT INTO belegzuordnung (AuftragID, BelegID, BelegNummer) VALUES ({auftrag.FaID}, {beleg}, 1)");
            // The document is addressed to the same customer. It has two lines of 5 pieces, dated
            // Monday and Wednesday.
            var abruf = Db.Insert($"INSERT INTO einkaufbeleg (BelegNummer, BelegTyp, Geschaeftspartnerid) VALUES ({NeueNummer()}, -2147483646, {kunde})", null);
            Db.nonquery("INSERT INTO bestellungartikelpositionen (BestellungID, Artikelid, fpmenge, epositionstyp, dateLieferfrist) VALUES " +
                        $"({abruf}, {variante}, 5, 70, '{montag:yyyy-MM-dd}'), ({abruf}, {variante}, 5, 70, '{montag.AddDays(2):yyyy-MM-dd}')");

            var geplant = Einplanen();

            // The 5 supplied pieces are needed, and the Monday line is dated before 06:00, so the
            // start stays at the wished Monday 06:00.
            Assert.Equal(montag.AddHours(6), Belegung(geplant, auftrag).BruttoStart);
        }
    }
}

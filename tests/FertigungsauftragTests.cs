/*
 * Saves an order built in memory and reads it back with new Fertigungsauftrag(id) to check the
 * position tree, units and dates, the refusal of an end before the start, status changes,
 * edit-mode locking and the disposition of material. Each test starts from NeuerAuftrag, and each
 * check of stored state loads a fresh copy instead of trusting the instance that was changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DatabaseLibrary;
using PPS.Fertigungsaufträge;
using WindowsControlLibrary.Interfaces;
using WindowsControlLibrary.SpecialControls.Einheiten;
using Xunit;

namespace Pps.Tests
{
    public class FertigungsauftragTests : TestBasis
    {
        /// <summary>
        /// Start at 06:00; the wish end lies 4 days later and the delivery deadline 7 days later,
        /// and the rejection case moves the end one day before it.
        /// </summary>
        private static readonly DateTime Start = new DateTime(2031, 3, 3, 6, 0, 0);

        /// <summary>Ein gespeicherter Auftrag: Technologie → Arbeitsgang 10 (90 min) → Material 1 (2,5 kg), Maschine 2.</summary>
        private static Fertigungsauftrag NeuerAuftrag()
        {
            // 90 in the unit with id 12 (minutes); the load test expects exactly 90 and 12 back,
            // not a converted value.
            var ag = new FertigungsauftragPosition { Typ = FapTyp.Arbeitsgang, PositionsNummer = 10, Bezeichnung = "Drehen", SollzeitTMP = new WertEinheit(90, EinheitenTabelle.GetEinheitByID(EinheitenTabelle.cZeitEinheitMinuten)) };
            // Unit 22 here and unit 1 for the order quantity are only compared by id after
            // loading.
            ag.UnterPositionen.Add(new FertigungsauftragPosition { Typ = FapTyp.Material, PositionsNummer = 1, SollGesamtmenge = new WertEinheit(2.5m, EinheitenTabelle.GetEinheitByID(22)) });
            ag.UnterPositionen.Add(new FertigungsauftragPosition { Typ = FapTyp.Maschine, PositionsNummer = 2 });
            var fa = new Fertigungsauftrag
            {
                Art = FertigungsauftragArt.Kundenauftrag, AuftragNummer = NeueNummer(), Sollmenge = new WertEinheit(5, EinheitenTabelle.GetEinheitByID(1)),
                WunschStart = Start, WunschEnde = Start.AddDays(4), LieferFrist = Start.AddDays(7),
                HauptPosition = new FertigungsauftragPosition { Typ = FapTyp.Technologie }
            };
            fa.HauptPosition.UnterPositionen.Add(ag);
            fa.Save();
            return fa;
        }

        private static List<FertigungsauftragPosition> Material(Fertigungsauftrag Fa) => Fa.GetAllePositionen(new List<FapTyp> { FapTyp.Material });

        [Fact]
        public void Auftrag_mit_Positionsbaum_wird_ganz_gespeichert_und_geladen_Wunschende_vor_Start_wird_abgelehnt()
        {
            var fa = NeuerAuftrag();

            var geladen = new Fertigungsauftrag(fa.ID);
            // Depth first: head, step, then the step's children by number; the head has no
            // OberPosition, so its entry starts with '-', and its number was never set, so it is
            // 0.
            Assert.Equal(new[] { "-Technologie 0", "Technologie-Arbeitsgang 10", "Arbeitsgang-Material 1", "Arbeitsgang-Maschine 2" },
                geladen.GetAllePositionen().Select(p => $"{p.OberPosition?.Typ.Bezeichnung}-{p.Typ.Bezeichnung} {p.PositionsNummer}"));
            var ag = geladen.GetDirekteAGPositionen().Single();
            // Same instance, not just an equal one: the loaded step's OberPosition is the head
            // object itself.
            Assert.Same(geladen.HauptPosition, ag.OberPosition);
            Assert.Equal((90m, 12), (ag.SollzeitTMP.Wert, ag.SollzeitTMP.AktEinheit.ID));
            Assert.Equal((2.5m, 22), (Material(geladen)[0].SollGesamtmenge.Wert, Material(geladen)[0].SollGesamtmenge.AktEinheit.ID));
            Assert.Equal((5m, 1), (geladen.Sollmenge.Wert, geladen.Sollmenge.AktEinheit.ID));
            Assert.Equal((Start, Start.AddDays(4), Start.AddDays(7)), (geladen.WunschStart.Datum, geladen.WunschEnde.Datum, geladen.LieferFrist.Datum));
            // KA followed by the number for a Kundenauftrag.
            Assert.Equal($"KA{fa.AuftragNummer}", geladen.VolleNummer);
            // AngelegtAm was never set in NeuerAuftrag, so saving fills it.
            Assert.NotNull(geladen.AngelegtAm);

            geladen.WunschEnde = Start.AddDays(-1);
            // The refused save leaves the stored end unchanged, as the reload on the next line
            // shows.
            Assert.Throws<ZephirException>(() => geladen.Save());
            Assert.Equal(Start.AddDays(4), new Fertigungsauftrag(fa.ID).WunschEnde.Datum);
        }

        [Fact]
        public void Statuswechsel_speichern_den_Status_und_lehnen_einen_falschen_Ausgangsstatus_ab()
        {
            var fa = NeuerAuftrag();

            // Each change is stored, so a fresh load shows it.
            FAStatiChanger.ErstelltAusgesteuert2Terminiert(fa, true);
            Assert.Same(FertigungsauftragStatus.Terminiert, new Fertigungsauftrag(fa.ID).Status);
            FAStatiChanger.Terminiert2Erstellt(fa, true);
            Assert.Same(FertigungsauftragStatus.Erstellt, new Fertigungsauftrag(fa.ID).Status);

            // From Erstellt the wrong source status is refused, and the instance keeps Erstellt.
            Assert.Throws<InvalidOperationException>(() => FAStatiChanger.Terminiert2Erstellt(fa, true));
            Assert.Same(FertigungsauftragStatus.Erstellt, fa.Status);
        }

        [Fact]
        public void Editiermodus_sperrt_den_Auftrag_fuer_eine_zweite_Instanz_bis_LeaveEditmode()
        {
            var id = NeuerAuftrag().ID;
            var erste = new Fertigungsauftrag(id);
            var zweite = new Fertigungsauftrag(id);

            // The lock belongs to the order, not to the instance, so a second instance with the
            // same id is refused.
            erste.QueryEditmode();
            Assert.Throws<EditmodeFailedException>(() => zweite.QueryEditmode());
            zweite.LeaveEditmode(); // wie FlsTerminierung im finally, auch nach der Ablehnung
            // Still refused: leaving from the refused instance does not release the lock held by
            // the first one.
            Assert.Throws<EditmodeFailedException>(() => zweite.QueryEditmode());

            erste.LeaveEditmode();
            // Only after the holder leaves can the second instance take the lock.
            zweite.QueryEditmode();
            Assert.True(zweite.Editiermodus);
            zweite.LeaveEditmode();
        }

        [Fact]
        public void UpdateDisposition_setzt_den_Bedarfstermin_des_Materials_auf_den_FA_Start()
        {
            var fa = NeuerAuftrag();
            fa.FaStart = Start.AddDays(1);
            // Saving with the new FaStart does not set the material's Bedarfstermin, as the reload
            // shows.
            fa.Save(false, true, false);
            Assert.Null(Material(new Fertigungsauftrag(fa.ID)).Single().Bedarfstermin);

            fa.DispositionManager.UpdateDisposition();

            // UpdateDisposition copied FaStart into Bedarfstermin and stored it, as the fresh load
            // shows.
            Assert.Equal(Start.AddDays(1), Material(new Fertigungsauftrag(fa.ID)).Single().Bedarfstermin);
        }
    }
}

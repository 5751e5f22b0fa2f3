/*
 * Tests rough, calendar-week and FLS scheduling of an order, each obtained from VerweisManager.
 * Each test writes an order directly into the database through Auftrag, schedules it, and reloads
 * it to read the stored state. It then checks the order and operation dates and the status, and
 * finally deletes the scheduling. A theory shows that a missing or past wish end leaves the order
 * unscheduled, and the default scheduling does nothing. AuftragMitMaschine also supplies the FLS
 * orders for PlanungsvariantenTests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DatabaseLibrary;
using Daten;
using PPS.Fertigungsaufträge;
using PPS.Planung.Terminierung;
using PPS.Planung.Terminierung.FlsTerminierung;
using PPS.Planung.Terminierung.Grobterminierung;
using PPS.Planung.Terminierung.KwTerminierung;
using WindowsControlLibrary.Interfaces;
using Xunit;

namespace Pps.Tests
{
    /// <summary>Terminierung eines Auftrags, gewählt und erzeugt vom VerweisManager.</summary>
    public class TerminierungTests : TestBasis
    {
        private static DbConnection Db => DbConnection.Current;
        private static Logik.Pps.VerweisManager Verweise => Logik.Pps.VerweisManager.Instanz;
        private readonly DateTime heute;

        public TerminierungTests()
        {
            // The reference date comes from the database connection, not the local clock.
            heute = Db.GetDate();
        }

        /// <summary>Ein Auftrag mit je einem Arbeitsgang der Durchschnittsdauer in Tagen.</summary>
        private static Fertigungsauftrag Auftrag(DateTime? WunschEnde, params decimal[] Tage)
        {
            // One technology and one order with a fresh number form the frame, with a main
            // position of eTyp 1. Each value in Tage adds an operation numbered 10, 20, … with
            // that average duration, plus its technology position and an eTyp 2 child position.
            // Auftrag(ende, 2, 3) gives operations 10 (2 days) and 20 (3 days).
            var technologie = Db.Insert("INSERT INTO technologie (TechnologieNummer) VALUES ('Test')", null);
            var fa = Db.Insert("INSERT INTO fertigungsauftrag (AuftragNummer, eArt, eStatus, TechnologieID, dateWunschFertig) VALUES (@Nr, 1, 1, @T, @W)",
                new Dictionary<string, object> { ["Nr"] = NeueNummer(), ["T"] = technologie, ["W"] = WunschEnde });
            var haupt = Db.Insert($"INSERT INTO fertigungsauftragsposition (AuftragID, eTyp, KomponentenID) VALUES ({fa}, 1, {technologie})", null);
            for (var i = 0; i < Tage.Length; i++)
            {
                var ag = Db.Insert($"INSERT INTO arbeitsgang (ArbeitsgangNummer, fpDurchschnittDauer) VALUES ({10 * (i + 1)}, {Tage[i]})", null);
                var techPos = Db.Insert($"INSERT INTO technologieposition (TechnologieID, PosID, ArbeitsgangID) VALUES ({technologie}, {10 * (i + 1)}, {ag})", null);
                Db.Insert($"INSERT INTO fertigungsauftragsposition (AuftragID, OberPositionID, eTyp, PositionsNummer, KomponentenID, TechPosID) VALUES ({fa}, {haupt}, 2, {10 * (i + 1)}, {ag}, {techPos})", null);
            }
            return new Fertigungsauftrag(fa);
        }

        /// <summary>
        /// Nr is a zero-based index into the direct operation positions; start and end are looked
        /// up by that operation's TechPosID.
        /// </summary>
        private static (DateTime? Start, DateTime? Ende) Ag(Fertigungsauftrag Fa, int Nr)
        {
            Fa.TerminierungManager.GetAgStartEnde(Fa.GetDirekteAGPositionen().ElementAt(Nr).TechPosID, out var von, out var bis);
            return (von, bis);
        }

        [Fact]
        public void Grobterminierung_rückwärts_vom_Wunschende_und_löschen()
        {
            var ende = heute.AddDays(60);
            var fa = Auftrag(ende, 2, 3);

            // Before any scheduling, asking without a type returns KeineTerminierung.
            Assert.IsType<KeineTerminierung>(Verweise.GetTerminierung(fa));
            Assert.True(Verweise.GetTerminierung(fa, Terminierungsart.Grob).Terminieren(ProgressDialogNone.Instanz, false));

            // Reloading makes the checks read what scheduling stored, not the in-memory object.
            fa = new Fertigungsauftrag(fa.ID);
            Assert.IsType<Grobterminierung>(fa.TerminierungManager.Terminierung);
            Assert.Equal(FertigungsauftragStatus.Terminiert, fa.Status);
            // Backwards from the wish end over 2 + 3 days: start = end − 5.
            Assert.Equal((ende.AddDays(-5), ende), (fa.TerminierungManager.Terminierung.FaStart, fa.TerminierungManager.Terminierung.FaEnde));
            // The first operation takes its 2 days right before the second's 3: end − 5 to end −
            // 3.
            Assert.Equal((ende.AddDays(-5), ende.AddDays(-3)), Ag(fa, 0));
            Assert.Equal((ende.AddDays(-3), ende), Ag(fa, 1));

            Assert.True(fa.TerminierungManager.Terminierung.TerminierungLöschen(ProgressDialogNone.Instanz));
            // After deletion no rough-scheduling rows remain and the default type is
            // KeineTerminierung again.
            Assert.False(GrobterminierungPosition.IsGrobTerminiert(fa, Db));
            Assert.IsType<KeineTerminierung>(Verweise.GetTerminierung(fa));
        }

        [Fact]
        public void KwTerminierung_belegt_ganze_Wochen_bis_zum_Wunschende()
        {
            // 63 − days since Monday gives the Monday nine weeks ahead when run on a Monday; on a
            // Wednesday, 61 days away.
            var montag = heute.AddDays(63 - ((int)heute.DayOfWeek + 6) % 7);
            // Wish end is that Wednesday; operations of 3 and 10 days.
            var fa = Auftrag(montag.AddDays(2), 3, 10);

            Assert.True(Verweise.GetTerminierung(fa, Terminierungsart.Kw).Terminieren(ProgressDialogNone.Instanz, false));

            fa = new Fertigungsauftrag(fa.ID);
            Assert.IsType<KwTerminierung>(fa.TerminierungManager.Terminierung);
            Assert.Equal(FertigungsauftragStatus.Terminiert, fa.Status);
            // The 3-day operation is expected to fill the whole week two weeks earlier, Monday −14
            // to Sunday −8.
            Assert.Equal((montag.AddDays(-14), montag.AddDays(-8)), Ag(fa, 0));
            Assert.Equal((montag.AddDays(-7), montag.AddDays(2)), Ag(fa, 1));
            Assert.Equal(montag.AddDays(-14), fa.TerminierungManager.Terminierung.FaStart);

            Assert.True(fa.TerminierungManager.Terminierung.TerminierungLöschen(ProgressDialogNone.Instanz));
            Assert.False(KwTerminierungPosition.IsKwTerminiert(fa, Db));
        }

        /// <summary>Ein Auftrag mit einem Arbeitsgang von 120 Minuten auf einer neuen Maschine (Schicht Mo-Fr 06:00-14:00), Wunsch-Start am Montag.</summary>
        internal static Fertigungsauftrag AuftragMitMaschine(DateTime Montag)
        {
            // Creates a machine with Mon–Fri 06:00–14:00 shifts and a one-operation order without
            // wish end. The operation gets 120 in fpTMP and lists the machine as its own resource,
            // and a child position of eTyp 4 under it references the machine.
            var header = Db.Insert("INSERT INTO ressourcenheader (eFapTyp) VALUES (4)", null);
            var maschine = Db.Insert($"INSERT INTO maschine (RessourcenHeaderID, Nummer, Bezeichnung) VALUES ({header}, 'T{header}', 'Testmaschine')", null);
            for (var tag = 1; tag <= 5; tag++)
                Db.nonquery($"INSERT INTO schicht (RessourcenHeaderID, Wochentag, Beginn, Ende) VALUES ({header}, {tag}, '06:00', '14:00')");
            var fa = Auftrag(null, 1);
            // Single holds because Auftrag(null, 1) creates exactly one operation.
            var fap = fa.GetDirekteAGPositionen().Single();
            Db.nonquery($"UPDATE arbeitsgang SET CanEigen = 1, fpTMP = 120, fpTMPWE = 12 WHERE ArbeitsgangID = {fap.KomponentenID}");
            Db.nonquery($"INSERT INTO eigenleistungressourcen (ArbeitsgangID, RessourcenHeaderID) VALUES ({fap.KomponentenID}, {header})");
            Db.nonquery($"INSERT INTO fertigungsauftragsposition (AuftragID, OberPositionID, eTyp, PositionsNummer, KomponentenID) VALUES ({fa.ID}, {fap.ID}, 4, 11, {maschine})");
            // Only the date part of Montag is written as wish start.
            Db.nonquery($"UPDATE fertigungsauftrag SET dateWunschStart = '{Montag:yyyy-MM-dd}' WHERE AuftragID = {fa.ID}");
            // Reloaded so the direct database updates above are visible.
            return new Fertigungsauftrag(fa.ID);
        }

        [Fact]
        public void FlsTerminierung_plant_den_Auftrag_auf_dem_Produktivleitstand()
        {
            var montag = heute.AddDays(7 - ((int)heute.DayOfWeek + 6) % 7);
            var fa = AuftragMitMaschine(montag);

            Assert.True(Verweise.GetTerminierung(fa, Terminierungsart.Fls).Terminieren(ProgressDialogNone.Instanz, false));

            fa = new Fertigungsauftrag(fa.ID);
            Assert.IsType<FlsTerminierung>(Verweise.GetTerminierung(fa));
            // Shift start 06:00 plus 120 minutes ends at 08:00.
            Assert.Equal((montag.AddHours(6), montag.AddHours(8)), (fa.FaStart, fa.FaEnde));
            Assert.Equal(FertigungsauftragStatus.Terminiert, fa.Status);

            var fls = fa.TerminierungManager.Terminierung;
            Assert.True(fls.TerminierungLöschen(ProgressDialogNone.Instanz));
            // The deletion is completed with TerminierungLöschenFinished before FlexCache is
            // asked.
            fls.TerminierungLöschenFinished(ProgressDialogNone.Instanz);
            Assert.False(FlexCache.IsFlsTerminiert(fa.ID));
        }

        [Theory]
        [InlineData(Terminierungsart.Grob, null)]
        [InlineData(Terminierungsart.Grob, -1)]
        [InlineData(Terminierungsart.Kw, null)]
        [InlineData(Terminierungsart.Kw, -1)]
        public void Ohne_oder_mit_vergangenem_Wunschende_bleibt_der_Auftrag_unverändert(Terminierungsart Art, int? Tage)
        {
            // Tage null means no wish end; −1 means yesterday.
            var fa = Auftrag(Tage.HasValue ? heute.AddDays(Tage.Value) : (DateTime?)null, 2);

            // Scheduling fails, and the reloaded order keeps no start and the status Erstellt.
            Assert.False(Verweise.GetTerminierung(fa, Art).Terminieren(ProgressDialogNone.Instanz, false));

            fa = new Fertigungsauftrag(fa.ID);
            Assert.IsType<KeineTerminierung>(Verweise.GetTerminierung(fa));
            Assert.Null(fa.FaStart);
            Assert.Equal(FertigungsauftragStatus.Erstellt, fa.Status);
        }

        [Fact]
        public void Keine_Terminierung_terminiert_nichts()
        {
            var fa = Auftrag(heute.AddDays(30), 2);

            // With no type requested, the order's scheduling type is Keine and Terminieren returns
            // false.
            Assert.False(Verweise.GetTerminierung(fa).Terminieren(ProgressDialogNone.Instanz, false));
            Assert.Equal(Terminierungsart.Keine, fa.TerminierungManager.Art);
        }
    }
}

/*
 * Tests the "flexservice" command and a FlexService run against the database. The first test
 * captures the error output and takes checksums of six planning tables before and after the
 * command. It expects exit code 1, a licence message and unchanged checksums. The second test
 * builds one production order with two operations on a machine, on the productive board, plus
 * yesterday's BDE and time-recording rows for operation 10. It runs the service and checks three
 * results: the history board, the re-planned order in FlexCache, and the order start and end
 * written back to fertigungsauftrag. Its cleanup deletes the planning orders and the recording
 * rows and invalidates the cache.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using DatabaseLibrary;
using DatabaseLibrary.Tools;
using Daten;
using PPS.Hauptprogramm;
using PPS.Planung.Terminierung.FlsTerminierung;
using PPS.Planung.Terminierung.FlsTerminierung.Datenklassen;
using Xunit;

namespace Pps.Tests
{
    /// <summary>Der FLEX-Dienst: ohne Lizenz gesperrt; hinter der Prüfung Historie, Neuplanung und Rückschreiben.</summary>
    public class FlexServiceTests : TestBasis
    {
        private static DbConnection Db => DbConnection.Current;

        /// <summary>
        /// Column 1 of each CHECKSUM TABLE result row is the table's checksum. The checksums are
        /// joined in the listed table order, so two results are equal only if no listed table
        /// changed in between.
        /// </summary>
        private static string Prüfsumme() => string.Join(",", Db.getDataTable("CHECKSUM TABLE flsplantafel, flsauftrag, flsbelegung, flszuordnung, fertigungsauftrag, flseinstellungen")
            .Rows.Cast<DataRow>().Select(z => z[1]));

        private static DateTime Zeit(string sql) => Convert.ToDateTime(Db.getScalar(sql));

        [Fact]
        public void Ohne_Lizenz_verweigert_flexservice_und_ändert_nichts()
        {
            // Taken before the command runs, so any write it makes changes the second checksum.
            var vorher = Prüfsumme();
            var fehler = new StringWriter();
            // The current error writer is kept so it can be put back. Until then, everything the
            // command writes to standard error goes into fehler.
            var alt = Console.Error;
            Console.SetError(fehler);
            try
            {
                // Exit code 1 is the refusal. The call sits in try so the error writer is restored
                // even when this assertion fails.
                Assert.Equal(1, Program.Main(new[] { "flexservice" }));
            }
            finally
            {
                Console.SetError(alt);
            }
            Assert.Contains("Sie haben keine Lizenz für", fehler.ToString());
            Assert.Equal(vorher, Prüfsumme());
        }

        [Fact]
        public void Lauf_baut_die_Historie_plant_neu_und_schreibt_die_Termine_zurück()
        {
            // Yesterday is taken from the database clock, so the times match those the service
            // reads from the same server.
            var gestern = Db.GetDate().AddDays(-1);
            var header = Db.Insert("INSERT INTO ressourcenheader (eFapTyp) VALUES (4)", null);
            var maschine = Db.Insert($"INSERT INTO maschine (RessourcenHeaderID, Nummer) VALUES ({header}, 'F{header}')", null);
            // Wochentag runs from 0 to 6, seven values, so the machine has a 06:00-14:00 shift
            // whatever weekday yesterday was.
            for (var tag = 0; tag <= 6; tag++)
                Db.nonquery($"INSERT INTO schicht (RessourcenHeaderID, Wochentag, Beginn, Ende) VALUES ({header}, {tag}, '06:00', '14:00')");
            var technologie = Db.Insert("INSERT INTO technologie (TechnologieNummer) VALUES ('Flex')", null);
            var fa = Db.Insert($"INSERT INTO fertigungsauftrag (AuftragNummer, eArt, eStatus, TechnologieID) VALUES ({NeueNummer()}, 1, 1, {technologie})", null);
            var haupt = Db.Insert($"INSERT INTO fertigungsauftragsposition (AuftragID, eTyp, KomponentenID) VALUES ({fa}, 1, {technologie})", null);
            // The planning order sits on the productive board in forward mode, which is the board
            // the service re-plans.
            var auftrag = Db.Insert($"INSERT INTO flsauftrag (FlsPlantafelID, FaID, ePlanungModus) VALUES ({FlsPlantafel.GetPlantafelID(PlantafelTyp.PlanungProduktiv)}, {fa}, {PlanungModus.Vorwärts.ID})", null);
            var fap = new int[2];
            for (var i = 0; i < 2; i++)
            {
                // Each operation gets number 10 or 20 and the value 60 with unit 12, the same
                // value and unit as its allocation and its position.
                var ag = Db.Insert($"INSERT INTO arbeitsgang (ArbeitsgangNummer, CanEigen, fpTMP, fpTMPWE) VALUES ({10 * (i + 1)}, 1, 60, 12)", null);
                var techPos = Db.Insert($"INSERT INTO technologieposition (TechnologieID, PosID, ArbeitsgangID) VALUES ({technologie}, {10 * (i + 1)}, {ag})", null);
                fap[i] = Db.Insert($"INSERT INTO fertigungsauftragsposition (AuftragID, OberPositionID, eTyp, PositionsNummer, KomponentenID, TechPosID, fpSollzeitTMP, fpSollzeitTMPWE) VALUES ({fa}, {haupt}, 2, {10 * (i + 1)}, {ag}, {techPos}, 60, 12)", null);
                // Each allocation belongs to the productive planning order, and its assignment
                // ties it to the machine's resource header.
                var belegung = Db.Insert($"INSERT INTO flsbelegung (FlsAuftragID, FapAgID, TechPosID, eArbeitsschritt, eBelegungQuelle, fpNettoWert, fpNettoWertWE) VALUES ({auftrag}, {fap[i]}, {techPos}, 2, 1, 60, 12)", null);
                Db.nonquery($"INSERT INTO flszuordnung (FlsBelegungID, BeauftragtRessourcenheaderID) VALUES ({belegung}, {header})");
            }
            // AG 10 gestern: BDE-Zeit 30 Minuten bis 9 Uhr, danach Zeiterfassung 10-11 Uhr; AG 20 ist nicht begonnen.
            var bde = Db.Insert($"INSERT INTO arbeitsgangstatus (PositionID, eStatus, dateEintrag, MaschinenID, Positionen, PositionenWE) VALUES ({fap[0]}, 2, {DbTools.DateTimeToDBValueApostr(gestern.AddHours(9))}, {maschine}, 30, 12)", null);
            // The time recording runs from 10:00 to 11:00 yesterday on the same machine, after the
            // BDE entry at 09:00.
            var zef = Db.Insert($"INSERT INTO laufendezeiterfassung (FapAgID, eArbeitsschritt, dtStart, dtEnde, MaschineID) VALUES ({fap[0]}, 3, {DbTools.DateTimeToDBValueApostr(gestern.AddHours(10))}, {DbTools.DateTimeToDBValueApostr(gestern.AddHours(11))}, {maschine})", null);
            try
            {
                // GetUninitializedObject runs no constructor or field initializer, so Run works
                // with every instance field at its default except dbConn.
                var dienst = (FlexService)FormatterServices.GetUninitializedObject(typeof(FlexService));
                // The private field is looked up by name. If it is renamed, GetField returns null
                // and SetValue throws.
                typeof(FlexService).GetField("dbConn", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(dienst, Db);
                dienst.Run();

                // Collects this order's allocations on the history board, keyed by
                // eBelegungQuelle. ToDictionary throws on a repeated key, so the test also
                // requires at most one allocation per source.
                var historie = Db.getDataTable($"SELECT b.* FROM flsbelegung b JOIN flsauftrag a ON a.FlsAuftragID = b.FlsAuftragID WHERE a.FaID = {fa} AND a.FlsPlantafelID = {FlsPlantafel.GetPlantafelID(PlantafelTyp.Historie)} ORDER BY b.FlsBelegungID")
                    .Rows.Cast<DataRow>().ToDictionary(z => Convert.ToInt32(z["eBelegungQuelle"]), z => (Start: Convert.ToDateTime(z["dtBruttoStart"]), Ende: Convert.ToDateTime(z["dtBruttoEnde"])));
                // The time-recording row is copied as it stands, 10:00 to 11:00.
                Assert.Equal((gestern.AddHours(10), gestern.AddHours(11)), historie[BelegungQuelle.LfdZeiterfassung.ID]);
                // The BDE entry made at 09:00 with 30 minutes ends at its entry time and starts 30
                // minutes earlier: 09:00 - 0:30 = 08:30.
                Assert.Equal((gestern.AddHours(8.5), gestern.AddHours(9)), historie[BelegungQuelle.BdeZeit.ID]);
                var aktiv = historie[BelegungQuelle.Aktiv.ID];
                // The active allocation for the remaining work starts at 11:00, where the last
                // recorded time ends.
                Assert.Equal(gestern.AddHours(11), aktiv.Start);

                // Der Produktivleitstand im FlexCache ist neu geplant: AG 20 folgt dem Rest von AG 10.
                var ag20 = FlexCache.Get(ProgressDialogNone.Instanz).FlsPlantafelProduktiv.FlsFaDimension.GetDimensionElement(fa).FlsAuftrag.FlsFapAgList[fap[1]].FlsBelegungList.Single();
                Assert.True(ag20.BruttoStart >= aktiv.Ende);
                // The written-back order start is the earliest history start, 08:30 from the BDE
                // entry, not the 10:00 time recording.
                Assert.Equal(gestern.AddHours(8.5), Zeit($"SELECT dateFaStart FROM fertigungsauftrag WHERE AuftragID = {fa}"));
                // Both sides use the "g" format, general date with short time, so the end times
                // are compared to the minute in the same culture.
                Assert.Equal($"{ag20.BruttoEnde:g}", $"{Zeit($"SELECT dateFaEnde FROM fertigungsauftrag WHERE AuftragID = {fa}"):g}");
            }
            finally
            {
                // Filtering by FaID alone removes the order's planning orders from both the
                // productive and the history board.
                Db.nonquery($"DELETE FROM flsauftrag WHERE FaID = {fa}");
                Db.nonquery($"DELETE FROM arbeitsgangstatus WHERE ArbeitsgangstatusID = {bde}");
                Db.nonquery($"DELETE FROM laufendezeiterfassung WHERE LaufendeZeiterfassungID = {zef}");
                // Invalidated only when an instance exists, so a later user of FlexCache loads
                // fresh data instead of this run's planning.
                if (FlexCache.HasInstanz)
                    FlexCache.SetInvalid(FlexCache.Get(ProgressDialogNone.Instanz), false);
            }
        }
    }
}

/*
 * Plans two orders of 120 and 60 minutes on one new machine for next Monday, saves the planning
 * board, and prints the machine's monthly utilisation for that board. It then checks the form's
 * tables: one row per weekday of Monday's month, calendar weeks matching the overview table, 480
 * target minutes a day, 180 used minutes on Monday, and one detail row per order. A machine
 * without shifts yields no form.
 */
using System;
using System.Data;
using System.Linq;
using DatabaseLibrary;
using PPS.Fertigungsaufträge;
using PPS.Planung.Terminierung;
using PPS.Planung.Terminierung.FlsTerminierung.Datenklassen;
using PPS.Ressourcen;
using PPS.Ressourcen.Kapazitätsübersicht;
using WindowsControlLibrary.SpecialControls.Einheiten;
using Xunit;

namespace Pps.Tests
{
    public class KapazitaetTests : TestBasis
    {
        private static DbConnection Db => DbConnection.Current;

        /// <summary>
        /// Creates a resource header and a machine whose number is 'K' plus the header id. With
        /// MitSchichten it adds shifts for Wochentag 1 to 5, each 06:00–14:00 (480 minutes). The
        /// machine is returned loaded through its header id.
        /// </summary>
        private static Ressource Maschine(bool MitSchichten)
        {
            int header = Db.Insert("INSERT INTO ressourcenheader (eFapTyp) VALUES (4)", null);
            Db.nonquery($"INSERT INTO maschine (RessourcenHeaderID, Nummer, Bezeichnung) VALUES ({header}, 'K{header}', 'Kapazitätsmaschine')");
            // MitSchichten sits in the loop condition, so false inserts no shift at all.
            for (int tag = 1; tag <= 5 && MitSchichten; tag++)
                Db.nonquery($"INSERT INTO schicht (RessourcenHeaderID, Wochentag, Beginn, Ende) VALUES ({header}, {tag}, '06:00', '14:00')");
            return Ressource.GetByRessourcenHeaderID(header);
        }

        [Fact]
        public void Monatsauslastung_zeigt_Soll_und_genutzte_Minuten_je_Tag_und_die_Minuten_je_Auftrag()
        {
            var heute = Db.GetDate();
            // (DayOfWeek + 6) % 7 counts days since Monday, so this is the next Monday and never
            // today: Wednesday gives 7 − 2 = 5 days, Monday gives 7.
            var montag = heute.AddDays(7 - ((int)heute.DayOfWeek + 6) % 7);
            var maschine = Maschine(true);
            var plantafel = new FlsPlantafel(new FlsHistorie()) { Nummer = "Test" };
            var nummern = new[] { NeueNummer(), NeueNummer() };
            var minuten = new[] { 120, 60 };
            for (int i = 0; i < 2; i++)
            {
                int technologie = Db.Insert("INSERT INTO technologie (TechnologieNummer) VALUES ('Test')", null);
                int fa = Db.Insert($"INSERT INTO fertigungsauftrag (AuftragNummer, eArt, eStatus, TechnologieID) VALUES ({nummern[i]}, 1, 1, {technologie})", null);
                int haupt = Db.Insert($"INSERT INTO fertigungsauftragsposition (AuftragID, eTyp, KomponentenID) VALUES ({fa}, 1, {technologie})", null);
                int ag = Db.Insert($"INSERT INTO arbeitsgang (ArbeitsgangNummer, CanEigen, fpTMP, fpTMPWE) VALUES (10, 1, {minuten[i]}, 12)", null);
                int techPos = Db.Insert($"INSERT INTO technologieposition (TechnologieID, PosID, ArbeitsgangID) VALUES ({technologie}, 10, {ag})", null);
                int fap = Db.Insert("INSERT INTO fertigungsauftragsposition (AuftragID, OberPositionID, eTyp, PositionsNummer, KomponentenID, Bezeichnung, TechPosID) " +
                                    $"VALUES ({fa}, {haupt}, 2, 10, {ag}, 'Fräsen {i}', {techPos})", null);
                // Forward planning starts at Monday 06:00, the shift start, and both orders fit in
                // the 480-minute shift.
                var belegung = new FlsBelegung(new FlsAuftrag(plantafel, fa) { PlanungModus = PlanungModus.Vorwärts, WunschStart = montag.AddHours(6) }, fap, techPos, 10);
                belegung.SetVonFapAg(null, null, Arbeitsschritt.Durchlauf, BelegungQuelle.Planung, new WertEinheit(minuten[i], EinheitenTabelle.GetEinheitByID(EinheitenTabelle.cZeitEinheitMinuten)));
                new FlsZuordnung(belegung).SetVonFapRessource(new FertigungsauftragPosition(), maschine, 1);
            }
            // The form reads the board through plantafel.ID, so the board must be saved first.
            plantafel.Save();

            var form = new Ressourcenauslastung(maschine, plantafel.ID).DruckMonatsauslastung(montag);

            var tage = form.DataSet.Tables["dtWoTagesWerte"].Rows.Cast<DataRow>().ToList();
            // Mon–Fri days in Monday's month; a 30-day month starting on a Monday gives 20 + 2 =
            // 22.
            int werktage = Enumerable.Range(1, DateTime.DaysInMonth(montag.Year, montag.Month))
                .Count(t => new DateTime(montag.Year, montag.Month, t).DayOfWeek is not (DayOfWeek.Saturday or DayOfWeek.Sunday));
            Assert.Equal(werktage, tage.Count);
            Assert.Equal(tage.Select(t => t["KWdesTag"]).Distinct(), form.DataSet.Tables["dtMoWoübersicht"].Rows.Cast<DataRow>().Select(k => k["KW"]));
            // 480 = the 8 shift hours × 60.
            Assert.All(tage, t => Assert.Equal(480, t["SollTagesKapa"]));
            Assert.Equal(180, tage.Single(t => (DateTime)t["TagDatum"] == montag)["GenutzteTagesKapa"]);
            // Both sides are sorted, so the detail rows may come in any order; FaNr is expected as
            // "KA" plus the order number.
            Assert.Equal(new[] { $"KA{nummern[0]} Fräsen 0 120", $"KA{nummern[1]} Fräsen 1 60" }.OrderBy(o => o),
                form.DataSet.Tables["dtDetailWerte"].Rows.Cast<DataRow>().Select(d => $"{d["FaNr"]} {d["ArbeitsgangBezeichnung"]} {d["Teilauslastung"]}").OrderBy(o => o));
            // A machine without shifts yields null instead of a form.
            Assert.Null(new Ressourcenauslastung(Maschine(false), plantafel.ID).DruckMonatsauslastung(montag));
            form.Show();
            Assert.True(form.Visible);
            form.Close();
        }
    }
}

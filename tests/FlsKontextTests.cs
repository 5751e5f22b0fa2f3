/*
 * Tests FlsKontext loading a planning board through Laden. Laden creates the context and calls
 * PreloadData, LoadData, PostloadData and FilterDimensionElemente in that order. The first test
 * saves a user's filter settings and a variant with an open, a closed and a sample order. It
 * checks which orders are hidden and that planning the closed one is refused. The second test
 * checks the technology and operation dimension elements built from a scheduled order. The third
 * test checks that the productive board and the history board refuse editing and planning with
 * fixed messages.
 */
using System.Linq;
using DatabaseLibrary;
using Daten;
using PPS.Planung.Terminierung.FlsTerminierung;
using PPS.Planung.Terminierung.FlsTerminierung.Datenklassen;
using WindowsControlLibrary.BaseControls.PlantafelControl;
using WindowsControlLibrary.Benutzerverwaltung;
using WindowsControlLibrary.Interfaces;
using Xunit;

namespace Pps.Tests
{
    /// <summary>Die Plantafel durch den FlsKontext, wie sie das Leitstand-Fenster lädt.</summary>
    public class FlsKontextTests : TestBasis
    {
        private static DbConnection Db => DbConnection.Current;

        /// <summary>
        /// Inserts an order with the given status and IstMuster flag under a fresh number and
        /// returns the new AuftragID.
        /// </summary>
        private static int Fertigungsauftrag(FertigungsauftragStatus Status, bool Muster = false) =>
            Db.Insert($"INSERT INTO fertigungsauftrag (AuftragNummer, eArt, eStatus, IstMuster) VALUES ({NeueNummer()}, 1, {Status.ID}, {(Muster ? 1 : 0)})", null);

        /// <summary>
        /// Without an FlsPlantafelID the third test gets the productive board. Editmode is passed
        /// to PreloadData.
        /// </summary>
        private static FlsKontext Laden(User Benutzer, int? FlsPlantafelID = null, bool Editmode = false)
        {
            var kontext = new FlsKontext(Benutzer, new PlantafelFokus(), Fenstermodus.Normal);
            kontext.PreloadData(ProgressDialogNone.Instanz, FlsPlantafelID, Editmode);
            kontext.LoadData(ProgressDialogNone.Instanz);
            kontext.PostloadData();
            // Filtering runs last, after loading, so it applies the loaded user's settings to all
            // loaded elements.
            kontext.FilterDimensionElemente();
            return kontext;
        }

        [Fact]
        public void Leitstand_blendet_Aufträge_nach_den_Filtern_des_Benutzers_aus()
        {
            // NeueNummer keeps the user name unique, so the insert does not collide with users
            // from earlier runs.
            var name = "T" + NeueNummer();
            Db.nonquery($"INSERT INTO benutzer (Name, VollName) VALUES ('{name}', 'Test')");
            var benutzer = User.GetUser(name);
            var einstellungen = FlsEinstellungen.Get(benutzer, true);
            // Clearing a status bit takes that status out of the filter mask. Here closed orders
            // and, in the next step, sample orders are expected to be hidden.
            einstellungen.FaStatusFilterung &= ~FertigungsauftragStatus.Abgeschlossen.Bit;
            einstellungen.FaTypFilterung &= ~FaTyp.Muster.Bit;
            // Saved so that the later load reads these settings back for this user.
            einstellungen.Save();
            var variante = new FlsPlantafel(new FlsHistorie()) { Nummer = "Test" };
            int offen = Fertigungsauftrag(FertigungsauftragStatus.Erstellt), abgeschlossen = Fertigungsauftrag(FertigungsauftragStatus.Abgeschlossen),
                muster = Fertigungsauftrag(FertigungsauftragStatus.Erstellt, true);
            foreach (var fa in new[] { offen, abgeschlossen, muster })
                new FlsAuftrag(variante, fa) { PlanungModus = PlanungModus.Vorwärts };
            variante.Save();

            // The variant is loaded in edit mode, where AllowPlanung accepts the open order.
            var kontext = Laden(benutzer, variante.ID, true);
            try
            {
                // This lookup also returns hidden elements, which lets the test read their
                // DimensionElementIsAusgefiltert flag.
                FlsFertigungsauftrag Fa(int ID) => kontext.FlsPlantafel.FlsFaDimension.GetDimensionElement(ID, null, true);
                Assert.False(Fa(offen).DimensionElementIsAusgefiltert);
                Assert.True(Fa(abgeschlossen).DimensionElementIsAusgefiltert);
                Assert.True(Fa(muster).DimensionElementIsAusgefiltert);
                // fehler is the assertion message, so a refusal shows its reason.
                Assert.True(kontext.AllowPlanung(Fa(offen), out var fehler), fehler);
                Assert.False(kontext.AllowPlanung(Fa(abgeschlossen), out fehler));
                // A hidden closed order is still found, and the refusal names its full number and
                // status.
                Assert.Equal($"Der Auftrag {Fa(abgeschlossen).FaVolleNummer} kann nicht bearbeitet werden, da Status 'Abgeschlossen'.", fehler);
            }
            finally
            {
                // Unloaded in finally, so a failed assertion still releases the loaded data.
                kontext.UnloadData();
            }
        }

        [Fact]
        public void Leitstand_zeigt_Technologie_und_Arbeitsgang_der_Aufträge()
        {
            var heute = Db.GetDate();
            // Adding 7 - ((DayOfWeek + 6) % 7) days gives the next Monday, 1 to 7 days ahead. On a
            // Wednesday this is 7 - 2 = 5 days.
            var fa = TerminierungTests.AuftragMitMaschine(heute.AddDays(7 - ((int)heute.DayOfWeek + 6) % 7));
            var nummer = NeueNummer();
            // A fresh number makes the expected ToString texts unique to this run. Single requires
            // the order to have exactly one direct operation.
            Db.nonquery($"UPDATE technologie SET TechnologieNummer = 'T-{nummer}', Bezeichnung = 'Welle fertigen' WHERE TechnologieID = {fa.TechnologieID}");
            Db.nonquery($"UPDATE arbeitsgang SET ArbeitsgangNummer = {nummer}, Bezeichnung = 'Drehen' WHERE ArbeitsgangID = {fa.GetDirekteAGPositionen().Single().KomponentenID}");
            var variante = new FlsPlantafel(new FlsHistorie()) { Nummer = "Test" };
            SyncHelper.CreateAuftrag(variante, fa.ID, PlanungModus.Vorwärts);
            variante.Save();

            var kontext = Laden(User.Current, variante.ID);
            try
            {
                // The variant holds only this order, so exactly one technology element is
                // expected.
                var technologie = Assert.Single(kontext.GetDimensionElemente(PlantafelDimension.FlsTechnologie));
                // The element's text is the technology number and the Bezeichnung separated by a
                // space.
                Assert.Equal($"T-{nummer} Welle fertigen", technologie.ToString());
                Assert.Equal($"{nummer} Drehen", Assert.Single(kontext.GetDimensionElemente(PlantafelDimension.FlsArbeitsgang)).ToString());
                // Assert.Same requires every data element to reference the very technology object
                // from the dimension, not just an equal one.
                Assert.All(kontext.GetDatenElemente(), w => Assert.Same(technologie, w.GetDimensionElement(PlantafelDimension.FlsTechnologie, kontext)));
            }
            finally
            {
                kontext.UnloadData();
            }
        }

        [Fact]
        public void Produktivleitstand_und_Historie_sind_nicht_zu_bearbeiten()
        {
            // No board ID and no edit mode are given, so the productive board is loaded.
            var kontext = Laden(User.Current);
            // The order is created after loading. The expected messages concern the board, not
            // this order.
            var fa = Fertigungsauftrag(FertigungsauftragStatus.Erstellt);

            Assert.False(kontext.AllowBearbeitung(out var fehler));
            Assert.Equal("Der Produktivleitstand kann nicht verändert werden.", fehler);
            Assert.False(kontext.AllowPlanung(kontext.FlsPlantafel.FlsFaDimension.GetDimensionElement(fa), out fehler));
            Assert.Equal("Der Produktivleitstand kann nicht verändert werden.", fehler);

            // The context is switched to the history board of its own FlexCache without reloading.
            kontext.FlsPlantafel = kontext.FlexCache.FlsHistorie.FlsPlantafelHistorie;
            Assert.False(kontext.AllowBearbeitung(out fehler));
            Assert.Equal("Die Historie kann nicht verändert werden.", fehler);
            Assert.False(kontext.AllowPlanung(kontext.FlsPlantafel.FlsFaDimension.GetDimensionElement(fa), out fehler));
            Assert.Equal("Die Historie kann nicht verändert werden.", fehler);
        }
    }
}

/*
 * Creates a planning variant from the productive board and syncs in an order planned afterwards.
 * It checks the variant in so that it becomes productive, then checks the old board back in. Every
 * prompt is answered by replacing Console input with a StringReader before the asking call, one
 * "j" or "n" line per prompt. The second test shows that declined or missing answers leave the
 * productive board in place and that syncing the history board throws.
 */
using System;
using System.IO;
using System.Linq;
using DatabaseLibrary;
using Daten;
using PPS.Planung.Terminierung;
using PPS.Planung.Terminierung.FlsTerminierung;
using PPS.Planung.Terminierung.FlsTerminierung.Datenklassen;
using Xunit;

namespace Pps.Tests
{
    /// <summary>Planungsvariante aus dem Produktivleitstand erstellen, synchronisieren und einchecken; die Antworten kommen von der Standardeingabe.</summary>
    public class PlanungsvariantenTests : TestBasis
    {
        private static IProgressDialog Pd => ProgressDialogNone.Instanz;
        private readonly DateTime montag;

        public PlanungsvariantenTests()
        {
            var heute = DbConnection.Current.GetDate();
            // Next Monday, never today (see the same formula in the other tests).
            montag = heute.AddDays(7 - ((int)heute.DayOfWeek + 6) % 7);
        }

        /// <summary>
        /// Builds an order on a new machine with its wish start on montag, schedules it with FLS,
        /// and returns its id.
        /// </summary>
        private int FlsTerminiert()
        {
            var fa = TerminierungTests.AuftragMitMaschine(montag);
            Assert.True(Logik.Pps.VerweisManager.Instanz.GetTerminierung(fa, Terminierungsart.Fls).Terminieren(Pd, false));
            return fa.ID;
        }

        /// <summary>
        /// Loads the variant anew through FlexCache, so assertions see its stored state.
        /// </summary>
        private static FlsPlantafel Variante(int ID) => FlexCache.Get(Pd).LoadPlanungsvariante(Pd, ID);

        private static bool Einchecken(int ID, string Antworten)
        {
            Console.SetIn(new StringReader(Antworten));
            return FlsTerminierung.CheckinPlanungsvarianteMitBenutzerabfrage(Pd, ID);
        }

        [Fact]
        public void Variante_erstellen_synchronisieren_und_einchecken()
        {
            var faAlt = FlsTerminiert();
            var produktiv = FlsPlantafel.GetPlantafelID(PlantafelTyp.PlanungProduktiv);
            Console.SetIn(new StringReader("j\n"));
            var id = FlexCache.Get(Pd).CreatePlanungsvarianteMitBenutzerabfrage(Pd, FlexCache.Get(Pd).FlsPlantafelProduktiv, true, true).ID;
            // The variant holds a copy of faAlt with exactly one allocation.
            Assert.Single(Variante(id).FlsFaDimension.GetDimensionElement(faAlt).FlsAuftrag.FlsFapAgList.Values.Single().FlsBelegungList);

            var faNeu = FlsTerminiert();
            Console.SetIn(new StringReader("j\n"));
            Assert.True(SyncHelper.SyncPlantafelMitBenutzerabfrage(Pd, id, false));
            Assert.NotNull(Variante(id).FlsFaDimension.GetDimensionElement(faNeu).FlsAuftrag);

            try
            {
                // Two "j" lines answer two prompts. Afterwards the variant is the productive
                // board, the old board is typed as a variant, and the check-in time is set.
                Assert.True(Einchecken(id, "j\nj\n"));
                Assert.Equal(id, FlsPlantafel.GetPlantafelID(PlantafelTyp.PlanungProduktiv));
                Assert.Equal(PlantafelTyp.PlanungVariante.ID, Convert.ToInt32(DbConnection.Current.getScalar($"SELECT ePlantafelTyp FROM flsplantafel WHERE FlsPlantafelID = {produktiv}")));
                Assert.NotNull(DbConnection.Current.getScalar($"SELECT dtEinchecken FROM flsplantafel WHERE FlsPlantafelID = {id}"));
            }
            finally
            {
                // Checks the old board back in even when an assertion fails, so later tests find
                // the original productive board.
                Einchecken(produktiv, "j\nj\n");
            }
            Assert.Equal(produktiv, FlsPlantafel.GetPlantafelID(PlantafelTyp.PlanungProduktiv));
        }

        [Fact]
        public void Abgelehnte_Fragen_und_die_Historie_ändern_nichts()
        {
            var produktiv = FlsPlantafel.GetPlantafelID(PlantafelTyp.PlanungProduktiv);
            Console.SetIn(new StringReader("j\n"));
            var id = FlexCache.Get(Pd).CreatePlanungsvarianteMitBenutzerabfrage(Pd, null, false, true).ID;

            Assert.False(Einchecken(id, "n\n"));
            // Checking in the board that is already productive, with no answers, returns false.
            Assert.False(Einchecken(produktiv, ""));
            Assert.Equal(produktiv, FlsPlantafel.GetPlantafelID(PlantafelTyp.PlanungProduktiv));
            // Syncing the history board throws InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => SyncHelper.SyncPlantafelMitBenutzerabfrage(Pd, FlsPlantafel.GetPlantafelID(PlantafelTyp.Historie), false));
        }
    }
}

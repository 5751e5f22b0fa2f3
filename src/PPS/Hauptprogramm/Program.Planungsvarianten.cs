/*
 * Command handlers for planning variants: each reads its ID from the arguments with int.Parse and
 * calls FlexCache, SyncHelper or FlsTerminierung with ProgressDialogNone.Instanz. The outcome
 * becomes the exit code, 0 for success and 1 otherwise. A missing or non-numeric ID throws, which
 * Main catches and also turns into 1.
 */
using System;
using Daten;
using PPS.Planung.Terminierung.FlsTerminierung;

namespace PPS.Hauptprogramm
{
    public static partial class Program
    {
        /// <summary>variante-erstellen [--vorlage ID]: erstellt und speichert eine Planungsvariante, auf Wunsch mit den Belegungen der Vorlage.</summary>
        private static int VarianteErstellen(string[] args)
        {
            // Without --vorlage no template board is loaded. With it, e.g. --vorlage 12, board 12
            // is fetched and passed on, and the following flag is true only when a template was
            // given.
            var plantafel = Option(args, "--vorlage") is string vorlage ? FlexCache.GetPlantafel(ProgressDialogNone.Instanz, int.Parse(vorlage), out _) : null;
            var variante = FlexCache.Get(ProgressDialogNone.Instanz).CreatePlanungsvarianteMitBenutzerabfrage(ProgressDialogNone.Instanz, plantafel, plantafel != null, true);
            if (variante == null)
                return 1;
            Console.WriteLine($"Planungsvariante {variante.ID} ({variante.Nummer}) erstellt.");
            return 0;
        }

        /// <summary>variante-planen ID: lädt und plant die Planungsvariante und zeigt sie wie 'plantafel'.</summary>
        private static int VariantePlanen(string[] args)
        {
            PlantafelAusgeben(FlexCache.Get(ProgressDialogNone.Instanz).LoadPlanungsvariante(ProgressDialogNone.Instanz, int.Parse(args[0])));
            return 0;
        }

        /// <summary>plantafel-synchronisieren ID</summary>
        private static int PlantafelSynchronisieren(string[] args) =>
            SyncHelper.SyncPlantafelMitBenutzerabfrage(ProgressDialogNone.Instanz, int.Parse(args[0]), false) ? 0 : 1;

        /// <summary>variante-einchecken ID</summary>
        private static int VarianteEinchecken(string[] args) =>
            FlsTerminierung.CheckinPlanungsvarianteMitBenutzerabfrage(ProgressDialogNone.Instanz, int.Parse(args[0])) ? 0 : 1;
    }
}

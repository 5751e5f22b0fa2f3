/*
 * Command handlers that schedule a production order or delete its schedule, then print what is
 * stored. Both load the order with FaLaden, act on its Terminierung object and write a one-line
 * outcome. They then call TerminierungAusgeben, which prints the schedule type and status, the
 * order start and end, and each direct operation's start and end. The exit code is 0 when the
 * scheduling call returned true, otherwise 1.
 */
using System;
using System.Linq;
using Daten;
using PPS.Planung.Terminierung;

namespace PPS.Hauptprogramm
{
    public static partial class Program
    {
        /// <summary>terminieren FA [--art keine|grob|kw|fls] [--auswahl]</summary>
        private static int Terminieren(string[] args)
        {
            var fa = FaLaden(args[0]);
            // --art is parsed case-insensitively into Terminierungsart, so upper- and lower-case
            // spellings of a member name match. An unknown value throws into Main's handler.
            // Without --art, the VerweisManager chooses the scheduling for the order.
            var terminierung = Option(args, "--art") is string art
                ? Logik.Pps.VerweisManager.Instanz.GetTerminierung(fa, (Terminierungsart)Enum.Parse(typeof(Terminierungsart), art, true))
                : Logik.Pps.VerweisManager.Instanz.GetTerminierung(fa);
            var ok = terminierung.Terminieren(ProgressDialogNone.Instanz, args.Contains("--auswahl"));
            Console.WriteLine(ok ? $"{fa.VolleNummer} terminiert ({terminierung.Art})." : $"{fa.VolleNummer} nicht terminiert ({terminierung.Art}).");
            TerminierungAusgeben(fa.ID);
            return ok ? 0 : 1;
        }

        /// <summary>terminierung-loeschen FA</summary>
        private static int TerminierungLoeschen(string[] args)
        {
            var fa = FaLaden(args[0]);
            var terminierung = fa.TerminierungManager.Terminierung;
            var ok = terminierung.TerminierungLöschen(ProgressDialogNone.Instanz);
            // The follow-up step runs only after a successful delete; the message below uses the
            // Art of the schedule object as it was fetched before deleting.
            if (ok)
                terminierung.TerminierungLöschenFinished(ProgressDialogNone.Instanz);
            Console.WriteLine(ok ? $"Terminierung ({terminierung.Art}) von {fa.VolleNummer} gelöscht." : $"Terminierung von {fa.VolleNummer} nicht gelöscht.");
            TerminierungAusgeben(fa.ID);
            return ok ? 0 : 1;
        }

        private static void TerminierungAusgeben(int FaID)
        {
            // Loads the order again by its ID, passed as text, instead of using the caller's
            // instance.
            var fa = FaLaden(FaID.ToString());
            var terminierung = fa.TerminierungManager.Terminierung;
            Console.WriteLine($"Terminierung: {terminierung.Art}, Status: {fa.Status.Bezeichnung}");
            Console.WriteLine($"FA-Start: {terminierung.FaStart:dd.MM.yy HH:mm}, FA-Ende: {terminierung.FaEnde:dd.MM.yy HH:mm}");
            foreach (var fapAg in fa.GetDirekteAGPositionen())
            {
                fa.TerminierungManager.GetAgStartEnde(fapAg.TechPosID, out var von, out var bis);
                Console.WriteLine($"AG {fapAg.PositionsNummer} (TechPos {fapAg.TechPosID}): {von:dd.MM.yy HH:mm} - {bis:dd.MM.yy HH:mm}");
            }
        }
    }
}

/*
 * Entry point of the command-line tool. Main fixes the German culture and takes an optional
 * --benutzer NAME pair out of the arguments, falling back to the Benutzer app setting. It looks
 * the first remaining argument up in the Befehle table; only for a known command does it log in
 * through Anmelden and run the handler with the rest of the arguments. Each handler returns the
 * process exit code, and an exception from login or handler goes to VerweisManager.SendException
 * and yields 1. Option is the helper the handlers use to read option values.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.Linq;
using DatabaseLibrary;
using Daten;
using WindowsControlLibrary.Benutzerverwaltung;
using WindowsControlLibrary.Mandanten;

namespace PPS.Hauptprogramm
{
    /// <summary>
    /// Start des Programms: Einstellungen lesen, Datenbank öffnen, Benutzer anmelden, einen Befehl ausführen.
    /// </summary>
    public static partial class Program
    {
        /// <summary>
        /// Maps each command name to its help line and handler. Lookup uses the default
        /// case-sensitive comparer, so 'Hilfe' is not found.
        /// </summary>
        private static readonly Dictionary<string, (string Hilfe, Func<string[], int> Ausführen)> Befehle = new Dictionary<string, (string, Func<string[], int>)>
        {
            ["hilfe"] = ("hilfe: listet die Befehle", Hilfe),
            ["terminieren"] = ("terminieren FA [--art keine|grob|kw|fls] [--auswahl]: terminiert den Fertigungsauftrag", Terminieren),
            ["terminierung-loeschen"] = ("terminierung-loeschen FA: löscht die Terminierung des Fertigungsauftrags", TerminierungLoeschen),
            ["variante-erstellen"] = ("variante-erstellen [--vorlage ID]: erstellt eine Planungsvariante (fragt nach den Belegungen der Vorlage)", VarianteErstellen),
            ["variante-planen"] = ("variante-planen ID: plant die Planungsvariante und zeigt ihre Belegungen", VariantePlanen),
            ["plantafel-synchronisieren"] = ("plantafel-synchronisieren ID: gleicht die Plantafel mit den Fertigungsaufträgen ab", PlantafelSynchronisieren),
            ["variante-einchecken"] = ("variante-einchecken ID: checkt die Planungsvariante als Produktivleitstand ein", VarianteEinchecken),
            ["plantafel"] = ("plantafel: plant den Produktivleitstand und zeigt Belegungen und Meldungen", Plantafel),
            ["leitstand"] = ("leitstand [--variante ID] [--bearbeiten]: öffnet die Plantafel im Fenster (ohne --variante den Produktivleitstand)", Leitstand),
            ["drucken"] = ("drucken ART FA [--direkt] [--fap ID] [--arbeitskraft ID] [--maschine ID]; drucken materialentnahmeschein ID", Drucken),
            ["kapazitaet"] = ("kapazitaet RESSOURCE JJJJ-MM [--plantafel ID]: Monatsauslastung einer Ressource (RessourcenHeaderID)", Kapazitaet),
            ["flexservice"] = ("flexservice: ein Lauf des FLEX-Dienstes (Historie, Produktivleitstand, Rückschreiben; braucht die FLEX-Lizenz)", Flexservice),
        };

        public static int Main(string[] args)
        {
            // Sets the culture for this thread and as the default for threads created later, so
            // dates and numbers use de-DE formatting.
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            var argumente = args.ToList();
            var benutzer = ConfigurationManager.AppSettings["Benutzer"];
            int i = argumente.IndexOf("--benutzer");
            // Only the first --benutzer counts, and only when a value follows it. E.g. [--benutzer
            // mx, hilfe] leaves [hilfe] with user mx, while a trailing --benutzer stays in the
            // list.
            if (i >= 0 && i + 1 < argumente.Count)
            {
                benutzer = argumente[i + 1];
                argumente.RemoveRange(i, 2);
            }
            // The command is checked before the login, so an unknown command fails without opening
            // the database.
            if (argumente.Count == 0 || !Befehle.TryGetValue(argumente[0], out var befehl))
            {
                Console.Error.WriteLine("Unbekannter Befehl. 'hilfe' listet die Befehle.");
                return 1;
            }
            try
            {
                if (!Anmelden(benutzer))
                {
                    Console.Error.WriteLine($"Unbekannter Benutzer '{benutzer}'.");
                    return 1;
                }
                return befehl.Ausführen(argumente.Skip(1).ToArray());
            }
            catch (Exception e)
            {
                VerweisManager.SendException(e);
                return 1;
            }
        }

        /// <summary>Öffnet die Datenbank (einmal) und meldet den Benutzer beim Mandanten an; false, wenn es den Benutzer nicht gibt.</summary>
        public static bool Anmelden(string Benutzer)
        {
            // The connection is created only when none exists yet, so repeated calls reuse it.
            // User.Current is assigned even when the lookup finds nothing; the tenant and
            // VerweisManager are set only for a found user.
            DbConnection.Current ??= new DbConnection(ConfigurationManager.ConnectionStrings["Pps"].ConnectionString);
            User.Current = User.GetUser(Benutzer);
            if (User.Current == null)
                return false;
            Mandant.Current = new Mandant(1);
            VerweisManager.Instanz = new Logik.Pps.VerweisManager();
            return true;
        }

        /// <summary>
        /// Prints the help lines in the dictionary's enumeration order and returns 0.
        /// </summary>
        private static int Hilfe(string[] args)
        {
            foreach (var b in Befehle.Values)
                Console.WriteLine(b.Hilfe);
            return 0;
        }

        /// <summary>Der Wert nach der Option Name (z. B. --fap), null ohne die Option.</summary>
        private static string Option(string[] args, string Name) => args.SkipWhile(a => a != Name).Skip(1).FirstOrDefault();
    }
}

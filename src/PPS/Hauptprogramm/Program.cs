using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using DatabaseLibrary;

namespace PPS.Hauptprogramm
{
    /// <summary>
    /// Start des Programms: Einstellungen lesen, Datenbank öffnen, Benutzer anmelden, einen Befehl ausführen.
    /// </summary>
    public static partial class Program
    {
        private static readonly Dictionary<string, (string Hilfe, Func<string[], int> Ausführen)> Befehle = new Dictionary<string, (string, Func<string[], int>)>
        {
            ["hilfe"] = ("Listet die Befehle", Hilfe),
        };

        public static int Main(string[] args)
        {
            // TODO (Framework-Helfer): Einstellungen, DbConnection.Current, User.Current (--benutzer), Mandant.Current, VerweisManager-Instanz
            if (args.Length == 0 || !Befehle.TryGetValue(args[0], out var befehl))
            {
                Console.Error.WriteLine("Unbekannter Befehl. 'hilfe' listet die Befehle.");
                return 1;
            }
            return befehl.Ausführen(args.Skip(1).ToArray());
        }

        private static int Hilfe(string[] args)
        {
            foreach (var b in Befehle)
                Console.WriteLine($"{b.Key,-30} {b.Value.Hilfe}");
            return 0;
        }
    }
}

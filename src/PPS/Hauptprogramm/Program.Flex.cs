/*
 * Runs the FLEX service once on the current database connection, prints a confirmation and returns
 * 0; exceptions from the run are not caught.
 */
using System;
using DatabaseLibrary;
using PPS.Planung.Terminierung.FlsTerminierung;

namespace PPS.Hauptprogramm
{
    public static partial class Program
    {
        /// <summary>flexservice: ein Lauf des FLEX-Dienstes (nur mit Lizenz)</summary>
        private static int Flexservice(string[] args)
        {
            new FlexService(DbConnection.Current).Run();
            Console.WriteLine("FLEX-Dienst gelaufen.");
            return 0;
        }
    }
}

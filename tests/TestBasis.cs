using System;
using System.Configuration;
using PPS.Hauptprogramm;
using Xunit;

// Alle Tests teilen eine Datenbankverbindung; sie laufen deshalb nacheinander.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Pps.Tests
{
    /// <summary>Grundlage jeder Testklasse: meldet einmal den Benutzer aus App.config an, wie es der Start tut.</summary>
    public abstract class TestBasis
    {
        /// <summary>
        /// This runs once, before the first test of any derived class. If it throws, the type
        /// cannot be initialised and every test fails.
        /// </summary>
        static TestBasis()
        {
            if (!Program.Anmelden(ConfigurationManager.AppSettings["Benutzer"]))
                throw new InvalidOperationException("Benutzer aus App.config fehlt in der Datenbank.");
        }

        /// <summary>Eine Zahl, die (praktisch) noch keine Testzeile trägt.</summary>
        protected static int NeueNummer() => 1 + Math.Abs(Guid.NewGuid().GetHashCode() % 999_999_999);
    }
}

/*
 * Holds one user's plan-board settings, or the general ones when UserID is null, stored in table
 * "flseinstellungen". Get looks for the user's record and falls back to the general one; only with
 * Anlegen does it return a new, unsaved record for the user instead. Every Save raises the static
 * Saved event afterwards. The filter masks default to all bits set, so a fresh record filters
 * nothing out.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DatabaseLibrary.Base;
using WindowsControlLibrary.Base;
using WindowsControlLibrary.Benutzerverwaltung;
using WindowsControlLibrary.BaseControls.PlantafelControl;

namespace PPS.Planung.Terminierung.FlsTerminierung.Datenklassen
{
    /// <summary>
    /// FLS-Einstellungen eines Benutzers (ohne Benutzer: die allgemeinen).
    /// </summary>
    public class FlsEinstellungen : Datensatz, IPlantafelEinstellungen
    {
        /// <summary>
        /// -1 as a long sets every bit, so every value passes a filter that uses this mask.
        /// </summary>
        private const Bitmaske Alle = (Bitmaske)(-1L);

        /// <summary>Nach dem Speichern; das Argument sind die gespeicherten Einstellungen.</summary>
        public static event EventHandler<FlsEinstellungen> Saved;

        /// <summary>Die Einstellungen des Benutzers; hat er keine, die allgemeinen.</summary>
        /// <param name="Anlegen">Fehlen die Einstellungen des Benutzers, neue für ihn liefern.</param>
        public static FlsEinstellungen Get(User User, bool Anlegen = false)
        {
            // For example, user 5 without a record and with Anlegen false gets the general record.
            // With Anlegen true, user 5 gets a new record whose User is set below, so Schreiben
            // writes UserID 5.
            var einstellungen = LadeListe<FlsEinstellungen>(User == null ? "UserID IS NULL" : "UserID = " + User.ID).FirstOrDefault() ?? (Anlegen ? new FlsEinstellungen() : null);
            // This is reached only when no record matched and Anlegen was false. For a null user
            // it returns null; otherwise it recurses once with null.
            if (einstellungen == null)
                return User == null ? null : Get(null);
            // User is also set on a fetched record because Lesen does not read UserID. Without it,
            // Schreiben would write a null UserID and turn the record into the general one.
            einstellungen.User = User;
            return einstellungen;
        }

        protected override string Tabelle => "flseinstellungen";

        public User User { get; private set; }

        /// <summary>Ob der FlexCache regelmäßig neu aufgebaut wird.</summary>
        public bool CacheAktualisieren { get; set; }

        public int CacheAktualisierenMinuten { get; set; } = 15;

        /// <summary>Gezeigte Tage vor und nach dem Datenstand.</summary>
        public int TageZurück { get; set; } = 7;

        public int TageVor { get; set; } = 90;

        /// <summary>Filter der Plantafel: gezeigt werden Zeilen, deren Wert sein Bit in der Maske hat.</summary>
        public Bitmaske RessourceFapTypFilterung { get; set; } = Alle;

        public Bitmaske PlanungModusFilterung { get; set; } = Alle;
        public Bitmaske FaArtFilterung { get; set; } = Alle;
        public Bitmaske FaTypFilterung { get; set; } = Alle;
        public Bitmaske FaStatusFilterung { get; set; } = Alle;

        public override void Save()
        {
            base.Save();
            // Raised only after base.Save returns, with the record as both sender and argument.
            Saved?.Invoke(this, this);
        }

        protected override void Lesen(DataRow Zeile)
        {
            CacheAktualisieren = Wert<bool>(Zeile, "CacheAktualisieren");
            CacheAktualisierenMinuten = Wert<int>(Zeile, "CacheAktualisierenMinuten");
            TageZurück = Wert<int>(Zeile, "TageZurueck");
            TageVor = Wert<int>(Zeile, "TageVor");
            // The masks are stored as 64-bit integers and cast back to Bitmaske.
            RessourceFapTypFilterung = (Bitmaske)Wert<long>(Zeile, "RessourceFapTypFilterung");
            PlanungModusFilterung = (Bitmaske)Wert<long>(Zeile, "PlanungModusFilterung");
            FaArtFilterung = (Bitmaske)Wert<long>(Zeile, "FaArtFilterung");
            FaTypFilterung = (Bitmaske)Wert<long>(Zeile, "FaTypFilterung");
            FaStatusFilterung = (Bitmaske)Wert<long>(Zeile, "FaStatusFilterung");
        }

        protected override void Schreiben(IDictionary<string, object> Spalten)
        {
            Spalten["UserID"] = User?.ID;
            Spalten["CacheAktualisieren"] = CacheAktualisieren;
            Spalten["CacheAktualisierenMinuten"] = CacheAktualisierenMinuten;
            Spalten["TageZurueck"] = TageZurück;
            Spalten["TageVor"] = TageVor;
            Spalten["RessourceFapTypFilterung"] = (long)RessourceFapTypFilterung;
            Spalten["PlanungModusFilterung"] = (long)PlanungModusFilterung;
            Spalten["FaArtFilterung"] = (long)FaArtFilterung;
            Spalten["FaTypFilterung"] = (long)FaTypFilterung;
            Spalten["FaStatusFilterung"] = (long)FaStatusFilterung;
        }
    }
}

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DatabaseLibrary.Base;
using WindowsControlLibrary.Benutzerverwaltung;
using WindowsControlLibrary.BaseControls.PlantafelControl;

namespace PPS.Planung.Terminierung.FlsTerminierung.Datenklassen
{
    /// <summary>
    /// FLS-Einstellungen eines Benutzers (ohne Benutzer: die allgemeinen).
    /// </summary>
    public class FlsEinstellungen : Datensatz, IPlantafelEinstellungen
    {
        /// <summary>Nach dem Speichern; das Argument sind die gespeicherten Einstellungen.</summary>
        public static event EventHandler<FlsEinstellungen> Saved;

        /// <param name="Anlegen">Fehlen die Einstellungen, neue liefern statt null.</param>
        public static FlsEinstellungen Get(User User, bool Anlegen = false)
        {
            var einstellungen = LadeListe<FlsEinstellungen>(User == null ? "UserID IS NULL" : "UserID = " + User.ID).FirstOrDefault() ?? (Anlegen ? new FlsEinstellungen() : null);
            if (einstellungen != null)
                einstellungen.User = User;
            return einstellungen;
        }

        protected override string Tabelle => "flseinstellungen";

        public User User { get; private set; }

        /// <summary>Ob der FlexCache regelmäßig neu aufgebaut wird.</summary>
        public bool CacheAktualisieren { get; set; }

        public int CacheAktualisierenMinuten { get; set; } = 15;

        public override void Save()
        {
            base.Save();
            Saved?.Invoke(this, this);
        }

        protected override void Lesen(DataRow Zeile)
        {
            CacheAktualisieren = Wert<bool>(Zeile, "CacheAktualisieren");
            CacheAktualisierenMinuten = Wert<int>(Zeile, "CacheAktualisierenMinuten");
        }

        protected override void Schreiben(IDictionary<string, object> Spalten)
        {
            Spalten["UserID"] = User?.ID;
            Spalten["CacheAktualisieren"] = CacheAktualisieren;
            Spalten["CacheAktualisierenMinuten"] = CacheAktualisierenMinuten;
        }
    }
}

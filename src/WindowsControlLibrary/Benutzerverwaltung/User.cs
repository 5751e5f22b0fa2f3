using System;
using System.Data;
using System.Linq;
using DatabaseLibrary;
using DatabaseLibrary.Base;
using MySqlConnector;
using WindowsControlLibrary.Globalization;
using Zephir.Security.Basis;

namespace WindowsControlLibrary.Benutzerverwaltung
{
    /// <summary>Ein Benutzer aus der Tabelle benutzer; <see cref="Current"/> ist der angemeldete.</summary>
    public class User : Datensatz
    {
        protected override string Tabelle => "benutzer";

        private static User current;

        public static User Current
        {
            get => current;
            set
            {
                current = value;
                CurrentUserChanged?.Invoke(null, EventArgs.Empty);
            }
        }

        public static event EventHandler CurrentUserChanged;

        public string VollName { get; private set; }
        public Sprache Sprache { get; private set; }
        public DbConnection Datenbankverbindung => DbConnection.Current;

        /// <summary>Der Benutzer mit diesem Namen, null wenn es ihn nicht gibt.</summary>
        public static User GetUser(string Name) => LadeListe<User>($"Name = '{MySqlHelper.EscapeString(Name)}'").FirstOrDefault();

        /// <summary>Rollen verwaltet dieses Programm nicht (siehe stubs/Security): jeder Benutzer hat jedes Recht.</summary>
        public bool RollePermission(Rolle Rolle, RolleAccess Zugriff) => true;

        protected override void Lesen(DataRow Zeile)
        {
            VollName = Wert<string>(Zeile, "VollName");
            Sprache = new Sprache { BasisSprachID = Wert<int>(Zeile, "SprachID") };
        }
    }
}

using System;
using System.Collections.Generic;
using System.Data;
using MySqlConnector;

namespace DatabaseLibrary
{
    /// <summary>
    /// Verbindung zur MariaDB-Datenbank. Alle Befehle laufen in der offenen Transaktion (siehe <see cref="Transaction"/>).
    /// </summary>
    public class DbConnection
    {
        private static DbConnection current;
        [ThreadStatic] private static DbConnection threadVerbindung;

        /// <summary>Die Verbindung des Programms, in einem Thread mit eigener Verbindung (<see cref="OpenThreadConnection"/>) diese.</summary>
        public static DbConnection Current { get => threadVerbindung ?? current; set => current = value; }

        private readonly string connectionString;
        private readonly MySqlConnection verbindung;
        internal MySqlTransaction OffeneTransaktion;

        public DbConnection(string ConnectionString)
        {
            connectionString = ConnectionString;
            verbindung = new MySqlConnection(ConnectionString);
            verbindung.Open();
        }

        /// <summary>Öffnet für den laufenden Thread eine eigene Verbindung, bis <see cref="CloseThreadConnection"/>.</summary>
        public void OpenThreadConnection() => threadVerbindung = new DbConnection(connectionString);

        public void CloseThreadConnection()
        {
            threadVerbindung?.verbindung.Dispose();
            threadVerbindung = null;
        }

        private MySqlCommand Befehl(string sql, IDictionary<string, object> Parameter = null)
        {
            var cmd = new MySqlCommand(sql, verbindung, OffeneTransaktion);
            if (Parameter != null)
                foreach (var p in Parameter)
                    cmd.Parameters.AddWithValue("@" + p.Key, p.Value ?? DBNull.Value);
            return cmd;
        }

        internal MySqlTransaction BeginTransaction() => verbindung.BeginTransaction();

        /// <summary>Erster Wert der ersten Zeile, null bei keiner Zeile oder NULL.</summary>
        public object getScalar(string sql)
        {
            using (var cmd = Befehl(sql))
            {
                var wert = cmd.ExecuteScalar();
                return wert == DBNull.Value ? null : wert;
            }
        }

        public int nonquery(string sql, IDictionary<string, object> Parameter = null)
        {
            using (var cmd = Befehl(sql, Parameter))
                return cmd.ExecuteNonQuery();
        }

        /// <summary>Führt ein INSERT aus und gibt die neue ID zurück.</summary>
        public int Insert(string sql, IDictionary<string, object> Parameter)
        {
            using (var cmd = Befehl(sql, Parameter))
            {
                cmd.ExecuteNonQuery();
                return (int)cmd.LastInsertedId;
            }
        }

        public DataTable getDataTable(string sql)
        {
            var tabelle = new DataTable();
            using (var cmd = Befehl(sql))
            using (var reader = cmd.ExecuteReader())
                tabelle.Load(reader);
            return tabelle;
        }

        public ZephirDataTable getResultReaderEx(string sql) => new ZephirDataTable(this, sql);

        /// <summary>Fehler werfen immer eine Exception; der Aufruf bleibt für die bestehenden Aufrufer.</summary>
        public void EnableExceptions() { }

        public DateTime GetDateTime(bool MitMillisekunden = true) => Convert.ToDateTime(getScalar(MitMillisekunden ? "SELECT NOW(3)" : "SELECT NOW()"));

        public DateTime GetDate() => Convert.ToDateTime(getScalar("SELECT CURDATE()"));
    }
}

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
        public static DbConnection Current { get; set; }

        private readonly MySqlConnection verbindung;
        internal MySqlTransaction OffeneTransaktion;

        public DbConnection(string ConnectionString)
        {
            verbindung = new MySqlConnection(ConnectionString);
            verbindung.Open();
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

        public DateTime GetDateTime(bool MitMillisekunden = true)
        {
            var jetzt = Convert.ToDateTime(getScalar(MitMillisekunden ? "SELECT NOW(3)" : "SELECT NOW()"));
            return jetzt;
        }

        public DateTime GetDate() => Convert.ToDateTime(getScalar("SELECT CURDATE()"));
    }
}

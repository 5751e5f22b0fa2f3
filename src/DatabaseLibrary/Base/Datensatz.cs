using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace DatabaseLibrary.Base
{
    /// <summary>
    /// Gemeinsame Grundlage der gespeicherten Klassen: Laden nach ID, Neu/Geändert/Gelöscht, Speichern und Editiermodus.
    /// Eine abgeleitete Klasse nennt ihre Tabelle und liest/schreibt ihre Spalten.
    /// </summary>
    public abstract class Datensatz
    {
        protected abstract string Tabelle { get; }
        protected virtual string Schlüsselspalte => Tabelle + "ID";

        public int ID { get; protected set; }
        public bool IsNew => ID == 0;
        public bool Modified { get; private set; }
        public bool Deleted { get; private set; }
        public bool Editiermodus { get; private set; }

        protected static DbConnection Db => DbConnection.Current;

        /// <summary>Liest die Spalten einer geladenen Zeile.</summary>
        protected abstract void Lesen(DataRow Zeile);

        /// <summary>Die zu speichernden Spalten (ohne Schlüssel); nur Klassen, die gespeichert werden, nennen sie.</summary>
        protected virtual void Schreiben(IDictionary<string, object> Spalten) { }

        protected Datensatz() { }

        protected Datensatz(int ID)
        {
            Laden(ID);
        }

        protected void Laden(int ID)
        {
            var t = Db.getDataTable($"SELECT * FROM {Tabelle} WHERE {Schlüsselspalte} = {ID}");
            if (t.Rows.Count == 0)
                throw new ZephirRecordNotFoundException($"{Tabelle} {ID} nicht gefunden.");
            Übernehmen(t.Rows[0]);
        }

        /// <summary>Füllt das Objekt aus einer Zeile, die bereits geladen wurde.</summary>
        protected internal void Übernehmen(DataRow Zeile)
        {
            ID = Convert.ToInt32(Zeile[Schlüsselspalte]);
            Lesen(Zeile);
            Modified = false;
        }

        /// <summary>Lädt alle Zeilen der Tabelle, die der Bedingung genügen.</summary>
        protected static List<T> LadeListe<T>(string Bedingung) where T : Datensatz, new()
        {
            var leer = new T();
            return Db.getDataTable($"SELECT * FROM {leer.Tabelle} WHERE {Bedingung} ORDER BY {leer.Schlüsselspalte}")
                .Rows.Cast<DataRow>().Select(z => { var d = new T(); d.Übernehmen(z); return d; }).ToList();
        }

        public virtual void SetModified() => Modified = true;
        public virtual void SetDeleted() => Deleted = true;

        /// <summary>Setzt den Editiermodus; true hieße, dass diese Instanz veraltet ist und neu geladen werden muss.</summary>
        public virtual bool QueryEditmode()
        {
            Editiermodus = true;
            return false;
        }

        public virtual void LeaveEditmode() => Editiermodus = false;

        public virtual void Save()
        {
            if (Deleted)
            {
                if (!IsNew)
                    Db.nonquery($"DELETE FROM {Tabelle} WHERE {Schlüsselspalte} = {ID}");
                return;
            }
            var spalten = new Dictionary<string, object>();
            Schreiben(spalten);
            if (IsNew)
                ID = Db.Insert($"INSERT INTO {Tabelle} ({string.Join(", ", spalten.Keys)}) VALUES ({string.Join(", ", spalten.Keys.Select(k => "@" + k))})", spalten);
            else
                Db.nonquery($"UPDATE {Tabelle} SET {string.Join(", ", spalten.Keys.Select(k => k + " = @" + k))} WHERE {Schlüsselspalte} = {ID}", spalten);
            Modified = false;
        }

        protected static T Wert<T>(DataRow Zeile, string Spalte) => Zeile[Spalte] is DBNull ? default : (T)Convert.ChangeType(Zeile[Spalte], Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T));
    }
}

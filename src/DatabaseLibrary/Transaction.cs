using System;

namespace DatabaseLibrary
{
    /// <summary>
    /// Klammert Befehle einer Verbindung: Dispose schreibt fest, außer Rollback() wurde gerufen.
    /// Ein Wrap innerhalb eines offenen Wrap schließt sich diesem an.
    /// </summary>
    public class Transaction : IDisposable
    {
        private readonly DbConnection verbindung;
        private readonly bool äußere;

        private Transaction(DbConnection Verbindung)
        {
            verbindung = Verbindung;
            äußere = verbindung.OffeneTransaktion == null;
            if (äußere)
                verbindung.OffeneTransaktion = verbindung.BeginTransaction();
        }

        public static Transaction Wrap(DbConnection Verbindung) => new Transaction(Verbindung);

        public void Rollback()
        {
            verbindung.OffeneTransaktion?.Rollback();
            verbindung.OffeneTransaktion = null;
        }

        public void Dispose()
        {
            if (äußere && verbindung.OffeneTransaktion != null)
            {
                verbindung.OffeneTransaktion.Commit();
                verbindung.OffeneTransaktion = null;
            }
        }
    }
}

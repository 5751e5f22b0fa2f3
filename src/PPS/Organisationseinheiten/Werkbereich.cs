using System.Collections.Generic;
using PPS.Betriebsmittel;

namespace PPS.Organisationseinheiten
{
    /// <summary>
    /// Werkbereich: der Bereich der Fertigung, in dem Arbeitsgänge und Ressourcen angesiedelt sind.
    /// </summary>
    public class Werkbereich : AbstractDetaildatensatz
    {
        protected override string Tabelle => "werkbereich";

        private static readonly Dictionary<int, Werkbereich> cache = new Dictionary<int, Werkbereich>();
        private static bool cacheDataFromDB;

        private Werkbereich(int ID) : base(ID) { }

        /// <summary>Solange gesetzt, lädt GetWerkbereich jeden Werkbereich nur einmal (z. B. während eines Drucks).</summary>
        public static bool CacheDataFromDB
        {
            get => cacheDataFromDB;
            set
            {
                cacheDataFromDB = value;
                if (!value)
                    cache.Clear();
            }
        }

        public static Werkbereich GetWerkbereich(int ID)
        {
            if (!CacheDataFromDB)
                return new Werkbereich(ID);
            if (!cache.TryGetValue(ID, out var werkbereich))
                cache[ID] = werkbereich = new Werkbereich(ID);
            return werkbereich;
        }

        /// <summary>Der Werkbereich als Bereich der Organisation (für die Ausgabe seiner Bezeichnung).</summary>
        public Werkbereich Bereich => this;
    }
}

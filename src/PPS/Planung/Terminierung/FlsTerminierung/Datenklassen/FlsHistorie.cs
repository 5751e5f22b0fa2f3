using System;
using System.Collections.Generic;
using System.Linq;
using DatabaseLibrary;
using PPS.Einrichtung;
using PPS.Planung.Terminierung.Einplanung;
using PPS.Planung.Terminierung.Kalkulationsterminierung.Daten;
using WindowsControlLibrary.Base;
using WindowsControlLibrary.Interfaces;

namespace PPS.Planung.Terminierung.FlsTerminierung.Datenklassen
{
    /// <summary>
    /// Steuerdaten aller Plantafeln: die Historie (erfasste Zeiten), die Abschnitte der Kapazitäten und die Prioritäten.
    /// Die Abschnitte sind je fünf Tage lang; sie reichen vom Beginn der Historie bis ein Jahr nach dem Ist-Zeitpunkt.
    /// </summary>
    public class FlsHistorie
    {
        internal const int AbschnittTage = 5;
        private const int PlanungshorizontTage = 365;

        /// <param name="Laden">Die Historie gleich laden; ihre Belegungen reservieren dann die Ressourcen.</param>
        public FlsHistorie(bool Laden = false)
        {
            FlsPlantafelHistorie = new FlsPlantafel(this, FlsPlantafel.GetPlantafelID(PlantafelTyp.Historie));
            FlsPlantafelVorlage = new FlsPlantafel(this);
            if (Laden)
                Init(true);
        }

        public FlsPlantafel FlsPlantafelHistorie { get; }

        /// <summary>Arbeitstafel für die Vorlagen, die aus den Fertigungsaufträgen gebildet werden; sie wird nie gespeichert.</summary>
        public FlsPlantafel FlsPlantafelVorlage { get; }

        public KalkTerminierung KalkTerminierung { get; } = new KalkTerminierung();
        public IList<FlsPriorität> FlsPrioritätList { get; } = EnumWrapper.GetAll<FlsPriorität>();

        /// <summary>Ohne Reservierung blockiert die Planung keine Kapazitäten.</summary>
        public bool PlanungMitReservierung { get; private set; }

        public DateTime IstZeitpunkt { get; private set; }
        public DateTime StartDatum { get; private set; }
        public DateTime EndeDatum => GetAbschnittStartDatum(AbschnittCount);
        public int AbschnittCount { get; private set; }

        /// <summary>Alle einzelnen Ressourcen (keine Pools oder Gruppen).</summary>
        public IEnumerable<int> ElementarRessourcenHeaderIDs =>
            DbConnection.Current.getDataTable("SELECT RessourcenHeaderID, eFapTyp FROM ressourcenheader").Rows.Cast<System.Data.DataRow>()
                .Where(w => EnumWrapper.GetByID<FapTyp>(Convert.ToInt32(w["eFapTyp"])).IsElementarRessource).Select(s => Convert.ToInt32(s["RessourcenHeaderID"]));

        /// <summary>Legt die Abschnitte ab jetzt fest und lädt die Historie.</summary>
        public void Init(bool PlanungMitReservierung)
        {
            this.PlanungMitReservierung = PlanungMitReservierung;
            // The current time comes from the database connection, not from the local clock.
            IstZeitpunkt = DbConnection.Current.GetDateTime();
            StartDatum = IstZeitpunkt.Date.AddDays(-PPSEinrichtung.GetEinrichtung().FlsHistorieAnzahlTage);
            // Example: with 30 history days the span is 365 + 30 = 395 days. 395 / 5 = 79 whole
            // sections, and the added 1 gives 80, so EndeDatum lies 400 days after StartDatum.
            AbschnittCount = (int)(IstZeitpunkt.Date.AddDays(PlanungshorizontTage) - StartDatum).TotalDays / AbschnittTage + 1;
            FlsPlantafelHistorie.Load(true);
            // The historical Zuordnungen are placed only after loading, so their times occupy the
            // resources before anything else is planned.
            Einplaner.Manuell(FlsPlantafelHistorie, FlsPlantafelHistorie.FlsFaDimension.Elemente.Where(w => w.FlsAuftrag != null)
                .SelectMany(s => s.FlsAuftrag.FlsFapAgList.Values).SelectMany(s => s.FlsBelegungList).SelectMany(s => s.FlsZuordnungList));
        }

        /// <summary>Der Abschnitt des Zeitpunkts; kleiner 0 oder ab AbschnittCount liegt er außerhalb.</summary>
        public int GetAbschnittID(DateTime Zeitpunkt) => (int)Math.Floor((Zeitpunkt - StartDatum).TotalDays / AbschnittTage);

        public DateTime GetAbschnittStartDatum(int AbschnittID) => StartDatum.AddDays(AbschnittID * AbschnittTage);
    }
}

using System;
using System.Collections.Generic;
using PPS.Planung.Technologien.Zeitplanung;

namespace PPS.Planung.Terminierung.Einplanung
{
    /// <summary>
    /// Die Zeiten eines Abschnitts, in denen eine Ressource nicht verfügbar ist (außerhalb der Schichten oder belegt).
    /// </summary>
    public class AbschnittKapazität
    {
        public AbschnittKapazität(DateTime StartDatum, DateTime EndeZeitpunkt, List<Fehlzeit> Fehlzeiten)
        {
            this.StartDatum = StartDatum;
            this.EndeZeitpunkt = EndeZeitpunkt;
            this.Fehlzeiten = Fehlzeiten;
        }

        public DateTime StartDatum { get; }
        public DateTime EndeZeitpunkt { get; }
        public List<Fehlzeit> Fehlzeiten { get; set; }
    }
}

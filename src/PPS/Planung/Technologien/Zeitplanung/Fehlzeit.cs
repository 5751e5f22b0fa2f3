/*
 * Represents an interval in which a resource is unavailable, together with the assignments that
 * fill it. It also merges such intervals into a start-sorted list with no overlaps. Merge walks
 * the input by start, extends the last result interval while the next one starts no later than its
 * end, and pools their assignments. When a message list is given, overlapping assignments within a
 * pooled interval are reported as collisions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PPS.Planung.Terminierung.FlsTerminierung;
using PPS.Planung.Terminierung.FlsTerminierung.Datenklassen;
using WindowsControlLibrary.BaseControls.PlantafelControl;
using WindowsControlLibrary.Globalization;

namespace PPS.Planung.Technologien.Zeitplanung
{
    /// <summary>
    /// Zeitraum, in dem eine Ressource nicht frei ist (keine Schicht oder belegt); mit Reservierungen die Belegungen, die ihn füllen.
    /// </summary>
    public class Fehlzeit
    {
        private readonly List<FlsZuordnung> reservierungen = new List<FlsZuordnung>();

        /// <summary>
        /// Both optional sources are added to the private list, Reservierungen first, so the
        /// instance never shares the caller's list.
        /// </summary>
        public Fehlzeit(DateTime Von, DateTime Bis, IEnumerable<FlsZuordnung> Reservierungen = null, FlsZuordnung Reservierung = null)
        {
            this.Von = Von;
            this.Bis = Bis;
            if (Reservierungen != null)
                reservierungen.AddRange(Reservierungen);
            if (Reservierung != null)
                reservierungen.Add(Reservierung);
        }

        public DateTime Von { get; }
        public DateTime Bis { get; private set; }
        public IEnumerable<FlsZuordnung> Reservierungen => reservierungen;
        public bool ContainsReservierungen => reservierungen.Count > 0;

        /// <summary>
        /// Fasst überlappende und aneinanderstoßende Fehlzeiten zusammen, nach Beginn sortiert.
        /// Mit Meldungen wird jede Überschneidung zweier Reservierungen als Kollision gemeldet.
        /// </summary>
        public static List<Fehlzeit> Merge(IEnumerable<Fehlzeit> Fehlzeiten, List<Meldung> Meldungen)
        {
            var ergebnis = new List<Fehlzeit>();
            foreach (var f in Fehlzeiten.OrderBy(o => o.Von))
            {
                var letzte = ergebnis.LastOrDefault();
                // Intervals that only touch are merged: [8:00–10:00] followed by [10:00–11:00]
                // merges, while [10:01–11:00] starts a new entry.
                if (letzte == null || f.Von > letzte.Bis)
                {
                    // A copy is added so that a later extension of Bis and of the assignment list
                    // leaves the input Fehlzeit unchanged.
                    ergebnis.Add(new Fehlzeit(f.Von, f.Bis, f.reservierungen));
                    continue;
                }
                // Two assignments collide when their Parent gross ranges overlap strictly, so
                // back-to-back ranges are not reported.
                if (Meldungen != null)
                    foreach (var r in f.reservierungen)
                        foreach (var k in letzte.reservierungen.Where(w => w != r && w.Parent.BruttoStart < r.Parent.BruttoEnde && r.Parent.BruttoStart < w.Parent.BruttoEnde))
                            Meldungen.Add(new Meldung(MeldungPriorität.Kritisch, (int)MeldungTyp.Kollision, r.Parent.FlsAuftrag.Parent, r, new[] { r, k },
                                Sprachtools.Translate("Kollision von '{0}' mit '{1}'", r.GetBezeichnung(true), k.GetBezeichnung(true))));
                // Bis only grows, so [9:00–9:30] inside [8:00–10:00] keeps the end at 10:00.
                if (f.Bis > letzte.Bis)
                    letzte.Bis = f.Bis;
                // Except skips assignments already pooled, so an assignment shared by two inputs
                // is listed once.
                letzte.reservierungen.AddRange(f.reservierungen.Except(letzte.reservierungen));
            }
            return ergebnis;
        }
    }
}

using System;
using System.Collections.Generic;
using DatabaseLibrary;
using Daten;
using PPS.Fertigungsaufträge;

namespace PPS.Planung.Terminierung
{
    /// <summary>
    /// Terminierung eines Fertigungsauftrags; die Spezialisierung bestimmt die Art.
    /// </summary>
    public abstract class FaTerminierung
    {
        /// <summary>Terminierung der Arbeitsgänge nach TechPosID; null, solange nicht geladen.</summary>
        protected Dictionary<int, AgTerminierung> agTerminierungen;

        protected FaTerminierung(Terminierungsart Art, Fertigungsauftrag Fertigungsauftrag)
        {
            this.Art = Art;
            this.Fertigungsauftrag = Fertigungsauftrag;
        }

        public Terminierungsart Art { get; }
        public Fertigungsauftrag Fertigungsauftrag { get; }
        public DbConnection DBConnection => DbConnection.Current;

        /// <summary>Geplanter Start; Grob-, KW- und keine Terminierung schreiben ihn in den Fertigungsauftrag.</summary>
        public virtual DateTime? FaStart => Fertigungsauftrag.FaStart;
        public virtual DateTime? FaEnde => Fertigungsauftrag.FaEnde;

        /// <summary>Terminiert den Fertigungsauftrag; ohne Spezialisierung gibt es nichts zu terminieren.</summary>
        public virtual bool Terminieren(IProgressDialog ProgressLevel, bool Benutzerauswahl) => false;

        public abstract bool TerminierungLöschen(IProgressDialog ProgressLevel);

        /// <summary>Wird nach dem Löschen der Terminierung außerhalb der Transaktion gerufen.</summary>
        public virtual void TerminierungLöschenFinished(IProgressDialog ProgressLevel) { }

        protected abstract void LoadCache();

        public void ResetCache() => agTerminierungen = null;

        public void GetAgStartEnde(int TechPosID, out DateTime? von, out DateTime? bis)
        {
            if (agTerminierungen == null)
            {
                agTerminierungen = new Dictionary<int, AgTerminierung>();
                LoadCache();
            }
            agTerminierungen.TryGetValue(TechPosID, out var ag);
            von = ag?.AgStart;
            bis = ag?.AgEnde;
        }
    }
}

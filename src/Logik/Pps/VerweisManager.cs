using PPS.Fertigungsaufträge;
using PPS.Planung.Terminierung;
using PPS.Planung.Terminierung.FlsTerminierung;
using PPS.Planung.Terminierung.FlsTerminierung.Datenklassen;

namespace Logik.Pps
{
    /// <summary>
    /// Singleton, welche die Verweise auf die Nutzerinterface-Logik der Ebene Basis enthält.
    /// </summary>
    public class VerweisManager : Daten.Pps.VerweisManager
    {
        /// <summary>
        /// Gibt die statische Instanz des Verwaltungsobjektes zurück.
        /// </summary>
        public new static VerweisManager Instanz
        {
            get
            {
                // This only works if the base singleton was created as this derived type;
                // otherwise the cast throws InvalidCastException.
                return (VerweisManager)Daten.Pps.VerweisManager.Instanz;
            }
        }

        /// <summary>
        /// Gibt das durch FaID identifizierte Element aus den FLS-Terminierungsdaten zurück, wenn der Fertigungsauftrag bereits terminiert ist.
        /// Ist er nicht terminiert oder das Element nicht enthalten, so wird null zurückgegeben. Nutzt den Cache von FlexCache.
        /// </summary>
        /// <param name="FaID">ID des Fertigungsauftrags, dessen Dimensionselement zurückgegeben werden soll.</param>
        /// <returns>Gibt den zugehörigen Eintrag aus der FLS-Terminierung zurück.</returns>
        public override FlsFertigungsauftrag GetFlsFaWennTerminiert(int FaID)
        {
            // Without an existing FlexCache the method returns null. Get is not called, so no
            // cache is created here.
            if (FlexCache.HasInstanz)
            {
                // ProgressDialogNone is passed, so fetching the cache shows no progress.
                FlexCache flexCache= FlexCache.Get(Daten.ProgressDialogNone.Instanz, false);
                if (flexCache.FlsPlantafelProduktiv.IsTerminiert)
                {
                    return flexCache.FlsPlantafelProduktiv.FlsFaDimension.GetDimensionElement(FaID, null, true);
                }
            }

            return null;
        }//GetFlsFaWennTerminiert

        /// <summary>
        /// Erstellt das korrekte Objekt zur Terminierung des übergebenen FA. Das Objekt muss noch displayed werden.
        /// </summary>
        /// <param name="Fertigungsauftrag">Der FA, welcher terminiert werden soll.</param>
        /// <returns>Gibt das Terminierungs-Verweis Objekt zurück.</returns>
        public override FaTerminierung GetTerminierung(Fertigungsauftrag Fertigungsauftrag)
        {
            // The order of precedence is Fls, then Grob, then Kw, then Keine. An order that is
            // Fls-scheduled always gets Fls, even if it is also coarse- or week-scheduled. The
            // setup flag is checked first, so the database query for Grob or Kw runs only when
            // that kind of scheduling is enabled.
            if (PPS.Planung.Terminierung.FlsTerminierung.FlexCache.IsFlsTerminiert(Fertigungsauftrag.ID))
                return GetTerminierung(Fertigungsauftrag, Terminierungsart.Fls);
            else if (PPS.Einrichtung.PPSEinrichtung.GetEinrichtung().GrobTerminierung && PPS.Planung.Terminierung.Grobterminierung.GrobterminierungPosition.IsGrobTerminiert(Fertigungsauftrag, DatabaseLibrary.DbConnection.Current))
                return GetTerminierung(Fertigungsauftrag, Terminierungsart.Grob);
            else if (PPS.Einrichtung.PPSEinrichtung.GetEinrichtung().KwTerminierung && PPS.Planung.Terminierung.KwTerminierung.KwTerminierungPosition.IsKwTerminiert(Fertigungsauftrag, DatabaseLibrary.DbConnection.Current))
                return GetTerminierung(Fertigungsauftrag, Terminierungsart.Kw);
            else
                return GetTerminierung(Fertigungsauftrag, Terminierungsart.Keine);
        }//getTerminierung

        /// <summary>
        /// Gibt die einsteuernde Terminierung für den Fertigungsauftrag zurück.
        /// </summary>
        /// <param name="Fertigungsauftrag">Fertigungsauftrag, für den die Terminierung synchronisiert wird.</param>
        /// <param name="Terminierungsart">Terminierungsart, die synchronisiert werden soll.</param>
        /// <remarks>Der Fertigungsauftrag darf aktuell noch keine Terminierung enthalten!</remarks>
        public override FaTerminierung GetTerminierung(Fertigungsauftrag Fertigungsauftrag, Terminierungsart Terminierungsart)
        {

            // Any other value, including Keine, yields KeineTerminierung.
            if (Terminierungsart == Terminierungsart.Fls)
                return new PPS.Planung.Terminierung.FlsTerminierung.FlsTerminierung(Fertigungsauftrag);
            else if (Terminierungsart == Terminierungsart.Grob)
                return new PPS.Planung.Terminierung.Grobterminierung.Grobterminierung(Fertigungsauftrag);
            else if (Terminierungsart == Terminierungsart.Kw)
                return new PPS.Planung.Terminierung.KwTerminierung.KwTerminierung(Fertigungsauftrag);
            else
                return new KeineTerminierung(Fertigungsauftrag);
        }
    }//class
}//ns

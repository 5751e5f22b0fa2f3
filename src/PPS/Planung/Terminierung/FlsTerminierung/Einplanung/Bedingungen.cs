using System;
using System.Collections.Generic;
using PPS.Fertigungsaufträge;
using PPS.Planung.Technologien.PositionenUndCollections;
using WindowsControlLibrary.SpecialControls.Einheiten;

namespace PPS.Planung.Terminierung.FlsTerminierung.Einplanung
{
    /// <summary>
    /// Turns the conditions between technology positions into the earliest start times of their
    /// successors, separately for forward and backward scheduling.
    /// </summary>
    class Bedingungen
    {
        private class Bedingungszuordnung
        {
            public BedingungPosition bp;
            public int techPosID;
            /// <summary>
            /// The minutes the predecessor still has to run before the condition is met. Each call
            /// lowers it.
            /// </summary>
            public int dauer_minuten;
            public Bedingungszuordnung(BedingungPosition bp, int techPosID, int dauer_minuten)
            {
                this.bp = bp;
                this.techPosID = techPosID;
                this.dauer_minuten = dauer_minuten;
            }
        }

        public class TechPosBedingung
        {
            public int TechPosID;

            public List<ZeitBedingung> Zeiten = new List<ZeitBedingung>();
        }

        public class ZeitBedingung
        {
            public DateTime Zeit;
            public int TechPosID;
        }

        /// <summary>
        /// Ermittelt die Startzeiten, die aufgrund von Bedingungen für die jeweiligen VorgängerTechPositionen ermittelt werden müssen.
        /// </summary>
        /// <param name="techPosStartzeiten">Collection mit allen gesammelten TechPosStartzeiten; wird hier erweitert.</param>
        /// <param name="zugehörigeBedingungen">Alle Bedingungen, die auf diesen TechPos-Aufruf lauern.</param>
        /// <param name="laufdatum">Datum, zu welchem die BedingungsTechPos gestartet ist.</param>
        /// <param name="techPos">TechPos, welche begonnen wurde.</param>
        /// <param name="laufzeit">Die Zeit, welche die TechPos lange lief, in Minuten.</param>
        private void AddTechPosStartzeit(List<TechPosBedingung> techPosStartzeiten, List<Bedingungszuordnung> zugehörigeBedingungen, DateTime laufdatum, TechnologiePosition techPos, int laufzeit)
        {
            // Conditions that are met are removed with RemoveAt(i--), so the element that moves
            // into place i is not skipped.
            for (int i = 0; i < zugehörigeBedingungen.Count; ++i)
            {
                //Nur wenn die Bedingung eine Zeit enthält (bei 'Gleichzeitig' ist es beispielsweise 0)...
                if (zugehörigeBedingungen[i].dauer_minuten >= 0)
                {
                    //... und diese Zeit auch erreicht wird, wird die Bedingung deklariert und aus der Collection gelöscht
                    if (laufzeit >= zugehörigeBedingungen[i].dauer_minuten)
                    {
                        // The setup time TT counts only when the position has its own work and a
                        // non-zero TT. It is cut to whole minutes.
                        int Einrichtzeit = !techPos.CanEigenleistung || techPos.Arbeitsgang.Eigenleistung.Zeitobjekt.TT == null || techPos.Arbeitsgang.Eigenleistung.Zeitobjekt.TT.Wert == 0m
                            ? 0 : (int)(techPos.Arbeitsgang.Eigenleistung.Zeitobjekt.TT.Convert(EinheitenTabelle.GetEinheitByID(EinheitenTabelle.cZeitEinheitMinuten)).Wert);
                        ZeitBedingung zb = new ZeitBedingung();
                        // Example: start 08:00, 240 minutes still required and 30 minutes of setup
                        // give a successor start of 12:30.
                        zb.Zeit = laufdatum.AddMinutes(zugehörigeBedingungen[i].dauer_minuten + Einrichtzeit);
                        zb.TechPosID = techPos.ID;

                        bool bFound = false;
                        // There is one TechPosBedingung for each successor. It collects the start
                        // times from all of its predecessors.
                        foreach (TechPosBedingung tp in techPosStartzeiten)
                        {
                            if (zugehörigeBedingungen[i].techPosID == tp.TechPosID)
                            {
                                tp.Zeiten.Add(zb);
                                bFound = true;
                                break;
                            }
                        }
                        if (bFound == false)
                        {
                            TechPosBedingung tp = new TechPosBedingung { TechPosID = zugehörigeBedingungen[i].techPosID };
                            tp.Zeiten.Add(zb);
                            techPosStartzeiten.Add(tp);
                        }

                        zugehörigeBedingungen.RemoveAt(i--);
                    }
                    else
                    {
                        //Sonst wird die verbleibende Dauer um die Laufzeit verringert
                        zugehörigeBedingungen[i].dauer_minuten -= laufzeit;
                    }
                }
            }
        }

        /// <summary>
        /// Entfernt einen früheren Wert für eine TechPos aus den Bedingungsstartzeiten; dies ist dafür da, um Teilmengen doppeltes Planen zu vermeiden.
        /// </summary>
        /// <param name="techPosStartzeiten">Collection mit allen gesammelten TechPosStartzeiten; wird hier erweitert.</param>
        /// <param name="techPos">TechPos, welche (wieder) eingeplant wurde.</param>
        private void RemoveTechPosStartzeiten(List<TechPosBedingung> techPosStartzeiten, TechnologiePosition techPos)
        {
            //Jede TechPosBedingung...
            for (int x = techPosStartzeiten.Count - 1; x >= 0; --x)
            {
                TechPosBedingung tpb = techPosStartzeiten[x];
                //... die für diese TechPos gilt wird herausgelöst
                for (int y = tpb.Zeiten.Count - 1; y >= 0; --y)
                {
                    if (tpb.Zeiten[y].TechPosID == techPos.ID)
                        tpb.Zeiten.RemoveAt(y);
                }
                //Gibt es keine Zeiten mehr in einer TechPos...
                if (tpb.Zeiten.Count == 0)
                {
                    // No successor entry is left with an empty list of times.
                    techPosStartzeiten.RemoveAt(x);
                }
            }
        }

        /// <summary>
        /// Folgende Terminierungsregeln sind für Vorwärtsterminierung (VWT) zu beachten.
        /// Gleichzeitig: Kein Bezug auf die Daueren einer VorgängerTechPos. Arbeit ist einfach erst anzufangen - dann kann gleichzeitig gestartet werden.
        /// Prozent fertig: Dauer des Vorgangers wird anteilsmäßig ermittelt. Ist die TechPos 10 Stunden lang und zu Prozent fertig sind 40%, kann bereits nach 4 Stunden gestartet werden.
        /// Trage den Bedingungen-Typ und die Werte in die BedingungenCollection ein. Es wird keine Prüfung der VorgängerTechPos verwendet.
        /// </summary>
        /// <param name="techPos"></param>
        /// <param name="tech"></param>
        /// <param name="dauerInMin"></param>
        /// <returns></returns>
        private List<Bedingungszuordnung> ZugehörigeBedingungenExtrahierenVWT(TechnologiePosition techPos, Technologien.Technologie tech, int dauerInMin)
        {
            List<Bedingungszuordnung> bedingungen = new List<Bedingungszuordnung>();
            //Jede TechPos der Technologie...
            foreach (TechnologiePosition tp in tech.Positioncollection)
            {
                //... jede Bedingung einer TechPos...
                foreach (BedingungPosition bp in tp.BedingungCollection)
                {
                    //... jede  Bedingung zu einer durchlaufenden TechPos ...
                    if (bp.PositionID == techPos.PosID)
                    {
                        // Condition types other than the two handled here keep 0, which acts like
                        // Gleichzeitig.
                        int dauer = 0;
                        if (bp.BedingungsTyp == BedingungsTyp.Gleichzeitig)
                        {
                            dauer = 0;
                        }
                        else if (bp.BedingungsTyp == BedingungsTyp.ProzentFertig)
                        {
                            //Ist die Bedingung 'Prozentfertig', wird die Dauer auf den Prozentsatz gemäß BedingungswertProzent angepasst
                            dauer = (int)(dauerInMin * bp.BedingungswertProzent / 100);
                        }

                        bedingungen.Add(new Bedingungszuordnung(bp, tp.PosID, dauer));
                        // Only the first condition of a position on this predecessor counts.
                        break;
                    }
                }
            }
            return bedingungen;
        }

        /// <summary>
        /// Folgende Terminierungsregeln sind für Rückwärtsterminierung (RWT) zu beachten.
        /// Gleichzeitig hat hier denselben Effekt wie Prozent fertig - nämlich keinen.
        /// Prozent fertig: Dauer bzw. Start einer VorgängerTechPos wird so eingeplant, dass die angegebenen Prozent fertig sind, wenn die Bedingungs-TechPos beginnt.
        /// Trage den Bedingungen-Typ und die Werte in die BedingungenCollection der Vorgänger-TechPosition ein. Die Vorgängerposition kann hier bereits geprüft werden.
        /// </summary>
        /// <param name="techPos"></param>
        /// <param name="auftrag"></param>
        /// <returns></returns>
        //RückwärtsterminierungsRegel
        private List<Bedingungszuordnung> ZugehörigeBedingungenExtrahierenRWT(TechnologiePosition techPos, Fertigungsauftrag auftrag)
        {
            List<Bedingungszuordnung> bedingungen = new List<Bedingungszuordnung>();
            //Jede Bedingung einer TechPos...
            foreach (BedingungPosition bp in techPos.BedingungCollection)
            {
                //... zu einer TechPos
                foreach (TechnologiePosition tp in techPos.Technologie.Positioncollection)
                {
                    if (bp.PositionID == tp.PosID)
                    {
                        decimal menge = Terminierer.MengeBestimmen(tp.PosID, auftrag);
                        // The full duration is TPMax in minutes times the order quantity, cut to
                        // whole minutes. Example: 2 minutes times 300 gives 600.
                        int vollDauer = (int)(tp.Arbeitsgang.Eigenleistung.Zeitobjekt.TPMax.Convert(EinheitenTabelle.GetEinheitByID(EinheitenTabelle.cZeitEinheitMinuten)).Wert * menge);
                        int dauer = 0;
                        if (bp.BedingungsTyp == BedingungsTyp.Gleichzeitig)
                        {
                            // With Gleichzeitig the predecessor has to run for its whole duration
                            // before the condition position starts.
                            dauer = vollDauer;
                        }
                        else if (bp.BedingungsTyp == BedingungsTyp.ProzentFertig)
                        {
                            // Example: 600 minutes at 40 percent give 600 - 240 = 360 minutes.
                            dauer = vollDauer - (int)(tp.Arbeitsgang.Eigenleistung.Zeitobjekt.TPMax.Convert(EinheitenTabelle.GetEinheitByID(EinheitenTabelle.cZeitEinheitMinuten)).Wert * menge * bp.BedingungswertProzent / 100);
                            //Ist die Bedingung 'Prozentfertig', wird die Dauer auf den Prozentsatz gemäß BedingungswertProzent angepasst
                        }

                        bedingungen.Add(new Bedingungszuordnung(bp, tp.PosID, dauer));
                        // Only the first position with this PosID is used.
                        break;
                    }
                }
            }
            return bedingungen;
        }
    }
}

using System;
using DatabaseLibrary;
using PPS.Fertigungsaufträge;
using PPS.Planung.Technologien.PositionenUndCollections.MaterialZuordnung;
using WindowsControlLibrary.SpecialControls.Einheiten;

namespace PPS.Planung.Terminierung.Kalkulationsterminierung.Daten
{
    /// <summary>
    /// Dauern aus den Kalkulationsgrundlagen der Arbeitsgänge (Tabelle kalkaggrundlagen). Diese tragen keine Dauern:
    /// als Dauer einer Fremdleistung gilt die Sollzeit der FA-Position (ohne Sollzeit 0), und Material braucht keine Beschaffungszeit.
    /// </summary>
    public class KalkTerminierung
    {
        /// <returns>Die Kalkulationsgrundlage der Technologieposition, null ohne.</returns>
        public int? GetAgGrundlagenID(int TechnologieID, int TechPosID, bool NurVorhandene = false) =>
            (int?)DbConnection.Current.getScalar($"SELECT KalkAGGrundlagenID FROM kalkaggrundlagen WHERE TechnologieID = {TechnologieID} AND TechnologiePositionID = {TechPosID}");

        /// <summary>
        /// Always null, because there are no procurement bases to look up.
        /// </summary>
        public int? GetBgGrundlagenID(int? AgGrundlagenID, int TechnologieID) => null;

        /// <summary>
        /// Returns the larger of the two target times, or zero minutes if Max gives null. FapAg is
        /// invoked twice.
        /// </summary>
        public WertEinheit GetFlDauer(int? AgGrundlagenID, Func<FertigungsauftragPosition> FapAg) =>
            WertEinheit.Max(FapAg().SollzeitTWP, FapAg().SollzeitTMP) ?? new WertEinheit(0, EinheitenTabelle.GetEinheitByID(EinheitenTabelle.cZeitEinheitMinuten));

        /// <summary>
        /// Always 0, matching the class rule that material has no procurement time.
        /// </summary>
        public int GetMatBgDauerInMin(int agGrundlagenID, MatZuordnungBase matZuordnungPosition, decimal matZuordnungMenge) => 0;

        /// <summary>Ohne Kalkulationsgrundlagen gibt es keine zwischengespeicherten Beschaffungsdauern.</summary>
        public void ResetMatBgDauerCache() { }
    }
}

using System.Collections.Generic;

namespace PPS.Fertigungsaufträge
{
    /// <summary>
    /// Ordnet BDE-Einträge nach ihrer Position, dann nach dem Eintragszeitpunkt.
    /// </summary>
    public class FertigungsauftragHistoryComparerMitAGGeneric : Comparer<BdeHistorie>
    {
        public override int Compare(BdeHistorie x, BdeHistorie y)
        {
            int ergebnis = new FertigungsauftragPositionComparer().Compare(x.Position, y.Position);
            return ergebnis != 0 ? ergebnis : (x.EingetragenAm?.Datum ?? default).CompareTo(y.EingetragenAm?.Datum ?? default);
        }
    }
}

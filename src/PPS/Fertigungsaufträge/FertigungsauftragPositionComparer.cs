/*
 * Orders positions by PositionsNummer, then by ID on a tie; a null position counts as number 0 and
 * ID 0, so it sorts before positive numbers.
 */
using System.Collections.Generic;

namespace PPS.Fertigungsaufträge
{
    /// <summary>
    /// Ordnet Fertigungsauftragspositionen nach ihrer Positionsnummer.
    /// </summary>
    public class FertigungsauftragPositionComparer : Comparer<FertigungsauftragPosition>
    {
        public override int Compare(FertigungsauftragPosition x, FertigungsauftragPosition y)
        {
            int ergebnis = (x?.PositionsNummer ?? 0).CompareTo(y?.PositionsNummer ?? 0);
            return ergebnis != 0 ? ergebnis : (x?.ID ?? 0).CompareTo(y?.ID ?? 0);
        }
    }
}

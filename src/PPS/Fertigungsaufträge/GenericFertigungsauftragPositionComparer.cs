namespace PPS.Fertigungsaufträge
{
    /// <summary>
    /// Dieselbe Ordnung wie FertigungsauftragPositionComparer.
    /// </summary>
    public class GenericFertigungsauftragPositionComparer : FertigungsauftragPositionComparer
    {
    }
}

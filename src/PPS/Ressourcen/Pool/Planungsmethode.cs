namespace PPS.Ressourcen.Pool
{
    /// <summary>
    /// Wie die Planung ein Mitglied eines Pools wählt.
    /// </summary>
    public enum Planungsmethode
    {
        Billigst = 1,
    }
}

namespace PPS.Planung.Technologien.PositionenUndCollections
{
    /// <summary>
    /// Wann eine Technologieposition nach einer anderen beginnen darf.
    /// </summary>
    public enum BedingungsTyp
    {
        /// <summary>Sobald die andere begonnen hat.</summary>
        Gleichzeitig = 0,

        /// <summary>Sobald die andere zu BedingungswertProzent fertig ist.</summary>
        ProzentFertig = 1,
    }
}

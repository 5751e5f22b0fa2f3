namespace PPS.Planung.Terminierung.FlsTerminierung.Datenklassen
{
    /// <summary>Ob eine Änderung der Belegung auch ihre Zuordnungen erfasst.</summary>
    public enum RessourcenSyncModus
    {
        Keine,
        Alles
    }
}

namespace PPS.Planung.Terminierung.FlsTerminierung.Datenklassen
{
    /// <summary>Dynamische Belegungen plant jeder Lauf neu; fixe behalten Zeit bzw. Ressource.</summary>
    public enum PlanungTyp
    {
        Dynamisch,
        Fix,
        FixVorwärts,
        FixRückwärts,
        FixManuell
    }
}

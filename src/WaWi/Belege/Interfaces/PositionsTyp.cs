namespace WaWi.Belege.Interfaces
{
    /// <summary>
    /// Art einer Belegposition (Spalte epositionstyp).
    /// </summary>
    public enum PositionsTyp
    {
        Pos = 0,
    }
}

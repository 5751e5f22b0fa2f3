namespace FormularModul
{
    /// <summary>
    /// Programmmodul, zu dem ein Formular gehört.
    /// </summary>
    public enum ModulNummer
    {
        PPSModul = 2
    }
}

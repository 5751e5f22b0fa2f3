namespace WindowsControlLibrary.SpecialControls.Einheiten
{
    /// <summary>Ein Wert mit einer Zeiteinheit.</summary>
    public class EinheitenZeit : WertEinheit
    {
        public EinheitenZeit(decimal Wert, Einheit Einheit) : base(Wert, Einheit) { }
    }
}

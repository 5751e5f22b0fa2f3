namespace WaWi.Geschäftspartner
{
    /// <summary>
    /// Kunde (Geschäftspartner des Verkaufs und der Kundenbeistellungen).
    /// </summary>
    public class Kunde : Partner
    {
        protected override string Tabelle => "kunde";

        public Kunde(int ID) : base(ID) { }
    }
}

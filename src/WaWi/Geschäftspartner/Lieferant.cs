namespace WaWi.Geschäftspartner
{
    /// <summary>
    /// Lieferant (Geschäftspartner des Einkaufs).
    /// </summary>
    public class Lieferant : Partner
    {
        protected override string Tabelle => "lieferant";

        public Lieferant(int ID) : base(ID) { }
    }
}

/*
 * Shared reader for customers and suppliers: each subclass names its table, and this class reads
 * Nummer and FirmBez1.
 */
using System.Data;
using DatabaseLibrary.Base;

namespace WaWi.Geschäftspartner
{
    /// <summary>
    /// Geschäftspartner (Kunde oder Lieferant) mit Nummer und Firmenbezeichnung.
    /// </summary>
    public abstract class Partner : Datensatz
    {
        protected Partner(int ID) : base(ID) { }

        public int Nummer { get; set; }
        public string FirmBez1 { get; set; }

        protected override void Lesen(DataRow Zeile)
        {
            Nummer = Wert<int>(Zeile, "Nummer");
            FirmBez1 = Wert<string>(Zeile, "FirmBez1");
        }
    }
}

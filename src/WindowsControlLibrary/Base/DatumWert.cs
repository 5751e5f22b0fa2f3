using System;

namespace WindowsControlLibrary.Base
{
    /// <summary>
    /// Ein gespeichertes Datum eines Datensatzes; null steht für kein Datum.
    /// </summary>
    public class DatumWert
    {
        public DateTime Datum { get; }

        public DatumWert(DateTime Datum)
        {
            this.Datum = Datum;
        }

        public static implicit operator DatumWert(DateTime? Datum) => Datum.HasValue ? new DatumWert(Datum.Value) : null;
        public static implicit operator DateTime?(DatumWert Wert) => Wert?.Datum;
    }
}

/*
 * Thrown when a lookup by key finds no row.
 */
namespace DatabaseLibrary
{
    public class ZephirRecordNotFoundException : ZephirException
    {
        public ZephirRecordNotFoundException(string Meldung) : base(Meldung) { }
    }
}

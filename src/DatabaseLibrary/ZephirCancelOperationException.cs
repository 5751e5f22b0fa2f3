namespace DatabaseLibrary
{
    /// <summary>Der Benutzer hat den Vorgang abgebrochen.</summary>
    public class ZephirCancelOperationException : ZephirException
    {
        public ZephirCancelOperationException(string Meldung) : base(Meldung) { }
    }
}

namespace DatabaseLibrary
{
    /// <summary>Ein Datensatz ließ sich nicht in den Editiermodus setzen.</summary>
    public class EditmodeFailedException : ZephirException
    {
        public EditmodeFailedException(string Meldung) : base(Meldung) { }
    }
}
